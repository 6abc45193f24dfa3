/*
 * Drives the daily spin popup. Show localizes the sprites, resets the wheel and asks the server
 * for spin info, and OnGetSpinInfo then applies the free or premium layout, streak gauge and
 * countdown. A spin click sends UseFreeSpin or UsePremiumSpin while WheelRotator starts at full
 * speed, and OnSpinResult hands the result index to SpinIndicator and begins the slowdown. When
 * the indicator meets the matching handle, WheelRotator calls PlayResultAnimation, which ends in
 * SpinResultPopup. Update ticks the countdown once a second, and OnError undoes the spinning
 * layout and refetches info.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;

public class SpinPopup : Popup
{
    public Sprite titleRes;
    public Sprite freeRes;
    public Sprite spinButtonRes;
    public Sprite stopButtonRes;
    public Sprite titleResCN;
    public Sprite freeResCN;
    public Sprite spinButtonResCN;
    public Sprite stopButtonResCN;

    public List<GameObject> gradeList = new List<GameObject>();
    public List<Text> gradeNumList = new List<Text>();
    public float resultWatingTime = 15f;

    public Image titleImage;
    public Image spinButtonImage;
    public Image stopButtonImage;
    public List<GameObject> blankImageList = new List<GameObject>();
	public WheelRotator wheelRotator;
    [SerializeField] SpinIndicator indicator;
    [SerializeField] List<SpinPrizeObject> spinPrizeList;
    [SerializeField] public Button closeButton;

    [SerializeField] Text remainAvailableCount;
    [SerializeField] Text totalAvailableCount;

    [SerializeField] ToggleValue yesterdayToggle;
    [SerializeField] ToggleValue todayToggle;
    [SerializeField] ToggleValue tomorrowToggle;

    [SerializeField] GameObject toggleMessagePopup;
    [SerializeField] Text toggleText;

    public List<Sprite> numberList = new List<Sprite>();

    public GameObject subTitleFree;
    public GameObject subTitlePremium;
    public GameObject wheelBGFree;
    public GameObject wheelBGPremium;

    public GameObject wheelAniFree;
    public GameObject wheelAniPremium;

    public GameObject gaugeBGFree;
    public GameObject gaugeBGPremium;

    public GameObject eventBG;
    public Text eventNumText;
    public Image DiaImage;
    public Text spinCostText;

    public Text noticeText;
    public Text freeSpinTime;
    public Button spinButton;
    public Button stopButton;

    public ResultPopupEffect effect;
    public SpinResultPopup resultPopup;
    public GameObject resultPopupBG;
    public AyamEffect coinEffect;
    public Text coinText;

    /// <summary>
    /// Starts at the enum's default value, which Awake applies through ChangeSpinState.
    /// </summary>
    private SpinState spinState;

    public GetSpinInfoData spinInfo;
    public GetSpinResultData spinResultdata;
    public bool spinStarted = false;

    public GameObject loadingCircle;

    /// <summary>
    /// Seconds until the next countdown tick; float.MaxValue pauses ticking until OnGetSpinInfo
    /// sets it back to 1.
    /// </summary>
    private float updateTime = 1f;

    private void Awake()
    {
        ChangeSpinState(spinState);
    }

    public override void Show()
    {
        base.Show();
        noticeText.text = StringDataManager.GetString("POPUPS", "SPIN_NOTICE"); 
        loadingCircle.SetActive(true);
        // Picks CN or default sprites on each Show, so a language change takes effect the next
        // time the popup opens.
        if (StringDataManager.ActiveLanguages == Languages.CN)
        {
            titleImage.sprite = titleResCN;
            titleImage.SetNativeSize();
            subTitleFree.GetComponent<Image>().sprite = freeResCN;
            spinButtonImage.sprite = spinButtonResCN;
            stopButtonImage.sprite = stopButtonResCN;
        }
        else
        {
            titleImage.sprite = titleRes;
            titleImage.SetNativeSize();
            subTitleFree.GetComponent<Image>().sprite = freeRes;
            spinButtonImage.sprite = spinButtonRes;
            stopButtonImage.sprite = stopButtonRes;
        }
        // The reply arrives later in OnGetSpinInfo, which hides the loading circle shown above.
        ServerManager.Instance.SendProtocol(new GetSpinInfo(OnGetSpinInfo));

        RectTransform rect = GetComponent<RectTransform>();
        rect.offsetMin = new Vector2(0, 0);
        rect.offsetMax = new Vector2(0, 0);
        ChangeSpinState(SpinState.WatingSwipe);
        spinButton.interactable = true;
        coinEffect.InitEffect();
    }

    public void GetSpinInfo()
    {
        ServerManager.Instance.SendProtocol(new GetSpinInfo(OnGetSpinInfo));
    }

    public void OnGetSpinInfo(GetSpinInfoData spinInfo)
    {
        Init(spinInfo);
        SetGauge();
        // Restarting the one-second tick also resumes a countdown that Update paused with
        // float.MaxValue.
        updateTime = 1;

        loadingCircle.SetActive(false);
    }

    public void Init(GetSpinInfoData info)
    {
        spinInfo = info;
        Debug.Log(info.FreeStatus);

        // FreeStatus 1 means a free spin is available, so the cost label and diamond icon are
        // hidden. Any other value shows the premium wheel with DiaUsage as the price.
        if (info.FreeStatus == 1)
        {
            subTitleFree.SetActive(true);
            subTitlePremium.SetActive(false);
            wheelBGFree.SetActive(true);
            wheelBGPremium.SetActive(false);

            gaugeBGFree.SetActive(true);
            gaugeBGPremium.SetActive(false);

            spinCostText.gameObject.SetActive(false);
            DiaImage.gameObject.SetActive(false);
        }
        else
        {
            subTitleFree.SetActive(false);
            subTitlePremium.SetActive(true);
            wheelBGFree.SetActive(false);
            wheelBGPremium.SetActive(true);

            gaugeBGFree.SetActive(false);
            gaugeBGPremium.SetActive(true);

            spinCostText.gameObject.SetActive(true);
            spinCostText.text = info.DiaUsage.ToString();
            DiaImage.gameObject.SetActive(true);
        }
        freeSpinTime.text = CapsaUtilities.TimeLeftToString(spinInfo.NextSpinSeconds);
    }
   
    public void SetGauge()
    {
        // gradeList must hold at least seven entries. With DailyStreak 3, slots 0 to 2 show and 3
        // to 6 hide; a value of 7 or more fills all seven.
        for (int i = 0; i < 7; i++)
        {
            if (i < spinInfo.DailyStreak)
            {
                gradeList[i].gameObject.SetActive(true);
            }
            else
            {
                gradeList[i].gameObject.SetActive(false);
            }
        }
    }

    public void OnCloseButtonClick()
    {
        // A click is ignored while spinStarted is true; otherwise special event data is refreshed
        // before hiding.
        if (!spinStarted)
        {
            SpecialEventController.Instance.GetSpecialEventData();
            Hide();
        }
    }

    public void AndroidBackButtonClick()
    {
        // The close button is deactivated during a spin, and the loading circle shows while spin
        // info is pending, so the back key cannot close in either case.
        if (closeButton.isActiveAndEnabled && !loadingCircle.activeSelf)
        {
            SpecialEventController.Instance.GetSpecialEventData();
            Hide();
        }
    }

    public override void Hide()
    {
        // Stops all three effect channels so spin and result sounds do not outlive the popup.
        SoundManager.instance.Stop(SoundManager.Channel.SFX);
        SoundManager.instance.Stop(SoundManager.Channel.SFX2);
        SoundManager.instance.Stop(SoundManager.Channel.SFX3);
        base.Hide();
    }

    void Update()
    {
        updateTime -= Time.deltaTime;
        if (updateTime < 0 && spinInfo != null)
        {
            updateTime = 1;
            // Once per second the countdown drops by one. Example: a premium popup with 1 second
            // left reaches -1 on the second tick, switches to free, redraws through Init and
            // pauses ticking. A popup that is already free keeps counting below zero and redrawing
            // the text.
            spinInfo.NextSpinSeconds--;
            if (spinInfo.NextSpinSeconds < 0 && spinInfo.FreeStatus == 0)
            {
                updateTime = float.MaxValue;
                spinInfo.FreeStatus = 1;
                Init(spinInfo);
            }
            else
            {
                freeSpinTime.text = CapsaUtilities.TimeLeftToString(spinInfo.NextSpinSeconds);
            }
        }
    }

    public void ChangeSpinState(SpinState state)
    {
        spinState = state;

        // Each state only toggles the close button's enabled flag; WatingSwipe also halts the
        // wheel.
        switch (spinState)
        {
            case SpinState.WatingSwipe:
                wheelRotator.StopImmediately();
                SetButtonActive(true);
                break;
            case SpinState.RequestedServerResult:
                SetButtonActive(false);
                break;
            case SpinState.ReceivedResult:
                SetButtonActive(true);
                break;
            case SpinState.ShowResult:
                SetButtonActive(false);
                closeButton.enabled = true;
                break;
        }
    }

    public void SetAvailableCountText(int remainCount, int totalCount)
    {
        remainAvailableCount.text = remainCount.ToString();
        // For 3 and 5, the labels read "3" and "/5".
        totalAvailableCount.text = "/" + totalCount;
    }

    public void SetToggleValues(int todayListNumber)
    {
        todayToggle._value = todayListNumber;
        // Values wrap within 0 to 2. Today 0 gives yesterday 2 and tomorrow 1, and today 2 gives
        // yesterday 1 and tomorrow 0.
        yesterdayToggle._value = todayToggle._value < 1 ? 2 : todayToggle._value - 1;
        tomorrowToggle._value = todayToggle._value > 1 ? 0 : todayToggle._value + 1;

        SetPrizeList(todayToggle._value);
    }

    private void SetPrizeList(int kindIndex)
    {
    }

    public void ChangePrizeList(ToggleValue toggle)
    {
        SoundManager.instance.PlayButtonSound();
        // Toggles are told apart by GameObject name, so renaming them in the scene drops the
        // message handling.
        if (toggle.gameObject.name == "Toggle_Today")
        {
            toggleMessagePopup.gameObject.SetActive(false);
        }
        else if (toggle.gameObject.name == "Toggle_Yesterday")
        {
            toggleText.text = StringDataManager.GetString("NOTIFICATION", "YESTERDAY_SPIN");
            toggleMessagePopup.SetActive(true);
        }
        else if (toggle.gameObject.name == "Toggle_Tomorrow")
        {
            toggleText.text = StringDataManager.GetString("NOTIFICATION", "TOMORROW_SPIN");
            toggleMessagePopup.SetActive(true);
        }
        SetPrizeList(toggle._value);
    }
   
    public void SetButtonActive(bool active)
    {
        closeButton.enabled = active;
    }

    public void PlayResultAnimation()
    {
        StartCoroutine(PlayResultAniCoroutine());
    }

    /// <summary>
    /// Runs after WheelRotator.StartStopSpinProcess. It plays the outline stop animation, waits one
    /// second, hides the outline and restores the spin button. A nonzero reward adds the coin
    /// effect and two more seconds before SpinResultPopup.Show, while a blank result goes straight
    /// to the popup.
    /// </summary>
    IEnumerator PlayResultAniCoroutine()
    {
        if (spinInfo.FreeStatus == 1)
        {
            wheelAniFree.GetComponent<Animator>().Play("SpinOutlineStop");
        }
        else
        {
            wheelAniPremium.GetComponent<Animator>().Play("PremiumOutlineStop");
        }
        yield return new WaitForSeconds(1f);
        if (spinInfo.FreeStatus == 1)
        {
            wheelAniFree.SetActive(false);
        }
        else
        {
            wheelAniPremium.SetActive(false);
        }
        spinButton.gameObject.SetActive(true);
        spinButton.interactable = true;
        stopButton.gameObject.SetActive(false);

        if (spinResultdata.TotalReward != 0)
        {
            SoundManager.instance.Play(SoundManager.Channel.SFX2, "ayam_bank_open");
            effect.PlayAnimation();
            resultPopupBG.SetActive(true);
            coinText.text = CapsaUtilities.ConvertDisplayNumberForComma(spinResultdata.TotalReward);
            coinEffect.BankEffectShow();
            yield return new WaitForSeconds(2f);
        }
        resultPopup.Show(spinResultdata);
    }

    public void ShowResultPopup(float delay)
    {
        // Invoke finds the method by its name string, so renaming ShowResultPopupDelayed breaks
        // this call without a compile error.
        Invoke("ShowResultPopupDelayed", delay);
    }

    private void ShowResultPopupDelayed()
    {
        ChangeSpinState(SpinState.ShowResult);
        SoundManager.instance.Play(SoundManager.Channel.SFX, "spin result");
        resultPopup.gameObject.SetActive(true);
        resultPopupBG.SetActive(true);
    }

    public void OnSpinButtonClick()
    {
        // Disabled at once so a second click cannot send another request before the button is
        // hidden.
        spinButton.interactable = false;
        Debug.Log("OnSpinButtonClick");
        RequestDailySpinResult();
    }

    public void RequestDailySpinResult()
    {
        if (spinInfo.FreeStatus == 1)
        {
            // Both protocols report back to OnSpinResult or OnError.
            ServerManager.Instance.SendProtocol(new UseFreeSpin(OnSpinResult, OnError));
        }
        else
        {
            ServerManager.Instance.SendProtocol(new UsePremiumSpin(OnSpinResult, OnError));
        }
        // The wheel spins at FAST speed without waiting for the server; the result only starts the
        // slowdown later.
        wheelRotator.StartRotate();
        spinButton.gameObject.SetActive(false);
        stopButton.interactable = true;
        stopButton.gameObject.SetActive(true);
        // Stays hidden until OnError or SpinResultPopup.Close shows it again.
        closeButton.gameObject.SetActive(false);

        if (spinInfo.FreeStatus == 1)
        {
            wheelAniFree.SetActive(true);
            wheelAniFree.GetComponent<Animator>().Play("SpinOutlineMoving");
        }
        else
        {
            wheelAniPremium.SetActive(true);
            wheelAniPremium.GetComponent<Animator>().Play("PremiumOutlineMoving");
        }
        SoundManager.instance.Play(SoundManager.Channel.SFX2, "spin_start");
        ChangeSpinState(SpinState.RequestedServerResult);
    }

    public void OnSpinResult(GetSpinResultData data)
    {
        Debug.Log("OnSpinResult");
        spinResultdata = data;
        // Must be set before the slowdown, because SpinIndicator compares handles against it once
        // the wheel reaches the stopping phase.
        indicator.stopPrizeIndex = spinResultdata.ResultValue;
        wheelRotator.StartReduceSpinSpeedProcess();
        ChangeSpinState(SpinState.ReceivedResult);
        SpecialEventController.Instance.SetSpinData(false , spinResultdata.NewBalance);
        ServerManager.Instance.GetUserData();

        Debug.Log("NextSpinSeconds : " + spinResultdata.NextSpinSeconds);
        // Schedules a local notification for when the next spin becomes available, NextSpinSeconds
        // from now.
        CapsaUtilities.SetLocalPush(0, StringDataManager.GetString("POPUPS", "SPIN_READY_TITLE"), StringDataManager.GetString("POPUPS", "SPIN_READY_MSG") , spinResultdata.NextSpinSeconds);
    }

    public void OnError(string message)
    {

        // Puts the popup back into its pre-spin layout and refetches spin info so free status and
        // countdown are redrawn.
        wheelRotator.StopImmediately();
        wheelAniFree.SetActive(false);
        wheelAniPremium.SetActive(false);
        spinButton.gameObject.SetActive(true);
        spinButton.interactable = true;
        stopButton.gameObject.SetActive(false);
        closeButton.gameObject.SetActive(true);
        closeButton.enabled = true;
        spinStarted = false;
        ServerManager.Instance.SendProtocol(new GetSpinInfo(OnGetSpinInfo));
    }

    public void OnStopButtonClick()
    {
        // Shortens both slowdown ramps, for example the first from its 4-second default to 3
        // seconds. StartReduceSpinSpeedProcess keeps these values, and StartRotate restores the
        // defaults on the next spin.
        wheelRotator.firstReduceSpeedSec = 3f;
        wheelRotator.secondReduceSpeedSec = 3f;
        SoundManager.instance.Play(SoundManager.Channel.SFX, "button");
        stopButton.interactable = false;
    }
}
