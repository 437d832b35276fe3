namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AutopilotProfiles;
/// <summary>
/// Starts at 1, so 0 matches no join type; MicrosoftEntraHybridJoined is 2.
/// </summary>
public enum WindowsAutopilotTemplateAzureAdJoinTypeUi
{
    MicrosoftEntraJoined = 1,
    MicrosoftEntraHybridJoined,
    AzureAD = MicrosoftEntraJoined,
    Domain = MicrosoftEntraHybridJoined,
    HybridAzureAdJoined = MicrosoftEntraHybridJoined,
    // The join type a new profile of the organization's profile add page starts with.
    Default = 3,
}
