using System.Collections.Generic;
using UnityEngine;

// On the EnemyManager object in the Game scene; the enemies of a level are spawned under it.
// Runs the dungeon's levels: the town's portal starts level 1, each level portal the next one. Every fifth level is a boss level.
// A cleared level hands on to the ChangeDungeonLvlManager (the portals to the next level).
public class EnemyManager : MonoBehaviour
{
    public static EnemyManager Instance { get; private set; }

    [SerializeField] public Transform EnemyProjectilesContainer;
    [SerializeField] private List<Transform> enemiesPf = new List<Transform>();
    [SerializeField] private Transform spawnCenter; // middle of the dungeon's room
    [SerializeField] private float spawnRadius = 1f;
    [SerializeField] private ChangeDungeonLvlManager changeDungeonLvlManager;

    private int dungeonLvL;
    private bool isBossLvL;
    private bool multipleMode;
    private List<Enemy> enemies = new List<Enemy>();

    private void Awake()
    {
        Instance = this;
        Portal.OnEnter += StartDungeon;
        HealthBar.OnDeath += OnPlayerDeath;
    }

    private void OnDestroy()
    {
        Portal.OnEnter -= StartDungeon;
        HealthBar.OnDeath -= OnPlayerDeath;
    }

    public int getDungeonLvL()
    {
        return dungeonLvL;
    }

    // the next level spawns twice the enemies (the hard mode portal)
    public void changeToMultipleMode()
    {
        multipleMode = true;
    }

    private void StartDungeon()
    {
        dungeonLvL = 1;
        DungeonLvLChange(false);
    }

    // nextLvL: a level portal was taken, else the current level starts again
    public void DungeonLvLChange(bool nextLvL)
    {
        if (nextLvL)
        {
            dungeonLvL++;
        }
        ClearEnemies();
        isBossLvL = dungeonLvL % 5 == 0;
        int count = isBossLvL ? 1 : 2 + dungeonLvL / 2;
        if (multipleMode)
        {
            count *= 2;
            multipleMode = false;
        }
        for (int i = 0; i < count; i++)
        {
            Enemy enemy = Instantiate(enemiesPf[Random.Range(0, enemiesPf.Count)], transform).GetComponent<Enemy>();
            enemy.agent.Warp(GetNavMesh.instance().getRandomNavMesh(spawnCenter.position, spawnRadius));
            if (isBossLvL)
            {
                enemy.MakeBoss();
            }
            enemies.Add(enemy);
        }
    }

    public void EnemyDied(Enemy enemy)
    {
        if (enemies.Remove(enemy) && enemies.Count == 0)
        {
            changeDungeonLvlManager.CanChangeDungeon(isBossLvL);
        }
    }

    private void ClearEnemies()
    {
        List<Enemy> left = new List<Enemy>(enemies);
        enemies.Clear();
        foreach (Enemy enemy in left)
        {
            enemy.Die(false);
        }
    }

    private void OnPlayerDeath(int whichDeath)
    {
        if (whichDeath == 1) return; // died in the big dungeon, not in this one
        ClearEnemies();
        GameManager.instance.destroyAllProjectiles();
    }
}
