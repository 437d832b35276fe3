namespace TalleRex.EnterpriseServer.Base.Azure.AzureSecurity;

/// <summary>
/// Entra ID risk state of a user or sign-in.
/// </summary>
public enum RiskState
{
    none,
    confirmedSafe,
    remediated,
    dismissed,
    atRisk,
    confirmedCompromised
}
