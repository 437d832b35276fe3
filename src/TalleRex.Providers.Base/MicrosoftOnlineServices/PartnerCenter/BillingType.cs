namespace TalleRex.Providers.Base.MicrosoftOnlineServices.PartnerCenter;

/// <summary>
/// How a partner subscription is billed: per licence, per usage, or both.
/// </summary>
public enum BillingType
{
    License = 0,
    Usage = 1,
    Hybrid = 2
}
