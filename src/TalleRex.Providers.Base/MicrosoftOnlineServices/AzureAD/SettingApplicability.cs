namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// Where a settings-catalog setting applies: device mode, platform and technologies.
/// </summary>
public class SettingApplicability
{
    public string Description { get; set; }
    public string DeviceMode { get; set; }
    public string Platform { get; set; }
    public string Technologies { get; set; }
}
