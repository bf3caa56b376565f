/*
 * A thrown shuriken that flies toward a fixed point and damages the first non-player damageable it
 * touches. SetTarget starts a 20-second destroy timer and begins the flight. Update then moves it
 * at one unit per second until it reaches the point. On arrival it starts a 0.2-second decay
 * before it is destroyed, and while decaying it ignores triggers.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

internal class NormalShuriken : MonoBehaviour
{
    private int speed;
    private bool isDecaying = false;
    private bool isShot = false;
    private Vector2 targetPos;
    int damage;

    public void SetTarget(int damage, Vector2 target)
    {
        StartCoroutine(destroyFix());
        isDecaying = false;
        speed = 1;
        targetPos = new Vector2(target.x, target.y);
        this.damage = damage;
        isShot = true;
    }

    private void Update()
    {
        // MoveTowards never overshoots and lands exactly on the target, so an exact zero distance
        // is reached on arrival.
        if (Vector2.Distance(transform.position, targetPos) == 0)
        {
            StartCoroutine(decaying());
            isShot = false;
        }
        if (isShot)
        {
            transform.position = Vector2.MoveTowards(transform.position, targetPos, Time.deltaTime * speed);
        }
    }

    private IEnumerator destroyFix()
    {
        yield return new WaitForSeconds(20f);
        Destroy(gameObject);
    }
    private IEnumerator decaying()
    {
        isDecaying = true;
        yield return new WaitForSeconds(.2f);//animation of decay
        Destroy(gameObject);
    }
    private void OnTriggerEnter2D(Collider2D col)
    {
        if(isDecaying)
        {
            return;
        }
        if(col.tag == "Collision")
        {
           StartCoroutine(decaying());
        }
        if(col.GetComponent<IDamageable>() == null)
        {
            return;
        }

        if (!col.GetComponent<IDamageable>().isPlayer())
        {
            // Destroying itself right after the damage call limits each shuriken to one hit.
            col.GetComponent<IDamageable>().takeDamage(damage, -2, null);
            Destroy(gameObject);
        }
    }

}
