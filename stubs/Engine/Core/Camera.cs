// Unity engine stand-in (core): Camera, an orthographic view of the 1080x1920 screen centred on the camera's position.
namespace UnityEngine
{
    public enum CameraClearFlags
    {
        Skybox = 1,
        Color = 2,
        SolidColor = 2,
        Depth = 3,
        Nothing = 4
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public bool orthographic = true;
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
        public int cullingMask = -1;
        public float depth;
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public CameraClearFlags clearFlags = CameraClearFlags.SolidColor;

        /// <summary>The active camera tagged MainCamera, else the first active camera.</summary>
        public static Camera main
        {
            get
            {
                Object[] cameras = FindObjectsOfType(typeof(Camera));
                foreach (Object camera in cameras)
                    if (((Camera)camera).CompareTag("MainCamera") && ((Camera)camera).enabled) return (Camera)camera;
                foreach (Object camera in cameras)
                    if (((Camera)camera).enabled) return (Camera)camera;
                return null;
            }
        }

        public static Camera current { get { return main; } }

        public float aspect { get { return (float)Screen.width / Screen.height; } }

        public int pixelWidth { get { return Screen.width; } }

        public int pixelHeight { get { return Screen.height; } }

        float UnitsPerPixel { get { return 2f * orthographicSize / Screen.height; } }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 eye = transform.position;
            return new Vector3(eye.x + (position.x - Screen.width / 2f) * UnitsPerPixel,
                eye.y + (position.y - Screen.height / 2f) * UnitsPerPixel, eye.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 eye = transform.position;
            return new Vector3((position.x - eye.x) / UnitsPerPixel + Screen.width / 2f,
                (position.y - eye.y) / UnitsPerPixel + Screen.height / 2f, position.z - eye.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            return ScreenToWorldPoint(new Vector3(position.x * Screen.width, position.y * Screen.height, position.z));
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 screen = WorldToScreenPoint(position);
            return new Vector3(screen.x / Screen.width, screen.y / Screen.height, screen.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            return new Vector3(position.x / Screen.width, position.y / Screen.height, position.z);
        }

        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            return new Vector3(position.x * Screen.width, position.y * Screen.height, position.z);
        }

        public void Render() { }
    }
}
