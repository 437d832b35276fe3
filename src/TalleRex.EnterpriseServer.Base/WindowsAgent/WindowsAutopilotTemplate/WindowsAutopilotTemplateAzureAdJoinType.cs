namespace TalleRex.EnterpriseServer.Base.WindowsAgent.WindowsAutopilotTemplate;

/// <summary>
/// Windows agent: windows autopilot template azure ad join type.
/// </summary>
public enum WindowsAutopilotTemplateAzureAdJoinType
{
    MicrosoftEntraJoined,
    MicrosoftEntraHybridJoined,
    AzureAdJoin,
}
