namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// One delegated permission grant of a service principal (AllPrincipals or one principal).
/// </summary>
public class AppDelegatedGrant
{
    public string ConsentType { get; set; }
    public string PrincipalId { get; set; }
    public string Scope { get; set; }
}
