/*
 * Two player skills fire on a key press once their ability slot is off cooldown. The first drives
 * the player's rigidbody in the facing direction for 0.2 seconds. The second throws a shuriken
 * toward the mouse. Both set their cooldown to a starting constant minus the upgrade level and
 * send the new value to the bound slot on each upgrade. Both end by asking RogueManager to add one
 * spinning shuriken around the player.
 */
using System.Collections;
using UnityEngine;

public class DashSkill : InteractableSkill
{
    private Rigidbody2D playerRb;
    private PlayerMovement playerMovement;
    private bool isDashing = false;
    /// <summary>
    /// This velocity is reapplied every frame while isDashing is true. PlayerDash sets it before it
    /// sets the flag back to false.
    /// </summary>
    private Vector2 dashPoint;
    private const int StartingCooldown = 6;

    protected override void ActivateThis(bool fromLoad)
    {
        base.ActivateThis(fromLoad);
        playerRb = Player.GetComponent<Rigidbody2D>();
        playerMovement = Player.GetComponent<PlayerMovement>();
        MaxUpgrades = 4;
        // Example: at whichUpgrade 2 the cooldown is 6 - 2 = 4.
        Cooldown = StartingCooldown - whichUpgrade;
    }

    protected override void OnUpgrade()
    {
        Cooldown = StartingCooldown - whichUpgrade;
        // When isSet() is false, the new cooldown is only stored on this skill.
        if(!isSet()) { return; }

        setAbility.UpgradeAbility(Cooldown);
    }

    protected override int getMaxUpgrades()
    {
        return 4;
    }

    public override string getName()
    {
        return "Dash";
    }

    public override string getToolTipUpgrade()
    {
        if (isMaxxed())
        {
            return "\nCooldown: " + Cooldown.ToString() + "\nFully Upgraded!";
        }
        // The preview shows the next cooldown as one less than the current one.
        return "Cooldown: " + Cooldown.ToString() + "\nOn Upgrade: \nCooldown: " + Cooldown.ToString() + " > " + (Cooldown - 1).ToString();
    }

    public override string getToolTip() { return "Dashes in the direction the player is facing. You get 1 spinning shuriken";}

    private void Update()
    {
        //controls
        if (!isActive) { return; }

        if (isDashing)
        {
            // Writing this every frame makes the dash velocity replace any other velocity set
            // during the 0.2 second window.
            playerRb.velocity = dashPoint;
        }
        if (!setAbility.getOnCooldown() && Input.GetKeyDown(_keyCode))
        {
            StartCoroutine(PlayerDash());
            setAbility.SetOnCooldown();
        }
    }
    private IEnumerator PlayerDash()
    {
        isDashing = true;
        playerMovement.LockMove(true);
        Vector2 pos = GameManager.instance.Player.position;
        Vector2 dir = playerMovement.LookDir;
        Ray2D ray = new Ray2D(pos, dir);
        // Ray2D keeps a unit direction, so GetPoint(0.4) minus the origin is that direction times
        // 0.4, and normalizing it gives the unit facing direction back.
        Vector2 finalDir = (ray.GetPoint(0.4f) - pos).normalized;

        // A speed of 2 units per second held for the 0.2 second wait moves the player about 0.4
        // units.
        dashPoint = finalDir * 2f;

        yield return new WaitForSeconds(0.2f);
        isDashing = false;
        playerMovement.LockMove(false);
        // Velocity is zeroed after the lock is released, so leftover dash speed does not keep
        // carrying the player.
        playerRb.velocity = Vector2.zero;
        RogueManager.instance.AddShuriken(1);
    }
}
public class OneShuriken : InteractableSkill
{
    private const int StartingCooldown = 12;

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
        return "Throw Shuriken";
    }

    public override string getToolTipUpgrade()
    {
        if (isMaxxed())
        {
            return "\nCooldown: " + Cooldown.ToString() + "\nFully Upgraded!";
        }
        return "Cooldown: " + Cooldown.ToString() + "\nOn Upgrade: \nCooldown: " + Cooldown.ToString() + " > " + (Cooldown - 1).ToString();
    }

    public override string getToolTip() {return "Throws a Shuriken into the direction of the mouse. You get 1 spinning shuriken";}
    protected override void OnUpgrade()
    {
        Cooldown = StartingCooldown - whichUpgrade;
        if (!isSet()) { return; }

        setAbility.UpgradeAbility(Cooldown);
    }

    private void Update()
    {
        //controls
        if (!isActive) { return; }

        if (!setAbility.getOnCooldown() && Input.GetKeyDown(_keyCode))
        {
            SpawnOneShuriken();
            setAbility.SetOnCooldown();
        }
    }
    private void SpawnOneShuriken()
    {
        // ScreenToWorldPoint keeps the camera's depth, so the Vector2 cast below drops z before
        // normalizing.
        Vector3 mousedir = Camera.main.ScreenToWorldPoint(Input.mousePosition) - GameManager.instance.Player.position;
        Vector2 msPos = ((Vector2)mousedir).normalized;

        Ray2D ray = new Ray2D(GameManager.instance.Player.position, msPos);
        // The target always lies 5 units from the player toward the cursor, however far away the
        // cursor actually is.
        Vector2 dist = ray.GetPoint(5f);

        RogueManager.instance.SpawnShuriken(Playerstats.getDmg(), dist);
        RogueManager.instance.AddShuriken(1);
    }
}
