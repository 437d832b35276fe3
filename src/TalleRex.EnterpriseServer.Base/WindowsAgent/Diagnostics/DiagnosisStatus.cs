namespace TalleRex.EnterpriseServer.Base.WindowsAgent.Diagnostics;

/// <summary>
/// Windows agent: diagnosis status.
/// </summary>
public enum DiagnosisStatus
{
    Pending,
    Completed,
    Healthy,
    NeedsReview,
    Failed,
    Rejected,
}
