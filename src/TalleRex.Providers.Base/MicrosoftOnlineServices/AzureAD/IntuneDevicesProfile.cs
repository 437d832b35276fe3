namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// An Intune settings-catalog device configuration profile (policy), named uniquely (ignoring case); Content holds the profile as read, serialized.
/// </summary>
public class IntuneDevicesProfile
{
    public Guid Id { get; set; }
    public string Name { get; set; }
    public string Platforms { get; set; }
    public string Technologies { get; set; }
    public List<IntuneDeviceProfileSetting> Settings { get; set; }
    public string Content { get; set; }
}
