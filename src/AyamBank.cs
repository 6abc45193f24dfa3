/*
 * Exposes this bank button through a static instance that is set only once Start runs, lets other
 * code show or hide its event image, and opens the bank popup with a click sound.
 */
using UnityEngine;
using UnityEngine.UI;

public class AyamBank : MonoBehaviour
{
    public GameObject ayamEventImg;
    static AyamBank _instance;

    public static AyamBank instance
    {
        get
        {
            return _instance;
        }

    }
    // Start is called before the first frame update
    void Start()
    {
        _instance = this;
    }

    public void ayamBankEvent(bool isActive)
    {
        ayamEventImg.SetActive(isActive);
    }

    public void ayamBankClick()
    {
        SoundManager.instance.PlayButtonSound();
        PopupManager.Instance.ShowPopup("AyamBankPopup");
    }
}
