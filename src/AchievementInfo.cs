/// <summary>
/// One level of an achievement as read from achievement.txt; the last five fields are filled when
/// the achievement panel is built.
/// </summary>
public class AchievementInfo
{
    public int id;
    public Achievement.AchivementType type;
    public int level;
    public string name;
    public int condition;
    public int coin;
    public string desc;
    public Achievement.AchivementHideType hideType;

    public int currentProgress;
    public bool canGetReward;
    public bool isMaxLevel;
}

/// <summary>
/// The player's progress on one achievement (id = its AchivementType) and the highest level claimed.
/// </summary>
public class AchievementProgress
{
    public int id;
    public int progress;
    public int level;
}
