/*
 * Grants three thorn buffs per key press when the slot is off cooldown, then starts the cooldown.
 * The cooldown is 30 minus the upgrade level, 25 at the 5th upgrade.
 */
using UnityEngine;

public class TrippleThornStacks : InteractableSkill
{
    private const int StartingCooldown = 30;

    protected override void ActivateThis(bool fromLoad)
    {
        base.ActivateThis(fromLoad);

        MaxUpgrades = 5;
        Cooldown = StartingCooldown - whichUpgrade;
    }

    protected override void OnUpgrade()
    {
        Cooldown = StartingCooldown - whichUpgrade;
    
        if (!isSet())
        {
            return;
        }
        
        // Pushed to the slot only when the skill is bound to one.
        setAbility.UpgradeAbility(Cooldown);
    }

    protected override int getMaxUpgrades()
    {
        return 5;
    }

    public override string getName()
    {
        return "Thornis";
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
        return "Activate your thorns gaining 3 thorn stack";
    }

    private void Update()
    {
        if (!isActive)
        {
            return;
        }
        
        if (!setAbility.getOnCooldown() && Input.GetKeyDown(_keyCode))
        {
            GainThornStacks();
            setAbility.SetOnCooldown();
        }
    }

    private void GainThornStacks()
    {
        // Three separate calls create three buffs, which ThornosManager tracks as three stacks.
        BuffsManager.Instance.InitBuff(BuffType.Thorn, 10);
        BuffsManager.Instance.InitBuff(BuffType.Thorn, 10);
        BuffsManager.Instance.InitBuff(BuffType.Thorn, 10);
    }
}
