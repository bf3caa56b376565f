/*
 * Interactable skill that, when its key is pressed, makes PaladinManager activate every placed
 * holy stone and then starts the ability cooldown. The cooldown is 60 minus the upgrade level,
 * with up to 10 upgrades.
 */
using UnityEngine;

public class ActivateAllHolyStones : InteractableSkill
{
    private const int StartingCooldown = 60;
    protected override void ActivateThis(bool fromLoad)
    {
        base.ActivateThis(fromLoad);
        MaxUpgrades = 10;
        // For example, a whichUpgrade of 3 gives a cooldown of 57.
        Cooldown = StartingCooldown - whichUpgrade;
    }

    protected override void OnUpgrade()
    {

        Cooldown = StartingCooldown - whichUpgrade;
        // The new cooldown reaches the bound ability only when one is set. Otherwise only the
        // local value changes.
        if (!isSet())
        {
            return;
        }
        setAbility.UpgradeAbility(Cooldown);
    }

    protected override int getMaxUpgrades()
    {
        return 10;
    }
    public override string getName()
    {
        return "Holy Stones";
    }
    public override string getToolTipUpgrade()
    {
        if (isMaxxed())
        {
            return "\nCooldown: " + Cooldown + "\nFully Upgraded!";
        }
        return "Cooldown: " + Cooldown + "\nOn Upgrade: \nCooldown: " + Cooldown + " > " + (Cooldown - 1).ToString();
    }
    public override string getToolTip()
    {
        return "Activate the last holy stones ability used for EACH holy stone that is placed on the map";
    }
    void Update()
    {
        if (isActive)
        {
            // A key press during cooldown does nothing. The cooldown starts right after the stones
            // are activated.
            if (!setAbility.getOnCooldown())
            {
                if (Input.GetKeyDown(_keyCode))
                {
                    ActivateAll();
                    setAbility.SetOnCooldown();
                }
            }

        }

    }

    private void ActivateAll()
    {
        PaladinManager.instance.ActivateAllHolyStone();
    }
}
