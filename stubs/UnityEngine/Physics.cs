// Plain stand-in for the Unity engine, written from what the scripts call: sphere colliders that
// send OnCollisionEnter when they begin to overlap, and a raycast against them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component { }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;

        internal Vector3 center => transform.position;
        internal float worldRadius
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                return radius * Math.Max(Math.Abs(scale.x), Math.Max(Math.Abs(scale.y), Math.Abs(scale.z)));
            }
        }
    }

    public class Collision
    {
        public GameObject gameObject { get; }

        internal Collision(GameObject other) { gameObject = other; }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Collider collider;
    }

    public static class Physics
    {
        static HashSet<(SphereCollider, SphereCollider)> touching = new HashSet<(SphereCollider, SphereCollider)>();

        // The nearest active collider along the ray, leaving out any that holds the ray's origin.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo)
        {
            hitInfo = default(RaycastHit);
            Vector3 unit = direction.normalized;
            float nearest = float.PositiveInfinity;
            foreach (SphereCollider collider in Player.Active<SphereCollider>())
            {
                Vector3 toOrigin = origin - collider.center;
                float radius = collider.worldRadius;
                float half = Vector3.Dot(toOrigin, unit);
                float discriminant = half * half - (Vector3.Dot(toOrigin, toOrigin) - radius * radius);
                if (toOrigin.magnitude <= radius || discriminant < 0)
                {
                    continue;
                }
                float distance = -half - MathF.Sqrt(discriminant);
                if (distance >= 0 && distance < nearest)
                {
                    nearest = distance;
                    hitInfo = new RaycastHit { point = origin + unit * distance, collider = collider };
                }
            }
            return hitInfo.collider != null;
        }

        // Each pair that begins to overlap sends OnCollisionEnter to every script on both objects.
        internal static void Step()
        {
            // Overlaps are checked once per stepped frame; Unity checks them in its fixed-timestep
            // physics updates instead.
            SphereCollider[] colliders = Player.Active<SphereCollider>();
            Vector3[] centers = colliders.Select(c => c.center).ToArray();
            float[] radii = colliders.Select(c => c.worldRadius).ToArray();
            var now = new List<(SphereCollider, SphereCollider)>();
            for (int i = 0; i < colliders.Length; i++)
            {
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    if (Vector3.Distance(centers[i], centers[j]) <= radii[i] + radii[j])
                    {
                        now.Add((colliders[i], colliders[j]));
                    }
                }
            }
            HashSet<(SphereCollider, SphereCollider)> before = touching;
            touching = new HashSet<(SphereCollider, SphereCollider)>(now);
            // Any two overlapping sphere colliders send the message here; Unity sends
            // OnCollisionEnter only when at least one of the pair has a non-kinematic Rigidbody
            // and neither is a trigger.
            foreach ((SphereCollider a, SphereCollider b) in now.Where(pair => !before.Contains(pair)))
            {
                Enter(a.gameObject, b.gameObject);
                Enter(b.gameObject, a.gameObject);
            }
        }

        static void Enter(GameObject obj, GameObject other)
        {
            if (!obj.activeInHierarchy || !other.activeInHierarchy)
            {
                return;
            }
            foreach (MonoBehaviour behaviour in obj.components.OfType<MonoBehaviour>().ToArray())
            {
                Player.Send(behaviour, "OnCollisionEnter", new Collision(other));
            }
        }
    }
}
