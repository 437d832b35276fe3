/*
 * Renders a compact badge for a device's cloud update state: an icon and color class chosen from
 * Status.Kind, a localized label, and a popup element that holds CloudUpdateStatusDetails for the
 * same Status. When recheck is allowed, a refresh IconButton follows the badge. Clicking it asks
 * for confirmation through JS interop, calls DevicesController.RecheckCloudUpdateStatus and
 * reports the outcome as a toast. Label, Icon and ColorClass each map Kind on their own, so a new
 * kind must be added to all three switches.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared.FormControls;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Components;

public class CloudUpdateStatusBadge : ComponentBase
{
    /// <summary>
    /// Status is never null-checked, because every render reads Status.Kind; leaving it unset
    /// throws during rendering.
    /// </summary>
    [Parameter, EditorRequired] public CloudUpdateStatusUi Status { get; set; } = null!;
    [Parameter] public int? DeviceId { get; set; }
    [Parameter] public bool CanRecheck { get; set; }
    [Parameter] public bool PopupAlignEnd { get; set; }
    [Inject] private IDevicesController DevicesController { get; set; } = null!;
    [Inject] private IJSRuntime Js { get; set; } = null!;

    /// <summary>
    /// Recheck is offered only when the caller allows it, a device id exists, a transition status
    /// is present and the effective mode counts as cloud. RecheckAsync relies on this gate when it
    /// uses DeviceId!.Value.
    /// </summary>
    private bool ShowRecheck =>
        CanRecheck
        && DeviceId is not null
        && Status.TransitionStatus is not null
        && CloudUpdateStatusUi.IsCloud(Status.EffectiveMode);

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // A Kind equal to the enum's default (zero) value renders nothing at all, not even the
        // wrapper span.
        if (Status.Kind == default)
            return;

        // Sequence numbers are fixed literals so Blazor's diff can match elements across renders;
        // keep each one unique and unchanged when editing.
        builder.OpenElement(0, "span");
        builder.AddAttribute(1, "class", "cloud-update-status-cell");

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "cloud-update-status");
        builder.AddAttribute(4, "tabindex", "0");

        builder.OpenElement(5, "i");
        builder.AddAttribute(6, "class", Icon() + " " + ColorClass());
        builder.CloseElement();

        builder.OpenElement(7, "span");
        builder.AddAttribute(8, "class", "cloud-update-status__label");
        builder.AddContent(9, Label());
        builder.CloseElement();

        builder.OpenElement(10, "div");
        // The end-alignment modifier is appended only when PopupAlignEnd is true; otherwise null
        // concatenates as an empty string.
        builder.AddAttribute(11, "class", "cloud-update-status__popup " + (PopupAlignEnd ? "cloud-update-status__popup--end" : null));
        builder.OpenComponent<CloudUpdateStatusDetails>(12);
        builder.AddComponentParameter(13, "Status", Status);
        builder.CloseComponent();
        builder.CloseElement();

        builder.CloseElement();

        if (ShowRecheck)
        {
            builder.OpenComponent<IconButton>(14);
            builder.AddComponentParameter(15, "Icon", (IconUi?)IconUi.Refresh);
            builder.AddComponentParameter(16, "Class", "cloud-update-status__recheck");
            builder.AddComponentParameter(17, "Title", LocalizationHelper.Localize<CloudUpdateStatusBadge>(this, "RecheckTitle"));
            builder.AddComponentParameter(18, "OnClick", EventCallback.Factory.Create(this, RecheckAsync));
            builder.CloseComponent();
        }

        builder.CloseElement();
    }

    private async Task RecheckAsync()
    {
        // The user is asked first, and declining returns without contacting the server.
        var confirmed = await JsHelper.Confirm(
            Js,
            LocalizationHelper.Localize<CloudUpdateStatusBadge>(this, "RecheckConfirm"));
        if (!confirmed)
            return;

        // A failure from the recheck call or from the success toast is shown as an error toast and
        // does not propagate to the renderer.
        try
        {
            await DevicesController.RecheckCloudUpdateStatus(DeviceId!.Value);
            await JsHelper.ToastSuccess(
                Js,
                LocalizationHelper.Localize<CloudUpdateStatusBadge>(this, "RecheckSent"));
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
    }

    /// <summary>
    /// WuAuOn and Ambiguous share a label picked by EffectiveMode: Autopatch gives the Autopatch
    /// text, and any other mode gives the Wufb text. The empty-string fallback covers kinds with no
    /// case.
    /// </summary>
    private string Label() => Status.Kind switch
    {
        CloudUpdateStatusKindUi.WuAuOn or CloudUpdateStatusKindUi.Ambiguous =>
            Status.EffectiveMode == CloudUpdateModeEnumUi.Autopatch
                ? LocalizationHelper.Localize<CloudUpdateStatusBadge>(this, "Autopatch")
                : LocalizationHelper.Localize<CloudUpdateStatusBadge>(this, "Wufb"),
        CloudUpdateStatusKindUi.WsusWuAuOff => LocalizationHelper.Localize<CloudUpdateStatusBadge>(this, "Wsus"),
        CloudUpdateStatusKindUi.WuDefaultWuAuOff =>
            LocalizationHelper.Localize<CloudUpdateStatusBadge>(this, "WindowsUpdate"),
        CloudUpdateStatusKindUi.NotReady => LocalizationHelper.Localize<CloudUpdateStatusBadge>(this, "NotReady"),
        CloudUpdateStatusKindUi.TransitionPending =>
            LocalizationHelper.Localize<CloudUpdateStatusBadge>(this, "Pending"),
        CloudUpdateStatusKindUi.Drift => LocalizationHelper.Localize<CloudUpdateStatusBadge>(this, "Drift"),
        CloudUpdateStatusKindUi.FetchError => LocalizationHelper.Localize<CloudUpdateStatusBadge>(this, "Error"),
        _ => string.Empty,
    };

    /// <summary>
    /// Kinds without a case here, such as WsusWuAuOff and WuDefaultWuAuOff, fall through to the
    /// sync icon, while Label maps those explicitly.
    /// </summary>
    private string Icon() => Status.Kind switch
    {
        CloudUpdateStatusKindUi.Ambiguous => "fas fa-question-circle",
        CloudUpdateStatusKindUi.NotReady => "fas fa-pause-circle",
        CloudUpdateStatusKindUi.WuAuOn => "fas fa-check-circle",
        CloudUpdateStatusKindUi.TransitionPending => "fas fa-hourglass-half",
        CloudUpdateStatusKindUi.Drift => "fas fa-exclamation-triangle",
        CloudUpdateStatusKindUi.FetchError => "fas fa-times-circle",
        _ => "fas fa-sync-alt",
    };

    /// <summary>
    /// The result is joined with Icon() in one class attribute. Unmapped kinds, including both
    /// WuAuOff kinds, get text-secondary.
    /// </summary>
    private string ColorClass() => Status.Kind switch
    {
        CloudUpdateStatusKindUi.WuAuOn => "text-success",
        CloudUpdateStatusKindUi.NotReady or CloudUpdateStatusKindUi.Ambiguous => "text-muted",
        CloudUpdateStatusKindUi.TransitionPending => "text-info",
        CloudUpdateStatusKindUi.Drift => "text-warning",
        CloudUpdateStatusKindUi.FetchError => "text-danger",
        _ => "text-secondary",
    };
}
