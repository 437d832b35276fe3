/*
 * Renders a Connect button that fetches a ScreenConnect session URL for one device.
 * OnInitializedAsync decides once, from the user's permission and the integration parameters,
 * whether the button is shown, enabled and styled as primary; BuildRenderTree only reads those
 * cached fields. On click, a spinner is shown while the URL is fetched from DevicesController. The
 * URL is then opened in a new browser tab on Safari, or handed to the parent through
 * ScreenConnectUrlChanged.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Shared.Helpers;
using System.ComponentModel.DataAnnotations;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Components;

public class ScreenConnectButton : ComponentBase
{
    [Inject] public IJSRuntime Js { get; set; } = null!;

    [Inject] public IDevicesController DevicesController { get; set; } = null!;

    [Parameter] [Required] public int? DeviceId { get; set; }
    [Parameter] [Required] public Guid? DeviceGuid { get; set; }
    [Parameter] [Required] public string? ScreenConnectId { get; set; }
    [Parameter] [Required] public bool? ScreenConnectIntegration { get; set; }
    [Parameter] [Required] public AuthUser? User { get; set; }

    [Parameter] [Required] public string? ScreenConnectUrl { get; set; }

    [Parameter] public EventCallback<string> ScreenConnectUrlChanged { get; set; }
    [Parameter] public string IconClass { get; set; } = "fal fa-power-off";
    [Parameter] public string? Class { get; set; }

    /// <summary>
    /// These fields are computed only in OnInitializedAsync, so parameter changes after
    /// initialization do not recompute them.
    /// </summary>
    private bool _screenConnectButtonVisible = true;
    private string? _screenConnectButtonText;
    private bool _screenConnectButtonDisabled;

    private ButtonStyle _screenConnectButtonStyle;

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();

        // With no User the permission check is skipped and the button stays visible; a user
        // lacking the View flag gets no button at all.
        if (User is not null &&
            !User.GetPermission(PeerPerm.DevicesScreenconnectConnection).HasFlag(RoleAccessTypeUi.View))
        {
            _screenConnectButtonVisible = false;
            return;
        }
        
        _screenConnectButtonText = LocalizationHelper.Localize<ScreenConnectButton>(this, "Connect");

        // Null counts as not integrated: only an explicit true goes on to the id check.
        if (ScreenConnectIntegration != true)
        {
            _screenConnectButtonStyle = ButtonStyle.Disabled;
            _screenConnectButtonDisabled = true;
            return;
        }

        // With integration on, the button is enabled only when there is a ScreenConnect id to pass
        // to the server.
        if (string.IsNullOrEmpty(ScreenConnectId))
        {
            _screenConnectButtonStyle = ButtonStyle.Disabled;
            _screenConnectButtonDisabled = true;
        }
        else
        {
            _screenConnectButtonStyle = ButtonStyle.Primary;
            _screenConnectButtonDisabled = false;
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (!_screenConnectButtonVisible)
            return;

        builder.OpenComponent<Button>(0);
        builder.AddComponentParameter(1, "Style", _screenConnectButtonStyle);
        builder.AddComponentParameter(2, "Disabled", _screenConnectButtonDisabled);
        builder.AddComponentParameter(3, "OnClick", EventCallback.Factory.Create(this, GetScreenConnectUrl));
        builder.AddComponentParameter(4, "IconClass", IconClass);
        builder.AddComponentParameter(5, "Class", Class);
        // Button receives its label as a ChildContent fragment, and that fragment's builder has
        // its own sequence numbering.
        builder.AddAttribute(6, "ChildContent", (RenderFragment)(content => content.AddContent(7, _screenConnectButtonText)));
        builder.CloseComponent();
    }

    private async Task GetScreenConnectUrl()
    {
        try
        {
            var spinner = await JsHelper.ShowSpinner(Js);
            // The inner finally disposes the spinner on success and failure alike, and the outer
            // catch then turns any exception into an error toast.
            try
            {
                // No request is made unless both device identifiers are present.
                if (DeviceId.HasValue && DeviceGuid.HasValue)
                {
                    var screenConnectUrl = await DevicesController.GetScreenConnectUrl(DeviceId.Value, DeviceGuid.Value, ScreenConnectId!);

                    // Safari is detected through a page-level isSafari JS function and gets
                    // window.open with _blank. Other browsers pass the URL to the parent, which
                    // decides how to use it.
                    if (await Js.InvokeAsync<bool>("isSafari"))
                        await Js.InvokeVoidAsync("open", screenConnectUrl, "_blank");
                    else
                        await ScreenConnectUrlChanged.InvokeAsync(screenConnectUrl);
                }

                await JsHelper.ToastSuccess(Js);
            }
            finally
            {
                if (spinner is not null)
                    await spinner.DisposeAsync();
            }
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
    }
}
