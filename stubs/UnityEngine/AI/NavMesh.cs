// Stand-in of the Unity engine (UnityEngine.AI: NavMesh, NavMeshHit, NavMeshAgent): the whole plane is walkable; agents go straight to their destination.
using System.Linq;

namespace UnityEngine.AI
{
    public struct NavMeshHit
    {
        public Vector3 position { get; set; }
        public float distance { get; set; }
        public bool hit { get; set; }
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;

        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            // This stub always reports a hit at the source point and returns true, ignoring
            // maxDistance and areaMask. Unity instead gives the nearest NavMesh point and returns
            // false when none lies within maxDistance.
            hit = new NavMeshHit { position = sourcePosition, distance = 0f, hit = true };
            return true;
        }
    }

    public sealed class NavMeshAgent : Behaviour
    {
        Vector3 m_Destination, m_Velocity;
        bool m_VelocitySet;

        [field: SerializeField] public float speed { get; set; } = 3.5f;
        [field: SerializeField] public float acceleration { get; set; } = 8f;
        [field: SerializeField] public float angularSpeed { get; set; } = 120f;
        [field: SerializeField] public float stoppingDistance { get; set; }
        [field: SerializeField] public bool updateRotation { get; set; } = true;
        [field: SerializeField] public bool updateUpAxis { get; set; } = true;
        [field: SerializeField] public bool isStopped { get; set; }
        public bool hasPath { get; private set; }
        /// <summary>
        /// This stub never reports a pending path. In Unity, paths can be computed over several
        /// frames, so pathPending can be true right after SetDestination.
        /// </summary>
        public bool pathPending => false;
        public bool isOnNavMesh => isActiveAndEnabled;
        public Vector3 destination { get => m_Destination; set => SetDestination(value); }
        public float remainingDistance => hasPath ? Vector2.Distance(transform.position, m_Destination) : 0f;
        // Setting the velocity moves the agent by it this frame instead of along its path (as a dash does).
        public Vector3 velocity { get => m_Velocity; set { m_Velocity = value; m_VelocitySet = true; } }

        public bool SetDestination(Vector3 target) { m_Destination = target; hasPath = true; return true; }
        public void ResetPath() { hasPath = false; m_Velocity = Vector3.zero; }
        public bool Warp(Vector3 newPosition) { transform.position = newPosition; ResetPath(); return true; }
        // Moves the agent by offset and keeps its path (a knockback).
        public void Move(Vector3 offset) => transform.position += new Vector3(offset.x, offset.y, 0f);

        internal static void MoveAll(float dt)
        {
            foreach (var agent in Engine.Live<NavMeshAgent>().Where(a => a.enabled).ToArray()) agent.Move(dt);
        }

        void Move(float dt)
        {
            var pos = transform.position;
            if (m_VelocitySet) { m_VelocitySet = false; transform.position = pos + new Vector3(m_Velocity.x, m_Velocity.y, 0f) * dt; return; }
            if (isStopped || !hasPath) { m_Velocity = Vector3.zero; return; }
            var to = new Vector2(m_Destination.x - pos.x, m_Destination.y - pos.y);
            if (to.magnitude <= Mathf.Max(stoppingDistance, 0.0001f)) { m_Velocity = Vector3.zero; return; }
            float step = Mathf.Min(speed * dt, to.magnitude);
            var dir = to.normalized;
            transform.position = new Vector3(pos.x + dir.x * step, pos.y + dir.y * step, pos.z);
            m_Velocity = dt > 0f ? new Vector3(dir.x, dir.y, 0f) * (step / dt) : Vector3.zero;
        }
    }
}
