/*
 * Skill that, when its key is pressed off cooldown, asks PaladinManager to move the player to a
 * holy stone. The cooldown is 30 seconds minus the upgrade count, which can drop to 5 after the
 * 25-upgrade cap.
 */
using UnityEngine;

public class TeleportToHolyStone : InteractableSkill
{
    private const int StartingCooldown = 30;

    protected override void ActivateThis(bool fromLoad)
    {
        base.ActivateThis(fromLoad);
        MaxUpgrades = 25;
        // Example: with 10 upgrades, the cooldown is 30 - 10 = 20.
        Cooldown = StartingCooldown - whichUpgrade;
    }
    protected override void OnUpgrade()
    {
        Cooldown = StartingCooldown - whichUpgrade;
        if (!isSet()) { return; }
        
        setAbility.UpgradeAbility(Cooldown);
    }
    protected override int getMaxUpgrades()
    {
        return 25;
    }

    public override string getName()
    {
        return "Holy Teleport";
    }

    public override string getToolTipUpgrade()
    {
        if (isMaxxed())
        {
            return "\nCooldown: " + Cooldown.ToString() + "\nFully Upgraded!";
        }
        return "Cooldown: " + Cooldown.ToString() + "\nOn Upgrade: \nCooldown: " + Cooldown.ToString() + " > " + (Cooldown - 1).ToString();
    }

    public override string getToolTip() { return "Teleports to a targeted holy stone (target them by hovering over them)"; }


    #region SkillFunctions
    private void Update()
    {
        //controls
        if (!isActive) { return; }

        if (!setAbility.getOnCooldown() && Input.GetKeyDown(_keyCode))
        {
            Teleport();
            // The cooldown starts right after the jump request, whether or not a stone was
            // reached.
            setAbility.SetOnCooldown();
        }
    }
    private void Teleport()
    {
        PaladinManager.instance.JumpToNearestStone();
    }
    #endregion SkillFunctions
}
