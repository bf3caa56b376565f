/*
 * Player skill that adds 24 defense through Playerstats per upgrade, up to 4 upgrades, with the
 * bonus shown in its tooltip.
 */
using UnityEngine;

public class IncreasesDefenseSkill : Skill
{
    protected override void ActivateThis(bool fromLoad)
    {
        base.ActivateThis(fromLoad);
        MaxUpgrades = 4;
    }
    protected override int getMaxUpgrades()
    {
        return 4;
    }
    public override string getToolTip()
    {
        if (whichUpgrade == 0)
        {
            // With no upgrades, the tooltip shows only the description.
            return "Increases Defense.";
        }
        if (isMaxxed())
        {
            return "Increases Defense.\nDefense: + " + (getUpgradedCount() * 24).ToString() + "\nFully Upgraded!";
        }
        // Each step adds 24, so a count of 2 reads +48 > +72.
        return "Increases Defense.\nDefense: + " + (getUpgradedCount() * 24).ToString() + "\nOn Upgrade:\nDefense: + " + (getUpgradedCount() * 24).ToString() + " > +" + ((getUpgradedCount() + 1) *24).ToString();
    }
    protected override void OnUpgrade()
    {
        Playerstats.ChangeDefense(24);
    }
}
