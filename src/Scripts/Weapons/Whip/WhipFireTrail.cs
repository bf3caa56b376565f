/*
 * Trigger area that debuffs each IDebuffable it touches with the global debuff timer and the
 * player's damage, and destroys itself after five seconds. Touching a collider tagged Collision or
 * StopsSpear raises hitAWall with its position and destroys it early.
 */
using System.Collections;
using UnityEngine;

// Is a fire circle of the Whip ability
// Gives Debuff to all touches
internal class WhipFireTrail : MonoBehaviour
{
    public delegate void OnWallHit(Vector2 origin);
    public static event OnWallHit hitAWall;

    private Collider2D thisCol;

    private void Start()
    {
        thisCol = GetComponent<Collider2D>();
        StartCoroutine(timer());
        TriggerShake();
    }

    // Similar like sapears AllAround
    void TriggerShake()
    {
        thisCol.offset = new Vector2(thisCol.offset.x + 0.01f, thisCol.offset.y + 0.01f);
        thisCol.offset = new Vector2(thisCol.offset.x - 0.01f, thisCol.offset.y - 0.01f);
    }

    IEnumerator timer()
    {
        yield return new WaitForSeconds(5);
        Destroy(this.gameObject);
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        string tag = col.tag;
        if (tag == "Collision" || tag == "StopsSpear")
        {
            hitAWall?.Invoke(transform.position);
            Destroy(this.gameObject);
        }

        // There is no return after the wall branch: Destroy only takes effect at the end of the
        // frame, so a wall that is also debuffable still gets the debuff.
        if (col.GetComponent<IDebuffable>() != null)
        {
            col.GetComponent<IDebuffable>().SetDebuff(DebuffsManager.GlobalDebuffTimer, GameManager.instance.Player.GetComponent<PlayerStats>().getDmg(), 0);
        }
    }

}
