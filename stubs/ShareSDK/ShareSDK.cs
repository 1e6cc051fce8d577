// Stand-in for the share SDK (ShareSDK for Unity): the component on "GameOther" that shows the platform list and reports the share.
using System.Collections;
using UnityEngine;

namespace cn.sharesdk.unity3d
{
    public enum PlatformType { SinaWeibo, QZone, WeChat, WeChatMoments }

    public enum ResponseState { Begin, Success, Fail, Cancel }

    public enum ContentType { Auto, Text, Image, Webpage }

    public class ShareContent
    {
        private string title;
        private string text;
        private string imagePath;
        private ContentType shareType;

        public void SetTitle(string title) { this.title = title; }
        public void SetText(string text) { this.text = text; }
        public void SetImagePath(string imagePath) { this.imagePath = imagePath; }
        public void SetShareType(ContentType shareType) { this.shareType = shareType; }
    }

    public class ShareSDK : MonoBehaviour
    {
        public delegate void EventHandler(int reqID, ResponseState state, PlatformType type, Hashtable data);

        public EventHandler authHandler;
        public EventHandler shareHandler;

        private int reqID;

        // The dialog closes on a later frame with the user having shared to the first platform.
        public int ShowPlatformList(PlatformType[] platforms, ShareContent content, int x, int y)
        {
            reqID++;
            StartCoroutine(CloseDialog(reqID, platforms[0]));
            return reqID;
        }

        private IEnumerator CloseDialog(int id, PlatformType type)
        {
            yield return null;
            if (shareHandler != null)
                shareHandler(id, ResponseState.Success, type, new Hashtable());
        }
    }
}
