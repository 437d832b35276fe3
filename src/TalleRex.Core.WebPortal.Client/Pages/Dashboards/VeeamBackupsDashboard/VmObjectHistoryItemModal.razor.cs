/*
 * Lets the user edit the latest backup report history item of one VM object in a modal. Open
 * stores the device, object and date keys, shows the dialog and then loads the item from the
 * dashboard controller. HandleSubmit saves the edited model under the same device and object keys.
 * OnClosed clears the model so the next Open starts empty.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Dashboards;
using TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Veeam;

namespace TalleRex.Core.WebPortal.Client.Pages.Dashboards.VeeamBackupsDashboard;

public partial class VmObjectHistoryItemModal
{
    [Inject] private IVeeamBackupsDashboardController VeeamBackupsProxy { get; set; } = null!;
    [Inject] private IJSRuntime JS { get; set; } = null!;

    private ModalDialog _modal = null!;

    private int _deviceId;
    private Guid _objectId;
    private DateTime _date;
    private BackupReportObjectHistoryItemUi? _model;

    private bool _isSaving;

    public async Task Open(int deviceId, Guid objectId, DateTime date)
    {
        await using var spinner = await JsHelper.ShowSpinner(JS);

        _deviceId = deviceId;
        _objectId = objectId;
        _date = date;

        await _modal.OpenDialog();

        // Renders the open dialog while _model is still null, before the load completes.
        StateHasChanged();

        _model = await VeeamBackupsProxy.GetLastBackupReportObjectHistoryItem(_deviceId, _objectId, _date);

        StateHasChanged();
    }

    private void OnClosed()
    {
        _model = null;
    }

    private async Task HandleSubmit()
    {
        _isSaving = true;

        try
        {
            // Assumes the load has finished; the date is not sent with the save.
            await VeeamBackupsProxy.SetLastBackupReportObjectHistoryItem(_deviceId, _objectId, _model!);
            await JsHelper.ToastSuccess(JS, timeout: 5000);

            // Reached only when the save succeeds, so a failed save keeps the dialog open.
            await _modal.Close();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex, timeoutMs: 5000);
        }
        finally
        {
            _isSaving = false;
        }
    }
}
