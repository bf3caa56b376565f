/*
 * A timed cloud that makes the player immune while inside. Entering as the Player locks damage on
 * the health bar, and leaving unlocks it. SetCloud starts the lifetime, and at its end any lock
 * still held is released before the cloud is destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

internal class SmokeCloud : MonoBehaviour
{
    /// <summary>
    /// This flag makes sure an unlock is sent only for a lock this cloud placed.
    /// </summary>
    private bool isLocked;
    public void SetCloud(int timer)
    {
        StartCoroutine(startTimer(timer));
    }
    IEnumerator startTimer(int timer)
    {
        yield return new WaitForSeconds(timer);
        if (isLocked)
        {
            GameManager.instance.Player.GetComponent<PlayerStats>().playerHealthBar.UnlockPlayerGetDmg();
            isLocked = false;
        }
        Destroy(gameObject);
    }
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Player")
        {
            GameManager.instance.Player.GetComponent<PlayerStats>().playerHealthBar.LockPlayerGetDmg();
            isLocked = true;
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.tag == "Player" && isLocked)
        {
            GameManager.instance.Player.GetComponent<PlayerStats>().playerHealthBar.UnlockPlayerGetDmg();
            isLocked = false;
        }
    }
}
