/*
 * Minimal id and name pair for picking a hosting plan.
 */
namespace TalleRex.Core.WebPortal.Dto.Packages;

public class HostingPlanInfoUi
{
    public int PlanId { get; set; }
    public string PlanName { get; set; }
}
