namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureRM;

/// <summary>
/// An Azure resource group and the name of its location.
/// </summary>
public class AzureResourceGroup
{
    public string Name { get; set; }
    public string LocationName { get; set; }
}
