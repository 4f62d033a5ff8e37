// Stand-in for the volume cloud package (Yangrc.VolumeCloud; it can't be had here): a renderer
// component that draws nothing and a configuration asset that keeps its values.
using UnityEngine;

namespace Yangrc.VolumeCloud
{
    public partial class VolumeCloudRenderer : MonoBehaviour { }

    public partial class VolumeCloudConfiguration : ScriptableObject
    {
        public float overallDensity = 1f;
        public float cloudTypeModifier = 1f;
        public float cloudCoverageModifier = 1f;
    }
}
