/*
 * Builds the mobile device detail page by hand with a RenderTreeBuilder: an ActiveUserLayout wraps
 * a PageContainerExt, whose content is the mailbox tabs followed by the device view. The view
 * shows a spinner while loading and stops after the tabs when no device was loaded. Otherwise it
 * shows read-only fields, a status-dependent action button and a back button. RenderField and
 * RenderAction wrap their output in a region keyed by the caller's sequence number, so their inner
 * numbering restarts at zero without clashing with the page's own numbers.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.TextInput;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.Mailboxes.EditTabs;

public partial class MobileDetails
{
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<ActiveUserLayout>(0);
        builder.AddAttribute(1, "ChildContent", new RenderFragment(RenderPageContainer));
        builder.CloseComponent();
    }

    private void RenderPageContainer(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageContainerExt>(0);
        builder.AddComponentParameter(1, "Control", Control.SpaceExchangeServer_EoMailboxMobileDetails);
        builder.AddComponentParameter(2, "AccessControl", Control.SpaceExchangeServer_EoMailboxes);
        // Access and AccessControl are handed to PageContainerExt together. The title function
        // ignores its input string and always returns the mailbox edit title.
        builder.AddComponentParameter(3, "Access", (AuthAccessType?)AuthAccessType.BaseWrite);
        builder.AddComponentParameter(4, "GetTitle", new Func<string, string>(_ => Control.SpaceExchangeServer_EoMailboxesEdit.Title));
        builder.AddComponentParameter(5, "ContainerClass", "");
        builder.AddAttribute(6, "ChildContent", new RenderFragment(RenderContent));
        builder.CloseComponent();
    }

    private void RenderContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MailboxTabs>(0);
        builder.AddComponentParameter(1, "OrgItemId", OrgItemId);
        builder.AddComponentParameter(2, "PackageId", PackageId);
        builder.AddComponentParameter(3, "AccountId", AccountId);
        builder.AddComponentParameter(4, "UserId", UserId);
        builder.AddComponentParameter(5, "Name", Name);
        // The tabs render before the loading check, so they stay visible during loading and when
        // no device is found.
        builder.AddComponentParameter(6, "SelectedTab", Tabs.Mobile);
        builder.CloseComponent();

        // The early return comes after the div is closed, which keeps every open call paired with
        // a close. The details below start at sequence 11, so they never share a number with this
        // branch.
        if (IsLoading)
        {
            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "mailbox-settings-content");
            builder.OpenComponent<Spinner>(9);
            builder.AddComponentParameter(10, "DisplayLabel", true);
            builder.CloseComponent();
            builder.CloseElement();
            return;
        }

        // With no device, whether because deviceId was missing or nothing came back, the page ends
        // after the tabs and shows no back button either.
        if (_model == null)
        {
            return;
        }

        builder.OpenElement(11, "div");
        builder.AddAttribute(12, "class", "mailbox-settings-content");

        // The colour from GetStatusColor is turned into text and passed as the value's style.
        RenderField(builder, 13, "Status", LocalizationHelper.Localize(_model.Status),
            EnumHelper.GetText(GetStatusColor(_model.Status)));

        // Only an Ok device offers a wipe, and only a Pending one offers cancelling it. Blocked
        // and other statuses show no action. The distinct literal sequence numbers 14 and 15 let
        // the diff tell the two buttons apart when the status changes after a reload.
        if (_model.Status == ExchangeOnlineMobileDeviceStatusUi.Ok)
        {
            RenderAction(builder, 14, WipeAllDataFromDevice, _wipeAllDataInProgress, "WipeAllDataFromDevice");
        }

        if (_model.Status == ExchangeOnlineMobileDeviceStatusUi.Pending)
        {
            RenderAction(builder, 15, CancelPendingWipeRequest, _cancelPendingWipeRequestInProgress, "CancelPendingWipeRequest");
        }

        RenderField(builder, 16, "DeviceModel", _model.DeviceModel);
        RenderField(builder, 17, "DeviceType", _model.DeviceType);
        RenderField(builder, 18, "FirstSyncTime", _model.FirstSyncTime);
        RenderField(builder, 19, "DeviceWipeRequestTime", _model.DeviceWipeRequestTime);
        RenderField(builder, 20, "DeviceWipeAckTime", _model.DeviceWipeAckTime);
        RenderField(builder, 21, "LastSyncAttemptTime", _model.LastSyncAttemptTime);
        RenderField(builder, 22, "LastPolicyUpdateTime", _model.LastPolicyUpdateTime);
        RenderField(builder, 23, "LastPingHeartbeat", _model.LastPingHeartbeat);
        RenderField(builder, 24, "DeviceFriendlyName", _model.DeviceFriendlyName);
        RenderField(builder, 25, "DeviceId", _model.DeviceId);
        RenderField(builder, 26, "DeviceUserAgent", _model.DeviceUserAgent);
        RenderField(builder, 27, "DeviceOS", _model.DeviceOS);
        RenderField(builder, 28, "DeviceOSLanguage", _model.DeviceOSLanguage);
        RenderField(builder, 29, "DeviceIMEI", _model.DeviceIMEI);
        // The recovery password is passed with the Password input type instead of the default type
        // used by the other fields.
        RenderField(builder, 30, "RecoveryPassword", _model.RecoveryPassword, type: TextInputType.Password);

        builder.CloseElement();

        // Only the cancel-and-exit button is shown. It is styled Primary, labelled with the
        // localized Back text, and navigates to the mobile list through GoBack.
        builder.OpenComponent<SubmitButtonsPanel>(31);
        builder.AddComponentParameter(32, "ShowSaveButton", false);
        builder.AddComponentParameter(33, "ShowCancelAndExitButton", true);
        builder.AddComponentParameter(34, "CancelButtonStyle", (ButtonStyle?)ButtonStyle.Primary);
        builder.AddComponentParameter(35, "CancelAndExitButtonText", LocalizationHelper.Localize(this, "Back"));
        builder.AddComponentParameter(36, "OnCancelAndExitClick", EventCallback.Factory.Create(this, GoBack));
        builder.CloseComponent();
    }

    /// <summary>
    /// Renders one labelled, display-only field: the label is localized from the given key and
    /// followed by an info icon, and the value goes to a TextInput typed by the value's own type.
    /// Type and ValueStyle are added only when given, so the component otherwise keeps its own
    /// defaults. For example, the Status call passes a style but no type, while RecoveryPassword
    /// passes a type but no style.
    /// </summary>
    private void RenderField<TValue>(RenderTreeBuilder builder, int sequence, string label, TValue value,
        string? valueStyle = null, TextInputType? type = null)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<FormGroup>(0);
        builder.AddAttribute(1, "ChildContent", new RenderFragment(content =>
        {
            content.OpenElement(0, "div");
            content.AddAttribute(1, "class", "custom-field-label-row");
            content.OpenElement(2, "label");
            content.AddAttribute(3, "class", "form-label");
            content.AddContent(4, LocalizationHelper.Localize(this, label));
            content.CloseElement();
            // The icon markup is a constant string emitted as-is and is not built from any data.
            content.AddMarkupContent(5, "<i class=\"custom-field-info-icon brilalin-info-circle\"></i>");
            content.CloseElement();
            content.OpenElement(6, "div");
            content.AddAttribute(7, "class", "form-group-editor");
            content.OpenComponent<TextInput<TValue>>(8);
            content.AddComponentParameter(9, "Value", value);
            if (type != null)
            {
                content.AddComponentParameter(10, "Type", type.Value);
            }
            content.AddComponentParameter(11, "DisplayValue", true);
            if (valueStyle != null)
            {
                content.AddComponentParameter(12, "ValueStyle", valueStyle);
            }
            content.CloseComponent();
            content.CloseElement();
        }));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Renders one outline button with a localized label. isLoading is the page's in-progress flag
    /// for that action, read at render time. The click callback is created with this component as
    /// receiver, so the page rerenders once the handler finishes.
    /// </summary>
    private void RenderAction(RenderTreeBuilder builder, int sequence, Func<Task> onClick, bool isLoading, string label)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "mobile-details-actions");
        builder.OpenComponent<Button>(2);
        builder.AddComponentParameter(3, "Style", ButtonStyle.Outline);
        builder.AddComponentParameter(4, "OnClick", EventCallback.Factory.Create(this, onClick));
        builder.AddComponentParameter(5, "IsLoading", isLoading);
        builder.AddAttribute(6, "ChildContent", new RenderFragment(content =>
            content.AddContent(0, LocalizationHelper.Localize(this, label))));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseRegion();
    }
}
