/*
 * Wraps the Facebook SDK in a lazily created singleton that survives scene loads. The two login
 * methods request read permissions and report through onAuthResult and onAuthCancel.
 * LoadMyFacebookData fetches the profile, sets an unknown gender to Other, then pages through
 * friends until no next link remains, firing onLoadMyFacebookInfo once. Errors log out and clear
 * IsLoadedUserInfo, and some paths also clear saved prefs and the player photo. It also builds
 * picture URLs and downloads textures in coroutines.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using Facebook.Unity;
using Facebook.MiniJSON;

using Newtonsoft.Json;

public class FacebookManager : MonoBehaviour
{
	static FacebookManager _instance = null;
	public static FacebookManager instance {
		get { 
			// With no instance, a new GameObject is created. AddComponent runs Awake at once,
			// which persists it and starts SDK init.
			if (_instance == null) {
				GameObject obj = new GameObject("FacebookManager");
				_instance = obj.AddComponent<FacebookManager>();
			}
			return _instance;
		}
	}

	protected Texture2D lastResponseTexture;
	protected string lastResponse = string.Empty;

	[HideInInspector]
	public FacebookUserInfo myFacebookInfo = new FacebookUserInfo();
	[HideInInspector]
	public FaceBookMyFriend myFacebookFriend = new FaceBookMyFriend();

	public Action onAuthResult;
    public Action onAuthCancel;
	public Action onGetFacebookUserData;
	public Action onLoadMyFacebookInfo;

	[HideInInspector]
	public bool IsLoadedUserInfo = false;

	public bool IsInit {
		get {
			return FB.IsInitialized;
		}
	}

	public bool IsAuth {
		get {
			return FB.IsLoggedIn;
		}
	}

	void OnQuitApplication() {
		Destroy(gameObject);
	}

	#region Init
	void Awake() {
		DontDestroyOnLoad(gameObject);
		FB.Init(CallbackInit, CallbackHideUnity);
	}

	void CallbackInit() {
		FB.ActivateApp();
		Debug.Log("GraphApiVersion: " + FB.GraphApiVersion);
	}

	void CallbackHideUnity(bool isGameShown) {
	}
	#endregion

	#region Authentication
	public void Login() {
		FB.LogInWithReadPermissions(new List<string> (){ "public_profile,email,user_friends" }, CallbackLogin);
	}

    public void LoginFromLoading() {
        FB.LogInWithReadPermissions(new List<string> (){ "public_profile,email,user_friends" }, CallbackLoginFromLoading);
    }

	/// <summary>
	/// onAuthResult fires in every case, including errors and cancels. Only an error shows a popup.
	/// </summary>
	void CallbackLogin(ILoginResult result) {
		if (result.Error != null) {
			lastResponse = "Error Response:\n" + result.Error;
            PopupManager.Instance.ShowNotificationPopup(StringDataManager.GetString("POPUPS", "FB_LOGIN_ERROR"));
		} else if (!FB.IsLoggedIn) {
			lastResponse = "FB.IsLoggedIn: " + FB.IsLoggedIn;
		} else {
			lastResponse = "Login was successful!";
		}
        Debug.Log("lastResponse : " + lastResponse);
		if(onAuthResult != null) {
			onAuthResult();
		}
	}

    /// <summary>
    /// On an error or cancel, onAuthCancel fires and then onAuthResult fires as well.
    /// </summary>
    void CallbackLoginFromLoading(ILoginResult result) {
        if (result.Error != null) {
            lastResponse = "Error Response:\n" + result.Error;
            if (onAuthCancel != null) {
                onAuthCancel();
            }
        } else if (!FB.IsLoggedIn) {
            lastResponse = "Login cancelled by Player";
            if (onAuthCancel != null) {
                onAuthCancel();
            }

        } else {
            lastResponse = "Login was successful!";
        }
        Debug.Log("lastResponse : " + lastResponse);
        if(onAuthResult != null) {
            onAuthResult();
        }
    }

	public void Logout() {
		FB.LogOut();
	}
	#endregion

	#region GetDataFromFB
	/// <summary>
	/// Clears old friend lists first. The two callbacks differ only on error: the loading path
	/// deletes prefs and the player photo, while the other shows a popup.
	/// </summary>
	public void LoadMyFacebookData(bool isFromLoading = false) {
		if (myFacebookInfo.invitable_friends.data.Count > 0)
			myFacebookInfo.invitable_friends.data.Clear();
		if (myFacebookInfo.friends.data.Count > 0)
			myFacebookInfo.friends.data.Clear();
        if (isFromLoading) {
            FB.API("/me?fields=id,first_name,last_name,gender,token_for_business,email", HttpMethod.GET, GetMyFacebookDataFromLoading);
        }
        else {
            FB.API("/me?fields=id,first_name,last_name,gender,token_for_business,email", HttpMethod.GET, GetMyFacebookData);
        }
	}

	void GetMyFacebookData(IGraphResult result) {
		if (result.Error != null) {
            PopupManager.Instance.ShowNotificationPopup(StringDataManager.GetString("POPUPS", "FB_LOGIN_ERROR"));
			if (FB.IsLoggedIn) {
				Debug.Log("FB.IsLoggedIn : " + FB.IsLoggedIn);
				FB.LogOut();
			}
			// The callback still fires so a waiting caller can hide its spinner.
			IsLoadedUserInfo = false;
			if (onLoadMyFacebookInfo != null)
				onLoadMyFacebookInfo();
			return;
		}
		Debug.Log("GetMyFacebookData : " + result.RawResult);
		// Set before the friends load. A friends error sets it back to false.
		IsLoadedUserInfo = true;
		myFacebookInfo = JsonConvert.DeserializeObject<FacebookUserInfo>(result.RawResult);
		// A missing or unknown gender becomes "Other" so later enum parsing has a value.
		GenderType parsedGender;
		// Case is ignored. A null gender, or one not named in GenderType, becomes Other.
		if(!System.Enum.TryParse(myFacebookInfo.gender, true, out parsedGender)) {
			myFacebookInfo.gender = "Other";
		}
		GetFriends();
	}

	void GetFriends() {
        // Each page holds up to 1000 friends, and later pages use the next link.
        FB.API("/me/friends?fields=id,name,last_name,gender,picture.width(100).height(100)&limit=1000", HttpMethod.GET, OnGetFriends);
	}

    /// <summary>
    /// next is the full paging path from the previous response.
    /// </summary>
    void GetFriends(string next) {
        FB.API(next, HttpMethod.GET, OnGetFriends);
    }

	/// <summary>
	/// Each page is appended, and the chain goes on until next is empty. Friends from earlier pages
	/// stay after an error.
	/// </summary>
	public void OnGetFriends(IGraphResult result) {
		if (result.Error != null) {
			if (FB.IsLoggedIn) {
				Debug.Log("FB.IsLoggedIn : " + FB.IsLoggedIn);
				FB.LogOut();
			}
			instance.DeletePrefs();
			ServerManager.Instance.PlayerPhoto = null;
			IsLoadedUserInfo = false;
			if (onLoadMyFacebookInfo != null)
				onLoadMyFacebookInfo();
			return;
		}
		FacebookFriends friends = JsonConvert.DeserializeObject<FacebookFriends>(result.RawResult);
		myFacebookInfo.friends.data.AddMany(friends.data);
        if (string.IsNullOrEmpty(friends.next)) {
            if (onLoadMyFacebookInfo != null)
                onLoadMyFacebookInfo();
        }
        else {
            GetFriends(friends.next);
        }
	}
	void GetMyFacebookDataFromLoading(IGraphResult result) {
		if (result.Error != null) {
            Debug.Log ("GetMyFacebookDataFromLoading error : " + result.Error);
			if (FB.IsLoggedIn) {
				Debug.Log("FB.IsLoggedIn : " + FB.IsLoggedIn);
				FB.LogOut();
			}
			instance.DeletePrefs();
			ServerManager.Instance.PlayerPhoto = null;
			IsLoadedUserInfo = false;
			if (onLoadMyFacebookInfo != null)
				onLoadMyFacebookInfo();
			return;
		}
		IsLoadedUserInfo = true;
		myFacebookInfo = JsonConvert.DeserializeObject<FacebookUserInfo>(result.RawResult);
		GenderType parsedGender;
		if(!System.Enum.TryParse(myFacebookInfo.gender, true, out parsedGender)) {
			myFacebookInfo.gender = "Other";
		}
        GetFriends();
	}
	#endregion

	/// <summary>
	/// Returns the data list under the friends key, or an empty list when it is absent.
	/// </summary>
	List<object> DeserializeJSONGameFriends(string response) {
		var rootNode = Json.Deserialize(response) as Dictionary<string, object>;
		object members;
		List<object> reusult = new List<object>();
		if(rootNode.TryGetValue("friends", out members)) {
			reusult = (List<object>)((Dictionary<string, object>)members)["data"];
		}
		return reusult;
	}
	/// <summary>
	/// Same as above for the invitable_friends key.
	/// </summary>
	List<object> DeserializeJSONFriends(string response) {
		var rootNode = Json.Deserialize(response) as Dictionary<string, object> ;
		object members;
		List<object> reusult = new List<object>();
		if(rootNode.TryGetValue("invitable_friends", out members)) {
			reusult = (List<object>)((Dictionary<string, object>)members)["data"];
		}
		return reusult;
	}

	public void GetUserFacebookData(IGraphResult result) {
	}
	/// <summary>
	/// Resets the selected play-now id to -1 and removes the saved keys. Save writes the deletions
	/// at once.
	/// </summary>
	public void DeletePrefs() {
		GlobalVariables.selectedPlayNowData.id = -1;
		PlayerPrefs.DeleteKey("CapsaSaveData");
		PlayerPrefs.DeleteKey("AccountType");
		PlayerPrefs.DeleteKey("GoogleEmail");
		PlayerPrefs.DeleteKey("CachedPopupList");
		PlayerPrefs.Save();
	}

	public string DeserializePictureURLObject(string result) {
		FacebookPicture data = JsonConvert.DeserializeObject<FacebookPicture>(result);
		return data.data.url;
	}

	public delegate void LoadPictureCallback (string url, Texture2D texture);

	/// <summary>
	/// Adds each non-null parameter in the order type, width, height. For example, "normal", 100
	/// and 100 give picture?&amp;type=normal&amp;width=100&amp;height=100.
	/// </summary>
	public string GetPictureURL(string facebookID, int? width = null, int? height = null, string type = null) {
		StringBuilder url = new StringBuilder();

		url.Append("http://graph.facebook.com/");
		url.Append(facebookID);
		url.Append("/picture?");
		if (type != null) {
			url.Append("&type=");
			url.Append(type);
		}
		if (width != null) {
			url.Append("&width=");
			url.Append(width);
		}
		if (height != null) {
			url.Append("&height=");
			url.Append(height);
		}
		return url.ToString();
	}

	public void LoadProfileImage(string ID, LoadPictureCallback loadPictureCallback) {
		string URL = GetPictureURL(ID, 100, 100, "normal");
		StartCoroutine(OnLoadPicture(URL, loadPictureCallback));	
	}

	public void LoadPicture(string URL, LoadPictureCallback loacPictureCallback) {
		StartCoroutine(OnLoadPicture(URL, loacPictureCallback));	
	}

	/// <summary>
	/// The callback gets the URL back so the caller can match the texture to its request.
	/// </summary>
	IEnumerator OnLoadPicture(string URL, LoadPictureCallback loadPictureCallback) {
		WWW www = new WWW(URL);
		yield return www;
		loadPictureCallback(URL, www.texture);
	}
}
