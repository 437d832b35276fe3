/*
 * Renders the mail account list of one hosting space through a shared items table and, when the
 * space's mail provider editor control equals "SmarterMail100", adds a dropdown of bulk actions.
 * OnParametersSetAsync looks up the provider and package context for the packageId query value,
 * which decides whether the dropdown shows and which actions it hides. The table reports checked
 * rows back through OnSelectedItemsChanged. Picking an action asks for confirmation, then fetches,
 * changes and saves each selected account in turn. _contextVersion is shared by these async paths
 * so work started for an earlier package is dropped.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.Package;
using TalleRex.Core.WebPortal.Client.Shared.Quotas;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Mail;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Mail.Accounts;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Server;
using TalleRex.Core.WebPortal.Dto.Shared.Quota;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Shared;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Mail.Accounts;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/mail/accounts/index")]
public class Index : ComponentBase
{
    [Inject]
    private AuthStateProvider AuthStateProvider { get; set; } = null!;
    
    /// <summary>
    /// Hosting space identifier in the form of a query parameter
    /// </summary>
    [Parameter, SupplyParameterFromQuery(Name = "packageId")] 
    public int PackageId { get; set; }
    
    [Inject] 
    protected IPackageController PackageController { get; set; } = null!;
    [Inject] 
    protected IMailController MailController { get; set; } = null!;
    [Inject] 
    protected IJSRuntime Js { get; set; } = null!;
    [Inject] 
    protected IconsService Icons { get; set; } = null!;
    
    /// <summary>
    /// Stays false until the provider check finishes, so the dropdown is hidden while loading and
    /// for other providers.
    /// </summary>
    private bool _isMailActionsVisible;

    /// <summary>
    /// Handed to the dropdown as ExcludeArray and reset to empty on each package load.
    /// </summary>
    private MailAccountAction[] _excludedActions = Array.Empty<MailAccountAction>();
    // Mail account Ids that user has selected in the list Table that are being affected by the selected action
    private int[] _selectedIds = Array.Empty<int>();

    // Action the user has chosen in the dropdown
    private MailAccountAction? _selectedAction;
    /// <summary>
    /// Set only while the confirmation dialog is open; together with _isApplying it makes
    /// OnActionSelected ignore further picks.
    /// </summary>
    private bool _isConfirming;
    /// <summary>
    /// Set while accounts are being updated; also drives the dropdown's loading state.
    /// </summary>
    private bool _isApplying;

    // Id loaded in the current lifecycle. Parameters are re-bound if the page is re-displayed with other packageId.
    private int _loadedPackageId = -1;
    // Captures/tracks async operation version so stale results from earlier parameter changes are ignored.
    private int _contextVersion;
    /// <summary>
    /// Null until OnInitializedAsync completes, so IsAdmin renders as false on any earlier render.
    /// </summary>
    private AuthUser? LoggedUser { get; set; }

    /// <summary>
    /// Gets the logged user.
    /// </summary>
    protected override async Task OnInitializedAsync()
        => LoggedUser = await AuthStateProvider.GetCurrentUser();

    /// <summary>
    /// Runs on every parameter binding, but only does work when PackageId differs from the last id
    /// that loaded.
    /// </summary>
    protected override async Task OnParametersSetAsync()
    {
        // URL navigations may bind the same PackageId again, so skip the redundant work.
        if (_loadedPackageId == PackageId) return;
        _loadedPackageId = PackageId;
        // The version is taken before any await, and each continuation compares it with the field,
        // so a later package change marks this run as stale.
        var version = ++_contextVersion;
        var packageId = PackageId;

        // Clears the previous package's dropdown, exclusions and selection before the lookups.
        _isMailActionsVisible = false;
        _selectedAction = null;
        _excludedActions = Array.Empty<MailAccountAction>();
        _selectedIds = Array.Empty<int>();

        try
        {
            var serviceProvider = await PackageController.GetPackageServiceProvider(packageId, ResourceGroupsUi.Mail);
            // A null provider or any other editor control yields false, which also skips the
            // context call below.
            var isSmarterMail = serviceProvider?.EditorControl == "SmarterMail100";
            var context = isSmarterMail
                ? await PackageController.GetPackageContext(packageId)
                : null;

            // A newer load has started; writing these results would mix two packages.
            if (version != _contextVersion) return;

            _isMailActionsVisible = isSmarterMail;
            // Example: a context whose Groups lacks the anti-spam group hides both email security
            // actions and leaves only Enable and Disable. When context is null, the exclusions
            // stay empty, but the dropdown is hidden anyway.
            if (context is not null && !context.Groups.Contains(ResourceGroupsUi.AntiSpam))
            {
                _excludedActions = [MailAccountAction.DisableEmailSecurity, MailAccountAction.EnableEmailSecurity];
            }
        }
        catch (Exception ex)
        {
            // Errors from a stale load are dropped without a toast.
            if (version != _contextVersion) return;
            _loadedPackageId = -1; // force re-fetch on next parameter change
            await ErrorHelper.ToastError(Js, ex);
        }
    }

    private Task OnSelectedItemsChanged(int[] ids)
    {
        // A null list becomes empty, so ApplyAction's length check and its warning path still
        // work.
        _selectedIds = ids ?? Array.Empty<int>();
        return Task.CompletedTask;
    }
    private async Task OnActionSelected(MailAccountAction? action)
    {
        // Prevents a second action from starting while a confirmation or update is still running.
        if (_isConfirming || _isApplying) return;

        // Assigned before the null check, so clearing the dropdown also clears the stored value.
        _selectedAction = action;
        if (!action.HasValue) return;

        try
        {
            await ApplyAction(action.Value);
        }
        finally
        {
            // Resetting returns the dropdown to its default label, so the same action can be
            // chosen again.
            _selectedAction = null;
        }
    }

    private async Task ApplyAction(MailAccountAction action)
    {
        // Local copy keeps the confirmation count and the update loop on the same selection.
        var ids = _selectedIds;
        if (ids.Length == 0)
        {
            await JsHelper.ToastWarning(Js, this.Localize("SelectAccountsToApplyActionDesc"));
            return;
        }
        // Captured so that a package change while the dialog is open cancels the action.
        var version = _contextVersion;
        var (confirmKey, successKey, icon) = DescribeAction(action);
        _isConfirming = true;
        try
        {
            // The selected count fills the localized prompt, e.g. three checked rows format the
            // confirm text with 3.
            var confirmed = await JsHelper.ConfirmYesNo(Js, this.LocalizeFormat(confirmKey, ids.Length), Icons.Class(icon, IconSize.Small), true);
            // Cleared as soon as the dialog closes, because the update phase is tracked by
            // _isApplying instead.
            _isConfirming = false;
            if (!confirmed || version != _contextVersion) return;

            _isApplying = true;
            // Forces a render so the dropdown shows its loading text before the first network
            // call.
            StateHasChanged();

            // Accounts are handled one at a time: fetched fresh, changed in one field, then saved.
            // A missing account is skipped. An exception stops the loop, keeps the updates already
            // saved and shows an error toast instead of the success toast.
            foreach (var mailAccountId in ids)
            {
                var mailAccount = await MailController.GetMailAccount(mailAccountId);
                if (mailAccount is null) continue;

                ApplyToAccount(mailAccount, action);
                await MailController.UpdateMailAccount(mailAccount);
            }

            await JsHelper.ToastSuccess(Js, this.Localize(successKey));
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            // Both flags are cleared here as well, so an exception or a cancelled dialog never
            // leaves the dropdown locked.
            _isConfirming = false;
            _isApplying = false;
        }
    }

    // Confirmation copy and toast text per action.
    private static (string ConfirmKey, string SuccessKey, IconUi Icon) DescribeAction(MailAccountAction action)
        => action switch
        {
            MailAccountAction.Disable => (nameof(LocalizationKey.ConfirmDisable), nameof(LocalizationKey.MailAccountsDisabled), IconUi.Pause),
            MailAccountAction.Enable => (nameof(LocalizationKey.ConfirmEnable), nameof(LocalizationKey.MailAccountsEnabled), IconUi.Check),
            MailAccountAction.EnableEmailSecurity => (nameof(LocalizationKey.ConfirmEnableEmailSecurity), nameof(LocalizationKey.MailAccountsSecurityEnabled), IconUi.ShieldLock),
            MailAccountAction.DisableEmailSecurity => (nameof(LocalizationKey.ConfirmDisableEmailSecurity), nameof(LocalizationKey.MailAccountsSecurityDisabled), IconUi.ShieldLock),
            _ => throw new ArgumentOutOfRangeException(nameof(action), action, null)
        };

    // Flip the single field the action addresses. Used by both Disable and Enable,
    // as well as the included smarter mail extended actions
    private static void ApplyToAccount(MailAccountUi mailAccount, MailAccountAction action)
    {
        // Values outside these four cases change nothing, but DescribeAction has already thrown
        // for them before this runs.
        switch (action)
        {
            case MailAccountAction.Disable:
                mailAccount.Enabled = false;
                break;
            case MailAccountAction.Enable:
                mailAccount.Enabled = true;
                break;
            case MailAccountAction.EnableEmailSecurity:
                mailAccount.Security = true;
                break;
            case MailAccountAction.DisableEmailSecurity:
                mailAccount.Security = false;
                break;
        }
    }

    /// <summary>
    /// Sequence numbers are fixed literals and stay unique across this method and the two
    /// fragments, as the diffing renderer expects.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Authorize>(0);
        builder.AddComponentParameter(1, "Control", Control.SpaceMailAccounts_Index);
        builder.AddComponentParameter(2, "Access", AuthAccessType.View);
        // The fragment ignores the access argument supplied by Authorize and always renders the
        // same table.
        builder.AddAttribute(3, "ChildContent", (RenderFragment<RoleAccessTypeUi>)(_ => BuildAccountsTable));
        builder.CloseComponent();
    }

    private void BuildAccountsTable(RenderTreeBuilder builder)
    {
        builder.OpenComponent<ServiceItemsTable>(4);
        builder.AddComponentParameter(5, "PackageId", PackageId);
        builder.AddComponentParameter(6, "Title", this.Localize("MailAccounts"));
        builder.AddComponentParameter(7, "IconClass", IconsHelper.Class(Control.SpaceMailAccounts_Index.Icon));
        builder.AddComponentParameter(8, "DetachMessage", this.Localize("DetachMailAccountMessage"));
        builder.AddComponentParameter(9, "GroupName", ResourceGroupsUi.Mail);
        // Evaluated on each render, so the flag updates once LoggedUser arrives.
        builder.AddComponentParameter(10, "IsAdmin", LoggedUser?.Role == UserRoleUi.Administrator);
        builder.AddComponentParameter(11, "Quota", QuotaUi.MailAccounts);
        builder.AddComponentParameter(12, "QuotaProgressPlacement", QuotaProgressPlacement.Header);
        builder.AddComponentParameter(13, "ShowCreateButton", true);
        builder.AddComponentParameter(14, "AddButtonTitle", this.Localize("Add"));
        builder.AddComponentParameter(15, "AddEditControlForUrl", Control.SpaceMailAccounts_Edit);
        builder.AddComponentParameter(16, "EditQueryParamForUrl", QueryParam.ItemId);
        builder.AddComponentParameter(17, "ServiceProviderItemType", ServiceProviderItemType.MailAccount);
        builder.AddComponentParameter(18, "EmptyTitle", this.Localize("NoAccountsFound"));
        builder.AddComponentParameter(19, "EmptyHint", this.Localize("NoAccountsFoundHint"));
        builder.AddComponentParameter(20, "Selectable", true);
        // Wires the table's checked rows into _selectedIds.
        builder.AddComponentParameter(21, "OnSelectedItemsChanges", EventCallback.Factory.Create<int[]>(this, OnSelectedItemsChanged));
        // Passed as a fragment so the table can place the action dropdown inside its own layout.
        builder.AddAttribute(22, "EmailActions", (RenderFragment)BuildMailActions);
        // Keying on PackageId makes a package change build a new table instead of reusing the old
        // one's internal state.
        builder.SetKey(PackageId);
        builder.CloseComponent();
    }

    private void BuildMailActions(RenderTreeBuilder builder)
    {
        // Renders nothing until the provider check enables the actions.
        if (!_isMailActionsVisible) return;

        builder.OpenElement(23, "div");
        builder.AddAttribute(24, "class", "mail-accounts-actions");
        builder.OpenComponent<EnumDropdownSelector<MailAccountAction>>(26);
        builder.AddComponentParameter(27, "Class", "mail-accounts-action");
        // Bound to _selectedAction, which is reset to null after each action so the dropdown shows
        // its default label again.
        builder.AddComponentParameter(28, "Value", _selectedAction);
        builder.AddComponentParameter(29, "ValueChanged", EventCallback.Factory.Create<MailAccountAction?>(this, OnActionSelected));
        builder.AddComponentParameter(30, "ExcludeArray", _excludedActions);
        builder.AddComponentParameter(31, "DefaultLabel", this.Localize("DefaultAction"));
        builder.AddComponentParameter(32, "HideCheckmarks", true);
        builder.AddComponentParameter(33, "IsLoading", _isApplying);
        builder.AddComponentParameter(34, "LoadingText", this.Localize("ActionInProgress"));
        builder.CloseComponent();
        builder.CloseElement();
    }
}
