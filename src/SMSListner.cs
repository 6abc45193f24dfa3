/*
 * A Unity component that survives scene loads and reacts to incoming message text. A message
 * containing "K&T" refreshes the coin display on the store or main menu scene, closes the bank
 * popup if it is open and reloads packs in the card pack popup; any other message is ignored.
 */
using System;
using UnityEngine;

public class SMSListner : MonoBehaviour
{
    private void Start()
    {
        // Keeps the listener alive across scene changes so that OnReceived works in any scene.
        UnityEngine.Object.DontDestroyOnLoad(this);
    }

    public void OnReceived(string message)
    {
        if (message.Contains("K&T"))
        {
            if (SceneManager.CurrentScene is StoreScene)
            {
                StoreScene storeScene = SceneManager.CurrentScene as StoreScene;
                storeScene.UpdateCoin();
            }
            if (SceneManager.CurrentScene is MainMenuScene)
            {
                MainMenuScene mainMenuScene = SceneManager.CurrentScene as MainMenuScene;
                mainMenuScene.UpdateCoin();
            }
            if (PopupManager.Instance.IsShowPopups("AyamBankPopup"))
            {
                AyamBankPopup ayamBankPopup = PopupManager.Instance.GetPopup("AyamBankPopup") as AyamBankPopup;
                ayamBankPopup.closeClick();
            }
            if (PopupManager.Instance.IsShowPopups("CardPackPopup"))
            {
                CardPackPopup cardPackPopup = PopupManager.Instance.GetPopup("CardPackPopup") as CardPackPopup;
                cardPackPopup.GetUserCardPack();
            }
        }
    }
}
