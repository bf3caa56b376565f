/*
 * Drives an enemy that dashes toward its target and then warps to a random NavMesh point near it,
 * with short-lived copies that a boss spawns at every dash. Update fires a dash whenever Time.time
 * passes lastAttack by attackSpeed. The dash coroutine swaps the agent collider for a
 * contact-damage collider and overwrites the agent velocity each frame. Pause and Continue shift
 * lastAttack and resume a broken-off dash with its remaining time.
 */
using System.Collections;
using System.Collections.Generic;
using Unity.VisualScripting;
using UnityEngine;

/*
 * Enemy that teleports around while mirroring himself duplicates, if it's boss then additional copies are spawned in while dashing to the player.
 */
public class ShadowEnemy : Enemy, IEnemy
{
    [SerializeField] Transform shadowPf;
    private List<Transform> shadows = new List<Transform>();
    BoxCollider2D col;
    private bool isDashing;
    private Vector3 dashPoint;
    private Coroutine lastCoroutine;
    private float startingTime; //when he was open, when he should open, i need to calc the difference and place it
    private float timeItShouldReach;
    private float timeSinceLastAttack;
    private SpriteRenderer sprite;
    private BoxCollider2D agentCol;

    private void Start()
    {
        agentCol = transform.GetChild(0).GetComponent<BoxCollider2D>();
        sprite = transform.GetChild(1).GetComponent<SpriteRenderer>();
        col = GetComponent<BoxCollider2D>();
        attackSpeed = 5;
        if (isBoss)
        {
            ChangeToBoss();
        }
    }
    public void SpawnShadows()
    {
        shadows.Clear();

        // The bound is drawn again at each loop check, so a batch holds 2 to 4 copies.
        for (int i = 0; i < Random.Range(2, 5); i++)
        {
            shadows.Add(Instantiate(shadowPf, EnemyManager.Instance.EnemyProjectilesContainer));

            shadows[i].AddComponent<ShadowCopy>();
            shadows[i].GetComponent<ShadowCopy>().SetShadow(dmg, target);
        }
    }

    public override void SetTarget(Transform target)
    {
        SetEnemySeen();
        // Schedules the first dash about 1.4 s later: with attackSpeed 5 and Time.time 10,
        // lastAttack is 6.4, so Update fires once Time.time passes 11.4.
        lastAttack = Time.time - attackSpeed + 1.4f;
        this.target = target;
        if (isBoss)
        {
            dmg += 5;

            Startinghealth += EnemyManager.Instance.getDungeonLvL();
        }
    }
    private void Update()
    {
        if (checkUpdateStop())
        {
            return;
        }
        if (isDashing)
        {
            // Writing velocity every frame keeps the agent moving at 1.5 units per second in the
            // fixed dash direction instead of along its path.
            agent.velocity = dashPoint;
        }

        if (Time.time - lastAttack > attackSpeed)
        {
            dashAttack();
            if (isBoss)
            {
                SpawnShadows();
            }

            // Integer Random.Range excludes 6, so later gaps are 4 or 5 s.
            attackSpeed = Random.Range(4, 6);
            lastAttack = Time.time;
        }
    }
    public override void Pause()
    {
        base.Pause();
        timeSinceLastAttack = Time.time - lastAttack;
        if (lastCoroutine != null)
        {
            startingTime = Time.time;
            // Stopping the dash midway skips its reset, so colliders and sprite are restored here.
            // isDashing stays true, which tells Continue to resume the dash.
            StopCoroutine(lastCoroutine);
            agentCol.enabled = true;
            sprite.sprite = EntitiesAssets.instance.normalShadowSprite;
            col.enabled = false;
        }
    }
    public override void Continue()
    {
        lastAttack = Time.time - timeSinceLastAttack;
        base.Continue();
        if (!isDashing)
        {
            return;
        }

        // A 0.8 s dash begun at t=20 and paused at t=20.5 resumes with 0.3 s.
        float timeRemaining = timeItShouldReach - startingTime;

        if (timeRemaining < 0)
        {
            timeRemaining = 0;
        }
        lastCoroutine = StartCoroutine(dash(timeRemaining));
    }
    private void dashAttack()
    {
        Vector3 dir = (target.position - transform.position).normalized;
        float distance = (target.position - transform.position).magnitude;
        Ray2D midRay = new Ray2D(transform.position, dir);
        // mid comes out as the same unit direction as dir, so dashPoint is a velocity of length
        // 1.5 toward where the target stood.
        Vector3 mid = ((Vector3)midRay.GetPoint(distance) - transform.position).normalized;

        dashPoint = mid * 1.5f;
        lastCoroutine = StartCoroutine(dash(0.8f));

    }
    public override void Die(bool killedByPlayer)
    {
        // Copies that already destroyed themselves compare equal to null and are skipped.
        foreach (var item in new List<Transform>(shadows))
        {
            if (item != null)
            {
                Destroy(item.gameObject);
            }
        }
        base.Die(killedByPlayer);
    }
    private IEnumerator dash(float timeRemaining)
    {
        timeItShouldReach = Time.time + timeRemaining;
        agentCol.enabled = false;
        col.enabled = true;
        isDashing = true;
        var tmp = sprite.sprite;
        sprite.sprite = EntitiesAssets.instance.BlurredShadowSprite;
        yield return new WaitForSeconds(timeRemaining);
        agentCol.enabled = true;
        isDashing = false;
        sprite.sprite = tmp;
        col.enabled = false;
        agent.Warp(RandomNavSphere(target.position, 1, -1));
    }
    public static Vector3 RandomNavSphere(Vector3 origin, float dist, int layermask)
    {
        var randomDirection = Random.insideUnitSphere * dist + origin;
        UnityEngine.AI.NavMeshHit navHit;
        UnityEngine.AI.NavMesh.SamplePosition(randomDirection, out navHit, dist, layermask);

        return navHit.position;
    }
    private void OnTriggerEnter2D(Collider2D col)
    {
        if (isDead())
        {
            return;
        }
        if (col.tag == "Player")
        {
            col.GetComponent<IDamageable>().takeDamage(dmg, -1, thisHealthBar);
        }
    }
}
/// <summary>
/// Placed near the player, it waits 1 to 5 whole seconds and then slides toward a point 2 units
/// past its target at 1.5 units per second with its trigger on. It destroys itself after 0.8 s, so
/// it covers at most 1.2 units.
/// </summary>
internal class ShadowCopy : MonoBehaviour //for shadows
{
    private float lastAttack;
    private float health;
    private float dmg;
    BoxCollider2D col;
    SpriteRenderer sprite;
    private bool isDashing;
    private Vector3 dashPoint;
    private Transform target;


    private void Awake()
    {
        col = GetComponent<BoxCollider2D>();
        col.enabled = false;
        sprite = GetComponent<SpriteRenderer>();
    }

    private Vector3 RandomPointOnCircleEdge(float radius)
    {

        UnityEngine.AI.NavMeshHit navHit;
        // insideUnitCircle samples the whole disc, so the copy can land anywhere within 1.2 units
        // of the player, snapped to the NavMesh.
        var randomDirection = (Vector3)(UnityEngine.Random.insideUnitCircle * radius) + GameManager.instance.Player.position;

        UnityEngine.AI.NavMesh.SamplePosition(randomDirection, out navHit, radius, -1);

        return navHit.position;
    }
    public void SetShadow(float dmg, Transform target)
    {
        this.target = target;
        this.dmg = dmg;
        transform.position = GameManager.instance.Player.position;
        transform.position = RandomPointOnCircleEdge(1.2f);

        StartCoroutine(startDash());
    }
    private IEnumerator startDash()
    {
        yield return new WaitForSeconds(Random.Range(1, 6));
        dashAttack();
    }
    private void Update()
    {
        if (isDashing)
        {
            transform.position = Vector2.MoveTowards(transform.position, dashPoint, Time.deltaTime * 1.5f);
        }
    }
    private void dashAttack()
    {
        Vector3 dir = (target.position - transform.position).normalized;
        float distance = (target.position - transform.position).magnitude;
        Ray2D midRay = new Ray2D(transform.position, dir);
        dashPoint = midRay.GetPoint(distance + 2);
        StartCoroutine(dash(0.8f));

    }
    private IEnumerator dash(float timeRemaining)
    {

        isDashing = true;
        col.enabled = true;
        sprite.sprite = EntitiesAssets.instance.BlurredShadowSprite;

        yield return new WaitForSeconds(timeRemaining);
        Destroy(gameObject);
    }
    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.tag == "Player")
        {
            col.GetComponent<IDamageable>().takeDamage(dmg, -1, null);
        }
    }
}
