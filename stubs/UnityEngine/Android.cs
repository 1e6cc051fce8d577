// Stand-in for Unity's engine: AndroidJavaClass/AndroidJavaObject and the game's Android activity (billing "Pay", "ShareMsg"), answering through SendMessage a frame later.
using System;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		public virtual void Call(string methodName, params object[] args)
		{
			Debug.LogWarning("AndroidJavaObject.Call " + methodName + " has no stand-in");
		}

		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		readonly string className;
		public AndroidJavaClass(string className) { this.className = className; }

		public T GetStatic<T>(string fieldName)
		{
			if (className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity")
				return (T)(object)new AndroidActivity();
			return default(T);
		}
	}

	// The game's Android activity: billing answers unpaid ("") unless a test sets AnswerPaid; a
	// share ends as its dialog closes. Both answer on the object named "InAppPurchase".
	// The share dialog is another activity in front: the Unity player pauses while the user
	// shares, which takes a few seconds of the real clock (InAppPurchase counts a share as done
	// only when the user was away more than 2 seconds).
	public class AndroidActivity : AndroidJavaObject
	{
		public static bool AnswerPaid;
		const int ShareSeconds = 3;

		public override void Call(string methodName, params object[] args)
		{
			if (methodName == "Pay")
			{
				string result = AnswerPaid ? (string)args[0] : "";
				Debug.Log("Android Pay " + args[0] + (AnswerPaid ? ": paid" : ": unpaid"));
				EngineHost.Later(1, () => Answer("AndroidBuy", result));
			}
			else if (methodName == "ShareMsg")
			{
				Debug.Log("Android ShareMsg " + args[0]);
				System.Threading.Thread.Sleep(ShareSeconds * 1000);
				EngineHost.Later(1, () => Answer("AndroidShareEnd", null));
			}
			else
				base.Call(methodName, args);
		}

		static void Answer(string method, string value)
		{
			GameObject go = GameObject.Find("InAppPurchase");
			if (go != null) go.SendMessage(method, value);
		}
	}
}
