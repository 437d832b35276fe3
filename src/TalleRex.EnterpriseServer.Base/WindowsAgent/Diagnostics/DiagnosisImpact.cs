namespace TalleRex.EnterpriseServer.Base.WindowsAgent.Diagnostics;

/// <summary>
/// Windows agent: diagnosis impact.
/// </summary>
public enum DiagnosisImpact
{
    AffectsUser,
    Unknown,
    Unspecified,
}
