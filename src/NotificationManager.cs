/*
 * Forwards notification registration and scheduling to native functions linked into the iOS
 * player. On any other platform both public calls do nothing, so callers need no platform check of
 * their own.
 */
using System.Runtime.InteropServices;
using UnityEngine;

public class NotificationManager : Singleton<NotificationManager> 
{
	[DllImport("__Internal")]
	private static extern void RegisterNotification();
	
	[DllImport("__Internal")]
	private static extern void AddNotification(int sec, string content, string key);

	public void Register()
	{
		if (IsIOS())
			RegisterNotification();
	}

	public void Add(int sec, string content, string key)
	{
		if (IsIOS())
			AddNotification(sec, content, key);
	}

	private bool IsIOS()
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer)
			return true;
		return false;
	}
}
