namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// An assignment of a Windows Autopilot deployment profile.
/// </summary>
public class IntuneWindowsAutopilotProfileAssignment
{
    public string Id { get; set; }
    public string Source { get; set; }
    public string SourceId { get; set; }
    public IntuneWindowsAutopilotProfileAssignmentTarget Target { get; set; }
}
