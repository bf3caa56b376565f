/*
 * An active skill that throws every stored shuriken through RogueManager, using the player's
 * damage, when its key is pressed and it is off cooldown. The cooldown starts at 12 and drops by
 * one per upgrade level, up to 7 upgrades, so level 3 gives 9.
 */
using UnityEngine;

public class ShootAllShurikensStored : InteractableSkill
{
    //starting cooldown
    private const int StartingCooldown = 12;
    protected override void ActivateThis(bool fromLoad)
    {
        base.ActivateThis(fromLoad);
        MaxUpgrades = 7;
        Cooldown = StartingCooldown - whichUpgrade;
    }
    protected override int getMaxUpgrades()
    {
        return 7;
    }
    public override string getName()
    {
        return "Throw Stored Shuriken";
    }
    public override string getToolTipUpgrade()
    {
        if (isMaxxed())
        {
            return "\nCooldown: " + Cooldown.ToString() + "\nFully Upgraded!";
        }
        return "Cooldown: " + Cooldown.ToString() + "\nOn Upgrade: " +
            "\nCooldown: " + Cooldown.ToString() + " > " + (Cooldown - 1).ToString();
    }
    public override string getToolTip()
    {
        return "Throws all stored shuriken in the direction of the mouse";
    }
    protected override void OnUpgrade()
    {
        Cooldown = StartingCooldown - whichUpgrade;
        // When isSet() is false, only the local Cooldown changes and setAbility is not touched.
        if (!isSet())
        {
            return;
        }
        setAbility.UpgradeAbility(Cooldown);
    }
    private void Update()
    {
        if (!isActive)
        {
            return;
        }
        // GetKeyDown is true only on the frame the key goes down, so holding the key fires once.
        if (!setAbility.getOnCooldown() && Input.GetKeyDown(_keyCode))
        {
            ShootShurikensStored();
            setAbility.SetOnCooldown();
        }
    }
    private void ShootShurikensStored()
    { 
        RogueManager.instance.ShootAllShurikens(Playerstats.getDmg());
    }
}
