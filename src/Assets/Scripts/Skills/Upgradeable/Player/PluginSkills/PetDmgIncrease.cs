/*
 * Player skill that adds 50 pet damage through Playerstats per upgrade, up to 3 upgrades.
 */
using UnityEngine;

public class PetDmgIncrease : Skill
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
            return "Increases PetDamag.";
        }
        if (isMaxxed())
        {
            return "Increases PetDamag.\nPetDamage: + " + (getUpgradedCount() * 50).ToString() + "\nFully Upgraded!";
        }
        // Each step adds 50, so a count of 2 reads +100 > +150.
        return "Increases PetDamag.\nPetDamage: + " + (getUpgradedCount() * 50).ToString()+ "\nOn Upgrade:\nPetDamage: + " + (getUpgradedCount() * 50).ToString() + " > +" + ((getUpgradedCount() + 1) * 50).ToString();
    }
    protected override void OnUpgrade()
    {
        Playerstats.ChangePetDamage(50);
    }
}
