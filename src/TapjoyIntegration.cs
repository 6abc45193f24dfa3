/// <summary>
/// Offers static hooks for startup, placements, offer, currency, display and video events, messages
/// and connection, and every one of them has an empty body except Quit, so calling them has no
/// effect. The event handlers are private and nothing in this class calls them. Quit does nothing
/// on iPhone. On every other platform it saves consume data through the inventory of the
/// AndroidInAppPurchaseManager singleton, then calls Destroy, which is empty, and finally quits the
/// application. The save must come before Application.Quit, because the quit call ends the player.
/// Init takes user details but keeps none of them.
/// </summary>
public class TapjoyIntegration
{
    public static void Init(string userPId, string userId, string nickName, int userLevel, int userFrCnt, int gender)
    {
    }

    public static void Destroy()
    {
    }

    #region Open App Launch placement
    public static void ShowPlacementAppLaunch()
    {
    }
    #endregion
    public static void Quit()
    {
        if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.IPhonePlayer)
        {
        }
        else
        {
            SA_Singleton<AndroidInAppPurchaseManager>.instance.inventory.saveConsumeData();

            Destroy();
            UnityEngine.Application.Quit();
        }
    }
    #region Offers Events

    static void HandleOnOffersResponseFailure(string error)
    {

    }

    static void HandleOnOffersResponse()
    {
    }
    #endregion Offers Events


    #region Currency Events

    static void HandleOnGetCurrencyBalanceResponse(string currencyName, int amount)
    {
    }

    static void HandleOnEarnedCurrency(string currencyName, int amount)
    {
    }

    #endregion Currency Events
    #region Display Events

    static void HandleOnViewDidClose(int type)
    {
    }

    static void HandleOnViewWillClose(int type)
    {

    }

    static void HandleOnViewDidOpen(int type)
    {
    }

    static void HandleOnViewWillOpen(int type)
    {

    }
    #endregion

    #region Video Events
    static void HandleOnVideoComplete()
    {
    }

    static void HandleOnVideoError(string error)
    {

    }

    static void HandleOnVideoStart()
    {

    }
    #endregion

    static void HandleOnConnectSuccess()
    {
    }

    public static void enterLobbyPlacement()
    {
    }

    public static void enterShopPlacement()
    {
    }

    public static void enterProfilePlacement()
    {
    }

    public static void enterFindPlacement()
    {
    }

    public static void enterTourPlacement()
    {
    }

    public static void enterFriendsPlacement()
    {
    }

    public static void signUpPlacement()
    {
    }

    public static void purchaseDiaPlacement()
    {
    }

    public static void purchaseCoinPlacement()
    {
    }

    public static void bankruptPlacement()
    {
    }

    public static void shandWinPlacement()
    {
    }

    public static void insuffDiaPlacement()
    {
    }

    //
    // Helpers
    //
    public static void ShowMessage(string format, params object[] args)
    {
    }

    public static void Connect()
    {
    }


    public static void DeletePlacementAppLaunch()
    {
    }
}
