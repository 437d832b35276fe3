namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// One setting of a device profile and its instance.
/// </summary>
public class IntuneDeviceProfileSetting
{
    public string Id { get; set; }
    public IntuneSettingInstance SettingInstance { get; set; }
}
