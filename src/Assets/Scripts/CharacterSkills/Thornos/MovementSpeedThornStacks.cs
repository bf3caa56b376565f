/*
 * When the bound key is pressed, converts every thorn stack that ThornosManager tracks into a
 * movement-speed buff and starts the slot's cooldown. The skill's cooldown is 30 minus the upgrade
 * level, so it ends at 20 after the 10 upgrades.
 */
using UnityEngine;

public class MovementSpeedThornStacks : InteractableSkill
{
    private const int StartingCooldown = 30;

    protected override void ActivateThis(bool fromLoad)
    {
        base.ActivateThis(fromLoad);

        MaxUpgrades = 10;
        Cooldown = StartingCooldown - whichUpgrade;
    }

    protected override void OnUpgrade()
    {
        Cooldown = StartingCooldown - whichUpgrade;
    
        if (!isSet())
        {
            return;
        }
        
        // The slot's cooldown is pushed only when the skill is bound to one.
        setAbility.UpgradeAbility(Cooldown);
    }

    protected override int getMaxUpgrades()
    {
        return 10;
    }

    public override string getName()
    {
        return "Thorns speed";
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
            "Put all spikes out of your body resulting in movement speed based on how many thorn stacks you have";
    }

    private void Update()
    {
        if (!isActive)
        {
            return;
        }
        
        // The cooldown starts even when there are no stacks, in which case the conversion does
        // nothing.
        if (!setAbility.getOnCooldown() && Input.GetKeyDown(_keyCode))
        {
            MovementSpeedForStacks();
            setAbility.SetOnCooldown();
        }
    }

    private void MovementSpeedForStacks()
    {
        // ThornosManager performs the conversion and removes the consumed stacks from its own list
        // and from BuffsManager.
        ThornosManager.instance.MovementSpeedForStacks();
    }
}
