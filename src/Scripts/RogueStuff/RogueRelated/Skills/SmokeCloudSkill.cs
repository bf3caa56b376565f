/*
 * An active skill that, on a key press off cooldown, asks RogueManager for a smoke cloud lasting
 * duration seconds and grants one shuriken. The cooldown is 40 minus the upgrade level, up to 10
 * upgrades, so level 4 gives 36. OnUpgrade recomputes it and passes it to setAbility only once
 * isSet() is true.
 */
using UnityEngine;

public class SmokeCloudSkill : InteractableSkill
{
    //cooldown
    private const int StartingCooldown = 40;
    /// <summary>
    /// Both the spawn call and the tooltip text read this, so changing it updates both.
    /// </summary>
    int duration = 3;
    protected override void ActivateThis(bool fromLoad)
    {
        base.ActivateThis(fromLoad);
        MaxUpgrades = 10;
        Cooldown = StartingCooldown - whichUpgrade;
    }
    protected override int getMaxUpgrades()
    {
        return 10;
    }
    public override string getName()
    {
        return "Smoke Cloud";
    }
    public override string getToolTipUpgrade()
    {
        if (isMaxxed())
        {
            return "\nCooldown: " + Cooldown.ToString() + "\nFully Upgraded!";
        }
        // The preview shows one second less, matching the drop per level in OnUpgrade.
        return "Cooldown: " + Cooldown.ToString() + "\nOn Upgrade: " +
            "\nCooldown: " + Cooldown.ToString() + " > " + (Cooldown - 1).ToString();
    }
    public override string getToolTip()
    {
        return "Spawns a Smoke Cloud for "+duration.ToString()+" seconds, standing in the smoke cloud makes you not take any damage from enemies. You get 1 spinning shuriken";
    }
    protected override void OnUpgrade()
    {
        Cooldown = StartingCooldown - whichUpgrade;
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
        if (!setAbility.getOnCooldown() && Input.GetKeyDown(_keyCode))
        {
            SmokeCloudSet();
            setAbility.SetOnCooldown();
        }
    }

    private void SmokeCloudSet()
    {
        RogueManager.instance.SpawnSmokeCloud(duration);
        RogueManager.instance.AddShuriken(1);
    }
}
