/*
 * Drives the top menu bar: it polls ServerManager every frame for the unread message and friend
 * request counts, shows them as badges, and routes button presses to scene changes or popups. Each
 * count is capped at 99 and cached, so the badge and label are touched only when the value
 * changes. Scene buttons go through ChangeScene, which ignores a request for the scene already
 * loaded.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class TopMenuView : MonoBehaviour
{
    [SerializeField]
    GameObject _messageCountBackground;
    [SerializeField]
    Text _messageCountText;
    [SerializeField]
    GameObject _friendRequestCountBackground;
    [SerializeField]
    Text _friendRequestCountText;
    public GameObject dailySpinBG;
    public Text dailySpinCountText;

    /// <summary>
    /// These start at -1 so the first refresh always differs from any count between 0 and 99 and
    /// sets the badge.
    /// </summary>
    int _storedMessageCount = -1;
    int _storedFriendRequestCount = -1;

    void Start()
    {
        
    }

    void Update()
    {
        UpdateMessageCount();
        UpdateFriendRequestCount();
    }

    void OnEnable()
    {
        // Refreshes right away on enable so the badges are current before the next Update.
        UpdateMessageCount();
        UpdateFriendRequestCount();
    }

    void UpdateMessageCount()
    {
        // Null Control
        if(_messageCountBackground == null || _messageCountText == null)
        {
            return;
        }

        // Capped at 99, so 150 unread messages show as 99.
        int messageCount = Mathf.Min(ServerManager.Instance.UnreadMessage, 99);

        // Same Control
        if(_storedMessageCount == messageCount)
        {
            return;
        }

        _storedMessageCount     = messageCount;
        _messageCountBackground.SetActive(_storedMessageCount > 0);
        // The label is written only while the badge is active in the hierarchy, so a zero count
        // hides the badge and leaves its old text.
        if(_messageCountBackground.activeInHierarchy)
        {
            _messageCountText.text = _storedMessageCount.ToString();
        }
    }

    void UpdateFriendRequestCount()
    {
        // Null Control
        if(_friendRequestCountBackground == null || _friendRequestCountText == null)
        {
            return;
        }

        // Uses the same cap and cache as the message badge, with its own stored field.
        int friendRequestCount = Mathf.Min(ServerManager.Instance.FriendRequest, 99);

        // Same Control
        if(_storedFriendRequestCount == friendRequestCount)
        {
            return;
        }

        _storedFriendRequestCount = friendRequestCount;
        _friendRequestCountBackground.SetActive(_storedFriendRequestCount > 0);
        if(_friendRequestCountBackground.activeInHierarchy)
        {
            _friendRequestCountText.text = _storedFriendRequestCount.ToString();
        }
    }

#region Button Actions

    /// <summary>
    /// Opens the main menu.
    /// </summary>
    public void OnOpenMainMenu()
    {
        ChangeScene("MainMenuScene");
    }

    /// <summary>
    /// Opens the message popup.
    /// </summary>
    public void OnOpenMessages()
    {
        SoundManager.instance.PlayButtonSound();
        PopupManager.Instance.ShowPopup("MessagePopup");
    }

    /// <summary>
    /// Opens the friends scene.
    /// </summary>
    public void OnOpenFriends()
    {
        // Set before the scene load is requested, and set even when ChangeScene declines because
        // FriendsScene is already open.
        GlobalVariables.selectedFriendsTab = FriendsTab.MyFriends;
        ChangeScene("FriendsScene");
    }

    /// <summary>
    /// Opens the store scene.
    /// </summary>
    public void OnOpenStore()
    {
        ChangeScene("StoreScene");
    }

    /// <summary>
    /// Opens the settings popup.
    /// </summary>
    public void OnOpenSettings()
    {
        SoundManager.instance.PlayButtonSound();
        PopupManager.Instance.ShowPopup("SettingsPopup");
    }

    /// <summary>
    /// Confirms the exit process.
    /// </summary>
    public void OnExit()
    {
        SoundManager.instance.PlayButtonSound();
        PopupManager.Instance.ShowPopup("ExitPopup");
    }

    public void OnChangeDailySpinCount(int count)
    {
        // Zero or negative counts hide the daily spin badge.
        if (count > 0)
        {
            dailySpinBG.SetActive(true);
            dailySpinCountText.text = count.ToString();
        }
        else
        {
            dailySpinBG.SetActive(false);
        }
    }



    #endregion

    #region Private Methods
    /// <summary>
    /// Changes the scene.
    /// </summary>
    /// <param name="sceneName">Scene name.</param>
    bool ChangeScene(string sceneName)
    {
        // Don't transition to the same scene.
        if (SceneManager.CurrentSceneName == sceneName)
        {
            // Requesting the current scene returns false with no button sound and no reload.
            return false;
        }
        SoundManager.instance.PlayButtonSound();
        SceneManager.LoadScene(sceneName);
        return true;
    }
    #endregion
}
