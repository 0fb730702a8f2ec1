using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tabs over table views: Toggles[i] shows Views[i] and hides the others.
/// </summary>
public class TableViewSwitcher : MonoBehaviour
{
    public Toggle[] Toggles;

    [SerializeField]
    protected GameObject[] Views;

    protected virtual void Awake()
    {
        for (int i = 0; i < Toggles.Length; i++)
        {
            int index = i;
            Toggles[i].onValueChanged.AddListener((bool isOn) =>
            {
                if (isOn)
                    SwitchView(index);
            });
        }
    }

    /// <summary>
    /// Shows the view at index only; the toggles are left as they are.
    /// </summary>
    public void SwitchView(int index)
    {
        for (int i = 0; i < Views.Length; i++)
        {
            Views[i].SetActive(i == index);
        }
    }

    /// <summary>
    /// As a press on the toggle at index: that toggle on, the others off, and its view shown.
    /// </summary>
    public void SwitchViewByButton(int index)
    {
        for (int i = 0; i < Toggles.Length; i++)
        {
            if (i != index)
                Toggles[i].isOn = false;
        }
        Toggles[index].isOn = true;
        SwitchView(index);
    }
}
