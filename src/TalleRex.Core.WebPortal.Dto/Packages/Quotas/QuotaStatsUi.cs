/*
 * Quota usage figures as whole numbers: used, total and available.
 */
namespace TalleRex.Core.WebPortal.Dto.Packages.Quotas;

public class QuotaStatsUi
{
    public int QuotaUsedValue { get; set; }
    public int QuotaValue { get; set; }
    public int QuotaAvailable { get; set; }
}
