namespace TalleRex.EnterpriseServer.Base.Azure.AzureSecurity;

/// <summary>
/// Which Entra ID risk detections and risky sign-ins are reported, and how many days back.
/// </summary>
public class RiskDetectionSettings
{
    public RiskDetail[] RiskDetectionDetails { get; set; }
    public RiskEventType[] RiskDetectionEventTypes { get; set; }
    public RiskLevel[] RiskDetectionLevels { get; set; }
    public RiskState[] RiskDetectionStates { get; set; }
    public int RiskDetectionDays { get; set; }
    public RiskState[] RiskSigninStates { get; set; }
    public int RiskSigninDays { get; set; }
}
