// Stand-in for the engine's navigation (UnityEngine.AI): the whole ground counts as walkable, agents walk straight to their destination.
namespace UnityEngine.AI
{
    public enum ObstacleAvoidanceType { LowQualityObstacleAvoidance = 1, HighQualityObstacleAvoidance = 4 }

    public struct NavMeshBuildSettings
    {
        public int agentTypeID { get; set; }
    }

    public static class NavMesh
    {
        public static NavMeshBuildSettings GetSettingsByIndex(int index) => new NavMeshBuildSettings();
    }

    public class NavMeshObstacle : Behaviour
    {
    }

    // A script in this stand-in (not in the engine) so that the host loop moves it every frame.
    public class NavMeshAgent : MonoBehaviour
    {
        Vector3 target;
        bool pathSet, stopped;

        public int agentTypeID { get; set; }
        public float speed { get; set; } = 3.5f;
        public float angularSpeed { get; set; } = 120f;
        public float acceleration { get; set; } = 8f;
        public float stoppingDistance { get; set; }
        public bool autoBraking { get; set; } = true;
        public int avoidancePriority { get; set; } = 50;
        public ObstacleAvoidanceType obstacleAvoidanceType { get; set; } = ObstacleAvoidanceType.HighQualityObstacleAvoidance;

        public bool isOnNavMesh => isActiveAndEnabled;
        public bool hasPath => pathSet;
        public bool pathPending => false; // a path is made at once
        public bool isStopped { get => stopped; set => stopped = value; }
        public float remainingDistance => pathSet ? Vector3.Distance(transform.position, target) : 0f;
        public Vector3 desiredVelocity => pathSet && !stopped && remainingDistance > stoppingDistance ? (target - transform.position).normalized * speed : Vector3.zero;

        public bool SetDestination(Vector3 target)
        {
            this.target = target;
            pathSet = true;
            return true;
        }

        public bool Warp(Vector3 newPosition)
        {
            transform.position = newPosition;
            pathSet = false;
            return true;
        }

        void Update()
        {
            if (!pathSet || stopped) return;
            // Walks straight on, braking to a halt at the stopping distance (there exactly, so that it has arrived).
            Vector3 to = target - transform.position;
            float left = to.magnitude - stoppingDistance, step = speed * Time.deltaTime;
            if (left <= 0f) return;
            transform.position = step < left ? transform.position + to.normalized * step : target - to.normalized * stoppingDistance;
        }
    }
}
