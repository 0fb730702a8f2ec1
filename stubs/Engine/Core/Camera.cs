// Unity engine stand-in (core): Camera, an orthographic view (5 units up from its centre) of the 1080x1920 screen.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        // The active camera tagged MainCamera, else the first active one.
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (Object found in EngineLoop.FindObjects(typeof(Camera), false))
                {
                    Camera camera = (Camera)found;
                    if (!camera.enabled) continue;
                    if (camera.gameObject.tag == "MainCamera") return camera;
                    if (first == null) first = camera;
                }
                return first;
            }
        }

        float UnitsPerPixel { get { return 10f / Screen.height; } }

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
    }
}
