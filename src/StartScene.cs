using UnityEngine;

public class StartScene : Scene
{
    void Start()
    {
        // The app ID and secret must be set to real values before building.
        com.vitiglobal.cashtree.sdk.Cashtree.Init(
           "YOUR_CASHTREE_APP_ID",
           /**
            * NOTE:
            * Replace this with your app's client secret.
            *
            * In a production app, the client secret ideally should not
            * be compiled directly into your app code, since this code can
            * be reverse engineered. To prevent this potential security flaw,
            * you should connect to your own server and initialize the Cashtree SDK
            * with your client secret after manual authentication.
            * For example, instead of having this key in your static configuration file,
            * call your server, use some basic authentication or a session key,
            * and get the client secret in return.
            */
           "YOUR_CASHTREE_CLIENT_SECRET"
        );

        UnityEngine.Advertisements.Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID");            //유니티 광고 관련 초기화.

        // 999 marks that a language was already chosen; any other stored value sends the player to
        // language selection first.
        if(PlayerPrefs.GetInt("LanguageSelect", 0) != 999)
        {
            SceneManager.LoadScene("LanguageScene");
        }
        else
        {
            SceneManager.LoadScene("LoadingScene");
        }
    }
}
