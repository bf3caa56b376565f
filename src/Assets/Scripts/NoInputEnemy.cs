/*
 * Runs an enemy on a repeating cycle driven by one self-restarting coroutine. In the green phase
 * it walks to a nearby random NavMesh point. In the red phase it stops, calls LockOptions(true),
 * swaps to the red sprite and sets off branching chains of Stomper hazards. Update starts the
 * cycle once, fires the stomp chains once per red phase and, in boss form, damages the target
 * while any key is held. Pause and Continue stop the cycle and restart it at the green phase with
 * the green time still owed.
 */
using System.Collections;
using System.Collections.Generic;
using Unity.VisualScripting;
using UnityEngine;

/*
 * Enemy that changes between two forms: A normal form where he moves around randomly, and a red light form, where he stomps around himself and deals damage to the player should he press a key.
 */
public class NoInputEnemy : Enemy, IEnemy
{
    private bool isActive; //is he even activated

    private int timer;
    private Coroutine lastCoroutine;
    private SpriteRenderer spriteRenderer;

    [SerializeField] Sprite RedSprite;
    private Sprite normalSprite;

    private int TimeBetweenMode;
    private bool isRedLight;
    private bool lockedOptions;

    private float startingTime; //when he was open, when he should open, i need to calc the difference and place it
    /// <summary>
    /// Set at the start of each GreenRed call to the moment its green phase should end; Continue
    /// subtracts the pause start from it to get the green time left.
    /// </summary>
    private float timeItShouldReach;
    /// <summary>
    /// Raised when a red phase begins and cleared by Update once the stomps are spawned, so they
    /// fire once per red phase.
    /// </summary>
    private bool oneAttack;

    InOptionsModeManager optionsMode;
    public override void SetTarget(Transform target)
    {
        base.SetTarget(target);
        agent.ResetPath();
    }
    private void Start()
    {
        attackSpeed = 0.4f;
        // Starting at minus the cooldown lets the first key-press check pass at once.
        lastAttack = -attackSpeed;
        optionsMode = InOptionsModeManager.Instance;
        spriteRenderer = transform.GetChild(1).GetComponent<SpriteRenderer>();
        normalSprite = spriteRenderer.sprite;
        TimeBetweenMode = 6;
        if (isBoss)
        {
            ChangeToBoss();
        }
    }
    public override void ChangeToBoss()
    {
        attackSpeed = .2f;
        transform.localScale = Vector3.one;
        TimeBetweenMode = 4;
        base.ChangeToBoss();
    }
    public override void Die(bool killedByPlayer)
    {
        base.Die(killedByPlayer);
        // Stopping the cycle first keeps a pending red phase from locking options again after
        // death.
        if (lastCoroutine != null)
        {
            StopCoroutine(lastCoroutine);

        }
        if (agent.isOnNavMesh)
        {
            agent.ResetPath();
        }
        isRedLight = false;

        if (lockedOptions)
        {
            optionsMode.LockOptions(false);
        }
        TextFeedback.Instance.InitFeedback(0, "GREEN LIGHT!", gameObject, false, false, Color.green);
    }
    public static Vector3 RandomNavSphere(Vector3 origin, float dist, int layermask)
    {
        var randomDirection = Random.insideUnitSphere * dist + origin;
        UnityEngine.AI.NavMeshHit navHit;
        UnityEngine.AI.NavMesh.SamplePosition(randomDirection, out navHit, dist, layermask);

        return navHit.position;
    }
    private void Update()
    {
        if (checkUpdateStop())
        {
            return;
        }

        if (!isActive)
        {

            isActive = true;
            lastCoroutine = StartCoroutine(GreenRed(3));
        }
        if (isRedLight)
        {
            // Each of the three chains branches three ways twice, giving 1 + 3 + 9 = 13 stomps.
            // That makes 39 per red phase, landing 0.5, 1.0 and 1.5 s after it starts.
            if (oneAttack)
            {
                StartCoroutine(stompAttackAnim(GetNavMesh.instance().getOuterCircleNavMesh(transform.position, 1), 2));
                StartCoroutine(stompAttackAnim(GetNavMesh.instance().getOuterCircleNavMesh(transform.position, 1), 2));
                StartCoroutine(stompAttackAnim(GetNavMesh.instance().getOuterCircleNavMesh(transform.position, 1), 2));
                oneAttack = false;
            }
            // Key presses only hurt the player in boss form, at most once per attackSpeed (0.2 s
            // as boss).
            if (Input.anyKey && isBoss && Time.time - lastAttack > attackSpeed)
            {
                target.gameObject.GetComponent<IDamageable>().takeDamage(dmg, -1, thisHealthBar);
                lastAttack = Time.time;
            }
        }
    }
    private IEnumerator stompAttackAnim(Vector3 pos, int howMuch)
    {
        // These chains are not kept in lastCoroutine, so Pause cannot stop them. Instead, while
        // onPause is set, a chain restarts itself and waits another half second before checking
        // again.
        yield return new WaitForSeconds(.5f);
        if (onPause)
        {
            StartCoroutine(stompAttackAnim(pos, howMuch));
            yield break;
        }
        SpawnStomp(pos);
        if (howMuch > 0)
        {
            StartCoroutine(stompAttackAnim(GetNavMesh.instance().getOuterCircleNavMesh(pos, 1), howMuch - 1));
            StartCoroutine(stompAttackAnim(GetNavMesh.instance().getOuterCircleNavMesh(pos, 1), howMuch - 1));
            StartCoroutine(stompAttackAnim(GetNavMesh.instance().getOuterCircleNavMesh(pos, 1), howMuch - 1));
        }

    }
    public void SpawnStomp(Vector3 pos)
    {
        Stomper stomper = Instantiate(EntitiesAssets.instance.NoInputStompPf, EnemyManager.Instance.EnemyProjectilesContainer).AddComponent<Stomper>();
        stomper.setStomp(dmg);
        stomper.transform.position = pos;
    }
    public override void Pause()
    {
        base.Pause();
        if (lastCoroutine == null)
        {
            return;
        }
        startingTime = Time.time;
        StopCoroutine(lastCoroutine);
    }
    public override void Continue()
    {
        base.Continue();
        if (isActive)
        {
            // Example: GreenRed(5) started at t=10 sets timeItShouldReach to 15, and a pause at
            // t=12 leaves 3 s of green. A pause during the red phase gives a negative value,
            // clamped to 0, so the cycle resumes green and turns red after 0.2 s.
            float timeRemaining = timeItShouldReach - startingTime;

            if (timeRemaining < 0)
            {
                timeRemaining = 0;
            }
            lastCoroutine = StartCoroutine(GreenRed(timeRemaining));
        }
    }
    private IEnumerator GreenRed(float time)
    {
        timeItShouldReach = Time.time + time;
        agent.SetDestination(RandomNavSphere(transform.position, .9f, -1));
        isRedLight = false;
        TextFeedback.Instance.InitFeedback(0, "GREEN LIGHT!", gameObject, false, false, Color.green);
        spriteRenderer.sprite = normalSprite;
        yield return new WaitForSeconds(time);
        TextFeedback.Instance.InitFeedback(0, "RED LIGHT!", gameObject, false, false, Color.red);
        yield return new WaitForSeconds(.2f);
        lockedOptions = true;
        optionsMode.LockOptions(true);
        agent.ResetPath();
        oneAttack = true;
        isRedLight = true;
        spriteRenderer.sprite = RedSprite;
        yield return new WaitForSeconds(4);
        optionsMode.LockOptions(false);
        lockedOptions = false;
        // Integer Random.Range excludes the upper bound, so the next green phase lasts 3, 4 or 5 s
        // with TimeBetweenMode 6, and always 3 s for a boss, where it is 4.
        float greenTime = Random.Range(3, TimeBetweenMode); //lowest is 3
        lastCoroutine = StartCoroutine(GreenRed(greenTime));
    }

}
/// <summary>
/// Arms one second after spawning, then damages a player inside its trigger every half second, and
/// removes itself after about three seconds of unpaused time.
/// </summary>
class Stomper : MonoBehaviour, IPausable
{
    private Collider2D thisCol;
    private Enemy holdingEnemy;
    float attackSpeed = .5f;
    private float lastAttack;
    private IDamageable target;
    public int dmg { get; set; }
    private bool starter;
    private bool onPause;
    public void setStomp(int dmg)
    {
        this.dmg = dmg;
    }
    private void Awake()
    {
        InOptionsModeManager.paused += OnPause;
        InOptionsModeManager.continued += OnContinue;
        thisCol = transform.GetComponent<CircleCollider2D>();
        thisCol.enabled = true;
        starter = false;
        StartCoroutine(start());
        StartCoroutine(destroyCountdown(3));
    }
    private IEnumerator start()
    {
        yield return new WaitForSeconds(1);
        starter = true;
    }
    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.gameObject.tag == "Player")
        {
            target = col.gameObject.GetComponent<IDamageable>();
        }
    }
    private void OnTriggerExit2D(Collider2D col)
    {
        if (col.gameObject.tag == "Player")
        {
            target = null;
        }
    }
    private void Update()
    {
        if (!starter)
        {
            return;
        }
        // lastAttack starts at 0, so the first check after arming passes at once; the timer keeps
        // resetting even with nobody inside.
        if (Time.time - lastAttack > attackSpeed)
        {
            if (target != null)
            {
                target.takeDamage(dmg, -1, null);
            }
            lastAttack = Time.time;
        }
    }
    private IEnumerator destroyCountdown(float time)
    {
        // Counts down in 0.1 s steps by starting a fresh coroutine each step. It decrements only
        // while not paused, so from 3 it takes about thirty unpaused steps to drop below 0.01 and
        // destroy the object.
        float nextTime = time;
        if (!onPause)
        {
            nextTime = time - .1f;
        }
        if (time < 0.0100f)
        {
            Destroy(gameObject);
        }
        yield return new WaitForSeconds(.1f);
        StartCoroutine(destroyCountdown(nextTime));

    }
    public void OnPause()
    {
        onPause = true;
    }

    public void OnContinue()
    {
        onPause = false;
    }
    private void OnDestroy()
    {
        // The events are static, so without unsubscribing they would keep referencing this
        // destroyed stomper.
        InOptionsModeManager.paused -= OnPause;
        InOptionsModeManager.continued -= OnContinue;
    }
}
