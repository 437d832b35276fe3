namespace TalleRex.EnterpriseServer.Base.o365;

/// <summary>
/// The Microsoft 365 tenant that an organization is bound to, and how the panel may use it.
/// </summary>
public class OrganizationO365TenantInfo
{
    public string TenantId { get; set; }
    public string TenantApplicationClientId { get; set; }
    public bool AppPermissionsReadOnly { get; set; }
}
