/*
 * Player skill that adds 10 damage through Playerstats on each upgrade, up to 6 upgrades, and
 * builds its tooltip from the upgrade count.
 */
using UnityEngine;

public class DamageIncreaseSkill : Skill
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
        // With no upgrades, the tooltip shows only the description.
        if (whichUpgrade == 0)
        {
            return "Increases Damage.";
        }
        if (isMaxxed())
        {
            return "Increases Damage.\nDamage: + " + (getUpgradedCount() * 10).ToString() + "\nFully Upgraded!";
        }
        // Shows the current bonus and the next one, so a count of 2 reads +20 > +30.
        return "Increases Damage.\nDamage: + " + (getUpgradedCount() * 10).ToString() + "\nOn Upgrade:\nDamage: + " + (getUpgradedCount() * 10).ToString() + " > +" + ((getUpgradedCount() + 1) * 10).ToString();
    }
    protected override void OnUpgrade()
    {
        Playerstats.ChangeDmg(10);
    }
}
