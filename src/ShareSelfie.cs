/*
 * Loads a selfie frame overlay from a Resources prefab on first use, under a static container. It
 * then runs the frame through three steps: PopFrame dissolves it in, TakeScreenShotEffect flashes
 * the screen, and HideFrame dissolves it out. The callback passed to PopFrame fires when the first
 * dissolve finishes.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShareSelfieContainer : MonoBehaviour
{
    public static ShareSelfieContainer Instance;

    void Awake()
    {
        Instance = this;
    }

    private ShareSelfieController controller;
    public ShareSelfieController Controller
    {
        get
        {
            // After HideFrame destroys the overlay, Unity's null check on the destroyed component
            // is true, so the next access loads a fresh copy.
            if (controller == null)
            {
                GameObject go = Instantiate(Resources.Load("Prefab/ShareSelfie"), Vector3.zero, Quaternion.identity) as GameObject;
                controller = go.GetComponent<ShareSelfieController>();
                RectTransform rtfObj = go.GetComponent<RectTransform>();
                // The parent is set first, then scale, offset and size delta are reset, so the
                // overlay's rect comes from its anchors inside the container.
                rtfObj.SetParent(transform);
                rtfObj.localScale = Vector3.one;
                rtfObj.anchoredPosition3D = Vector3.zero;
                rtfObj.sizeDelta = new Vector2(0, 0);
            }
            return controller;
        }
    }
}

public class ShareSelfieController : MonoBehaviour
{
    [SerializeField]
    private GameObject frameObject;
    [SerializeField]
    private ImageDissolve flashScreen;
    [SerializeField]
    private Text nameTextfield;
    [SerializeField]
    private ImageDissolve frameDissolve;
    [SerializeField]
    private GameObject loadingObject;

    public void PopFrame(CalviNor.MethodVoid callback)
    {
        GameStartController.Instance.HideMainUI();
        frameObject.SetActive(true);
        nameTextfield.text = GameSave.PlanetName;
        frameDissolve.callback = callback;
        frameDissolve.Play();
    }

    public void TakeScreenShotEffect()
    {
        // The flash plays once, and when it finishes it swaps colour and plays a second time.
        flashScreen.callback = delegate
        {
            flashScreen.SwapColor();
            flashScreen.Play();
        };
        flashScreen.Play();
        loadingObject.SetActive(true);
    }

    public void HideFrame()
    {
        loadingObject.SetActive(false);
        // The frame dissolve runs again with swapped colours. Only after it completes is the main
        // UI shown, unused assets unloaded and this overlay destroyed.
        frameDissolve.SwapColor();
        frameDissolve.callback = delegate
        {
            GameStartController.Instance.ShowMainUI();
            Resources.UnloadUnusedAssets();
            Destroy(gameObject);
        };
        frameDissolve.Play();
    }

}
