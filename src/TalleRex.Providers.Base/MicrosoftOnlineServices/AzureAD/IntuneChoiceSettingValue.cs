namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// The selected choice of a setting instance.
/// </summary>
public class IntuneChoiceSettingValue
{
    public string Value { get; set; }
}
