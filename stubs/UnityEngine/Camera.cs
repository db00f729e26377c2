// Stand-in for Unity's Camera (perspective projection maths over the 1280x720 screen, main
// camera by tag), Physics (no world here: every cast hits nothing), Ray and RaycastHit.
using System;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public float depth;
        public bool orthographic;
        public float orthographicSize = 5f;
        public int cullingMask = -1;
        public Color backgroundColor = Color.black;

        /// <summary>The first enabled camera on an active object tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.LiveObjects())
                {
                    if (go.tag != "MainCamera" || !go.activeInHierarchy)
                    {
                        continue;
                    }
                    Camera c = go.GetComponent<Camera>();
                    if (c != null && c.enabled)
                    {
                        return c;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Read-only here and always taken from the whole screen, whereas Unity's Camera.aspect can
        /// also be set.
        /// </summary>
        public float aspect { get { return (float)Screen.width / Screen.height; } }

        /// <summary>
        /// Projection here is always perspective from fieldOfView, and orthographic and
        /// orthographicSize are ignored, unlike Unity, which projects orthographic cameras without
        /// perspective.
        /// </summary>
        float FocalPixels()
        {
            return 0.5f * Screen.height / (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
        }

        /// <summary>Pixels from the bottom left; z is the distance in front of the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            if (Math.Abs(local.z) < 1e-6f)
            {
                local.z = 1e-6f;
            }
            float f = FocalPixels();
            return new Vector3(0.5f * Screen.width + f * local.x / local.z, 0.5f * Screen.height + f * local.y / local.z, local.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float f = FocalPixels();
            Vector3 local = new Vector3((position.x - 0.5f * Screen.width) * position.z / f, (position.y - 0.5f * Screen.height) * position.z / f, position.z);
            return transform.position + transform.rotation * local;
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            float f = FocalPixels();
            Vector3 dir = new Vector3(position.x - 0.5f * Screen.width, position.y - 0.5f * Screen.height, f);
            return new Ray(transform.position, transform.rotation * dir);
        }
    }

    public struct Ray
    {
        Vector3 m_origin;
        Vector3 m_direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            m_origin = origin;
            m_direction = direction.normalized;
        }

        public Vector3 origin { get { return m_origin; } set { m_origin = value; } }
        public Vector3 direction { get { return m_direction; } set { m_direction = value.normalized; } }
        public Vector3 GetPoint(float distance) { return m_origin + m_direction * distance; }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public Collider collider;

        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            return false;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
        {
            hitInfo = new RaycastHit();
            return false;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
        {
            hitInfo = new RaycastHit();
            return false;
        }

        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float distance, int layerMask)
        {
            hitInfo = new RaycastHit();
            return false;
        }
    }

    public struct LayerMask
    {
        /// <summary>No layers are named here, so every name gives -1, as Unity does for an unknown one.</summary>
        public static int NameToLayer(string layerName)
        {
            return -1;
        }
    }
}
