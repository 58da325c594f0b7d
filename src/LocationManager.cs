/*
 * Init must run before GetLocation; it fills a code-to-place table that is searched by the full
 * code first and then by the province code.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Place names of six-digit area codes, from /Tables/area.txt ("code province [city]").
/// </summary>
public class LocationManager
{
    private static LocationManager _instance;
    private Dictionary<string, string> _places = new Dictionary<string, string>();

    public static LocationManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new LocationManager();
            }
            return _instance;
        }
    }

    public void Init()
    {
        _places.Clear();
        foreach (string line in FileReader.ReadFile("/Tables/area.txt").Split('\n'))
        {
            // The split at the first space or tab keeps multi-word place names whole. A later line
            // with the same code overwrites the earlier one.
            string[] seg = line.Trim().Split(new char[] { ' ', '\t' }, 2, StringSplitOptions.RemoveEmptyEntries);
            if (seg.Length == 2 && !seg[0].StartsWith("#"))
            {
                _places[seg[0]] = seg[1].Trim();
            }
        }
    }

    /// <summary>
    /// "北京 朝阳区" for 110105; a city missing from the table gives its province alone.
    /// </summary>
    public string GetLocation(string area)
    {
        string place;
        // For "110199", a city missing from the table, the lookup falls back to the key "110000".
        if (area != null && (_places.TryGetValue(area, out place) || _places.TryGetValue(ProvinceOf(area), out place)))
        {
            return place;
        }
        return "未知";
    }

    public string GetCurrentProvinceId()
    {
        return ProvinceOf(GameManager.Instance.Area);
    }

    private static string ProvinceOf(string area)
    {
        // A null code, or one shorter than two characters, gives an empty key, which leads to the
        // unknown text.
        return area != null && area.Length >= 2 ? area.Substring(0, 2) + "0000" : string.Empty;
    }
}
