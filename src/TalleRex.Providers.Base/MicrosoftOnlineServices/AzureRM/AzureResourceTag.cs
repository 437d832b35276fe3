namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureRM;

/// <summary>
/// One tag (name and value) of an Azure resource.
/// </summary>
public class AzureResourceTag
{
    public string Name { get; set; }
    public string Value { get; set; }
}
