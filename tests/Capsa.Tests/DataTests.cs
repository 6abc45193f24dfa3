/*
 * Checks that the game's string, property, decoration, daily-spin, emoticon and achievement tables
 * load and agree with one another. The string test switches the shared active language to each of
 * three languages and puts English back in a finally block, so later tests start from the default.
 * The data test runs the loaders the lobby needs, then checks their ids against string keys and
 * against the property ids that achievement rewards point to.
 */
using System;
using System.Linq;
using Xunit;

// The data files under src/Resources, read through the game's own loaders (static tables the game's
// run also sets, so with the engine's tests, one at a time).
[Collection("Engine")]
public class DataTests
{
    // One key of each category, then the format strings with the number of arguments their
    // callers pass (a missing key or a placeholder past them throws in the game).
    static readonly string[] Keys = {
        "ACHIEVEMENT/NAME_0", "CARDPACK/BUY NOW", "DAILYPOPUPS/DAILY_POPUP_PROFERTY_0", "DECORATION/101",
        "INROOM/FULL HOUSE", "LEAGUE/LEAGUE", "NOTIFICATION/ID_EMPTY", "OTHER/COINS", "POPUPS/EXIT_DESC",
        "PROPERTY/GAMEITEM_DAY", "SCENES/LOADING_VERSION", "STORE/STORE_WAS", "TOOLTIPS/TOOLTIPS_OFF_BTN_TEXT",
        "TOR/TOR_RANK", "TUT/TUT_PLAY_RULE", "TUTORIAL/LANGUAGE_TEXT", "VIP/VIP_GRADE",
    };
    /// <summary>
    /// string.Format throws a FormatException when a placeholder's index reaches the argument
    /// count, so an entry with 2 allows only {0} and {1} in that text.
    /// </summary>
    static readonly (string key, int args)[] Formats = {
        ("INROOM/NEXT_GAME", 1), ("INROOM/ROUND", 1), ("LEAGUE/ADVANCED LEAGUE", 1), ("LEAGUE/FREE SPIN", 1),
        ("LEAGUE/MAINTAINED LEAGUE", 1), ("LEAGUE/RELEGATED LEAGUE", 1), ("NOTIFICATION/FRIENDS_AMOUNT", 1),
        ("NOTIFICATION/TIME_LEFT", 1), ("NOTIFICATION/YOUR_BALANCE", 1), ("OTHER/DAYS", 1), ("OTHER/DIAMONDS", 0),
        ("POPUPS/AYAMBANK_BUY_BTN", 2), ("POPUPS/NEW_INVITE_FB_FRIENDS_CONTENT", 2), ("POPUPS/HOT_TIME_EVENT_NOTI", 2),
        ("POPUPS/GAME_RESULT_TIMER", 1), ("SCENES/SIGN_UP_NORMAL_LOGIN", 1), ("STORE/STORE_VIDEO_END_COIN", 1),
        ("VIP/VIP_INFO_NEXTGRADE", 2), ("DAILYPOPUPS/DAILY_MISSION_TYPE_11", 1),
    };

    /// <summary>
    /// Splits at the first slash, so "POPUPS/EXIT_DESC" gives category "POPUPS" and key
    /// "EXIT_DESC", and keys with spaces such as "CARDPACK/BUY NOW" pass through whole; a path with
    /// no slash gives -1 and Substring throws.
    /// </summary>
    static string Get(string path)
    {
        int i = path.IndexOf('/');
        return StringDataManager.GetString(path.Substring(0, i), path.Substring(i + 1));
    }

    [Fact]
    public void EveryLanguageLoadsEveryCategory()
    {
        try
        {
            foreach (Languages lang in new[] { Languages.EN, Languages.ID, Languages.CN })
            {
                StringDataManager.ActiveLanguages = lang;
                foreach (var key in Keys)
                    Assert.False(Get(key) == null, lang + " " + key);
                // The formatted result is thrown away: the check is only that formatting does not
                // throw, with Range(0, 2) passing the boxed values 0 and 1.
                foreach (var (key, args) in Formats)
                    string.Format(Get(key), Enumerable.Range(0, args).Select(n => (object)n).ToArray());
            }
        }
        finally { StringDataManager.ActiveLanguages = Languages.EN; }
    }

    [Fact]
    public void PreDataLoadsWithTheIdsTheGameLooksUp()
    {
        // These three loaders run first because the checks below read their Data dictionaries
        // directly; the emoticon and achievement data are read without a load call here.
        PropertyDataManager.LoadData();
        DecorationDataManager.LoadData();
        DailySpinDataManager.LoadData();
        Assert.Equal(3, DailySpinDataManager.Data.Count);
        var emoticons = EmoticonDataManager.Instance.Datas;
        // Emoticon ids are split at 1000: at least one must be at or below it on page 1, and at
        // least one above it.
        Assert.Contains(emoticons.Values, e => e.ID <= 1000 && e.Page == (EmoticonPage)1);
        Assert.Contains(emoticons.Values, e => e.ID > 1000);
        // The recent tab falls back to decorations 101 to 106.
        foreach (int id in new[] { 101, 102, 103, 104, 105, 106 })
            Assert.NotNull(DecorationDataManager.Data[id].Name.EN);
        // Each decoration needs a DECORATION string under its decimal id, so id 101 is looked up
        // as "101".
        foreach (int id in DecorationDataManager.Data.Keys)
            Assert.NotNull(StringDataManager.GetString("DECORATION", id.ToString()));
        // Property names are keyed "PROP" + id + "_NAME", so id 2 is looked up as "PROP2_NAME".
        foreach (int id in PropertyDataManager.Data.Keys)
            Assert.NotNull(StringDataManager.GetString("PROPERTY", "PROP" + id + "_NAME"));
        Assert.NotEmpty(AchievementDataManager.Data);
        foreach (var a in AchievementDataManager.Data.Values)
        {
            Assert.NotEmpty(a.Rewards);
            Assert.NotNull(StringDataManager.GetString("ACHIEVEMENT", "DESC_" + a.AchievementID));
            // Only the first reward is checked, and only when it is a property: its value must be
            // a loaded property id.
            if (a.Rewards[0].RewardType == GiftType.Property)
                Assert.True(PropertyDataManager.Data.ContainsKey(a.Rewards[0].RewardValue));
        }
    }
}
