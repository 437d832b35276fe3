namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// One option of a choice setting, with the settings that depend on it and those it depends on.
/// </summary>
public class SettingOption
{
    public string ItemId { get; set; }
    public string Name { get; set; }
    public string DisplayName { get; set; }
    public string Description { get; set; }
    public SettingOptionValue OptionValue { get; set; }
    public DependedOnBy[] DependedOnBy { get; set; }
    public DependentOn[] DependentOn { get; set; }
}
