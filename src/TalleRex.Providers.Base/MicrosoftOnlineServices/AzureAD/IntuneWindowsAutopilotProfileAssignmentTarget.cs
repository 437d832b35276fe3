namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// The target of an Intune assignment: Type is the Graph odata type of the target (group,
/// all devices, ...), GroupId is set for group targets.
/// </summary>
public class IntuneWindowsAutopilotProfileAssignmentTarget
{
    public string Type { get; set; }
    public string GroupId { get; set; }
}
