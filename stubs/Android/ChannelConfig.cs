// Stand-in for the Android build's channel settings (com.torlatia.jumpball.config.ChannelConfig),
// read from channel_config.json next to the program.
using System;
using System.Collections;
using System.IO;
using UnityEngine;

namespace Android
{
    [JavaClass("com.torlatia.jumpball.config.ChannelConfig")]
    public static class ChannelConfig
    {
        private static Hashtable _settings;

        public static string WX_ID => Setting("WX_ID");
        public static string WX_KEY => Setting("WX_KEY");
        public static string QQ_ID => Setting("QQ_ID");
        public static string QQ_KEY => Setting("QQ_KEY");
        public static string SINA_ID => Setting("SINA_ID");
        public static string SINA_KEY => Setting("SINA_KEY");
        public static string MARKET_NAME => Setting("MARKET_NAME");
        public static string CHANNEL_ID => Setting("CHANNEL_ID");
        public static string VERSION_NAME => Setting("VERSION_NAME");
        public static bool BUILD_DEBUG => Setting("BUILD_DEBUG") == "True";

        public static bool ServerDebug { get; private set; }

        public static void setServerDebug(bool debug)
        {
            ServerDebug = debug;
            Debug.Log("channel: server debug " + debug);
        }

        internal static string Setting(string name)
        {
            if (_settings == null)
            {
                string path = Path.Combine(AppContext.BaseDirectory, "channel_config.json");
                _settings = File.Exists(path) ? JSON.JsonDecode(File.ReadAllText(path)) as Hashtable : null;
                if (_settings == null)
                {
                    Debug.LogWarning("channel: no settings in " + path);
                    _settings = new Hashtable();
                }
            }
            object value = _settings[name];
            return value == null ? string.Empty : value.ToString();
        }
    }
}
