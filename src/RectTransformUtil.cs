using UnityEngine;

/// <summary>
/// Size of a RectTransform whatever its anchors: SetSize grows or shrinks it around its pivot.
/// </summary>
public static class RectTransformUtil
{
    public static Vector2 GetSize(RectTransform trans)
    {
        return trans.rect.size;
    }

    public static float GetWidth(RectTransform trans)
    {
        return trans.rect.width;
    }

    public static void SetSize(RectTransform trans, Vector2 newSize)
    {
        Vector2 deltaSize = newSize - trans.rect.size;
        trans.offsetMin = trans.offsetMin - new Vector2(deltaSize.x * trans.pivot.x, deltaSize.y * trans.pivot.y);
        trans.offsetMax = trans.offsetMax + new Vector2(deltaSize.x * (1f - trans.pivot.x), deltaSize.y * (1f - trans.pivot.y));
    }
}
