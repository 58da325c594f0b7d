/// <summary>
/// Coin source codes sent as the second argument of COIN_CHANGED, numbered as in
/// GameManager.CoinChangeType (Achievement is 6).
/// </summary>
public enum SourceType
{
    SourceAchievementType = 6,
}

public static class ResourceFlowManager
{
    /// <summary>
    /// Coin flows that CoinChangeType does not list; they take the codes after it.
    /// </summary>
    public enum FlowType
    {
        ChallengeMode = 7,
    }
}
