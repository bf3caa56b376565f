/*
 * An active skill that drops a damaging shuriken rain at the mouse. On a key press off cooldown,
 * it spawns the rain prefab under the skills manager's projectile parent and snaps it to the
 * nearest navmesh point. It then attaches ArrowRain with the player's damage plus the upgrade
 * level, and grants three shurikens. The cooldown is 30 minus the upgrade level, up to 10
 * upgrades, so it is 20 when maxed.
 */
using Unity.VisualScripting;
using UnityEngine;

public class ShurikenRainSkill : InteractableSkill
{
    private const int StartingCooldown = 30;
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
        return "Shuriken Rain";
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
        return "Spawns a devastating rain of shuriken damaging all enemies within its range. You get 3 spinning shuriken";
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
            SpawnArrowRain();
            setAbility.SetOnCooldown();
        }
    }
    private void SpawnArrowRain()
    {
        Transform Rain = Instantiate(skillsManager.ArrowRainPf, skillsManager.SkillsProjectilePf);
        Rain.position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        // z is forced to 0 so the navmesh lookup works on the 2D plane rather than at the camera's
        // depth.
        Rain.position = GetNavMesh.instance().getNearestNavMesh(new Vector3(Rain.position.x, Rain.position.y, 0));
        Rain.name = "*RainAbility";
        // Damage grows with the level: player damage 5 at upgrade 2 gives 7 per tick.
        Rain.AddComponent<ArrowRain>().SetRain(Playerstats.getDmg() + whichUpgrade);
        RogueManager.instance.AddShuriken(3);
    }
}
