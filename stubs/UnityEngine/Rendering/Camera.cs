// Stand-in for Unity's Camera: real world-to-screen projection (perspective or orthographic) over the
// screen size, Camera.main by the "MainCamera" tag, and a render step after each frame that sends
// OnWillRenderObject to the scripts on every renderer in an active object, as Unity does per camera.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        static readonly List<Camera> s_Cameras = new List<Camera>();
        internal static readonly List<Renderer> s_Renderers = new List<Renderer>();

        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float fieldOfView { get; } = 60f;
        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }
        public float aspect { get { return pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f; } }

        public Camera()
        {
            s_Cameras.RemoveAll(c => c == null);
            s_Cameras.Add(this);
            FrameLoop.Ticked -= Render;
            FrameLoop.Ticked += Render;
        }

        public static Camera main
        {
            get
            {
                s_Cameras.RemoveAll(c => c == null);
                foreach (var c in s_Cameras)
                    if (c.isActiveAndEnabled && c.gameObject.tag == "MainCamera") return c;
                return null;
            }
        }

        // Screen pixels from the bottom-left corner; z is the distance in front of the camera.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float w = pixelWidth, h = pixelHeight;
            if (orthographic)
                return new Vector3((p.x / (orthographicSize * aspect) + 1f) * 0.5f * w, (p.y / orthographicSize + 1f) * 0.5f * h, p.z);
            float f = (float)(1.0 / System.Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad));
            if (p.z == 0f) return new Vector3(w * 0.5f, h * 0.5f, 0f);
            return new Vector3((p.x * f / aspect / p.z + 1f) * 0.5f * w, (p.y * f / p.z + 1f) * 0.5f * h, p.z);
        }

        static void Render()
        {
            s_Cameras.RemoveAll(c => c == null);
            s_Renderers.RemoveAll(r => r == null);
            if (s_Cameras.Count == 0) FrameLoop.Ticked -= Render;
            foreach (var cam in s_Cameras.ToArray())
            {
                if (cam == null || !cam.isActiveAndEnabled) continue;
                foreach (var r in s_Renderers.ToArray())
                {
                    if (r == null || !r.gameObject.activeInHierarchy) continue;
                    r.gameObject.SendMessage("OnWillRenderObject");
                }
            }
        }
    }
}
