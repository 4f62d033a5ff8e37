// Stand-in for UnityEngine's Bounds (the Unity engine can't be had here): an axis-aligned box by
// center and extents (size is twice the extents), with min and max.
namespace UnityEngine {
    public partial struct Bounds {
        public Vector3 center, extents;

        public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }

        public Vector3 size { get => extents * 2f; set => extents = value * 0.5f; }
        public Vector3 min => center - extents;
        public Vector3 max => center + extents;

        public override string ToString() => $"Center: {center}, Extents: {extents}";
    }
}
