/*
 * Keeps a damage area alive for a fixed time, hitting each non-player damageable it overlaps at
 * most once per 0.4-second tick.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// Does a ToneAnimation of Damaging itself
internal class Whirl : MonoBehaviour
{
    Collider2D thisCol;
    private List<IDamageable> damagedOnThisTick = new List<IDamageable>();
    private float _animationTimer = 2.1f;

    private void Start()
    {
        thisCol = GetComponent<Collider2D>();
        StartCoroutine(animationTicks(_animationTimer));
    }

    /// <summary>
    /// Each tick clears the hit list and shifts the collider offset out and back, then waits 0.4 s
    /// and recurses with 0.4 less. From 2.1 the values run 1.7, 1.3, 0.9, 0.5, 0.1, -0.3; the tick
    /// passed -0.3 destroys the object after its wait, about 2.8 s in.
    /// </summary>
    IEnumerator animationTicks(float _animationTimer)
    {
        damagedOnThisTick.Clear();
        TriggerShake();
        yield return new WaitForSeconds(0.4f);

        if (_animationTimer <= 0)
        {
            Destroy(gameObject);
        }

        StartCoroutine(animationTicks(_animationTimer - 0.4f));
    }

    void TriggerShake()
    {

        thisCol.offset = new Vector2(thisCol.offset.x + 0.01f, thisCol.offset.y + 0.01f);
        thisCol.offset = new Vector2(thisCol.offset.x - 0.01f, thisCol.offset.y - 0.01f);
    }

    private void OnTriggerStay2D(Collider2D col)
    {
        if (col.GetComponent<IDamageable>() != null)
        {
            IDamageable _dam = col.GetComponent<IDamageable>();
            if (_dam.isPlayer()) //when object is player, it does not damage him
            {
                return;
            }
            if (!damagedOnThisTick.Contains(_dam))
            {
                _dam.takeDamage(GameManager.instance.Player.GetComponent<PlayerStats>().getDmg(false), -2, GameManager.instance.Player.GetComponent<IDamageable>());
                damagedOnThisTick.Add(_dam);
            }
        }
    }
}
