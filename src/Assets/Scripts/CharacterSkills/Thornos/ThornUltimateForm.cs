/*
 * Thornos' ultimate: grants ten thorn buffs, then resets the cooldown of every other ability slot.
 * The slot this skill sits in is found from its bound key. Update puts this slot on cooldown after
 * Form returns, so the skill does not reset itself. The cooldown is 67 minus the upgrade level, 57
 * at the 10th upgrade.
 */
using System;
using UnityEngine;

public class ThornUltimateForm : InteractableSkill
{
    private const int StartingCooldown = 67;

    protected override void ActivateThis(bool fromLoad)
    {
        base.ActivateThis(fromLoad);

        MaxUpgrades = 10;
        Cooldown = StartingCooldown - whichUpgrade;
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

    protected override int getMaxUpgrades()
    {
        return 10;
    }

    public override string getName()
    {
        return "Thornos";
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
        return
            "Activate your ultimate form granting 10 thorn stacks and resetting all cooldowns by 100%";
    }

    private void Update()
    {
        if (!isActive)
        {
            return;
        }
        
        if (!setAbility.getOnCooldown() && Input.GetKeyDown(_keyCode))
        {
            Form();
            setAbility.SetOnCooldown();
        }
    }

    private void Form()
    {
        var buffsManager = BuffsManager.Instance;
        
        // Ten separate buffs, that is ten stacks, the same as pressing the single-stack skill ten
        // times.
        for (int i = 0; i < 10; i++)
        {
            buffsManager.InitBuff(BuffType.Thorn, 10);
        }

        int ability = 0;
        // The slot index must follow the order of SkillsManager.AbilitiesUi: Q 0, Space 1, X 2, R
        // 3.
        switch (_keyCode)
        {
            case KeyCode.Q:
                ability = 0;
                break;
            case KeyCode.Space:
                ability = 1;
                break;
            case KeyCode.X:
                ability = 2;
                break;
            case KeyCode.R:
                ability = 3;
                break;
            default:
                // Any other key throws after the ten stacks are already granted, so Update skips
                // SetOnCooldown.
                throw new Exception("Smth went terrible wrong!");
        }
        
        // Passes this skill's own slot so it is skipped while all other slots are reset.
        ThornosManager.instance.SetThornSpendersCdsLow(ability);
    }
}
