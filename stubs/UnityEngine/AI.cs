// Stand-in for the Unity engine: plain navigation. An agent walks straight at its destination; a
// "NavMesh" ray is blocked by solid colliders.
using System.Collections.Generic;

namespace UnityEngine.AI
{
    public struct NavMeshHit
    {
        public Vector3 position;
        public float distance;
        public bool hit;
    }

    public class NavMeshAgent : Behaviour
    {
        public Vector3 destination;
        public float speed = 3.5f;
        public bool isStopped;
        public Vector3 velocity;

        /// <summary>Moves straight toward the destination at speed, unless stopped.</summary>
        internal override void EngineUpdate()
        {
            if (isStopped) { velocity = Vector3.zero; return; }
            Vector3 from = transform.position;
            Vector3 to = Vector3.MoveTowards(from, destination, speed * Time.deltaTime);
            velocity = Time.deltaTime > 0f ? (to - from) / Time.deltaTime : Vector3.zero;
            transform.position = to;
        }
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;

        /// <summary>True (blocked) when the segment crosses a solid collider that holds neither end.</summary>
        public static bool Raycast(Vector3 sourcePosition, Vector3 targetPosition, out NavMeshHit hit, int areaMask)
        {
            hit = new NavMeshHit { position = targetPosition, distance = Vector3.Distance(sourcePosition, targetPosition) };
            Ray ray = new Ray(sourcePosition, targetPosition - sourcePosition);
            foreach (Collider c in Physics.Colliders())
            {
                if (c.isTrigger) continue;
                Bounds b = c.bounds;
                if (b.Contains(sourcePosition) || b.Contains(targetPosition)) continue;
                if (b.IntersectRay(ray, out float d) && d <= hit.distance)
                    hit = new NavMeshHit { position = ray.GetPoint(d), distance = d, hit = true };
            }
            return hit.hit;
        }
    }
}
