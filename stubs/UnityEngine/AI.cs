// Stand-in for the Unity engine's navigation (UnityEngine.AI): there is no baked navmesh, so every
// point is walkable in a straight line; agents keep their destination and settings and walk to it.
using System.Collections.Generic;

namespace UnityEngine.AI
{
    public enum ObstacleAvoidanceType { NoObstacleAvoidance, LowQualityObstacleAvoidance, MedQualityObstacleAvoidance, GoodQualityObstacleAvoidance, HighQualityObstacleAvoidance }
    public enum NavMeshPathStatus { PathComplete, PathPartial, PathInvalid }

    public struct NavMeshHit
    {
        public Vector3 position { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public int mask { get; set; }
        public bool hit { get; set; }
    }

    public sealed class NavMeshPath
    {
        internal readonly List<Vector3> m_corners = new List<Vector3>();
        public Vector3[] corners { get { return m_corners.ToArray(); } }
        public NavMeshPathStatus status { get; internal set; } = NavMeshPathStatus.PathInvalid;
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;
        static readonly List<string> s_areas = new List<string> { "Walkable", "Not Walkable", "Jump" };
        public static int GetAreaFromName(string areaName) { return s_areas.IndexOf(areaName); }
        /// <summary>Every point lies on the (unbaked) navmesh: the nearest navmesh point is the point itself.</summary>
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { position = sourcePosition, distance = 0f, mask = areaMask, hit = true };
            return true;
        }
        /// <summary>Nothing stands in the way on the navmesh: a ray from one point to another is never blocked.</summary>
        public static bool Raycast(Vector3 sourcePosition, Vector3 targetPosition, out NavMeshHit hit, int areaMask)
        {
            hit = new NavMeshHit { position = targetPosition, distance = Vector3.Distance(sourcePosition, targetPosition), mask = areaMask, hit = false };
            return false;
        }
        public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
        {
            path.m_corners.Clear();
            path.m_corners.Add(sourcePosition);
            path.m_corners.Add(targetPosition);
            path.status = NavMeshPathStatus.PathComplete;
            return true;
        }
    }

    /// <summary>An agent walks straight to its destination at its speed, one step per frame.</summary>
    public sealed class NavMeshAgent : Behaviour, IFrameUpdate
    {
        Vector3 m_destination;
        bool m_hasPath;
        int m_lastStepFrame = -1;
        public float speed { get; set; } = 3.5f;
        public float angularSpeed { get; set; } = 120f;
        public float acceleration { get; set; } = 8f;
        public float stoppingDistance { get; set; }
        public float radius { get; } = 0.5f;
        public float height { get; set; } = 2f;
        public bool autoBraking { get; set; } = true;
        public bool updatePosition { get; } = true;
        public bool updateRotation { get; } = true;
        public bool isStopped { get; set; }
        public int areaMask { get; set; } = NavMesh.AllAreas;
        public ObstacleAvoidanceType obstacleAvoidanceType { get; set; } = ObstacleAvoidanceType.HighQualityObstacleAvoidance;
        public Vector3 velocity { get; set; }
        public bool isOnNavMesh { get { return enabled && gameObject.activeInHierarchy; } }
        public bool pathPending { get { return false; } }
        public bool hasPath { get { Step(); return m_hasPath; } }
        public Vector3 destination { get { return m_destination; } set { SetDestination(value); } }
        public float remainingDistance { get { Step(); return m_hasPath ? Vector3.Distance(transform.position, m_destination) : 0f; } }

        public bool SetDestination(Vector3 target)
        {
            m_destination = target; m_hasPath = true; m_lastStepFrame = Time.frameCount;
            return true;
        }
        public bool CalculatePath(Vector3 targetPosition, NavMeshPath p) { return NavMesh.CalculatePath(transform.position, targetPosition, areaMask, p); }
        public void Stop() { isStopped = true; }
        public bool Warp(Vector3 newPosition) { transform.position = newPosition; m_hasPath = false; return true; }

        void IFrameUpdate.FrameUpdate() { Step(); }
        // Walks toward the destination, once per frame.
        void Step()
        {
            if (!m_hasPath || m_lastStepFrame == Time.frameCount) return;
            m_lastStepFrame = Time.frameCount;
            if (isStopped || !enabled || !updatePosition) { velocity = Vector3.zero; return; }
            Vector3 pos = transform.position, to = m_destination - pos;
            float dist = to.magnitude, step = speed * Time.deltaTime;
            if (dist <= Mathf.Max(stoppingDistance, 0.0001f)) { velocity = Vector3.zero; return; }
            Vector3 next = Vector3.MoveTowards(pos, m_destination, step);
            velocity = Time.deltaTime > 0f ? (next - pos) / Time.deltaTime : Vector3.zero;
            transform.position = next;
            if (updateRotation && to.x * to.x + to.z * to.z > 1e-8f) transform.rotation = Quaternion.LookRotation(new Vector3(to.x, 0f, to.z));
        }
    }

    public sealed class NavMeshObstacle : Behaviour
    {
        public bool carving { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        public float height { get; set; } = 1f;
    }
}
