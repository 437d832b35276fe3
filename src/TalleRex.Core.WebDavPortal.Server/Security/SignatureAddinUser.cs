namespace TalleRex.Core.WebDavPortal.Server.Security;

/// <summary>The Microsoft user a validated signature add-in token was issued to.</summary>
public class SignatureAddinUser
{
    public string UserPrincipalName { get; set; }

    public string TenantId { get; set; }
}
