/*
 * Summarizes one add-on for a list view; the two nullable flags let a row leave inheritance or
 * ecommerce state unset.
 */
namespace TalleRex.Core.WebPortal.Dto.Packages;

public class HostingAddonInfoUi
{
    public int PlanId { get; set; }
    public int UserId { get; set; }
    public string PlanName { get; set; }
    public string PlanDescription { get; set; }
    public bool? InheritableByReseller { get; set; }
    public int PackagesNumber { get; set; }
    public bool? EcommerceEnabled { get; set; }
}
