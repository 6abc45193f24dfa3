/*
 * Lets an authenticated Facebook user pick one owned property and send it to another player as a
 * gift. Show clears the old toggles, subscribes to two ServerManager events and asks for the
 * property list. The list handler builds one toggle per property, or shows the empty message and
 * store button when there are none. Sending takes the active toggle's id and waits for the
 * send-complete event, which closes all popups and flashes a success message. Every exit path
 * (close, hide, store, completion) unsubscribes both handlers so the server events stop reaching
 * this popup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json.Linq;
using Facebook.Unity;

public class SendGiftPopup : Popup
{
    public FacebookLoginView facebookLoginView;

    public Text DescriptionText;
    public ToggleGroup toggleGroup;
    public Text EmptyMessage;
    public GameObject GiftButton;
    public GameObject GoToStoreButton;
    /// <summary>
    /// Loaded from Resources the first time a list arrives and kept for later showings.
    /// </summary>
    GameObject propertyTogglePrefab = null;
    public GameObject LoadingCircle;
    /// <summary>
    /// Recipient chosen in Show and read later by GiftButton_Click.
    /// </summary>
    int targetID = 0;

    public Text TitleText;
    public Text SendGiftText;
    public Text GoToStoreText;

    void SetupString()
    {
        TitleText.text = StringDataManager.GetString("POPUPS", "SENDGIFT_TITLE");
        SendGiftText.text = StringDataManager.GetString("POPUPS", "SENDGIFT_GIFT");
        GoToStoreText.text = StringDataManager.GetString("POPUPS", "SENDGIFT_GOTOSTORE");
    }

    public override void Show()
    {
        // The plain Show uses placeholder values: player 0 and nickname "Test".
        Show(0, "Test");
    }

    public void Show(int PlayerID, string Nickname)
    {
        base.Show();

        SetupString();

        // Without Facebook auth only the strings are set: no list is requested and the buttons,
        // grid and description keep whatever state they had.
        if (FacebookManager.instance.IsAuth == true)
        {
            EmptyMessage.gameObject.SetActive(false);
            GiftButton.SetActive(false);
            GoToStoreButton.SetActive(false);

            // Toggles from the previous showing are removed before the new list is requested.
            EmptyGrid(toggleGroup.gameObject);
            targetID = PlayerID;

            DescriptionText.text = string.Format(StringDataManager.GetString("POPUPS", "SENDGIFT_DESCRIPTION"), Nickname);

            ServerManager.Instance.OnGetUserPropertyList += HandleOnGetUserPropertyList;
            ServerManager.Instance.OnCompleteSendGift += HandleOnCompleteSendGift;

            // The spinner stays on until HandleOnGetUserPropertyList runs.
            LoadingCircle.SetActive(true);
            ServerManager.Instance.GetUserPropertyList();
        }
    }

    void HandleOnGetUserPropertyList(string JsonData)
    {
        if (propertyTogglePrefab == null)
        {
            propertyTogglePrefab = Resources.Load<GameObject>("Prefabs/PropertyToggle");
        }

        LoadingCircle.SetActive(false);

        // Expects an object with an int "Total" and a "Data" array whose entries each carry an int
        // "PropertyID".
        JObject jObject = JObject.Parse(JsonData);
        int TotalCount = (int)jObject["Total"];

        if (TotalCount > 0)
        {
            // "Data" is turned back into text and parsed again as a JArray.
            string stringData = jObject["Data"].ToString();
            JArray dataList = JArray.Parse(stringData);

            for (int i = 0; i < dataList.Count; ++i)
            {
                int PropertyID = (int)dataList[i]["PropertyID"];

                GameObject target = (GameObject)Instantiate(propertyTogglePrefab);
                PropertyToggle targetToggle = target.GetComponent<PropertyToggle>();

                // Only the first toggle starts on, so the group always has one selection when the
                // gift button appears.
                if (i == 0)
                {
                    targetToggle.toggleObject.isOn = true;
                }
                else
                {
                    targetToggle.toggleObject.isOn = false;
                }

                target.transform.SetParent(toggleGroup.transform);
                // SetParent keeps world scale, so the local scale is reset to 1 under the grid.
                target.transform.localScale = Vector3.one;

                targetToggle.Setup(PropertyID, toggleGroup);
            }

            EmptyMessage.gameObject.SetActive(false);

            GiftButton.SetActive(true);
            GoToStoreButton.SetActive(false);
        }
        else
        {
            // With no items the empty message and GoToStoreButton show in place of the gift
            // button.
            EmptyMessage.gameObject.SetActive(true);

            GiftButton.SetActive(false);
            GoToStoreButton.SetActive(true);
        }
    }

    void EmptyGrid(GameObject targetGrid)
    {
        // Walks children from last to first; Destroy takes effect at the end of the frame, so
        // childCount does not change during the loop.
        for (int i = targetGrid.transform.childCount - 1; i >= 0; i--)
        {
            Destroy(targetGrid.transform.GetChild(i).gameObject);
        }
    }

    public void Close_Click()
    {
        ServerManager.Instance.OnGetUserPropertyList -= HandleOnGetUserPropertyList;
        ServerManager.Instance.OnCompleteSendGift -= HandleOnCompleteSendGift;

        Hide();
    }

    public void GiftButton_Click()
    {
        SoundManager.instance.PlayButtonSound();

        // Takes the first active toggle; the list handler turns the first one on, so with items
        // there is one to read.
        IEnumerator <Toggle> enumerator = toggleGroup.ActiveToggles().GetEnumerator();

        enumerator.MoveNext();
        Toggle current = enumerator.Current;
        int PropertyID = current.GetComponent<PropertyToggle>().embbedID;

        // The loading popup stays up until the send-complete event, whose handler hides all
        // popups, this one included.
        PopupManager.Instance.ShowPopup("LoadingTransactionPopup");
        ServerManager.Instance.SendGiftToFriend(targetID, GiftType.Property, PropertyID);
    }

    void HandleOnCompleteSendGift(string JsonData)
    {
        ServerManager.Instance.OnGetUserPropertyList -= HandleOnGetUserPropertyList;
        ServerManager.Instance.OnCompleteSendGift -= HandleOnCompleteSendGift;

        PopupManager.Instance.HideAllPopups();
        // Success message in a light blue (124, 239, 255 out of 255) that fades after 2 seconds.
        PopupManager.Instance.ShowFadeMessagePopup(StringDataManager.GetString("NOTIFICATION", "SEND_GIFT_SUCCESS"), new Color(124.0f / 255.0f, 239.0f / 255.0f, 1.0f), 2.0f);
    }

    public override void Hide()
    {
        // Removing a handler that is not subscribed has no effect, so Hide is harmless after
        // Close_Click or completion.
        ServerManager.Instance.OnGetUserPropertyList -= HandleOnGetUserPropertyList;
        ServerManager.Instance.OnCompleteSendGift -= HandleOnCompleteSendGift;

        base.Hide();
    }

    public void GoToStore_Click()
    {
        SoundManager.instance.PlayButtonSound();

        ServerManager.Instance.OnGetUserPropertyList -= HandleOnGetUserPropertyList;
        ServerManager.Instance.OnCompleteSendGift -= HandleOnCompleteSendGift;

        // Leaves the popup open and switches to the store scene after dropping both server
        // handlers.
        SceneManager.LoadScene("StoreScene");
    }
}
