namespace TalleRex.EnterpriseServer.Base.Azure.AzureSecurity;

/// <summary>
/// Windows agent: risk level.
/// </summary>
public enum RiskLevel
{
    None,
    Low,
    Medium,
    High,
    Critical,
}
