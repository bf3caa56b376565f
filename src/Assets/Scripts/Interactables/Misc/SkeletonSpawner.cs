/*
 * A scene singleton: Instance is the last one to run Awake. It instantiates the skeleton prefab as
 * its child, attaches CompanionSkeleton and configures it with the player as holder.
 */
using UnityEngine;
using UnityEngine.AI;
using Unity.VisualScripting;

public class SkeletonSpawner : MonoBehaviour
{
    [SerializeField] private Transform skeleton;
    public static SkeletonSpawner Instance { get; private set; }
    private Transform player;

    


    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        player = GameManager.instance.Player;
    }



    public void SpawnSkeleton(Vector2 Pos, int timer)
    {
        var Skeleton = Instantiate(skeleton, transform);
        // AddComponent runs CompanionSkeleton's Awake before SetSpawner, so its NavMeshAgent is
        // already fetched for the warp.
        Skeleton.AddComponent<CompanionSkeleton>().SetSpawner(player, timer, Pos);

    }
}
