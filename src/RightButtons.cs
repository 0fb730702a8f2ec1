using UnityEngine;
using CalviNor;

/// <summary>
/// The button column on the right of the main interface; UGUIAnimation slides it in and out.
/// </summary>
public class RightButtons : MonoBehaviour
{
    public UGUITweenPosition UGUIAnimation;
}
