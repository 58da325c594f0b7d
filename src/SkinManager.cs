using System;
using System.Collections.Generic;
using Scripts.Core.Message;
using UnityEngine;

public enum LotteryType
{
    Normal = 0,
    Special = 1,
}

public class Skin
{
    public int id;
    public int typeid;
    public int luck_star;           // > 0: won by collecting lucky stars, never drawn
    public string icon_normal;
    public string wing_path;
    public string trail_color_path;
    public string trail_img_path;
    public string time_stamp = string.Empty;
}

public class SkinType
{
    public int id;
    public string name;
    public int normal_weight;       // chance weight of this type in the normal draw
    public int special_weight;      // and in the special draw
}

/// <summary>
/// Skin and skin type tables, the owned skins and the selected one (kept in PlayerPrefs), and the
/// capsule draws: a draw picks a type by its weight for that draw, then an unowned skin of it.
/// </summary>
public class SkinManager
{
    private static SkinManager _instance;
    private List<Skin> _skins = new List<Skin>();
    private List<Skin> _ownedSkins = new List<Skin>();
    private string _syncedIds;      // owned ids the server is known to have

    public static SkinManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new SkinManager();
            }
            return _instance;
        }
    }

    public List<SkinType> SkinTypes { get; set; }
    public int NewSkinId { get; set; }

    public int SelectedSkinId
    {
        get { return PlayerPrefs.GetInt("SelectedSkinId", 1); }
        set { PlayerPrefs.SetInt("SelectedSkinId", value); }
    }

    public void Init()
    {
        SkinTypes = new List<SkinType>();
        foreach (string[] seg in ReadTable("/Tables/skin_type.txt"))
        {
            SkinTypes.Add(new SkinType { id = int.Parse(seg[0]), name = seg[1], normal_weight = int.Parse(seg[2]), special_weight = int.Parse(seg[3]) });
        }
        _skins.Clear();
        foreach (string[] seg in ReadTable("/Tables/skin.txt"))
        {
            _skins.Add(new Skin
            {
                id = int.Parse(seg[0]), typeid = int.Parse(seg[1]), luck_star = int.Parse(seg[2]),
                icon_normal = seg[3], wing_path = seg[4], trail_color_path = seg[5], trail_img_path = seg[6],
            });
        }
        _ownedSkins.Clear();
        foreach (string id in PlayerPrefs.GetString("Skins", "1").Split(','))
        {
            Skin skin = GetSkinById(int.Parse(id));
            if (skin != null)
            {
                _ownedSkins.Add(skin);
            }
        }
    }

    public List<Skin> GetAllSkins()
    {
        return _skins;
    }

    public Skin GetSkinById(int id)
    {
        return _skins.Find(s => s.id == id);
    }

    public List<Skin> GetSkinsByType(int type)
    {
        return _skins.FindAll(s => s.typeid == type);
    }

    public bool HasThisSkin(int id)
    {
        return _ownedSkins.Exists(s => s.id == id);
    }

    public List<Skin> GetCurrentSkins()
    {
        return _ownedSkins;
    }

    /// <summary>
    /// Takes the server's owned list (login); the server already has these.
    /// </summary>
    public void SetCurrentSkins(List<Skin> skins)
    {
        _ownedSkins = new List<Skin>(skins);
        _syncedIds = OwnedIds();
        MessageHandler.Instance.notify(Messages.SKIN_UPDATED);
    }

    /// <summary>
    /// Stores the owned skins, and uploads them when they differ from what the server has.
    /// </summary>
    public void SaveSkins()
    {
        string ids = OwnedIds();
        PlayerPrefs.SetString("Skins", ids);
        if (ids != _syncedIds)
        {
            _syncedIds = ids;
            Network.Instance.UpLoadSkins(null);
        }
    }

    public void AddSkin(int id)
    {
        Skin skin = GetSkinById(id);
        if (skin == null || HasThisSkin(id))
        {
            return;
        }
        _ownedSkins.Add(skin);
        SaveSkins();
        MessageHandler.Instance.notify(Messages.SKIN_UPDATED);
    }

    public bool CanLottery(LotteryType type)
    {
        return SkinTypes.Exists(t => Weight(t, type) > 0);
    }

    /// <summary>
    /// A type drawn by weight among the types that still have skins to win; 0 when none has.
    /// </summary>
    public int GetRandomType(LotteryType type)
    {
        int total = 0;
        foreach (SkinType t in SkinTypes)
        {
            total += Weight(t, type);
        }
        int roll = UnityEngine.Random.Range(0, total);
        foreach (SkinType t in SkinTypes)
        {
            roll -= Weight(t, type);
            if (roll < 0)
            {
                return t.id;
            }
        }
        return 0;
    }

    public int GetRandomBall(LotteryType type)
    {
        List<Skin> pool = Pool(GetRandomType(type));
        return pool.Count == 0 ? 0 : pool[UnityEngine.Random.Range(0, pool.Count)].id;
    }

    // Unowned skins of a type that a draw can give.
    private List<Skin> Pool(int typeId)
    {
        return _skins.FindAll(s => s.typeid == typeId && s.luck_star == 0 && !HasThisSkin(s.id));
    }

    private int Weight(SkinType t, LotteryType type)
    {
        if (Pool(t.id).Count == 0)
        {
            return 0;
        }
        return type == LotteryType.Normal ? t.normal_weight : t.special_weight;
    }

    private string OwnedIds()
    {
        return string.Join(",", _ownedSkins.ConvertAll(s => s.id.ToString()));
    }

    // Rows of a space separated table; blank lines and lines starting with # are skipped.
    private static List<string[]> ReadTable(string path)
    {
        List<string[]> rows = new List<string[]>();
        foreach (string line in FileReader.ReadFile(path).Split('\n'))
        {
            string row = line.Trim();
            if (row.Length > 0 && !row.StartsWith("#"))
            {
                rows.Add(row.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries));
            }
        }
        return rows;
    }
}
