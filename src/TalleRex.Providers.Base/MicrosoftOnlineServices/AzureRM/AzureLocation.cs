namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureRM;

/// <summary>
/// An Azure region: its name (e.g. westeurope) and display name.
/// </summary>
public class AzureLocation
{
    public string Location { get; set; }
    public string Displayname { get; set; }
}
