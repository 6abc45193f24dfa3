/*
 * Lets the player edit the personal message on their profile. Input is tracked in PMText by the
 * change and end-edit handlers, the same way the nickname popup tracks its name. OK_Click checks
 * the length, sends the message and starts a five-second timer that hides the popup. Show and Hide
 * register and remove the server success and error handlers, and on success the profile scene and
 * the cached player data are updated.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Newtonsoft.Json;

public class PersonalMessagePopup : Popup
{
    public InputField PMField;
    public Text ErrorText;
    bool pmInputEnd;
    public Text TitleText;
    public Text DescriptionText;
    public Text WarningText;
    public Text OKText;

    string PMText = string.Empty;

    public void SetupString()
    {
        TitleText.text = StringDataManager.GetString("POPUPS", "PERSONALMESSAGE_TITLE");
        DescriptionText.text = StringDataManager.GetString("POPUPS", "PERSONALMESSAGE_DESC");
        WarningText.text = StringDataManager.GetString("POPUPS", "PERSONALMESSAGE_WARNING");
        OKText.text = StringDataManager.GetString("POPUPS", "RESTRICT_OK");
    }

    public void OK_Click()
    {
        SoundManager.instance.PlayButtonSound();
        // At most 75 characters are accepted.
        if (PMText.Length > 75)
        {
            ErrorText.text = StringDataManager.GetString("NOTIFICATION", "PM_LONG");
        }
        else if(PMText.Length <= 0)
        {
            PopupManager.Instance.ShowPopup("LoadingTransactionPopup");
            // An empty message is replaced by a localized default introduction text before
            // sending. PMText stays empty, so OnGetUserData still stores an empty text locally.
            ServerManager.Instance.ChangePersonalMessage(StringDataManager.GetString("NOTIFICATION", "INPUT_INTRODUCTION"));
            // The popup closes after 5 seconds even if the server has not answered.
            StartCoroutine("answerWait");
        }
        else
        {
            PopupManager.Instance.ShowPopup("LoadingTransactionPopup");
            ServerManager.Instance.ChangePersonalMessage(PMText);
            StartCoroutine("answerWait");
        }
    }

    public override void Show()
    {
        base.Show();
        SetupString();
        ErrorText.text = string.Empty;
        if (ServerManager.Instance.PlayerData != null)
        {
            PMField.text = ServerManager.Instance.PlayerData.PersonalMessage;
            PMText = PMField.text;
        }

        ServerManager.Instance.OnProfilePerEdit += OnGetUserData;
        ServerManager.Instance.OnServerError += OnServerError;
    }

    void OnServerError(string JsonData)
    {
        ErrorReport report = JsonConvert.DeserializeObject<ErrorReport>(JsonData);
        PopupManager.Instance.HidePopups("LoadingTransactionPopup");
        // The message is shown only for error codes containing "E3". Other errors just remove the
        // loading popup.
        if (report.ErrorCode.Contains("E3"))
        {
            ErrorText.text = report.ErrorMessage[(int)StringDataManager.ActiveLanguages];
        }
    }
    void OnGetUserData()
    {
        PopupManager.Instance.HidePopups("LoadingTransactionPopup");
        // This relies on the current scene being ProfileScene.
        ProfileScene profileScene = SceneManager.CurrentScene as ProfileScene;
        profileScene.PersonalMessage.text = PMText;
        ServerManager.Instance.PlayerData.PersonalMessage = PMText;
        Hide();
    }
    public override void Hide()
    {
        ServerManager.Instance.OnProfilePerEdit -= OnGetUserData;
        ServerManager.Instance.OnServerError -= OnServerError;
        base.Hide();
    }
    public void OnEditPMChange(string value)
    {
        // Ignores a transient empty field while editing continues, keeping the last PMText.
        if (PMField.text.Length == 0 && PMText.Length > 1 && !pmInputEnd)
        {
            return;
        }
        pmInputEnd = false;
        PMText = PMField.text;
    }

    public void OnEditPMEnd(string value)
    {
        pmInputEnd = true;
        // Resets the field to PMText when editing ends.
        PMField.text = PMText;
    }
    IEnumerator answerWait()
    {
        yield return new WaitForSeconds(5);
        Hide();
    }
}
