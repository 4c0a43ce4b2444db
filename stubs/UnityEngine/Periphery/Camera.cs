// Stand-in for Unity's Camera and Screen: screen <-> world mapping over Screen.width x height; nothing is drawn.
using System;

namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 720;

        // The host sets the device's screen size here.
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    public class Camera : Behaviour
    {
        public bool orthographic { get; set; } = true;
        public float orthographicSize { get; set; } = 5f;
        public float fieldOfView { get; set; } = 60f;

        // The first enabled camera tagged "MainCamera", else the first enabled camera.
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (var c in allCameras)
                {
                    if (c.gameObject.tag == "MainCamera") return c;
                    if (first == null) first = c;
                }
                return first;
            }
        }

        public static Camera[] allCameras => Array.FindAll(FindObjectsOfType<Camera>(), c => c.enabled);

        // Half the view height in world units at the given distance in front of the camera.
        float HalfHeight(float distance) => orthographic ? orthographicSize : distance * (float)Math.Tan(fieldOfView * Math.PI / 360.0);

        // Screen position (pixels, z = distance from the camera) to world; the camera's rotation is not applied.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            float half = Screen.height / 2f, scale = HalfHeight(position.z) / half;
            return new Vector3(c.x + (position.x - Screen.width / 2f) * scale, c.y + (position.y - half) * scale, c.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            float z = position.z - c.z, half = Screen.height / 2f, scale = half / HalfHeight(z);
            return new Vector3(Screen.width / 2f + (position.x - c.x) * scale, half + (position.y - c.y) * scale, z);
        }

        // The object under a screen point: the cameras are asked from the last made (drawn on top) to the first, and
        // the first that sees a 2D collider at the point, else a 3D collider on its ray, gives it.
        internal static GameObject ObjectUnder(Vector3 screen, Camera[] cameras)
        {
            if (screen.x < 0f || screen.y < 0f || screen.x > Screen.width || screen.y > Screen.height) return null;
            for (int i = cameras.Length - 1; i >= 0; i--)
            {
                var hit2d = Physics2D.OverlapPoint(cameras[i].ScreenToWorldPoint(screen));
                if (hit2d != null) return hit2d.gameObject;
                if (Physics.Raycast(cameras[i].ScreenPointToRay(screen), out var hit)) return hit.collider.gameObject;
            }
            return null;
        }

        // Orthographic: from the screen point on the camera plane along the camera's forward;
        // perspective: from the camera through the screen point.
        public Ray ScreenPointToRay(Vector3 position)
        {
            if (orthographic)
                return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, 0f)), transform.rotation * Vector3.forward);
            return new Ray(transform.position, ScreenToWorldPoint(new Vector3(position.x, position.y, 1f)) - transform.position);
        }
    }
}
