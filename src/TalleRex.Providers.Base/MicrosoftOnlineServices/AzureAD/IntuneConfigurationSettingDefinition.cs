namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// A settings-catalog setting definition. CategoryName is the name of the setting's root category (or its own category when it has no root), empty when it has no category; CategoryMissingInList tells the category had to be fetched on its own. SettingType is the OData type of the value definition, or of the definition itself.
/// </summary>
public class IntuneConfigurationSettingDefinition
{
    public string Id { get; set; }
    public string Name { get; set; }
    public string DisplayName { get; set; }
    public string Description { get; set; }
    public SettingApplicability Applicability { get; set; }
    public string BaseUri { get; set; }
    public string OffsetUri { get; set; }
    public string CategoryId { get; set; }
    public string CategoryName { get; set; }
    public bool CategoryMissingInList { get; set; }
    public string RootDefinitionId { get; set; }
    public string UxBehavior { get; set; }
    public string Visibility { get; set; }
    public string DefaultValue { get; set; }
    public string SettingType { get; set; }
    public DependedOnBy[] DependedOnBy { get; set; }
    public DependentOn[] DependentOn { get; set; }
    public SettingOption[] Options { get; set; }
}
