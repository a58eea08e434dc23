// Stand-in for UnityEngine.Camera: no image is made, but its projection is real (perspective, full
// screen of Screen.width x Screen.height, looking along +z of its transform). Camera.main is the first
// enabled camera on an active object tagged "MainCamera".
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        static readonly List<Camera> s_All = new List<Camera>();

        static Camera()
        {
            EngineLoop.OnReset += () => s_All.Clear();
        }

        public Camera() { s_All.Add(this); }

        public static Camera main
        {
            get
            {
                s_All.RemoveAll(c => c.m_Destroyed);
                foreach (Camera c in s_All)
                    if (c.isActiveAndEnabled && c.gameObject.CompareTag("MainCamera")) return c;
                return null;
            }
        }

        /// <summary>Vertical field of view in degrees.</summary>
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float aspect => Screen.height > 0 ? (float)Screen.width / Screen.height : 1f;

        float TanHalf => Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);

        // viewport (0..1, 0..1, depth along forward) -> world
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float z = position.z;
            Vector3 local = new Vector3((position.x * 2f - 1f) * TanHalf * aspect * z, (position.y * 2f - 1f) * TanHalf * z, z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
            => ViewportToWorldPoint(new Vector3(position.x / Screen.width, position.y / Screen.height, position.z));

        /// <summary>A ray from the near plane, through the viewport point, away from the camera.</summary>
        public Ray ViewportPointToRay(Vector3 position)
        {
            Vector3 near = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            return new Ray(near, near - transform.position);
        }

        public Ray ScreenPointToRay(Vector3 position)
            => ViewportPointToRay(new Vector3(position.x / Screen.width, position.y / Screen.height, 0f));
    }
}
