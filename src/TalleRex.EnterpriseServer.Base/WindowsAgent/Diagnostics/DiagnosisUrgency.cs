namespace TalleRex.EnterpriseServer.Base.WindowsAgent.Diagnostics;

/// <summary>
/// Windows agent: diagnosis urgency.
/// </summary>
public enum DiagnosisUrgency
{
    Unknown,
    Now,
    Soon,
    Monitor,
}
