/*
 * Static helpers build WWWForm payloads from device info, Version, Platform, Channel and a user ID
 * kept in PlayerPrefs under "TestUserID", then post them to GameConfig URLs. Register posts the
 * registration form and hands the reply to SetID, which stores it both in the static ID field and
 * in PlayerPrefs. The reporting methods start their coroutines on GameControl.Instance, so that
 * instance must exist when they are called. The level, cost and country posts send the static ID,
 * which stays 0 until SetID runs in the current session.
 */
using UnityEngine;
using System.Collections;

public class User{

    public static int ID;

    public static string Version = "2.0.3"; 

    public static string Platform = "Android";

    public static string Channel = "GooglePlay";
   
   
	void Start () {
        
	}
	
	void Update () {
	
	}

    /// <summary>
    /// Appends the version as a query string; for example, Version 2.0.3 gives the URL followed by
    /// "?v=2.0.3".
    /// </summary>
    public static string GetCheckVersion()
    {
        //版本号
        string str = GameConfig.URL_Test_Version + "?v=" + Version;

        return str;
    }

    public static WWWForm GetRegString()
    {
        WWWForm form = new WWWForm();

        form.AddField("s", Screen.width + "_" + Screen.height);
        form.AddField("m", SystemInfo.deviceModel);
        form.AddField("n", SystemInfo.deviceName);
        form.AddField("p", Platform);
        form.AddField("c", Channel);
        form.AddField("v", Version);
        // Before any ID has been saved, PlayerPrefs.GetInt returns 0 here.
        form.AddField("id", PlayerPrefs.GetInt("TestUserID"));
      
        return form;
       
    }

    public static WWWForm GetCheckUserID()
    {
        WWWForm form = new WWWForm();

        form.AddField("id",PlayerPrefs.GetInt("TestUserID"));
        form.AddField("v",Version);


        return form;
    }

    public static void SetID(string reply)
    {
        // int.Parse throws on a non-integer reply, so neither ID nor the saved preference changes
        // in that case.
        ID = int.Parse(reply);
        PlayerPrefs.SetInt("TestUserID", ID);
    }

    public static IEnumerator Register()
    {
        WWW www = new WWW(GameConfig.URL_Test, GetRegString());

        // Waits until the request completes; only then is the reply text available to parse.
        yield return www;

        SetID(www.text);
    }

    public static int GetID()
    {
        // Reads the saved preference rather than the static field, so it returns an ID saved in an
        // earlier session even before SetID runs.
        return PlayerPrefs.GetInt("TestUserID");
    }

    public static void GameWin(int time, int deathTimes)
    {
        // The result field is 1 for a win and 0 for a failure.
        AddLevelInfo(time, deathTimes, 1);
    }


    public static void GameFail(int time, int deathTimes)
    {
        AddLevelInfo(time, deathTimes, 0);
    }

    private static void AddLevelInfo(int time, int deathTimes, int result)
    {
        // StartCoroutine runs LevelInfo up to its first yield right away, so the role stats are
        // read at the moment of this call.
        GameControl.Instance.StartCoroutine(LevelInfo(time, deathTimes, result));
    }

   
    public static void CostMoney(int money,string reason)
    {
        GameControl.Instance.StartCoroutine(CostInfo(true, money, reason));
    }

    public static void CostCoin(int coin, string reason)
    {
        GameControl.Instance.StartCoroutine(CostInfo(false, coin,reason));
    }

    public static void SetLoveCountries(int[] countries)
    {
        GameControl.Instance.StartCoroutine(LoveCountries(countries));
    }

    static IEnumerator LoveCountries(int[] countries)
    {
        string url = GameConfig.URL_Love_Countries;

        string info = string.Empty;

        // Joins the IDs with underscores; for example, {3, 7, 12} becomes "3_7_12". An empty array
        // makes the last index -1 and throws.
        for (int i = 0; i < countries.Length - 1; i++)
        {
            info += countries[i] + "_";
        }

        info += countries[countries.Length - 1];
        
        WWWForm form = new WWWForm();

        form.AddField("user", User.ID);      
        form.AddField("info", info);
        
        WWW www = new WWW(url, form);
       
        yield return www;
    }

    static IEnumerator LevelInfo(int time, int deathTimes,int result)
    {
        string url = GameConfig.URL_Add_Level_Info;

        WWWForm form = new WWWForm();

        form.AddField("user", ID);
        form.AddField("level", GameControl.Instance.NowWinLevel);
        form.AddField("death", deathTimes);
        form.AddField("time", time);
        form.AddField("result", result);
        // These values come from GameControl.Instance.ground.RoleSys, which must be set when a win
        // or failure is reported.
        form.AddField("hp", GameControl.Instance.ground.RoleSys.GetHp());
        form.AddField("star", GameControl.Instance.ground.RoleSys.GetStar());
        form.AddField("gold", GameControl.Instance.ground.RoleSys.GetGold());
        form.AddField("tool", GameControl.Instance.ground.RoleSys.GetToolCount());

        WWW www = new WWW(GameConfig.URL_Add_Level_Info, form);

        yield return www;
    }


    static IEnumerator CostInfo(bool isMoney,int value ,string reason)
    {

        // isMoney true posts to the money endpoint, false to the coin endpoint; the form fields
        // are the same.
        string url = isMoney ? GameConfig.URL_Cost_Money : GameConfig.URL_Cost_Coin;

        
        WWWForm form = new WWWForm();

        // Every value is sent as a string, including the current level from GameControl.Instance.
        form.AddField("user", ID.ToString());
        form.AddField("level", GameControl.Instance.NowWinLevel.ToString());
        form.AddField("v", value.ToString());
        form.AddField("resion", reason);
        form.AddField("p", Platform);
        form.AddField("c", Channel);

        WWW www = new WWW(url, form);

        yield return www;

    }

    public static void OpenUrl() //5星评价
    {
        string url = string.Empty;

        // Chooses a store page by runtime platform, with a web page as the fallback for any other
        // platform.
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            url = "itms-apps://itunes.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?type=Purple+Software&id=" + "YOUR_APP_STORE_ID";
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            url = "https://play.google.com/store/apps/details?id=com.Velralia.CubeTraveler";
        }
        else
        {
            url = "http://studio.example/?from=cubetraveler";
        }

        // Records in PlayerPrefs that the rating page was opened.
        PlayerPrefs.SetInt("GoodComment", 1);

        Application.OpenURL(url);
    }

}
