/*
 * Fills one row of a Facebook friend list. Initialize copies the friend's id and name, shows the
 * default male profile image, and asks FacebookManager to load the friend's picture. The loaded
 * picture comes back through GetFacebookProfilePicture. Checkbox clicks are passed to the invite
 * popup only while that popup is showing.
 */
using UnityEngine;
using UnityEngine.UI;

public class FBFriendItem : MonoBehaviour
{
		public Toggle Checkbox;
		public Text FName;
		public RawImage Photo;

		public string userFullName;
		public string id;
		
		//-----------------------------------------------------------------------
		public void GetFacebookProfilePicture(string url, Texture2D texture)
		{
				if (texture != null)
				{
						Texture2D profileTexture = new Texture2D(1, 1, TextureFormat.RGB24, false);
						// Re-encodes the received texture as a full-quality JPEG and loads it into
						// a new 1x1 RGB24 texture, which LoadImage resizes to the picture's size.
						profileTexture.LoadImage(texture.EncodeToJPG (100));

						if (Photo != null)
						{
								Photo.texture = profileTexture;
						}
				}
				else
				{
						// A null texture makes it ask for the same URL again with itself as the
						// callback, so it keeps retrying while loads return null.
						FacebookManager.instance.LoadPicture(url, GetFacebookProfilePicture);
				}
		}
		
		//-----------------------------------------------------------------------
		public void Initialize(FacebookFriendData friendData)
		{
				id = friendData.id;
				userFullName = friendData.name;
				FName.text = friendData.name;
				Photo.texture = SpriteResourceManager.Instance.profileManImage;
				
				FacebookManager.instance.LoadPicture(friendData.picture.data.url, GetFacebookProfilePicture);
		}
		
		//-----------------------------------------------------------------------
		public void Checkbox_Click()
		{ 
				// Does nothing unless the invite popup is currently showing.
				if (PopupManager.Instance.IsShowPopups ("NewFaceBookInvitePopup")) {
						var item = (PopupManager.Instance.GetPopup ("NewFaceBookInvitePopup") as NewFaceBookInvitePopup);
						item.OnCheck ();			
				}
		}
}
