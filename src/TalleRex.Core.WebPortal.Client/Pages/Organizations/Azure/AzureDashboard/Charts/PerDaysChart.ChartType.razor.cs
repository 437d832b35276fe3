/*
 * Chart groupings for the per-days chart; PerResource shares PerResourcesCategory's value 0.
 */
namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Azure.AzureDashboard.Charts;

public enum PerDaysChartType
{
    PerResourcesCategory,
    PerOrganization,
    PerResource = PerResourcesCategory,
}
