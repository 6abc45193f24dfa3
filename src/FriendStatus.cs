/*
 * Fills one row of a friend list and reacts to clicks on it. A normal row is filled in two passes:
 * SetData with FriendStatusData sets the ID, online indicator and status text, then SetData with
 * UserProfileData adds the name, money, level badge, gender and league frame. DownloadProfileImage
 * then shows a gender default and swaps in the downloaded photo. SetupForRequest instead marks the
 * row as a pending friend request, and _isRequest decides whether On_Click opens a profile popup
 * or a friend-request popup.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;
using DG.Tweening;

public class FriendStatus : MonoBehaviour
{
    [SerializeField] Text _nickname;
    [SerializeField] RawImage _profileImage;
    [SerializeField] Text _inHandMoney;
    [SerializeField] Text _level;
    [SerializeField] Image _levelImage;
    [SerializeField] Text _infoText;
 
    public Image frame;
    public Image onlineImage;

    /// <summary>
    /// Zero means no player; On_Click ignores profile clicks while it stays zero.
    /// </summary>
    int _playerID = 0;
    GenderType _gender;

    bool _isRequest = false;
    /// <summary>
    /// Handed to the friend-request popup on click; SetupForRequest replaces this default.
    /// </summary>
    string _requestDate = "1900-01-01 00:00:00";

    public int playerID { get { return _playerID; } }
    public string nickname { get { return _nickname.text; } }
    public GenderType gender { get { return _gender; } }

    public void SetData(FriendStatusData data)
    {
        _playerID = data.PlayerID;
        _nickname.text = data.nickname;

        if(data.isOnline)
        {
            onlineImage.gameObject.SetActive(true);
            // Online players read as in a room or in the lobby depending on isInGame; offline
            // players get empty text and no online indicator.
            _infoText.text = (data.isInGame) ? StringDataManager.GetString("OTHER", "IN_ROOM") : StringDataManager.GetString("OTHER", "IN_LOBBY");
        }
        else
        {
            onlineImage.gameObject.SetActive(false);
            _infoText.text = string.Empty;
        }

        // Resetting the flag here makes a reused row open the profile popup rather than the
        // request popup.
        _isRequest = false;
    }

    public void SetupForRequest(int playerID, string requestDate, FriendsScene friendsScene)
    {
        _playerID = playerID;
        _nickname.text = nickname;
        // requestDate must have at least 16 characters in "yyyy-MM-dd HH:mm:ss" form; the date
        // part goes on the first line and "HH:mm" on the second, and a shorter string throws
        // ArgumentOutOfRangeException.
        _infoText.text = requestDate.Substring(0, 10) + "\n" + requestDate.Substring(11, 5);

        _isRequest = true;
        _requestDate = requestDate;
    }

    public void SetData(UserProfileData data)
    {
        _nickname.text = data.Nickname;        
        _inHandMoney.text = CapsaUtilities.ConvertDisplayNumber(data.InHandMoney);
        _gender = data.Gender;

        int lv = CapsaUtilities.GetLevel(data.PlayerEXP);
        // Level 100 and above shows no text, only the badge sprite.
        if(lv >= 100)
            _level.text = string.Empty;
        else
            _level.text = string.Format("Lv.{0}", lv);

        // The badge sprite comes from the list at a texture index derived from the level.
        _levelImage.sprite = SpriteResourceManager.Instance.LevelBGResList[CapsaUtilities.GetLevelTextureID(lv)];

        // A grade code of zero or less hides the frame; otherwise grade and division together pick
        // the frame sprite.
        if(data.League.grade.code > 0)
        {
            frame.gameObject.SetActive(true);
            int frameIndex = CapsaUtilities.GetLeagueFrameIndex(data.League.grade.code, data.League.division);
            frame.sprite = SpriteResourceManager.Instance.leagueFrameList[frameIndex];
        }
        else
        {
            frame.gameObject.SetActive(false);
        }
    }

    public IEnumerator DownloadProfileImage()
    {
        // Waits 0.05 seconds, then shows the gender default so the row has an image while the
        // download runs.
        yield return new WaitForSeconds(0.05f);

        // Any gender other than Male, including Other, uses the woman image.
        if (_gender == GenderType.Male)
            _profileImage.texture = SpriteResourceManager.Instance.profileManImage;
        else
            _profileImage.texture = SpriteResourceManager.Instance.profileWomanImage;

        string url = ServerManager.Instance.contentServerUrl + playerID + ".jpg?t=" + UnityEngine.Random.Range(0, 1000);
        WWW www = new WWW(url);
        yield return www;
        // On an error or a null texture only a log line is written, and the default image stays.
        if(string.IsNullOrEmpty(www.error))
        {
            if(www.texture != null)
            {                
                Texture2D texture2D = new Texture2D(1, 1, TextureFormat.RGB24, false);
                texture2D.LoadImage(www.texture.EncodeToJPG(100));
                _profileImage.texture = texture2D;
            }
            else
            {
                Debug.Log("Texture is null");
            }
        }
        else
        {
            Debug.Log("DownloadProfileImage error : " + www.error);
        }
    }

    public void On_Click()
    {
        SoundManager.instance.PlayButtonSound();
        // Plain rows open the player's profile with the current image. Request rows open the
        // friend-request popup and pass it the stored date, but only if the popup comes back as a
        // FriendRequestPopup.
        if(_isRequest == false)
        {
            if (playerID == 0)
                return;

            PopupManager.Instance.ShowPlayerProfilePopup(playerID, _profileImage.texture, null);
        }
        else
        {
            FriendRequestPopup friendReqPopup = PopupManager.Instance.ShowFriendRequestPopup(_playerID) as FriendRequestPopup;
            if(friendReqPopup != null)
            {
                friendReqPopup.SetRequestDate(_requestDate);
            }
        }
    }   
}
