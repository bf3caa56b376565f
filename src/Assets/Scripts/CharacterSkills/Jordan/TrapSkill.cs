/*
 * Places a trap at the mouse's world position when the bound key is pressed and the ability slot
 * is off cooldown. The slot is then put on cooldown. The trap is a spawned prefab with a Trap
 * component added at runtime. It damages the first non-player IDamageable that enters its trigger
 * and destroys itself on that hit, or after duration seconds, whichever comes first. ActivateThis
 * and OnUpgrade derive cooldown and duration from whichUpgrade in the same way, so loading and
 * upgrading give the same values.
 */
using System.Collections;
using Unity.VisualScripting;
using UnityEngine;
using Vector2 = System.Numerics.Vector2;

public class TrapSkill: InteractableSkill
{
    private const int StartingCooldown = 30;
    private int duration;
    private Transform Trap;
    
    protected override void ActivateThis(bool fromLoad)
    {
        base.ActivateThis(fromLoad);

        MaxUpgrades = 10;
        // Each upgrade level adds one second: whichUpgrade 3 gives duration 23 and, on the next
        // line, cooldown 30 - 3 = 27.
        duration = 20 + whichUpgrade;
        Cooldown = StartingCooldown - whichUpgrade;
    }
 
    protected override int getMaxUpgrades()
    {
        return 10;
    }
 
    public override string getName()
    {
        return "Sneaky Tank";
    }

    public override string getToolTipUpgrade()
    {
        if (isMaxxed())
        {
            // Damage is player damage times the upgrade level, so at level 0 the trap deals 0.
            return "Sets up a Deadly Trap.\nCd: " + Cooldown + "\nDuration: " + duration + "\nDamage: " + (Playerstats.getDmg() * whichUpgrade) + "\nFully Upgraded!";
        }
        // The preview mirrors OnUpgrade: cooldown drops by 1, duration rises by 1, and damage
        // gains one more multiple of player damage.
        return "Sets up a Deadly Trap.\nCd: " + Cooldown + "\nDuration: " + duration + "\nDamage: " + (Playerstats.getDmg() * whichUpgrade) + "\nOn Upgrade: \nCd:" + Cooldown + " > " + (Cooldown - 1) + "\nDuration: " + duration + " > " + (duration + 1) + "\n Damage: " + (Playerstats.getDmg() * whichUpgrade) + " > " + (Playerstats.getDmg() * (whichUpgrade + 1));
    }
 
    public override string getToolTip()
    {
        return "Sets up a Deadly Trap";
    }
    
    protected override void OnUpgrade()
    {
        Cooldown = StartingCooldown - whichUpgrade;
        duration = 20 + whichUpgrade;
        
        if (!isSet())
        {
            return;
        }
        // The new cooldown reaches the ability slot only if the skill is bound to one; otherwise
        // only the local values change.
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
            SpawnTrap();
            setAbility.SetOnCooldown();
        }
    }

    void SpawnTrap()
    {
        // The trap is parented under the manager's projectile container.
        Trap = Instantiate(skillsManager.TrapPf, skillsManager.SkillsProjectilePf);
        var mousePos = (UnityEngine.Vector2) Camera.main.ScreenToWorldPoint(Input.mousePosition);
        
        // Damage is fixed when the trap spawns, so later upgrades do not change traps already
        // placed.
        Trap.AddComponent<Trap>().StartTrap(duration, Playerstats.getDmg() * whichUpgrade);
        
        // Casting to a 2D vector drops the camera-depth z, so the trap sits at z = 0.
        Trap.position = mousePos;
    }
}

class Trap : MonoBehaviour
{
    private float dmg;
    public void StartTrap(int duration, float dmg)
    {
        this.dmg = dmg;
        StartCoroutine(this.duration(duration));
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.GetComponent<IDamageable>() != null)
        {
            IDamageable enemy = col.GetComponent<IDamageable>();
            if (enemy.isPlayer())
            {
                return;
            }

            // Non-player damageables take the hit, and the trap is then destroyed, so it is spent
            // on contact.
            enemy.takeDamage(dmg, -2, null);
            Destroy(gameObject);
        }
    }
 
    IEnumerator duration(int dur)
    {
        // Lifetime timeout; if an enemy triggers the trap first, the object is already gone and
        // this coroutine stops with it.
        yield return new WaitForSeconds(dur);
        Destroy(gameObject);
    }
}
