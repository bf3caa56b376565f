/*
 * Runs a melee enemy through a state cycle in which each assignment to State sets that state's
 * speed and destination. The cycle goes Idle, Attacking toward the target, a strike, a short
 * MovingBack step, three Dodging hops, and back to Attacking. DelayBetweenSwitch holds the enemy
 * in Switching for 0.3 to 0.8 s before each change. As a boss it does nothing in Update until six
 * SkeletonCopy minions have died. Each of those deaths reaches BossDmg through a static event, and
 * some deaths spawn more copies.
 */
using System.Collections;
using System.Collections.Generic;
using Unity.VisualScripting;
using UnityEngine;
/*
 * Enemy that attacks the player, moves back and dodges. As a boss he can't be killed until the copies of himself he spawns are slain.
 */
public class SkeletonEnemy : Enemy, IEnemy
{
    enum SkeletonState
    {
        Idle,
        Dodging,
        Attacking,
        MovingBack,
        Switching
    }
    private SkeletonState _state;
    private float BossHp;

    /// <summary>
    /// Counts copy deaths reported through CopyDied; reaching 6 ends immortality.
    /// </summary>
    private int BossInt; //count hits
    private bool NotKillable;

    private List<Transform> skeletonChildList = new List<Transform>();

    [SerializeField] Transform skeletonCopyPf;
    private Vector2 attackPos;
    private Vector2 posBeforeAttacking;
    private Vector2 movingBackPos;
    private Vector2 dodgePos;
    private int dodgeInt;
    private SkeletonState State
    {
        get { return _state; }

        set
        {
            _state = value;
            switch (_state)
            {
                case SkeletonState.Attacking:
                    {
                        agent.speed = .8f;
                        // Saved so MovingBack can step back toward it after the strike.
                        posBeforeAttacking = transform.position;
                        attackPos = GetNavMesh.instance().getNearestNavMesh(target.position);

                        agent.SetDestination(attackPos);

                        break;
                    }

                case SkeletonState.MovingBack:

                    {

                        // Steps 0.2 to 0.25 units along the line toward the pre-attack spot,
                        // snapped to the NavMesh.
                        Vector2 direction = (posBeforeAttacking - new Vector2(transform.position.x, transform.position.y)).normalized;
                        Ray2D ray = new Ray2D(transform.position, direction);
                        movingBackPos = (GetNavMesh.instance().getNearestNavMesh(ray.GetPoint((Random.Range(0.2f, 0.25f)))));
                        agent.SetDestination(movingBackPos);
                        agent.speed = .25f;
                        break;
                    }
                case SkeletonState.Dodging:
                    dodgePos = newDodgePos(0.25f);
                    agent.SetDestination(dodgePos);
                    dodgeInt = 0;
                    agent.speed = .25f;
                    break;
                case SkeletonState.Idle:
                    agent.speed = .25f;
                    break;
                default:
                    break;
            }
        }
    }
    /// <summary>
    /// Accepts a point from getOuterCircleNavMesh only if it lies between 0.4 and 0.8 units away;
    /// otherwise it retries with dist 0.01 smaller. At 0.1 it gives up and returns the current
    /// position, so a call from 1 makes up to about ninety attempts.
    /// </summary>
    private Vector2 newDodgePos(float dist)
    {
        if (dist <= 0.1f) // if we cant find a suitable point return your own point
        {
            return transform.position;
        }
        try
        {

            Vector2 point2 = GetNavMesh.instance().getOuterCircleNavMesh(transform.position, dist);

            if (Vector2.Distance(transform.position, point2) > 0.4f && Vector2.Distance(transform.position, point2) < 0.8f)
            {
                return point2;
            }
            return newDodgePos(dist - .01f);
        }

        catch
        {
            // StartCoroutine runs DelayBetweenSwitch up to its first wait at once, so State is
            // already Switching when Vector2.zero is returned, and Dodging is entered again after
            // the delay.
            StartCoroutine(DelayBetweenSwitch(SkeletonState.Dodging));
        }
        return Vector2.zero;
    }

    private IEnumerator DelayBetweenSwitch(SkeletonState state)
    {
        // Update ignores Switching, so setting it first keeps Update from starting another delay
        // every frame while this one waits.
        State = SkeletonState.Switching;
        yield return new WaitForSeconds(Random.Range(0.3f, 0.8f));
        if (isDead()) //what if the boss dies while he is waiting
        {
            yield break;
        }
        State = state;
    }
    private void Start()
    {
        // A tiny stopping distance lets the agent get within the 0.1 unit arrival checks in
        // Update.
        agent.stoppingDistance = 0.001f;
        State = SkeletonState.Idle;
        if (isBoss)
        {
            EnemyHealthBar.hitWhileImmortal += HitTheImmortal;
            BossInt = 0;
            NotKillable = true;
            thisHealthBar.ChangeImmortal();
            SkeletonCopy.CopyDied += BossDmg;
            ChangeToBoss();
        }
    }
    public override void ChangeToBoss()
    {
        transform.localScale = Vector3.one;
        base.ChangeToBoss();
    }
    private void HitTheImmortal()
    {
        if (target == null) //we dont know our target, that weapon is special (poison)
        {
            return;
        }

        if (isBoss)
        {
            // Example with BossInt 0, dmg 30 and Startinghealth 120: the copy gets 5 damage and 20
            // health, which SetCopy halves to 10. Unsubscribing limits this to the first hit.
            SpawnSkeletonCopy(1, (float)dmg / (6 - BossInt), (float)Startinghealth / (6 - BossInt));

            EnemyHealthBar.hitWhileImmortal -= HitTheImmortal;
        }
    }
    public override void SetTarget(Transform target)
    {
        base.SetTarget(target);
        if (isBoss)
        {
            agent.ResetPath();
        }
    }
    private void SpawnSkeletonCopy(float size, float dmg, float startinghealth)
    {
        SkeletonCopy skeletonCopy = Instantiate(skeletonCopyPf, EnemyManager.Instance.EnemyProjectilesContainer).AddComponent<SkeletonCopy>();

        skeletonCopy.WarpAgent(transform.TransformPoint(Vector3.zero));
        skeletonCopy.SetCopy(dmg, startinghealth / 2, attackSpeed, target);
        skeletonChildList.Add(skeletonCopy.transform);
        skeletonCopy.transform.localScale *= size;
    }
    private void BossDmg(float dmg, int whichWeapon)
    {
        thisHealthBar.ChangeImmortal();
        // The damage passed in is the dead copy's starting health.
        thisHealthBar.takeDamage(dmg, whichWeapon, null);
        thisHealthBar.ChangeImmortal();
        BossInt += 1;
        // One copy comes from the first hit, two at death 1 and three at death 3, so six deaths
        // reach 6. With Startinghealth 120 the copies have 10, then 12 each, then 20 each health,
        // so the bar takes 94 damage in all.
        if (BossInt == 6)
        {
            NotKillable = false;
            thisHealthBar.ChangeImmortal();
        }
        else
        {


            switch (BossInt)
            {
                case 1:

                    SpawnSkeletonCopy((1.3f), (this.dmg - EnemyManager.Instance.getDungeonLvL() - 5), (float)Startinghealth / (6 - BossInt));
                    SpawnSkeletonCopy((1.3f), (this.dmg - EnemyManager.Instance.getDungeonLvL() - 5), (float)Startinghealth / (6 - BossInt));
                    break;
                case 3:

                    SpawnSkeletonCopy((1.6f), (this.dmg - EnemyManager.Instance.getDungeonLvL() - 5), (float)Startinghealth / (6 - BossInt));
                    SpawnSkeletonCopy((1.6f), (this.dmg - EnemyManager.Instance.getDungeonLvL() - 5), (float)Startinghealth / (6 - BossInt));
                    SpawnSkeletonCopy((1.6f), (this.dmg - EnemyManager.Instance.getDungeonLvL() - 5), (float)Startinghealth / (6 - BossInt));

                    break;
                default:
                    break;
            }
        }
    }
    private void Update()
    {
        if (checkUpdateStop())
        {
            return;
        }
        if (NotKillable)
        {
            return;
        }
        switch (State)
        {
            case SkeletonState.Switching:

                break;
            case SkeletonState.Idle:

                StartCoroutine(DelayBetweenSwitch(SkeletonState.Attacking));

                break;
            case SkeletonState.Attacking:
                if (Vector2.Distance(transform.position, attackPos) < 0.1f)
                {
                    Attack();
                }
                break;
            case SkeletonState.MovingBack:
                if (Vector2.Distance(transform.position, movingBackPos) < 0.1f)
                {
                    StartCoroutine(DelayBetweenSwitch(SkeletonState.Dodging));

                }
                break;
            case SkeletonState.Dodging:
                if (Vector2.Distance(transform.position, dodgePos) < 0.1f)
                {
                    // Entering Dodging resets dodgeInt to 0, and each arrival below 2 picks a new
                    // point with newDodgePos(1). Three dodge targets are therefore visited before
                    // attacking again.
                    if (dodgeInt == 2)
                    {
                        StartCoroutine(DelayBetweenSwitch(SkeletonState.Attacking));

                    }
                    else
                    {
                        dodgePos = newDodgePos(1f);
                        agent.SetDestination(dodgePos);
                        dodgeInt += 1;
                    }
                }
                break;
        }
    }
    private void Attack()
    {
        aSource.PlayOneShot(AudioManager.Instance.EnemyMeeleesPlayerSound);
        // The strike is parented to the skeleton and removes itself after 0.75 s; the boss's
        // doubled scale is kept by EnemyAttackClass's ±2 flip.
        EnemyAttackClass enemyAttackClass = Instantiate(EntitiesAssets.instance.skeletonAttackPf, transform).AddComponent<EnemyAttackClass>();
        if (isBoss)
        {
            enemyAttackClass.transform.localScale = (new Vector3(2, 2, 0));
        }
        enemyAttackClass.SetAttack(dmg, thisHealthBar, isBoss);
        StartCoroutine(DelayBetweenSwitch(SkeletonState.MovingBack));
    }
    private void OnDestroy()
    {
        // Both handlers hang off static events, so they must be removed or the events keep calling
        // this destroyed enemy.
        EnemyHealthBar.hitWhileImmortal -= HitTheImmortal;
        SkeletonCopy.CopyDied -= BossDmg;
    }
    public override void Die(bool killedByPlayer)
    {
        foreach (var item in new List<Transform>(skeletonChildList))
        {
            if (item != null)
            {
                Destroy(item.gameObject);
            }
        }

        SkeletonCopy.CopyDied -= BossDmg;
        base.Die(killedByPlayer);
    }
}
/// <summary>
/// Chases the target every frame and strikes when within 0.17 units and off cooldown. When killed
/// it reports its starting health once through CopyDied.
/// </summary>
class SkeletonCopy : MonoBehaviour, IDamageable
{
    private UnityEngine.AI.NavMeshAgent agent;
    private Transform target;
    private float lastAttack;
    private float attackSpeed;
    private AudioSource aSource;
    private float health;
    private float startingHealth;
    private float dmg;
    private bool isDead;
    public delegate void OnCopyDeath(float dmg, int whichWeapon);
    /// <summary>
    /// Static, so every subscribed boss receives every copy's death.
    /// </summary>
    public static event OnCopyDeath CopyDied;
    public void WarpAgent(Vector3 pos)
    {
        agent.Warp(pos);
    }
    private void Awake()
    {
        aSource = GetComponent<AudioSource>();
        agent = GetComponent<UnityEngine.AI.NavMeshAgent>();
        agent.speed = .5f;
        agent.updateUpAxis = false;
        agent.updateRotation = false;
    }
    public void SetCopy(float dmg, float health, float attackSpeed, Transform target)
    {
        startingHealth = health;
        this.health = health;
        this.dmg = dmg;
        this.attackSpeed = attackSpeed;
        lastAttack = -attackSpeed;
        this.target = target;
    }
    private void Update()
    {
        agent.SetDestination(target.position);
        if (Vector2.Distance(transform.position, target.position) < 0.17f)
        {
            if (Time.time - lastAttack > attackSpeed)
            {

                aSource.PlayOneShot(AudioManager.Instance.EnemyMeeleesPlayerSound);
                target.gameObject.GetComponent<IDamageable>().takeDamage(dmg, -1, this);
                lastAttack = Time.time;
            }
        }
    }
    public void takeDamage(float dmg, int whichWeapon, IDamageable caller)
    {
        TextFeedback.Instance.InitFeedback((int)dmg, "Health", gameObject, false, false, ColorAssets.Instance.NeutralDamage);
        health -= dmg;
        // dmgAfter is the damage actually absorbed: with 4 health left, a 10 damage hit drives
        // health to -6, so dmgAfter is 10 + -6 = 4, which life steal receives.
        float dmgAfter = dmg;
        if (health <= 0)
        {
            dmgAfter = dmg + health;
        }
        if (caller != null)
        {
            GameManager.instance.Player.GetComponent<PlayerStats>().tryLifeSteal((int)dmgAfter);
        }

        if (health <= 0)
        {
            // Destroy takes effect at frame end, so this guard keeps a second lethal hit in the
            // same frame from firing CopyDied again.
            if (isDead)
            {
                return;
            }
            isDead = true;
            CopyDied?.Invoke(startingHealth, whichWeapon);
            Destroy(gameObject);
        }
    }

    public void takeKnockBack(Vector3 positionOfKnocker, int strength)
    {
    }

    public bool isPlayer()
    {
        return false;
    }

    public System.Tuple<bool, Transform> canBePulledByPlayer()
    {
        return new(true, this.transform);
    }
}
/// <summary>
/// Hits the player at most once during its 0.75 s life, passing the skeleton's health bar as the
/// caller.
/// </summary>
class EnemyAttackClass : MonoBehaviour
{
    int dmg;
    IDamageable thisHealthBar;
    private bool canHit;
    bool isBoss;
    public void SetAttack(int dmg, IDamageable thisHealthBar, bool isBoss)
    {
        this.isBoss = isBoss;
        canHit = true;
        this.dmg = dmg;
        this.thisHealthBar = thisHealthBar;
        StartCoroutine(animDelay());
    }
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (!canHit)
        {
            return;
        }
        if (other.transform.tag == "Player")
        {
            GameManager.instance.Player.GetComponent<IDamageable>().takeDamage(dmg, -1, thisHealthBar);
            canHit = false;
        }
    }
    private void Update()
    {
        Vector2 difference = ((Vector2)GameManager.instance.Player.position - (Vector2)transform.position).normalized;
        // Points the right axis at the player and flips local y when the player is to the left so
        // the sprite is not upside down. When x is exactly 0 the scale is left as it was.
        transform.right = difference;

        Vector2 localScale = transform.localScale;
        if (difference.x < 0)
        {
            if (isBoss)
            {
                localScale.y = -2;
            }
            else
            {
                localScale.y = -1;
            }
        }
        if (difference.x > 0)
        {
            if (isBoss)
            {
                localScale.y = 2;
            }
            else
            {
                localScale.y = 1;
            }
        }
        transform.localScale = localScale;
    }
    private IEnumerator animDelay()
    {
        yield return new WaitForSeconds(0.75f);
        Destroy(gameObject);
    }
}
