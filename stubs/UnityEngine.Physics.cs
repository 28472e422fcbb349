// Stand-in for Unity's physics (UnityEngine): a Rigidbody moves by its velocity, with no gravity
// and no bounce; Box and Sphere colliders take their bounds from their transforms; when a moving
// body's collider meets another, the body's behaviours get OnCollisionEnter or, where either is a
// trigger, OnTriggerEnter, once per contact.
using System;
using System.Collections.Generic;
using System.Linq;
using N = System.Numerics;

namespace UnityEngine
{
    public enum ForceMode { VelocityChange = 2 }

    public class Rigidbody : Component
    {
        internal Vector3 velocity;
        public void Sleep() => velocity = Vector3.zero;

        /// <summary>VelocityChange, the only mode there is here, adds the force to the velocity as it is.</summary>
        public void AddForce(Vector3 force, ForceMode mode) => velocity += force;
    }

    public abstract class Collider : Component
    {
        public bool isTrigger { get; set; }

        /// <summary>World-space bounds of the given local box.</summary>
        protected (Vector3 min, Vector3 max) Bounds(Vector3 center, Vector3 size)
        {
            N.Matrix4x4 world = transform.localToWorld;
            var corners = new List<N.Vector3>();
            for (int i = 0; i < 8; i++)
            {
                // The bounds are axis-aligned around the turned corners, so a rotated box collides
                // as a larger upright box, unlike Unity's oriented boxes.
                var local = new N.Vector3(size.x * ((i & 1) - 0.5f), size.y * ((i >> 1 & 1) - 0.5f), size.z * ((i >> 2 & 1) - 0.5f));
                corners.Add(N.Vector3.Transform(local + (N.Vector3)center, world));
            }
            return (corners.Aggregate(N.Vector3.Min), corners.Aggregate(N.Vector3.Max));
        }

        internal abstract (Vector3 min, Vector3 max) Bounds();
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        internal override (Vector3 min, Vector3 max) Bounds() => Bounds(center, size);
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        /// <summary>
        /// The sphere collides as the cube around it, unlike Unity, which tests true spheres, so
        /// corners of that cube already count as contact.
        /// </summary>
        internal override (Vector3 min, Vector3 max) Bounds() => Bounds(center, Vector3.one * (2 * radius));
    }

    public struct ContactPoint
    {
        public Vector3 normal { get; internal set; }
    }

    public class Collision
    {
        public Transform transform { get; internal set; }
        public ContactPoint[] contacts { get; internal set; }
    }

    internal static class Physics
    {
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        internal static void Step(List<GameObject> objects, float deltaTime)
        {
            var colliders = objects.SelectMany(g => g.components.OfType<Collider>()).ToList();
            var now = new HashSet<(Collider, Collider)>();
            foreach (Rigidbody body in objects.SelectMany(g => g.components.OfType<Rigidbody>()).ToList())
            {
                Vector3 move = body.velocity * deltaTime;
                int steps = Math.Max(1, (int)Math.Ceiling(move.magnitude / 0.05f));
                for (int s = 0; s < steps && body.gameObject.activeInHierarchy; s++)
                {
                    body.transform.position += move / steps;
                    foreach (Collider mine in body.gameObject.components.OfType<Collider>().ToList())
                    {
                        foreach (Collider other in colliders.Where(c => c.gameObject != body.gameObject))
                        {
                            if (!body.gameObject.activeInHierarchy || !other.gameObject.activeInHierarchy) continue;
                            if (!Overlap(mine.Bounds(), other.Bounds(), out Vector3 normal)) continue;
                            if (now.Add((mine, other)) && !touching.Contains((mine, other))) Enter(body, mine, other, normal);
                        }
                    }
                }
            }
            touching = now;
        }

        static void Enter(Rigidbody body, Collider mine, Collider other, Vector3 normal)
        {
            bool trigger = mine.isTrigger || other.isTrigger;
            object message = trigger ? other : (object)new Collision { transform = other.transform, contacts = new[] { new ContactPoint { normal = normal } } };
            // Only the moving body's behaviours get the message, unlike Unity, which also sends it
            // to the other collider's object.
            foreach (MonoBehaviour b in body.gameObject.components.OfType<MonoBehaviour>().ToList())
            {
                Scene.Call(b, trigger ? "OnTriggerEnter" : "OnCollisionEnter", message);
            }
        }

        /// <summary>The normal is the axis of least overlap, pointing from the other collider to the body.</summary>
        static bool Overlap((Vector3 min, Vector3 max) a, (Vector3 min, Vector3 max) b, out Vector3 normal)
        {
            normal = Vector3.zero;
            float[] depth = { Math.Min(a.max.x, b.max.x) - Math.Max(a.min.x, b.min.x), Math.Min(a.max.y, b.max.y) - Math.Max(a.min.y, b.min.y), Math.Min(a.max.z, b.max.z) - Math.Max(a.min.z, b.min.z) };
            if (depth.Any(d => d <= 0)) return false;
            int axis = Array.IndexOf(depth, depth.Min());
            Vector3 away = (a.min + a.max - b.min - b.max) / 2;
            float sign = (axis == 0 ? away.x : axis == 1 ? away.y : away.z) >= 0 ? 1 : -1;
            normal = new Vector3(axis == 0 ? sign : 0, axis == 1 ? sign : 0, axis == 2 ? sign : 0);
            return true;
        }
    }
}
