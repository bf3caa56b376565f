/*
 * Teleports the player to the walkable point nearest the mouse after a half-second pause. During
 * the pause a hitbox sits at the target and records which enemies overlap it, and the player gains
 * one thorn buff per enemy still inside when the pause ends. The cooldown is 15 minus the upgrade
 * level, 8 at the 7th upgrade.
 */
using System.Collections;
using System.Collections.Generic;
using Unity.VisualScripting;
using UnityEngine;

public class ThornJump : InteractableSkill
{
    private const int StartingCooldown = 15;

    protected override void ActivateThis(bool fromLoad)
    {
        base.ActivateThis(fromLoad);

        MaxUpgrades = 7;
        Cooldown = StartingCooldown - whichUpgrade;
    }

    protected override void OnUpgrade()
    {
        Cooldown = StartingCooldown - whichUpgrade;
    
        if (!isSet())
        {
            return;
        }
        
        setAbility.UpgradeAbility(Cooldown);
    }

    protected override int getMaxUpgrades()
    {
        return 7;
    }

    public override string getName()
    {
        return "Bury";
    }

    public override string getToolTipUpgrade()
    {
        if (isMaxxed())
        {
            return "\nCooldown: " + Cooldown + "\nFully Upgraded!";
        }

        return "Cooldown: " + Cooldown + "\nOn Upgrade: \nCooldown: " + Cooldown + " > " + (Cooldown - 1);
    }

    public override string getToolTip()
    {
        return
            "Bury in the ground with your thorns coming out at the mouseposition, getting 1 thorn stack for each enemy hit";
    }

    private void Update()
    {
        if (!isActive)
        {
            return;
        }
        
        if (!setAbility.getOnCooldown() && Input.GetKeyDown(_keyCode))
        {
            Jump();
            setAbility.SetOnCooldown();
        }
    }

    private void Jump()
    {
        StartCoroutine(JumpAnim());
    }

    
    IEnumerator JumpAnim()
    {
        var mousePos = (UnityEngine.Vector2) Camera.main.ScreenToWorldPoint(Input.mousePosition);
        
        // The mouse point is snapped to the nearest nav mesh position, so the player cannot land
        // off the walkable area.
        var realPos = (UnityEngine.Vector2) GetNavMesh.instance().getNearestNavMesh(mousePos);
        var jumpHitBox = Instantiate(SkillsAssets.Instance.JumpHitBoxThorn, SkillsAssets.Instance.SkillsProjectiles);
        // JumpHitBox is added at runtime and fills its Hit list from trigger events during the
        // wait below.
        var hitBoxScript = jumpHitBox.AddComponent<JumpHitBox>();
        jumpHitBox.position = realPos;
        
        // Player control is locked for the whole pause and released before the landing.
        GameManager.instance.lockAll(true);
        
        
        yield return new WaitForSeconds(0.5f);
        GameManager.instance.lockAll(false);
        
        
        // Iterates over a copy of Hit because trigger callbacks can still change the live list.
        foreach (var h in new List<IDamageable>(hitBoxScript.Hit))
        {
            // Each overlapping enemy yields one thorn buff; three enemies inside give three
            // stacks, and none give zero.
            BuffsManager.Instance.InitBuff(BuffType.Thorn, 10);
        }
        
        Destroy(jumpHitBox.gameObject);
        // The player moves only after the hitbox is destroyed.
        GameManager.instance.Player.position = realPos;
    }
}

/// <summary>
/// Keeps the set of non-player damageables currently inside the trigger, not every enemy that ever
/// touched it: an enemy that leaves before the count is taken is dropped.
/// </summary>
class JumpHitBox : MonoBehaviour
{
    public List<IDamageable> Hit = new List<IDamageable>();
    
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.GetComponent<IDamageable>() != null)
        {
            var enemy = other.GetComponent<IDamageable>();
            if (enemy.isPlayer())
            {
                return;
            }

            // Guards against double counting when one enemy has several colliders or re-enters.
            if (!Hit.Contains(enemy))
            {
                Hit.Add(enemy);
            }
        }
    }
    
    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.GetComponent<IDamageable>() != null)
        {
            var enemy = other.GetComponent<IDamageable>();
            if (enemy.isPlayer())
            {
                return;
            }

            if (Hit.Contains(enemy))
            {
                Hit.Remove(enemy);
            }
        }
    }
}
