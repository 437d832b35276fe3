namespace TalleRex.EnterpriseServer.Base.WindowsAgent.WindowsAutopilotTemplate;

/// <summary>
/// Windows agent: windows autopilot template azure ad join type; AzureAdJoin (WebMapper.IntuneApps's name) is the Entra join.
/// </summary>
public enum WindowsAutopilotTemplateAzureAdJoinType
{
    MicrosoftEntraJoined,
    MicrosoftEntraHybridJoined,
    AzureAdJoin = MicrosoftEntraJoined,
    Default = 2,
}
