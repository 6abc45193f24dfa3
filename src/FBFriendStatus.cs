/*
 * Shows one Facebook friend as a list row. SetData stores the friend record, puts the name in the
 * label, and starts a coroutine that shows a placeholder picture and then swaps in the downloaded
 * profile photo. Clicking the row opens either a player profile popup or a friend request popup.
 * Toggling its check box keeps the friends window's select-all toggle in step with the rows.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class FBFriendStatus : MonoBehaviour {

    public string nickname {
        get { return _nickname.text; }
    }


	[SerializeField] private Text _nickname;
	[SerializeField] private RawImage _profileImage;
	[SerializeField] private Text _infoText;

    private int _playerID ;
    private bool _isRequest;

	public Toggle SelectToggle;
	public GameObject InviteImage;

	public FacebookFriendData data;

    private string _requestDate = "1900-01-01 00:00:00";

	public void SetData (FacebookFriendData data)
	{
		this.data = data;
		_nickname.text = data.name;

        StartCoroutine(DownloadProfileImage());
    }
	
    /// <summary>
    /// The placeholder is set after a 0.05 s wait, and then the friend's picture URL is downloaded.
    /// On an error or a null texture the placeholder stays, and only a log line is written.
    /// </summary>
    public System.Collections.IEnumerator DownloadProfileImage()
    {
        yield return new WaitForSeconds(0.05f);

		_profileImage.texture = SpriteResourceManager.Instance.profileManImage;

        WWW www = new WWW(data.picture.data.url);
        yield return www;
        if (string.IsNullOrEmpty(www.error))
        {
			if (www.texture != null)
			{
				// The downloaded texture is re-encoded as a quality-100 JPEG and loaded into a new
				// 1x1 ARGB32 texture, which LoadImage resizes to the image's size.
				Texture2D tempTexture = new Texture2D(1, 1, TextureFormat.ARGB32, false);
				tempTexture.LoadImage(www.texture.EncodeToJPG(100));
				_profileImage.texture = tempTexture;
			}
			else
			{
				Debug.Log ("Texture is null");
			}
        }
        else
        {
            Debug.Log("DownloadProfileImage error : " + www.error);
        }
    }

	/// <summary>
	/// With no pending request, a profile popup opens only when _playerID is nonzero. With a
	/// request, the request popup is opened and given _requestDate.
	/// </summary>
	public void On_Click () {
		SoundManager.instance.PlayButtonSound ();
		if (_isRequest == false) 
		{
			if(_playerID != 0)
			{
				PopupManager.Instance.ShowPlayerProfilePopup (_playerID, _profileImage.texture,null);
			}
			return;
		}
		else
		{
			FriendRequestPopup popup = PopupManager.Instance.ShowFriendRequestPopup (_playerID) as FriendRequestPopup;
			if (popup != null) 
			{
				popup.SetRequestDate (_requestDate);
			}
		} 
	}

    /// <summary>
    /// The select-all toggle turns on when every row is selected and off when none is. A mixed
    /// selection leaves it unchanged.
    /// </summary>
    public void OnCheckClick () {
		FriendsScene scene = SceneManager.CurrentScene as FriendsScene;

		if (scene.friendsWindow.IsSelectAll())
		{
			scene.friendsWindow.SelectAllToggle.isOn = true;
		}
		else if (scene.friendsWindow.IsSelectNone ()) 
		{
			scene.friendsWindow.SelectAllToggle.isOn = false;
		}
	}
}
