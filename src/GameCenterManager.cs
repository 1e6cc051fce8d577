/*
 * Lazily created wrapper for language detection and for leaderboard and achievement calls. On iOS
 * these go to native functions and Unity's Social API; elsewhere language comes from Unity's
 * system language and the other calls do nothing. The first GetInstance also creates a persistent
 * GameCenterListener, whose reportProgress field ReportProgress sets before each native progress
 * report. Every Social call except Authenticate runs only when the local user is authenticated on
 * iOS. Otherwise it returns without invoking its callback.
 */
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

	/// <summary>
	/// The instance is created under lockObj only when it is null. The listener is created only if
	/// none exists yet and is marked DontDestroyOnLoad so it survives scene changes.
	/// </summary>
	public static GameCenterManager GetInstance()
	{
		if (instance == null)
		{
			lock (lockObj)
			{
				instance = new GameCenterManager();
				if (!listener)
				{
					GameObject listenerObject = new GameObject(listenerObjectName);
					listener = listenerObject.AddComponent<GameCenterListener>();
					UnityEngine.Object.DontDestroyOnLoad(listener);
				}
			}
		}
		return instance;
	}

	public bool IsChinese()
	{
		// True only when the detected language is Chinese: a zh-prefixed code on iOS, or a Chinese
		// or ChineseSimplified system language elsewhere.
		return GetCountryCode() == Language.Chinese;
	}

	public Language GetCountryCode()
	{
		if (IsIOS())
		{
			return GetLanguageByIOS();
		}
		return GetLanguageByUnity();
	}

	private Language GetLanguageByIOS()
	{
		// Matching is by prefix, so a code such as "zh-Hans" or "zh_TW" maps to Chinese. Any code
		// not listed falls back to English.
		string countryCode = IosGetCountryCode();
		Language result = Language.English;
		if (countryCode.StartsWith("zh"))
		{
			result = Language.Chinese;
		}
		else if (countryCode.StartsWith("ja"))
		{
			result = Language.Japanese;
		}
		else if (countryCode.StartsWith("fr"))
		{
			result = Language.French;
		}
		else if (countryCode.StartsWith("es"))
		{
			result = Language.Spanish;
		}
		else if (countryCode.StartsWith("pt"))
		{
			result = Language.Portuguese;
		}
		return result;
	}

	private Language GetLanguageByUnity()
	{
		switch (Application.systemLanguage)
		{
		// Only Chinese and ChineseSimplified map to Chinese. Every system language without a case
		// falls to English.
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
			// Progress above 100 is capped at 100, so 150 becomes 100. Zero or negative values
			// send nothing and leave the listener's callback unchanged.
			double clampedProgress = (progress > 100.0) ? 100.0 : progress;
			if (clampedProgress > 0.0)
			{
				// The listener holds one callback at a time, and each report overwrites the
				// previous one.
				listener.reportProgress = callback;
				IosReportProgress(achievementId, clampedProgress);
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
