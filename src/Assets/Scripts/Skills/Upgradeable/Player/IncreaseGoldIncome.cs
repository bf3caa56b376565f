/*
 * Player skill that raises the gold income modifier by 2 through Playerstats per upgrade, up to 3
 * upgrades.
 */
using UnityEngine;

public class IncreaseGoldIncome : Skill
{
    protected override void ActivateThis(bool fromLoad)
    {
        base.ActivateThis(fromLoad);
        MaxUpgrades = 3;
    }
    protected override int getMaxUpgrades()
    {
        return 3;
    }
    public override string getToolTip()
    {
        if (whichUpgrade == 0)
        {
            // With no upgrades, the tooltip shows only the description.
            return "Increases Gold Income.";
        }
        if (isMaxxed())
        {
            return "Increases Gold Income.\nGold Income: + " + (getUpgradedCount() * 2).ToString() + "\nFully Upgraded!";
        }
        // Each step adds 2, so a count of 1 reads +2 > +4.
        return "Increases Gold Income.\nGold Income: + " + (getUpgradedCount() * 2).ToString()+ "\nOn Upgrade:\nGold Income: + " + (getUpgradedCount() * 2).ToString() + " > +" + ( (getUpgradedCount() + 1) *2).ToString();
    }
    protected override void OnUpgrade()
    {


        Playerstats.changeGoldMod(2);
    }
}
