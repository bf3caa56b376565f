/*
 * Collects every non-player damageable collider that overlaps the hook. One second after the hook
 * wakes, it pulls the targets that allow it onto the player and damages each with the stored
 * amount. It then calls the player health bar's LockPlayerGetDmg with 0.2 and destroys the hook.
 * Trigger enter and exit keep the target list current until then, so setDmg must run within that
 * second or the hit deals 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

class HookScript : MonoBehaviour
{
    private int dmg = 0;

    public void setDmg(int dmg)
    {
        this.dmg = dmg;
    }
    
    private void Awake()
    {
        StartCoroutine(Delay());
    }

    IEnumerator Delay()
    {
        yield return new WaitForSeconds(1);

        // Looping over a copy means trigger exits that change the list during damage cannot
        // disturb the loop.
        foreach (var j in new List<Transform>(ToDamage))
        {
            if (j != null)
            {
                IDamageable damageScript = j.GetComponent<IDamageable>();

                if (damageScript.canBePulledByPlayer().Item1)
                {
                    damageScript.canBePulledByPlayer().Item2.position = GameManager.instance.Player.position;
                }
            
                damageScript.takeDamage(dmg, -2, null);
            }
        }

        GameManager.instance.Player.GetComponent<PlayerStats>().playerHealthBar.LockPlayerGetDmg(0.2f);
        
        Destroy(gameObject);
    }
    
    List<Transform> ToDamage = new List<Transform>();

    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.GetComponent<IDamageable>() != null)
        {
            if (col.GetComponent<IDamageable>().isPlayer())
            {
                return;
            }
            
            ToDamage.Add(col.transform);
        }
    }
    
    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.GetComponent<IDamageable>() != null)
        {
            if (ToDamage.Contains(other.transform))
            {
                ToDamage.Remove(other.transform);
            }
        }
    }
}
