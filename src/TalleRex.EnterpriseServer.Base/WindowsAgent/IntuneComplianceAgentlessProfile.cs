using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: intune compliance agentless profile.
/// </summary>
public class IntuneComplianceAgentlessProfile
{
    public int Id { get; set; }
    public IntuneComplianceProfilePlatform? Platform { get; set; }
    public string Name { get; set; }
    public IntuneComplianceProfileSettingItem[] Settings { get; set; }
    public int OrgItemId { get; set; }
    public IntuneDeviceOwnershipType? Ownership { get; set; }
}
