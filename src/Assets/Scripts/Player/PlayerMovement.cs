using UnityEngine;

// On the player object (with its Rigidbody2D and PlayerStats): moves the player with W/A/S/D.
public class PlayerMovement : MonoBehaviour
{
    public Vector2 LookDir { get; private set; } = Vector2.right; // the last direction the player moved in

    private Rigidbody2D rb;
    private PlayerStats stats;
    private bool moveLocked;

    private void Awake()
    {
        rb = GetComponent<Rigidbody2D>();
        stats = GetComponent<PlayerStats>();
    }

    private void Update()
    {
        if (moveLocked) return;

        Vector2 dir = Vector2.zero;
        if (Input.GetKey(KeyCode.W)) dir.y += 1;
        if (Input.GetKey(KeyCode.S)) dir.y -= 1;
        if (Input.GetKey(KeyCode.D)) dir.x += 1;
        if (Input.GetKey(KeyCode.A)) dir.x -= 1;

        if (dir != Vector2.zero) LookDir = dir.normalized;
        rb.velocity = dir.normalized * stats.getMovementSpeed();
    }

    // Stops the keys from moving the player (a dash moves him meanwhile)
    public void LockMove(bool locked)
    {
        moveLocked = locked;
        rb.velocity = Vector2.zero;
    }

    // Locks moving and attacking, while a menu is open or a skill holds the player
    public void lockAll(bool locked)
    {
        LockMove(locked);
        GameManager.instance.LockShoot(locked);
    }
}
