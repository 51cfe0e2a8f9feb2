// Stand-in for Unity's Camera (engine not available here; nothing is rendered).
using System;

namespace UnityEngine
{
    [Flags]
    public enum DepthTextureMode
    {
        None = 0,
        Depth = 1,
        DepthNormals = 2,
        MotionVectors = 4
    }

    public class Camera : Behaviour
    {
        /// <summary>The first active and enabled camera in the scene.</summary>
        public static Camera main
        {
            get
            {
                foreach (Camera camera in FindObjectsOfType<Camera>())
                {
                    if (camera.isActiveAndEnabled)
                        return camera;
                }
                return null;
            }
        }

        /// <summary>Vertical field of view in degrees.</summary>
        public float fieldOfView { get; set; } = 60f;

        public DepthTextureMode depthTextureMode { get; set; }

        /// <summary>
        /// Perspective projection from transform.position looking along +z (rotation ignored):
        /// pixels from the bottom-left of the screen, z = depth in world units.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 d = position - transform.position;
            float focal = Screen.height * 0.5f / Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector3(Screen.width * 0.5f + d.x * focal / d.z, Screen.height * 0.5f + d.y * focal / d.z, d.z);
        }
    }
}
