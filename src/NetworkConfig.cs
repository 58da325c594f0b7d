/*
 * Every constant is a path that starts with "/", and Address returns a base with no trailing
 * slash, so the two join with a single slash. GAME_SERVER_URL is read on every call, so it
 * overrides the file even after the file has been cached. The file is read and parsed only the
 * first time it is needed, and the resulting Hashtable is reused. The dev choice is made on each
 * call from Configs, so switching IsDevServer changes the next address.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;

/// <summary>
/// Endpoint paths, base addresses and the signing key of the game's servers. The base addresses
/// come from StreamingAssets/Config/server.json; the environment variable GAME_SERVER_URL, when
/// set, replaces all of them. With Configs.IsDevServer on, a "dev_" entry wins over the release one.
/// </summary>
public class NetworkConfig
{
    public const string VISITOR_LOGIN = "/user/visitor_login";
    public const string UPDATE_USER_INFO = "/user/update_info";
    public const string UPLOAD_SKIN = "/user/upload_skin";
    public const string UPLOAD_ACHIEVEMENT = "/user/upload_achievement";
    public const string UPLOAD_SCORE = "/game/upload_score";
    public const string REQUEST_RELIVE = "/game/relive";
    public const string TOTAL_LIST = "/rank/total";
    public const string PROVINCE_LIST = "/rank/province";
    public const string CITY_LIST = "/rank/city";
    public const string PLATFORM_CONFIG = "/config/platform";
    public const string GET_AD_CONFIG = "/config/ad";
    public const string CREATE_ORDER = "/pay/create_order";
    public const string VERIFY_ORDER = "/pay/verify_order";
    public const string SHARE_RECORD = "/share/record";
    public const string GET_SHARE_INFO = "/share/info";
    public const string GET_SKIN = "/skin/get";
    public const string GET_ACHIEVE_REWARD = "/achievement/reward";
    public const string GET_COMMENT_REWARD = "/comment/reward";
    public const string GET_CHALLENGE_REWARD = "/challenge/reward";
    public const string SHOW_AD_REWARD = "/ad/reward";
    public const string UPLOAD_AD_COUNT = "/ad/upload_count";
    public const string REPORT_RECOMMEND_PERFORM = "/report/recommend_perform";
    public const string REPORT_AD_COMPLETE = "/report/ad_complete";
    public const string REPORT_ORDER = "/report/order";

    public const string SIGN_KEY = "92d20c205e99e773cb2282c99377622d";

    private static Hashtable _addresses;

    public static string CommUrl() { return Address("comm"); }

    public static string CDNUrl() { return Address("cdn"); }

    public static string PayUrl() { return Address("pay"); }

    public static string AdReportUrl() { return Address("ad_report"); }

    private static string Address(string name)
    {
        // A set variable returns the same base for every name, "comm", "cdn", "pay" and
        // "ad_report" alike.
        string url = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
        if (!string.IsNullOrEmpty(url))
        {
            return url.TrimEnd('/');
        }
        if (_addresses == null)
        {
            // This runs only on the first call made while the variable is unset, and it throws if
            // server.json is missing.
            string text = File.ReadAllText(Application.streamingAssetsPath + "/Config/server.json");
            _addresses = (Hashtable)JSON.JsonDecode(text);
        }
        object address = null;
        if (Configs.Instance.IsDevServer)
        {
            // With IsDevServer on, "dev_pay" is used when present; when it is absent the lookup
            // falls back to "pay".
            address = _addresses["dev_" + name];
        }
        if (address == null)
        {
            address = _addresses[name];
        }
        // The trailing slash is trimmed so that "…/" followed by "/pay/create_order" does not
        // produce a double slash.
        return address.ToString().TrimEnd('/');
    }
}
