/*
 * Code-behind for an authorized page showing one package's disk space details, with the package
 * and user ids taken from the query string. GetReportData fetches the report for the package,
 * keeps its total in a field and returns the rows. The total is only filled once that fetch has
 * run. NavigateToStatisticsHomePage builds a link carrying both ids, and DiskSpaceToString formats
 * megabyte values.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.ProgressBar;
using TalleRex.Core.WebPortal.Controllers.Reports;
using TalleRex.Core.WebPortal.Dto.Reports;
using TalleRex.Core.WebPortal.Shared;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using Consts = TalleRex.Core.WebPortal.Shared.Consts;

namespace TalleRex.Core.WebPortal.Client.Pages.Reports;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/dashboards/diskspace-dashboard/details")]
public partial class DiskSpaceReportPackageDetails
{
    [Inject]
    private IReportsController ReportsController { get; set; } = null!;
    
    [SupplyParameterFromQuery(Name = "packageId")]
    [Parameter]
    public int PackageId { get; set; }
    
    [Inject]
    private IJSRuntime JS { get; set; } = null!;
    
    [SupplyParameterFromQuery(Name = "userId")]
    [Parameter]
    public int UserId { get; set; }

    private long _diskSpaceTotalInMb;

    private async Task<DiskSpaceDetailsReportRowUi[]> GetReportData()
    {
        var report = await ReportsController.GetDiskSpaceDetailsReport(PackageId);
        // This is the only place the total is set, so it reads 0 until the report has loaded.
        _diskSpaceTotalInMb = report.DiskSpaceTotal;
        // A null row list becomes an empty array, so callers never get null.
        return report.Rows ?? Array.Empty<DiskSpaceDetailsReportRowUi>();
    }
    
    private String NavigateToStatisticsHomePage()
    {
        return UrlInfo.BuildUrl(Consts.Control.SpaceHome_Index, packageId: PackageId, userId: UserId);
    }
    
    private String DiskSpaceToString(long diskSpaceInMb)
    {
        // Zero and negative values both show as "0 MB".
        if (diskSpaceInMb <= 0)
        {
            return "0 " + LocalizationHelper.Localize(this, "lblMB");
        }

        // The cut-off includes 1024, so 1024 shows as "1024 MB".
        if (diskSpaceInMb <= 1024)
        {
            return diskSpaceInMb + " " + LocalizationHelper.Localize(this, "lblMB");
        }

        // Decimal division keeps the fraction, so 1536 gives 1.5 and shows as "1.5 GB".
        return (Math.Round(Convert.ToDecimal(diskSpaceInMb) / 1024, 2)) + " " + LocalizationHelper.Localize(this, "lblGB");
    }
}
