/*
 * Lazily created singleton that turns shot and session messages into running statistics. The
 * private constructor subscribes four handlers, so counting begins on first access to Instance.
 * InitData overwrites the cumulative counters with stored achievement progress and zeroes the
 * per-game ones. Swish and normal shots update streak counters that are only read through
 * properties. Reborn and game-start events push their new totals straight back to
 * AchievementManager.
 */
using Scripts.Core.Message;
using UnityEngine;

public class DataManager
{
    public static DataManager _instance = null;

    private int _singleGameSwish = 0;
    /// <summary>
    /// Best swish streak, seeded from achievement progress and raised by SwishShoot.
    /// </summary>
    private int _maxSwishContinuely = 0;
    /// <summary>
    /// Normal shots since the last swish; each swish resets it to zero.
    /// </summary>
    private int _noSwishScore = 0;
    private GameManager.DeadMethod _currentDeadMethod;
    private int _currentSwishContinuely = 0;
    private int _rebornTime =0;
    private int _totalSwishTime = 0;
    /// <summary>
    /// Total game starts, seeded in InitData and incremented on each start message.
    /// </summary>
    private int _gameStart = 0;
    private DataManager()  
    { 
        // These subscriptions are why merely reading Instance starts counting events.
        MessageHandler.Instance.addListener<int>(Messages.SWISH_SHOOT, SwishShoot);
        MessageHandler.Instance.addListener<int>(Messages.NORMAL_SHOOT, NormalShoot);
        MessageHandler.Instance.addListener(Messages.GAME_REBORN, Reborn);
        MessageHandler.Instance.addListener(Messages.GAME_START, GameStart);
    }

    public int NoSwishScore
    {
        get => _noSwishScore;
        set => _noSwishScore=value;
    }

    public int MaxSwishContinuely
    {
        get => _maxSwishContinuely;
        set => _maxSwishContinuely = value;
    }

    public int CurrentSwishContinuely
    {
        get => _currentSwishContinuely;
        set => _currentSwishContinuely = value;
    }

    public int TotalSwishTime
    {
        get => _totalSwishTime;
        set => _totalSwishTime=value;
    }

    public int RebornTime
    {
        get => _rebornTime;
        set => _rebornTime= value;
    }

    public int SingleGameSwish
    {
        get => _singleGameSwish;
        set => _singleGameSwish= value;
    }

    public static DataManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new DataManager();
            }
            return _instance;
        }
    }

    public GameManager.DeadMethod CurrentDeadMethod
    {
        get => _currentDeadMethod;
        set => _currentDeadMethod=value;
    }

    public void InitData()
    {
        _maxSwishContinuely= AchievementManager.Instance.GetCurrentProgressById((int)Achievement.AchivementType.SingleGameSwishContinuity);
        _rebornTime = AchievementManager.Instance.GetCurrentProgressById((int)Achievement.AchivementType.TotalRebornTime);
        _gameStart= AchievementManager.Instance.GetCurrentProgressById((int)Achievement.AchivementType.TotalGameTime);
        _totalSwishTime= AchievementManager.Instance.GetCurrentProgressById((int)Achievement.AchivementType.TotalSwish);
        GameManager.Instance.TotalScore = AchievementManager.Instance.GetCurrentProgressById((int)Achievement.AchivementType.TotalScore);
        // Only these three per-game counters start at zero; the rest continue from saved progress.
        _singleGameSwish=0;
        _currentSwishContinuely=0;
        _noSwishScore=0;
    }

    public void SwishShoot(params object[] objs)
    {
        _singleGameSwish++;
        _currentSwishContinuely++;
        _totalSwishTime++;
        // Example: with a best of 3, the fourth swish in a row makes the streak 4, which becomes
        // the new best.
        if (_currentSwishContinuely > _maxSwishContinuely)
        {
            _maxSwishContinuely = _currentSwishContinuely;
        }

        _noSwishScore = 0;

    }

    public void NormalShoot(params object[] objs)
    {
        // Any normal shot ends the streak: swish, swish, normal leaves the streak at 0 and the
        // no-swish count at 1.
        _currentSwishContinuely = 0;
        _noSwishScore++;
    }

    public void Reborn(params object[] objs)
    {
        _rebornTime++;
        // The total is incremented before it is sent, so the achievement receives the updated
        // count.
        AchievementManager.Instance.UpdateAchievementProgress(Achievement.AchivementType.TotalRebornTime,_rebornTime);
    }
    public void GameStart(params object[] objs)
    {
        _gameStart++;
        AchievementManager.Instance.UpdateAchievementProgress(Achievement.AchivementType.TotalGameTime, _gameStart);
    }
    ~ DataManager()
    {
        // Removes the same four handlers, with the same type arguments, that the constructor
        // added.
        MessageHandler.Instance.removeListener<int>(Messages.SWISH_SHOOT, SwishShoot);
        MessageHandler.Instance.removeListener<int>(Messages.NORMAL_SHOOT, NormalShoot);
        MessageHandler.Instance.removeListener(Messages.GAME_REBORN, Reborn);
        MessageHandler.Instance.removeListener(Messages.GAME_START, GameStart);
    }
}
