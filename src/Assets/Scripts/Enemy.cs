using UnityEngine;
using UnityEngine.AI;

// On each enemy prefab's root (with its NavMeshAgent and AudioSource); its hitbox child holds the EnemyHealthBar.
// The base of the dungeon's enemies: stats scaled by the dungeon level, targeting the player once he is in sight,
// pause and stun, and the death that rewards the player and tells the level.
public class Enemy : MonoBehaviour, IPausable, IStunable
{
    public delegate void OnEnemySeen(int whichEnemy);
    public static event OnEnemySeen enemySeen; // the bestiary index of the enemy that found its target
    public delegate void OnEnchant(Transform enemy, string text, Color color);
    public static event OnEnchant enchanted;
    public delegate void OnEnemyDeath(bool isBoss);
    public static event OnEnemyDeath died; // an enemy killed by the player, with whether it was a boss (the kill quests)

    [SerializeField] private int whichEnemy; // index in the bestiary (EnemiesCollectedManager)
    [SerializeField] protected int dmg;
    [SerializeField] protected int Startinghealth;
    [SerializeField] protected float attackSpeed;
    [SerializeField] protected bool isBoss;
    [SerializeField] private float sightRange = 1.5f;

    public NavMeshAgent agent { get; private set; }
    protected Transform target;
    protected float lastAttack;
    protected EnemyHealthBar thisHealthBar;
    protected AudioSource aSource;
    protected bool onPause;

    private bool dead;
    private bool stunned;

    private void Awake()
    {
        agent = GetComponent<NavMeshAgent>();
        agent.updateUpAxis = false;
        agent.updateRotation = false;
        aSource = GetComponent<AudioSource>();
        thisHealthBar = GetComponentInChildren<EnemyHealthBar>();
        int lvl = EnemyManager.Instance.getDungeonLvL();
        dmg += lvl;
        Startinghealth += 10 * lvl;
        thisHealthBar.SetHealth(Startinghealth);
    }

    public void MakeBoss()
    {
        isBoss = true;
    }

    public bool isDead()
    {
        return dead;
    }

    // true while the enemy must not act: paused, stunned, dead or no target yet (it takes the player once he is in sight)
    protected bool checkUpdateStop()
    {
        if (target == null && Vector2.Distance(transform.position, GameManager.instance.Player.position) < sightRange)
        {
            SetTarget(GameManager.instance.Player);
        }
        return onPause || stunned || dead || target == null;
    }

    protected void SetEnemySeen()
    {
        enemySeen?.Invoke(whichEnemy);
    }

    public virtual void SetTarget(Transform target)
    {
        SetEnemySeen();
        lastAttack = Time.time;
        this.target = target;
        if (isBoss)
        {
            dmg += 5;
            Startinghealth += EnemyManager.Instance.getDungeonLvL();
        }
    }

    public virtual void ChangeToBoss()
    {
        Startinghealth *= 5;
        thisHealthBar.SetHealth(Startinghealth);
        enchanted?.Invoke(transform, "Boss", Color.red);
    }

    // killedByPlayer is false when the level clears its enemies away: no reward then
    public virtual void Die(bool killedByPlayer)
    {
        dead = true;
        if (killedByPlayer)
        {
            int lvl = EnemyManager.Instance.getDungeonLvL();
            int reward = isBoss ? 5 * (2 + lvl) : 2 + lvl;
            died?.Invoke(isBoss);
            PlayerStats stats = GameManager.instance.Player.GetComponent<PlayerStats>();
            stats.ChangeExp(reward);
            stats.ChangeGold(reward);
            if (isBoss)
            {
                stats.ChangeSkillPoints(1);
                LootManager.instance.SpawnChestLoot(1 + lvl / 2, transform.position);
            }
            else if (UnityEngine.Random.Range(0, 10) == 0)
            {
                ItemWorldManager.Instance.SpawnItemWorld(new Item { itemType = Item.Itemtype.Lootbag, LvL = lvl, LootBagLvl = lvl }, transform.position);
            }
        }
        EnemyManager.Instance.EnemyDied(this);
        Destroy(gameObject);
    }

    public virtual void Pause()
    {
        onPause = true;
        agent.isStopped = true;
    }

    public virtual void Continue()
    {
        onPause = false;
        agent.isStopped = stunned;
    }

    public void OnPause()
    {
        Pause();
    }

    public void OnContinue()
    {
        Continue();
    }

    public void StunEntity()
    {
        stunned = true;
        agent.isStopped = true;
    }

    public void CleanseEntity()
    {
        stunned = false;
        agent.isStopped = onPause;
    }
}
