using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: what every Intune compliance profile has, its platform, name and settings.
/// </summary>
public class IntuneComplianceProfileBase
{
    public int Id { get; set; }
    public IntuneComplianceProfilePlatform? Platform { get; set; }
    public string Name { get; set; }
    public IntuneComplianceProfileSettingItem[] Settings { get; set; }
    public int? ProfileItemId { get; set; }
}
