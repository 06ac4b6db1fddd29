// Stand-in for the one part of Unity 4's physics the game uses: trigger colliders. Each frame a
// trigger BoxCollider whose bounds overlap another enabled collider's sends OnTriggerStay(other)
// to the scripts on both objects. No rigidbodies, no forces.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Behaviour
    {
        public bool isTrigger;

        public virtual Bounds bounds
        {
            get { return new Bounds(transform.position, Vector3.zero); }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        public override Bounds bounds
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                Vector3 worldSize = Vector3.Scale(size, new Vector3(Mathf.Abs(scale.x), Mathf.Abs(scale.y), Mathf.Abs(scale.z)));
                return new Bounds(transform.TransformPoint(center), worldSize);
            }
        }
    }

    public static class Physics
    {
        internal static void DispatchTriggers()
        {
            List<Collider> colliders = Object.FindObjectsOfType<Collider>().Where(c => c.enabled).ToList();
            foreach (Collider trigger in colliders.Where(c => c.isTrigger && c is BoxCollider).ToArray())
            {
                foreach (Collider other in colliders)
                {
                    if (other == trigger || other.gameObject == trigger.gameObject || !trigger || !other)
                        continue;
                    if (!trigger.bounds.Intersects(other.bounds))
                        continue;
                    PlayerLoop.SendMessageTo(trigger.gameObject, "OnTriggerStay", other);
                    if (trigger && other)
                        PlayerLoop.SendMessageTo(other.gameObject, "OnTriggerStay", trigger);
                }
            }
        }
    }
}
