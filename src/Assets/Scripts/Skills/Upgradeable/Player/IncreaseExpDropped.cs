/*
 * Player skill that raises the experience drop modifier by 2 through Playerstats per upgrade, up
 * to 6 upgrades.
 */
using UnityEngine;

public class IncreaseExpDropped : Skill
{
    protected override void ActivateThis(bool fromLoad)
    {
        base.ActivateThis(fromLoad);
        MaxUpgrades = 6;
    }
    protected override int getMaxUpgrades()
    {
        return 6;
    }
    public override string getToolTip()
    {
        if (whichUpgrade == 0)
        {
            // With no upgrades, the tooltip shows only the description.
            return "Increases Exp Drop Rate.";
        }
        if (isMaxxed())
        {
            return "Increases Exp Drop Rate.\nExp Drop Rate: + " + (getUpgradedCount() * 2).ToString() + "\nFully Upgraded!";
        }
        // Each step adds 2, so a count of 3 reads +6 > +8.
        return "Increases Exp Drop Rate.\nExp Drop Rate: + " + (getUpgradedCount() * 2).ToString()+ "\nOn Upgrade:\nExp Drop Rate: + " + (getUpgradedCount() * 2).ToString() + " > +" + ( (getUpgradedCount() + 1) *2).ToString();
    }
    protected override void OnUpgrade()
    {


        Playerstats.changeExpMod(2);
    }
}
