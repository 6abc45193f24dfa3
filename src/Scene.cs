/*
 * Base behaviour for ordinary scenes. Awake registers the instance and its object name with
 * SceneManager, and in MainMenuScene or TournamentScene drops any live game server connection.
 * Subclasses override the empty InitializeEditorMode, InitializeScene and OnLeaveScene hooks. It
 * also shows a capped friend request badge and handles app pause and focus, restarting through
 * LoadingScene when the needed server connection is gone.
 */
using UnityEngine;
using UnityEngine.UI;

public class Scene : MonoBehaviour
{
    public GameObject FriendRequestCountBG;
    public Text FriendRequestCountText;

    /// <summary>
    /// OnLeaveScene also runs from SceneManager.LoadScene, so an override can run twice for a scene
    /// left that way.
    /// </summary>
    void OnDestroy()
    {
        OnLeaveScene();
    }

    void Awake()
    {
        SceneManager.CurrentScene = this;
        // This is the GameObject's name, not the Unity scene name.
        SceneManager.CurrentSceneName = name;

        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "MainMenuScene" || UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "TournamentScene")
        {
            if (ServerManager.Instance.GameServer != null && ServerManager.Instance.GameServer.IsConnected)
            {
                ServerManager.Instance.GameServer.Disconnect();
            }
        }
    }

    public virtual void InitializeEditorMode()
    {

    }

    public virtual void InitializeScene()
    {

    }

    public virtual void OnLeaveScene()
    {

    }

    public void UpdateMessageAndFriendCount()
    {
        if (FriendRequestCountBG != null)
        {
            // Capped at 99 for the badge, so 150 requests show "99"; zero or less hides the badge.
            int friendCount = Mathf.Min(SpecialEventController.Instance.specialEventData.TotalFriendRequest, 99);
            Debug.Log("friendCount : " + friendCount);

            if (friendCount > 0)
            {
                FriendRequestCountBG.SetActive(true);
                FriendRequestCountText.text = friendCount.ToString();
            }
            else
            {
                FriendRequestCountBG.SetActive(false);
            }
        }
    }

    /// <summary>
    /// NewWebViewPopup is hidden on both pause and resume; only pausing closes the Android keyboard
    /// and saves consume data.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        PopupManager.Instance.HidePopups(new string[] { "NewWebViewPopup" });
        if (pauseStatus)
        {
            AndroidKeyboard.Close();
            SA_Singleton<AndroidInAppPurchaseManager>.instance.inventory.saveConsumeData();
        }
    }

    /// <summary>
    /// In RoomScene the game server is checked; elsewhere the master server is checked, but only
    /// while nowLauncher is unset, so once a restart has set it, focus changes here start no other
    /// restart.
    /// </summary>
    void OnApplicationFocus(bool focusStatus)
    {
        if (focusStatus)
        {
            if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "RoomScene")
            {
                if (ServerManager.Instance.GameServer.IsConnected)
                {
                    ServerManager.Instance.KeepGameServerAlive(0);
                }
                else if (!ServerManager.Instance.GameServer.IsConnecting)
                {
                    PopupManager.Instance.HideAllPopups(string.Empty);
                    ServerManager.nowLauncher = true;
                    ServerManager.RemoveGameObject();
                    SceneManager.LoadScene("LoadingScene");
                }
            }
            else
            {
                if (!ServerManager.nowLauncher)
                {
                    if (ServerManager.Instance.MasterServer.IsConnected)
                    {
                        // Keep-alive here is a coroutine started with 10, unlike the game server's
                        // direct call with 0.
                        StartCoroutine(ServerManager.Instance.KeepMasterServerAlive(10));
                    }
                    else if (!ServerManager.Instance.MasterServer.IsConnecting)
                    {
                        PopupManager.Instance.HideAllPopups(string.Empty);
                        ServerManager.nowLauncher = true;
                        ServerManager.RemoveGameObject();
                        SceneManager.LoadScene("LoadingScene");
                    }
                }
            }
        }
    }
}
