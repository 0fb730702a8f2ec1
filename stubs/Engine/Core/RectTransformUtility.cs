// Unity engine stand-in (core): RectTransformUtility: screen points to a RectTransform's local space. With no camera
// (an overlay canvas) the root canvas stands centred on the 1080x1920 screen, one unit a pixel, as in Unity.
namespace UnityEngine
{
    public static class RectTransformUtility
    {
        static Vector3 ScreenToWorld(Transform anyInCanvas, Vector2 screenPoint, Camera cam)
        {
            if (cam != null) return cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, 0f));
            Transform root = anyInCanvas.root;
            Vector3 scale = root.localScale;
            Vector3 fromCentre = new Vector3((screenPoint.x - Screen.width / 2f) / (scale.x == 0f ? 1f : scale.x),
                (screenPoint.y - Screen.height / 2f) / (scale.y == 0f ? 1f : scale.y), 0f);
            return root.TransformPoint(fromCentre);
        }

        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            if (rect == null) return false;
            Vector3 local = rect.InverseTransformPoint(ScreenToWorld(rect, screenPoint, cam));
            localPoint = new Vector2(local.x, local.y);
            return true;
        }

        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = Vector3.zero;
            if (rect == null) return false;
            worldPoint = ScreenToWorld(rect, screenPoint, cam);
            return true;
        }

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint)
        {
            return RectangleContainsScreenPoint(rect, screenPoint, null);
        }

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            Vector2 local;
            return ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out local) && rect.rect.Contains(local);
        }

        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            if (cam != null) return cam.WorldToScreenPoint(worldPoint);
            return new Vector2(worldPoint.x, worldPoint.y);
        }
    }
}
