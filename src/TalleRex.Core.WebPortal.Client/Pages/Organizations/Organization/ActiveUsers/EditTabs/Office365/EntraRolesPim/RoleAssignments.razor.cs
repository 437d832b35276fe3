/*
 * Code-behind for a Blazor component that lists one user's Entra role eligibilities or role
 * assignments in a table and lets the operator delete rows or create, activate, extend and update
 * them through popups. Every popup edits the one shared `_roleAssignment` draft. A row or button
 * click first replaces that draft and then opens its popup. The popup's action method reads the
 * draft, calls the controller, reloads the table, closes the popup and shows a toast, in that
 * order. Any exception is shown as an error toast instead, and the popup is not closed.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.EntraRolesPim;
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.EditTabs.Office365.EntraRolesPim;

[Authorize]
public partial class RoleAssignments
{
    /// <summary>
    /// Every successful change path calls `Reload` on this table, so it must be set before any
    /// handler runs.
    /// </summary>
    private SimpleTable<EntraRoleAssignmentUi> _table = null!;

    [Parameter]
    public int OrgItemId { get; set; }

    /// <summary>
    /// Selects which controller methods are used. Listing, creating and deleting test for
    /// `Eligible` and send every other value to the assignment methods. Updating tests for
    /// `Assignment` and sends every other value to the eligibility methods.
    /// </summary>
    [Parameter, EditorRequired]
    public RoleAssignmentType AssignmentType { get; set; }

    [Parameter, EditorRequired]
    public string UserPrincipalId { get; set; } = null!;

    [Inject]
    private IJSRuntime Js { get; set; } = null!;

    [Inject]
    private IStringLocalizer<RoleAssignments> L { get; set; } = null!;

    [Inject]
    private IUserEntraRolesPimController EntraRolesPimController { get; set; } = null!;

    /// <summary>
    /// Starts as an `Eligible` draft so the popups have a value to bind before any click, and every
    /// click handler then replaces it.
    /// </summary>
    private EntraRoleAssignmentUi _roleAssignment = new() { AssignmentType = RoleAssignmentType.Eligible };
    /// <summary>
    /// All four popups share `_roleAssignment`, and the action method that runs decides how the
    /// draft is used.
    /// </summary>
    private RoleAssignmentParameters _newRoleAssignmentPopup = null!;
    private RoleAssignmentParameters _activateRoleAssignmentPopup = null!;
    private RoleAssignmentParameters _extendRoleAssignmentPopup = null!;
    private RoleAssignmentParameters _updateRoleAssignmentPopup = null!;

    /// <summary>
    /// Turns an eligible row into an `Assignment` draft with the row's role and time window, and
    /// leaves `Justification` unset for the operator to fill in.
    /// </summary>
    private async Task OnActivateAssignmentClick(EntraRoleAssignmentUi context)
    {
        _roleAssignment = new()
        {
            AssignmentType = RoleAssignmentType.Assignment,
            StartDateTime = context.StartDateTime,
            EndDateTime = context.EndDateTime,
            RoleDefinitionId = context.RoleDefinitionId
        };

        await _activateRoleAssignmentPopup.OpenDialog();
    }

    private async Task OnDeleteAssignmentClick(EntraRoleAssignmentUi context)
    {
        // The spinner is disposed by `await using` on every exit, including when the operator
        // cancels the confirmation.
        await using var spinner = await JsHelper.ShowSpinner(Js, L["DeletingAssignment"]);

        var confirm = await JsHelper.Confirm(Js, string.Format(
            L["ConfirmDeleteAssignment"],
            context.RoleDisplayName));

        // A cancelled confirmation returns before any controller call, so nothing is removed.
        if (!confirm)
            return;

        try
        {
            if (AssignmentType == RoleAssignmentType.Eligible)
            {
                await EntraRolesPimController.RemoveRoleEligibility(
                    OrgItemId,
                    UserPrincipalId,
                    context.RoleDefinitionId);
            }
            else
            {
                await EntraRolesPimController.RemoveRoleAssignment(
                    OrgItemId,
                    UserPrincipalId,
                    context.RoleDefinitionId);
            }

            // Reloading before the toast means the removed row is already gone when the success
            // message appears.
            await _table.Reload();

            await JsHelper.ToastSuccess(Js, L["AssignmentDeleted"]);
        }
        catch (Exception ex)
        {
            // A failure in the removal or in the reload lands here, so the success toast is
            // skipped.
            await ErrorHelper.ToastError(Js, ex);
        }
    }

    private async Task OnCreateButtonClick()
    {
        // Defaults to a window of one year from now in local time. For example, 29 Feb 10:00 gives
        // an end of 28 Feb 10:00 the next year, because `AddYears` clamps the day.
        _roleAssignment = new()
        {
            AssignmentType = AssignmentType,
            StartDateTime = DateTime.Now,
            EndDateTime = DateTime.Now.AddYears(1)
        };

        await _newRoleAssignmentPopup.OpenDialog();
    }

    private async Task CreateRoleAssignment()
    {
        await using var spinner = await JsHelper.ShowSpinner(Js, L["CreatingAssignment"]);

        try
        {
            // `StartDateTime` must be set; if it is null, `.Value` throws
            // `InvalidOperationException`, which is caught below and shown as an error toast. The
            // offset comes from the value's `DateTimeKind`: Local or Unspecified takes the
            // machine's local offset, and Utc takes zero.
            var startDateTime = new DateTimeOffset(_roleAssignment.StartDateTime!.Value);
            // An empty end date is sent as null rather than as a default date.
            var endDateTime = _roleAssignment.EndDateTime.HasValue ? new DateTimeOffset(_roleAssignment.EndDateTime.Value) : (DateTimeOffset?)null;

            if (AssignmentType == RoleAssignmentType.Eligible)
            {
                await EntraRolesPimController.CreateRoleEligibility(
                    OrgItemId,
                    UserPrincipalId,
                    _roleAssignment.RoleDefinitionId!,
                    _roleAssignment.Justification,
                    startDateTime,
                    endDateTime);
            }
            else
            {
                await EntraRolesPimController.CreateRoleAssignment(
                    OrgItemId,
                    UserPrincipalId,
                    _roleAssignment.RoleDefinitionId!,
                    _roleAssignment.Justification,
                    startDateTime,
                    endDateTime);
            }

            await _table.Reload();

            // The popup closes only after the reload succeeds, so on failure it stays open with
            // the draft intact for a retry.
            await _newRoleAssignmentPopup.CloseDialog();

            await JsHelper.ToastSuccess(Js, L["AssignmentCreated"]);
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
    }

    private async Task ActivateRoleAssignment()
    {
        await using var spinner = await JsHelper.ShowSpinner(Js, L["ActivatingAssignment"]);

        try
        {
            // Activation always goes through `ActivateEligibleRoleAssignment`, whatever the
            // component's `AssignmentType` is.
            var startDateTime = new DateTimeOffset(_roleAssignment.StartDateTime!.Value);
            var endDateTime = _roleAssignment.EndDateTime.HasValue ? new DateTimeOffset(_roleAssignment.EndDateTime.Value) : (DateTimeOffset?)null;

            await EntraRolesPimController.ActivateEligibleRoleAssignment(
                OrgItemId,
                UserPrincipalId,
                _roleAssignment.RoleDefinitionId!,
                _roleAssignment.Justification,
                startDateTime,
                endDateTime);

            await _table.Reload();

            await _activateRoleAssignmentPopup.CloseDialog();

            await JsHelper.ToastSuccess(Js, L["AssignmentActivated"]);
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
    }

    /// <summary>
    /// Returns the controller's task directly without awaiting it, so any exception surfaces to
    /// whoever awaits the result.
    /// </summary>
    private Task<EntraRoleAssignmentUi[]> GetRoleAssignments()
    {
        return AssignmentType == RoleAssignmentType.Eligible
                    ? EntraRolesPimController.GetRoleEligibilityInstances(OrgItemId, UserPrincipalId)
                    : EntraRolesPimController.GetRoleAssignmentInstances(OrgItemId, UserPrincipalId);
    }

    /// <summary>
    /// Public so that a parent holding a reference to this component can refresh the table.
    /// </summary>
    public async Task Reload()
    {
        await _table.Reload();
    }

    private async Task OnExtendAssignmentClick(EntraRoleAssignmentUi context)
    {
        // Builds the same draft as activation, but the extend popup later sends only the end date.
        _roleAssignment = new()
        {
            AssignmentType = RoleAssignmentType.Assignment,
            StartDateTime = context.StartDateTime,
            EndDateTime = context.EndDateTime,
            RoleDefinitionId = context.RoleDefinitionId
        };

        await _extendRoleAssignmentPopup.OpenDialog();
    }

    private async Task ExtendRoleAssignment()
    {
        await using var spinner = await JsHelper.ShowSpinner(Js, L["ExtendingAssignment"]);

        try
        {
            // Extending sends no start date, so any change to `StartDateTime` in the draft is
            // ignored here.
            var endDateTime = _roleAssignment.EndDateTime.HasValue ? new DateTimeOffset(_roleAssignment.EndDateTime.Value) : (DateTimeOffset?)null;

            await EntraRolesPimController.ExtendRoleAssignment(
                OrgItemId,
                UserPrincipalId,
                _roleAssignment.RoleDefinitionId!,
                _roleAssignment.Justification,
                endDateTime);

            await _table.Reload();

            await _extendRoleAssignmentPopup.CloseDialog();

            await JsHelper.ToastSuccess(Js, L["ExtendPerformed"]);
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
    }

    /// <summary>
    /// Copies the row's own `AssignmentType` into the draft, but `UpdateRoleAssignment` branches on
    /// the component's `AssignmentType`, not on the draft's.
    /// </summary>
    private async Task OnUpdateAssignmentClick(EntraRoleAssignmentUi context)
    {
        _roleAssignment = new()
        {
            AssignmentType = context.AssignmentType,
            StartDateTime = context.StartDateTime,
            EndDateTime = context.EndDateTime,
            RoleDefinitionId = context.RoleDefinitionId
        };

        await _updateRoleAssignmentPopup.OpenDialog();
    }

    private async Task UpdateRoleAssignment()
    {
        await using var spinner = await JsHelper.ShowSpinner(Js, L["UpdatingAssignment"]);

        try
        {
            var startDateTime = new DateTimeOffset(_roleAssignment.StartDateTime!.Value);
            var endDateTime = _roleAssignment.EndDateTime.HasValue ? new DateTimeOffset(_roleAssignment.EndDateTime.Value) : (DateTimeOffset?)null;

            // Only `Assignment` goes to `UpdateRoleAssignment`, and every other value, `Eligible`
            // included, goes to `UpdateRoleEligibility`.
            if (AssignmentType == RoleAssignmentType.Assignment)
            {
                await EntraRolesPimController.UpdateRoleAssignment(
                    OrgItemId,
                    UserPrincipalId,
                    _roleAssignment.RoleDefinitionId!,
                    _roleAssignment.Justification,
                    startDateTime,
                    endDateTime);
            }
            else
            {
                await EntraRolesPimController.UpdateRoleEligibility(
                    OrgItemId,
                    UserPrincipalId,
                    _roleAssignment.RoleDefinitionId!,
                    _roleAssignment.Justification,
                    startDateTime,
                    endDateTime);
            }

            // The reload runs before the popup closes, so a reload failure leaves the popup open
            // even though the update call itself succeeded.
            await _table.Reload();

            await _updateRoleAssignmentPopup.CloseDialog();

            await JsHelper.ToastSuccess(Js, L["UpdatedAssignment"]);
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
    }
}
