namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.RiskDetection;

/// <summary>
/// The level of a risk detection, as Microsoft Graph's riskLevel names it (not the application risk
/// level TalleRex.Core.WebPortal.Dto.Settings.RiskLevelUi).
/// </summary>
public enum RiskLevelUi
{
    low,
    medium,
    high,
    hidden,
    none
}
