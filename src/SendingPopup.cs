/*
 * Loading popup shown while data is sent to the server; callers end it with Successful or Failed,
 * each waiting one second before hiding, and success also sets up the room's waiting panel.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class SendingPopup : Popup {

	public Text loadingText;

	public Animator chipAni;

	public Image image;

	public override void Show()
	{
		image.enabled = false;

		base.Show();

		loadingText.text = "Sending Data to Server";
		loadingText.color = Color.yellow;

		// Random.Range with ints excludes the upper bound, so this picks ChipLoading1 to
		// ChipLoading4.
		string playAniName = "ChipLoading" + Random.Range(1, 5);
		chipAni.Play(playAniName);
	}

	public override void Hide()
	{
		image.enabled = false;

		base.Hide ();
	}

	public void Successful()
	{
		StartCoroutine(SuccessProcess());
	}

	IEnumerator SuccessProcess()
	{
		yield return new WaitForSeconds(1.0f);

		RoomScene.Instance.arrangeCard.HideArrangeCards();

		// The waiting panel appears only when no round is being played.
		if(!RoomScene.Instance.isPlaying)
		{
			RoomScene.Instance.SetActiveWaitPanel(true);

			if(GlobalVariables.isTournament)
			{
				RoomScene.Instance.waitText.text = StringDataManager.GetString("INROOM", "WAITING_OTHERS_BET");
			}
			else
			{
				RoomScene.Instance.waitText.text = StringDataManager.GetString("INROOM", "WAITING_OTHERS_FINISH");
			}
		}

		Hide();
	}

	public void Failed()
	{
		// Hiding이 이미 발동되면 실행못함
		if(gameObject.activeSelf)
		{
			StartCoroutine(FailProcess());
		}
	}

	IEnumerator FailProcess()
	{
		loadingText.text = "Send failed";
		loadingText.color = Color.red;

		yield return new WaitForSeconds(1.0f);

		Hide();
	}
}
