/*
 * Blazor component that loads a disk space report for one user and package on initialization and
 * offers navigation, value formatting and Excel export for its rows. FetchData fills _model
 * through IReportsController, and FetchDiskSpaceReport returns that cached array without calling
 * the controller again. _isLoading and _isExportLoading are set around the report and export
 * calls. UserId must be set before initialization, because FetchData and ExportToExcel read its
 * Value.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Controllers.Reports;
using TalleRex.Core.WebPortal.Dto.Dashboards.DiskSpaceReport;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using NodaTime;
using System.Globalization;

namespace TalleRex.Core.WebPortal.Client.Pages.Dashboards.DiskSpaceDashboard;

public partial class DiskSpaceDashboardPanel : ComponentBase
{
    [Inject]
    private IStringLocalizer<PackageStatusUi>? PackageStatusLoc { get; set; }

    [Inject]
    private NavigationManager? Nav { get; set; }

    [Inject]
    private IClock? clock { get; set; }

    [Inject]
    private IReportsController? ReportsController { get; set; }

    [Inject]
    private IJSRuntime? JS { get; set; }

    [Inject]
    private CommonJS? CommonJS { get; set; }

    private bool _isLoading = false;
    private bool _isExportLoading = false;

    private DiskSpaceReportUi[]? _model = null;

    [Parameter]
    public int PackageId { get; set; }

    [Parameter]
    public int? UserId { get; set; }

    [Parameter]
    public bool IsCustomerScoped { get; set; }

    protected override async Task OnInitializedAsync()
    {
        await FetchData();
        await base.OnInitializedAsync();
    }

    private async Task<DiskSpaceReportUi[]?> FetchDiskSpaceReport()
    {
        return await Task.FromResult(_model);
    }

    private async Task FetchData()
    {
        _isLoading = true;

        // Page size int.MaxValue from offset 0 requests every row in a single page, sorted by
        // package name; UserId!.Value throws InvalidOperationException when UserId is null.
        var diskSpaceReport = await ReportsController!.GetPackagesDiskSpacePaged(
            UserId!.Value,
            PackageId,
            int.MaxValue,
            0,
            "PackageName");

        _model = diskSpaceReport;

        _isLoading = false;
    }

    private void NavigateToEdit(DiskSpaceReportUi row)
    {
        // A row with PackagesNumber 0 opens the customer edit page even when the panel is not
        // customer scoped.
        var control = IsCustomerScoped || row.PackagesNumber == 0 ?
            Control.DiskspaceReport_CustomerEdit :
            Control.DiskspaceReport_Edit;

        Nav!.NavigateTo(UrlInfo.BuildUrl(control, packageId: row.PackageID));
    }

    private void NavigateToHostingSpace(int packageId)
    {
        Nav!.NavigateTo(UrlInfo.BuildUrl(Control.SpaceHome_Index, packageId: packageId));
    }

    private string GetAllocatedValue(int quota)
    {
        // A quota of -1 means unlimited and shows the localized word; any other value, e.g. 500,
        // shows as "500" whatever the current culture.
        if (quota == -1)
            return LocalizationHelper.Localize<DiskSpaceDashboardPanel>(this, "Unlimited");

        return quota.ToString(CultureInfo.InvariantCulture);
    }

    private string GetPackageStatusName(int statusId)
    {
        // The enum name is the localization key; an id with no defined member, e.g. 99, has no
        // name, so ToString yields "99".
        var name = ((PackageStatusUi)statusId).ToString();
        return PackageStatusLoc!.GetString(name);
    }

    private async Task ExportToExcel()
    {
        _isExportLoading = true;

        var exportData = await ReportsController!.ExportDiskSpaceReportToExcel(UserId!.Value, PackageId);

        // The flag is cleared once the bytes arrive, before the browser download starts through
        // CommonJS.
        _isExportLoading = false;

        await CommonJS!.SaveAs(exportData.FileName, exportData.Bytes!);
    }
}
