/*
 * Player skill that raises luck by 10 percent through Playerstats per upgrade, up to 2 upgrades.
 */
using UnityEngine;

public class IncreaseLuck : Skill
{
    protected override void ActivateThis(bool fromLoad)
    {
        base.ActivateThis(fromLoad);
        MaxUpgrades = 2;
    }
    protected override int getMaxUpgrades()
    {
        return 2;
    }
    public override string getToolTip()
    {
        if (whichUpgrade == 0)
        {
            // With no upgrades, the tooltip shows only the description.
            return "Increases Luck.";
        }
        if (isMaxxed())
        {
            return "Increases Luck.\nLuck: + " + (getUpgradedCount() * 10).ToString() + "\nFully Upgraded!";
        }
        // Each step adds 10, so a count of 1 reads +10 > +20.
        return "Increases Luck.\nLuck: + " + (getUpgradedCount() * 10).ToString() + "\nOn Upgrade:\nLuck: + " + (getUpgradedCount() * 10).ToString() + " > +" + ((getUpgradedCount() + 1) * 10).ToString();
    }
    protected override void OnUpgrade()
    {
        Playerstats.ChangeLuckPercent(10);
    }
}
