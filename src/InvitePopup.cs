/*
 * Lists players who can be invited to the current room, with a lobby tab and a friends tab. Show
 * starts UpdateList, which sends the request for the active tab at once and then every 60 seconds
 * while the popup is active in the hierarchy. Lobby_Click and Friends_Click clear the grid,
 * restyle the tabs and send an InviteGetUsers extension request with the base bet, the tournament
 * flag and FriendRoomOnly. AddNewProfileObject then adds one entry per player to the grid.
 * m_isLobby records which tab the periodic refresh should repeat, and Hide stops the refresh and
 * empties the grid.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using Sfs2X.Entities;

public class InvitePopup : Popup
{

    public Image titleImage;

    public Image LobbyButton;
    public Image FriendsButton;
    public Text LobbyText;
    public Text FriendsText;

    public Transform Grid;

    public GameObject ScrollBar;

    public GameObject Notification;
    public Text NotificationText;
    public Text NoPlayerNotification;
    public GameObject LoadingIcon;

    public GameObject tournamentText;

    bool m_isLobby;

    void SetupString()
    {
        this.LobbyText.text = StringDataManager.GetString("POPUPS", "INVITE_LOBBY");
        this.FriendsText.text = StringDataManager.GetString("POPUPS", "INVITE_FRIENDS");
        this.tournamentText.GetComponent<UnityEngine.UI.Text>().text = StringDataManager.GetString("TOR", "TOR_TOURNAMENT");
    }

    public override void Show()
    {
        base.Show();

        this.SetupString();

        // Every Show opens on the lobby tab, whichever tab was active before.
        m_isLobby = true;

        // The coroutine is started by name so that StopCoroutine("UpdateList") in Hide can stop
        // it, since stopping by name only matches coroutines started by name.
        StartCoroutine("UpdateList");

        // In a tournament both tab buttons are hidden. The refresh still runs on the lobby
        // request, with IsTournament set to true.
        if(GlobalVariables.isTournament)
        {
            LobbyButton.gameObject.SetActive(false);
            FriendsButton.gameObject.SetActive(false);
            tournamentText.SetActive(true);
        }
        else
        {
            tournamentText.SetActive(false);
        }

        if (StringDataManager.ActiveLanguages == Languages.CN)
        {
            this.titleImage.sprite = RoomScene.Instance.inviteTitleResCN;
        }
        else
        {
            this.titleImage.sprite = RoomScene.Instance.inviteTitleRes;
        }
    }

    public void Lobby_Click(bool playSound)
    {
        if (playSound)
        {
            SoundManager.instance.PlayButtonSound();
        }

        ScrollBar.SetActive(false);
        this.NoPlayerNotification.gameObject.SetActive(false);
        // The empty-list text is chosen for this tab, but it stays hidden here.
        this.NoPlayerNotification.text = StringDataManager.GetString("NOTIFICATION", "NO_PLAYER_TO_JOIN");
        LoadingIcon.SetActive(true);

        // This flag decides which tab the next UpdateList pass reloads.
        m_isLobby = true;

        ClearProfileObject();

        LobbyButton.color = new Color(0, 0, 0, 0.5f);
        FriendsButton.color = new Color(0, 0, 0, 0.25f);

        LobbyText.color = Color.yellow;
        FriendsText.color = Color.gray;

        SFSObject param = new SFSObject();
        param.PutLong("BaseBet", RoomScene.Instance.baseBet);
        param.PutBool("IsTournament", GlobalVariables.isTournament);
        // FriendRoomOnly is the only request parameter that differs between the two tabs.
        param.PutBool("FriendRoomOnly", false);
        ServerManager.Instance.MasterServer.Send(new ExtensionRequest("InviteGetUsers", param));
    }

    public void Friends_Click(bool playSound)
    {
        if (playSound)
        {
            SoundManager.instance.PlayButtonSound();
        }

        ScrollBar.SetActive(false);
        this.NoPlayerNotification.gameObject.SetActive(false);
        this.NoPlayerNotification.text = StringDataManager.GetString("NOTIFICATION", "NO_FRIEND_TO_JOIN");
        LoadingIcon.SetActive(true);

        m_isLobby = false;

        ClearProfileObject();

        LobbyButton.color = new Color(0, 0, 0, 0.25f);
        FriendsButton.color = new Color(0, 0, 0, 0.5f);

        LobbyText.color = Color.gray;
        FriendsText.color = Color.yellow;

        SFSObject param = new SFSObject();
        param.PutLong("BaseBet", RoomScene.Instance.baseBet);
        param.PutBool("IsTournament", GlobalVariables.isTournament);
        param.PutBool("FriendRoomOnly", true);
        ServerManager.Instance.MasterServer.Send(new ExtensionRequest("InviteGetUsers", param));
    }

    public void AddNewProfileObject(int playerID, int gender, string nickname, int level, int grade, int division)
    {
        GameObject obj = (GameObject)Instantiate(Resources.Load("Prefabs/ProfileInviteObject"));
        obj.transform.SetParent(Grid);
        obj.transform.localScale = new Vector3(0.8f, 0.8f, 1);

        ProfileInviteObject poj = obj.GetComponent<ProfileInviteObject>();
        poj.Initialize(playerID, gender, nickname, level, grade, division);
        // Players whose IDs are in RestrictedInviteID are still listed, but shown at half opacity
        // and cannot be clicked.
        if (ServerManager.Instance.RestrictedInviteID.Contains(playerID))
        {
            poj.Group.alpha = 0.5f;
            poj.Group.interactable = false;
        }

        // The scroll bar appears once the grid holds more than 6 entries. Each tab load hides it
        // again.
        if (Grid.childCount > 6)
        {
            ScrollBar.SetActive(true);
        }
    }

    public void ClearProfileObject()
    {
        // Children are removed by index from last to first, so indexes still to be visited stay
        // valid.
        for (int i = Grid.childCount - 1; i >= 0; i--)
        {
            Destroy(Grid.GetChild(i).gameObject);
        }
    }

    public override void Hide()
    {
        this.Notification.SetActive(false);
        StopCoroutine("UpdateList");
        this.ClearProfileObject();

        base.Hide();
    }

    public void OnClose()
    {
        this.Hide();
    }

    public void ShowNotification(string text)
    {
        // Any pending hide timer is stopped first, so a new notice always stays for the full
        // second.
        StopCoroutine("HideNotification");

        this.Notification.SetActive(true);
        this.NotificationText.text = text;
        StartCoroutine("HideNotification");
    }

    public IEnumerator HideNotification()
    {
        yield return new WaitForSeconds(1.0f);

        this.Notification.SetActive(false);
    }

    public IEnumerator UpdateList()
    {
        while (true)
        {
            // While the popup is inactive the loop does not send requests, but it keeps running
            // until Hide stops it.
            if (this.gameObject.activeInHierarchy)
            {
                if (m_isLobby)
                {
                    Lobby_Click(false);
                }
                else
                {
                    Friends_Click(false);
                }
            }
            
            yield return new WaitForSeconds(60.0f);
        }
    }
}
