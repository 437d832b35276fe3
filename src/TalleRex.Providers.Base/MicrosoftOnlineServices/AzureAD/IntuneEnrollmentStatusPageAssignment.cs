namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// An assignment of an enrollment status page; its target has the same shape as an
/// Autopilot profile assignment's.
/// </summary>
public class IntuneEnrollmentStatusPageAssignment
{
    public string Id { get; set; }
    public string Source { get; set; }
    public string SourceId { get; set; }
    public IntuneWindowsAutopilotProfileAssignmentTarget Target { get; set; }
}
