namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureMonitor;

/// <summary>
/// A name as Azure Monitor returns it: the invariant value and its localized text.
/// </summary>
public class LocalizableString
{
    public string? Value { get; set; }
    public string? LocalizedValue { get; set; }
}
