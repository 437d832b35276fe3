namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// The value of one setting of a settings-catalog profile. SettingType is the setting's OData type, which decides the shape it is sent in; RootDefinitionId names the setting it is nested under (empty or its own id for a root setting).
/// </summary>
public class IntuneSettingInstance
{
    public string SettingDefinitionId { get; set; }
    public string RootDefinitionId { get; set; }
    public string SettingType { get; set; }
    public IntuneChoiceSettingValue ChoiceSettingValue { get; set; }
    public List<IntuneSimpleSettingValue>? SimpleSettingCollectionValue { get; set; }
    public IntuneSimpleSettingValue SimpleSettingValue { get; set; }
}
