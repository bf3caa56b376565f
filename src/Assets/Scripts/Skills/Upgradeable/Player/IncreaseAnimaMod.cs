/*
 * Player skill that raises the anima drop modifier by 3 through Playerstats per upgrade, up to 100
 * upgrades.
 */
using UnityEngine;

public class IncreaseAnimaMod : Skill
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
        if (whichUpgrade == 0)
        {
            // With no upgrades, the tooltip shows only the description.
            return "Increases Anima DropRate.";
        }
        if (isMaxxed())
        {
            return "Increases Anima DropRate.\nAnima DropRate: + " + (getUpgradedCount() * 3).ToString() + "\nFully Upgraded!";
        }
        // Each step adds 3, so a count of 4 reads +12 > +15.
        return "Increases Anima DropRate.\nAnima DropRate: + " + (getUpgradedCount() * 3).ToString() + "\nOn Upgrade:\nAnima DropRate: + " + (getUpgradedCount() * 3).ToString() + " > +" + ((getUpgradedCount() + 1) * 3).ToString();
    }
    protected override void OnUpgrade()
    {
        Playerstats.changeAnimaMod(3);
    }
}
