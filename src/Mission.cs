using System.Collections.Generic;

/// <summary>
/// A mission: its settings and the ring layout named in missions.txt.
/// </summary>
public class Mission
{
    public MissionConfig missionConfig;
    public List<MissionRingConfig> ringConfig;
}

/// <summary>
/// One row of mission_config.txt.
/// </summary>
public class MissionConfig
{
    public int id;
    public float scrollSpeed;
    public float gravityScale;
    public float upSpeed;
    public float linearDrag;
    public float angularDrag;
    public float fraction;
    public float reboundness;
    public float restoreSpeed;
    public string missionDesc;
    public int missionReward;
    public int colorfulId;
    public int swishRequire;
    public int canRebornTime;
}

/// <summary>
/// One ring of a layout in mission_ring_config.txt; rows with the same id form one layout.
/// </summary>
public class MissionRingConfig
{
    public int id;
    public int type;
    public float distance;
    public float scale;
    public float rotation;
}
