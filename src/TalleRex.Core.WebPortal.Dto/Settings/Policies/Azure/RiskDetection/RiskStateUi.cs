namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.RiskDetection;

/// <summary>
/// The state of a risk detection or risky sign-in, as Microsoft Graph's riskState names it.
/// </summary>
public enum RiskStateUi
{
    none,
    confirmedSafe,
    remediated,
    dismissed,
    atRisk,
    confirmedCompromised
}
