using UnityEngine;

// On the town's portal to the dungeon (with a Collider2D); its child 0 marks where the player arrives in the dungeon.
public class Portal : MonoBehaviour
{
    public delegate void OnPortalEnter();
    public static event OnPortalEnter OnEnter;

    private Transform PortLocation;

    private void Awake()
    {
        PortLocation = transform.GetChild(0);
    }

    private void OnCollisionEnter2D(Collision2D col)
    {
        if (col.gameObject.tag == "Player")
        {
            GameManager.instance.destroyAllProjectiles();
            GameManager.instance.whichDeath = 0;
            col.transform.position = PortLocation.position;
            OnEnter?.Invoke();
        }
    }
}
