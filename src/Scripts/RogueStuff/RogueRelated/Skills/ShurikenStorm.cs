/*
 * A rogue skill that, when its key is pressed while off cooldown, fires five rings of eight
 * shurikens around the player half a second apart, then adds eight shurikens through the rogue
 * manager. Cooldown starts at 60 and drops by one per upgrade, and each upgrade passes the new
 * value to the bound ability once one is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShurikenStorm : InteractableSkill
{
    //cooldown
    private const int StartingCooldown = 60;

    protected override void ActivateThis(bool fromLoad)
    {
        base.ActivateThis(fromLoad);
        MaxUpgrades = 20;
        // For example, after 3 upgrades the cooldown is 57.
        Cooldown = StartingCooldown - whichUpgrade;
    }
    protected override int getMaxUpgrades()
    {
        return 20;
    }
    public override string getName()
    {
        return "Shuriken Storm";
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
        return "Throws 5 waves of Shurikens into all directions. You get 5 spinning shuriken";
    }
    protected override void OnUpgrade()
    {
        // This is recomputed before the set check, so the value is current even when no ability is
        // bound yet.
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
            SpawnShurikenStorm();
            // The cooldown starts at activation while the coroutine keeps spawning waves for about
            // two more seconds.
            setAbility.SetOnCooldown();
        }
    }
    private void SpawnShurikenStorm()
    {
        StartCoroutine(shurikenStormDelay());
    }
    IEnumerator shurikenStormDelay()
    {
        int howMuch = 8;
        for (int j = 0; j < 5; j++)
        {
            // The offset is taken again each wave, so later rings follow the player's current
            // position and facing.
            Vector2 pos = GetCurrentPos() - (Vector2)GameManager.instance.Player.position;
            int currentPosAngle = 0;
            Vector3 rotationPos = GameManager.instance.Player.position + Quaternion.AngleAxis(currentPosAngle, Vector3.forward) * pos;
            for (int i = 0; i < howMuch; i++)
            {
                RogueManager.instance.SpawnShuriken(Playerstats.getDmg(), rotationPos);
                // 360 / 8 gives 45 degrees, spacing the eight shurikens evenly around the z axis.
                currentPosAngle += 360 / howMuch;
                rotationPos = GameManager.instance.Player.position + Quaternion.AngleAxis(currentPosAngle, Vector3.forward) * pos;
            }
            yield return new WaitForSeconds(.5f);
        }
        RogueManager.instance.AddShuriken(howMuch);
    }
    private Vector2 GetCurrentPos()
    {
        Vector3 start = GameManager.instance.Player.position;
        Vector3 direction = GameManager.instance.Player.right;

        Ray r = new Ray(start, direction);
        // The point lies 400 units out along the player's right direction.
        return r.GetPoint(400);
    }
}
