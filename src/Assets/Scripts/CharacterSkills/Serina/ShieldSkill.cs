/*
 * Pressing the skill's key while off cooldown spawns a shield prefab under the player, which is
 * removed after a duration. The cooldown is 60 minus 8 per upgrade, and the duration is 2 plus the
 * upgrade count. Both are recomputed on activation and on each upgrade. SpawnShield and the
 * removal coroutine share the shield field and lastRoutine.
 */
using System.Collections;
using UnityEngine;

public class ShieldSkill: InteractableSkill
{
    private const int StartingCooldown = 60;
    private int duration;
    private Transform shield;
    private Coroutine lastRoutine;
    
    protected override void ActivateThis(bool fromLoad)
    {
        base.ActivateThis(fromLoad);

        MaxUpgrades = 5;
        duration = 2 + whichUpgrade;
        // Example: at 2 upgrades the cooldown is 44 and the duration 4; at the cap of 5 they are
        // 20 and 7.
        Cooldown = StartingCooldown - whichUpgrade * 8;
    }
 
    protected override int getMaxUpgrades()
    {
        return 5;
    }
 
    public override string getName()
    {
        return "Shield UP";
    }
 
    public override string getToolTipUpgrade()
    {
        if (isMaxxed())
        {
            return "\nCooldown: " + Cooldown + "\nDuration: " + duration + "\nFully Upgraded!";
        }
        return "Cooldown: " + Cooldown + "\nOn Upgrade: \nCooldown: " + Cooldown + " > " + (Cooldown - 8) + "\nDuration: " + duration + " > " + (duration + 2);
    }
 
    public override string getToolTip()
    {
        return "Hold up a shield that blocks all incoming projectiles";
    }

    protected override void OnUpgrade()
    {
        Cooldown = StartingCooldown - whichUpgrade * 8;
        duration = 2 + whichUpgrade;
        
        if (!isSet())
        {
            return;
        }
        setAbility.UpgradeAbility(Cooldown);
    }
    
    private void Update()
    {
        if (!isActive)
        {
            return;
        }
        
        if (!setAbility.getOnCooldown() && Input.GetKeyDown(_keyCode))
        {
            SpawnShield();
            setAbility.SetOnCooldown();
        }
    }

    void SpawnShield()
    {
        if (shield != null)
        {
            // Stopping the old timer keeps it from destroying the new shield, because it reads the
            // shared field when it wakes.
            if(lastRoutine != null)
                StopCoroutine(lastRoutine);
            Destroy(shield.gameObject);
        }
        shield = Instantiate(skillsManager.ShieldPf, Player);

        lastRoutine = StartCoroutine(ShieldDelay(duration));
    }

    IEnumerator ShieldDelay(int duration)
    {
        yield return new WaitForSeconds(duration);
        // The shield may already be gone, in which case the destroy is skipped.
        if (shield == null)
        {
            yield break;
        }
        Destroy(shield.gameObject);
    }
}
