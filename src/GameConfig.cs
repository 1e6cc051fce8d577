/// <summary>
/// Gathers the server address strings used by network code. URL_Data is a fixed constant.
/// GetLevelURL builds a per-level address by appending the level number and a text extension to a
/// fixed prefix, so level 3 ends in "3.txt". Each remaining property appends its own script name to
/// the shared BaseUrl each time it is read, so changing BaseUrl redirects all of them.
/// </summary>
public class GameConfig
{
    #region  网络 URL
    public const string URL_Data = "http://game-server.example/level_editor/all.php";

    public static string GetLevelURL(int level)
    {
        return "http://game-server.example/level_editor/levels/" + level + ".txt";
    }
    #endregion

    private static string BaseUrl = "http://game-server.example/test/test/";

    public static string URL_Test
    {
        get { return BaseUrl + "reg.php"; }
    }

    public static string URL_Test_Version
    {
        get
        {
            return BaseUrl + "version.php";
        }
    }

    public static string URL_Test_Check_UserID
    {
        get
        {
            return BaseUrl + "check.php";
        }
    }

    public static string URL_Add_Level_Info
    {
        get
        {
            return BaseUrl + "level.php";
        }
    }

    public static string URL_Cost_Money
    {
        get
        {
            return BaseUrl + "money.php";
        }
    }

    public static string URL_Cost_Coin
    {
        get
        {
            return BaseUrl + "coin.php";
        }
    }

    public static string URL_Love_Countries
    {
        get
        {
            return BaseUrl + "love_countries.php";
        }
    }
}
