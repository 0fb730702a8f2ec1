/*
 * On Start, places every table view at a height and gives each content a bottom offset, both taken
 * from Calculation.LerpByScreenRatio between fixed pairs (500 to 600, and 90 to 0).
 */
using UnityEngine;

public class MenuTableViewFitter : MonoBehaviour
{
    [SerializeField]
    private CalviNor.UIAnimation.UITweenPosition[] tweenGroup;

    [SerializeField]
    private RectTransform[] tableViewRectGroup;

    [SerializeField]
    private RectTransform[] tableViewRectContentGroup;
    // Use this for initialization
    void Start()
    {
        float ypos = Calculation.LerpByScreenRatio(500, 600);
        float contentypos = Calculation.LerpByScreenRatio(90, 0);
        for (int i = 0; i < tableViewRectGroup.Length; i++)
        {
            tableViewRectGroup[i].anchoredPosition = new Vector2(0, ypos);
        }
        for (int i = 0; i < tableViewRectContentGroup.Length; i++)
        {
            // Only the bottom offset changes; x keeps its current value.
            tableViewRectContentGroup[i].offsetMin = new Vector2(tableViewRectContentGroup[i].offsetMin.x, contentypos);
        }
    }
}
