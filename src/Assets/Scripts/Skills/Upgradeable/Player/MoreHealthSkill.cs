/*
 * Player skill that raises max health through Playerstats by a fixed step per upgrade, up to 50
 * upgrades.
 */
using UnityEngine;

public class MoreHealthSkill : Skill
{
    /// <summary>
    /// One step size serves both the stat change and the tooltip numbers, so the two stay in line.
    /// </summary>
    private int HealthIncrease = 50;

    protected override void ActivateThis(bool fromLoad)
    {
        base.ActivateThis(fromLoad);
        MaxUpgrades = 50;
    }
    protected override int getMaxUpgrades()
    {
        return 50;
    }
    public override string getToolTip()
    {
        if (whichUpgrade == 0)
        {
            return "Increases Max Health.";
        }
        if (isMaxxed())
        {
            return "Increases Max Health.\nHealth: + " + (getUpgradedCount() * HealthIncrease).ToString() + "\nFully Upgraded!";
        }
        // With a step of 50, a count of 3 reads +150 > +200.
        return "Increases Max Health.\nHealth: + " + (getUpgradedCount() * HealthIncrease).ToString()+ "\nOn Upgrade:\nHealth: + " + (getUpgradedCount() * HealthIncrease).ToString() + " > +" + ( (getUpgradedCount() + 1) * HealthIncrease).ToString();
    }
    protected override void OnUpgrade()
    {
        Playerstats.IncreaseMaxHealth(HealthIncrease);
    }
}
