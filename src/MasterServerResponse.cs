/*
 * Routes replies from the master server to the game's managers, popups and scenes.
 * OnMasterServerResponse reads the command name and its parameter object from the event, and a
 * switch case per command unpacks the values. A case then either updates ServerManager,
 * GlobalVariables or another singleton, opens a popup, forwards data to the active scene, or
 * passes a JSON string to a ServerManager callback. Several cases store a room key and a game
 * server address on ServerManager before calling StartGameServer. The component is a lazily
 * created singleton.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Facebook.MiniJSON;

public class MasterServerResponse : MonoBehaviour
{
    /// <summary>
    /// Backing field for the singleton, null until Instance is first read.
    /// </summary>
    private static MasterServerResponse instance;
    public static MasterServerResponse Instance
    {
        get
        {
            // On first access a new GameObject is created to host the component, so the singleton
            // exists even when none was placed in a scene. Later reads return that same component.
            if (instance == null)
            {
                GameObject temp = new GameObject("MasterServerResponse");
                instance = temp.AddComponent<MasterServerResponse>();
            }

            return instance;
        }
    }

    /// <summary>
    /// Expects cmd to name the command and params to be an SFSObject holding that command's fields.
    /// An unrecognised command reaches default and does nothing. Both break and return end the
    /// method, since nothing follows the switch.
    /// </summary>
    public void OnMasterServerResponse(BaseEvent evt)
    {
        var _cmd = (string)evt.Params["cmd"];
        var _params = (SFSObject)evt.Params["params"];

        switch (_cmd)
        {
            // Both friend-list changes are handled the same way, by handing the params to
            // GameServerResponse.UpdateFriendList.
            case "AddFriendRequest":
            case "DeleteFriend":
                Debug.Log("DELETE_FRIEND");
                GameServerResponse.UpdateFriendList(_params);
                break;

            case "ResultFriendRequest":
                GameServerResponse.DeleteFriendRequest(_params);
                break;

            case "AcceptAllFriendRequest":
                Debug.Log("ACCEPT_ALL_FRIEND_REQUEST");
                GameServerResponse.DeleteFriendRequest(_params);
                // The pending request count is zeroed before UpdateMessageAndFriendCount runs, so
                // a refresh that reads it sees zero.
                SpecialEventController.Instance.specialEventData.TotalFriendRequest = 0;
                SceneManager.CurrentScene.UpdateMessageAndFriendCount();
                break;

            // KeepAlive replies are consumed with no action.
            case "KeepAlive":
                break;

            
            case "RoomToEnter":
                // Answer to a room entry request. A reply without ErrorCode carries the room to
                // join. ErrorCode E701 also carries a room key, address and tournament flag and is
                // followed into that room the same way. Any other code only shows its message.
                if (_params.ContainsKey("ErrorCode"))
                {
                    var errorCode = _params.GetUtfString("ErrorCode");
                    Debug.Log(errorCode);
                    if(errorCode == "E701")
                    {
                        var roomKey = _params.GetInt("RoomKey");
                        ServerManager.Instance.CurrentRoomKey = roomKey;

                        var gameServerIP = _params.GetUtfString("GameServerAddress");
                        ServerManager.Instance.gameServerIP = gameServerIP;
                        GlobalVariables.isTournament = _params.GetBool("IsTournament");

                        List<string> ErrorMessage = new List<string>();
                        ErrorMessage.AddRange(_params.GetUtfStringArray("ErrorMessage"));
                        PopupManager.Instance.ShowLoadingPopup(StringDataManager.GetString("OTHER", "ENTERING"));
                        ServerManager.Instance.StartGameServer();
                    }
                    else
                    {
                        List<string> ErrorMessage = new List<string>();
                        ErrorMessage.AddRange(_params.GetUtfStringArray("ErrorMessage"));
                        // ErrorMessage holds one string per language, indexed by the numeric value
                        // of StringDataManager.ActiveLanguages. The array needs an entry at that
                        // index or the list lookup throws.
                        string text = ErrorMessage[(int)StringDataManager.ActiveLanguages];
                        PopupManager.Instance.ShowNotificationPopup(text);
                    }
                }
                else
                {
                    // The loading popup appears first. Room key, address and tournament flag are
                    // then stored on ServerManager and GlobalVariables before StartGameServer is
                    // called.
                    PopupManager.Instance.ShowLoadingPopup(StringDataManager.GetString("OTHER", "ENTERING"));

                    // RoomNotLikeRequest is set only on this success path; the E701 path leaves
                    // its previous value in place.
                    GlobalVariables.RoomNotLikeRequest = _params.GetBool("RoomNotLikeRequest");

                    var roomKey = _params.GetInt("RoomKey");
                    ServerManager.Instance.CurrentRoomKey = roomKey;

                    var gameServerIP = _params.GetUtfString("GameServerAddress");
                    ServerManager.Instance.gameServerIP = gameServerIP;
                    GlobalVariables.isTournament = _params.GetBool("IsTournament");

                    ServerManager.Instance.StartGameServer();
                }
                break;

            case "GetAllRoomParams":
                // The three room tiers arrive as SFS arrays. Each is turned into JSON and
                // deserialized by Newtonsoft into a RoomParamInfo array, and RoomTypeManager then
                // receives all three together with the recommended room value.
                var beginnerParams = _params.GetSFSArray("BeginnerRoom");
                var expertParams = _params.GetSFSArray("ExpertRoom");
                var masterParams = _params.GetSFSArray("MasterRoom");
                var recommendedRoom = _params.GetInt("RecomandedRoom");
                Debug.Log(_params.ToJson());
                var beginnerHolder = JsonConvert.DeserializeObject<RoomParamInfo[]>(beginnerParams.ToJson());
                var expertHolder = JsonConvert.DeserializeObject<RoomParamInfo[]>(expertParams.ToJson());
                var masterHolder = JsonConvert.DeserializeObject<RoomParamInfo[]>(masterParams.ToJson());

                RoomTypeManager.Instance.OnGetAllRoomParams(beginnerHolder, expertHolder, masterHolder, recommendedRoom);

                var createRoomPopup = PopupManager.Instance.GetPopup("CreateRoomPopup") as CreateRoomPopup;
                // The scene is refreshed only while CreateRoomPopup is not on screen, but the
                // popup itself is notified in every case. MainMenuScene is checked before
                // FindRoomScene, and any other scene gets no scene-level refresh.
                if (!PopupManager.Instance.IsShowPopups("CreateRoomPopup"))
                {
                    if (SceneManager.CurrentScene is MainMenuScene)
                    {
                        var scene = SceneManager.CurrentScene as MainMenuScene;
                        scene.OnGetAllRoomParams();
                    }
                    else if (SceneManager.CurrentScene is FindRoomScene)
                    {
                        var scene = SceneManager.CurrentScene as FindRoomScene;
                        scene.controllPanelView.controllBar.OnGetAllRoomParams();
                    }
                }

                createRoomPopup.OnGetAllRoomParams();
                break;
            case "FindRoom":
                Debug.Log(_params.ToJson());
                // Room search reply, handled only while FindRoomScene is the current scene;
                // otherwise the reply is dropped.
                var FR = SceneManager.CurrentScene as FindRoomScene;
                if (FR == null) break;

                // The whole params object is deserialized into FindRoom. A reply without an
                // ErrorCode key leaves that field null, which selects the success branch below.
                var FRHolder = JsonConvert.DeserializeObject<FindRoom>(_params.ToJson());

                FR.OffLoadingCircle();
                if (FRHolder.ErrorCode != null)
                {
                    Debug.Log(FRHolder.ErrorCode);
                    if(FRHolder.ErrorCode == "E701")
                    {
                        // For E701 the reply also names a room. Its key and address are stored
                        // now, but StartGameServer runs only when the player presses the
                        // notification's button. Only the first ErrorMessage entry is shown on
                        // this path.
                        var roomKey = _params.GetInt("RoomKey");
                        ServerManager.Instance.CurrentRoomKey = roomKey;

                        var gameServerIP = _params.GetUtfString("GameServerAddress");
                        ServerManager.Instance.gameServerIP = gameServerIP;

                        NotificationPopup missionNoti = PopupManager.Instance.ShowNotificationPopup(_params.GetUtfStringArray("ErrorMessage")[0]) as NotificationPopup;
                        missionNoti.SetButton(() =>
                        {
                            Debug.Log("joinRoom");
                            ServerManager.Instance.StartGameServer();
                        });
                    }
                    else
                    {
                        PopupManager.Instance.ShowNotificationPopup(_params.GetUtfStringArray("ErrorMessage")[0]);
                    }
                }
                else
                {
                    // Each TableInfo is copied into a FindRoomTableData through AssignTableValue,
                    // keeping server order, and the whole list goes to CreateTables at once.
                    // RoomList must be present on this path, since its Count is read directly.
                    List<FindRoomTableData> roomList = new List<FindRoomTableData>();

                    for (int i = 0; i < FRHolder.RoomList.Count; ++i)
                    {
                        FindRoomTableData temp = new FindRoomTableData();
                        temp.AssignTableValue(FRHolder.RoomList[i]);
                        roomList.Add(temp);
                    }

                    FR.CreateTables(roomList);
                    FR.OffLoadingCircle();
                }
                break;

            case "RoomInfoChanged":
                // Live update for one listed room, applied only in FindRoomScene. IsRoomDeleted
                // selects removal by RoomKey; otherwise the nested RoomInfo object is passed
                // unparsed to UpdateRoom.
                var key = _params.GetInt("RoomKey");
                var FRD = SceneManager.CurrentScene as FindRoomScene;
                if (FRD == null) break;
                if (_params.GetBool("IsRoomDeleted"))
                {
                    FRD.DeleteRoom(key);
                }
                else
                {
                    var ro = _params.GetSFSObject("RoomInfo");
                    FRD.UpdateRoom(key, ro);

                }
                break;

            case "RoomAvailableChanged":
                // Consumed with no action.
                break;



            //User Detail Responses
            case "CheckIsInGameRoom":
                // A reply has arrived, so the coroutine named WaitForServerResponse is stopped.
                // Unity's string overload of StopCoroutine only stops coroutines that were started
                // with that same name.
                ServerManager.Instance.StopCoroutine("WaitForServerResponse");
                if (_params.ContainsKey("ErrorCode"))
                {
                    Debug.Log("CHECK_IS_IN_GAME_ROOM");
                    PopupManager.Instance.HidePopups("LoadingPopup");
                    PopupManager.Instance.ShowNotificationPopup(_params.GetUtfStringArray("ErrorMessage")[0]);
                }
                else
                {
                    var roomKey = _params.GetInt("RoomKey");
                    // Any RoomKey other than -1 sends the player back into that room on the named
                    // game server.
                    if(roomKey != -1)
                    {
                        // Exact type comparison: only a scene whose type is MainMenuScene itself,
                        // not a subclass, takes this branch.
                        if(SceneManager.CurrentScene.GetType() == typeof(MainMenuScene))
                        {
                            if(ServerManager.Instance.GameServer != null)
                            {
                                // An existing game server connection that is open or still
                                // connecting is left alone, and nothing else happens on this
                                // reply.
                                if (!ServerManager.Instance.GameServer.IsConnected && !ServerManager.Instance.GameServer.IsConnecting)
                                {
                                    PopupManager.Instance.ShowLoadingPopup(StringDataManager.GetString("OTHER", "ENTERING"));
                                    ServerManager.Instance.CurrentRoomKey = roomKey;

                                    var gameServerIP = _params.GetUtfString("GameServerAddress");
                                    GlobalVariables.isTournament = _params.GetBool("IsTournament");
                                    ServerManager.Instance.gameServerIP = gameServerIP;

                                    ServerManager.Instance.StartGameServer();
                                }
                            }
                            else
                            {
                                PopupManager.Instance.ShowLoadingPopup(StringDataManager.GetString("OTHER", "ENTERING"));
                                ServerManager.Instance.CurrentRoomKey = roomKey;

                                var gameServerIP = _params.GetUtfString("GameServerAddress");
                                ServerManager.Instance.gameServerIP = gameServerIP;

                                // Like the branch above, this path sets
                                // GlobalVariables.isTournament from the reply.
                                GlobalVariables.isTournament = _params.GetBool("IsTournament");
                                ServerManager.Instance.StartGameServer();
                            }
                        }
                        else
                        {
                            // Outside the main menu, the room is rejoined straight away without
                            // showing the loading popup.
                            ServerManager.Instance.CurrentRoomKey = roomKey;

                            var gameServerIP = _params.GetUtfString("GameServerAddress");
                            ServerManager.Instance.gameServerIP = gameServerIP;
                            GlobalVariables.isTournament = _params.GetBool("IsTournament");

                            ServerManager.Instance.StartGameServer();
                        }
                    }
                    else if(SceneManager.CurrentScene != null)
                    {
                        if(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "RoomScene")
                        {
                            SceneManager.LoadScene("MainMenuScene");
                        }
                        else
                        {
                            PopupManager.Instance.HidePopups("LoadingPopup");
                        }
                    }
                }
                break;
            case "InviteGetUsers":
                // Invite candidate list. UserList holds user ids, and each id, written as a
                // string, is also the key of that user's nested profile object in params.
                if (_params.ContainsKey("ErrorCode"))
                {
                    var errorCode = _params.GetUtfString("ErrorCode");
                    Debug.Log(_params.GetUtfStringArray("ErrorMessage")[0]);

                    PopupManager.Instance.ShowNotificationPopup(_params.GetUtfStringArray("ErrorMessage")[0]);
                }
                else
                {
                    int[] userList = _params.GetIntArray("UserList");

                    InvitePopup ip = PopupManager.Instance.GetPopup("InvitePopup", false) as InvitePopup;
                    // The no-player notice is shown exactly when the list is empty. The loading
                    // icon is hidden only after every profile has been added.
                    if (userList.Length > 0)
                        ip.NoPlayerNotification.gameObject.SetActive(false);
                    else
                        ip.NoPlayerNotification.gameObject.SetActive(true);

                    for(int i=0; i<userList.Length; i++)
                    {
                        ISFSObject userInfo = _params.GetSFSObject(userList[i].ToString());
                        var userID = userInfo.GetInt("user_id");
                        var gender = userInfo.GetInt("Gender");
                        var lvl = userInfo.GetInt("Lvl");
                        var nick = userInfo.GetUtfString("nick");
                        int leagueGrade = userInfo.GetInt("LeagueGrade");
                        int leagueDiv = userInfo.GetInt("LeagueDivision");
                        ip.AddNewProfileObject(userID, gender, nick, lvl, leagueGrade, leagueDiv);
                    }
                    ip.LoadingIcon.SetActive(false);
                }
                break;
            case "InviteToGame":
                Debug.Log("INVITE_TO_GAME");
                Debug.Log(_params.ToJson());
                // Invitations are dropped while either web view popup is open, or when the
                // BlockInvite preference holds anything but 1. An unset preference reads as 1, so
                // invites pass by default.
                if (PopupManager.Instance.IsShowPopups("WebViewPopup") || PopupManager.Instance.IsShowPopups("NewWebViewPopup"))
                    return;
                if (PlayerPrefs.GetInt("BlockInvite", 1) != 1)
                    return;
                if (_params.ContainsKey("ErrorCode"))
                {
                    var errorCode = _params.GetUtfString("ErrorCode");
                    PopupManager.Instance.ShowNotificationPopup(_params.GetUtfStringArray("ErrorMessage")[0]);
                }
                else
                {
                    // No invitation popup appears while a room scene instance exists or while
                    // ReceiveInvitePopup is already active. A later invite is dropped rather than
                    // shown over the current one.
                    if (RoomScene.Instance != null)
                        return;
                    var rip = PopupManager.Instance.GetPopup("ReceiveInvitePopup", false) as ReceiveInvitePopup;
                    bool isOpen = true;
                    if (rip != null && rip.gameObject.activeSelf)
                        isOpen = false;
                    if (isOpen)
                    {
                        InviteToGameData data = new InviteToGameData();

                        data.userID = _params.GetInt("user_id");
                        data.level = _params.GetInt("Lvl");
                        data.gender = _params.GetInt("Gender");
                        data.roomKey = _params.GetInt("RoomKey");
                        data.nickname = _params.GetUtfString("nick");
                        data.host = _params.GetUtfString("GameServerAddress");
                        data.baseBet = _params.GetLong("BaseBet");
                        data.hasMission = _params.GetBool("HasMission");
                        data.isFast = _params.GetBool("FastRoom");
                        data.hiddenRoom = _params.GetBool("IsVip");
                        data.isFriend = _params.GetBool("IsFriend");

                        // The inviting room's key and address are written to ServerManager as soon
                        // as the invite is read, before the player accepts. This also happens in
                        // TutorialScene, where no popup is shown.
                        ServerManager.Instance.CurrentRoomKey = data.roomKey;
                        ServerManager.Instance.gameServerIP = data.host;

                        data.isTournament = _params.GetBool("IsTournament");
                        data.LeagueGrade = _params.GetInt("LeagueGrade");
                        data.LeagueDivision = _params.GetInt("LeagueDivision");
                        
                        //Show popup invitation to game
                        if (data.isTournament)
                        {
                            // Tournament invites use their own popup; both kinds are suppressed in
                            // TutorialScene.
                            if (SceneManager.CurrentSceneName != "TutorialScene")
                            {
                                PopupManager.Instance.ShowReceiveInviteTournamentPopup(data);
                            }
                        }
                        else
                        {
                            if (SceneManager.CurrentSceneName != "TutorialScene")
                            {
                                PopupManager.Instance.ShowReceiveInvitePopup(data);
                            }
                        }
                    }
                }
                break;

            case "ListMyFriends":
                // Friend entries sit under the keys 0 to Size()-1; for example, five entries are
                // read from keys 0 through 4. Size counts every key, so params must hold nothing
                // else. Entries are split by IsOnline and combined with AddMany before
                // serializing.
                List<FriendStatusData> onlineFriend = new List<FriendStatusData>();
                List<FriendStatusData> offlineFriend = new List<FriendStatusData>();
                for(int i=0; i<_params.Size(); i++)
                {
                    ISFSObject temp = _params.GetSFSObject(i.ToString());
                    FriendStatusData tempModel = new FriendStatusData();
                    tempModel.PlayerID = temp.GetInt("user_id");
                    tempModel.nickname = temp.GetUtfString("nick");
                    tempModel.isOnline = temp.GetBool("IsOnline");
                    tempModel.isInGame = temp.GetBool("IsPlayingGame");

                    if (tempModel.isOnline) onlineFriend.Add(tempModel);
                    else offlineFriend.Add(tempModel);
                }
                onlineFriend.AddMany(offlineFriend);

                string list = JsonConvert.SerializeObject(onlineFriend);
                // The JSON list reaches listeners only if a handler is subscribed to
                // OnGetFriendList; otherwise it is discarded.
                if (ServerManager.Instance.OnGetFriendList != null)
                {
                    ServerManager.Instance.OnGetFriendList(list);
                }
                    
                break;

            case "GetFriendRequest":
                // Same gating as invitations, using the BlockRequest preference instead. The
                // request popup is also skipped in TutorialScene.
                if (PopupManager.Instance.IsShowPopups("WebViewPopup") || PopupManager.Instance.IsShowPopups("NewWebViewPopup"))
                    return;
                if (PlayerPrefs.GetInt("BlockRequest", 1) != 1)
                    return;
                if (SceneManager.CurrentSceneName != "TutorialScene")
                    PopupManager.Instance.ShowFriendRequestPopup(_params.GetInt("user_id"), true);
                break;

            case "SearchUser":
                // Builds the search result from the id and presence flags only, leaving nickname
                // unset. The JSON goes to OnGetSearchFriendResult when a handler is subscribed.
                var model = new FriendStatusData();
                model.PlayerID = _params.GetInt("user_id");
                model.isOnline = _params.GetBool("IsOnline");
                model.isInGame = _params.GetBool("IsPlayingGame");

                var result = JsonConvert.SerializeObject(model);
                if(ServerManager.Instance.OnGetSearchFriendResult != null)
                {
                    ServerManager.Instance.OnGetSearchFriendResult(result);
                }
                break;

            case "ApprovedFriendRequest":
                if (PopupManager.Instance.IsShowPopups("WebViewPopup") || PopupManager.Instance.IsShowPopups("NewWebViewPopup"))
                    return;
                Debug.Log(_params.ToJson());
                // The Gender integer is cast straight to GenderType by its numeric value.
                PopupManager.Instance.ShowRequestAcceptedPopup(_params.GetInt("user_id"), _params.GetUtfString("nick"), (GenderType)_params.GetInt("Gender"), _params.GetInt("LeagueGrade"), _params.GetInt("LeagueDivision"));
                break;

            case "getHotTime":
                // Hot time values are copied field by field into HotTimeEventData and raised
                // through OnHotTimeEventData only if it has a subscriber.
                var hotTime = new HotTimeEventData();
                hotTime.isHotTime = _params.GetBool("isHotTime");
                hotTime.rewardTime = _params.GetInt("HotTimeRewardTimes");
                hotTime.taxReduce = _params.GetInt("HotTimeTaxReduce");
                hotTime.current = _params.GetInt("HotTimeCurrent");
                hotTime.timeLeft = _params.GetLong("HotTimeTimeleft");
                if (ServerManager.Instance.OnHotTimeEventData != null)
                    ServerManager.Instance.OnHotTimeEventData(hotTime);
                break;

            case "ServerAnnouncement":
                PopupManager.Instance.ShowServerAnnouncementPopup(_params.GetUtfString("msg"));
                break;

            case "StopReconnect":
                // Only sets ServerManager's _stopReconnect flag; no data from the reply is read.
                ServerManager.Instance._stopReconnect = true;
                break;

            case "ClientCSHistory":
                // Customer service replies are forwarded as JSON strings: the msgs array for
                // history, the nested msg object for a chat line, and the whole params object for
                // read checks and service status.
                ServerManager.Instance.OnGetCSHistory(_params.GetSFSArray("msgs").ToJson());
                break;

            case "ClientCSChat":
                Debug.Log("chat : "+_params.ToJson());
                ServerManager.Instance.OnGetCSChat(_params.GetSFSObject("msg").ToJson());
                break;

            case "ClientCSReadCheck":
                Debug.Log("read_check : " + _params.ToJson());
                ServerManager.Instance.OnGetCSReadCheck(_params.ToJson());
                break;

            //Customer Service
            case "ClientCSServiceStatus":
                Debug.Log("client_status : " + _params.ToJson());
                ServerManager.Instance.OnGetCSStatus(_params.ToJson());
                break;
            default:
                break;
        }
    }
}
