// Stands in for UnityEngine.AI.NavMeshAgent: moves straight toward its destination.
namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public float acceleration = 8;
        public float stoppingDistance;
        Vector3 _destination;
        bool _hasDestination;

        public bool isStopped { get; set; }
        public Vector3 destination => _hasDestination ? _destination : transform.position;
        public Vector3 steeringTarget => destination;
        public float remainingDistance => _hasDestination ? Vector3.Distance(transform.position, _destination) : 0;

        public bool SetDestination(Vector3 target)
        {
            _destination = target;
            _hasDestination = true;
            return true;
        }

        internal void Step()
        {
            float d = remainingDistance;
            if (isStopped || speed <= 0 || d <= stoppingDistance) return;
            // Moves in a straight line at full speed, ignoring acceleration and obstacles; Unity's
            // agent follows a path over the navmesh.
            transform.position = Vector3.MoveTowards(transform.position, _destination, Mathf.Min(speed * Time.deltaTime, d - stoppingDistance));
        }
    }
}
