using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: intune compliance setting.
/// </summary>
public class IntuneComplianceSetting
{
    public int Id { get; set; }
    public IntuneComplianceProfilePlatform Platform { get; set; }
    public string Category { get; set; }
    public string Name { get; set; }
    public string DisplayName { get; set; }
    public string ControlType { get; set; }
    public string AvailableValues { get; set; }
    public string DependsOnSetting { get; set; }
    public string DependsOnValue { get; set; }
}
