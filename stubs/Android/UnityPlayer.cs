// Stand-in for com.unity3d.player.UnityPlayer: the current activity (clipboard, location) and
// UnitySendMessage, which delivers an answer to a named GameObject on the next frame.
using UnityEngine;

namespace Android
{
    [JavaClass("com.unity3d.player.UnityPlayer")]
    public static class UnityPlayer
    {
        /// <summary>
        /// Here a plain object with just these two methods, not the running Android activity that
        /// Unity's UnityPlayer holds.
        /// </summary>
        public static readonly Activity currentActivity = new Activity();

        public static string Clipboard { get; internal set; }

        public static void UnitySendMessage(string objectName, string method, string text)
        {
            EngineHost.Post(() =>
            {
                GameObject target = GameObject.Find(objectName);
                if (target != null)
                {
                    target.SendMessage(method, text);
                }
                else
                {
                    Debug.LogWarning("UnitySendMessage: no object " + objectName + " for " + method);
                }
            });
        }

        public class Activity
        {
            public void CopyTextToClipboard(string text)
            {
                Clipboard = text;
                Debug.Log("clipboard: " + text);
            }

            public void StartSingleLocation()
            {
                UnitySendMessage("GameManager", "LocationUpdated", ChannelConfig.Setting("AREA"));
            }
        }
    }
}
