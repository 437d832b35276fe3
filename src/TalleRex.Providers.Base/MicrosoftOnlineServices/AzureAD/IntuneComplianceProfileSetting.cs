namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// One setting value of a compliance profile. Id is the Graph property name it sets; a
/// ControlType of "multiple" holds a JSON array as text.
/// </summary>
public class IntuneComplianceProfileSetting
{
    public string Id { get; set; }
    public IntuneComplianceProfilePlatform Platform { get; set; }
    public string ControlType { get; set; }
    public string Value { get; set; }
}
