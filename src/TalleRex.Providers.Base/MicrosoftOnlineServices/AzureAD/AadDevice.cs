namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// A device registered in Entra ID (Azure AD).
/// </summary>
public class AadDevice
{
    public string DisplayName { get; set; }
    public bool? IsCompliant { get; set; }
}
