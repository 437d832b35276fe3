namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// An Entra ID (Azure AD) administrative unit of a tenant.
/// </summary>
public class AadAdministrativeUnit
{
    public string Id { get; set; }
    public string DisplayName { get; set; }
    public string Description { get; set; }
}
