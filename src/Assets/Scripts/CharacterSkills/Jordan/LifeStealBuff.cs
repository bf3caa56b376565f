/*
 * While the skill is active and off cooldown, pressing its key grants a Lifesteal buff through
 * BuffsManager and then starts the ability cooldown. The cooldown is 21 minus the upgrade count.
 * It is recomputed on activation and on each upgrade, and passed to the set ability only when one
 * is set.
 */
using UnityEngine;
using Random = UnityEngine.Random;

public class LifeStealBuff : InteractableSkill
{
    private const int StartingCooldown = 21;

    protected override void ActivateThis(bool fromLoad)
    {
        base.ActivateThis(fromLoad);

        MaxUpgrades = 10;
        // Example: at 3 upgrades the cooldown is 18; at the cap of 10 it is 11.
        Cooldown = StartingCooldown - whichUpgrade;
    }
 
    protected override int getMaxUpgrades()
    {
        return 10;
    }
 
    public override string getName()
    {
        return "Not today";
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
        return "You put all of your might together gaining a Lifesteal buff";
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
    
    private void Update()
    {
        if (!isActive)
        {
            return;
        }

        if (!setAbility.getOnCooldown() && Input.GetKeyDown(_keyCode))
        {
            LifeStealBuffing();
            setAbility.SetOnCooldown();
        }
    }

    private void LifeStealBuffing()
    {
        BuffsManager.Instance.InitBuff(BuffType.Lifesteal, 10);
    }
}
