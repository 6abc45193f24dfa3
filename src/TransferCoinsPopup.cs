/*
 * Lets the player choose how many coins to send to another player from a fixed ladder of amounts,
 * capped at 30% of their balance. Show fills the ladder, makes the highest step the cap allows the
 * slider maximum, starts the slider halfway and subscribes to the server's gift-complete event.
 * Hide removes that subscription. The slider value is a ladder index that GetAmount turns into
 * coins, and the plus and minus buttons step it by one. On completion the popup and the profile
 * popup close, and the local balance takes the server's figure.
 */
using System.Collections.Generic;
using Sfs2X.Entities.Data;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json.Linq;

public class TransferCoinsPopup : Popup
{
    /// <summary>
    /// Used only for the minimum label. Show overwrites MaxValue with the balance cap.
    /// </summary>
    public long MinValue;
    public long MaxValue;
    public Text DescriptionText;
    public Text BalanceText;
    public Text MinText;
    public Text MaxText;
    public Text SelectedValue;
    public Slider AmountSlider;
    /// <summary>
    /// Ladder of sendable amounts, rebuilt on every Show. The slider value is an index into it.
    /// </summary>
    private List<long> predefinedValues;
    private int targetID;
    public Text TitleText;
    public Text SendText;

    public TransferCoinsPopup()
    {
        MinValue = 500;
        MaxValue = 1000;
    }

    private void SetupString()
    {
        TitleText.text = StringDataManager.GetString("POPUPS", "TRANSFERCOINS_TITLE");
        SendText.text = StringDataManager.GetString("POPUPS", "TRANSFERCOINS_SEND");
    }

    private void SetPredefinedValues()
    {
        predefinedValues = new List<long>();
        predefinedValues.Add(500);
        predefinedValues.Add(1000);
        predefinedValues.Add(2000);
        predefinedValues.Add(3000);
        predefinedValues.Add(4000);
        predefinedValues.Add(5000);
        predefinedValues.Add(6000);
        predefinedValues.Add(8000);
        predefinedValues.Add(10000);
        predefinedValues.Add(20000);
        predefinedValues.Add(50000);
        predefinedValues.Add(100000);
        predefinedValues.Add(250000);
        predefinedValues.Add(500000);
        predefinedValues.Add(1000000);
    }

    public long GetAmount()
    {
        // The bound of 0 to below 15 matches the ladder's 15 entries. Rounding picks the nearest
        // step for a fractional slider value, and any value outside the bound gives 0.
        if (AmountSlider.value >= 0f && AmountSlider.value < 15)
        {
            return predefinedValues[(int)(Mathf.RoundToInt(AmountSlider.value))];
        }
        else
        {
            return 0;
        }
    }

    public override void Show()
    {
        // Placeholder data. With an ID of 0, the send button's targetID > 0 check never passes.
        Show(0, "Template", 9999999);
    }

    public void Show(int PlayerID, string Nickname, long balance)
    {
        SetupString();
        targetID = PlayerID;
        SetPredefinedValues();
        // Integer arithmetic: a balance of 10000 gives a cap of 3000.
        MaxValue = balance * 3 / 10;

        // Searches from the top for the largest step not above the cap. A cap of 3000 matches
        // index 4, so the slider runs from 0 to 4. A cap under 500 matches nothing and leaves the
        // slider maximum as it was.
        for (int i = predefinedValues.Count - 1; i >= 0; i--)
        {
            if (MaxValue >= predefinedValues[i])
            {
                MaxText.text = string.Format("{0}", CapsaUtilities.ConvertDisplayNumber(predefinedValues[i]));
                AmountSlider.maxValue = i;
                break;
            }
        }

        // Starts in the middle of the allowed range: a maximum of 4 gives index 2, which is 2000
        // coins. Mathf.Round rounds halves to even, so a maximum of 5 also gives 2.
        AmountSlider.value = Mathf.Round(AmountSlider.maxValue / 2f);

        SelectedValue.text = CapsaUtilities.ConvertDisplayNumber(GetAmount());
        DescriptionText.text = string.Format(StringDataManager.GetString("NOTIFICATION", "TRANSFER_COIN_CONFIRMATION"), Nickname);
        BalanceText.text = string.Format(StringDataManager.GetString("NOTIFICATION", "YOUR_BALANCE"), balance);
        MinText.text = string.Format("{0}", CapsaUtilities.ConvertDisplayNumber(MinValue));

        base.Show();
        // Hide removes this handler, which keeps repeated opens from stacking handlers as long as
        // each Show is followed by a Hide.
        ServerManager.Instance.OnCompleteSendGift += HandleOnCompleteSendGift;
    }

    private void HandleOnCompleteSendGift(string JsonData)
    {
        // Runs first so the event subscription is dropped before the payload is handled.
        Hide();
        JObject jobj = JObject.Parse(JsonData);

        PopupManager.Instance.HidePopups("PlayerProfilePopup");

        PopupManager.Instance.ShowFadeMessagePopup(StringDataManager.GetString("NOTIFICATION", "SENT_COINS_SUCCESS"), new Color(124 / 255f, 239 / 255f, 1), 2f);
        // Overwrites the local balance with the server's InHandMoney value rather than subtracting
        // the amount sent.
        ServerManager.Instance.PlayerData.InHandMoney = (long)jobj["InHandMoney"];
    }

    public override void Hide()
    {
        ServerManager.Instance.OnCompleteSendGift -= HandleOnCompleteSendGift;
        base.Hide();
    }

    public void OnAmountSliderValueChange()
    {
        SelectedValue.text = CapsaUtilities.ConvertDisplayNumber(GetAmount());
    }

    public void CloseButtonClick()
    {
        Hide();
    }

    public void SendButton_Click()
    {
        SoundManager.instance.PlayButtonSound();
        // Does nothing when no real player ID was given, as with the placeholder Show.
        if (targetID > 0)
        {
            SFSObject sfsObject = new SFSObject();
            sfsObject.PutInt("user_id", targetID);
            sfsObject.PutLong("Coins", GetAmount());
        }
    }

    public void PlusButton_Click()
    {
        // Steps one ladder index. The check afterwards keeps the value inside the slider's range.
        AmountSlider.value++;

        if (AmountSlider.value > AmountSlider.maxValue)
        {
            AmountSlider.value = AmountSlider.maxValue;
        }
    }

    public void MinusButton_Click()
    {
        AmountSlider.value--;

        if (AmountSlider.value < AmountSlider.minValue)
        {
            AmountSlider.value = AmountSlider.minValue;
        }
    }
}
