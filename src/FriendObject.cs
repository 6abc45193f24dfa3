/*
 * Drives a single friend entry. Setup stores the player ID and gender and picks a green or grey
 * status sprite. GetProfilePicture is a coroutine that downloads that player's photo by ID and
 * falls back to a gender default image. On_Click opens the player's profile popup with whatever
 * picture is shown at that moment. Both later methods read the ID and gender that Setup stores, so
 * Setup has to run first.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class FriendObject : MonoBehaviour
{
    public RawImage ProfilePicture;
    public Image OnlineStatusIndicator;
    int playerID;
    GenderType Gender;

    public void Setup(int PlayerID, bool isOnline, GenderType playerGender)
    {
        playerID = PlayerID;
        Gender = playerGender;

        if(isOnline) 
        {
            OnlineStatusIndicator.sprite = Resources.Load<Sprite>("Images/led_green");
        }     
        else
        {
            OnlineStatusIndicator.sprite = Resources.Load<Sprite>("Images/led_grey");
        }
    }
    public void SetProfilePicture(Texture2D newProfilePicture)
    {
        ProfilePicture.texture = newProfilePicture;
    }

    public IEnumerator GetProfilePicture()
    {
        // The URL is the content server base plus the ID and ".jpg", with a random t value from 0
        // to 999 so repeated calls use different URLs; for ID 42 it ends in "42.jpg?t=N".
        string photoURL = ServerManager.Instance.contentServerUrl + playerID.ToString() + ".jpg?t=" + Random.Range(0, 1000);

        WWW WebServer = new WWW(photoURL);
        yield return WebServer;
        // On a download error nothing is changed, so the current texture stays in place.
        if (string.IsNullOrEmpty(WebServer.error))
        {
            if(WebServer.texture != null)
            {                
                // The downloaded image is re-encoded as JPG and loaded into a fresh 1x1 RGB24
                // texture, which LoadImage resizes to the image's real dimensions.
                Texture2D profileTexture = new Texture2D(1, 1, TextureFormat.RGB24, false);
                profileTexture.LoadImage(WebServer.texture.EncodeToJPG(100));
                ProfilePicture.texture = profileTexture;
            }
            else
            {
                // Any gender other than Male gets the woman image.
                if(Gender == GenderType.Male)
                    ProfilePicture.texture = SpriteResourceManager.Instance.profileManImage;
                else
                    ProfilePicture.texture = SpriteResourceManager.Instance.profileWomanImage;
            }
        }
    }

    public void On_Click()
    {
        // An ID of zero or below means no player was set up, so the click does nothing.
        if (playerID <= 0)
            return;

        // Measures the wall-clock time spent on the sound and popup calls and writes it into
        // ServerManager's testMessage as seconds.
        System.DateTime start = System.DateTime.Now;

        SoundManager.instance.PlayButtonSound();
        PopupManager.Instance.ShowPlayerProfilePopup(playerID, ProfilePicture.texture, null);

        long elapsedTicks = System.DateTime.Now.Ticks - start.Ticks;
        System.TimeSpan elapsedSpan = new System.TimeSpan(elapsedTicks);
        ServerManager.Instance.testMessage = "Elapsed time before sending to server : " + elapsedSpan.TotalSeconds + " second(s)\n";
    }
}
