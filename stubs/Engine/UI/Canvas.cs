// Stand-in for Unity's Canvas and CanvasGroup: they keep what the game sets; nothing is drawn.
namespace UnityEngine
{
    [RequireComponent(typeof(RectTransform))]
    public class Canvas : Behaviour
    {
        public Camera worldCamera { get; set; }

        /// <summary>Unity brings the canvases' layouts up to date; there are no layouts to build here.</summary>
        public static void ForceUpdateCanvases() { }
    }

    public class CanvasGroup : Behaviour
    {
    }
}
