namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// A plain value of a setting instance (a collection item is one of these too).
/// </summary>
public class IntuneSimpleSettingValue
{
    public string Value { get; set; }
}
