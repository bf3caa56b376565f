/*
 * Holds the shared Thornos state: a list of live buffs, kept by listening to the static
 * Buff.created and Buff.expired events, and the skill-spending logic that consumes them. OnBuffAdd
 * has no type check, so every buff raised through Buff.created lands in the list. Spenders iterate
 * a copy, remove each buff from both the list and BuffsManager, and turn the count into an effect:
 * extra frontal damage or movement-speed buffs. setSkillsManager must run before
 * SetThornSpendersCdsLow, which walks the manager's ability slots. Frontal, spawned by the damage
 * spender, aims at the mouse, waits, damages whatever overlaps it, and removes itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Unity.VisualScripting;
using UnityEngine;
using Random = UnityEngine.Random;

public class ThornosManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake; a later instance overwrites an earlier one.
    /// </summary>
    public static ThornosManager instance { get; private set; }

    private SkillsManager man;

    private List<Buff> ThornStatList = new List<Buff>();
    
    void Awake()
    {
        instance = this;
        
        // These are static events, so the handlers are detached in OnDestroy; otherwise a
        // destroyed manager would keep receiving callbacks.
        Buff.expired += OnBuffRemove;
        Buff.created += OnBuffAdd;
    }

    private void OnBuffAdd(Buff buff)
    {
        if (!ThornStatList.Contains(buff))
        {
            ThornStatList.Add(buff);
        }
    }

    public void setSkillsManager(SkillsManager manager)
    {
        man = manager;
    }

    /// <summary>
    /// A null buff is ignored, and a buff that is not tracked is skipped.
    /// </summary>
    void OnBuffRemove(Buff buff)
    {
        if (buff == null)
        {
            return;
        }
        
        if (ThornStatList.Contains(buff))
        {
            ThornStatList.Remove(buff);
        }
    }

    /// <summary>
    /// Resets the cooldown of every slot whose position in AbilitiesUi differs from whichAbility.
    /// With whichAbility 1, slots 0, 2 and 3 are reset.
    /// </summary>
    public void SetThornSpendersCdsLow(int whichAbility)
    {
        int count = 0;
        foreach (var ability in man.AbilitiesUi)
        {
            if (count == whichAbility)
            {
                count++;
                continue;
            }
            
            ability.GetComponent<UiAbility>().ResetCooldown();
            count++;
        }
    }

    public void FrontalForStacks(int dmg)
    {
        // Copies the list because the loop removes buffs from ThornStatList.
        var list = new List<Buff>(ThornStatList);
        // Starts at one base hit and adds one more per stack: dmg 5 with 3 stacks gives 5 + 15 =
        // 20, and with no stacks only 5.
        int totalDmg = dmg;
        foreach (var stat in list)
        {
            totalDmg += dmg;
            ThornStatList.Remove(stat);
            BuffsManager.Instance.RemoveBuffs(stat);
        }
        
        // Frontal goes on the first child of the spawned prefab, which is parented to the player,
        // and its parent is what gets rotated and later destroyed.
        Instantiate(SkillsAssets.Instance.FrontalParentThorn, GameManager.instance.Player).GetChild(0).AddComponent<Frontal>().SetDamage(totalDmg);
    }

    public void MovementSpeedForStacks()
    {
        // Swaps each tracked buff for one movement-speed buff; the copy lets the live list change
        // during the loop.
        foreach (var buff in new List<Buff>(ThornStatList))
        {
            BuffsManager.Instance.InitBuff(BuffType.Movementspeed, 3);

            ThornStatList.Remove(buff);
            BuffsManager.Instance.RemoveBuffs(buff);
        }
    }
    
    private void OnDestroy()
    {
        Buff.expired -= OnBuffRemove;
        Buff.created -= OnBuffAdd;
    }
}

class Frontal : MonoBehaviour
{
    private int dmg;

    /// <summary>
    /// Gives the angle in degrees of the vector from b to a.
    /// </summary>
    private float AngleBetweenTwoPoints(UnityEngine.Vector3 a, UnityEngine.Vector3 b){
        return Mathf.Atan2(a.y - b.y, a.x - b.x) * Mathf.Rad2Deg;
    }
    
    public void SetDamage(int dmg)
    {
        this.dmg = dmg;

        // Adds a depth of 10 before the screen-to-world conversion, then keeps only x and y.
        var mousePos = (UnityEngine.Vector2) Camera.main.ScreenToWorldPoint(Input.mousePosition + Vector3.forward*10);
        

        var angle = AngleBetweenTwoPoints(GameManager.instance.Player.position, mousePos);
        // The angle points from the mouse to the player, so adding 180 turns it toward the mouse.
        // With the mouse straight right of the player, atan2 gives 180, plus 180 is 360, so the
        // parent faces right.
        transform.parent.rotation = Quaternion.Euler(new Vector3(0,0, angle + 180));
        StartCoroutine(startAnim());
    }

    /// <summary>
    /// Holds enemies overlapping the frontal right now; ones that leave before the hit are removed
    /// and take no damage.
    /// </summary>
    List<IDamageable> toDamage = new List<IDamageable>();
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.GetComponent<IDamageable>() != null)
        {
            var enemy = other.GetComponent<IDamageable>();
            if (enemy.isPlayer())
            {
                return;
            }
            
            if (!toDamage.Contains(enemy))
            {
                toDamage.Add(enemy);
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
            
            if (toDamage.Contains(enemy))
            {
                toDamage.Remove(enemy);
            }
        }
    }

    IEnumerator startAnim()
    {
        // Damage lands 1.2 seconds after spawning, using whatever overlaps at that moment, and the
        // parent is removed 0.1 seconds later.
        yield return new WaitForSeconds(1.2f);
        damage();
        yield return new WaitForSeconds(0.1f);
        Destroy(transform.parent.gameObject);
    }
    
    private void damage()
    {
        // Iterates a snapshot so changes to toDamage during damage calls cannot break the loop.
        foreach (var i in new List<IDamageable>(toDamage))
        {
            i.takeDamage(dmg, -2, null);
        }
    }
}
