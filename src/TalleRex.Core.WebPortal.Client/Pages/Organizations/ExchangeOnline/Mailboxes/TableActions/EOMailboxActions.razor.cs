/*
 * Drives the action dropdown over the Exchange Online mailbox table: it loads the actions allowed
 * for the package, checks that an action and at least one row are chosen, then hands off to the
 * matching child action component or dialog. A modal OK leads to DoAction, which builds one
 * request from the selected rows' account ids and the current picks in the service-level and
 * location dialogs, sends it, toasts the result and reloads the table. _pendingDialogAction links
 * the choice made in RunAction to that later request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers.SharedControls;
using TalleRex.Core.WebPortal.Controllers.Shared.Mail;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Dto.Shared;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.Mailboxes.TableActions;

public partial class EOMailboxActions
{
    [Parameter]
    public int OrgItemId { get; set; }

    [Parameter]
    public int PackageId { get; set; }

    [CascadingParameter]
    public SimpleTable<EOMailboxRow> Table { get; set; }

    [Inject]
    private IUserActionsController UserActionsProxy { get; set; }

    [Inject]
    private IJSRuntime Js { get; set; }

    [Inject]
    private IStringLocalizer<EOMailboxActionTypes> LocMailboxAction { get; set; }

    [Inject]
    private IStringLocalizer<EOMailboxActions> Loc { get; set; }

    [Inject]
    private IOrganizationSharedController OrganizationSharedController { get; set; }

    [Inject]
    private IExchangeOnlineMailboxController ExchangeOnlineMailboxController { get; set; }

    [Inject]
    private IEmailSecurityController EmailSecurityController { get; set; }

    /* Helper Pages */
    List<DropdownSelectorItem<EOMailboxActionTypes>> _dropDownActionItems = new();
    /// <summary>
    /// RunAction calls these child components directly, so the one for a chosen action must be
    /// assigned by then or the call throws a NullReferenceException.
    /// </summary>
    private ConvertMailboxAction _convertMailboxAction;
    private SecurityMailboxAction _securityMailboxAction;
    private DailyJournalMailboxAction _dailyJournalMailboxAction;
    private SignatureMailboxAction _signatureMailboxAction;
    private ArchiveMailboxAction _archiveMailboxAction;

    private EOMailboxActionTypes _mailboxActionSelected = EOMailboxActionTypes.None;
    /// <summary>
    /// Set only after both checks in RunAction pass and never reset, so GetUserActionType sees the
    /// last validated action.
    /// </summary>
    private EOMailboxActionTypes _pendingDialogAction = EOMailboxActionTypes.None;
    /// <summary>
    /// DoAction reads both dialogs whatever the action, so both must be assigned before a modal OK.
    /// </summary>
    private SetServiceLevelDialog _setServiceLevelDialog;
    private SetLocationDialog _setLocationDialog;


    protected override async Task OnInitializedAsync()
    {
        // Actions are loaded before the base call, so PackageId must already be set when the
        // component initialises.
        await GetActions();
        await base.OnInitializedAsync();
    }

    private async Task GetActions()
    {
        var actions = await ExchangeOnlineMailboxController.GetExchangeOnlineMailboxActions(PackageId);
        // None is removed from the server's list. Each label is looked up by the enum name, so
        // ConvertMailbox uses the resource key "ConvertMailbox".
        _dropDownActionItems = actions.Where(action => action != EOMailboxActionTypes.None)
            .Select(action => new DropdownSelectorItem<EOMailboxActionTypes>(action, LocMailboxAction[action.ToString()]))
            .ToList();
    }

    private async Task OnActionSelected(EOMailboxActionTypes action)
    {
        _mailboxActionSelected = action;
        try
        {
            await RunAction(action);
        }
        finally
        {
            // Resetting in finally returns the dropdown to None after every run, even one that
            // throws.
            _mailboxActionSelected = EOMailboxActionTypes.None;
            StateHasChanged();
        }
    }

    private async Task RunAction(EOMailboxActionTypes action)
    {
        if (action == EOMailboxActionTypes.None)
        {
            await JsHelper.ToastWarning(Js, Loc["ActionNotSelectedWarning"]);
            return;
        }

        if (Table.Selected.Count < 1)
        {
            await JsHelper.ToastWarning(Js, Loc["ItemsNotSelectedWarning"]);
            return;
        }

        // Actions with no case below still set this, but they open nothing.
        _pendingDialogAction = action;

        switch (action)
        {
            case EOMailboxActionTypes.ConvertMailbox:
                await _convertMailboxAction.OpenConvertMailboxDialog();
                break;

            case EOMailboxActionTypes.SetEmailSecurity:
                // The two security actions and DisableDailyJournalEmail run at once with no
                // dialog. The other cases open a dialog first.
                await _securityMailboxAction.SetEmailSecurity(true);
                break;

            case EOMailboxActionTypes.UnsetEmailSecurity:
                await _securityMailboxAction.SetEmailSecurity(false);
                break;

            case EOMailboxActionTypes.EnableDailyJournalEmail:
                await _dailyJournalMailboxAction.OpenDailyJournalEmailDialog();
                break;

            case EOMailboxActionTypes.DisableDailyJournalEmail:
                await _dailyJournalMailboxAction.EnableDailyJournalEmail(false);
                break;

            case EOMailboxActionTypes.SetSignature:
                await _signatureMailboxAction.OpenSignatureDialog();
                break;
            case EOMailboxActionTypes.SetServiceLevel:
                await _setServiceLevelDialog.OpenSetServiceLevelDialog();
                break;

            case EOMailboxActionTypes.EnableArchiving:
                await _archiveMailboxAction.OpenArchiveDialog();
                break;

            case EOMailboxActionTypes.SetLocation:
                await _setLocationDialog.OpenSetLocationDialog();
                break;
        }
    }

    private async Task ClearSelection()
    {
        // A predicate that is false for every row deselects all rows.
        await Table.SelectWhere(_ => false);
    }

    private async Task ModalOkClick()
    {
        await DoAction();
    }

    private async Task DoAction()
    {
        var spinner = await JsHelper.ShowSpinner(Js, Loc["ActionSpinnerTitle"]);
        try
        {
            // The service-level name is matched by comparing keys as strings, so a key of 5
            // matches a selected key of "5". A null location key becomes -1. Otherwise int.Parse
            // runs, and its FormatException on non-numeric text goes to the catch below.
            var options = new DoActionOptions
            {
                OrgItemId = OrgItemId,
                PackageId = PackageId,
                SelectedAction = GetUserActionType(),
                AccountIds = Table.Selected.Select(u => u.AccountId).ToList(),
                NewServiceLevelName = _setServiceLevelDialog.ServiceLevels?.FirstOrDefault(l => l.Key.ToString() == _setServiceLevelDialog.SelectedServiceLevelKey?.ToString()).Value,
                NewServiceLevelId = _setServiceLevelDialog.SelectedServiceLevelKey?.ToString(),
                NewLocationId = _setLocationDialog.SelectedLocationKey == null ? -1 : int.Parse(_setLocationDialog.SelectedLocationKey)
            };

            var result = await UserActionsProxy.DoAction(options);

            switch (result.Type)
            {
                // Message types outside these four give no toast.
                case MessageType.Error: await JsHelper.ToastError(Js, result.Message); break;
                case MessageType.Success: await JsHelper.ToastSuccess(Js, result.Message); break;
                case MessageType.Info: await JsHelper.ToastInfo(Js, result.Message); break;
                case MessageType.Warning: await JsHelper.ToastWarning(Js, result.Message); break;
            }

            // The table reloads after any returned result. An exception skips the reload.
            await Table.Reload();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            if (spinner != null)
            {
                await spinner.DisposeAsync();
            }
        }
    }

    private UserActionTypes GetUserActionType()
    {
        // Only SetLocation maps to UpdateLocation. Every other pending action, None included, is
        // sent as ManageServiceLevels.
        return _pendingDialogAction switch
        {
            EOMailboxActionTypes.SetLocation => UserActionTypes.UpdateLocation,
            _ => UserActionTypes.ManageServiceLevels
        };
    }
}
