// Stand-in for Unity's engine: Time, Debug, Input, Screen, Application, QualitySettings, SystemInfo and Social (UnityEngine.SocialPlatforms).
using System;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		public static float time;
		public static float deltaTime = 1f / 60f;
		public static float fixedDeltaTime = 1f / 60f;
		public static float unscaledDeltaTime = 1f / 60f;
		public static int frameCount;
	}

	public static class Debug
	{
		public static void Log(object message) { Console.Out.WriteLine(message); }
		public static void LogWarning(object message) { Console.Out.WriteLine("WARNING: " + message); }
		public static void LogError(object message) { Console.Out.WriteLine("ERROR: " + message); }
	}

	public static class Input
	{
		public static Vector3 mousePosition;
		internal static bool held, down, up;

		/// <summary>
		/// Only button 0 can report a press in this stub, while Unity also reports the right and
		/// middle buttons as 1 and 2.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && held; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && up; }

		internal static void EndFrame() { down = false; up = false; }
		internal static void Clear() { held = down = up = false; mousePosition = Vector3.zero; }
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 1280 by 720 here, while Unity reports the real window size.
		/// </summary>
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
	}

	public enum RuntimePlatform { OSXEditor = 0, WindowsEditor = 7, IPhonePlayer = 8, Android = 11 }

	public enum SystemLanguage { Chinese = 6, English = 10, French = 14, Japanese = 22, Portuguese = 28, Spanish = 34, ChineseSimplified = 40 }

	public static class Application
	{
		/// <summary>
		/// Always Android in this stub, whatever machine it runs on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
		public static int targetFrameRate = -1;

		public static string dataPath
		{
			get
			{
				string p = Environment.GetEnvironmentVariable("UNITY_DATA_PATH");
				if (string.IsNullOrEmpty(p)) p = AppContext.BaseDirectory;
				return p.TrimEnd('/', '\\');
			}
		}
		public static string persistentDataPath
		{
			get
			{
				string p = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(p)) p = dataPath + "/persistent";
				return p.TrimEnd('/', '\\');
			}
		}

		public static void OpenURL(string url) { Console.Out.WriteLine("OpenURL " + url); }
		public static void LoadLevel(string name) { SceneManagement.SceneManager.LoadScene(name); }
	}

	public static class QualitySettings
	{
		public static int antiAliasing;
	}

	public static class SystemInfo
	{
		public static string deviceName { get { return Environment.MachineName; } }
		public static string deviceModel { get { return "Headless"; } }
	}

	public static class Social
	{
		public static SocialPlatforms.ILocalUser localUser { get; } = new SocialPlatforms.LocalUser();
		public static void ShowAchievementsUI() { }
		public static void ShowLeaderboardUI() { }
		public static void ReportScore(long score, string board, Action<bool> callback) { callback?.Invoke(false); }
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}

	class LocalUser : ILocalUser
	{
		public bool authenticated { get { return false; } }
		public void Authenticate(Action<bool> callback) { callback?.Invoke(false); }
	}
}
