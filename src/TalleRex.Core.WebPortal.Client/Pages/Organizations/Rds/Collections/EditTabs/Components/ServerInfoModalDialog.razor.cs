/*
 * Shows one RDS server's details in a modal: OpenDialog opens it in a loading state, fetches the
 * server info through the injected controller and keeps the first network adapter, or toasts the
 * error and closes the dialog.
 */
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Controllers.Organizations.Rds;
using TalleRex.Core.WebPortal.Dto.Organizations.Rds;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Rds.Collections.EditTabs.Components;

public partial class ServerInfoModalDialog : ComponentBase
{
    [Inject] 
    protected IRdsController RdsController { get; set; } = null!;

    [Inject] 
    private IJSRuntime JS { get; set; } = null!;

    private ModalDialog? _modal;
    private bool _isLoading;
    private RdsServerInfoUi _serverInfo = new();
    private RdsNetworkAdapterInfoUi? _adapter;

    public async Task OpenDialog(RdsServerUi server)
    {
        // With no modal to open, the call returns without loading anything.
        if (_modal is null)
            return;

        _isLoading = true;
        _adapter = null;
        StateHasChanged();

        await _modal.OpenDialog();

        try
        {
            _serverInfo = await RdsController.GetRdsServerInfo(null, server.FqdName, server.ServerId, server.AzureServiceId);
            // Null when the server reports no adapters.
            _adapter = _serverInfo.NetworkAdapters.FirstOrDefault();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex);
            await _modal.Close();
        }
        finally
        {
            // Runs on success and failure alike, so loading always ends.
            _isLoading = false;
            StateHasChanged();
        }
    }

    private string GetDriveName(RdsServerDriveInfoUi disk)
    {
        // A blank volume name falls back to the localized label, so "Data" on device "D:" gives
        // "Data (D:)".
        string name = string.IsNullOrWhiteSpace(disk.VolumeName) ? this.Localize("Label_LocalDisk") : disk.VolumeName;
        return $"{name} ({disk.DeviceId})";
    }
}
