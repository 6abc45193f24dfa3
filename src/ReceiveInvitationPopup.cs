/*
 * Shows a 15-second room invitation with the sender's name, level, bet and room icons, then hides
 * itself. Show fills the fields, sets a gender-based default avatar, cancels any coroutines from
 * an earlier invite and starts two coroutines: one downloads the sender's photo, the other counts
 * down and closes the popup. The photo is drawn through a material cloned in Start, so Start must
 * have run before Show sets its texture.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class ReceiveInvitationPopup : Popup
{
    public Text SenderNickname;
    public RawImage Photo;
    public Image LevelBG;
    public Text LevelText;
	public Text Value;
	public Text Timer;
	public GameObject LockIcon;
	public GameObject FriendIcon;
	public Sprite FastSprite;
	public Sprite NormalSprite;
	public Sprite NoMissionSprite;
	public Sprite MissionSprite;
	public Image SpeedIcon;
	public Image MissionIcon;

	int m_userID;
	int m_gender;
	int m_timer;

	public Text AcceptText;
	public Text RejectText;

	private void SetupString()
	{
		AcceptText.text = StringDataManager.GetString("POPUPS", "RINVITE_ACCEPT");
		RejectText.text = StringDataManager.GetString("POPUPS", "RINVITE_REJECT");
	}
		
    /// <summary>
    /// Clones the profile material so setting mainTexture on this popup does not change the shared
    /// material asset.
    /// </summary>
    void Start()
    {
        Material DownloadedMaterial = (Material)Resources.Load("Materials/DefaultProfileMaterial");
        Photo.material = Material.Instantiate(DownloadedMaterial);
    }

    public void Show(InviteToGameData data)
    {
        base.Show();
		SoundManager.instance.Play(SoundManager.Channel.SFX, "invite_room_popup");
		SetupString();
		m_timer = 15;
		m_userID = data.userID;
		m_gender = data.gender;
		SenderNickname.text = data.nickname;
		Value.text = CapsaUtilities.ConvertDisplayNumber(data.baseBet);
		LevelBG.sprite = SpriteResourceManager.Instance.LevelBGResList[CapsaUtilities.GetLevelTextureID(data.level)];
		LevelText.text = string.Format("Lv.{0}", data.level);
		if(data.hasMission)
		{
			MissionIcon.sprite = MissionSprite;
		}
		else
		{
			MissionIcon.sprite = NoMissionSprite;
		}
		if(data.isFast)
		{
			SpeedIcon.sprite = FastSprite;
		}
		else
		{
			SpeedIcon.sprite = NormalSprite;
		}
		if(data.hiddenRoom)
		{
			LockIcon.SetActive(true);
		}
		else
		{
			LockIcon.SetActive(false);
		}
		if(data.isFriend)
		{
			FriendIcon.SetActive(true);
		}
		else
		{
			FriendIcon.SetActive(false);
		}
		if (m_gender == 0)
		{
            Photo.material.mainTexture = SpriteResourceManager.Instance.profileManImage;
        }
		else
		{
            Photo.material.mainTexture = SpriteResourceManager.Instance.profileWomanImage;
        }
        // Stops the download and countdown from a previous invite so they cannot overwrite this
        // sender's photo or hide this popup early.
        StopAllCoroutines();
        StartCoroutine(GetProfilePicture());
        StartCoroutine(AutoHide());
    }

    public IEnumerator GetProfilePicture()
    {
        // The random 0–999 query value makes each request URL differ, so a cached copy of the
        // photo is less likely to be returned.
        string photoURL = ServerManager.Instance.contentServerUrl + m_userID.ToString() + ".jpg?t=" + Random.Range(0, 1000).ToString();
		WWW WebServer = new WWW(photoURL);

		yield return WebServer;

		if (string.IsNullOrEmpty(WebServer.error))
		{
			if (WebServer.texture != null)
			{

				Texture2D profileTex = new Texture2D(1, 1, TextureFormat.ARGB32, false);
				// Re-encodes the download as a quality-100 JPG and loads it into a new texture;
				// LoadImage resizes the 1x1 texture to the image's size.
				profileTex.LoadImage(WebServer.texture.EncodeToJPG(100));

				Photo.material.mainTexture = profileTex;
			}
			else
			{
				// Without a usable texture or on an error, the gender default is shown again.
				if (m_gender == 0)
				{
                    Photo.material.mainTexture = SpriteResourceManager.Instance.profileManImage;
                }
				else
				{
                    Photo.material.mainTexture = SpriteResourceManager.Instance.profileWomanImage;
                }
			}
		}
		else
		{
			if (m_gender == 0)
			{
                Photo.material.mainTexture = SpriteResourceManager.Instance.profileManImage;
            }
			else
			{
                Photo.material.mainTexture = SpriteResourceManager.Instance.profileWomanImage;
            }
		}
    }

    public void Accept_Click()
    {
        ServerManager.Instance.StartGameServer();
    }

	/// <summary>
	/// Decrements before showing, so the text reads 14 down to 0 and the popup hides after 15
	/// one-second waits; TIME_LEFT is a format string taking the seconds as {0}.
	/// </summary>
	public IEnumerator AutoHide()
	{
		while(m_timer > 0)
		{
			m_timer -= 1;
			Timer.text = string.Format(StringDataManager.GetString("NOTIFICATION", "TIME_LEFT"), m_timer);
			yield return new WaitForSeconds(1f);
		}
		Hide();
	}
}
