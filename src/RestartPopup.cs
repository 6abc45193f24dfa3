/*
 * Shows a disconnect notice with a restart button that reloads LoadingScene. Each Show logs the
 * event to Crashlytics and Answers first, then hides itself again if LauncherReconnectPopup is
 * already showing.
 */
using System;
using System.Collections.Generic;
using Fabric.Answers;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class RestartPopup : Popup {
	public Text DescriptionText;
	public Text RestartText;

	void SetupString(){
		DescriptionText.text = StringDataManager.GetString("POPUPS","IOS_ONLY_DISCONNECT_POPUP");
	}

	public override void Show(){
		StopAllCoroutines();
		base.Show();
		CrashlyticsLog.SetKeyValue("RestartPopup","ShowRestartPopup DisconnectAllServer");
		CrashlyticsLog.RecordCustomException("NETWORK_ERROR","ShowRestartPopup",Environment.StackTrace);
		Dictionary<string,object> restarttime = new Dictionary<string, object>();
		restarttime.Add("Time",DateTime.Now);
		Answers.LogCustom("Show RestartPopup",restarttime);

		// The logging above still happens when the popup hides itself here.
		if(PopupManager.Instance.IsShowPopups("LauncherReconnectPopup"))
		{
			Hide();
		}
		else
		{
			SetupString();
		}
	}

	public void RestartClick(){
		SoundManager.instance.PlayButtonSound();
		SceneManager.LoadScene("LoadingScene");
	}
}
