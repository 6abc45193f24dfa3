/*
 * Keeps a lazily created singleton that holds the player's special-event data and pushes each
 * change to its view. The view must be assigned before any method other than GetSpecialEventData
 * runs, and that one needs it assigned before its response arrives. A server response replaces the
 * whole data object, while the other methods adjust a single field and then redraw the matching
 * part of the view.
 */
using Newtonsoft.Json;
using UnityEngine.Events;

public class SpecialEventController
{
    private static SpecialEventController instance;
    public static SpecialEventController Instance
    {
        get
        {
            // The instance is built on first access to Instance, without any locking.
            if (instance == null)
            {
                instance = new SpecialEventController();
            }
            return instance;
        }
    }

    public SpecialEventView view;

    /// <summary>
    /// Starts as an empty instance rather than null, and OnGetSpecialEventData swaps in the
    /// server's object.
    /// </summary>
    public SpecialEventData specialEventData = new SpecialEventData();
    public GetFreeCoinInfoData freeCoinData = new GetFreeCoinInfoData();

    public void GetSpecialEventData()
    {
        // The request is sent only while the main menu scene is current; in any other scene this
        // call does nothing.
        if (SceneManager.CurrentScene is MainMenuScene)
        {
            ServerManager.Instance.SendProtocol(new GetSpecialEventNumbers(OnGetSpecialEventData));
        }
    }

    public void OnGetSpecialEventData(SpecialEventData data)
    {
        specialEventData = data;
        view.SetEventData(specialEventData);
    }

    public void SetSpinData(bool on, long handMoney)
    {
        specialEventData.DailySpin.hasFreeSpin = on;
        view.SetSpinData(specialEventData, handMoney);
    }

    public void AddGiftCount(int num, long handMoney)
    {
        // The count shifts by num in either direction, and handMoney goes to the view alongside
        // it. For example, a TotalGift of 5 followed by DecreaseGiftCount(2, m) becomes 3.
        specialEventData.TotalGift += num;
        view.SetGiftData(specialEventData.TotalGift, handMoney);
    }
    public void DecreaseGiftCount(int num, long handMoney)
    {
        specialEventData.TotalGift -= num;
        view.SetGiftData(specialEventData.TotalGift, handMoney);
    }

    public void SetMissionData(SpecialEventData.MissionData missionData)
    {
        specialEventData.mission = missionData;
        view.SetMissionData(missionData.IsMission);
        // A mission change refreshes both the mission indicator and the ETC button, which receives
        // the whole data object.
        view.SetETCButton(specialEventData);
    }

    public void DecreaseNewMessageCount()
    {
        specialEventData.TotalNewMessage--;
        view.SetMessageData(specialEventData.TotalNewMessage);
    }

    public void SetCardPackIcon(int activeCardPack)
    {
        view.SetCardPack(activeCardPack);
    }
}
