/*
 * Shows the page that ends a device sign-in. On the first render it waits briefly, then tries to
 * close the browser window through JS interop. Afterwards it swaps the default close text for a
 * localized message and re-renders.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebDavPortal.Client.Shared;
using TalleRex.Core.WebDavPortal.Shared.Helpers;

namespace TalleRex.Core.WebDavPortal.Client.Pages.Auth;

[Route("/auth/device-auth-complete")]
[Layout(typeof(LoginLayout))]
public partial class DeviceAuthComplete : ComponentBase
{
    [Inject]
    private IJSRuntime JSRuntime { get; set; } = null!;
    [Inject]
    private IStringLocalizer<DeviceAuthComplete> Loc { get; set; } = null!;

    private string _closeMessage = "Closing this window...";
    /// <summary>
    /// Works with firstRender so that the delay and the close attempt run at most once for each
    /// component instance.
    /// </summary>
    private bool _autoCloseAttempted;

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (firstRender && !_autoCloseAttempted)
        {
            _autoCloseAttempted = true;

            // Brief delay so the user sees the success message.
            await Task.Delay(1500);

            try
            {
                await JSRuntime.InvokeVoidAsync("eval", "window.close()");
            }
            catch
            {
                // window.close() blocked by browser policy — show manual message.
            }

            // The message is replaced whether or not the close call failed. StateHasChanged is
            // needed because changing a field inside OnAfterRenderAsync does not render the
            // component again by itself.
            _closeMessage = Loc["CloseWindow"];
            StateHasChanged();
        }

        await base.OnAfterRenderAsync(firstRender);
    }
}
