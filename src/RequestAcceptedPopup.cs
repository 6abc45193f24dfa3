/*
 * Shows a notice that a friend request was accepted, with the player's nickname, league frame and
 * profile photo, then slides it in, holds it, fades it out and hides it. Show(int, ...) starts
 * GetProfilePicture, which starts StartAnimSequence once the download finishes, so the animation
 * waits for the photo or its fallback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RequestAcceptedPopup : Popup
{
    public float endY; public Transform bgTrans; public Text Nickname; public RawImage Photo; public Image frame;

    public Text MessageText;

    void SetupString()
    {
        MessageText.text = StringDataManager.GetString("POPUPS", "REQUESTACCEPTED_MESSAGE");
    }

    public override void Show()
    {
        base.Show();
    }

    public void Show(int PlayerID, string playerNickname, GenderType playerGender, int LeagueGrade, int LeagueDivision)
    {
        SoundManager.instance.Play(SoundManager.Channel.SFX, "request_friend_popup");

        SetupString();
        Nickname.text = playerNickname;

        base.Show();


        // A grade of zero or below hides the frame; otherwise CapsaUtilities maps grade and
        // division to an index into leagueFrameList.
        if (LeagueGrade > 0)
        {
            frame.gameObject.SetActive(true);
            int frameIndex = CapsaUtilities.GetLeagueFrameIndex(LeagueGrade, LeagueDivision);
            frame.sprite = SpriteResourceManager.Instance.leagueFrameList[frameIndex];
        }
        else
        {
            frame.gameObject.SetActive(false);
        }

        StartCoroutine(GetProfilePicture(PlayerID, playerGender));
    }

    public IEnumerator GetProfilePicture(int PlayerID, GenderType playerGender)
    {
        // The t parameter adds a random number from 0 to 999, so repeated requests for the same
        // player usually use different URLs.
        string photoURL = ServerManager.Instance.contentServerUrl + PlayerID + ".jpg?t=" + Random.Range(0, 1000);
        WWW WebServer = new WWW(photoURL);
        yield return WebServer;

        if (string.IsNullOrEmpty(WebServer.error))
        {
            if (WebServer.texture != null)
            {
                // The downloaded texture is encoded to JPG at quality 100 and loaded into a new
                // texture, which LoadImage resizes from 1x1 to the image size.
                Texture2D tex2D = new Texture2D(1, 1, TextureFormat.ARGB32, false);
                byte[] pngData = ImageConversion.EncodeToJPG(WebServer.texture, 100);
                ImageConversion.LoadImage(tex2D, pngData);
                Photo.texture = tex2D;
            }
            else
            {
                if(playerGender == GenderType.Male)
                    Photo.texture = SpriteResourceManager.Instance.profileManImage;
                else
                    Photo.texture = SpriteResourceManager.Instance.profileWomanImage;
            }
        }
        else
        {
            // A failed request, like a missing texture above, falls back to the gender's default
            // picture.
            if (playerGender == GenderType.Male)
                Photo.texture = SpriteResourceManager.Instance.profileManImage;
            else
                Photo.texture = SpriteResourceManager.Instance.profileWomanImage;
        }

        StartCoroutine(StartAnimSequence());
    }

    IEnumerator StartAnimSequence()
    {
        float alpha = 1.0f;
        GetComponent<CanvasGroup>().alpha = alpha;

        Vector3 startingPos = bgTrans.localPosition;
        // The target sets x and z to 0 whatever the start, and sits 110 units below the start
        // height.
        Vector3 destinationPos = new Vector3(0, startingPos.y - 110);

        for (int i = 0; i < 100; i++)
        {
            // t runs from 0.01 to 1.0, so the last step lands exactly on destinationPos; each wait
            // lasts at least a frame, so the slide takes about 100 frames.
            bgTrans.localPosition = Vector3.Lerp(startingPos, destinationPos, (i + 1) / 100f);
            yield return new WaitForSeconds(0.002f);
        }

        yield return new WaitForSeconds(2);

        for (int i = 0; i < 100; i++)
        {
            // 100 steps of 0.01 bring alpha from 1 to about 0 over roughly a second.
            alpha -= 0.01f;
            GetComponent<CanvasGroup>().alpha = alpha;
            yield return new WaitForSeconds(0.01f);
        }

        this.Hide();

        // Restoring the start position lets the next showing slide from the same place.
        bgTrans.localPosition = startingPos;
    }
}
