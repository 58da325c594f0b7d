// Stand-in for the ShareSDK Unity plugin (cn.sharesdk.unity3d): keeps the registered app keys,
// logs each share and reports it done through shareHandler on the next frame.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace cn.sharesdk.unity3d
{
    public enum PlatformType
    {
        SinaWeibo = 1,
        WeChat = 22,
        WeChatMoments = 23,
        QQ = 24,
    }

    public enum ResponseState
    {
        Begin = 0,
        Success = 1,
        Fail = 2,
        Cancel = 3,
    }

    public class ShareSDK : MonoBehaviour
    {
        public delegate void EventHandler(int reqID, ResponseState state, PlatformType type, Hashtable data);

        public EventHandler shareHandler;

        private readonly Dictionary<string, string[]> _keys = new Dictionary<string, string[]>();
        private int _lastReqID;

        public void SetWXKey(string id, string key)
        {
            _keys["WeChat"] = new[] { id, key };
        }

        public void SetQQKey(string id, string key)
        {
            _keys["QQ"] = new[] { id, key };
        }

        public void SetSinaKey(string id, string key)
        {
            _keys["SinaWeibo"] = new[] { id, key };
        }

        public int ShareContent(PlatformType platform, ShareContent content)
        {
            int reqID = ++_lastReqID;
            Debug.Log("share #" + reqID + ": " + platform + " type=" + content.Get("type") + " title=" + content.Get("title")
                + " text=" + content.Get("text") + " url=" + content.Get("url") + " image=" + content.Get("imagePath"));
            EventHandler handler = shareHandler;
            // Nothing is sent to a platform and the stored keys go unused: each share reports
            // Success a frame later, while ShareSDK reports the platform's real outcome, Fail or
            // Cancel included.
            EngineHost.Post(() =>
            {
                if (handler != null)
                {
                    handler(reqID, ResponseState.Success, platform, new Hashtable { { "platform", (int)platform } });
                }
            });
            return reqID;
        }
    }
}
