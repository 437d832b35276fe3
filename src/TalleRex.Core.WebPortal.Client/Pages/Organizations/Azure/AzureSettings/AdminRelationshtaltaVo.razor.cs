/*
 * Shows GDAP admin-relationship actions when the settings carry an admin relationship but no
 * relationship matching the policy. A create-access-assignments button appears only for an active
 * relationship that has no assignments yet, beside buttons to resend the approval invitation and
 * to copy the invitation link. Both server actions set a busy flag that drives their button's
 * state, show a spinner, call the relationships controller, and toast either success or the error.
 * They then clear the flag and dispose the spinner.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Settings.AzureGdap;
using TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureGdap;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Azure.AzureSettings;

public class AdminRelationshtaltaVo : ComponentBase
{
    [Parameter]
    public int OrgItemId { get; set; }

    [Parameter]
    public Dto.Organizations.Azure.AzureSettings.AzureSettingsModel Model { get; set; }

    /// <summary>
    /// Raised only after access assignments are created successfully, and only if a parent supplied
    /// a handler.
    /// </summary>
    [Parameter]
    public EventCallback OnAccessAssignmentsCreated { get; set; }

    [Inject]
    private IDelegatedAdminRelationshipsController RelationshipsController { get; set; }
    [Inject]
    private IJSRuntime Js { get; set; }
    [Inject]
    private IStringLocalizer<AdminRelationshtaltaVo> L { set; get; }

    /// <summary>
    /// There is one busy flag per server action, so each button shows its own loading state.
    /// </summary>
    private bool _sendingReminder = false;
    private bool _creatingAccessAssignments = false;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Nothing is rendered when there is no model, when a policy-matching relationship already
        // exists, or when there is no admin relationship to act on.
        if (Model is null || Model.PolicyMatchRelationshipExists || Model.AdminRelationship is null) return;

        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "azs-relationship");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "azs-relationship-label");
        builder.AddContent(4, (string)L["GDAP Admin Relationships control"]);
        builder.CloseElement();
        builder.AddMarkupContent(5, "\r\n        ");
        builder.OpenElement(6, "div");
        builder.AddAttribute(7, "class", "azs-actions azs-actions--start");

        // Creating assignments is offered only for an active relationship whose access assignments
        // do not exist yet; in every other case only the reminder and copy buttons appear.
        if (Model.GdapAccessAssignmentsExists == false
            && Model.AdminRelationship?.Status == DelegatedAdminRelationshipStatus.Active)
        {
            builder.OpenComponent<Button>(8);
            builder.AddComponentParameter(9, "Type", ButtonType.Button);
            builder.AddComponentParameter(10, "Style", ButtonStyle.Primary);
            builder.AddComponentParameter(11, "IconClass", "brilalin-roles");
            builder.AddComponentParameter(12, "IsLoading", _creatingAccessAssignments);
            // The button is disabled while its request runs, and also whenever the model says the
            // user cannot edit admin relationships.
            builder.AddComponentParameter(13, "Disabled", _creatingAccessAssignments || !Model.CanEditAdminRelationships);
            builder.AddComponentParameter(14, "OnClick",
                EventCallback.Factory.Create(this, () => CreateAccessAssignments(Model.AdminRelationship)));
            builder.AddAttribute(15, "ChildContent", (RenderFragment)(content =>
                content.AddContent(16, (string)L["CreateAccessAssignments"])));
            builder.CloseComponent();
        }

        builder.OpenComponent<Button>(17);
        builder.AddComponentParameter(18, "Type", ButtonType.Button);
        builder.AddComponentParameter(19, "Style", ButtonStyle.Secondary);
        builder.AddComponentParameter(20, "IconClass", "brilalin-mailbox");
        builder.AddComponentParameter(21, "IsLoading", _sendingReminder);
        builder.AddComponentParameter(22, "Disabled", _sendingReminder || !Model.CanEditAdminRelationships);
        builder.AddComponentParameter(23, "OnClick",
            EventCallback.Factory.Create(this, () => SendApprovalRemindEmail(Model.AdminRelationship)));
        builder.AddAttribute(24, "ChildContent", (RenderFragment)(content =>
            content.AddContent(25, (string)L["SendApprovalRemindEmail"])));
        builder.CloseComponent();
        builder.AddMarkupContent(26, "\r\n\r\n            ");
        builder.OpenComponent<Button>(27);
        builder.AddComponentParameter(28, "Type", ButtonType.Button);
        builder.AddComponentParameter(29, "Style", ButtonStyle.Secondary);
        builder.AddComponentParameter(30, "IconClass", "brilalin-copy");
        // The copy button has no loading or disabled state and does not check the edit permission;
        // it only calls the clipboard helper and shows a toast.
        builder.AddComponentParameter(31, "OnClick",
            EventCallback.Factory.Create(this, () => CopyInvitationLinkToClipboard(Model.AdminRelationship)));
        builder.AddAttribute(32, "ChildContent", (RenderFragment)(content =>
            content.AddContent(33, (string)L["CopyLinkToClipboard"])));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
    }

    private async Task SendApprovalRemindEmail(DelegatedAdminRelationshipUi adminRelationship)
    {
        if (adminRelationship is null) return;

        // The flag is set before the first await, so the re-render Blazor performs when the
        // handler yields shows the button as loading and disabled, which blocks a second click
        // during the request.
        this._sendingReminder = true;
        var spinner = await JsHelper.ShowSpinner(Js, L["SendingApprovalReminder"], true);
        try
        {
            await RelationshipsController.SendAdminRelationshipInvitation(OrgItemId, adminRelationship.Id);
            // The localized message serves as a format string, with the relationship's display
            // name as its first argument.
            await JsHelper.ToastSuccess(Js, string.Format(L["SendApprovalReminderFinished"], adminRelationship.DisplayName));
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e);
        }
        finally
        {
            // Clearing the flag in finally re-enables the button after a failure as well as after
            // success; the spinner is disposed only when ShowSpinner returned one.
            this._sendingReminder = false;
            if (spinner is not null) await spinner.DisposeAsync();
        }
    }

    private async Task CopyInvitationLinkToClipboard(DelegatedAdminRelationshipUi relationship)
    {
        if (relationship is not null)
        {
            // The link is built from the relationship id alone and points at the partner
            // invitation page of the Microsoft admin portal.
            await JsHelper.CopyToClipboard(Js, $"https://admin.microsoft.com/AdminPortal/Home#/partners/invitation/granularAdminRelationships/{relationship.Id}");
            await JsHelper.ToastInfo(Js, L["InvitationLinkCopiedToClipboard"]);
        }
    }

    private async Task CreateAccessAssignments(DelegatedAdminRelationshipUi adminRelationship)
    {
        if (adminRelationship is null) return;

        _creatingAccessAssignments = true;
        var spinner = await JsHelper.ShowSpinner(Js, L["AccessAssignmentsCreating"], true);
        try
        {
            await RelationshipsController.CreateAdminRelationshipAccessAssignments(OrgItemId, adminRelationship);
            await JsHelper.ToastSuccess(Js, string.Format(L["AccessAssignmentCreated"], adminRelationship.DisplayName));
            // The parent is notified only after the controller call and the success toast
            // complete; a failure skips this step and goes to the error toast.
            if (OnAccessAssignmentsCreated.HasDelegate) await OnAccessAssignmentsCreated.InvokeAsync();
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e);
        }
        finally
        {
            _creatingAccessAssignments = false;
            if (spinner is not null) await spinner.DisposeAsync();
        }
    }
}
