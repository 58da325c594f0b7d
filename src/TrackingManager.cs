using UnityEngine;

/// <summary>
/// Analytics events, written as log lines.
/// </summary>
public class TrackingManager
{
    public enum AdTrackingType
    {
        ACHIEVEMENT = 0,
        SCORE_20 = 1,
        SCORE_40 = 2,
        SCORE_100 = 3,
    }

    private static TrackingManager _instance;

    public static TrackingManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new TrackingManager();
            }
            return _instance;
        }
    }

    public void RecordEvent(string eventName, string action, string value)
    {
        Debug.Log(string.Format("analytics: {0} {1} {2}", eventName, action, value));
    }

    /// <summary>
    /// Records the event only the first time ever on this device.
    /// </summary>
    public void RecordEventOneTime(AdTrackingType type)
    {
        string key = "Tracked_" + type;
        if (PlayerPrefs.GetInt(key, 0) == 0)
        {
            PlayerPrefs.SetInt(key, 1);
            Debug.Log("analytics: once " + type);
        }
    }
}
