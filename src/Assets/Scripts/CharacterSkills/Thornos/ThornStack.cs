/*
 * Grants one thorn buff when the bound key is pressed and the slot is off cooldown, then starts
 * the cooldown. The cooldown is 17 minus the upgrade level, 11 at the 6th upgrade.
 */
using UnityEngine;

public class ThornStack : InteractableSkill
{
    private const int StartingCooldown = 17;

    protected override void ActivateThis(bool fromLoad)
    {
        base.ActivateThis(fromLoad);

        MaxUpgrades = 6;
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
        return 6;
    }

    public override string getName()
    {
        return "Spike out";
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
        return "Activate your thorns gaining 1 thorn stack";
    }

    private void Update()
    {
        if (!isActive)
        {
            return;
        }
        
        if (!setAbility.getOnCooldown() && Input.GetKeyDown(_keyCode))
        {
            GainThornStack();
            setAbility.SetOnCooldown();
        }
    }

    private void GainThornStack()
    {
        // Uses the same buff type and value as the other thorn skills; ThornosManager picks up the
        // created buff and later spends it.
        BuffsManager.Instance.InitBuff(BuffType.Thorn, 10);
    }
}
