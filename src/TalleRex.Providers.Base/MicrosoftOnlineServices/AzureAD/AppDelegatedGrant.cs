namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// A delegated (OAuth2) permission grant: ConsentType is "AllPrincipals" or "Principal",
/// PrincipalId is set for the latter, Scope is the space-separated scope list.
/// </summary>
public class AppDelegatedGrant
{
    public string ConsentType { get; set; }
    public string PrincipalId { get; set; }
    public string Scope { get; set; }
}
