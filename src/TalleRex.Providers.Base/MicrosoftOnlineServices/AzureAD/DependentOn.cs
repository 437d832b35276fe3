namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// The parent setting (and its option item) this setting or option depends on.
/// </summary>
public class DependentOn
{
    public string ParentSettingId { get; set; }
    public string OptionItemId { get; set; }
}
