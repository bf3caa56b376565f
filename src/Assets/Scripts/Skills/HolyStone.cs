/*
 * Runs a placed holy stone and the projectiles it fires. Setting Type clears the previous effect,
 * applies the new one and restarts a timer. After 5 seconds the timer puts the stone back to Idle,
 * and 5 seconds later it destroys the stone. Trigger callbacks keep a list of enemies inside the
 * stone's collider and a flag for whether the player is inside. Update applies the current type's
 * effect on each tick. For Shooting, Shoot spawns HolyProjectile objects that fly to random nearby
 * points.
 */
using System.Collections;
using System.Collections.Generic;
using Unity.VisualScripting;
using UnityEngine;

public class HolyStone : InteractableSkill
{
    #region Variables
    public enum StoneType
    {
        Idle,
        Pulsating,
        Knockbacking,
        Shooting,
        Shield
    }

    /// <summary>
    /// Both events are static, so one subscription hears every stone: spawned fires from StartStone
    /// and destroyed fires just before the stone's GameObject is destroyed.
    /// </summary>
    public delegate void OnDestroyHolyStone(HolyStone stone);
    public delegate void SpawnedHolyStone(HolyStone stone);
    public static event SpawnedHolyStone spawned;
    public static event OnDestroyHolyStone destroyed;

    private Animator _animator;
    private SpriteRenderer _spriteRenderer;
    /// <summary>
    /// Seconds between effect ticks in Update; ResetAll restores 1.2 and the Knockbacking type
    /// lowers it to 0.2.
    /// </summary>
    private float tickCD = 1.2f;
    private float lastTick = 0;
    /// <summary>
    /// Damageable non-player objects currently inside the trigger; the player is tracked only
    /// through playerIsHere and never enters this list.
    /// </summary>
    private List<IDamageable> toDamage = new List<IDamageable>();
    private int damage = 0;
    private StoneType _thisType = StoneType.Idle;
    private Coroutine lastRoutine;
    private bool playerIsHere = false;
    private Transform Shield;


    #endregion Variables

    private void Awake()
    {
        _spriteRenderer = GetComponent<SpriteRenderer>();
        _animator = GetComponent<Animator>();
    }

    #region //////////PUBLIC/////////
    internal StoneType Type { 
        get { return _thisType;  }
        // ResetAll runs before the new value is stored, so the old type's shield, animator state
        // and sprite are cleared first; Shooting needs no setup here and keeps the default sprite
        // and 1.2 s tick.
        set { 
            ResetAll();
            _thisType = value;

            switch (_thisType)
            {
                case StoneType.Idle:
                    // Idle returns before ResetTimer, so switching to Idle does not restart the
                    // countdown; this is what lets stoneDelay finish its second wait after calling
                    // ResetAll(true).
                    return;
                case StoneType.Pulsating:
                    _animator.enabled = true;
                    _animator.SetBool("Pulsating", true);
                    break;
                case StoneType.Knockbacking:
                    tickCD = 0.2f;
                    _spriteRenderer.sprite = SkillsAssets.Instance.KnockBackHolyStone;
                    break;
                case StoneType.Shield:
                    BuildShield();
                    _spriteRenderer.sprite = SkillsAssets.Instance.ShieldHolyStone;

                    break;
            }
            // Every non-Idle assignment restarts the 5 s + 5 s lifetime from zero.
            ResetTimer();
        }
    }
    #endregion PUBLIC

    #region /////////PRIVATE/////////
    /// <summary>
    /// Resets all non Idle effect and stops the animator
    /// </summary>
    private void ResetAll(bool PutInIdle = false)
    {
        tickCD = 1.2f;
        _animator.SetBool("Pulsating", false);
        _animator.enabled = false;
        if (Shield != null)
        {
            Destroy(Shield.gameObject);
        }
        _spriteRenderer.sprite = SkillsAssets.Instance.HolyStone;
        if (PutInIdle)
        {
            // Assigning Type calls ResetAll again with PutInIdle false, so the recursion stops
            // after one extra level.
            Type = StoneType.Idle;
        }
    }
    /// <summary>
    /// Damage is stored before Type is set, and spawned listeners run after the type's setup is
    /// done.
    /// </summary>
    public void StartStone(int dmg, StoneType type) { 
        damage = dmg;
        Type = type;
        spawned?.Invoke(this);
    }
    private void ResetTimer()
    {
        if (lastRoutine != null)
        {
            StopCoroutine(lastRoutine);
        }
        lastRoutine = StartCoroutine(stoneDelay());
    }
    /// <summary>
    /// Timeline for a stone started at t=0: effect active until t=5, Idle from t=5, destroyed at
    /// t=10.
    /// </summary>
    private IEnumerator stoneDelay()
    {
        yield return new WaitForSeconds(5f);
        ResetAll(true);
        yield return new WaitForSeconds(5f);
        destroyed?.Invoke(this);
        Destroy(gameObject);
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.GetComponent<IDamageable>() != null)
        {
            IDamageable enemy = other.gameObject.GetComponent<IDamageable>();
            // The player is only flagged and is never added to toDamage, so the player takes no
            // damage and is not knocked back.
            if (enemy.isPlayer())
            {
                playerIsHere = true;
                return;
            }
            //Enemy entered
            if (!toDamage.Contains(enemy))
            {
                toDamage.Add(enemy);
            }
        }
    }
    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.gameObject.GetComponent<IDamageable>() != null)
        {
            IDamageable enemy = other.gameObject.GetComponent<IDamageable>();
            if (enemy.isPlayer())
            {
                playerIsHere = false;
                return;
            }
            //Enemy gone
            if (toDamage.Contains(enemy))
            {
                toDamage.Remove(enemy);
            }
        }
    }

    private void Update()
    {
        // lastTick starts at 0, so the first tick can fire on the first frame once Time.time
        // passes tickCD.
        if (Time.time - lastTick > tickCD)
        {
            switch (Type)
            {
                case StoneType.Idle:
                    break;
                case StoneType.Pulsating:
                    // Iterates over a copy because damage or knockback may trigger exit callbacks
                    // that change toDamage, and changing a List while enumerating it throws.
                    foreach (IDamageable enemy in new List<IDamageable>(toDamage))
                    {
                        enemy.takeDamage(damage, -2, null);
                    }
                    if (playerIsHere)
                    {
                        // The player is healed by the same amount that each enemy loses on this
                        // tick.
                        GameManager.instance.playerStats.GetComponent<PlayerStats>().PlayerHeal(damage);
                    }
                    break;
                case StoneType.Knockbacking:
                    foreach (IDamageable enemy in new List<IDamageable>(toDamage))
                    {
                        enemy.takeKnockBack(transform.position, 2);
                    }
                    break;
                case StoneType.Shooting:
                    Shoot();
                    break;
                case StoneType.Shield:
                    break;
            }
            // The tick time advances for every type, including Idle and Shield, which do nothing
            // on a tick.
            lastTick = Time.time;
        }
    }
    private void BuildShield()
    {
        Shield = Instantiate(SkillsAssets.Instance.HolyStoneShieldPf, transform);
    }
    private void Shoot()
    {
        // The integer overload excludes the upper bound, so 4 to 7 projectiles are spawned per
        // tick.
        int amount = Random.Range(4, 8);
        for (int i = 0; i < amount; i++)
        {
            // Projectiles are parented to the stone, so destroying the stone also destroys any
            // that are still alive.
            HolyProjectile projectile = Instantiate(SkillsAssets.Instance.HolyStoneProjectilePF, transform).AddComponent<HolyProjectile>();
            Vector3 randCircle = Random.insideUnitCircle;
            // The target is a random point within 1 unit of the stone's current position.
            projectile.SetTarget(damage, new Vector2(randCircle.x, randCircle.y) + new Vector2(transform.position.x, transform.position.y));
        }
    }
    #endregion PRIVATE
}
/// <summary>
/// Moves toward a target point at 1 unit per second. When it lands, it swaps to a landing sprite
/// and disappears after 3 seconds. On the way, it damages the first non-player damageable it
/// touches.
/// </summary>
internal class HolyProjectile : MonoBehaviour
{
    private int speed = 0;
    private bool isDecaying = false;
    private bool isShot = false;
    private Vector2 targetPos;
    private int damage;
    public void SetTarget(int damage,Vector2 target)
    {
        isDecaying = false;
        speed = 1;
        // The target is placed 0.05 units below the requested point.
        targetPos = new Vector2(target.x, target.y - 0.05f);
        this.damage = damage;
        isShot = true;
    }
    private void Update()
    {
        // An exact zero comparison works because MoveTowards lands exactly on the target once the
        // step is larger than the remaining distance.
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
    private IEnumerator decaying()
    {
        isDecaying = true;
        gameObject.GetComponent<SpriteRenderer>().sprite = WeaponEquipAssets.Instance.landingParticle;

        yield return new WaitForSeconds(3f);
        Destroy(gameObject);
    }
    private void OnTriggerEnter2D(Collider2D col)
    {
        // A projectile that has landed no longer reacts to any collider.
        if (isDecaying) { return; }


        if (col.tag == "Collision")
        {
            // Destroy takes effect at the end of the frame, so the damage check below still runs
            // for this collider.
            Destroy(gameObject);
        }
        if(col.GetComponent<IDamageable>() == null) { return; }
        if (col.GetComponent<IDamageable>().isPlayer() == false)
        {
            col.GetComponent<IDamageable>().takeDamage(damage, -2, null);

            Destroy(gameObject);
        }
    }
}
