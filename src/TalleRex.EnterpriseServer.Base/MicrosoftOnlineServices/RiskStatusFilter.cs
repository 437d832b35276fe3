namespace TalleRex.EnterpriseServer.Base.MicrosoftOnlineServices;

/// <summary>
/// Which risky users to list: those still at risk, those cleared, or all.
/// </summary>
public enum RiskStatusFilter
{
    Active,
    Cleared,
    All,
}
