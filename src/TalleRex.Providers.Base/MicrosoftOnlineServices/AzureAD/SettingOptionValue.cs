namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// The value a choice option stands for.
/// </summary>
public class SettingOptionValue
{
    public string Value { get; set; }
}
