/*
 * Sets this object's RectTransform width or height to a requested length. The length is first
 * raised to at least minSize and then padded by sizeOffset. Start caches the RectTransform, so it
 * must run before either fit method is called.
 */
using UnityEngine;

public class BlockFitter : MonoBehaviour {

    #region Member
    private RectTransform target;
    #endregion


    #region SerializeField

    [SerializeField]
    private Vector2 sizeOffset = Vector2.zero;

    [SerializeField]
    private Vector2 minSize = Vector2.zero;

    #endregion


    void Start()
    {
        target = GetComponent<RectTransform>();
    }

    #region Layout fitting method
    private Vector2 sizeBuffer;

    #region Rescaling method
    public void WidthFit(float w)
    {
        sizeBuffer = target.sizeDelta;
        // For example, with minSize.x 100, w 80 and sizeOffset.x 10, the width becomes max(100,
        // 80) + 10 = 110.
        sizeBuffer.x = Mathf.Max(minSize.x, w) + sizeOffset.x;
        if (target)
        {
            RectTransformUtil.SetSize(target, sizeBuffer);
        }
    }

    public void HeightFit(float h)
    {
        sizeBuffer = target.sizeDelta;
        sizeBuffer.y = Mathf.Max(minSize.y, h) + sizeOffset.y;
        if (target)
        {
            RectTransformUtil.SetSize(target, sizeBuffer);
        }
    }
    #endregion
    #endregion Method
}
