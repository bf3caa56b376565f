/*
 * Player skill that adds 10 ability power through Playerstats per upgrade, up to 100 upgrades. Its
 * tooltip shows the accumulated bonus.
 */
using UnityEngine;

public class IncreaseAbilityDamage : Skill
{
    protected override void ActivateThis(bool fromLoad)
    {
        base.ActivateThis(fromLoad);
        MaxUpgrades = 100;
    }
    protected override int getMaxUpgrades()
    {
        return 100;
    }
    public override string getToolTip()
    {
        // With no upgrades, the tooltip has only the description.
        if (whichUpgrade == 0)
        {
            return "Increases Ability Power.";
        }
        if (isMaxxed())
        {
            return "Increases Ability Power.\nAbility Power: + " + (getUpgradedCount() * 10).ToString() + "\nFully Upgraded!";
        }
        // The bonus is the count times 10, so a count of 5 reads +50 > +60.
        return "Increases Ability Power.\nAbility Power: + " + (getUpgradedCount() * 10).ToString() + "\nOn Upgrade:\nAbility Power: + " + (getUpgradedCount() * 10).ToString() + " > +" + ((getUpgradedCount() + 1) * 10).ToString();
    }
    protected override void OnUpgrade()
    {
        Playerstats.ChangeAbilityPower(10);
    }
}
