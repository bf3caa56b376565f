using UnityEngine;
using UnityEngine.AI;

using UnityEngine.Tilemaps;

//Singleton pattern Class to get a navmesh point
public sealed class GetNavMesh
{
    private static GetNavMesh _instance;
    private const float maxSearchDistance = 100f; //no walkable area within it: the point stays where it is
    public static GetNavMesh instance()
    {
        if (_instance == null)
        {
            _instance = new GetNavMesh();
        }
        return _instance;
    }




    //gets a random navmesh in a circle with origin position and dist
    public Vector3 getRandomNavMesh(Vector3 origin, float dist)
    {
        NavMeshHit navHit;
        // The sample radius equals dist, so the returned point can lie up to twice dist from
        // origin.
        NavMesh.SamplePosition((Vector3)(Random.insideUnitCircle * dist) + origin, out navHit, dist, NavMesh.AllAreas);


        return navHit.position;
    }

    public Vector3 getOuterCircleNavMesh(Vector3 origin, float dist)
    {

        NavMeshHit navHit;

        // Offsets only x and y; normalized puts the start on the circle's edge, not inside it.
        if (NavMesh.SamplePosition((Vector3)(Random.insideUnitCircle.normalized * dist) + origin, out navHit, dist, NavMesh.AllAreas))
        {

            return navHit.position;
        }
        if (dist > maxSearchDistance)
        {
            return origin;
        }

        // Each miss widens the radius by 0.3; starting at 1, about 330 calls run before origin is
        // returned.
        return getOuterCircleNavMesh(origin, dist + 0.3f);







    }
    //gets the nearest navmesh point from the origin
    public Vector3 getNearestNavMesh(Vector3 origin)
    {
        float dist = 2f;
        NavMeshHit navHit;
        if (NavMesh.SamplePosition(origin, out navHit, dist, NavMesh.AllAreas))
        {
            return navHit.position;
        }
        // Radii then grow 2.5, 3, 3.5 and on until past 100, where origin comes back unchanged.
        return RecursiveWarpToNearestNavMesh(origin, dist + 0.5f);
    }

    private Vector3 RecursiveWarpToNearestNavMesh(Vector3 origin, float dist)
    {
        NavMeshHit navHit;
        if (NavMesh.SamplePosition(origin, out navHit, dist, NavMesh.AllAreas))
        {
            return navHit.position;
        }
        if (dist > maxSearchDistance)
        {
            return origin;
        }
        return RecursiveWarpToNearestNavMesh(origin, dist + 0.5f);
    }


}
