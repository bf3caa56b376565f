using System;
using System.Collections;
using UnityEngine;

// On each enemy's hitbox child (with its Collider2D); the Enemy sits on the parent. bar: the health bar's sprite (a child), shrunk on x with the health.
// Takes the hits and the debuffs of its enemy and lets it die when the health is gone.
public class EnemyHealthBar : MonoBehaviour, IDamageable, IDebuffable
{
    public delegate void OnHitWhileImmortal();
    public static event OnHitWhileImmortal hitWhileImmortal;
    public delegate void OnDebuffDecay(int whichDebuff, Transform Enemy);
    public static event OnDebuffDecay onDecay; // a debuff ran out (DebuffsManager hides it)

    private const int theDeathDebuff = 3;
    private const int companionTime = 10; // seconds the skeleton of "the death" fights for the player

    [SerializeField] private Transform bar;

    private Enemy enemy;
    private float health;
    private float maxHealth;
    private bool immortal;
    private Coroutine[] debuffs = new Coroutine[DebuffsManager.debuffsCount];

    private void Awake()
    {
        enemy = GetComponentInParent<Enemy>();
    }

    public void SetHealth(float health)
    {
        maxHealth = health;
        this.health = health;
        bar.localScale = Vector3.one;
    }

    public void ChangeImmortal()
    {
        immortal = !immortal;
    }

    public void takeDamage(float dmg, int whichWeapon, IDamageable caller = null)
    {
        if (enemy.isDead()) return;
        if (immortal)
        {
            hitWhileImmortal?.Invoke();
            return;
        }
        TextFeedback.Instance.InitFeedback((int)dmg, "Health", gameObject, false, false, ColorAssets.Instance.NeutralDamage);
        float dmgAfter = Mathf.Min(dmg, health);
        health -= dmg;
        if (caller != null)
        {
            GameManager.instance.Player.GetComponent<PlayerStats>().tryLifeSteal((int)dmgAfter);
        }
        bar.localScale = new Vector3(Mathf.Max(health, 0) / maxHealth, 1, 1);
        if (health <= 0)
        {
            if (debuffs[theDeathDebuff] != null)
            {
                SkeletonSpawner.Instance.SpawnSkeleton(enemy.transform.position, companionTime);
            }
            enemy.Die(true);
        }
    }

    public void takeKnockBack(Vector3 positionOfKnocker, int strength)
    {
        Vector3 away = (enemy.transform.position - positionOfKnocker).normalized;
        enemy.agent.Move(away * 0.1f * strength); // Move keeps the agent's path, Warp would drop it
    }

    public bool isPlayer()
    {
        return false;
    }

    public Tuple<bool, Transform> canBePulledByPlayer()
    {
        return new Tuple<bool, Transform>(true, enemy.transform);
    }

    public void SetDebuff(int time, int dmg, int whichDebuff)
    {
        if (debuffs[whichDebuff] != null)
        {
            StopCoroutine(debuffs[whichDebuff]);
        }
        DebuffsManager.instance.InitDebuff(transform, whichDebuff);
        debuffs[whichDebuff] = StartCoroutine(DebuffTimer(time, dmg, whichDebuff));
    }

    private IEnumerator DebuffTimer(int time, int dmg, int whichDebuff)
    {
        for (; time > 0; time--)
        {
            yield return new WaitForSeconds(1);
            if (dmg > 0)
            {
                takeDamage(dmg, -4, null);
            }
        }
        debuffs[whichDebuff] = null;
        onDecay?.Invoke(whichDebuff, transform);
    }

    public bool HasFlameDebuff()
    {
        return debuffs[0] != null;
    }
}
