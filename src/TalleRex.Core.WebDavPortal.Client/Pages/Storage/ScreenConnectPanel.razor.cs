/*
 * Lists the account's ScreenConnect devices. When a device is launched, it fetches that device's
 * session URL from the account controller and keeps it for an embedded frame. Errors from either
 * call are shown as a toast through ErrorHelper rather than thrown.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebDavPortal.Client.Helpers;
using TalleRex.Core.WebDavPortal.Controllers;
using TalleRex.Core.WebDavPortal.Dto.Account;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebDavPortal.Shared.Helpers;

namespace TalleRex.Core.WebDavPortal.Client.Pages.Storage;

public partial class ScreenConnectPanel : ComponentBase
{
    [Inject]
    private IAccountController AccountController { get; set; } = null!;
    [Inject]
    private IJSRuntime Js { get; set; } = null!;

    private ScreenConnectDeviceDto[]? _devices;
    private bool _isLoading;
    /// <summary>
    /// Records which device's launch is in flight; it is cleared together with _isLoading in the
    /// finally block.
    /// </summary>
    private Guid? _loadingDeviceId;
    private string? _iframeUrl;

    protected override async Task OnInitializedAsync()
    {
        try
        {
            _devices = await AccountController.GetScreenConnectDevices();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
    }

    private async Task Launch(ScreenConnectDeviceDto device)
    {
        _isLoading = true;
        _loadingDeviceId = device.Guid;
        // Rendering before the await lets the loading state appear while the URL request is
        // pending.
        StateHasChanged();

        try
        {
            var url = await AccountController.GetScreenConnectUrl(device.Guid);

            // A null or empty URL leaves any earlier _iframeUrl unchanged, so the previous session
            // frame stays.
            if (!string.IsNullOrEmpty(url))
            {
                _iframeUrl = url;
            }
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            _isLoading = false;
            _loadingDeviceId = null;
            StateHasChanged();
        }
    }
}
