/*
 * Main VIP lounge popup: SetData stores the server's lounge data, opens the bonus panel and sets
 * the payback bar with its open-now or open-in tips. Tab clicks arrive through OnClickTab and show
 * one of four panels, each given the stored data. Update ticks the payback countdown once a
 * second, updating tip and panel timers, and sets canTake when it reaches zero. The payback panel
 * reports a claim back through ReceivePayback. SetData must run before tabs or Update touch the
 * stored data.
 */
using UnityEngine;
using UnityEngine.UI;

public class VIPLounge : Popup
{
	public enum VIPTabType
	{
		VIP_Bonus,
		VIP_Grade,
		VIP_Room,
		VIP_Payback,
	}

	public GradeInfo gradeInfo;
    public VIPBonus vipBonus;
    public VIPGrade vipGrade;
    public VIPRoom vipRoom;
    public VIPPayback vipPayback;
	public ChattingView chattingView;

	public Toggle bonusTab;
	public Toggle gradeTab;
	public Toggle roomTab;
	public Toggle paybackTab;

	public Text bonusText;
	public Text gradeText;
	public Text roomText;
	public Text paybackText;

	public GameObject openNowTabTip;
	public GameObject openInTabTip;
	public Text openInTabTime;

	public Slider paybackTapBar;

    public ThirdPartyListView thirdPartyListView;
    /// <summary>
    /// Lounge data from the last SetData; the countdown and payback updates write into it.
    /// </summary>
    private GetVipLoungeData vipData;

    /// <summary>
    /// Seconds until the next countdown tick; SetData sets it negative so the first tick comes on
    /// the next frame.
    /// </summary>
    private float updateTime = 1f;

    public override void Show()
    {
        base.Show();
        bonusText.text = StringDataManager.GetString("VIP", "VIP_BONUS");
        gradeText.text = StringDataManager.GetString("VIP", "VIP_GRADE");
        roomText.text = StringDataManager.GetString("VIP", "VIP_ROOM");
        paybackText.text = StringDataManager.GetString("VIP", "VIP_PAYBACK");
    }

    public override void Hide()
    {
        base.Hide();
    }

    public void OnClose()
    {
        SpecialEventController.Instance.GetSpecialEventData();
        Hide();
    }
    
    /// <summary>
    /// Called by the payback panel after a successful claim: copies the new balance, max and
    /// canTake, clears the countdown, and empties the tab bar and both tips.
    /// </summary>
    public void ReceivePayback(ReceiveVipPayBackInfoData receiveData)
    {
        Debug.Log("ReceivePayback");
        vipData.user.payBack.canTake = receiveData.payBack.canTake;
        vipData.user.payBack.balance = receiveData.payBack.payBackBalance;
        vipData.user.payBack.max = receiveData.payBack.max;
        vipData.user.payBack.leftSec = 0f;
        paybackTapBar.value = 0f;

        openNowTabTip.SetActive(false);
        openInTabTip.SetActive(false);
    }

    /// <summary>
    /// x up / y bottom
    /// </summary>
    public float SafeDivision(float x, float y)
	{
		// A zero divisor yields 0 rather than infinity or NaN, so an unset max leaves the bar
		// empty.
		if (y == 0)
		{
			return 0;
		}
		return x / y;
	}

	/// <summary>
	/// Resets the view to the bonus tab; the payback bar and tips are shown only for nonzero
	/// grades.
	/// </summary>
	public void SetData(GetVipLoungeData data)
	{
        Debug.Log("Show");
        gameObject.SetActive(true);
        vipData = data;
        gradeInfo.SetGradeInfo(data.user.vip);
        vipBonus.Show(data);
        vipGrade.Hide();
        vipRoom.Hide();
        vipPayback.Hide();
		chattingView.Setup(data);

		bonusTab.isOn = true;
		gradeTab.isOn = false;
		roomTab.isOn = false;
		paybackTab.isOn = false;

		if (data.user.vip.grade != 0)
		{
			paybackTapBar.gameObject.SetActive(true);
			// Example: balance 3000 of max 12000 fills the bar to 0.25.
			paybackTapBar.value = SafeDivision(vipData.user.payBack.balance, vipData.user.payBack.max);
			if (data.user.payBack.canTake == 1)
			{
				openNowTabTip.SetActive(true);
				openInTabTip.SetActive(false);
			}
			else
			{
				openNowTabTip.SetActive(false);
				if (data.user.payBack.leftSec > 0)
				{
					openInTabTip.SetActive(true);

					// Makes Update's countdown tick on the next frame instead of waiting out a
					// second.
					updateTime = -1f;
				}
				else
				{
					openInTabTip.SetActive(false);
				}
			}
		}
		else
		{
			paybackTapBar.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Shows or hides only the panel for type and leaves the others as they are; OnClickTab instead
	/// hides all but one.
	/// </summary>
	public void OnValueChanged(VIPTabType type, bool active)
	{
        Debug.Log("OnValueChanged");

		if (type == VIPTabType.VIP_Bonus)
		{
			if (active)
			{
				vipBonus.Show(vipData);
			}
			else
			{
				vipBonus.Hide();
			}
		}
		if (type == VIPTabType.VIP_Grade)
		{
			if (active)
			{
				vipGrade.Show(vipData); 
			}
			else
			{
				vipGrade.Hide();
			}

		}
		if (type == VIPTabType.VIP_Room)
		{
            if (active)
			{   
                vipRoom.Show(vipData);
			}
			else
			{
				vipRoom.Hide();
			}

		}
		if (type == VIPTabType.VIP_Payback)
		{
            
            if (active)
            {
                vipPayback.Show(vipData);
            }
            else
            {
                vipPayback.Hide();
            }
            
		}
	}

	public void OnClickTab(VIPTabType type)
	{
		if(type == VIPTabType.VIP_Bonus)
		{
			vipBonus.Show(vipData);
			vipGrade.Hide();
			vipRoom.Hide();
			vipPayback.Hide();
		}
		else if(type == VIPTabType.VIP_Grade)
		{
			vipBonus.Hide();
			vipGrade.Show(vipData);
			vipRoom.Hide();
			vipPayback.Hide();
		}
		else if(type == VIPTabType.VIP_Room)
		{
			vipBonus.Hide();
			vipGrade.Hide();
			vipRoom.Show(vipData);
			vipPayback.Hide();
		}
		else if(type == VIPTabType.VIP_Payback)
		{
			vipBonus.Hide();
			vipGrade.Hide();
			vipRoom.Hide();
			vipPayback.Show(vipData);
		}
	}

	public void OnBuyBecomeOurVip()
	{
        SoundManager.instance.PlayButtonSound();

        // Outside the store scene it loads the store and shows the loading popup; inside it, it
        // just closes the lounge.
        if (SceneManager.CurrentSceneName != "StoreScene")
        {
            SceneManager.LoadScene("StoreScene");
            PopupManager.Instance.ShowLoadingTransactionPopup(true, 0f);
        }
        else
        {
            Hide();
        }
    }

    /// <summary>
    /// Builds a purchase from the recommended product, promotion key 0, and asks the server for
    /// payment methods.
    /// </summary>
    private void BuyPurchase()
    {
        PurchaseData data = new PurchaseData();
        data.productCode = vipData.user.recommendProduct.productCode;
        data.productKey = vipData.user.recommendProduct.productKey;
        data.promotionKey = 0;
        data.productName = vipData.user.recommendProduct.productName;
        ServerManager.Instance.SendProtocol(new GetPayMethodList(data, thirdPartyListView));
    }

	void Update()
	{
		// updateTime is reset to 1 on each tick rather than carried over.
		updateTime -= Time.deltaTime;
		if (updateTime < 0f)
		{
			if (vipData.user.payBack.leftSec > 0)
			{
				updateTime = 1f;
				// Example: leftSec 3 at SetData shows 2 on the first frame, 1 a second later, then
				// reaches 0 and turns on the open-now tip.
				vipData.user.payBack.leftSec--;
				if (vipData.user.payBack.leftSec > 0)
				{
					int seconds = (int)vipData.user.payBack.leftSec;
					string time = CapsaUtilities.TimeLeftToString(seconds);
					openInTabTime.text = time;
					if (vipPayback.gameObject.activeSelf)
					{
						vipPayback.openInButtonTime.text = time;
					}
				}
				else
				{
					// Marks payback claimable locally and redraws the payback panel if it is open,
					// without asking the server.
					openNowTabTip.gameObject.SetActive(true);
					vipData.user.payBack.canTake = 1;
					if (vipPayback.gameObject.activeSelf)
					{
						vipPayback.Show(vipData);
					}
				}
			}
		}

		// While the chat view is showing, the back key goes to its OnCSClick; otherwise it hides
		// the lounge.
		if(AndroidKeyFunction.isBackButton())
		{
			if(chattingView.isShow)
			{
				chattingView.OnCSClick();
			}
			else
			{
				this.Hide();
			}
		}
	}
}
