/*
 * Links one quota id to its integer value within a given plan.
 */
namespace TalleRex.Core.WebPortal.Dto.Packages;

public class HostingPlanQuotaInfoUi
{
    public int QuotaId { get; set; }
    public int QuotaValue { get; set; }
    public int PlanId { get; set; }
}
