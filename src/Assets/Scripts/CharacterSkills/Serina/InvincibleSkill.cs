/*
 * Grants a shield and blocks damage to the player when the bound key is pressed and the slot is
 * off cooldown. Both effects scale with whichUpgrade, and the slot then goes on cooldown. The
 * cooldown is 30 minus the upgrade level, recomputed on activation and on every upgrade.
 */
using UnityEngine;

public class InvincibleSkill: InteractableSkill
{
    private const int StartingCooldown = 30;

    protected override void ActivateThis(bool fromLoad)
    {
        base.ActivateThis(fromLoad);

        MaxUpgrades = 20;
        // With at most 20 upgrades the cooldown runs from 30 down to 10; level 5 gives 25.
        Cooldown = StartingCooldown - whichUpgrade;
    }
 
    protected override int getMaxUpgrades()
    {
        return 20;
    }
 
    public override string getName()
    {
        return "Invincibility";
    }
 
    public override string getToolTipUpgrade()
    {
        if (isSkilled())
        {
            // Shield and duration in the text are whichUpgrade * 100 and whichUpgrade, matching
            // the values passed in Update.
            return "Makes You Invincible and grants \na Shield.\nCd: 60\nShield: " + (whichUpgrade * 100) +
                   "\nDuration: " + whichUpgrade + "\nFully Upgraded!";
        }

        return "Makes You Invincible and grants \na Shield.\nCd: 60\nShield: " + (whichUpgrade * 100) +
               "\nDuration: " + whichUpgrade + "\nOnUpgrade\nDuration: " + whichUpgrade + " > " + (whichUpgrade + 1) +
               "\nShield: " + (whichUpgrade * 100) + " > " + ((whichUpgrade + 1) * 100);
    }
 
    public override string getToolTip()
    {
        return "Makes You Invincible and grants a Shield";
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
            // The shield amount is 100 per upgrade level, so level 0 grants none.
            Playerstats.ChangeShield(2, whichUpgrade * 100);
            // The tooltip labels this argument as the duration.
            Playerstats.playerHealthBar.LockPlayerGetDmg(whichUpgrade);
            setAbility.SetOnCooldown();
        }
    }
}
