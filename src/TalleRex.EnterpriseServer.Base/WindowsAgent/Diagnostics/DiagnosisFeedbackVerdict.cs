namespace TalleRex.EnterpriseServer.Base.WindowsAgent.Diagnostics;

/// <summary>
/// Windows agent: diagnosis feedback verdict.
/// </summary>
public enum DiagnosisFeedbackVerdict
{
    Agree,
    Disagree,
    PartlyRight,
}
