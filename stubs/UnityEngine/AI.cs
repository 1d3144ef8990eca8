// Stand-in for Unity's engine (UnityEngine.AI): the navigation mesh is the flat floor and an agent
// walks in a straight line, over the floor, toward its destination.
namespace UnityEngine.AI
{
    public struct NavMeshHit
    {
        public Vector3 position;
    }

    public static class NavMesh
    {
        /// <summary>
        /// This stub always succeeds, dropping the point to y 0; Unity returns false when no
        /// navigation mesh lies within maxDistance.
        /// </summary>
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { position = new Vector3(sourcePosition.x, 0f, sourcePosition.z) };
            return true;
        }
    }

    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public float stoppingDistance;
        public Vector3 destination;
        public Vector3 velocity;
        bool hasDestination;

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            hasDestination = true;
            return true;
        }

        internal void Step(float dt)
        {
            velocity = Vector3.zero;
            if (!enabled || !hasDestination) return;
            Vector3 position = transform.position;
            Vector3 flat = new Vector3(destination.x, position.y, destination.z) - position;
            float step = Mathf.Min(speed * dt, flat.magnitude - stoppingDistance);
            if (step <= 0f) return;
            velocity = flat.normalized * (step / dt);
            transform.position = position + flat.normalized * step;
        }
    }
}
