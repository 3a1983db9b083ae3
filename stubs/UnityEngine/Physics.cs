// Stand-in for Unity's physics (UnityEngine), which no registry serves. Plain: colliders are
// axis-aligned boxes at their transform (rotation and scale ignored), rays and sphere casts hit
// the nearest box they enter, trigger enter/exit is sent each frame, and a Rigidbody only keeps
// its settings and velocity (no simulation).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public abstract class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        internal abstract Vector3 HalfSize { get; }
        internal abstract Vector3 Center { get; }
        internal Vector3 Min { get { return transform.position + Center - HalfSize; } }
        internal Vector3 Max { get { return transform.position + Center + HalfSize; } }
        internal bool Live { get { return enabled && !destroyed && gameObject.activeInHierarchy; } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        internal override Vector3 HalfSize { get { return size * 0.5f; } }
        internal override Vector3 Center { get { return center; } }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2;
        internal override Vector3 HalfSize { get { return new Vector3(radius, Math.Max(height * 0.5f, radius), radius); } }
        internal override Vector3 Center { get { return center; } }
    }

    public class Rigidbody : Component
    {
        public bool isKinematic;
        public bool useGravity = true;
        public bool freezeRotation;
        public RigidbodyConstraints constraints;
        public Vector3 velocity;

        /// <summary>
        /// Unlike Unity, where ForceMode.Force is scaled by the body's mass and the physics time
        /// step, this stub adds the force straight to velocity and ignores the mode.
        /// </summary>
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) { velocity += force; }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public Vector3 normal;
        public Transform transform { get { return collider ? collider.transform : null; } }
        public Rigidbody rigidbody { get { return collider ? collider.GetComponentInParent<Rigidbody>() : null; } }
    }

    public static class Physics
    {
        const int DefaultRaycastLayers = ~(1 << 2);
        static List<KeyValuePair<Collider, Collider>> touching = new List<KeyValuePair<Collider, Collider>>();
        static List<KeyValuePair<Collider, Collider>> ignored = new List<KeyValuePair<Collider, Collider>>();

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo)
        {
            return SphereCast(origin, 0, direction, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            return SphereCast(origin, 0, direction, out hitInfo, maxDistance, DefaultRaycastLayers);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return SphereCast(origin, 0, direction, out hitInfo, maxDistance, layerMask);
        }

        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            Vector3 dir = direction.normalized;
            if (dir == Vector3.zero)
                return false;
            Vector3 grow = Vector3.one * radius;
            float nearest = maxDistance;
            foreach (Collider c in AllColliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0)
                    continue;
                float entry;
                int axis;
                if (Enter(origin, dir, c.Min - grow, c.Max + grow, out entry, out axis) && entry <= nearest)
                {
                    nearest = entry;
                    Vector3 normal = Vector3.zero;
                    normal[axis] = dir[axis] > 0 ? -1 : 1;
                    hitInfo = new RaycastHit { collider = c, point = origin + dir * entry, normal = normal };
                }
            }
            return hitInfo.collider != null;
        }

        // Slab test: where the ray enters the box, never a box that holds the origin.
        static bool Enter(Vector3 origin, Vector3 dir, Vector3 min, Vector3 max, out float entry, out int axis)
        {
            entry = float.NegativeInfinity;
            axis = 0;
            float exit = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(dir[i]) < 1e-8f)
                {
                    if (origin[i] < min[i] || origin[i] > max[i])
                        return false;
                    continue;
                }
                float t1 = (min[i] - origin[i]) / dir[i];
                float t2 = (max[i] - origin[i]) / dir[i];
                if (Math.Min(t1, t2) > entry)
                {
                    entry = Math.Min(t1, t2);
                    axis = i;
                }
                exit = Math.Min(exit, Math.Max(t1, t2));
            }
            return entry > 0 && entry <= exit;
        }

        public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true)
        {
            KeyValuePair<Collider, Collider> pair = new KeyValuePair<Collider, Collider>(collider1, collider2);
            ignored.Remove(pair);
            if (ignore)
                ignored.Add(pair);
        }

        static List<Collider> AllColliders()
        {
            List<Collider> list = new List<Collider>();
            foreach (GameObject go in EngineHost.AllObjects())
                foreach (Component c in go.components)
                    if (c is Collider && ((Collider)c).Live)
                        list.Add((Collider)c);
            return list;
        }

        // Sends OnTriggerEnter when two live colliders, one a trigger, start to overlap, and
        // OnTriggerExit when they part.
        internal static void Step()
        {
            List<Collider> all = AllColliders();
            List<KeyValuePair<Collider, Collider>> now = new List<KeyValuePair<Collider, Collider>>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider a = all[i], b = all[j];
                    // Unity sends trigger messages only when at least one of the two colliders has
                    // a Rigidbody. This stub sends them for any live pair where either collider is
                    // a trigger, with or without one.
                    if ((a.isTrigger || b.isTrigger) && Overlap(a, b) && !IsIgnored(a, b))
                        now.Add(new KeyValuePair<Collider, Collider>(a, b));
                }
            foreach (KeyValuePair<Collider, Collider> pair in touching)
                if (!now.Contains(pair) && pair.Key.Live && pair.Value.Live)
                    Notify(pair, "OnTriggerExit");
            List<KeyValuePair<Collider, Collider>> before = touching;
            touching = now;
            foreach (KeyValuePair<Collider, Collider> pair in now)
                if (!before.Contains(pair))
                    Notify(pair, "OnTriggerEnter");
        }

        static bool Overlap(Collider a, Collider b)
        {
            Vector3 aMin = a.Min, aMax = a.Max, bMin = b.Min, bMax = b.Max;
            for (int i = 0; i < 3; i++)
                if (aMax[i] < bMin[i] || bMax[i] < aMin[i])
                    return false;
            return true;
        }

        static bool IsIgnored(Collider a, Collider b)
        {
            return ignored.Contains(new KeyValuePair<Collider, Collider>(a, b)) || ignored.Contains(new KeyValuePair<Collider, Collider>(b, a));
        }

        static void Notify(KeyValuePair<Collider, Collider> pair, string message)
        {
            foreach (Component c in pair.Key.gameObject.components.ToArray())
                if (c is MonoBehaviour && pair.Key.Live)
                    EngineHost.Send(c, message, pair.Value);
            foreach (Component c in pair.Value.gameObject.components.ToArray())
                if (c is MonoBehaviour && pair.Value.Live)
                    EngineHost.Send(c, message, pair.Key);
        }

        internal static void Clear()
        {
            touching.Clear();
            ignored.Clear();
        }
    }
}
