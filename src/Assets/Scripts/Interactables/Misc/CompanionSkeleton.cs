/*
 * A temporary companion spawned by SkeletonSpawner. SetSpawner binds it to its holder, takes the
 * current target list, sets damage, places it on the navmesh and starts the lifetime countdown.
 * TargetManager events keep the target list updated. Update keeps the skeleton leashed to the
 * holder and follows the holder when paused or without targets. Otherwise it chases the first
 * target and hits it at close range. Pause events stop the countdown and make it follow the
 * holder.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Tilemaps;

class CompanionSkeleton : MonoBehaviour, IPausable
{
    private bool isDead;
    private List<Transform> targets = new List<Transform>();
    private NavMeshAgent agent;
    private SpriteRenderer sprite;


    private Transform holder;

    private float dmg;

    public void SetSpawner(Transform spawner, int timer, Vector2 Pos)
    {



        this.holder = spawner;
        this.targets = TargetManager.instance.GetCurrentTargets();
        // Damage is half the player's current damage. For example, 10 gives 5 per hit.
        this.dmg = IndividualPlayerProgress.Instance.currentProgress.Damage / 2f;



        // Relies on agent having been fetched in Awake.
        agent.Warp(GetNavMesh.instance().getNearestNavMesh(Pos));



        StartCoroutine(deathAnimation(timer));


    }




    private float attackSpeed;
    private float lastAttack;

    private bool pause = false;

    private void Awake()
    {

        InOptionsModeManager.paused += OnPause;
        InOptionsModeManager.continued += OnContinue;

        TargetManager.foundTarget += SetTarget;
        TargetManager.targetLeft += RemoveTarget;

        this.sprite = GetComponent<SpriteRenderer>();
        this.attackSpeed = 2f;
        // Starting at -attackSpeed lets the first hit land at once, since Time.time minus -2
        // exceeds 2 whenever Time.time is above 0.
        this.lastAttack = -attackSpeed;
        this.agent = transform.GetComponent<NavMeshAgent>();
        agent.speed = 0.4f;
        // Stops the agent from tilting or rotating the sprite out of the 2D plane.
        agent.updateUpAxis = false;
        agent.updateRotation = false;
    }

    public void SetTarget(Transform target)
    {
        if (!this.targets.Contains(target))
        {
            this.targets.Add(target);
        }
    }

    public void RemoveTarget(Transform target)
    {
        if (this.targets.Contains(target))
        {
            this.targets.Remove(target);
        }
    }

    private void Update()
    {
        if (isDead) return;
        // Leash: at 2 units or more from the holder, the skeleton teleports to a navmesh point on
        // a 0.16 ring around the holder instead of walking.
        if(Vector2.Distance(transform.position, this.holder.position) >= 2)
        {
            agent.Warp(GetNavMesh.instance().getOuterCircleNavMesh(this.holder.position, 0.16f));
            return;
        }
        if(this.pause || this.targets.Count == 0)
        {
            agent.SetDestination(this.holder.position);
            return;
        }
        // Only the first target in the list is chased and hit.
        agent.SetDestination(targets[0].position);
        if (Vector2.Distance(transform.position, targets[0].position) < 0.2f && Time.time - lastAttack > attackSpeed)
        {
            DamageTarget();
            lastAttack = Time.time;
        }
        
    }

    private void DamageTarget()
    {
        this.targets[0].GetComponent<IDamageable>().takeDamage(dmg, -3);
    }

    private void OnDestroy()
    {
        InOptionsModeManager.paused -= OnPause;
        InOptionsModeManager.continued -= OnContinue;

        TargetManager.foundTarget -= SetTarget;
        TargetManager.targetLeft -= RemoveTarget;
    }

    /// <summary>
    /// Each call waits one second, counts down unless paused, and then starts the next call. The
    /// death check reads the incoming timer. For example, timer 2 gives calls with 2, 1 and 0, so
    /// death starts at about 3 seconds, followed by a 2-second death sprite before destruction.
    /// </summary>
    private IEnumerator deathAnimation(int timer)
    {
        yield return new WaitForSeconds(1);
        int realTimer = this.pause ? timer : timer - 1;
        if (timer <= 0)
        {
            isDead = true;
            agent.isStopped = true;
            this.sprite.sprite = EntitiesAssets.instance.NecroMancerSkeleton[1];
            yield return new WaitForSeconds(2);
            Destroy(gameObject);


        }

        StartCoroutine(deathAnimation(realTimer));
    }

    public void OnPause()
    {
        this.pause = true;
    }

    public void OnContinue()
    {
        this.pause = false;
    }
}
