/*
 * Upgradeable skill that, once bound to a key and off cooldown, spawns a hook under the player
 * carrying a HookScript. Its cooldown is 30 minus 10 per upgrade, recomputed on activation and on
 * every upgrade and passed to its slot. Its damage is twice the player's damage times the upgrade
 * level.
 */
using Unity.VisualScripting;
using UnityEngine;

public class AoeHook : InteractableSkill
{
    private Transform hook;
    private const int StartingCooldown = 30;
    protected override void ActivateThis(bool fromLoad)
    {
        base.ActivateThis(fromLoad);
        MaxUpgrades = getMaxUpgrades();
        // For example, upgrade 2 gives 30 - 20 = 10; at the maximum of 3 it reaches 0.
        Cooldown = StartingCooldown - (10 * whichUpgrade);
    }
    protected override int getMaxUpgrades()
    {
        return 3;
    }

    public override string getName()
    {
        return "DEUTSCHER PANZER 187";
    }

    public override string getToolTipUpgrade()
    {
        if (isMaxxed())
        {
            return "Hooks every enemy on screen and deals massiv Damage.\nCd: " + Cooldown + "\nDamage: " + (Playerstats.getDmg() * 2 * whichUpgrade) + "\nFully Upgraded!";
        }
        return "Hooks every enemy on screen and deals massiv Damage.\nCd: " + Cooldown + "\nDamage: " + (Playerstats.getDmg() * 2 * whichUpgrade) + "\nOn Upgrade: \nCd:" + Cooldown + " > " + (Cooldown - 1) + "\n Damage: " + (Playerstats.getDmg() * 2 * whichUpgrade) + " > " + (Playerstats.getDmg() * 2 * (whichUpgrade + 1));
    }

    public override string getToolTip()
    {
        return "You are putting out the big cannons shooting out your arms hokking and damaging every enemy on the screen";
    }
    protected override void OnUpgrade()
    {
        Cooldown = StartingCooldown - (10 * whichUpgrade);
        // A skill in no slot has no UI ability to update, so only its own cooldown changes.
        if (!isSet()) { return; }
        setAbility.UpgradeAbility(Cooldown);
    }

    private void Update()
    {
        if (!isActive) { return; }
        // Fires only on the frame the key goes down while the slot is off cooldown, then restarts
        // the slot's cooldown.
        if (!setAbility.getOnCooldown())
        {
            if (Input.GetKeyDown(_keyCode))
            {
                AoeHooking();
                setAbility.SetOnCooldown();
            }
        }

    }

    private void AoeHooking()
    {
        hook = Instantiate(skillsManager.AoeHook, Player);
        // For example, player damage 5 at upgrade 2 gives 5 * 2 * 2 = 20; upgrade 0 gives 0.
        hook.AddComponent<HookScript>().setDmg(Playerstats.getDmg() * 2 * whichUpgrade);
    }
}
