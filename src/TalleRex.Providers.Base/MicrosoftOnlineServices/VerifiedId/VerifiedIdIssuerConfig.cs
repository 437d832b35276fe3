namespace TalleRex.Providers.Base.MicrosoftOnlineServices.VerifiedId;

/// <summary>
/// The Microsoft Entra Verified ID issuer a request is made for: the issuer's DID (the
/// authority), the credential type and its manifest, and where the service calls back for
/// issuance and for presentation. Face Check is asked for on presentation unless disabled.
/// </summary>
public class VerifiedIdIssuerConfig
{
    public string TenantId { get; set; }
    public string ClientId { get; set; }
    public string ClientSecret { get; set; }
    public string IssuerDid { get; set; }
    public string CredentialType { get; set; }
    public string ManifestUrl { get; set; }
    public string CallbackUrl { get; set; }
    public string PresentationCallbackUrl { get; set; }
    public bool DisableFaceCheck { get; set; }
}
