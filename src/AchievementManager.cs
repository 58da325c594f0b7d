/*
 * Tracks achievement definitions and the player's progress on each one, saves that progress to
 * PlayerPrefs, and builds the sorted list an achievement panel shows. AddAchievement groups tier
 * definitions into Achievement objects by id. _achievementProgress holds one id/progress/level
 * record per achievement type, and LoadAchievement fills it. Gameplay hooks such as AddScore,
 * AddSkinScore and AddDeadMethod feed UpdateAchievementProgress, which can only raise a value and
 * only touches records that already exist, so LoadAchievement has to run first.
 * GenerateAchievementsInfo asks each Achievement for its current tier, and reward claims arrive as
 * a message that raises the stored level, saves it and notifies coin and state listeners.
 */
using System.Collections.Generic;
using UnityEngine;
using Scripts.Core.Message;


public class AchievementManager
{
    /// <summary>
    /// Created on first access to Instance and never cleared in the shown code.
    /// </summary>
    private static AchievementManager _instance;

    private int _currentAchievementCount = 0;

    private List<Achievement> _achievements;

    /// <summary>
    /// GenerateAchievementsInfo resets this to zero, then each Achievement.GenAchievementInfos adds
    /// its highest claimed tier level to it. It doubles as the progress of TotalAchievementCount.
    /// </summary>
    private int _achievementCount;
    public int AchievementCount
    {
        get { return this._achievementCount; }
        set { _achievementCount = value; }
    }

    /// <summary>
    /// Total number of tiers across all achievements. It is rebuilt the same way as
    /// _achievementCount.
    /// </summary>
    private int _totalAchievements;
    public int TotalAchievements
    {
        get { return this._totalAchievements; }
        set { _totalAchievements = value; }
    }

    /// <summary>
    /// One display entry per Achievement, rebuilt and sorted by GenerateAchievementsInfo.
    /// UpdateAchievements and the reward-count methods read it by position.
    /// </summary>
    List<AchievementInfo> _currentAchievements;
    /// <summary>
    /// Saved records with ids equal to AchivementType values cast to int. LoadAchievement builds
    /// them in enum order, and SaveAchievementProgress relies on that order.
    /// </summary>
    List<AchievementProgress> _achievementProgress;


    public List<Achievement> Achievements
    {
        get { return this._achievements; }
        set { _achievements = value; }
    }

    /// <summary>
    /// Being private, the constructor runs only through Instance. It subscribes
    /// GetAchievementReward to reward-claim messages carrying an id and a level.
    /// </summary>
    AchievementManager()
    {
        _achievements = new List<Achievement>();
        _currentAchievements = new List<AchievementInfo>();
        _achievementProgress = new List<AchievementProgress>();
        MessageHandler.Instance.addListener<int, int>(Messages.GET_ACHIEVEMENT_REWARD, GetAchievementReward);
    }

    /// <summary>
    /// The finalizer removes the listener, but the static _instance keeps the object reachable, so
    /// it is not collected while that field holds it.
    /// </summary>
    ~AchievementManager()
    {
        MessageHandler.Instance.removeListener<int, int>(Messages.GET_ACHIEVEMENT_REWARD, GetAchievementReward);
    }

    public static AchievementManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new AchievementManager();
            }
            return _instance;
        }
    }

    public int CurrentAchievementCount
    {
        get { return _currentAchievementCount; }
        set { _currentAchievementCount = value; }
    }

    /// <summary>
    /// Linear search that returns null when no group has this id. AddAchievement uses the null to
    /// decide whether to start a new group.
    /// </summary>
    Achievement GetAchievementById(int id)
    {
        for (int i = 0; i < _achievements.Count; i++)
        {
            if (_achievements[i].id == id)
            {
                return _achievements[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Entries sharing an id become tiers of one Achievement, in call order. The first entry
    /// decides the group's name and type. Example: adding id 3 level 1 and then id 3 level 2 gives
    /// one Achievement with two infos. The order matters because GetAchievementInfo walks infos
    /// front to back and isMaxLevel compares a level with infos.Count.
    /// </summary>
    public void AddAchievement(AchievementInfo info)
    {
        Achievement achievement = GetAchievementById(info.id);
        if (achievement == null)
        {
            Achievement newAchievement = new Achievement();
            newAchievement.achievementName = info.name;
            newAchievement.id = info.id;
            newAchievement.achivementType = info.type;
            newAchievement.infos.Add(info);
            _achievements.Add(newAchievement);
        }
        else {
            achievement.infos.Add(info);
        }
    }


    /// <summary>
    /// 对成就面板进行排序，并更新各相关信息
    /// </summary>
    public List<AchievementInfo> GenerateAchievementsInfo()
    {
        // Both counters are reset because GenAchievementInfos adds to them. Without the reset,
        // repeated calls would keep accumulating.
        _currentAchievements.Clear();
        _totalAchievements = 0;
        _achievementCount = 0;
        // This pass must finish before the next loop starts. The TotalAchievementCount entry built
        // there reads AchievementCount, which is only complete once every group has added its
        // level.
        for (int i = 0; i < _achievements.Count; i++)
        {
            _achievements[i].GenAchievementInfos();
        }
        for (int i = 0; i < _achievements.Count; i++)
        {
            AchievementInfo info = _achievements[i].GetAchievementInfo();
            _currentAchievements.Add(info);
        }

        // Entries not at max level sort ahead of maxed ones. Within each group, entries sort by
        // progress divided by condition, highest first. Example: 8/10 = 0.8 comes before 3/10 =
        // 0.3.
        _currentAchievements.Sort(delegate (AchievementInfo x, AchievementInfo y) {
            if (x.isMaxLevel && !y.isMaxLevel)
            {
                return 1;
            }
            else if (!x.isMaxLevel && y.isMaxLevel) {
                return -1;
            }
            // Negating CompareTo turns the ascending float comparison into a descending order.
            return -((float)x.currentProgress / (float)x.condition).CompareTo((float)y.currentProgress / (float)y.condition);
        });
        return _currentAchievements;
    }

    public void SortAchievements()
    {
       
    }

    /// <summary>
    /// Merges incoming values into both the display list and the saved records, keeping the larger
    /// value in each case. Levels go only into the records. Nothing is written to PlayerPrefs here.
    /// </summary>
    public void UpdateAchievements(List<AchievementProgress> progress)
    {
        for (int i = 0; i < _currentAchievements.Count; i++)
        {
            for (int j = 0; j < progress.Count; j++)
            {
                if (_currentAchievements[i].id == progress[j].id)
                {
                    if (progress[j].progress > _currentAchievements[i].currentProgress)
                    {
                        _currentAchievements[i].currentProgress = progress[j].progress;
                    }
                }
            }
        }

        for (int i = 0; i < _achievementProgress.Count; i++)
        {
            for (int j = 0; j < progress.Count; j++)
            {
                if (_achievementProgress[i].id == progress[j].id)
                {
                    if (progress[j].progress > _achievementProgress[i].progress)
                    {
                        _achievementProgress[i].progress = progress[j].progress;
                    }
                    if (progress[j].level > _achievementProgress[i].level)
                    {
                        _achievementProgress[i].level = progress[j].level;
                    }
                }
            }
        }
        // Runs after the merge, so any incoming values for the two derived types are replaced by
        // the locally computed counts.
        UpdateSpecialAchievement();
    }

    /// <summary>
    /// Stored as flat pairs "id,flag,id,flag", where flag 1 marks a skin that has once scored more
    /// than 50. When nothing is stored yet, the pairs are seeded from every known skin with flag 0.
    /// Example: skins 1 and 2 give "1,0,2,0".
    /// </summary>
    public void AddSkinScore(int skinId, int score)
    {
        string str = PlayerPrefs.GetString("SkinScore", string.Empty);
        if (str == string.Empty)
        {
            List<Skin> skins = SkinManager.Instance.GetAllSkins();
            for (int i = 0; i < skins.Count; i++)
            {
                str += skins[i].id + "," + 0;
                if (i != skins.Count - 1)
                {
                    str += ",";
                }
            }
        }

        string[] strSplit = str.Split(',');
        int currentScoreSkin = 0;

        // Steps two at a time and counts every flagged skin, including one flagged just now. A
        // score of exactly 50 does not set the flag.
        for (int i = 0; i < strSplit.Length; i+=2)
        {
            int currentSkinId = int.Parse(strSplit[i]);
            if (currentSkinId == skinId)
            {
                if (score > 50)
                {
                    strSplit[i + 1] = "1";
                }
            }
            if (strSplit[i + 1] == "1")
            {
                currentScoreSkin++;
            }
        }

        // Rebuilds the pair string. The check against Length - 2 leaves the separator off after
        // the last pair.
        string strNew = string.Empty;
        for (int i = 0; i < strSplit.Length; i+=2)
        {
            strNew += strSplit[i] + "," + strSplit[i + 1];
            if (i != strSplit.Length - 2)
            {
                strNew += ",";
            }
        }

        PlayerPrefs.SetString("SkinScore", strNew);
        // The number of flagged skins becomes the progress. The update only ever raises it.
        AchievementManager.Instance.UpdateAchievementProgress(Achievement.AchivementType.TenSkinScoreFifity, currentScoreSkin);
    }

    /// <summary>
    /// Tracks a run of identical consecutive scores. Example: scores 30, 30, 30 store "30,3" and
    /// report 3. Then a score of 40 stores "40,1" and reports 1, which leaves the recorded 3 in
    /// place.
    /// </summary>
    public void AddScore(int score)
    {
        // Stored as "score,count"; a different score starts a new entry at count 1.
        string str = PlayerPrefs.GetString("LastSameScores", string.Empty);
        if (str == string.Empty)
        {
            PlayerPrefs.SetString("LastSameScores", score + "," + 1);
            AchievementManager.Instance.UpdateAchievementProgress(Achievement.AchivementType.SameScoreThreeTime, 1);
        }
        else
        {
            string[] split = str.Split(',');
            int scoreInPlayerPrefs = int.Parse(split[0]);
            int sameCount = int.Parse(split[1]);
            if (scoreInPlayerPrefs == score)
            {
                sameCount++;
                PlayerPrefs.SetString("LastSameScores", score + "," + sameCount);
            }
            else
            {
                sameCount = 1;
                PlayerPrefs.SetString("LastSameScores", score + "," + sameCount);
            }
            // Progress never drops, so the best run is kept.
            AchievementManager.Instance.UpdateAchievementProgress(Achievement.AchivementType.SameScoreThreeTime, sameCount);
        }



    }

    /// <summary>
    /// Stored as a string of '0'/'1' characters indexed by the enum value, four characters by
    /// default. Values at or beyond the string length are ignored. Example: "0000" with method 2
    /// becomes "0010" and reports a count of 1.
    /// </summary>
    public void AddDeadMethod(GameManager.DeadMethod deadMethod)
    {
        string str = PlayerPrefs.GetString("DeadMethod", "0000");
        char[] split = str.ToCharArray();
        if ((int)deadMethod < str.Length)
        {
            split[(int)deadMethod] = '1';
        }
        string strNew = new string(split);
        PlayerPrefs.SetString("DeadMethod", strNew);
        int count = 0;
        for (int i = 0; i < split.Length; i++)
        {
            if (split[i] == '1')
            {
                count++;
            }
        }
        AchievementManager.Instance.UpdateAchievementProgress(Achievement.AchivementType.TotalDeadMethods, count);
    }

    /// <summary>
    /// The saved state is flat triples "id,progress,level". If it holds fewer triples than the enum
    /// has members, zero triples are added for the missing ids. Example: with 13 saved triples and
    /// 15 members, ",14,0,0,15,0,0" is appended.
    /// </summary>
    public void LoadAchievement()
    {
        string str = PlayerPrefs.GetString("CurrentAchievementState", string.Empty);

        if (str != string.Empty)
        {
            int currentCount = str.Split(',').Length / 3;
            bool appendComma = false;
            for (int i = 0; i < System.Enum.GetNames(typeof(Achievement.AchivementType)).GetLength(0); i++)
            {
                if ((i+1) > currentCount)
                {
                    if (!appendComma)
                    {
                        str += ",";
                        appendComma = true;
                    }
                    str += (i + 1).ToString() + ",0,0";
                    if (i != System.Enum.GetNames(typeof(Achievement.AchivementType)).GetLength(0) - 1)
                    {
                        str += ",";
                    }
                }
            }
        }


        // With nothing saved, one zero triple is built per enum value. Ids start at 1 to match the
        // enum's first value.
        if (str == null || str == string.Empty)
        {
            str = string.Empty;
            for (int i = 0; i < System.Enum.GetNames(typeof(Achievement.AchivementType)).GetLength(0); i++)
            {
                str += (i + 1).ToString() + ",0,0";
                if (i != System.Enum.GetNames(typeof(Achievement.AchivementType)).GetLength(0) - 1)
                {
                    str += ",";
                }
            }
        }
        // Each triple becomes a record added to the existing list, which is not cleared first.
        string[] split = str.Split(',');
        for (int i = 0; i < split.Length; i += 3)
        {
            AchievementProgress progress = new AchievementProgress();
            progress.id = int.Parse(split[i]);
            progress.progress = int.Parse(split[i + 1]);
            progress.level = int.Parse(split[i + 2]);
            _achievementProgress.Add(progress);
        }
        // The two derived types get their current counts right after loading.
        UpdateSpecialAchievement();
    }

    /// <summary>
    /// Two types are not driven by game events. TotalAchievementCount copies AchievementCount as of
    /// the last GenerateAchievementsInfo, and TotalSkinCount takes the number of owned skins. Both
    /// are plain assignments, so these values can go down.
    /// </summary>
    public void UpdateSpecialAchievement()
    {
        for (int i = 0; i < _achievementProgress.Count; i++)
        {
            if (_achievementProgress[i].id == (int)Achievement.AchivementType.TotalAchievementCount)
            {
                _achievementProgress[i].progress = Instance.AchievementCount;
            }
            else if(_achievementProgress[i].id == (int)Achievement.AchivementType.TotalSkinCount){
                _achievementProgress[i].progress = SkinManager.Instance.GetCurrentSkins().Count;
            }
        }
    }

    /// <summary>
    /// 登陆的时候，从服务器获得现有的成就，并和本地的比较，保证本地存储的progress保持最大
    /// </summary>
    /// <param name="progresses"></param>
    public void RefreshAchievementStates(List<AchievementProgress> progresses)
    {
        // Only ids already present locally are merged, and each field keeps its larger value. It
        // neither saves nor recomputes the derived types.
        for (int i = 0; i < progresses.Count; i++)
        {
            for (int j = 0; j < _achievementProgress.Count; j++)
            {
                if (progresses[i].id == _achievementProgress[j].id)
                {
                    if (progresses[i].progress > _achievementProgress[j].progress)
                    {
                        _achievementProgress[j].progress = progresses[i].progress;
                    }
                    if (progresses[i].level > _achievementProgress[j].level)
                    {
                        _achievementProgress[j].level = progresses[i].level;
                    }
                }
            }
        }
    }

    /// <summary>
    /// TotalAchievementCount returns the sum of claimed levels, as UpdateSpecialAchievement stores.
    /// </summary>
    public int GetCurrentProgressById(int id)
    {
        // The two derived types are read from their live sources, not from records. Any other id
        // without a record gives 0.
        if (id == (int)Achievement.AchivementType.TotalAchievementCount)
        {
            return Instance.AchievementCount;
        }
        else if (id == (int)Achievement.AchivementType.TotalSkinCount)
        {
            return SkinManager.Instance.GetCurrentSkins().Count;
        }
        for (int i = 0; i < _achievementProgress.Count; i++)
        {
            if (_achievementProgress[i].id == id)
            {
                return _achievementProgress[i].progress;
            }
        }
        return 0;
    }

    /// <summary>
    /// The payload is expected as [id, level]. Both are parsed through ToString, so any boxed
    /// integer type works. Any other argument count is ignored.
    /// </summary>
    void GetAchievementReward(params System.Object[] objs)
    {
        if (objs == null || objs.Length != 2)
        {
            return;
        }
        int achievementId = int.Parse(objs[0].ToString());
        int level = int.Parse(objs[1].ToString());
        for (int i = 0; i < _achievements.Count; i++)
        {
            for (int j = 0; j < _achievements[i].infos.Count; j++)
            {
                // A tier matches on both id and level. Each match raises the stored level, grants
                // that tier's coin, announces the state change and starts an upload.
                if (_achievements[i].infos[j].id == achievementId && _achievements[i].infos[j].level == level)
                {
                    // UpdateAchievementLevel also writes to PlayerPrefs, so the claim is saved
                    // before the coin notification goes out.
                    UpdateAchievementLevel((Achievement.AchivementType)achievementId, level);
                    MessageHandler.Instance.notify<int, int>(Messages.COIN_CHANGED, _achievements[i].infos[j].coin, (int)SourceType.SourceAchievementType);
                    MessageHandler.Instance.notify(Messages.ACHIEVEMENT_STATE_CHANGED);
                    Network.Instance.UpLoadAchievement(null);
                }
            }
        }
    }

    /// <summary>
    /// The record's level is the highest claimed tier, so every tier at or below it counts as
    /// taken. Returns false when the id has no record.
    /// </summary>
    public bool HasTakenReward(int achievementId, int level)
    {
        for (int i = 0; i < _achievementProgress.Count; i++)
        {
            if (_achievementProgress[i].id == achievementId)
            {
                return _achievementProgress[i].level >= level;
            }
        }
        return false;
    }

    /// <summary>
    /// Only raises a value. A type without a record is ignored, and nothing is saved here.
    /// </summary>
    public void UpdateAchievementProgress(Achievement.AchivementType type, int progress)
    {
        for (int i = 0; i < _achievementProgress.Count; i++)
        {
            if (_achievementProgress[i].id == (int)type)
            {
                if (progress > _achievementProgress[i].progress)
                {
                    _achievementProgress[i].progress = progress;
                }
            }
        }
    }
    /// <summary>
    /// Saves after every call, even when the level did not change.
    /// </summary>
    public void UpdateAchievementLevel(Achievement.AchivementType type, int level)
    {
        for (int i = 0; i < _achievementProgress.Count; i++)
        {
            if (_achievementProgress[i].id == (int)type)
            {
                if (level > _achievementProgress[i].level)
                {
                    _achievementProgress[i].level = level;
                }
            }
        }
        SaveAchievementProgress();
    }

    public int GetAchievementProgress(Achievement.AchivementType type)
    {
        for (int i = 0; i < _achievementProgress.Count; i++)
        {
            if (_achievementProgress[i].id == (int)type)
            {
                return _achievementProgress[i].progress;
            }
        }
        return 0;
    }

    /// <summary>
    /// Writes each record's position plus 1 as its id, not its stored id. This matches what
    /// LoadAchievement parses only while the records stay in enum order. The separator is skipped
    /// at index enum count - 1.
    /// </summary>
    public void SaveAchievementProgress()
    {
        string str = string.Empty;
        for (int i = 0; i < _achievementProgress.Count; i++)
        {
            str +=(i + 1).ToString() + "," + _achievementProgress[i].progress + "," + _achievementProgress[i].level;
            if (i != System.Enum.GetNames(typeof(Achievement.AchivementType)).GetLength(0) - 1)
            {
                str += ",";
            }
        }
        PlayerPrefs.SetString("CurrentAchievementState", str);
    }

    public int GetAchievementLevel(Achievement.AchivementType type)
    {
        for (int i = 0; i < _achievementProgress.Count; i++)
        {
            if (_achievementProgress[i].id == (int)type)
            {
                return _achievementProgress[i].level;
            }
        }
        return 0;
    }

    /// <summary>
    /// Returns the live list, so any change a caller makes to it changes the manager's state.
    /// </summary>
    public List<AchievementProgress> GetAchievementProgress()
    {
        return _achievementProgress;
    }

    /// <summary>
    /// Rebuilds the display list and counts claimable entries. The count is written to PlayerPrefs
    /// only when it is above zero, so an older value stays when nothing is claimable.
    /// </summary>
    public bool HasUnTakenReward()
    {
        int achievementCount = 0;
        List<AchievementInfo> list = Instance.GenerateAchievementsInfo();
        for (int i = 0; i < list.Count; i++)
        {
            if (_currentAchievements[i].canGetReward)
            {
                achievementCount++;
            }
        }
        if (achievementCount > 0)
        {
            PlayerPrefs.SetInt("achievementGetCount", achievementCount);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Same count as HasUnTakenReward, without writing anything.
    /// </summary>
    public int GetAchievementCount()
    {
        int achievementCount = 0;
        List<AchievementInfo> list = Instance.GenerateAchievementsInfo();
        for (int i = 0; i < list.Count; i++)
        {
            if (_currentAchievements[i].canGetReward)
            {
                achievementCount++;
            }
        }
        return achievementCount;
    }
}

/// <summary>
/// One achievement whose ordered tiers are in infos. It works out its claimed level and its display
/// entry from the manager's records.
/// </summary>
public class Achievement
{
    public enum AchivementHideType
    {
        Normal = 1, // 显示
        Hiding,  // 隐藏
    }

    /// <summary>
    /// Values start at 1 and serve as record ids. A newly added member gets a zero record on the
    /// next LoadAchievement.
    /// </summary>
    public enum AchivementType
    {
        SingleGameHighScore = 1, //单局最高分数
        TotalScore,//总共分数
        SingleGameSwish, // 单局swish次数
        TotalSwish, // 总共swish次数
        SingleGameSwishContinuity, //单局连续swish
        TotalRebornTime, //总共复活次数
        TotalGameTime, //总共游戏次数
        TotalSkinCount, // 解锁皮肤
        TotalAchievementCount, //完成成就
        SameScoreThreeTime, // 相近获得同样的分数三次
        TotalDeadMethods, // 所有的死法都死过
        NoSwishScore, // 不swish获得分数
        TimeBetweenTwoRings, // 连续穿环的时间1秒以内
        TenSkinScoreFifity, // 10个皮肤分数达到五十
        MissionComplete, //通关战役模式
    }

    public int id;
    public string achievementName;
    public AchivementType achivementType;
    public List<AchievementInfo> infos = new List<AchievementInfo>();

    /// <summary>
    /// Index of the tier chosen by the last GetAchievementInfo call; it stays -1 until then.
    /// </summary>
    public int currentLevelIndex = -1;

    public Achievement()
    {

    }
    /// <summary>
    /// currentLevel ends as the level of the last tier in infos order that is already claimed.
    /// Example: tiers at levels 1, 2, 3 with stored level 2 give 2, which is added to
    /// AchievementCount while 3 is added to TotalAchievements.
    /// </summary>
    public void GenAchievementInfos()
    {
        int currentLevel = 0;
        for (int i = 0; i < infos.Count; i++)
        {
            if (AchievementManager.Instance.HasTakenReward(infos[i].id, infos[i].level))
            {
                currentLevel = infos[i].level;
            }
        }
        AchievementManager.Instance.TotalAchievements += infos.Count;
        AchievementManager.Instance.AchievementCount += currentLevel;
    }

    /// <summary>
    /// Picks the first tier that is either not yet reached or reached but unclaimed; if every tier
    /// is reached and claimed, the last tier. Example: conditions 10, 50, 100 with progress 60 and
    /// level 1 claimed choose tier index 1 with canGetReward true. With level 2 claimed, it chooses
    /// index 2 with canGetReward false.
    /// </summary>
    public AchievementInfo GetAchievementInfo()
    {
        AchievementInfo info = new AchievementInfo();
        info.name = achievementName;
        // Progress is looked up by the group id. Each tier's id equals it, because AddAchievement
        // groups tiers by id.
        int progress = AchievementManager.Instance.GetCurrentProgressById(this.id);
        for (int i = 0; i < infos.Count; i++)
        {
            if (progress < infos[i].condition
                || (progress >= infos[i].condition
                    && AchievementManager.Instance.HasTakenReward(infos[i].id, infos[i].level) == false)
                || (progress >= infos[i].condition && i == infos.Count - 1))
            {
                currentLevelIndex = i;
                break;
            }
        }
        // Throws if there are no entries, because currentLevelIndex keeps its -1 default.
        info.coin = infos[currentLevelIndex].coin;
        info.desc = infos[currentLevelIndex].desc;
        info.level = infos[currentLevelIndex].level;
        info.name = infos[currentLevelIndex].name;
        info.id = infos[currentLevelIndex].id;
        info.hideType = infos[currentLevelIndex].hideType;
        info.condition = infos[currentLevelIndex].condition;
        info.currentProgress = progress;
        info.canGetReward = progress >= infos[currentLevelIndex].condition
                            && AchievementManager.Instance.HasTakenReward(info.id, info.level) == false;
        // This treats tier levels as running 1..n, so only the last tier's level equals
        // infos.Count.
        info.isMaxLevel = info.level == this.infos.Count
                            && AchievementManager.Instance.HasTakenReward(info.id, info.level);
        return info;
    }
}
