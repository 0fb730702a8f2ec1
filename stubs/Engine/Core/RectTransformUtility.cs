// Unity engine stand-in (core): RectTransformUtility. With no camera (an overlay canvas) the root canvas stands
// centred on the 1080x1920 screen, a unit a pixel, as in Unity.
namespace UnityEngine
{
    public static class RectTransformUtility
    {
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            if (rect == null) return false;
            Vector3 world;
            if (cam != null) world = cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, 0f));
            else
            {
                Transform root = rect.root;
                Vector3 scale = root.localScale;
                world = root.TransformPoint(new Vector3((screenPoint.x - Screen.width / 2f) / (scale.x == 0f ? 1f : scale.x),
                    (screenPoint.y - Screen.height / 2f) / (scale.y == 0f ? 1f : scale.y), 0f));
            }
            localPoint = rect.InverseTransformPoint(world);
            return true;
        }
    }
}
