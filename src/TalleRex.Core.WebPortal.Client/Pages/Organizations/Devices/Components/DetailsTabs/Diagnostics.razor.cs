/*
 * Shows a device's diagnostic bundles in a table with progress, size and completeness text, plus
 * download, delete and a toggleable diagnosis details row. Device settings are fetched whenever
 * parameters are set and feed an exclusion banner. LoadBundles fetches the bundles and keeps the
 * latest array in _bundles, which the other methods search by id. A ten-second timer reloads the
 * table on the component's dispatcher, but only while some bundle is pending. After every reload
 * the open details row is toggled again for its bundle, or the selection is cleared if that bundle
 * is gone.
 */
using System.Timers;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Components.DetailsTabs;

public partial class Diagnostics : ComponentBase, IDisposable
{
    private const int RefreshSeconds = 10;
    /// <summary>
    /// Progress older than this many minutes gets a stale suffix showing its age in whole minutes.
    /// </summary>
    private const int StaleProgressMinutes = 5;

    private SimpleTable<DeviceDiagnosticBundleUi>? _table;
    /// <summary>
    /// Starts empty, so All(...) in RefreshIfCollecting is true and timer ticks do nothing until
    /// the first load.
    /// </summary>
    private DeviceDiagnosticBundleUi[] _bundles = [];
    /// <summary>
    /// Id of the bundle whose diagnosis details row is open, or null when none is.
    /// </summary>
    private int? _diagnosisForBundleId;
    private System.Timers.Timer? _timer;
    private DeviceSettingsUi? _settings;

    [Inject] public IDevicesController DevicesController { get; set; } = default!;
    [Inject] public IJSRuntime JS { get; set; } = default!;
    [Parameter] public int DeviceId { get; set; }

    protected override void OnInitialized()
    {
        _timer = new System.Timers.Timer(RefreshSeconds * 1000);
        // Elapsed fires on a thread-pool thread, so InvokeAsync moves the refresh onto the
        // component's dispatcher before it touches state.
        _timer.Elapsed += (_, _) => InvokeAsync(RefreshIfCollecting);
        _timer.Start();
        base.OnInitialized();
    }

    /// <summary>
    /// Missing settings values become empty strings, so the banner still formats when loading the
    /// settings failed.
    /// </summary>
    private string ExclusionBanner => LocalizationHelper.LocalizeFormat(this,
        "ExcludedBanner",
        _settings?.AutoDiagnosisExclusionUpdatedBy ?? string.Empty,
        _settings?.AutoDiagnosisExclusionUpdatedOnUtc?.ToString("d") ?? string.Empty,
        _settings?.AutoDiagnosisExclusionReason ?? string.Empty);

    protected override async Task OnParametersSetAsync()
    {
        try
        {
            // A failed fetch leaves _settings null and the banner falls back to blanks instead of
            // the page erroring.
            _settings = await DevicesController.GetDeviceSettings(DeviceId);
        }
        catch (Exception)
        {
            _settings = null;
        }

        await base.OnParametersSetAsync();
    }

    private async Task<DeviceDiagnosticBundleUi[]> LoadBundles()
    {
        _bundles = await DevicesController.GetDeviceDiagnosticBundles(DeviceId);
        return _bundles;
    }

    private async Task RefreshIfCollecting()
    {
        if (_table == null)
        {
            return;
        }

        if (_bundles.All(b => b.Status != DiagnosticBundleStatusUi.Pending))
        {
            return;
        }

        // Even with other bundles pending, a tick is skipped while the open diagnosis bundle
        // exists and is no longer pending; if it is missing from the list the reload goes ahead.
        if (_diagnosisForBundleId != null)
        {
            var sel = _bundles.FirstOrDefault(b => b.Id == _diagnosisForBundleId.Value);
            if (sel != null && sel.Status != DiagnosticBundleStatusUi.Pending)
            {
                return;
            }
        }

        try
        {
            // Errors are swallowed so a failed tick does not surface; the next tick tries again.
            await ReloadAsync();
        }
        catch (Exception)
        {
        }
    }

    private void ToggleDiagnosis(DeviceDiagnosticBundleUi bundle)
    {
        // Clicking the open bundle closes it; clicking another bundle switches the selection to
        // it.
        _diagnosisForBundleId = _diagnosisForBundleId == bundle.Id ? null : bundle.Id;
        _table?.ToggleDetailsRow(bundle);
    }

    private async Task OnDiagnosisChanged()
    {
        await ReloadAsync();
    }

    private async Task ReloadAsync()
    {
        if (_table == null)
        {
            return;
        }

        // gotoFirstPage: false keeps the user on the current page during background refreshes.
        await _table.Reload(gotoFirstPage: false);
        if (_diagnosisForBundleId != null)
        {
            // The selection is looked up in _bundles as it stands after the table reload.
            var bundle = _bundles.FirstOrDefault(b => b.Id == _diagnosisForBundleId.Value);
            if (bundle == null)
            {
                _diagnosisForBundleId = null;
            }
            else
            {
                _table.ToggleDetailsRow(bundle);
            }
        }
    }

    public void Dispose()
    {
        // Disposing stops further ticks; nulling it makes a second Dispose a no-op.
        _timer?.Dispose();
        _timer = null;
    }

    private async Task DeleteBundle(DeviceDiagnosticBundleUi bundle)
    {
        if (!await JsHelper.Confirm(JS, LocalizationHelper.Localize(this, "ConfirmDeleteBundle")))
        {
            return;
        }

        try
        {
            // The spinner is disposed when the try block ends, before any error toast in the
            // catch.
            await using var spinner = await JsHelper.ShowSpinner(JS);
            // A false result means the bundle no longer exists; a warning replaces the success
            // toast, but the selection is still cleared and the table reloaded.
            var notFound = !await DevicesController.DeleteDiagnosticBundle(bundle.Id);
            if (notFound)
            {
                await JsHelper.ToastWarning(JS, LocalizationHelper.Localize(this, "Error_BundleNotFound"));
            }
            else
            {
                await JsHelper.ToastSuccess(JS);
            }

            if (_diagnosisForBundleId == bundle.Id)
            {
                _diagnosisForBundleId = null;
            }

            await ReloadAsync();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex, LocalizationHelper.Localize(this, "Error_DeleteFailed"));
        }
    }

    private async Task Download(int bundleId)
    {
        try
        {
            var download = await DevicesController.GetDiagnosticBundleDownload(bundleId);
            // A null result or an empty Uri both count as unavailable and show an error toast.
            if (download == null || string.IsNullOrEmpty(download.Uri))
            {
                await JsHelper.ToastError(JS, LocalizationHelper.Localize(this, "Error_DownloadUnavailable"));
                return;
            }

            await JS.InvokeVoidAsync("open", download.Uri, "_blank");
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex, LocalizationHelper.Localize(this, "Error_DownloadFailed"));
        }
    }

    private string FormatProgress(DeviceDiagnosticBundleUi bundle)
    {
        if (bundle.Status != DiagnosticBundleStatusUi.Pending)
        {
            return "—";
        }

        if (bundle.ProgressAtUtc == null)
        {
            // Order dispatched, device has not picked it up / sent progress yet.
            if (bundle.DeliverUntilUtc == null)
            {
                return LocalizationHelper.Localize(this, "Progress_NotStarted");
            }

            var remaining = bundle.DeliverUntilUtc.Value - DateTime.UtcNow;
            // For example, a deadline 2.3 days away shows 3 days; 0.8 days, or a passed deadline,
            // shows the last-day text.
            return remaining.TotalDays > 1
                ? LocalizationHelper.LocalizeFormat(this, "Progress_WaitingForDevice",
                    (int)Math.Ceiling(remaining.TotalDays))
                : LocalizationHelper.Localize(this, "Progress_WaitingForDeviceLastDay");
        }

        var stage = string.IsNullOrWhiteSpace(bundle.ProgressStage)
            ? LocalizationHelper.Localize(this, "Progress_Collecting")
            : bundle.ProgressStage!;

        var text = bundle.ProgressPercent != null
            ? LocalizationHelper.LocalizeFormat(this, "Progress_Running", stage, bundle.ProgressPercent.Value)
            : stage;

        // For example, progress reported 7.6 minutes ago adds a stale suffix with 7 minutes.
        var age = DateTime.UtcNow - bundle.ProgressAtUtc.Value;
        if (age.TotalMinutes >= StaleProgressMinutes)
        {
            text += " " + LocalizationHelper.LocalizeFormat(this, "Progress_Stale", (int)age.TotalMinutes);
        }

        return text;
    }

    private string FormatSize(long? sizeBytes)
    {
        // Null, zero and negative sizes all show a dash.
        if (sizeBytes is null or <= 0)
        {
            return "—";
        }

        return BytesConverter.BytesSizeToString(sizeBytes.Value);
    }

    private string FormatCompleteness(DeviceDiagnosticBundleUi bundle)
    {
        if (bundle.Status != DiagnosticBundleStatusUi.Available)
        {
            return "—";
        }

        if (!bundle.IsPartial)
        {
            return LocalizationHelper.Localize(this, "Complete");
        }

        // A partial bundle lists its failed collectors when any are recorded, otherwise it just
        // says partial.
        return string.IsNullOrWhiteSpace(bundle.FailedCollectors)
            ? LocalizationHelper.Localize(this, "Partial")
            : LocalizationHelper.LocalizeFormat(this, "Partial_WithReasons", bundle.FailedCollectors);
    }
}
