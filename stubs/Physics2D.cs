// Stand-in for the engine's 2D physics (UnityEngine): bodies keep what is set on them, every collider
// is a unit square at its transform, and contacts come from the host.
using System;
using System.Linq;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic, Kinematic }

    public class Rigidbody2D : Component
    {
        public float gravityScale = 1;
        public bool freezeRotation;
        public RigidbodyType2D bodyType;
        public Vector2 linearVelocity;

        // Counts the colliders of other objects that the body's square would meet after moving
        // distance along direction.
        public int Cast(Vector2 direction, ContactFilter2D contactFilter, RaycastHit2D[] results, float distance)
        {
            Vector3 to = transform.position + direction.normalized * distance;
            int count = Host.Live().OfType<Collider2D>().Count(c => c.gameObject != gameObject
                && (contactFilter.useTriggers || !c.isTrigger)
                && (!contactFilter.useLayerMask || (contactFilter.layerMask & 1 << c.gameObject.layer) != 0)
                && Math.Abs(c.transform.position.x - to.x) < 1 && Math.Abs(c.transform.position.y - to.y) < 1);
            return Math.Min(count, results.Length);
        }
    }

    public class Collider2D : Component
    {
        public bool isTrigger;
    }

    public class Collision2D
    {
        public GameObject gameObject;
    }

    public struct RaycastHit2D
    {
    }

    public struct ContactFilter2D
    {
        public bool useTriggers, useLayerMask;
        public int layerMask;

        public void SetLayerMask(int layerMask)
        {
            this.layerMask = layerMask;
            useLayerMask = true;
        }
    }

    public static class Physics2D
    {
        // Every layer collides with every layer, as in a new project.
        public static int GetLayerCollisionMask(int layer) => ~0;
    }
}
