/*
 * Skill that places a Shooting-type HolyStone at the navmesh point nearest the mouse cursor when
 * its key is pressed off cooldown. The stone then fires 4 to 7 damaging projectiles each tick for
 * its 5 seconds of activity. The cooldown is 15 seconds minus the upgrade count, reaching 10 at
 * the 5-upgrade cap.
 */
using UnityEngine;

public class ShootingHolyStone : InteractableSkill
{
    private const int StartingCooldown = 15;

    protected override void ActivateThis(bool fromLoad)
    {
        base.ActivateThis(fromLoad);
        MaxUpgrades = 5;
        // Example: with 2 upgrades, the cooldown is 15 - 2 = 13.
        Cooldown = StartingCooldown - whichUpgrade;
    }
    protected override void OnUpgrade()
    {
        Cooldown = StartingCooldown - whichUpgrade;
        // The cooldown field is always updated, but the ability slot only learns of it when the
        // skill is bound.
        if (!isSet()) { return; }
        
        setAbility.UpgradeAbility(Cooldown);
    }
    protected override int getMaxUpgrades()
    {
        return 5;
    }

    public override string getName()
    {
        return "Holy Shooting";
    }

    public override string getToolTipUpgrade()
    {
        if (isMaxxed())
        {
            return "\nCooldown: " + Cooldown.ToString() + "\nFully Upgraded!";
        }
        return "Cooldown: " + Cooldown.ToString() + "\nOn Upgrade: \nCooldown: " + Cooldown.ToString() + " > " + (Cooldown - 1).ToString();
    }

    public override string getToolTip() { return "Place down a holy stone that shoots out holy light that damages enemies"; }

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
        // Projectile damage comes from the player's damage stat at the moment the stone is placed.
        a.StartStone(Playerstats.getDmg(), HolyStone.StoneType.Shooting);

        Vector2 p = GetNavMesh.instance().getNearestNavMesh(Camera.main.ScreenToWorldPoint(Input.mousePosition));

        Transform stone = a.transform;
        stone.position = p;
        stone.name = "*HolyStone";
    }
}
