/*
 * Bridges an Android Java plugin for Weltanix payments. Start fetches the plugin object,
 * PaymentWeltanix starts a payment by calling a named Java method, and onPurchaseResult turns the
 * returned JSON into a server payment request. When the server answers, OnRequestPaymentWeltaNix
 * reloads user data and refreshes whichever coin displays and popups are open. The referrer
 * accessors read and clear a field on the same plugin object.
 */
using UnityEngine;
using Newtonsoft.Json;

public class WeltanixManager : MonoBehaviour
{
	public static WeltanixManager Instance;

	AndroidJavaObject AndroidPlugin;

	#region MonoBehaviour functions

	void Start()
	{
		Instance = this; 
		// Attaches the current thread to the JVM before Initiate makes any Java calls.
		AndroidJNI.AttachCurrentThread ();
		DontDestroyOnLoad(this);

		// A failed lookup leaves AndroidPlugin null, and the later Call, Get and Set methods need
		// it set.
		Initiate ();
	}

	private void Destroy()
	{
		if (AndroidPlugin != null) 
		{
			AndroidPlugin.Dispose ();
		}
	}

	public class ResultWeltanix
	{
		public string RESULT_CODE;
		public string ORDER_NO;
		public string APP_PARAM;
		public string COUPON_SEQ;
		public string ITEM_SEQ_ENC;
		public string ITEM_NAME;
		public string APP_SEQ_ENC;
		public string APP_IN_CRCY_PRC;
		public string COUPON_HASH_DATA;
	}

	#endregion

	#region Public functions

	/// <summary>
	///  Obtains the Android plugin instance
	/// </summary>
	/// <returns>The init state. 0 : Success, -1 : Failed</returns>
	private int Initiate()
	{
		//클래스 초기화.
		AndroidJavaClass jniRequestClass = new AndroidJavaClass("com.google.firebase.MessagingUnityPlayerActivity");
		if (jniRequestClass != null) 
		{
			// Reads the Java class's static field named instance, then releases the class handle.
			AndroidPlugin = jniRequestClass.GetStatic<AndroidJavaObject>("instance");
			Debug.Log ("AndroidPlugin " + AndroidPlugin == null );
			jniRequestClass.Dispose ();
			if(AndroidPlugin == null)
			{
				Debug.Log ("AndroidPlugin == null");
				return -1;
			} 

			return 0; 
		}
		return -1;
	}

	public void onPurchaseResult(string strParam)
	{
		Debug.Log("RequestPaymentWeltaNix: " + strParam );
		// Plugin result arrives as JSON whose keys match the ResultWeltanix field names.
		ResultWeltanix result = JsonConvert.DeserializeObject<ResultWeltanix> (strParam);

		ServerManager.Instance.SendProtocol(new RequestPaymentWeltaNix(OnRequestPaymentWeltaNix, result));
	}

	public void OnRequestPaymentWeltaNix(string json)
	{
		// The json argument is not read; balances come from the fresh user data and the scene
		// refresh.
		ServerManager.Instance.SendProtocol(new GetUserData());

		if(SceneManager.CurrentScene is StoreScene)
		{
			StoreScene sc = SceneManager.CurrentScene as StoreScene;
			sc.UpdateCoin ();
		}


              

		if (SceneManager.CurrentScene is MainMenuScene)
		{
			MainMenuScene sc = SceneManager.CurrentScene as MainMenuScene;
			sc.UpdateCoin ();
		}

        // Closes AyamBankPopup and reloads card packs, but only for popups that are currently
        // shown.
        if (PopupManager.Instance.IsShowPopups ("AyamBankPopup")) {
            AyamBankPopup popup = PopupManager.Instance.GetPopup("AyamBankPopup") as AyamBankPopup;
            popup.closeClick();
        }


        if (PopupManager.Instance.IsShowPopups ("CardPackPopup")) {
            CardPackPopup cardPackPopup = PopupManager.Instance.GetPopup ("CardPackPopup") as CardPackPopup;
            cardPackPopup.GetUserCardPack ();
        }
    }

	public void PaymentWeltanix(string methodName, string paramValue, string appParam, string cpSEQ, string AppSEQ, string Country)
	{
		// Passes the five strings, in order, to the Java method named methodName.
		AndroidPlugin.Call (methodName, paramValue, appParam, cpSEQ, AppSEQ, Country);
	}

	public string GetReferrer()
	{
		return AndroidPlugin.Get<string> ("referrer");
	}

	public void SetReferrer()
	{
		// Clears the referrer to an empty string, so a later GetReferrer returns empty.
		AndroidPlugin.Set<string>("referrer", string.Empty);
	}
	#endregion
}
