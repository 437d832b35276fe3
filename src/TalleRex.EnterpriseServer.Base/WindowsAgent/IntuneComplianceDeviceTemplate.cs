using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: intune compliance device template.
/// </summary>
public class IntuneComplianceDeviceTemplate
{
    public int Id { get; set; }
    public IntuneComplianceProfilePlatform? Platform { get; set; }
    public string Name { get; set; }
    public IntuneComplianceProfileSettingItem[] Settings { get; set; }
    public bool IntuneComplianceAssignmentEnabled { get; set; }
    public bool IntuneComplianceProfileEnabled { get; set; }
}
