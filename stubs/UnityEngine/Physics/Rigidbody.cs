// Stand-in for UnityEngine's Rigidbody, ForceMode and RigidbodyConstraints (the Unity engine can't be
// had here). No collisions: a body only moves by its velocity in Physics.Step.
// Forces: AddForce/AddRelativeForce are gathered and applied at the next Physics.Step, whose dt is
//   Force: velocity += force / mass × dt      Acceleration: velocity += force × dt
//   Impulse: velocity += force / mass          VelocityChange: velocity += force
// (mass taken when the force is added). Kinematic bodies ignore forces and don't move.
// Each step, for a non-kinematic body: forces, then gravity (y −= 9.81 × dt if useGravity), then drag
// (velocity × max(0, 1 − drag × dt)); frozen position axes get zero velocity; position += velocity × dt.
// Angular velocity (radians/s, world axes) gets angularDrag alike, frozen rotation axes zeroed, is
// capped at 7 rad/s, and turns the rotation.

namespace UnityEngine {
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    [System.Flags]
    public enum RigidbodyConstraints {
        None = 0,
        FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezePosition = 14,
        FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64, FreezeRotation = 112,
        FreezeAll = 126
    }

    public partial class Rigidbody : Component {
        [SerializeField] internal float m_Mass = 1f;
        [SerializeField] internal float m_Drag;
        [SerializeField] internal float m_AngularDrag = 0.05f;
        [SerializeField] internal bool m_UseGravity = true;
        [SerializeField] internal bool m_IsKinematic;
        [SerializeField] internal RigidbodyConstraints m_Constraints;

        // Runtime state, not copied by Instantiate.
        [System.NonSerialized] Vector3 pendingAccel, pendingVelocity;

        [field: System.NonSerialized] public Vector3 velocity { get; set; }
        [field: System.NonSerialized] public Vector3 angularVelocity { get; set; }
        public float mass { get => m_Mass; set => m_Mass = value; }
        public float drag { get => m_Drag; set => m_Drag = value; }
        public float angularDrag { get => m_AngularDrag; set => m_AngularDrag = value; }
        public bool useGravity { get => m_UseGravity; set => m_UseGravity = value; }
        public bool isKinematic { get => m_IsKinematic; set => m_IsKinematic = value; }
        public RigidbodyConstraints constraints { get => m_Constraints; set => m_Constraints = value; }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) {
            if (m_IsKinematic) return;
            float m = m_Mass > 0f ? m_Mass : 1f;
            switch (mode) {
                case ForceMode.Force: pendingAccel += force / m; break;
                case ForceMode.Acceleration: pendingAccel += force; break;
                case ForceMode.Impulse: pendingVelocity += force / m; break;
                default: pendingVelocity += force; break;
            }
        }

        // The force is given in the body's local axes.
        public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force) {
            AddForce(transform.rotation * force, mode);
        }

        internal void Integrate(float dt) {
            if (m_IsKinematic) {
                pendingAccel = pendingVelocity = Vector3.zero;
                return;
            }
            Vector3 v = velocity + pendingAccel * dt + pendingVelocity;
            pendingAccel = pendingVelocity = Vector3.zero;
            if (m_UseGravity) v.y -= 9.81f * dt;
            v *= Mathf.Max(0f, 1f - m_Drag * dt);
            var c = m_Constraints;
            if ((c & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0f;
            if ((c & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0f;
            if ((c & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0f;
            velocity = v;
            transform.position += v * dt;

            Vector3 w = angularVelocity * Mathf.Max(0f, 1f - m_AngularDrag * dt);
            if ((c & RigidbodyConstraints.FreezeRotationX) != 0) w.x = 0f;
            if ((c & RigidbodyConstraints.FreezeRotationY) != 0) w.y = 0f;
            if ((c & RigidbodyConstraints.FreezeRotationZ) != 0) w.z = 0f;
            if (w.magnitude > 7f) w = w.normalized * 7f;
            angularVelocity = w;
            float angle = w.magnitude * dt * Mathf.Rad2Deg;
            if (angle > 0f) transform.rotation = Quaternion.AngleAxis(angle, w.normalized) * transform.rotation;
        }
    }
}
