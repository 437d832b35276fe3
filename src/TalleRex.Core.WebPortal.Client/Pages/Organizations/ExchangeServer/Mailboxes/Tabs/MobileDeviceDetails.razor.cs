/*
 * Blazor page that shows one Exchange mobile device of a mailbox, chosen by the orgItemId,
 * packageId and id query parameters. On initialization it fetches the device through the mailbox
 * controller, and the render tree is built by hand. A page container wraps content that shows a
 * spinner while loading, nothing when no device was loaded, and otherwise a status field, a button
 * that depends on the status, read-only detail fields and a Back button. The wipe and cancel-wipe
 * actions call the controller and then fetch the device again, so the status and its button follow
 * the server. Errors from every controller call are shown as toasts, not thrown.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Client.Shared.IconWithPopover;
using TalleRex.Core.WebPortal.Client.Shared.Notifications;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.TextInput;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.Mailboxes.Tabs;

/// <summary>
/// Only authenticated users reach this route, and every input comes from the query string.
/// </summary>
[Authorize]
[Layout(typeof(MainLayout))]
[Route("/organizations/exchange-server/mailboxes/mobiledetails")]
public class MobileDeviceDetails : ComponentBase
{
    /// <summary>
    /// True only while OnInitializedAsync fetches the device, and while it is true RenderContent
    /// draws only the spinner.
    /// </summary>
    private bool _isLoading;
    /// <summary>
    /// Each flag is set before its controller call and cleared in finally, so its button leaves the
    /// loading state even when the call throws.
    /// </summary>
    private bool _wipeAllDataInProgress;
    private bool _cancelPendingWipeRequestInProgress;

    /// <summary>
    /// Marked non-null but stays null when id is absent or the first fetch throws, which is why
    /// RenderContent checks it.
    /// </summary>
    private MobileDeviceUi _model = null!;

    /// <summary>
    /// Falls back to 0 when the query parameter is missing, because it is an int; every controller
    /// call and the back URL use it.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "orgItemId")]
    public int OrgItemId { get; set; }

    /// <summary>
    /// Used only to build the back URL.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "packageId")]
    public int PackageId { get; set; }

    /// <summary>
    /// When null, nothing is fetched and both actions do nothing.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "id")]
    public string? DeviceId { get; set; }

    [CascadingParameter]
    public BackgroundActions? BackgroundActions { get; set; }

    [Inject]
    public IExchangeServerMailboxController MailboxController { get; set; } = null!;

    [Inject]
    public IInnerJS<MobileDeviceDetails> Js { get; set; } = null!;


    protected override async Task OnInitializedAsync()
    {
        _isLoading = true;
        try
        {

            // Without an id query parameter no device is fetched and _model stays null, so the
            // later render shows no device fields.
            if (DeviceId != null)
                _model = await MailboxController.GetMobileDevice(OrgItemId, DeviceId);
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
        // Reached after a successful fetch and after a caught exception alike, so the spinner does
        // not stay on after a failed fetch.
        _isLoading = false;

        await base.OnInitializedAsync();
    }

    /// <summary>
    /// Builds the URL of the mailbox mobile page and carries both ids, so the user returns to the
    /// same organization and package.
    /// </summary>
    private string RedirectBack()
    {
        return UrlInfo.BuildUrl(Control.SpaceExchangeServer_MailboxMobile, orgItemId: OrgItemId, packageId: PackageId);
    }

    /// <summary>
    /// Maps the status to a color whose text is applied as a CSS class on the status field; for
    /// example DeviceWiped gives Success, while Ok and any other value give Light.
    /// </summary>
    private static ColorStyle GetStatusColor(ExchangeOnlineMobileDeviceStatusUi status) => status switch
    {
        ExchangeOnlineMobileDeviceStatusUi.DeviceRequestInProgress => ColorStyle.Warning,
        ExchangeOnlineMobileDeviceStatusUi.DeviceWiped => ColorStyle.Success,
        _ => ColorStyle.Light
    };

    /// <summary>
    /// Sends the wipe and then fetches the device again, so the next render shows the status the
    /// server reports together with its matching button.
    /// </summary>
    private async Task WipeAllDataFromDevice()
    {
        try
        {
            _wipeAllDataInProgress = true;

            if (DeviceId != null)
            {
                await MailboxController.WipeDataFromDevice(OrgItemId, DeviceId);
                // If the wipe succeeds but this fetch throws, an error toast appears and _model
                // keeps the old status until the page is reloaded.
                _model = await MailboxController.GetMobileDevice(OrgItemId, DeviceId);
                await JsHelper.ToastSuccess(Js);
            }
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            _wipeAllDataInProgress = false;
        }
    }

    private async Task CancelPendingWipeRequest()
    {
        try
        {
            _cancelPendingWipeRequestInProgress = true;

            if (DeviceId != null)
            {
                // The displayed status is reloaded after this call, so the page shows the new status
                // and the matching action button.
                await MailboxController.CancelRemoteWipeRequest(OrgItemId, DeviceId);
                _model = await MailboxController.GetMobileDevice(OrgItemId, DeviceId);
                await JsHelper.ToastSuccess(Js);
            }
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            _cancelPendingWipeRequestInProgress = false;
        }
    }

    /// <summary>
    /// The content is passed as a delegate, so PageContainerExt invokes RenderContent again on
    /// every render of this component and picks up the current fields.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageContainerExt>(0);
        builder.AddComponentParameter(1, "Control", Control.SpaceExchangeServer_MailboxMobileDetails);
        builder.AddAttribute(2, "ChildContent", (RenderFragment)RenderContent);
        builder.CloseComponent();
    }

    private void RenderContent(RenderTreeBuilder builder)
    {
        if (_isLoading)
        {
            builder.OpenComponent<Spinner>(0);
            builder.CloseComponent();
            return;
        }

        // With no device the container stays empty, and the Back button is not drawn either.
        if (_model == null)
            return;

        builder.OpenComponent<EditorWithLabel>(1);
        builder.AddComponentParameter(2, "Label", LocalizationHelper.Localize(this, "Label.Status", null));
        builder.AddAttribute(3, "ChildContent", WithInfoIcon(content =>
        {
            content.OpenComponent<TextInput<string>>(0);
            // The status enum itself is localized, and GetStatusColor picks the color of the same
            // value.
            content.AddComponentParameter(1, "Value", LocalizationHelper.Localize(_model.Status, null));
            content.AddComponentParameter(2, "ReadOnly", true);
            content.AddComponentParameter(3, "Class", EnumHelper.GetText(GetStatusColor(_model.Status)));
            content.CloseComponent();
        }));
        builder.CloseComponent();

        // At most one action is offered: Ok gives Wipe, DeviceRequestInProgress gives Cancel wipe,
        // and any other status gives none.
        if (_model.Status == ExchangeOnlineMobileDeviceStatusUi.Ok)
            RenderActionButton(builder, 4, WipeAllDataFromDevice, _wipeAllDataInProgress, "Button.Wipe");

        if (_model.Status == ExchangeOnlineMobileDeviceStatusUi.DeviceRequestInProgress)
            RenderActionButton(builder, 5, CancelPendingWipeRequest, _cancelPendingWipeRequestInProgress, "Button.CancelWipe");

        // Each field has its own sequence number and region; the expression supplies the label
        // through For, while the value is passed separately for display.
        RenderReadOnlyField(builder, 6, () => _model.DeviceModel, _model.DeviceModel);
        RenderReadOnlyField(builder, 7, () => _model.DeviceType, _model.DeviceType);
        RenderReadOnlyField(builder, 8, () => _model.FirstSyncTime, _model.FirstSyncTime);
        RenderReadOnlyField(builder, 9, () => _model.DeviceWipeRequestTime, _model.DeviceWipeRequestTime);
        RenderReadOnlyField(builder, 10, () => _model.DeviceWipeAckTime, _model.DeviceWipeAckTime);
        RenderReadOnlyField(builder, 11, () => _model.LastSyncAttemptTime, _model.LastSyncAttemptTime);
        RenderReadOnlyField(builder, 12, () => _model.LastPolicyUpdateTime, _model.LastPolicyUpdateTime);
        RenderReadOnlyField(builder, 13, () => _model.LastPingHeartbeat, _model.LastPingHeartbeat);
        RenderReadOnlyField(builder, 14, () => _model.DeviceFriendlyName, _model.DeviceFriendlyName);
        RenderReadOnlyField(builder, 15, () => _model.DeviceID, _model.DeviceID);
        RenderReadOnlyField(builder, 16, () => _model.DeviceUserAgent, _model.DeviceUserAgent);
        RenderReadOnlyField(builder, 17, () => _model.DeviceOS, _model.DeviceOS);
        RenderReadOnlyField(builder, 18, () => _model.DeviceOSLanguage, _model.DeviceOSLanguage);
        RenderReadOnlyField(builder, 19, () => _model.DeviceIMEI, _model.DeviceIMEI);
        // The recovery password uses a password-type input, so the browser masks it.
        RenderReadOnlyField(builder, 20, () => _model.RecoveryPassword, _model.RecoveryPassword, TextInputType.Password);

        // Back navigates by URL rather than through a callback.
        builder.OpenComponent<Button>(21);
        builder.AddComponentParameter(22, "Style", ButtonStyle.Secondary);
        builder.AddComponentParameter(23, "NavigateUrl", RedirectBack());
        builder.AddAttribute(24, "ChildContent", (RenderFragment)(content =>
            content.AddContent(0, LocalizationHelper.Localize(this, "Button.Back", null))));
        builder.CloseComponent();
    }

    /// <summary>
    /// The EventCallback is created with this component as its receiver, so Blazor re-renders it at
    /// the handler's first await and again when the handler ends; that is how the IsLoading state
    /// appears during the call.
    /// </summary>
    private void RenderActionButton(RenderTreeBuilder builder, int sequence, Func<Task> onClick, bool isLoading, string textKey)
    {
        // The region lets the caller's sequence number stand for the whole button, while the
        // sequence numbers inside restart at 0.
        builder.OpenRegion(sequence);
        builder.OpenComponent<Button>(0);
        builder.AddComponentParameter(1, "Style", ButtonStyle.Secondary);
        builder.AddComponentParameter(2, "OnClick", EventCallback.Factory.Create(this, onClick));
        builder.AddComponentParameter(3, "IsLoading", isLoading);
        builder.AddComponentParameter(4, "Class", "mb-4");
        builder.AddAttribute(5, "ChildContent", (RenderFragment)(content =>
            content.AddContent(0, LocalizationHelper.Localize(this, textKey, null))));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Generic, so the label editor and the TextInput are typed to the field's own type, for
    /// example a time field rather than a string.
    /// </summary>
    private static void RenderReadOnlyField<T>(RenderTreeBuilder builder, int sequence, Expression<Func<T>> field, T value, TextInputType? type = null)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<EditorWithLabelFor<T>>(0);
        builder.AddComponentParameter(1, "For", field);
        builder.AddAttribute(2, "ChildContent", WithInfoIcon(content =>
        {
            content.OpenComponent<TextInput<T>>(0);
            content.AddComponentParameter(1, "Value", value);
            // Type is added only when given, so the TextInput keeps its own default input type
            // otherwise.
            if (type.HasValue)
                content.AddComponentParameter(2, "Type", type.Value);
            content.AddComponentParameter(3, "ReadOnly", true);
            content.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Wraps any content in a TrailingIconWrapper with the Font Awesome info-circle icon, and is
    /// used for the status field and for every detail field.
    /// </summary>
    private static RenderFragment WithInfoIcon(RenderFragment content) => builder =>
    {
        builder.OpenComponent<TrailingIconWrapper>(0);
        builder.AddComponentParameter(1, "IconClass", "fas fa-info-circle");
        builder.AddAttribute(2, "ChildContent", content);
        builder.CloseComponent();
    };
}
