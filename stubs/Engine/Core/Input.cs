// Unity engine stand-in (core): Input: the pointer position, which the host moves (SetMousePosition is the stand-in's).
namespace UnityEngine
{
    public static class Input
    {
        static Vector3 s_MousePosition = new Vector3(540f, 960f, 0f);

        public static Vector3 mousePosition { get { return s_MousePosition; } }

        public static bool multiTouchEnabled { get; set; }

        public static void SetMousePosition(Vector3 position) { s_MousePosition = position; }
    }
}
