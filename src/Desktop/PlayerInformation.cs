/*
 * Static store for the player's saved progress and settings. Values live in PlayerPrefs, some
 * encrypted per key through DataEncryption, or in ObscuredPrefs, and most setters save at once.
 * LoadGameDatas copies saved counters into static fields once per run. The counter methods then
 * update the field and storage together. SetTodayDateTime and SetLastMondayDateTime compare stored
 * dates with the given day to roll daily and weekly values over. Team and channel values are kept
 * in memory only.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class PlayerInformation : MonoBehaviour
{
    /// <summary>
    /// Cached network ID; empty means not yet loaded or rejected, see GetPlayerNetworkID.
    /// </summary>
    static string playerNetworkID = string.Empty;
    /// <summary>
    /// ownCars is a 40-character flag string in which character i is '1' when car i is owned.
    /// BuyCar edits this copy, so LoadGameDatas should run first or the saved list is overwritten
    /// from this default.
    /// </summary>
    public static string RoomVersion = null, ownCars = "1000000000000000000000000000000000000000";
    public static int Money
    {
        set
        {
            PlayerPrefs.SetString("Money", DataEncryption.Encryption(value, "Money"));
            PlayerPrefs.Save();
        }
        get
        {
            string encryptionMoney = DataEncryption.Decode(PlayerPrefs.GetString("Money", string.Empty), "Money");
            // A missing value stores 0 through the setter and returns 0.
            if (encryptionMoney == string.Empty)
                return Money = 0;
            return int.Parse(encryptionMoney);
        }
    }
    /// <summary>
    /// Normalizes to at least 40 characters. Nothing saved gives the default with car 0 owned. A
    /// shorter string is padded with '0' and written back, e.g. "101" becomes "101" plus 37 zeros.
    /// Longer strings are returned unchanged.
    /// </summary>
    public static string OwnCars
    {
        get
        {
            string temp = DataEncryption.Decode(PlayerPrefs.GetString("OwnCars", string.Empty), "OwnCars");
            if (temp == string.Empty)
            {
                string result = "1000000000000000000000000000000000000000";
                OwnCars = result;
                return result;
            }
            else if (temp.Length < 40)
            {
                int add = 40 - temp.Length;
                string s = string.Empty;
                for (int a = 0; a < add; a++)
                    s += "0";
                string result = temp + s;
                OwnCars = result;
                return result;
            }
            return temp;
        }
        set
        {
            PlayerPrefs.SetString("OwnCars", DataEncryption.Encryption(value, "OwnCars"));
            PlayerPrefs.Save();
        }
    }
    public static int usingCarIndex;
    public static CarColor usingCarColor;
    public static int nextFreeGiftNeedSecond = 10800;

    public static int UsingCarNum
    {
        set
        {
            PlayerPrefs.SetString("UsingCarNum", DataEncryption.Encryption(value, "UsingCarNum"));
            PlayerPrefs.Save();
        }
        get
        {
            string temp = DataEncryption.Decode(PlayerPrefs.GetString("UsingCarNum", string.Empty), "UsingCarNum");
            // Nothing saved stores and returns car number 2.
            if (temp == string.Empty)
                return UsingCarNum = 2;
            return int.Parse(temp);
        }
    }
    public static int UsingControllerType
    {
        set
        {
            PlayerPrefs.SetInt("UsingControllerType", value);
            PlayerPrefs.Save();
        }
        get
        {
            return PlayerPrefs.GetInt("UsingControllerType", 1);
        }
    }
    public static int theBestSurviveScore;
    public static int surviveQuantity, weekSurviveQuantity, totalKillsQuantity;
    public static string theLastGotFreeGiftDateTime;
    public static bool isFirstEnterMainMenu = true;
    static bool wasLoadedDatas;
    public static bool wasTutorialFinished;

    /// <summary>
    /// Stored as plain ints, unlike the encrypted UsingCarNum; the color enum is saved as its int
    /// value.
    /// </summary>
    public static void ChooseCar(int _usingCarIndex, CarColor _usingCarColor)
    {
        usingCarIndex = _usingCarIndex;
        usingCarColor = _usingCarColor;
        PlayerPrefs.SetInt("UsingCarIndex", usingCarIndex);
        PlayerPrefs.SetInt("UsingCarColor", (int)usingCarColor);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Passes carIndex and "1" to FormatConvetor.ReplaceIndex on the in-memory list, then saves the
    /// whole string encrypted.
    /// </summary>
    public static void BuyCar(int carIndex)
    {
        ownCars = FormatConvetor.ReplaceIndex(ownCars, carIndex, "1");
        OwnCars = ownCars;
        PlayerPrefs.Save();
    }
    
    public static void SetFreeGiftTime(string newStringDateTime)
    {
        theLastGotFreeGiftDateTime = newStringDateTime;
        PlayerPrefs.SetString("TheLastGotFreeGiftDateTime", theLastGotFreeGiftDateTime);
        PlayerPrefs.Save();
    }

    public static void LoadGameDatas()
    {
        // The flag makes this run once per process; later calls keep the in-memory values even if
        // storage changed.
        if (!wasLoadedDatas)
        {
            wasLoadedDatas = true;
            wasTutorialFinished = PlayerPrefs.GetInt("TutorialFinished", 0) == 0 ? false : true;
            // Reading OwnCars here may also rewrite storage with a padded or default list.
            ownCars = OwnCars;
            usingCarIndex = PlayerPrefs.GetInt("UsingCarIndex", 0);
            usingCarColor = (CarColor)PlayerPrefs.GetInt("UsingCarColor", 0);
            theBestSurviveScore = PlayerPrefs.GetInt("TheBestSurviveScore", 0);
            surviveQuantity = PlayerPrefs.GetInt("SurviveQuantity", 0);
            weekSurviveQuantity = PlayerPrefs.GetInt("WeekSurviveQuantity", 0);
            totalKillsQuantity = PlayerPrefs.GetInt("TotalKillsQuantity", 0);
            theLastGotFreeGiftDateTime = PlayerPrefs.GetString("TheLastGotFreeGiftDateTime", string.Empty);
        }
    }

    public static void AddSurviveQuantity(int quantity)
    {
        surviveQuantity += quantity;
        // Every survive also counts toward the weekly total, which SetLastMondayDateTime resets.
        AddWeekSurviveQuantity(quantity);
        PlayerPrefs.SetInt("SurviveQuantity", surviveQuantity);
        PlayerPrefs.Save();
    }
    public static void AddWeekSurviveQuantity(int quantity)
    {
        weekSurviveQuantity += quantity;
        PlayerPrefs.SetInt("WeekSurviveQuantity", weekSurviveQuantity);
        PlayerPrefs.Save();
    }
    public static void AddTotalKillsQuantity(int quantity)
    {
        totalKillsQuantity += quantity;
        PlayerPrefs.SetInt("TotalKillsQuantity", totalKillsQuantity);
        PlayerPrefs.Save();
    }

    public static void SetTheBestSurviveScore(int score)
    {
        // Overwrites the stored best with the given score; values below 1 are raised to 1, e.g. 0
        // becomes 1.
        if (score < 1)
            score = 1;
        theBestSurviveScore = score;
        PlayerPrefs.SetInt("TheBestSurviveScore", theBestSurviveScore);
        PlayerPrefs.Save();
    }

    public static void TutorialFinish()
    {
        wasTutorialFinished = true;
        PlayerPrefs.SetInt("TutorialFinished", 1);
        PlayerPrefs.Save();
    }
    /// <summary>
    /// The cache is cleared when id contains '/', but id is still saved as passed;
    /// GetPlayerNetworkID discards such a saved value on its next read.
    /// </summary>
    public static void SetPlayerNetworkID(string id)
    {
        playerNetworkID = id;
        if (playerNetworkID.Contains("/"))
            playerNetworkID = string.Empty;
        ObscuredPrefs.SetString("NetworkID", id);
        ObscuredPrefs.Save();
    }
    public static string GetPlayerNetworkID()
    {
        // Storage is read only while the cache is empty.
        if (playerNetworkID == string.Empty)
            playerNetworkID = ObscuredPrefs.GetString("NetworkID", string.Empty);
        // A value that is empty, contains '/', or fails GameCommonlyMethod.IsNum is discarded and
        // storage cleared, so callers get an empty string when no usable ID exists.
        if (playerNetworkID == string.Empty || playerNetworkID.Contains("/") || !GameCommonlyMethod.IsNum(playerNetworkID))
        {
            playerNetworkID = string.Empty;
            SetPlayerNetworkID(string.Empty);

        }
        return playerNetworkID;
    }

    public static string MyName
    {
        set
        {
            ObscuredPrefs.SetString("MyName", value);
            ObscuredPrefs.Save();
        }
        get
        {
            return ObscuredPrefs.GetString("MyName", string.Empty);
        }
    }

    /// <summary>
    /// Falls back to a built-in '|'-separated default when nothing is saved.
    /// </summary>
    public static string ServerIPs
    {
        set
        {
            ObscuredPrefs.SetString("SIs", value);
            ObscuredPrefs.Save();
        }
        get
        {
            return ObscuredPrefs.GetString("SIs", "203.0.113.10|5055|http://203.0.113.11/carsbattle2test.php");
        }
    }

    /// <summary>
    /// This and the two channel values below exist only in static fields; they are not saved and
    /// start as null each run.
    /// </summary>
    static string _MyTeamID;
    public static string MyTeamID
    {
        set
        {
            _MyTeamID = value;
        }
        get
        {
            return _MyTeamID;
        }
    }

    static string _MyTeamChannel;
    public static string MyTeamChannel
    {
        set
        {
            _MyTeamChannel = value;
        }
        get
        {
            return _MyTeamChannel;
        }
    }
    static string _MyRoomChannel;
    public static string MyRoomChannel
    {
        set
        {
            _MyRoomChannel = value;
        }
        get
        {
            return _MyRoomChannel;
        }
    }

    /// <summary>
    /// Up to 10 entries separated by '/', newest first. Each entry holds '|'-separated fields whose
    /// first field is the ID.
    /// </summary>
    public static string LastTeammate
    {
        set
        {
            // Reads through the getter, which may first wipe malformed data; a value whose ID is
            // already listed is ignored.
            string[] values = LastTeammate.Split('/');
            for (int a = 0; a < values.Length; a++)
            {
                if (values[a].Split('|')[0] == value.Split('|')[0])
                {
                    Debug.Log("相同ID");
                    return;
                }
            }
            // When full, the new entry is followed by the first 9 old ones and the rest are
            // dropped, keeping 10 entries.
            if (values.Length >= 10)
            {
                //列表已滿
                string result = value;
                for (int a = 0; a < 9; a++)
                {
                    if (a == 0)
                        result += "/";
                    result += values[a];
                    if (a < 8)
                        result += "/";
                }
                PlayerPrefs.SetString("LastTeammate", result);
                PlayerPrefs.Save();
            }
            else if (values.Length == 1 && values[0] == string.Empty)
            {
                PlayerPrefs.SetString("LastTeammate", value);
                PlayerPrefs.Save();
            }
            else
            {
                // Prepends, e.g. value "c|z" with stored "a|x/b|y" gives "c|z/a|x/b|y".
                string result = value;
                for (int a = 0; a < values.Length; a++)
                {
                    if (a == 0)
                        result += "/";
                    result += values[a];
                    if (a < values.Length - 1)
                        result += "/";
                }
                PlayerPrefs.SetString("LastTeammate", result);
                PlayerPrefs.Save();
            }
        }
        get
        {
            string[] values = PlayerPrefs.GetString("LastTeammate", string.Empty).Split('/');
            // Only the first entry is checked: more than two '|' fields or an empty ID clears the
            // whole list.
            string[] tempValue = values[0].Split('|');
            if (tempValue.Length > 2)
            {
                PlayerPrefs.SetString("LastTeammate", string.Empty);
                PlayerPrefs.Save();
            }
            else if (tempValue[0] == string.Empty)
            {
                PlayerPrefs.SetString("LastTeammate", string.Empty);
                PlayerPrefs.Save();
            }
            return PlayerPrefs.GetString("LastTeammate", string.Empty);
        }
    }

    /// <summary>
    /// '|'-separated list; the default starts with '|', so element 0 is empty and the five preset
    /// messages sit at indexes 1 to 5.
    /// </summary>
    public static string ShortcutChatMessages
    {
        get
        {
            return ObscuredPrefs.GetString("ShortcutChatMessages", "|救我！|集合|出发吧|开车接我|抢空投");
        }
    }
    /// <summary>
    /// Rebuilds the string with element index replaced; an index outside the list leaves the
    /// content unchanged but still saves it.
    /// </summary>
    public static void SetShortcutChatMessages(int index, string newMessage)
    {
        string[] values = ShortcutChatMessages.Split('|');
        string temp = string.Empty;
        for (int a = 0; a < values.Length; a++)
        {
            if (a == index)
                temp += newMessage;
            else
                temp += values[a];
            if (a < values.Length - 1)
                temp += "|";
        }
        ObscuredPrefs.SetString("ShortcutChatMessages", temp);
        ObscuredPrefs.Save();
    }

    public static int TodayBestChiJiScore
    {
        set
        {
            ObscuredPrefs.SetInt("TodayBestChiJiScore", value);
            ObscuredPrefs.Save();
        }
        get
        {
            return ObscuredPrefs.GetInt("TodayBestChiJiScore", 0);
        }
    }
    public static void SetTodayDateTime(System.DateTime todayDateTime)
    {
        string tempTodayDateTime = ObscuredPrefs.GetString("TodayDateTime", string.Empty);
        // Dropping the time of day through the short date string makes the difference below count
        // whole calendar days.
        todayDateTime = TimeTools.StringToDateTime(todayDateTime.ToShortDateString());

        System.DateTime lastDate;

        // A first run records today and sets both login counters to 1; lastDate equals today, so
        // the block below adds nothing.
        if (tempTodayDateTime == string.Empty)//首次登入
        {
            lastDate = todayDateTime;
            ObscuredPrefs.SetString("TodayDateTime", todayDateTime.ToString());
            TodayBestChiJiScore = 0;
            ContinuousLoginDays = 1;
            TotalLoginDays = 1;
        }
        else
            lastDate = TimeTools.StringToDateTime(tempTodayDateTime);
        int daysPassed = (todayDateTime - lastDate).Days;
        // A new day resets today's best score and adds one total login day. Exactly one day later
        // extends the streak (3 becomes 4); a larger gap restarts it at 1. A date before the
        // stored one changes nothing.
        if (daysPassed >= 1)
        {
            ObscuredPrefs.SetString("TodayDateTime", todayDateTime.ToString());
            TodayBestChiJiScore = 0;
            if (daysPassed == 1)
                ContinuousLoginDays++;
            else
                ContinuousLoginDays = 1;
            TotalLoginDays++;
        }
        PlayerPrefs.Save();
    }

    public static void SetLastMondayDateTime(System.DateTime todayDateTime)
    {
        string tempLastMondayDateTime = PlayerPrefs.GetString("LastMondayDateTime",string.Empty);
        todayDateTime = TimeTools.StringToDateTime(todayDateTime.ToShortDateString());
        System.DateTime lastMonday;
        if (tempLastMondayDateTime == string.Empty)
        {
            lastMonday = TimeTools.GetLastDay(todayDateTime, System.DayOfWeek.Monday);
            PlayerPrefs.SetString("LastMondayDateTime", lastMonday.ToString());
        }
        else
            lastMonday = TimeTools.StringToDateTime(tempLastMondayDateTime);
        // Once 7 or more days have passed since the stored Monday, e.g. 9, a new Monday from
        // TimeTools.GetLastDay is stored and the weekly survive count goes back to 0.
        int daysPassed = (todayDateTime - lastMonday).Days;
        if (daysPassed >= 7)
        {
            lastMonday = TimeTools.GetLastDay(todayDateTime, System.DayOfWeek.Monday);
            PlayerPrefs.SetString("LastMondayDateTime", lastMonday.ToString());
            weekSurviveQuantity = 0;
            PlayerPrefs.SetInt("WeekSurviveQuantity", weekSurviveQuantity);
        }
        PlayerPrefs.Save();
    }
    /// <summary>
    /// Appends "/num|1" without a duplicate check, e.g. 3 on the default gives "0|1/3|1".
    /// </summary>
    public static void SetOwnCharacters(int num)
    {
        ObscuredPrefs.SetString("OwnCharacters", GetOwnCharacters() + "/" + num + "|" + 1);
        ObscuredPrefs.Save();
    }
    public static string GetOwnCharacters()
    {
        return ObscuredPrefs.GetString("OwnCharacters", "0|1");
    }
    /// <summary>
    /// Sets character num's flag to '1' in a flag string whose default marks only index 0.
    /// </summary>
    public static void SetOwnCharacters_Temp(int num)
    {
        string s = GetOwnCharacters_Temp();
        s = GameCommonlyMethod.ReplaceIndex(s, num, "1");
        ObscuredPrefs.SetString("OwnCharacters_Temp", s);
        ObscuredPrefs.Save();
    }
    public static string GetOwnCharacters_Temp()
    {
        return ObscuredPrefs.GetString("OwnCharacters_Temp", "100");
    }
    public static int ContinuousLoginDays
    {
        set
        {
            ObscuredPrefs.SetInt("ContinuousLoginDays", value);
            ObscuredPrefs.Save();
        }
        get
        {
            return ObscuredPrefs.GetInt("ContinuousLoginDays", 0);
        }
    }

    public static int TotalLoginDays
    {
        set
        {
            Debug.Log("TotalLoginDays = " + value);
            ObscuredPrefs.SetInt("TotalLoginDays", value);
            ObscuredPrefs.Save();
        }
        get
        {
            return ObscuredPrefs.GetInt("TotalLoginDays", 0);
        }
    }

    public static int UsingCharacter
    {
        set
        {
            ObscuredPrefs.SetInt("UsingCharacter", value);
            ObscuredPrefs.Save();
        }
        get
        {
            return ObscuredPrefs.GetInt("UsingCharacter", 0);
        }
    }
}
