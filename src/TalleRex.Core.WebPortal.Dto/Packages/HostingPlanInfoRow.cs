/*
 * One row of a hosting plan table: identifiers, name, description, server name, package count and
 * two nullable flags that may be left unset.
 */
namespace TalleRex.Core.WebPortal.Dto.Packages;

public class HostingPlanInfoRow
{
    public string PlanName { get; set; }
    public bool? EcommerceEnabled { get; set; }
    public string ServerName { get; set; }
    public int PackagesNumber { get; set; }
    public bool? InheritableByReseller { get; set; }
    public int PlanId { get; set; }
    public int UserId { get; set; }
    public string PlanDescription { get; set; }
}
