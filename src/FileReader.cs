using System.IO;
using UnityEngine;

/// <summary>
/// Reads the data tables shipped under StreamingAssets.
/// </summary>
public class FileReader
{
    /// <summary>
    /// p is relative to the StreamingAssets folder and starts with "/", e.g. "/Tables/x.txt".
    /// Throws when the file is missing; callers catch it.
    /// </summary>
    public static string ReadFile(string p)
    {
        return File.ReadAllText(Application.streamingAssetsPath + p);
    }

    /// <summary>
    /// achievement.txt: a header line, then one tab-separated line per achievement level:
    /// id, type, level, name, condition, coins, description, hide type (1 shown, 2 hidden).
    /// Levels of one achievement follow each other in ascending order.
    /// </summary>
    public static void LoadAchievementFile()
    {
        string[] lines = ReadFile("/Tables/achievement.txt").Split(new char[] { '\n' }, System.StringSplitOptions.RemoveEmptyEntries);
        for (int i = 1; i < lines.Length; i++)
        {
            string[] words = lines[i].TrimEnd('\r').Split('\t');
            if (words.Length < 8)
            {
                continue;
            }
            AchievementInfo info = new AchievementInfo();
            info.id = int.Parse(words[0]);
            info.type = (Achievement.AchivementType)int.Parse(words[1]);
            info.level = int.Parse(words[2]);
            info.name = words[3];
            info.condition = int.Parse(words[4]);
            info.coin = int.Parse(words[5]);
            info.desc = words[6];
            info.hideType = (Achievement.AchivementHideType)int.Parse(words[7]);
            AchievementManager.Instance.AddAchievement(info);
        }
    }
}
