/// <summary>
/// Module codes for Network.ReportRecommendPerform; the shop is the charge module
/// (AdManager.ModuleType.Charge).
/// </summary>
public static class RecommendType
{
    public const int Shop = 3;
}

/// <summary>
/// Ad event codes for Network.ReportRecommendPerform, numbered as Configs.GameAdPlayState.
/// </summary>
public static class AdTypeId
{
    public const int ChargeReady = 2;
    public const int Charge = 3;
}
