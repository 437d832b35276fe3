namespace TalleRex.Providers.Base.MicrosoftOnlineServices.Network;

/// <summary>
/// A reference to another Azure resource by its resource path.
/// </summary>
public class AzureResourceReference
{
    public string Id { get; set; }
}
