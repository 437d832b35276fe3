using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: intune compliance devices profile.
/// </summary>
public class IntuneComplianceDevicesProfile
{
    public int Id { get; set; }
    public IntuneComplianceProfilePlatform? Platform { get; set; }
    public string Name { get; set; }
    public IntuneComplianceProfileSettingItem[] Settings { get; set; }
}
