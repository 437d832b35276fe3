namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// A directory object (user, group or contact) that holds an e-mail address in the tenant.
/// </summary>
public class O365AddressHolder
{
    public string Address { get; set; }
    public string ObjectId { get; set; }
    public string ObjectType { get; set; }
    public string DisplayName { get; set; }
    public string UserPrincipalName { get; set; }
}
