namespace TalleRex.Providers.Base.MicrosoftOnlineServices.PartnerCenter.Gdap;

/// <summary>
/// The customer tenant of a GDAP relationship.
/// </summary>
public class GdapCustomer
{
    public string TenantId { get; set; }
    public string DisplayName { get; set; }
}
