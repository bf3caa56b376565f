/*
 * Turns the player into an immobile, damage-immune turtle for a fixed time when the bound key is
 * pressed and the slot is off cooldown. Upgrades only lower the cooldown, from 100 down to 92
 * after 8 upgrades. The duration stays 2 seconds and is also read by the tooltip.
 */
using System.Collections;
using UnityEngine;

public class TurtleSkill : InteractableSkill
{
    private const int StartingCooldown = 100;
    private int duration = 2;

    protected override void ActivateThis(bool fromLoad)
    {
        base.ActivateThis(fromLoad);

        MaxUpgrades = 8;
        Cooldown = StartingCooldown - whichUpgrade;
    }

    protected override int getMaxUpgrades()
    {
        return 8;
    }

    public override string getName()
    {
        return "Turtle in";
    }

    public override string getToolTipUpgrade()
    {
        if (isMaxxed())
        {
            return "\nCooldown: " + Cooldown + "\nFully Upgraded!";
        }

        return "Cooldown: " + Cooldown + "\nOn Upgrade: \nCooldown: " + Cooldown + " > " + (Cooldown - 1);
    }

    public override string getToolTip()
    {
        // The tooltip reads the duration field, so the text and the actual lock time stay in step.
        return "Stand still for " + duration + " seconds not taking any damage, but you are unable to do anything as well";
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
            TurtleUp();
            // The cooldown starts at once, while the lock is still running.
            setAbility.SetOnCooldown();
        }
    }

    private void TurtleUp()
    {
        StartCoroutine(delay());
    }

    IEnumerator delay()
    {
        // Controls are locked and damage is blocked before the wait, then released afterwards in
        // reverse order.
        GameManager.instance.lockAll(true);
        GameManager.instance.playerStats.playerHealthBar.LockPlayerGetDmg();
        
        // The duration is passed as an int and converted to float seconds.
        yield return new WaitForSeconds(duration);
        
        GameManager.instance.playerStats.playerHealthBar.UnlockPlayerGetDmg();
        GameManager.instance.lockAll(false);
    }
}
