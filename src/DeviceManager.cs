using System;
using UnityEngine;

/// <summary>
/// The device's id: made on the first start and kept in PlayerPrefs.
/// </summary>
public class DeviceManager
{
    private static DeviceManager _instance;

    public static DeviceManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new DeviceManager();
            }
            return _instance;
        }
    }

    public string DeviceId { get; set; }
    // Advertising id; Android has no IDFA, so the device id stands for it.
    public string DeviceIDFA { get; set; }

    public void Init()
    {
        DeviceId = PlayerPrefs.GetString("DeviceId", string.Empty);
        if (DeviceId == string.Empty)
        {
            DeviceId = Guid.NewGuid().ToString("N");
            PlayerPrefs.SetString("DeviceId", DeviceId);
        }
        DeviceIDFA = DeviceId;
    }
}
