/*
 * Payback tab panel: Show lays out the non-VIP, open-now or open-in state from the lounge data,
 * and for VIPs fills the progress bar, amounts and medal. Claiming sends a request only when
 * canTake is 1; the reply shows a result popup, resets this panel and the lounge tab, then
 * refreshes user data.
 */
using UnityEngine;
using UnityEngine.UI;

public class VIPPayback : MonoBehaviour
{
	public VIPLounge vipLounge;
	public GameObject nonVipButton;
	public GameObject openNowButton;
	public Animation boxAni;
	public GameObject openInButton;
	public Text openInButtonTime;
	public GameObject paybackButton;
	public Image medal;
	public Text grade;
	public Slider vipBar;
	public Text balanceValue;
	public Text maxValue;
	public Text maxText;
	public PaybackResultPopup paybackResultPopup;

	public Text infoText;
	public Text subInfoText;
	public Text openIn;
	public Text opneNow;
	public Text opneTab;

	private GetVipLoungeData vipData;

	public void ReceivePayback(ReceiveVipPayBackInfoData receiveData)
	{
		vipData.user.payBack.canTake = receiveData.payBack.canTake;
		vipData.user.payBack.balance = receiveData.payBack.payBackBalance;
		vipData.user.payBack.max = receiveData.payBack.max;
		vipData.user.payBack.leftSec = 0f;
		boxAni.Stop();
		// Rewinds the open-now clip so a later Play starts from its first frame.
		boxAni["VipBoxOpenNow"].time = 0f;
		this.Show(vipData);
        // Show has just drawn the bar from the new balance; it is then forced empty and the
        // balance to zero.
        vipBar.value = 0f;
		balanceValue.text = "0";
	}

	public void Show(GetVipLoungeData data)
	{
		gameObject.SetActive(true);
		infoText.text = StringDataManager.GetString("VIP", "VIP_PAYBACK_INFO");
		subInfoText.text = StringDataManager.GetString("VIP", "VIP_PAYBACK_SUBINFO");
		openIn.text = StringDataManager.GetString("VIP", "VIP_PAYBACK_OPENIN");
		opneNow.text = StringDataManager.GetString("VIP", "VIP_PAYBACK_OPENNOW");
		opneTab.text = StringDataManager.GetString("VIP", "VIP_PAYBACK_TAB");

		vipData = data;
		// Kept hidden for grade 0; shown again below for any other grade.
		paybackButton.SetActive(false);
		if (data.user.vip.grade == 0)
		{
			nonVipButton.SetActive(true);
			openNowButton.SetActive(false);
			openInButton.SetActive(false);
		}
		else
		{
			nonVipButton.SetActive(false);
			if (data.user.payBack.canTake == 1)
			{
				openNowButton.SetActive(true);
				openInButton.SetActive(false);
				boxAni.Play();
			}
			else
			{
				openNowButton.SetActive(false);
				if (data.user.payBack.leftSec > 0)
				{
					openInButton.SetActive(true);
				}
				else
				{
					openInButton.SetActive(false);
				}
			}
			paybackButton.SetActive(true);
			// Example: balance 2,500 of max 10,000 gives 0.25.
			vipBar.value = (float)data.user.payBack.balance / (float)data.user.payBack.max;
			balanceValue.text = CapsaUtilities.ConvertDisplayNumberForComma(data.user.payBack.balance);
			maxValue.text = "/" + CapsaUtilities.ConvertDisplayNumberForComma(data.user.payBack.max);
			maxText.text = "MAX\n" + CapsaUtilities.ConvertDisplayNumber(data.user.payBack.max);
			// Already inside the nonzero branch, so only a negative grade reaches the else.
			if (data.user.vip.grade > 0)
			{
				// One medal per ten grades: grade 10 uses index 0, 20 uses 1, 25 also uses 1.
				int index = (int)(data.user.vip.grade * 0.1f) - 1;
				medal.sprite = SpriteResourceManager.Instance.vipMedalList[index];
				medal.enabled = true;
				grade.text = data.user.vip.title.ToUpper();		
			}
			else
			{
				medal.enabled = false;
				grade.text = string.Empty;
			}
		}
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	public void OnGetPaybackClick()
	{
        SoundManager.instance.PlayButtonSound();
		// Sends the claim only when payback is claimable; otherwise the click only plays the
		// sound.
		if (vipData.user.payBack.canTake == 1)
		{
			ServerManager.Instance.SendProtocol(new ReceiveVipPayBackInfo(OnReceivePayback));
		}
	}

	public void OnReceivePayback(ReceiveVipPayBackInfoData data)
	{
		// Order: show the claimed amount, reset this panel, reset the lounge tab tips, then reload
		// user data from the server.
		paybackResultPopup.Show(CapsaUtilities.ConvertDisplayNumberForComma(data.payBack.payBackBalance));
		this.ReceivePayback(data);
		vipLounge.ReceivePayback(data);
		ServerManager.Instance.GetUserData();
	}
}
