// Stand-in for UnityEngine's Camera and CameraClearFlags (the Unity engine can't be had here).
// Nothing is drawn. A perspective camera looking along its transform's forward (rotation and
// position only, scale ignored), vertical fieldOfView (60 by default), aspect = Screen.width /
// Screen.height; screen points are pixels from the bottom left, viewport points 0..1. The other
// settings and the added command buffers are only kept.

using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine {
    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

    public partial class Camera : Behaviour {
        [SerializeField] internal float m_FieldOfView = 60f;
        [SerializeField] internal float m_NearClipPlane = 0.3f;
        [SerializeField] internal float m_FarClipPlane = 1000f;
        [SerializeField] internal float m_Depth;
        [SerializeField] internal int m_CullingMask = -1;
        [SerializeField] internal CameraClearFlags m_ClearFlags = CameraClearFlags.Skybox;
        [SerializeField] internal Color m_BackgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
        [SerializeField] internal RenderTexture m_TargetTexture;

        readonly List<(CameraEvent Event, CommandBuffer Buffer)> commandBuffers = new List<(CameraEvent, CommandBuffer)>();

        // The first enabled camera on an active object tagged "MainCamera".
        public static Camera main {
            get {
                foreach (Camera c in FindObjectsOfType<Camera>())
                    if (c != null && c.enabled && c.gameObject.activeInHierarchy && c.gameObject.tag == "MainCamera") return c;
                return null;
            }
        }

        public float fieldOfView { get => m_FieldOfView; set => m_FieldOfView = value; }
        public float nearClipPlane { get => m_NearClipPlane; set => m_NearClipPlane = value; }
        public float farClipPlane { get => m_FarClipPlane; set => m_FarClipPlane = value; }
        public float depth { get => m_Depth; set => m_Depth = value; }
        public int cullingMask { get => m_CullingMask; set => m_CullingMask = value; }
        public CameraClearFlags clearFlags { get => m_ClearFlags; set => m_ClearFlags = value; }
        public Color backgroundColor { get => m_BackgroundColor; set => m_BackgroundColor = value; }
        public RenderTexture targetTexture { get => m_TargetTexture; set => m_TargetTexture = value; }
        public float aspect => Screen.height > 0 ? Screen.width / (float)Screen.height : 1f;

        public void AddCommandBuffer(CameraEvent evt, CommandBuffer buffer) => commandBuffers.Add((evt, buffer));

        public CommandBuffer[] GetCommandBuffers(CameraEvent evt) {
            var list = new List<CommandBuffer>();
            foreach (var e in commandBuffers) if (e.Event == evt) list.Add(e.Buffer);
            return list.ToArray();
        }

        // Camera-space direction (z = 1) through a viewport point.
        Vector3 ViewDirection(float vx, float vy) {
            float t = Mathf.Tan(m_FieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector3((vx * 2f - 1f) * t * aspect, (vy * 2f - 1f) * t, 1f);
        }

        // The ray starts on the near plane.
        public Ray ViewportPointToRay(Vector3 position) {
            Vector3 d = ViewDirection(position.x, position.y);
            Quaternion r = transform.rotation;
            return new Ray(transform.position + r * (d * m_NearClipPlane), r * d);
        }

        public Ray ScreenPointToRay(Vector3 position) {
            return ViewportPointToRay(new Vector3(position.x / Screen.width, position.y / Screen.height, 0f));
        }

        // position.z is the distance in front of the camera (along its forward).
        public Vector3 ScreenToWorldPoint(Vector3 position) {
            Vector3 d = ViewDirection(position.x / Screen.width, position.y / Screen.height);
            return transform.position + transform.rotation * (d * position.z);
        }

        // z of the result is the distance in front of the camera (along its forward).
        public Vector3 WorldToScreenPoint(Vector3 position) {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float t = Mathf.Tan(m_FieldOfView * 0.5f * Mathf.Deg2Rad);
            float vx = l.x / (l.z * t * aspect) * 0.5f + 0.5f;
            float vy = l.y / (l.z * t) * 0.5f + 0.5f;
            return new Vector3(vx * Screen.width, vy * Screen.height, l.z);
        }
    }
}
