/*
 * Exports check-in tracking history to Excel: the controller returns the workbook, which is passed
 * with a timestamped name to the browser save helper, and any failure is shown as an error toast.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.CheckIn;
using TalleRex.Core.WebPortal.Dto.CheckIn;
using TalleRex.Core.WebPortal.Dto.Common;
using System.Linq.Expressions;
using static TalleRex.Core.WebPortal.Client.Helpers.ErrorHelper;
using static TalleRex.Core.WebPortal.Client.Helpers.TableDataHelper;
using static TalleRex.Core.WebPortal.Client.Helpers.TimeSpanHelper;

namespace TalleRex.Core.WebPortal.Client.Pages.CheckIn.Tabs;

public partial class CheckInTrackingHistory
{
    private SimpleTable<CheckInTrackingHistoryUi> _table = default!;

    [Inject]
    private ICheckInController CheckInController { get; set; } = default!;

    [Inject]
    private CommonJS CommonJS { get; set; } = default!;

    [Inject]
    private IJSRuntime JS { get; set; } = default!;

    /// <summary>
    /// Raised for the whole export and cleared on both the success and the exception path, so it
    /// never stays true after a failure.
    /// </summary>
    private bool _isDownloading = false;

    private async Task ExportHistory()
    {
        try
        {
            _isDownloading = true;

            var excel = await CheckInController.GetCheckInTrackingHistoryExcelReport();

            // The local time is formatted with the current culture's default format.
            var filename = $"CheckInHistoryReport-{DateTime.Now}.xlsx";

            await CommonJS.SaveAs(filename, excel);


            _isDownloading = false;
        }
        catch (Exception ex)
        {
            _isDownloading = false;

            // The exception is shown to the user rather than rethrown.
            await JS.ToastError(ex, ex.Message);
        }
    }
}
