namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.RiskDetection;

/// <summary>
/// The risk detection policy: which Entra ID risk detections (by detail, event type, level and state,
/// over the last RiskDetectionDays days) and which risky sign-ins (by state, over the last RiskSigninDays
/// days) are reported. Empty filter arrays mean no filter.
/// </summary>
public class RiskDetectionPolicyUi : PolicyUiBase
{
    public RiskDetailUi[] RiskDetectionDetails { get; set; }
    public RiskEventTypeUi[] RiskDetectionEventTypes { get; set; }
    public RiskLevelUi[] RiskDetectionLevels { get; set; }
    public RiskStateUi[] RiskDetectionStates { get; set; }
    public int RiskDetectionDays { get; set; }
    public RiskStateUi[] RiskSigninStates { get; set; }
    public int RiskSigninDays { get; set; }
}
