/*
 * Opens the exit of a cleared dungeon level and closes it again when the player moves on.
 * CanChangeDungeon spawns portals near the player and, from dungeon level 10 on, removes the door
 * tiles and disables the blocking collider. AfterPortal.entered triggers ChangeDungeonLvL, which
 * clears the portals, advances the level and restores the doors. LastPortals and canChangePortals
 * track the spawned portals so ChangePortals can reroll them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Tilemaps;

public class ChangeDungeonLvlManager : MonoBehaviour
{
    [SerializeField] private Tilemap TileMapToChangeTiles;

    [SerializeField] private TileBase closedDoorTileTop;
    [SerializeField] private TileBase closedDoorTileBot;
    [SerializeField] private List<Vector3Int> TopDoors = new List<Vector3Int>();
    [SerializeField] private List<Vector3Int> BotDoors = new List<Vector3Int>();

    private BoxCollider2D thisCol;

    [SerializeField] private Transform[] DungeonPortals = new Transform[3];
    private List<Transform> LastPortals = new List<Transform>();
    /// <summary>
    /// True only while portals spawned by CanChangeDungeon are present; ClearAllCurrentPortals
    /// resets it.
    /// </summary>
    private bool canChangePortals = false;
    private void Awake()
    {
        thisCol = GetComponent<BoxCollider2D>();
        AfterPortal.entered += ChangeDungeonLvL;
    }

    private void OnDestroy()
    {
        AfterPortal.entered -= ChangeDungeonLvL;
    }

    public void ChangePortals()
    {
        if (!canChangePortals) return;
        ClearAllCurrentPortals();
        CanChangeDungeon(false);
    }

    /// <summary>
    /// Picks a random point within a unit circle of origin and snaps it to the nearest NavMesh
    /// point within dist. A result within 0.3 of origin, or within 0.12 of a taken position, is
    /// rejected, and the search recurses with dist grown by 0.2. With a starting dist of 1, the
    /// third retry samples within 1.6.
    /// </summary>
    public static Vector3 RandomNavSphereWithDistToPlayer(Vector3 origin, float dist, List<Vector3> PositionAlreadyTaken)
    {
        Vector3 randDirection = UnityEngine.Random.insideUnitCircle * 1f;

        randDirection += origin;

        NavMeshHit navHit;

        NavMesh.SamplePosition(randDirection, out navHit, dist, NavMesh.AllAreas);
        if (Vector2.Distance(origin, navHit.position) <= 0.3f)
        {
            return RandomNavSphereWithDistToPlayer(origin, dist + 0.2f, PositionAlreadyTaken);
        }
        foreach (Vector3 position in PositionAlreadyTaken)
        {
            if (Vector2.Distance(position, navHit.position) <= 0.12f)
            {
                return RandomNavSphereWithDistToPlayer(origin, dist + 0.2f, PositionAlreadyTaken);
            }
        }
        return navHit.position;
    }



    private Vector3 SpawnPortal(int which, List<Vector3> spawnedPortalList)
    {
        Transform portal = Instantiate(DungeonPortals[which], transform);
        portal.position = RandomNavSphereWithDistToPlayer(GameManager.instance.Player.position, 1, spawnedPortalList);
        // The first child is set back to the prefab child's world position, so it does not move
        // with the relocated portal.
        portal.GetChild(0).transform.position = DungeonPortals[which].GetChild(0).position;
        LastPortals.Add(portal);
        return portal.position;
    }

    public void CanChangeDungeon(bool isBoss)
    {
        List<Vector3> spawnedPortalList = new List<Vector3>();

        // Below dungeon level 10, portals 0 to 2 spawn and the method returns before the doors
        // open.
        if (EnemyManager.Instance.getDungeonLvL() < 10)
        {
            spawnedPortalList.Add(SpawnPortal(0, spawnedPortalList));
            spawnedPortalList.Add(SpawnPortal(1, spawnedPortalList));
            spawnedPortalList.Add(SpawnPortal(2, spawnedPortalList));

            canChangePortals = true;
            return;
        }
        // For a boss no portal spawns here; only the doors are opened.
        if (!isBoss)
        {
            bool foundOne = false;
            for (int i = 0; i < DungeonPortals.Length; i++)
            {
                // Range(0, 2) returns 0 or 1, giving each portal an even chance; if none spawns,
                // one random index is forced.
                if (UnityEngine.Random.Range(0, 2) == 1)
                {
                    spawnedPortalList.Add(SpawnPortal(i, spawnedPortalList));
                    foundOne = true;
                }
            }

            if (!foundOne)
            {
                int portal = UnityEngine.Random.Range(0, DungeonPortals.Length);
                SpawnPortal(portal, spawnedPortalList);
            }
        }

        canChangePortals = true;
        thisCol.enabled = false;
        foreach (Vector3Int tile in TopDoors)
        {
            TileMapToChangeTiles.SetTile(tile, null);
        }
        foreach (Vector3Int tile in BotDoors)
        {
            TileMapToChangeTiles.SetTile(tile, null);
        }

    }
    public void ClearAllCurrentPortals()
    {
        List<Transform> templist = new List<Transform>(LastPortals);
        LastPortals.Clear();
        foreach (Transform portal in templist)
        {
            Destroy(portal.gameObject);
        }
        canChangePortals = false;
    }
    public void ChangeDungeonLvL(bool isHardMode)
    {
        // Portals and projectiles are removed before EnemyManager moves to the next level; then
        // the collider and door tiles return the room to its closed state.
        ClearAllCurrentPortals();
        if (isHardMode) EnemyManager.Instance.changeToMultipleMode();
        GameManager.instance.destroyAllProjectiles();
        EnemyManager.Instance.DungeonLvLChange(true);
        thisCol.enabled = true;
        foreach (Vector3Int tile in TopDoors)
        {
            TileMapToChangeTiles.SetTile(tile, closedDoorTileTop);
        }
        foreach (Vector3Int tile in BotDoors)
        {
            TileMapToChangeTiles.SetTile(tile, closedDoorTileBot);
        }
    }
}
