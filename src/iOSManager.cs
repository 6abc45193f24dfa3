/*
 * Unity-side wrapper for native iOS functions linked into the app: in-app purchase, image picking,
 * SMS and email. BuyItem remembers the product ID, key and price of the current purchase. The
 * native side reports back through ResultBuyItem, which either hands the result to the AyamBank
 * callback or saves it and forwards it to the server. The image callbacks and getDeviceToken
 * receive the other native results.
 */
using UnityEngine;
using System.Runtime.InteropServices;
using System;

public class iOSManager : MonoBehaviour 
{
	/// <summary>
	/// "__Internal" binds to functions compiled into the iOS app itself.
	/// </summary>
	[DllImport ("__Internal")] 
	private static extern void iOSInAppInit ();
	
	[DllImport ("__Internal")] 
	private static extern void iOSBuyItem (string strProductId);

	[DllImport ("__Internal")] 
	private static extern void iOSRestoreCompletedTransactions ();

	[DllImport ("__Internal")] 
	private static extern void GalleryPlusGOpen ();

	[DllImport ("__Internal")] 
	private static extern void GalleryPlusCOpen ();

	[DllImport ("__Internal")] 
	private static extern void MobilePlusOpenSMS (string smsMss);

	[DllImport ("__Internal")] 
	private static extern void MobilePlusOpenEmail (string titleMss, string bodyMss);
	
	private static iOSManager _instance;

	private string strLog = "Unity3D iOS";
	public string strPostMsg = string.Empty;
	private string mInAppProductID = string.Empty;
	private string mInAppProductkey = string.Empty;
	private float mInAppTapjoyPrice = 0;

	[HideInInspector]
	public System.Action<string> OnImagePicked;
	[HideInInspector]
	public System.Action<string> OnImageCancel;
	[HideInInspector]
	public System.Action<string> OnIOSBillingFailed;
	[HideInInspector]
	public System.Action<string> OnIOSBillingAyamBank;

	// Singleton 객체를 리턴한다. 기존 것을 리턴하거나, 없으면 생성해준다.
	public static iOSManager GetInstance() 
	{
		// Creates the GameObject on first use; nothing here keeps it across scene loads.
		if (_instance == null) 
		{
			_instance = new GameObject("iOSManager").AddComponent<iOSManager>();
		}
		return _instance;
	}
	
	public void InAppInit() 
	{
		iOSInAppInit();
	}
	
	/// <summary>
	/// This overload replaces only the product ID, so the key and price from an earlier purchase
	/// stay as they were.
	/// </summary>
	public void BuyItem(string strProductId)
	{
		mInAppProductID = strProductId;
		iOSBuyItem(strProductId);
	}


	/// <summary>
	/// Only one purchase is tracked at a time, and a new call overwrites the fields that
	/// ResultBuyItem reads.
	/// </summary>
	public void BuyItem(string strProductId, string strProductkey, float tapjoyPrice = 0)
	{
		Debug.Log("BuyItem strProductId : " + strProductId + " " + strProductkey);

		mInAppProductID = strProductId;
		mInAppProductkey = strProductkey;
		mInAppTapjoyPrice = tapjoyPrice;
		iOSBuyItem(strProductId);
	}
	
	public void ResultBuyItem(string strResult)
	{
		Debug.Log("ResultBuyItem : " + strResult);

		// Failure and cancel go to OnIOSBillingFailed, which must be set because it is invoked
		// without a null check.
		if(strResult.Equals("failedIAP") || strResult.Equals("cancelIAP"))
		{
			OnIOSBillingFailed (strResult);
			return;
		}

		// With an AyamBank callback set, only "result;productID" is passed on, and nothing is
		// saved or sent to the server.
		if(OnIOSBillingAyamBank != null)
		{
			string param = strResult+";"+mInAppProductID;
			OnIOSBillingAyamBank(param);
		} else {
			// Saved as result;productID;key;price before the server call, e.g. a price of 4.99
			// ends the string with ";4.99".
			PlayerPrefs.SetString ("IOSBuyItem", strResult+";"+mInAppProductID+";"+mInAppProductkey+";"+mInAppTapjoyPrice);
			PlayerPrefs.Save();

			ServerManager.Instance.IOSInApp(strResult, mInAppProductID, mInAppProductkey, mInAppTapjoyPrice);
		}
	}

	public void RestoreCompletedTransactions()
	{
		iOSRestoreCompletedTransactions ();
	}

	public void ResultRestoreItem(string strRestoreItemId)
	{
	}

	public string getInAppProductID()
	{
		return mInAppProductID;
	}
	
	public void galleryPickerOpen()
	{
		GalleryPlusGOpen();
	}
	
	public void cameraPickerOpen()
	{
		GalleryPlusCOpen();
	}
	
	public void resultImage( string ingData )
	{
		// Both image callbacks are invoked without a null check, so a subscriber must be set
		// before a picker opens.
		OnImagePicked(ingData);	
	}
	
	public void cancelImage( string error )
	{
		OnImageCancel(error);
	}

	public void sendSMS(string sMss)
	{
		MobilePlusOpenSMS(sMss);
	}
	
	public void sendEmail(string tMss, string bMss)
	{
		MobilePlusOpenEmail(tMss, bMss);
	}
	
	public void getDeviceToken(string deviceToken)
	{
		Debug.Log ("Device Id = " + deviceToken);
		// Stored as the APNs key on ServerManager.
		ServerManager.Instance.apnsKey = deviceToken;

	}

	public void SetLog(string _strLog)
	{
		strLog = _strLog;
	}

	public string GetLog()
	{
		return strLog;
	}
}
