// Stand-in for UnityEngine's Physics and RaycastHit (the Unity engine can't be had here).
// Plain box physics over the enabled colliders on active scene objects, each a world-space box
// (see Collider.cs). Queries see triggers too. A ray that starts inside a box doesn't hit it; a
// sphere cast that starts overlapping a box hits it at distance 0. Hits come nearest first.
// Step (called by the frame loop) moves the bodies, then sends OnTriggerEnter/Stay/Exit(other) to
// the objects of both colliders of each pair whose boxes start to, keep on, or stop overlapping
// where at least one is a trigger (colliders of one object or one Rigidbody don't pair). A pair
// whose collider is destroyed, disabled or deactivated is dropped without an Exit.

using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine {
    public partial struct RaycastHit {
        public Collider collider { get; internal set; }
        // The attached Rigidbody's transform, else the collider's.
        public Transform transform { get; internal set; }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
    }

    public static partial class Physics {
        public const int IgnoreRaycastLayer = 4;
        public const int DefaultRaycastLayers = -5;
        public const int AllLayers = -1;

        static List<(Collider A, Collider B)> pairs = new List<(Collider A, Collider B)>();

        static Physics() {
            Host.OnReset += () => pairs.Clear();
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers) {
            List<RaycastHit> hits = Cast(ray, 0f, maxDistance, layerMask);
            hitInfo = hits.Count > 0 ? hits[0] : default;
            return hits.Count > 0;
        }

        public static bool Raycast(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) {
            return Raycast(ray, out _, maxDistance, layerMask);
        }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers) {
            return Cast(ray, 0f, maxDistance, layerMask).ToArray();
        }

        // Like RaycastAll against boxes grown by radius; point is the box's point nearest the sphere.
        public static RaycastHit[] SphereCastAll(Ray ray, float radius, float maxDistance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers) {
            return Cast(ray, Mathf.Abs(radius), maxDistance, layerMask).ToArray();
        }

        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents) {
            Vector3 he = Collider.Abs(halfExtents);
            var result = new List<Collider>();
            foreach (Collider c in Colliders(AllLayers)) {
                c.GetMinMax(out var min, out var max);
                if (Overlap(min, max, center - he, center + he)) result.Add(c);
            }
            return result.ToArray();
        }

        static List<Collider> Colliders(int layerMask) {
            var list = new List<Collider>();
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
                if (Live(c) && (layerMask & (1 << (c.gameObject.layer & 31))) != 0) list.Add(c);
            return list;
        }

        static bool Live(Collider c) => c != null && c.enabled && c.gameObject.activeInHierarchy;

        static bool Overlap(Vector3 aMin, Vector3 aMax, Vector3 bMin, Vector3 bMax) {
            return aMin.x < bMax.x && bMin.x < aMax.x && aMin.y < bMax.y && bMin.y < aMax.y
                && aMin.z < bMax.z && bMin.z < aMax.z;
        }

        static float Axis(Vector3 v, int i) => i == 0 ? v.x : i == 1 ? v.y : v.z;

        // Slab test of the line o + t·d against the box: the entry and exit t.
        static bool RayBox(Vector3 o, Vector3 d, Vector3 min, Vector3 max, out float tIn, out float tOut) {
            tIn = float.NegativeInfinity;
            tOut = float.PositiveInfinity;
            for (int i = 0; i < 3; i++) {
                float oi = Axis(o, i), di = Axis(d, i), lo = Axis(min, i), hi = Axis(max, i);
                if (Mathf.Abs(di) < 1e-12f) {
                    if (oi < lo || oi > hi) return false;
                    continue;
                }
                float t1 = (lo - oi) / di, t2 = (hi - oi) / di;
                if (t1 > t2) (t1, t2) = (t2, t1);
                tIn = Mathf.Max(tIn, t1);
                tOut = Mathf.Min(tOut, t2);
                if (tIn > tOut) return false;
            }
            return tOut >= 0f;
        }

        static List<RaycastHit> Cast(Ray ray, float radius, float maxDistance, int layerMask) {
            Vector3 o = ray.origin, d = ray.direction.normalized;
            var hits = new List<RaycastHit>();
            if (d == Vector3.zero) return hits;
            Vector3 grow = new Vector3(radius, radius, radius);
            foreach (Collider c in Colliders(layerMask)) {
                c.GetMinMax(out var min, out var max);
                if (!RayBox(o, d, min - grow, max + grow, out float tIn, out _)) continue;
                if (tIn < 0f) {
                    if (radius == 0f) continue;
                    tIn = 0f;
                }
                if (tIn > maxDistance) continue;
                Vector3 p = o + d * tIn;
                Rigidbody rb = c.attachedRigidbody;
                hits.Add(new RaycastHit {
                    collider = c, transform = rb != null ? rb.transform : c.transform,
                    point = radius == 0f ? p : c.ClosestPoint(p), distance = tIn
                });
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits;
        }

        // One physics step of dt seconds (called by the frame loop).
        internal static void Step(float deltaTime) {
            foreach (Rigidbody rb in Object.FindObjectsOfType<Rigidbody>())
                if (rb != null && rb.gameObject.activeInHierarchy) rb.Integrate(deltaTime);

            List<Collider> cols = Colliders(AllLayers);
            var now = new List<(Collider A, Collider B)>();
            for (int i = 0; i < cols.Count; i++) {
                Collider a = cols[i];
                a.GetMinMax(out var aMin, out var aMax);
                for (int j = i + 1; j < cols.Count; j++) {
                    Collider b = cols[j];
                    if (!a.isTrigger && !b.isTrigger) continue;
                    if (a.gameObject == b.gameObject) continue;
                    Rigidbody ra = a.attachedRigidbody;
                    if (ra != null && ra == b.attachedRigidbody) continue;
                    b.GetMinMax(out var bMin, out var bMax);
                    if (Overlap(aMin, aMax, bMin, bMax)) now.Add((a, b));
                }
            }

            var comparer = new PairComparer();
            var before = new HashSet<(Collider A, Collider B)>(pairs, comparer);
            var after = new HashSet<(Collider A, Collider B)>(now, comparer);
            List<(Collider A, Collider B)> old = pairs;
            pairs = now;
            foreach (var p in old)
                if (!after.Contains(p) && Live(p.A) && Live(p.B)) Send(p, "OnTriggerExit");
            foreach (var p in now)
                if (Live(p.A) && Live(p.B)) Send(p, before.Contains(p) ? "OnTriggerStay" : "OnTriggerEnter");
        }

        static void Send((Collider A, Collider B) p, string message) {
            Messages.Send(p.A.gameObject, message, p.B);
            Messages.Send(p.B.gameObject, message, p.A);
        }

        // Pairs are unordered and compared by reference.
        sealed class PairComparer : IEqualityComparer<(Collider A, Collider B)> {
            public bool Equals((Collider A, Collider B) x, (Collider A, Collider B) y) {
                return ReferenceEquals(x.A, y.A) && ReferenceEquals(x.B, y.B)
                    || ReferenceEquals(x.A, y.B) && ReferenceEquals(x.B, y.A);
            }

            public int GetHashCode((Collider A, Collider B) p) {
                return RuntimeHelpers.GetHashCode(p.A) ^ RuntimeHelpers.GetHashCode(p.B);
            }
        }
    }
}
