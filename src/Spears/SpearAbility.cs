using System.Collections;
using UnityEngine;

// The spear's ability (its prefab under WeaponsAbilityManager): the player runs toward the mouse with an EnemiesCatcher in front,
// which pulls the enemies it catches and damages them when the run ends; a wall ends the run and spins the spear (SpearAllAround).
public class SpearAbility : WeaponAbility
{
    [SerializeField] private Transform catcherPf;
    [SerializeField] private Transform allAroundPf;
    private const float runSpeed = 2f;
    private Transform catcher;

    /// <summary>
    /// AbilityAnimationTime is also the run's length: 1 s at runSpeed 2, a run of about 2 units.
    /// </summary>
    protected override void Start()
    {
        AbilityAnimationTime = 1f;
        coolDown = 5f;
        // A static event, so the handler is removed in OnDestroy, or a destroyed ability would
        // still be called.
        EnemiesCatcher.hitAwall += SpinSpear;
        base.Start();
    }

    protected override void OnAbilityUse()
    {
        base.OnAbilityUse();
        StartCoroutine(Run());
    }

    private IEnumerator Run()
    {
        Transform player = GameManager.instance.Player;
        // The cast to Vector2 drops z, so the camera's depth does not tilt the direction.
        Vector2 dir = ((Vector2)(Camera.main.ScreenToWorldPoint(Input.mousePosition) - player.position)).normalized;
        catcher = Instantiate(catcherPf, player);
        catcher.rotation = Quaternion.Euler(0, 0, Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg - 90); // its up toward the mouse
        player.GetComponent<PlayerMovement>().LockMove(true);
        // The run ends early once the catcher is gone, since a destroyed Unity object compares
        // equal to null.
        for (float t = 0; t < AbilityAnimationTime && catcher != null; t += Time.deltaTime)
        {
            // Set every frame, so the run keeps runSpeed for its whole length.
            player.GetComponent<Rigidbody2D>().velocity = dir * runSpeed;
            yield return null;
        }
        // Movement is unlocked however the loop ended.
        EndRun();
    }

    private void EndRun()
    {
        GameManager.instance.Player.GetComponent<PlayerMovement>().LockMove(false);
        if (catcher != null) Destroy(catcher.gameObject);
        catcher = null;
    }

    private void SpinSpear()
    {
        Instantiate(allAroundPf, GameManager.instance.Player);
    }

    private void OnDestroy()
    {
        EnemiesCatcher.hitAwall -= SpinSpear;
        // Destroyed mid-run: the player's movement is unlocked and the catcher removed.
        if (catcher != null) EndRun();
    }
}
