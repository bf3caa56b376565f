/*
 * An area damage zone. Non-player damageables that enter its trigger are added to a list and
 * removed on exit, and once per second Update damages each tracked target. SetRain sets the damage
 * and starts a three-second lifetime, after which five shurikens are granted and the object is
 * destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

internal class ArrowRain : MonoBehaviour
{
    private float lastTic;
    private float ticCd = 1;
    private Collider2D thisCol;
    private List<Transform> toDamage = new List<Transform>();
    int dmg;
    private void Awake()
    {
        thisCol = gameObject.GetComponent<Collider2D>();
    }
    public void SetRain(int dmg)
    {
        this.dmg = dmg;
        StartCoroutine(delay());
    }
    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.gameObject.GetComponent<IDamageable>() != null)
        {
            if (col.gameObject.GetComponent<IDamageable>().isPlayer())
            {
                return;
            }
            toDamage.Add(col.transform);
        }
    }
    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.gameObject.GetComponent<IDamageable>() != null)
        {
            if (other.gameObject.GetComponent<IDamageable>().isPlayer())
            {
                return;
            }
            toDamage.Remove(other.transform);
        }
    }
    IEnumerator delay()
    {
        // The rain lasts 3 seconds, so with a one-second tick a target inside the whole time takes
        // about three hits.
        yield return new WaitForSeconds(3 );
        RogueManager.instance.AddShuriken(5);
        Destroy(gameObject);
    }
    private void TriggerShake()
    {
            thisCol.offset = new Vector2(thisCol.offset.x + .01f, thisCol.offset.y + .01f);
            thisCol.offset = new Vector2(thisCol.offset.x - .01f, thisCol.offset.y - .01f);
    }
    void Update()
    {
        // lastTic starts at 0, so unless the rain spawns within the game's first second, the first
        // tick hits on its first frame.
        if (Time.time - lastTic > ticCd)
        {
            TriggerShake();
            // A copy is iterated so the list can change during damage calls, and destroyed targets
            // compare equal to null and are skipped.
            foreach (var item in new List<Transform>(toDamage))
            {
                if (item == null)
                {
                    continue;
                }
                item.GetComponent<IDamageable>().takeDamage(dmg, -2, null);
            }
            lastTic = Time.time;
        }
    }
}
