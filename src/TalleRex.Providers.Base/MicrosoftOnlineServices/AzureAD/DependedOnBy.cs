namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// A setting that depends on this setting or option; Required tells whether it must be set with it.
/// </summary>
public class DependedOnBy
{
    public string SettingId { get; set; }
    public bool Required { get; set; }
}
