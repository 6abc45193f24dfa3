/*
 * Drives one seat in the game room view: name, coins, level badge, photo, decoration, league
 * frame, emoticons, and the waiting, playing or done status. Activate fills the seat from a
 * PlayerData and starts downloading the profile photo. Deactivate returns it to an empty seat,
 * with an invite button when the room allows invites. PlayerID is -1 while the seat is empty, and
 * ShowProfile_Click checks it. Several methods read sprites or flags from RoomScene.Instance, so a
 * room scene instance must exist when they run.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections;
using Newtonsoft.Json;

public class PlayerObject : MonoBehaviour
{
    /// <summary>
    /// Values handed to Activate, which copies them into the public fields below and into the
    /// labels.
    /// </summary>
    public class PlayerData
    {
        public int playerID;
        public int playerNumber;
        public bool isWaiting;
        public int level;
        public long coins;
        public string nickname;
        public int gender;
        public int seat;
        public int decoID;
        public bool canInvite;

    }

    public int PlayerID;
    public int PlayerNumber;
    public int Gender;

    public int Level;
    public long Coins;

    public int DecoId;
    public int Seat;

    public bool canInvite;

    /// <summary>
    /// A seat starts out empty and waiting until Activate is called.
    /// </summary>
    public bool IsEmpty = true;
    public bool IsWaiting = true;
    private bool _isDone;

    public GameObject Name;
    public Text NameLabel;
    public Text LevelLabel;

    public Text CoinLabel;

    public Image LevelBG;
    public Image Decoration;

    public RawImage Photo;
    public GameObject UserInfo;

    public GameObject InviteButton;
    public Text InviteButtonText;
    public GameObject ProfileButton;

    public Image Emoticon;
    public Animator EmoticonAni;

    public Image EmoticonText;
    public Animator EmoticonTextAni;

    public bool randomArrange;
    public int MissionModifier;
    public int SpecialModifier;

    public ConversationPopup conversationPopup;

    public GameObject _inviteText;
    public GameObject tournamentInviteText;

    public GameObject waitingObj;

    public Image _playStatus;

    public Text _textStatus;
    public Image statusDia;

    public Animation leaveAnimation;

    public Sprite eliminatedResCN;
    public Image elimintedImage;

    public Image frame;
    public Image rankBG;
    public Text rankText;

    /// <summary>
    /// Picks the localized invite label for tournament or normal rooms. It then gives Photo its own
    /// instance of the shared profile material, so later texture changes on this seat leave other
    /// seats untouched. Chinese language also swaps the eliminated sprite and the invite button
    /// text.
    /// </summary>
    private void Start()
    {
        if (GlobalVariables.isTournament)
        {
            tournamentInviteText.GetComponent<Text>().text = StringDataManager.GetString("INROOM", "INVITE");
        }
        else
        {
            _inviteText.GetComponent<Text>().text = StringDataManager.GetString("INROOM", "INVITE");
        }

        var individualMaterial = Resources.Load("Materials/InRoomProfileMaterial") as Material;
        Photo.material = Instantiate(individualMaterial);

        if (StringDataManager.ActiveLanguages == Languages.CN)
        {
            if (elimintedImage != null)
            {
                elimintedImage.sprite = eliminatedResCN;
            }

            InviteButtonText.text = StringDataManager.GetString("SCENES", "MAIN_INVITE");
        }
    }

    /// <summary>
    /// Shows the occupied seat. It hides the invite button and both invite texts, fills the name
    /// and coin labels, and sets the gender placeholder photo. It then starts GetProfilePicture,
    /// which swaps in the downloaded photo if the request succeeds. Gender 0 uses the male
    /// placeholder; any other value uses the female one.
    /// </summary>
    public void Activate(PlayerData data)
    {
        Photo.gameObject.SetActive(true);
        UserInfo.SetActive(true);
        Name.SetActive(true);

        InviteButton.SetActive(false);
        _inviteText.SetActive(false);
        tournamentInviteText.SetActive(false);

        ProfileButton.SetActive(true);

        PlayerID = data.playerID;
        PlayerNumber = data.playerNumber;
        IsEmpty = false;
        IsWaiting = data.isWaiting;
        Debug.Log(IsWaiting);

        NameLabel.text = data.nickname;
        NameLabel.transform.parent.gameObject.SetActive(true);

        CoinLabel.text = CapsaUtilities.ConvertDisplayNumber(data.coins);
        CoinLabel.transform.parent.gameObject.SetActive(true);

        SetLevel(data.level);

        Gender = data.gender;

        if (data.gender == 0)
        {//Male
            Photo.material.mainTexture = SpriteResourceManager.Instance.profileManImage;
        }
        else
        {//Female
            Photo.material.mainTexture = SpriteResourceManager.Instance.profileWomanImage;
        }
        // The same off-and-on pair follows each texture change on the seat's photo material, here
        // and after the download.
        Photo.gameObject.SetActive(false);
        Photo.gameObject.SetActive(true);

        StartCoroutine(GetProfilePicture());

        Level = data.level;
        Coins = data.coins;
        Seat = data.seat;

        DecoId = data.decoID;
        canInvite = data.canInvite;

        SetDecoration(data.decoID);
        // Only a waiting player turns the waiting marker on; otherwise the marker keeps its
        // current state.
        if (data.isWaiting)
        {
            SetWaitingObject(true);
        }
    }

    public void UpdateLeagueInfo(GetLeagueInfosData.Info data)
    {
            //League Frame
        if (data.grade.code > 0)
        {
            frame.gameObject.SetActive(true);
            var index = CapsaUtilities.GetLeagueFrameIndex(data.grade.code, data.division);
            frame.sprite = SpriteResourceManager.Instance.leagueFrameList[index];

            if (data.rank > 0 && data.rank < 1000)
            {
                rankBG.gameObject.SetActive(true);

                int intIndex = (data.grade.code / 10) - 1;
                rankBG.sprite = SpriteResourceManager.Instance.leagueRankBGList[intIndex];
                rankText.text = data.rank.ToString();
            }
            else
            {
                rankBG.gameObject.SetActive(false);
            }
        } 
        else
        {
            frame.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Same frame logic as UpdateLeagueInfo, for the local player's data and without a rank badge.
    /// </summary>
    public void UpdateMyLeagueInfo(GetMyLeagueInfoData data)
    {
        if (data.grade.code > 0)
        {
            frame.gameObject.SetActive(true);
            var index = CapsaUtilities.GetLeagueFrameIndex(data.grade.code, data.division);
            frame.sprite = SpriteResourceManager.Instance.leagueFrameList[index];
        }
        else
        {
            frame.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Resets the seat to empty. Status goes back to waiting, PlayerID and PlayerNumber become -1
    /// so profile clicks are ignored, and the decoration returns to the default. The invite button
    /// and its matching text appear only when RoomScene.Instance.canInvite is set.
    /// </summary>
    public void Deactivate()
    {
        Photo.gameObject.SetActive(false);
        UserInfo.SetActive(false);
        _textStatus.text = StringDataManager.GetString("INROOM", "WAITING");
        _playStatus.sprite = RoomScene.Instance.waitRes;
        SetWaitingObject(false);
        Name.SetActive(false);
        frame.gameObject.SetActive(false);

        if (RoomScene.Instance.canInvite)
        {
            InviteButton.SetActive(true);
            if (GlobalVariables.isTournament)
                tournamentInviteText.SetActive(true);
            else
                _inviteText.SetActive(true);
        }

        ProfileButton.SetActive(false);
        waitingObj.SetActive(false);

        PlayerID = -1;
        PlayerNumber = -1;
        IsEmpty = true;
        IsWaiting = true;

        SetDecoration(0);
    }

    public void ShowProfile_Click()
    {
        // A negative PlayerID marks an empty seat. The photo texture currently on the seat,
        // placeholder or downloaded, is passed to the profile popup.
        if (PlayerID >= 0)
        {
            SoundManager.instance.PlayButtonSound();
            PopupManager.Instance.ShowPlayerProfilePopup(this.PlayerID, Photo.material.mainTexture);
        }
    }

    /// <summary>
    /// Decoration 0 shows the default gift icon at full scale. Any other id must exist in
    /// DecorationDataManager.Data. Its first frame is loaded from a folder named after the file and
    /// shown at 0.8 scale. The animator is then rebound and plays the state of the same name from
    /// its start.
    /// </summary>
    public void SetDecoration(int decoID)
    {
        Decoration.enabled = true;
        if (decoID == 0)
        {
            Decoration.sprite = Resources.Load<Sprite>("Images/Decoration/ingame_icon_gift");
            Decoration.SetNativeSize();
            Decoration.transform.localScale = new Vector3(1, 1, 1);
        }
        else
        {
            DecorationData temp = DecorationDataManager.Data[decoID];
            Decoration.sprite = Resources.Load<Sprite>("Images/Decoration/" + temp.File + "/" + temp.File + "_1");
            Decoration.SetNativeSize();
            Decoration.transform.localScale = new Vector3(0.8f, 0.8f, 1);
            Animator ani = Decoration.GetComponent<Animator>();
            ani.Rebind();

            ani.Play(temp.File, -1, 0);
        }
    }

    /// <summary>
    /// Levels below 100 print as text, so 42 becomes Lv.42; levels of 100 and above leave the label
    /// empty. In every case the background sprite is chosen by GetLevelTextureID.
    /// </summary>
    public void SetLevel(int _level)
    {
        if (_level < 100)
        {
            LevelLabel.text = "Lv." + _level;
        }
        else
        {
            LevelLabel.text = string.Empty;
        }
        LevelLabel.transform.parent.gameObject.SetActive(true);
        LevelBG.sprite = SpriteResourceManager.Instance.LevelBGResList[CapsaUtilities.GetLevelTextureID(_level)];
        LevelBG.SetNativeSize();
    }

    /// <summary>
    /// Emoticon ids above 1000 are text emoticons: the sprite comes from Images/EmoticonText, and
    /// the animation state is Text_Player plus the seat, so seat 2 plays Text_Player2. Other
    /// emoticons load the frame named FileName followed by a space and 1, then play the state named
    /// after the file. Each path disables the animator and hides the image before swapping the
    /// sprite, then rebinds and plays so the animation restarts.
    /// </summary>
    public void PlayEmoticon(int ID)
    {
        EmoticonData emoticon = EmoticonDataManager.Instance.Datas[ID];
        string _filename = "Images/Emoticon/" + emoticon.FileName + "/" + emoticon.FileName + " 1";
        string _command = emoticon.FileName;
        if (emoticon.ID > 1000)
        {
            EmoticonTextAni.enabled = false;
            EmoticonText.gameObject.SetActive(false);
            _filename = "Images/EmoticonText/"+emoticon.FileName;
            _command = "Text_Player" + Seat;
            Debug.Log(_command);
            EmoticonText.sprite = Resources.Load<Sprite>(_filename);
            EmoticonText.SetNativeSize();
            EmoticonText.gameObject.SetActive(true);
            EmoticonTextAni.enabled = true;
            EmoticonTextAni.Rebind();
            EmoticonTextAni.Play(_command);
        } else
        {
            EmoticonAni.enabled = false;
            Emoticon.gameObject.SetActive(false);
            Emoticon.sprite = Resources.Load<Sprite>(_filename);
            Emoticon.SetNativeSize();
            Emoticon.gameObject.SetActive(true);
            EmoticonAni.enabled = true;
            EmoticonAni.Rebind();
            EmoticonAni.Play(_command);
        }

        // Cancelling first leaves only one pending HideEmotion, so a new emoticon gets a full four
        // seconds and is not hidden by an earlier timer.
        CancelInvoke("HideEmotion");
        Invoke("HideEmotion", 4f);
    }

    public void HideEmotion()
    {
        EmoticonAni.enabled = false;
        EmoticonTextAni.enabled = false;
        Emoticon.gameObject.SetActive(false);
        EmoticonText.gameObject.SetActive(false);
    }

    public void Decoration_Click(int seatIndex)
    {
        SoundManager.instance.PlayButtonSound();
        
        PopupManager.Instance.ShowDecorationPopup(seatIndex);
    }

    #region ServerCommunication

    /// <summary>
    /// Downloads the player's photo from the content server, using the player id as the file name.
    /// The random t query value, 0 to 999, changes the URL between requests. On an error or a
    /// missing texture the placeholder stays. A successful texture is re-encoded as JPEG at quality
    /// 100 and loaded into a fresh texture before it is put on the seat's material.
    /// </summary>
    public IEnumerator GetProfilePicture()
    {
        var photoURL = ServerManager.Instance.contentServerUrl + this.PlayerID.ToString() + ".jpg?t=" + Random.Range(0, 1000);
        WWW WebServer = new WWW(photoURL);
        yield return WebServer;
        if (string.IsNullOrEmpty(WebServer.error) && WebServer.texture != null)
        {
            Texture2D temp = new Texture2D(1, 1, TextureFormat.ARGB32, false);
            temp.LoadImage(WebServer.texture.EncodeToJPG(100));

            this.Photo.material.mainTexture = temp;
            this.Photo.gameObject.SetActive(false);
            this.Photo.gameObject.SetActive(true);
        }
    }
    #endregion

    /// <summary>
    /// Always hides the status bubble, whatever value is passed, then shows or hides the waiting
    /// marker.
    /// </summary>
    public void SetWaitingObject(bool value)
    {
        statusDia.gameObject.SetActive(false);
        waitingObj.SetActive(value);
    }

    /// <summary>
    /// Setting IsDone also updates the status icon and text: true shows done, false shows playing.
    /// Reading it has no side effects.
    /// </summary>
    public bool IsDone
    {
        get
        {
            return _isDone;
        }

        set
        {
            _isDone = value;
            if (_isDone)
            {
                _playStatus.sprite = RoomScene.Instance.doneRes;
                _textStatus.text = StringDataManager.GetString("INROOM", "DONE");
            }
            else
            {
                _playStatus.sprite = RoomScene.Instance.playingRes;
                _textStatus.text = StringDataManager.GetString("INROOM", "PLAYING");
            }
        }
    }

    /// <summary>
    /// Shows the playing status without changing the stored IsDone value.
    /// </summary>
    public void setShowPlaying()
    {
        _playStatus.sprite = RoomScene.Instance.playingRes;
        _textStatus.text = StringDataManager.GetString("INROOM", "PLAYING");
    }
}
