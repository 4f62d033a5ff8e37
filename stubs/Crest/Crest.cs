// Stand-in for the Crest ocean package (it can't be had here): a flat sea at the height of the
// enabled OceanRenderer's transform; the boat probes and wave shape only keep their values.
using UnityEngine;

namespace Crest
{
    public partial class OceanRenderer : MonoBehaviour
    {
        // The enabled ocean on an active object, or null.
        public static OceanRenderer Instance {
            get {
                foreach (var o in FindObjectsOfType<OceanRenderer>())
                    if (o.enabled) return o;
                return null;
            }
        }

        public float GetWaterLevel(Vector3 position) => transform.position.y;

        public bool IsAboveWater(Vector3 position) => position.y > GetWaterLevel(position);
    }

    [System.Serializable]
    public partial class FloaterForcePoints
    {
        public float _weight = 1f;
        public Vector3 _offsetPosition;
    }

    public partial class BoatProbes : MonoBehaviour
    {
        public FloaterForcePoints[] _forcePoints = new FloaterForcePoints[0];
    }

    public partial class ShapeGerstnerBatched : MonoBehaviour
    {
        public float _weight = 1f;
    }
}
