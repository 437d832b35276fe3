namespace TalleRex.EnterpriseServer.Base.o365;

/// <summary>
/// The Microsoft 365 tenant that an organization is bound to, and how the panel may use it.
/// </summary>
public class OrganizationO365TenantInfo
{
    public string TenantId { get; set; }
    public string TenantApplicationClientId { get; set; }
    public bool AppPermissionsReadOnly { get; set; }
    /// <summary>Lets user management through even when the permissions are read-only.</summary>
    public bool AppPermissionsAllowUserManagement { get; set; }
    public string AzurePlanId { get; set; }
    /// <summary>The tenant is not under the panel's partner relationship, so no delegated admin relationship applies.</summary>
    public bool IsExternalTenantBool { get; set; }
}
