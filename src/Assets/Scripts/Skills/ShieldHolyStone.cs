/*
 * Skill that places a Shield-type HolyStone on the navmesh point nearest the mouse when its key is
 * pressed and it is off cooldown. The cooldown is 30 seconds minus the upgrade count, which falls
 * to 20 after all 10 upgrades.
 */
using UnityEngine;

public class ShieldHolyStone : InteractableSkill
{
    private const int StartingCooldown = 30;

    protected override void ActivateThis(bool fromLoad)
    {
        base.ActivateThis(fromLoad);
        MaxUpgrades = 10;
        // Example: with 4 upgrades, the cooldown is 30 - 4 = 26.
        Cooldown = StartingCooldown - whichUpgrade;
    }
    protected override void OnUpgrade()
    {
        Cooldown = StartingCooldown - whichUpgrade;
        // The new cooldown is only pushed to the ability slot if the skill is bound to one.
        if (!isSet()) { return; }

        setAbility.UpgradeAbility(Cooldown);
    }

    protected override int getMaxUpgrades()
    {
        return 10;
    }

    public override string getName()
    {
        return "Holy Shield";
    }

    public override string getToolTipUpgrade()
    {
        if (isMaxxed())
        {
            return "\nCooldown: " + Cooldown.ToString() + "\nFully Upgraded!";
        }
        // The preview assumes each upgrade lowers the cooldown by 1, which matches
        // StartingCooldown - whichUpgrade.
        return "Cooldown: " + Cooldown.ToString() + "\nOn Upgrade: \nCooldown: " + Cooldown.ToString() + " > " + (Cooldown - 1).ToString();
    }

    public override string getToolTip() { return "Place down a holy stone that blocks incoming projectiles"; }

    private void Update()
    {
        //controls
        if (!isActive) { return; }

        if (!setAbility.getOnCooldown() && Input.GetKeyDown(_keyCode))
        {
            SetHolyStone();
            setAbility.SetOnCooldown();
        }
    }
    private void SetHolyStone()
    {
        HolyStone a = Instantiate(SkillsAssets.Instance.HolyStonePf, SkillsAssets.Instance.SkillsProjectiles).GetComponent<HolyStone>();
        // StartStone fires the spawned event before the position is set below, so listeners see
        // the stone at its spawn parent's default position.
        a.StartStone(Playerstats.getDmg(), HolyStone.StoneType.Shield);

        // The mouse's screen position is turned into a world point and then snapped to the nearest
        // navmesh point.
        Vector2 p = GetNavMesh.instance().getNearestNavMesh(Camera.main.ScreenToWorldPoint(Input.mousePosition));

        Transform stone = a.transform;
        stone.position = p;
        stone.name = "*HolyStone";
    }
}
