using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The texts of the tap boost's stats (shown while a tap boost counts down); Parent carries their
/// animation.
/// </summary>
public class BonusStatTextsController : MonoBehaviour
{
    public static BonusStatTextsController Instance;

    public GameObject Parent;

    [SerializeField]
    private Text[] texts;

    void Awake()
    {
        Instance = this;
    }

    public void ToggleTextComponents(bool isOn)
    {
        for (int i = 0; i < texts.Length; i++)
        {
            texts[i].enabled = isOn;
        }
    }
}
