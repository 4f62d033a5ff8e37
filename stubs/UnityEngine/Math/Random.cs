// Stand-in for UnityEngine's Random (the Unity engine can't be had here): a shared System.Random.
// Range(int, int) excludes max; Range(float, float) and value include it. Host.Reset seeds it anew
// with a fixed seed, so that each test draws the same numbers.
namespace UnityEngine {
    public static partial class Random {
        static System.Random rng = new System.Random(0);

        static Random() {
            Host.OnReset += () => rng = new System.Random(0);
        }

        // Uniform in [0, 1], both ends included.
        public static float value => rng.Next(0, (1 << 24) + 1) / (float)(1 << 24);

        public static float Range(float min, float max) => min + (max - min) * value;

        public static int Range(int min, int max) {
            if (min == max) return min;
            return min < max ? rng.Next(min, max) : rng.Next(max + 1, min + 1);
        }

        public static Vector3 insideUnitSphere {
            get {
                while (true) {
                    var v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                    if (v.sqrMagnitude <= 1f) return v;
                }
            }
        }

        public static Vector3 onUnitSphere {
            get {
                while (true) {
                    Vector3 v = insideUnitSphere;
                    float m = v.sqrMagnitude;
                    if (m > 1e-4f) return v / Mathf.Sqrt(m);
                }
            }
        }

        public static Vector2 insideUnitCircle {
            get {
                while (true) {
                    var v = new Vector2(Range(-1f, 1f), Range(-1f, 1f));
                    if (v.sqrMagnitude <= 1f) return v;
                }
            }
        }
    }
}
