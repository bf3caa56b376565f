/*
 * Catches non-player damageable targets on trigger contact, stuns their parent, and each frame
 * warps their Enemy nav agents to the navmesh beside this object so they are dragged along.
 * Touching a collider tagged "Collision" or "StopsSpear" raises hitAwall and destroys the object;
 * OnDestroy then raises onAllHit and deals the player's damage once to every caught target that
 * still exists, cleansing its stun.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemiesCatcher : MonoBehaviour
{
    public delegate void OnHitAll();
    public static event OnHitAll onAllHit;

    // Pulls the caught targets along with this object
    void Update()
    {
        // Stacks targets downward: the first is placed 0.34 along transform.up, the second 0.05
        // lower, the third 0.10 lower, and so on.
        float Offeset = 0.0f;

        foreach (var item in enemiesCaught)
        {
            if (item == null)
            {
                continue;
            }

            if (item.parent.GetComponent<Enemy>() != null)
            {
                item.parent.GetComponent<Enemy>().agent.Warp(GetNavMesh.instance().getNearestNavMesh(transform.position + transform.up * 0.34f - Vector3.up * Offeset));
                Offeset += 0.05f;
            }
        }
    }

    private void OnDestroy()
    {
        DamageAll();
    }

    private void DamageAll()
    {
        onAllHit?.Invoke();
        Transform player = GameManager.instance.Player;
        // Loops over a copy, so changes to enemiesCaught during takeDamage cannot break the
        // enumeration.
        foreach (var item in new List<Transform>(enemiesCaught))
        {
            if (item != null)
            {
                item.GetComponent<IDamageable>().takeDamage(player.GetComponent<PlayerStats>().getDmg(), -2, player.GetComponent<IDamageable>());

                if (item.parent.GetComponent<IStunable>() != null)
                {
                    item.parent.GetComponent<IStunable>().CleanseEntity();
                }
            }
        }
    }

    public delegate void OnHitWall();
    public static event OnHitWall hitAwall;

    // Adds an object to the list
    private void OnTriggerEnter2D(Collider2D col)
    {

        if (col.gameObject.GetComponent<IDamageable>() != null && col.gameObject.GetComponent<IDamageable>().isPlayer() == false)
        {
            enemiesCaught.Add(col.transform); 
            if (col.transform.parent.GetComponent<IStunable>() != null)
            {
                col.transform.parent.GetComponent<IStunable>().StunEntity();
            }
        }

        string tag = col.tag;
        if (tag == "Collision" || tag == "StopsSpear")
        {
            hitAwall?.Invoke();
            Destroy(this.gameObject);
        }
    }

    List<Transform> enemiesCaught = new List<Transform>();
}
