namespace TalleRex.EnterpriseServer.Base.Ecommerce;

/// <summary>
/// When Azure billing starts for an organization of a package.
/// </summary>
public class EcAzureBillingStartDate
{
    public int OrganizationItemId { get; set; }
    public string OrganizationName { get; set; }
    public DateTime? StartDate { get; set; }
    public bool HasAzureInvoices { get; set; }
}
