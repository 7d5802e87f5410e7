// Stand-in for UnityEngine.Camera (Unity engine): maps screen points to world points and rays and back, perspective or orthographic.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        // Every camera made (assets too); main looks only at live ones, so it works before their Awake.
        static readonly List<Camera> s_cameras = new List<Camera>();

        public Camera()
        {
            s_cameras.Add(this);
        }

        public bool orthographic;
        public float orthographicSize;
        public float fieldOfView;

        /// <summary>The first enabled camera tagged "MainCamera", else the first enabled camera.</summary>
        public static Camera main
        {
            get
            {
                s_cameras.RemoveAll(c => !c);
                Camera first = null;
                foreach (Camera cam in s_cameras)
                {
                    if (!cam.isActiveAndEnabled || !Lifecycle.IsLive(cam.gameObject))
                    {
                        continue;
                    }
                    if (cam.gameObject.CompareTag("MainCamera"))
                    {
                        return cam;
                    }
                    first = first ?? cam;
                }
                return first;
            }
        }

        public float aspect => (float)Screen.width / Screen.height;

        /// <summary>Half the view's width and height at distance z in front of the camera.</summary>
        Vector2 HalfExtents(float z)
        {
            float halfHeight = orthographic ? orthographicSize : z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector2(halfHeight * aspect, halfHeight);
        }

        /// <summary>Screen pixels (origin bottom-left) to -1..1 across the view.</summary>
        Vector2 ScreenToNdc(Vector3 p) => new Vector2(p.x / Screen.width * 2f - 1f, p.y / Screen.height * 2f - 1f);

        Vector3 CameraToWorld(Vector3 local) => transform.position + transform.rotation * local;

        /// <summary>z of the point is its distance in front of the camera, in world units.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector2 ndc = ScreenToNdc(position);
            Vector2 half = HalfExtents(position.z);
            return CameraToWorld(new Vector3(ndc.x * half.x, ndc.y * half.y, position.z));
        }

        /// <summary>A ray from one unit in front of the camera through the screen point, along the camera's view.</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector2 ndc = ScreenToNdc(position);
            Vector2 half = HalfExtents(1f);
            Vector3 origin = new Vector3(ndc.x * half.x, ndc.y * half.y, 1f);
            Vector3 direction = orthographic ? Vector3.forward : origin;
            return new Ray(CameraToWorld(origin), transform.rotation * direction);
        }

        /// <summary>Screen pixels of the world point; z is its distance in front of the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            Vector2 half = HalfExtents(local.z);
            return new Vector3((local.x / half.x + 1f) * 0.5f * Screen.width, (local.y / half.y + 1f) * 0.5f * Screen.height, local.z);
        }
    }
}
