/*
 * Shows an incoming game invitation for 15 seconds, with the sender's name, level, league frame,
 * bet and room icons, then hides itself. Show fills everything and sets a gender-based default
 * avatar. It then cancels any earlier coroutines and starts a photo download and a countdown that
 * closes the popup. Accepting shows a loading popup, records the tournament flag globally and
 * starts the game server.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class ReceiveInvitePopup : Popup
{
    public Text SenderNickname;
    public RawImage Photo;
    public Image LevelBG;
    public Text LevelText;
	public Image frame;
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
	/// <summary>
	/// Set on the component, not taken from the invite data; Accept_Click copies it into
	/// GlobalVariables.isTournament.
	/// </summary>
	public bool isTournament;

	int m_userID;
	int m_gender;
	int m_timer;

	public Text AcceptText;
	public Text RejectText;
	public Text InvitesYouText;

	private void SetupString()
	{
		AcceptText.text = StringDataManager.GetString("POPUPS", "RINVITE_ACCEPT");
		RejectText.text = StringDataManager.GetString("POPUPS", "RINVITE_REJECT");
		InvitesYouText.text = StringDataManager.GetString("POPUPS", "INVITE_ROOM_MESSAGE");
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
		
		// Levels 100 and above show only the level background, with no number.
		if (data.level < 100) {
            LevelText.text = string.Format("Lv.{0}", data.level);
        } else {
            LevelText.text = string.Empty;
        }
		
		// A league grade above 0 shows the matching frame from the sprite list; otherwise the
		// frame is hidden.
		if (data.LeagueGrade > 0)
		{
			frame.gameObject.SetActive(true);
			int index = CapsaUtilities.GetLeagueFrameIndex(data.LeagueGrade, data.LeagueDivision);
			frame.sprite = SpriteResourceManager.Instance.leagueFrameList[index];
		}
		else
		{
			frame.gameObject.SetActive(false);
		}

		// Tournament invites skip this block, so the mission, speed, lock and friend icons keep
		// whatever state the last non-tournament invite left.
		if (!data.isTournament)
		{
			if (data.hasMission)
			{
				MissionIcon.sprite = MissionSprite;
			}
			else
			{
				MissionIcon.sprite = NoMissionSprite;
			}
			if (data.isFast)
			{
				SpeedIcon.sprite = FastSprite;
			}
			else
			{
				SpeedIcon.sprite = NormalSprite;
			}
			if (data.hiddenRoom)
			{
				LockIcon.SetActive(true);
			}
			else
			{
				LockIcon.SetActive(false);
			}
			if (data.isFriend)
			{
				FriendIcon.SetActive(true);
			}
			else
			{
				FriendIcon.SetActive(false);
			}
		}
		
		if (m_gender == 0)
		{
			Photo.texture = SpriteResourceManager.Instance.profileManImage;
		}
		else
		{
			Photo.texture = SpriteResourceManager.Instance.profileWomanImage;
		}
        // Stops the previous invite's download and countdown so a stale photo or an early Hide
        // cannot hit this invite.
        StopAllCoroutines();
        StartCoroutine(GetProfilePicture());
        StartCoroutine(AutoHide());
    }

    public IEnumerator GetProfilePicture()
    {
        // The random 0–999 query value changes the URL each time, so a cached photo is less likely
        // to be returned.
        string photoURL = ServerManager.Instance.contentServerUrl + m_userID + ".jpg?t=" + Random.Range(0, 1000);
		WWW WebServer = new WWW(photoURL);

		yield return WebServer;

		if (string.IsNullOrEmpty(WebServer.error))
		{
			if (WebServer.texture != null)
			{
				// The downloaded image is re-encoded as a quality-100 JPG into a new texture that
				// LoadImage resizes; the RawImage shows it directly, with no material.
				Texture2D profileTex = new Texture2D(1, 1, TextureFormat.ARGB32, false);
				profileTex.LoadImage(WebServer.texture.EncodeToJPG(100));
				Photo.texture = profileTex;
			}
			else
			{
				// Falls back to the gender default when no texture came back or the request
				// failed.
				if (m_gender == 0)
				{
					Photo.texture = SpriteResourceManager.Instance.profileManImage;
                }
				else
				{
					Photo.texture = SpriteResourceManager.Instance.profileWomanImage;
                }
			}
		}
		else
		{
			if (m_gender == 0)
			{
				Photo.texture = SpriteResourceManager.Instance.profileManImage;
            }
			else
			{
				Photo.texture = SpriteResourceManager.Instance.profileWomanImage;
            }
		}
    }

    public void Accept_Click()
    {
		// The loading popup stays up while StartGameServer runs; the tournament flag must be set
		// before the server start.
		PopupManager.Instance.ShowLoadingPopup(StringDataManager.GetString("OTHER", "ENTERING"));
		GlobalVariables.isTournament = isTournament;
        ServerManager.Instance.StartGameServer();
    }

	/// <summary>
	/// Counts 14 down to 0 on screen, one second apart, then hides after 15 seconds in total.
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
