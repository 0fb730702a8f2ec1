/*
 * TurnOn and TurnOff set the light directly, while Flash starts a coroutine that toggles it every
 * FLASH_PERIOD seconds with no end of its own; it is kept in flashThread so StopFlash, or a new
 * Flash, can stop it.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// One tap indicator of the tap tutorials: its light on or off, or flashing.
/// </summary>
public class TapCountAnimation : MonoBehaviour
{
    private const float FLASH_PERIOD = 0.2f;

    [SerializeField]
    private GameObject lightObject;

    private IEnumerator flashThread;

    public void TurnOn()
    {
        lightObject.SetActive(true);
    }

    public void TurnOff()
    {
        lightObject.SetActive(false);
    }

    public void Flash()
    {
        StopFlash();
        flashThread = FlashLight();
        StartCoroutine(flashThread);
    }

    public void StopFlash()
    {
        if (flashThread != null)
        {
            StopCoroutine(flashThread);
            // Cleared so a second StopFlash does nothing.
            flashThread = null;
        }
    }

    IEnumerator FlashLight()
    {
        while (true)
        {
            // Toggling from the current state means the flash starts from whatever state the light
            // was last left in.
            lightObject.SetActive(!lightObject.activeSelf);
            yield return new WaitForSeconds(FLASH_PERIOD);
        }
    }
}
