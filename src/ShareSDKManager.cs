/*
 * Takes a screenshot and hands it to a platform-specific share path, reporting success back
 * through a single stored callback. ShareScreenshot saves the callback and starts a coroutine
 * that, after the frame finishes rendering, captures the screen to a JPEG in persistent storage
 * and calls DoShare. On iOS the image goes either to the ShareSDK platform list or to a native
 * share function. On Android it goes to an activity method, with the callback passed to
 * InAppPurchase, and other platforms only log. Results arrive through the SDK share handler or
 * ShareResultWithiOS, both of which invoke the same stored callback.
 */
using System;
using UnityEngine;
using cn.sharesdk.unity3d;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

public class ShareSDKManager : MonoBehaviour {

    private ShareSDK sdk;

    /// <summary>
    /// Set in Awake; stays null until a ShareSDKManager has woken, and a later instance replaces
    /// the reference.
    /// </summary>
    private static ShareSDKManager instance = null;
    public static ShareSDKManager Instance
    {
        get
        {
            return instance;
        }
    }

    private void Awake()
    {
        instance = this;

        DontDestroyOnLoad(gameObject);

        // Requires a scene object named GameOther carrying a ShareSDK component; if it is missing,
        // Find returns null and this line throws.
        sdk = GameObject.Find("GameOther").GetComponent<ShareSDK>();

        sdk.authHandler = AuthResultHandler;
        sdk.shareHandler = ShareResultHandler;
    }

    //social
    private PlatformType[] platformType = new PlatformType[] { PlatformType.SinaWeibo, PlatformType.WeChatMoments, PlatformType.WeChat, PlatformType.QZone };

    /// <summary>
    /// Only one callback is kept: a second ShareScreenshot call before the first finishes replaces
    /// it, so the earlier caller is not notified.
    /// </summary>
    private Action<bool> shareResult;

    public void ShareScreenshot(string title, string content, Action<bool> result, bool cn = true)
    {
        shareResult = result;
        StartCoroutine(DoScreenShot(title, content, cn));
    }

    private void  AuthResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable result)
    {
		if (state == ResponseState.Success)
        {
            UnityEngine.Debug.Log("authorize success !");
        }
		else if (state == ResponseState.Fail)
        {
            UnityEngine.Debug.Log("fail! error code = " + result ["error_code"] + "; error msg = " + result ["error_msg"]);
		} 
		else if (state == ResponseState.Cancel) 
		{
			UnityEngine.Debug.Log ("cancel !");
		}
    }

	private void ShareResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable result)
    {
        // The caller learns only success versus anything else; Fail and Cancel both report false.
        if (null != shareResult)
        {
            shareResult(state == ResponseState.Success);
        }

		if (state == ResponseState.Success) 
		{
			UnityEngine.Debug.Log ("share result :");
			UnityEngine.Debug.Log (MiniJSON.jsonEncode (result));
		} 
		else if (state == ResponseState.Fail) 
		{
            UnityEngine.Debug.Log("fail! error code = " + result["error_code"] + "; error msg = " + result["error_msg"]);
		} 
		else if (state == ResponseState.Cancel) 
		{
			UnityEngine.Debug.Log("cancel !");
		}
    }

    private void ShareResultWithiOS(string str)
    {
        // Only the exact string "1" counts as success.
        bool result = str == "1";
        if (null != shareResult)
        {
            shareResult(result);
        }
    }

    private IEnumerator DoScreenShot(string title, string content, bool cn)
    {
        // Waiting for the end of the frame lets ReadPixels capture the fully rendered screen.
        yield return new WaitForEndOfFrame();
        
        int w = Screen.width;
        int h = Screen.height;
        // The full-screen texture exists only until it is encoded and is destroyed right after.
        Texture2D pic = new Texture2D(w, h, TextureFormat.RGB24, false);
        pic.ReadPixels(new Rect(0, 0, w, h), 0, 0);
        pic.Apply();

        byte[] imgBytes = pic.EncodeToJPG();
        Destroy(pic);
        // The same file name is overwritten on every share.
        string path = System.IO.Path.Combine(Application.persistentDataPath, "img.jpg");
        System.IO.File.WriteAllBytes(path, imgBytes);
        DoShare(title, content, path, cn);
    }
		
    private void DoShare(string title,string content,string path, bool cn)
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            UnityEngine.Debug.Log("===============share by IOS");
            if (cn)
            {
                ShareContent shareContent = new ShareContent();
                shareContent.SetTitle(title);
                shareContent.SetText(content);
                shareContent.SetImagePath(path);
                shareContent.SetShareType(ContentType.Image);
                sdk.ShowPlatformList(platformType, shareContent, 50, 100);
            }
            else
            {
                IosShare(content, path);
            }
        }
		else if (Application.platform == RuntimePlatform.Android)
        {
			UnityEngine.Debug.Log ("===============share by android:" + path);
            // On Android the result reaches the caller through InAppPurchase rather than the SDK
            // handlers.
            InAppPurchase.Instance.OpenShare(shareResult);
            AndroidJavaClass androidnative = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject activity = androidnative.GetStatic<AndroidJavaObject>("currentActivity");
            activity.Call("ShareMsg",title,content,path);
            // Dispose releases the JNI references held by the wrappers.
            activity.Dispose();
            androidnative.Dispose();
        }
		else
		{
			UnityEngine.Debug.Log ("===============share by WIN");
		}
    }

    /// <summary>
    /// Bound to a native function linked into the iOS build.
    /// </summary>
    [DllImport ("__Internal", EntryPoint="IosShare")]
    private static extern void IosShare(string content, string path);
}
