/*
 * Identifies a customer tenant by id and display name, both nullable.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureGdap;

public class GdapCustomerUi
{
    public string? TenantId { get; set; }
    public string? DisplayName { get; set; }
}
