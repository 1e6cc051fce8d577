using System;
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class GameCenterManager
{
	private const string listenerObjectName = "GameCenterListener";

	private static GameCenterListener listener = null;

	private static GameCenterManager instance = null;

	private static object lockObj = new object();

	[DllImport("__Internal")]
	private static extern bool IosIsChinese();

	[DllImport("__Internal")]
	private static extern string IosGetCountryCode();

	[DllImport("__Internal")]
	private static extern void IosShowsCompletionBanner(bool show);

	[DllImport("__Internal")]
	private static extern void IosReportProgress(string id, double progress);

	private GameCenterManager()
	{
	}

	public static GameCenterManager GetInstance()
	{
		if (instance == null)
		{
			lock (lockObj)
			{
				instance = new GameCenterManager();
				if (!listener)
				{
					GameObject target = new GameObject("GameCenterListener");
					listener = target.AddComponent<GameCenterListener>();
					UnityEngine.Object.DontDestroyOnLoad(listener);
				}
			}
		}
		return instance;
	}

	public bool IsChinese()
	{
		return GetCountryCode() == Language.Chinese;
	}

	public Language GetCountryCode()
	{
		if (IsIOS())
		{
			return GetLanguageByIOS();
		}
		return GetLanguageByUntiy();
	}

	private Language GetLanguageByIOS()
	{
		string text = IosGetCountryCode();
		Language result = Language.English;
		if (text.StartsWith("zh"))
		{
			result = Language.Chinese;
		}
		else if (text.StartsWith("ja"))
		{
			result = Language.Japanese;
		}
		else if (text.StartsWith("fr"))
		{
			result = Language.French;
		}
		else if (text.StartsWith("es"))
		{
			result = Language.Spanish;
		}
		else if (text.StartsWith("pt"))
		{
			result = Language.Portuguese;
		}
		return result;
	}

	private Language GetLanguageByUntiy()
	{
		switch (Application.systemLanguage)
		{
		case SystemLanguage.Chinese:
		case SystemLanguage.ChineseSimplified:
			return Language.Chinese;
		case SystemLanguage.Japanese:
			return Language.Japanese;
		case SystemLanguage.French:
			return Language.French;
		case SystemLanguage.Spanish:
			return Language.Spanish;
		case SystemLanguage.Portuguese:
			return Language.Portuguese;
		default:
			return Language.English;
		}
	}

	public void Authenticate(Action<bool> callback = null)
	{
		if (IsIOS())
		{
			Social.localUser.Authenticate(callback);
		}
	}

	public void ShowsCompletionBanner(bool show)
	{
		if (IsIOS())
		{
			IosShowsCompletionBanner(show);
		}
	}

	public void ReportProgress(string achievementId, double progress, GameCenterListenerCallback callback = null)
	{
		if (IsIOS() && IsAuthenticated())
		{
			double num = (progress > 100.0) ? 100.0 : progress;
			if (num > 0.0)
			{
				listener.reportProgress = callback;
				IosReportProgress(achievementId, num);
			}
		}
	}

	public void ShowAchievements()
	{
		if (IsIOS() && IsAuthenticated())
		{
			Social.ShowAchievementsUI();
		}
	}

	public void ReportScore(string leaderboardId, long score, Action<bool> callback = null)
	{
		if (IsIOS() && IsAuthenticated())
		{
			Social.ReportScore(score, leaderboardId, callback);
		}
	}

	public void ShowLeaderboard()
	{
		if (IsIOS() && IsAuthenticated())
		{
			Social.ShowLeaderboardUI();
		}
	}

	private bool IsIOS()
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			return true;
		}
		return false;
	}

	private bool IsAuthenticated()
	{
		if (IsIOS() && Social.localUser.authenticated)
		{
			return true;
		}
		return false;
	}
}
