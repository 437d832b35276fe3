namespace TalleRex.EnterpriseServer.Base.Azure.AzureSecurity;

/// <summary>
/// Entra ID risk level of a detection, as Microsoft Graph's riskLevel names it and the risk
/// detection policy stores it.
/// </summary>
public enum RiskLevel
{
    low,
    medium,
    high,
    hidden,
    none
}
