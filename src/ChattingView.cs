/*
 * Runs the VIP customer-support chat panel. Opening it loads the newest history page, and that
 * reply calls Status, whose reply adds the service message, sends a read check and installs the
 * live chat handler. Each server reply comes through a ServerManager callback: the request method
 * subscribes the handler, and the handler unsubscribes itself, so each handler is used for one
 * reply. MakeBubble builds user or agent bubbles under scrollItemRoot, appending new messages and
 * inserting older pages at the top. It adds a date line wherever the calendar day changes, using
 * _oldestDate and _latestDate to know the day at each end. When the content is pulled below its
 * start position, _needRefresh is set, and the next OnDragEnd fetches an older page keyed by
 * _lastMsgId.
 */
using UnityEngine;
using System.Collections;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using Newtonsoft.Json;
using System.Collections.Generic;
using System;
using UnityEngine.UI;

public class ChattingView : MonoBehaviour {

    public Animation    chatAni;
    public GameObject    blackBG;

    public Transform    scrollItemRoot;
    public GameObject   _content;

    public InputField   inputField;
    public GameObject userTalkBubbleRes;
    public GameObject agentTalkBubbleRes;
    public GameObject   newBadge;
    public GameObject notSupportedObject;

    public Button btnAndroid;

    [HideInInspector]
    public bool     isShow = false;

    [HideInInspector]
    private bool     _isSending = false;

    [HideInInspector]
    private bool     _isKeyboard = false;
    public Text textInput;
    public Text placeholder;

    [HideInInspector]
    public long _lastMsgId = 0;

    [HideInInspector]
    public bool _isLoadingHistory = false;

    [HideInInspector]
    public bool _needRefresh = false;

    public GameObject _timeLineRes;
    public GameObject _notice;

    [HideInInspector]
    public bool _isSupport = false;

    [HideInInspector]
    public bool _isStatusOn = false;

    public Text sendText;
    public Text notice;

    /// <summary>
    /// Days of the topmost and bottommost bubbles. They are compared by calendar day to decide
    /// where date lines go.
    /// </summary>
    DateTime _oldestDate;
    DateTime _latestDate;

    /// <summary>
    /// Reads chat support from the vipGradeInfo entry whose grade matches the user's grade. If no
    /// entry matches, _isSupport keeps its previous value. It then fills the localized labels and
    /// toggles the new-message badge and the not-supported overlay.
    /// </summary>
    public void Setup( GetVipLoungeData data )
    {
        for (int i=0; i<data.vipGradeInfo.Length; i++)
        {
            if (data.user.vip.grade == data.vipGradeInfo[i].grade)
            {
                _isSupport = (data.vipGradeInfo[i].vipCS == 1) ? true : false;
                break;
            }
        }

        sendText.text = StringDataManager.GetString("VIP", "VIP_CS_SEND");
        notice.text = StringDataManager.GetString("VIP", "VIP_CS_NOTICE");
        placeholder.text = StringDataManager.GetString("VIP", "VIP_CS_ENTERTEXT");

        if (data.user.hasCSNewMessage == 1)
        {
            newBadge.SetActive(true);
        }
        else
        {
            newBadge.SetActive(false);
        }

        if (_isSupport)
        {
            notSupportedObject.SetActive(false);
        }
        else
        {
            notSupportedObject.SetActive(true);
        }
    }

    /// <summary>
    /// Toggles the panel. With support, opening resets the date markers and requests the newest
    /// page. Closing unsubscribes every server callback and destroys the children of _content.
    /// </summary>
    public void OnCSClick()
    {
        SoundManager.instance.PlayButtonSound();

        if (!isShow)
        {
            chatAni.Play("ShowChattingView");
            isShow = true;
            blackBG.SetActive(true);
            newBadge.SetActive(false);

            if (_isSupport)
            {
                // 31 Dec 1900 marks "no bubble shown yet". MakeBubble checks for this exact value,
                // so the first bubble shown never gets a date line.
                _oldestDate = new DateTime(1900, 12, 31);
                _latestDate = new DateTime(1900, 12, 31);

                _needRefresh = false;
                _notice.SetActive(false);
                // An id of 0 selects OnGetCSHistory, which appends the page in order and then
                // chains Status.
                History(0);
            }
        }
        else
        {
            chatAni.Play("HideChattingView");
            isShow = false;
            blackBG.SetActive(false);

            if (_isSupport)
            {
                RemoveCallbacks();
                RemoveObjects();
            }
        }
    }

    public void OnSendClick()
    {
        SoundManager.instance.PlayButtonSound();

        Debug.Log("OnSendClick : " + inputField.text);

        // Ignores taps while an earlier send still waits for its scroll coroutine to finish.
        if (_isSending)
        {
            return;
        }

        _isSending = true;
        _isKeyboard = false;

        string send_str = string.Empty;

        AndroidKeyboard.Close();

        // The message is taken from textInput, which Update fills from the Android keyboard, not
        // from inputField. An empty field still sends an empty msg.
        if (!textInput.text.Equals(string.Empty))
        {
            send_str = textInput.text;
            textInput.text = string.Empty;
        }

        SFSObject obj = new SFSObject();
        obj.PutUtfString("msg", send_str);
        Debug.Log("param : " + obj.ToJson());
        // No bubble is drawn here. OnGetCSChat draws incoming chat messages, including ones whose
        // sender is this player.
        ServerManager.Instance.MasterServer.Send(new ExtensionRequest("ClientCSChat", obj));

        if (_isStatusOn)
        {
            _notice.SetActive(true);
        }
    }

    /// <summary>
    /// Adds one bubble for a non-empty message. With setAsFirst it is inserted at the top for older
    /// history; otherwise it is appended at the bottom. If the message falls on a different
    /// calendar day from the bubble at that end, a date line is created first. Example: appending a
    /// message from the day after the bottom bubble adds a date line naming the new message's day,
    /// directly above the new bubble.
    /// </summary>
    public void MakeBubble( bool isUser, string str, string time = "", bool setAsFirst = false )
    {
        if (str != null && str.Length > 0)
        {
            // DateTime.Parse throws on an empty or unparsable time, including the default empty
            // string, so callers pass created_at.
            DateTime dt = DateTime.Parse(time);
            GameObject timeLine = null;
            Transform trTimeLine = null;
            bool isNewTimeLine = false;

            if (setAsFirst)
            {
                // Compares with the edge the bubble joins: the oldest day for inserts, the latest
                // day for appends. The marker value skips the check for the first bubble on that
                // side.
                if (_oldestDate != new DateTime(1900, 12, 31))
                {
                    isNewTimeLine = !IsSameDate(_oldestDate, dt);
                }
            }
            else
            {
                if (_latestDate != new DateTime(1900, 12, 31))
                {
                    isNewTimeLine = !IsSameDate(_latestDate, dt);
                }
            }

            if (isNewTimeLine)
            {
                timeLine = Instantiate(_timeLineRes) as GameObject;
                trTimeLine = timeLine.GetComponent<Transform>();
                trTimeLine.SetParent(scrollItemRoot);
                trTimeLine.localPosition = Vector3.zero;
                trTimeLine.localScale = Vector3.one;

                timeLine.SetActive(true);

                // For an inserted older message the line names the previous _oldestDate, which is
                // the day of the bubbles below it. For an appended message it names the new
                // message's own day.
                timeLine.GetComponent<Text>().text = setAsFirst ? _oldestDate.ToString("d.M.yyyy") : GetTimeLineString(time);
            }

            // Edge dates are updated only after the date-line check. The first appended bubble
            // also sets _oldestDate, so a later older page compares against it.
            if (setAsFirst)
            {
                _oldestDate = dt;
            }
            else
            {
                _latestDate = dt;
                if (_oldestDate == new DateTime(1900, 12, 31))
                {
                    _oldestDate = dt;
                }
            }

            GameObject obj;
            if ( isUser )
            {
                obj = Instantiate(userTalkBubbleRes) as GameObject;
            }
            else
            {
                obj = Instantiate(agentTalkBubbleRes) as GameObject;
            }
            Transform tr = obj.GetComponent<Transform>();
            tr.SetParent(scrollItemRoot);
            tr.localPosition = Vector3.zero;
            tr.localScale = Vector3.one;

            // The bubble prefab is expected to carry ChatTalkBubble, which receives the text and
            // the time of day from GetTimeString.
            ChatTalkBubble bbl = obj.GetComponent<ChatTalkBubble>();

            obj.SetActive(true);

            bbl.SetText(str);
            bbl.SetTime(GetTimeString(time));

            // The date line is moved first and the bubble after it, so the date line ends up
            // below the bubble and above the newer day it names.
            if (setAsFirst)
            {
                if (trTimeLine != null)
                {
                    trTimeLine.SetAsFirstSibling();
                }

                tr.SetAsFirstSibling();
            }
        }
    }

    /// <summary>
    /// Reopens the native keyboard, sets its maximum length to "72" and clears textInput. Update
    /// then starts copying the keyboard text each frame.
    /// </summary>
    public void OnOpenAndroidKeyboard()
    {
        Debug.Log("OnOpenAndroidKeyboard");

        AndroidKeyboard.Close();
        AndroidKeyboard.Open();
        AndroidKeyboard.SetMaxLength("72");

        _isKeyboard = true;
        textInput.text = string.Empty;
    }

    /// <summary>
    /// Runs each time the object is enabled. It resets the send and keyboard flags and clears both
    /// text fields. inputField is disabled and btnAndroid enabled, so text entry goes through the
    /// Android keyboard.
    /// </summary>
    private void OnEnable()
    {
        _isSending = false;
        _isKeyboard = false;

        btnAndroid.enabled = true;
        inputField.enabled = false;

        inputField.text = string.Empty;
        textInput.text = string.Empty;
    }

    /// <summary>
    /// Drops every server callback so no reply reaches this object while it is inactive, and closes
    /// the native keyboard.
    /// </summary>
    private void OnDisable()
    {
        RemoveCallbacks();

        AndroidKeyboard.Close();
        _isKeyboard = false;
    }

    /// <summary>
    /// Waits two frames so layout can resize scrollItemRoot. Then, if its height exceeds 498, it
    /// sets local y to the height minus 498 and z to 1. Example: a height of 800 gives y 302; a
    /// height of 498 or less leaves the position unchanged. Finally it clears _isSending.
    /// </summary>
    private IEnumerator ScrollToBottom()
    {
        yield return new WaitForEndOfFrame();

        yield return new WaitForEndOfFrame();

        float height = scrollItemRoot.gameObject.GetComponent<RectTransform>().sizeDelta.y;

        if (height > 498)
        {
            scrollItemRoot.gameObject.GetComponent<RectTransform>().localPosition = new Vector3(scrollItemRoot.gameObject.GetComponent<RectTransform>().localPosition.x, height - 498, 1);
        }

        _isSending = false;
    }

    /// <summary>
    /// Records the content height, then waits two frames so the inserted older bubbles can enlarge
    /// it. It then raises y by the height gained, so the bubbles already on screen keep their
    /// place. Example: growing from 1000 to 1600 at y 0 moves y to 600.
    /// </summary>
    private IEnumerator ScrollToTop(GameObject obj)
    {
        float old_height = scrollItemRoot.gameObject.gameObject.GetComponent<RectTransform>().sizeDelta.y;

        yield return new WaitForEndOfFrame();

        yield return new WaitForEndOfFrame();

        float add_height = scrollItemRoot.gameObject.gameObject.GetComponent<RectTransform>().sizeDelta.y - old_height;

        scrollItemRoot.gameObject.GetComponent<RectTransform>().localPosition = new Vector3(scrollItemRoot.gameObject.GetComponent<RectTransform>().localPosition.x, scrollItemRoot.gameObject.GetComponent<RectTransform>().localPosition.y + add_height, 1);

        _isSending = false;
    }

    // Update is called once per frame
    void Update()
    {
        // On Android, the Return key sends at once and refreshes the input field's label.
        if (Application.platform == RuntimePlatform.Android)
        {
            if (Input.GetKeyDown(KeyCode.Return))
            {
                OnSendClick();
                inputField.ForceLabelUpdate();
            }
        }

        // Copies the keyboard text into textInput every frame. IsDone sends the message;
        // IsCanceled clears the text and closes the keyboard.
        if (_isKeyboard)
        {
            textInput.text = AndroidKeyboard.Text;

            if ( AndroidKeyboard.IsDone )
            {
                OnSendClick();
            }
            else if ( AndroidKeyboard.IsCanceled )
            {
                textInput.text = string.Empty;
                AndroidKeyboard.Close();
                _isKeyboard = false;
            }
        }

        // The placeholder shows only while textInput is empty.
        if (textInput.text.Length == 0)
        {
            placeholder.enabled = true;
        }
        else
        {
            placeholder.enabled = false;
        }

        // The first time local y falls below the small negative threshold, the flag stays set
        // until a history reply clears it.
        if (!_needRefresh)
        {
            if (scrollItemRoot.localPosition.y < -0.0003f)
            {
                _needRefresh = true;
            }
        }
    }

    /// <summary>
    /// Subscribes OnGetCSStatus for one reply and requests the service status. Here it is called
    /// only from OnGetCSHistory, after the first page.
    /// </summary>
    public void Status()
    {
        Debug.Log("Status");

        SFSObject obj = new SFSObject();

        ServerManager.Instance.OnGetCSStatus += OnGetCSStatus;
        ServerManager.Instance.MasterServer.Send(new ExtensionRequest("ClientCSServiceStatus", obj));
    }

    /// <summary>
    /// Requests 20 messages, with last_msg_id set to last_id. The handler depends on last_id: 0
    /// appends the page and chains Status, while any other value inserts the page at the top.
    /// </summary>
    public void History(long last_id)
    {
        _isLoadingHistory = true;

        SFSObject obj = new SFSObject();
        obj.PutLong("last_msg_id", last_id);
        obj.PutInt("msg_count", 20);

        if (last_id == 0)
        {
            ServerManager.Instance.OnGetCSHistory += OnGetCSHistory;
        }
        else
        {
            ServerManager.Instance.OnGetCSHistory += OnGetCSHistoryReverse;
        }

        ServerManager.Instance.MasterServer.Send(new ExtensionRequest("ClientCSHistory", obj));
    }

    /// <summary>
    /// Subscribes a one-shot handler and sends a read-check request with an empty payload.
    /// </summary>
    public void ReadCheck()
    {
        Debug.Log("ReadCheck");

        SFSObject obj = new SFSObject();

        ServerManager.Instance.OnGetCSReadCheck += OnGetCSReadCheck;
        ServerManager.Instance.MasterServer.Send(new ExtensionRequest("ClientCSReadCheck", obj));
    }

    /// <summary>
    /// Only logs the reply and unsubscribes; nothing in the view changes.
    /// </summary>
    public void OnGetCSReadCheck(string JsonData)
    {
        Debug.Log("OnGetCSReadCheck : " + JsonData);
        ServerManager.Instance.OnGetCSReadCheck -= OnGetCSReadCheck;
    }

    /// <summary>
    /// Unsubscribes first, then shows cs_service_message as an agent bubble at the bottom, scrolls
    /// down and sends a read check.
    /// </summary>
    public void OnGetCSStatus(string JsonData)
    {
        Debug.Log("OnGetCSStatus : " + JsonData);
        ServerManager.Instance.OnGetCSStatus -= OnGetCSStatus;

        // An empty reply leaves the status flag and the chat handler untouched.
        if (JsonData == null || JsonData.Length == 0)
        {
            return;
        }

        ClientCSServiceStatusResponse recvData = JsonConvert.DeserializeObject<ClientCSServiceStatusResponse>(JsonData);

        if (recvData.cs_service_stage.ToLower().Equals("on"))
        {
            _isStatusOn = true;
        }
        else
        {
            _isStatusOn = false;
        }

        bool is_user = false;
        MakeBubble(is_user, recvData.cs_service_message, recvData.created_at, false);

        StartCoroutine(ScrollToBottom());

        ReadCheck();

        if (ServerManager.Instance.OnGetCSChat == null)
        {
            // Assigned with = rather than +=, so this view replaces any listener rather than
            // adding one. RemoveCallbacks resets it to null.
            ServerManager.Instance.OnGetCSChat = OnGetCSChat;
        }
    }

    /// <summary>
    /// Handles the newest page. It keeps the first entry's msg_id as _lastMsgId and appends entries
    /// in the order received. It always ends with Status, even for an empty page, so the status
    /// bubble and the live chat handler come after the history.
    /// </summary>
    public void OnGetCSHistory(string JsonData)
    {
        Debug.Log("OnGetCSHistory : " + JsonData);
        ServerManager.Instance.OnGetCSHistory -= OnGetCSHistory;

        List<CSMsg> recvData = null;

        if (JsonData != null)
        {
            recvData = JsonConvert.DeserializeObject<List<CSMsg>>(JsonData);
        }

        if (recvData == null || recvData.Count <= 0)
        {
            Debug.Log("empty history");
        }
        else
        {
            _lastMsgId = recvData[0].msg_id;

            bool is_user = false;

            for (int i = 0; i < recvData.Count; ++i)
            {
                is_user = recvData[i].sender_user_id == ServerManager.Instance.PlayerData.PlayerID;
                MakeBubble(is_user, recvData[i].msg, recvData[i].created_at, false);
            }

            StartCoroutine(ScrollToBottom());
        }

        _isLoadingHistory = false;
        _needRefresh = false;

        Status();
    }

    /// <summary>
    /// Handles an older page by walking from the last entry to the first and inserting each at the
    /// top. Example: entries A, B, C are inserted as C, then B, then A, leaving A, B, C top to
    /// bottom above the earlier content. Status is not called again.
    /// </summary>
    public void OnGetCSHistoryReverse(string JsonData)
    {
        ServerManager.Instance.OnGetCSHistory -= OnGetCSHistoryReverse;

        List<CSMsg> recvData = null;

        if (JsonData != null)
        {
            recvData = JsonConvert.DeserializeObject<List<CSMsg>>(JsonData);
        }

        if (recvData == null || recvData.Count <= 0)
        {
            Debug.Log("empty history");
        }
        else
        {
            _lastMsgId = recvData[0].msg_id;

            bool is_user = false;

            for (int i = recvData.Count-1; i >= 0; i--)
            {
                is_user = recvData[i].sender_user_id == ServerManager.Instance.PlayerData.PlayerID;
                MakeBubble(is_user, recvData[i].msg, recvData[i].created_at, true);
            }

            StartCoroutine(ScrollToTop(new GameObject()));
        }

        _isLoadingHistory = false;
        _needRefresh = false;
    }

    /// <summary>
    /// Handles each live message. Comparing sender_user_id with PlayerID chooses the bubble side. A
    /// message from the agent hides _notice and sends a read check.
    /// </summary>
    public void OnGetCSChat(string JsonData)
    {
        Debug.Log("OnGetCSChat : " + JsonData);
        Debug.Log("PlayerID : " + ServerManager.Instance.PlayerData.PlayerID);

        if (JsonData == null || JsonData.Length == 0)
        {
            return;
        }

        CSMsg recvData = JsonConvert.DeserializeObject<CSMsg>(JsonData);
        Debug.Log("msg : " + recvData.msg_id + " " + recvData.msg);
        bool is_user = recvData.sender_user_id == ServerManager.Instance.PlayerData.PlayerID;
        MakeBubble(is_user, recvData.msg, recvData.created_at, false);

        StartCoroutine(ScrollToBottom());

        if (!is_user)
        {
            _notice.SetActive(false);
            ReadCheck();
        }
    }

    /// <summary>
    /// Removes each CS handler this view may have added, checking for null before each removal. The
    /// chat handler is cleared by assigning null because it was set by assignment.
    /// </summary>
    public void RemoveCallbacks()
    {
        Debug.Log("RemoveCallbacks");

        if (ServerManager.Instance.OnGetCSHistory != null)
        {
            ServerManager.Instance.OnGetCSHistory -= OnGetCSHistory;
        }

        if (ServerManager.Instance.OnGetCSHistory != null)
        {
            if (ServerManager.Instance.OnGetCSHistory == OnGetCSHistory)
            {
                ServerManager.Instance.OnGetCSHistory -= OnGetCSHistory;
            }
            else if (ServerManager.Instance.OnGetCSHistory == OnGetCSHistoryReverse)
            {
                ServerManager.Instance.OnGetCSHistory -= OnGetCSHistoryReverse;
            }
        }

        if (ServerManager.Instance.OnGetCSReadCheck != null)
        {
            ServerManager.Instance.OnGetCSReadCheck -= OnGetCSReadCheck;
        }

        if (ServerManager.Instance.OnGetCSStatus != null)
        {
            ServerManager.Instance.OnGetCSStatus -= OnGetCSStatus;
        }

        if (ServerManager.Instance.OnGetCSChat != null)
        {
            ServerManager.Instance.OnGetCSChat = null;
        }
    }

    /// <summary>
    /// Destroys every child of _content. Unity carries out Destroy at the end of the frame, so
    /// childCount stays the same while the loop indexes forward.
    /// </summary>
    public void RemoveObjects()
    {
        Debug.Log("RemoveObjects");

        for (int i = 0; i < _content.transform.childCount; i++)
        {
            Destroy(_content.transform.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// Formats the time as hours and minutes with the current culture's AM or PM designator.
    /// </summary>
    public string GetTimeString( string str )
    {
        DateTime dt = DateTime.Parse(str);
        return dt.ToString("h:mm tt");
    }

    public string GetTimeLineString( string str )
    {
        DateTime dt = DateTime.Parse(str);
        return dt.ToString("d.M.yyyy");                          // 13.6.2017
    }

    /// <summary>
    /// Compares calendar days by formatting both dates as yyyyMMdd, so the time of day is ignored.
    /// </summary>
    public bool IsSameDate( DateTime dt1, DateTime dt2 )
    {
        string date1 = dt1.ToString("yyyyMMdd");
        string date2 = dt2.ToString("yyyyMMdd");

        if (date1.Equals(date2))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Loads the next older page only when the list was pulled past its start, no page request is
    /// pending, and a page has set _lastMsgId.
    /// </summary>
    public void OnDragEnd()
    {
        if (_needRefresh)
        {
            if (!_isLoadingHistory && _lastMsgId != 0)
            {
                History(_lastMsgId);
            }
        }
    }
}
