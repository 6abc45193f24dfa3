/*
 * Lets the player change their nickname and sends the change to the server. Show subscribes to the
 * server's nickname-edit and error events, and Hide unsubscribes, so the two must stay paired.
 * Input is tracked in chNickName by the field's change and end-edit handlers, and OK_Click checks
 * its length before sending it. On success the profile scene and the cached player data take the
 * new name, and the free rename is marked as used.
 */
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;

public class NicknamePopup : Popup
{
    public InputField NicknameField;
    public Text ErrorText;
    public Text DescriptionText;
    public Text nicknameText;
    public Text OKText;
    public GameObject FreeNicknameButton;
    public GameObject PaidNicknameButton;
    bool nickInputEnd;
    public Text TitleText;

    /// <summary>
    /// The nickname that OK_Click validates and sends. It can differ from the field text while
    /// editing.
    /// </summary>
    string chNickName = string.Empty;

    void SetupString()
    {
        TitleText.text = StringDataManager.GetString("POPUPS", "NICKNAME_TITLE");
        nicknameText.text = StringDataManager.GetString("SCENES", "FRIEND_NICKNAME");
        OKText.text = StringDataManager.GetString("POPUPS", "RESTRICT_OK");
    }

    public void OK_Click()
    {
        SoundManager.instance.PlayButtonSound();
        // Accepted lengths are 6 to 16 characters inclusive; anything else only shows an error and
        // nothing is sent.
        if (chNickName.Length > 16)
        {
            ErrorText.text = StringDataManager.GetString("NOTIFICATION", "NICKNAME_LONG");
        }
        else if (chNickName.Length < 6)
        {
            ErrorText.text = StringDataManager.GetString("NOTIFICATION", "NICKNAME_SHORT");
        }
        else
        {
            // The loading popup stays up until OnProfileNickEdit hides it on success.
            PopupManager.Instance.ShowPopup("LoadingTransactionPopup");
            ServerManager.Instance.ChangeNickname(chNickName);
        }
    }

    public override void Show()
    {
        base.Show();
        SetupString();
        ErrorText.text = string.Empty;
        if (ServerManager.Instance.PlayerData != null)
        {
            NicknameField.text = ServerManager.Instance.PlayerData.Nickname;
            chNickName = NicknameField.text;
        }

        // Exactly one of the free or paid buttons is shown, chosen by FreeNickname.
        FreeNicknameButton.SetActive(ServerManager.Instance.PlayerData.FreeNickname == FreeNickNameType.Free);
        PaidNicknameButton.SetActive(ServerManager.Instance.PlayerData.FreeNickname == FreeNickNameType.NotFree);

        if (ServerManager.Instance.PlayerData.FreeNickname == FreeNickNameType.Free)
        {
            DescriptionText.text = StringDataManager.GetString("NOTIFICATION", "FREE_NICKNAME");
        }
        else
        {
            DescriptionText.text = StringDataManager.GetString("NOTIFICATION", "PAID_NICKNAME");
        }


        // These handlers stay registered until Hide removes them.
        ServerManager.Instance.OnProfileNickEdit += OnProfileNickEdit;
        ServerManager.Instance.OnServerError += OnServerError;
    }

    public void OnEditNickChange(string value)
    {
        // An empty field is ignored while editing continues and the stored name is longer than one
        // character, so chNickName keeps its last value.
        if (NicknameField.text.Length == 0 && chNickName.Length > 1 && !nickInputEnd)
        {
            return;
        }
        nickInputEnd = false;
        chNickName = NicknameField.text;
    }

    public void OnEditNickEnd(string value)
    {
        nickInputEnd = true;
        // When editing ends, the field is reset to the stored name, which brings back text that a
        // transient empty value would have wiped.
        NicknameField.text = chNickName;
    }

    void OnServerError(string JsonData)
    {
        Debug.Log(JsonData);
        ErrorReport report = JsonConvert.DeserializeObject<ErrorReport>(JsonData);
        // ErrorMessage is indexed by the active language's enum value, so its entries must follow
        // that enum's order.
        ErrorText.text = report.ErrorMessage[(int)StringDataManager.ActiveLanguages];
    }

    void OnProfileNickEdit()
    {
        PopupManager.Instance.HidePopups("LoadingTransactionPopup");
        // This relies on the current scene being ProfileScene.
        ProfileScene profileScene = SceneManager.CurrentScene as ProfileScene;
        profileScene.Nickname.text = chNickName;
        ServerManager.Instance.PlayerData.Nickname = chNickName;

        if (ServerManager.Instance.PlayerData.FreeNickname == FreeNickNameType.Free)
        {
            // A free rename puts a loading text in the diamond display instead of a number.
            profileScene.DiamondAmount.diamondValue = StringDataManager.GetString("OTHER", "DIAMOND_LOADING");
            profileScene.DiamondAmount.UpdateValue();
        }
        // The change is always recorded as paid afterwards, so the next rename is not free.
        ServerManager.Instance.PlayerData.FreeNickname = FreeNickNameType.NotFree;
        Hide();
    }

    public override void Hide()
    {
        ServerManager.Instance.OnProfileNickEdit -= OnProfileNickEdit;
        ServerManager.Instance.OnServerError -= OnServerError;
        base.Hide();
    }
}
