/*
 * Shows one friend row in the gift-to-friend popup and loads the friend's photo only after the row
 * scrolls into view. Update tests a box at the row's position against the popup while it is not
 * scrolling; on the first hit it starts GetProfilePicture and raises the popup's
 * loadedFriendObjectCount. The coroutine, or OnDisable when the load is cut short, lowers the
 * count again. _photoTexture is the downloaded copy that this component destroys.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class GiftFriendObject : MonoBehaviour
{
	public Toggle giftCheckMark;
	public Text friendsName;
	public RawImage Photo;

	private int _playerID;
	private GiftToFriendPopup _giftToFriendPopup;

	/// <summary>
	/// Set on the first visible check so the photo is requested only once; Activate and an
	/// interrupted load reset it.
	/// </summary>
	private bool _isVisible = false;

	/// <summary>
	/// True while a photo load is counted in loadedFriendObjectCount, so OnDisable lowers the count
	/// only when it was raised.
	/// </summary>
	private bool _nowProcess = false;

	private Texture2D _photoTexture;

	private void Update()
	{
		if (_isVisible == true || _giftToFriendPopup == null || _giftToFriendPopup.nowScrolling) return;
		
		RectTransform rTransform = this.GetComponent<RectTransform>();
		Vector2 screenPos = rTransform.position;
		
		Rect r = new Rect();
		// A 100 by 100 box reaching right and down from the row position, for example position
		// (200, 500) gives x 200 to 300 and y 400 to 500.
		r.min = new Vector2(screenPos.x, screenPos.y - 100f);
		r.max = new Vector2(screenPos.x + 100f, screenPos.y);
		if (_giftToFriendPopup.IsVisible(r) == true)
		{
			_isVisible = true;
			_nowProcess = true;
			_giftToFriendPopup.loadedFriendObjectCount++;
			StartCoroutine(GetProfilePicture());
		}
	}
	private void OnDisable()
	{
		// Deactivating the object stops the coroutine before it can lower the count, so the count
		// is lowered here, and the visible flag is cleared so the photo loads again later.
		if (_nowProcess == true)
		{
			_giftToFriendPopup.loadedFriendObjectCount--;
			_nowProcess = false;
			_isVisible = false;
		}
	}
	private void OnDestroy()
	{
		if (_photoTexture != null)
		{
			Destroy(_photoTexture);
		}
	}
	public void Activate(int playerID, string nickname, GenderType gender, GiftToFriendPopup giftToFriendPopup)
	{
		// Clearing the flag lets a reused row load the new friend's photo when it becomes visible.
		_isVisible = false;
		_giftToFriendPopup = giftToFriendPopup;
		_playerID = playerID;
		friendsName.text = nickname;
		if (gender == GenderType.Male)
		{
			Photo.texture = SpriteResourceManager.Instance.profileManImage;
		}
		else
		{
			Photo.texture = SpriteResourceManager.Instance.profileWomanImage;
		}

		giftCheckMark.isOn = false;
	}

	private IEnumerator GetProfilePicture()
	{
		yield return new WaitForSeconds(0.05f);

		WWW www = new WWW(ServerManager.Instance.contentServerUrl + _playerID + ".jpg?t=" + UnityEngine.Random.Range(0, 1000));
		yield return www;
		// An error or an empty texture leaves the gender placeholder in place; the count is still
		// lowered below.
		Texture2D downloaded = string.IsNullOrEmpty(www.error) ? www.texture : null;
		if (downloaded != null)
		{
			// Re-encoded into a new RGB24 texture so that only this owned copy stays alive after
			// the download is destroyed.
			Texture2D texture = new Texture2D(1, 1, TextureFormat.RGB24, false);
			texture.LoadImage(downloaded.EncodeToJPG(100));
			Destroy(downloaded);
			if (_photoTexture != null)
			{
				Destroy(_photoTexture);
			}
			_photoTexture = texture;
			Photo.texture = texture;
		}
		_giftToFriendPopup.loadedFriendObjectCount--;
		_nowProcess = false;
	}

	public void SelectFriends()
	{
		GiftToFriendPopup giftPopup = PopupManager.Instance.GetPopup("GiftToFriendPopup", false) as GiftToFriendPopup;
		// Only one friend can be selected: the other selections are cleared, then this row
		// toggles, and currentTargetID becomes this player or -1 when it is unchecked.
		giftPopup.ClearSelectedFriend();
		giftCheckMark.isOn = !giftCheckMark.isOn;
		giftPopup.currentTargetID = (giftCheckMark.isOn) ? _playerID : -1;
	}
}
