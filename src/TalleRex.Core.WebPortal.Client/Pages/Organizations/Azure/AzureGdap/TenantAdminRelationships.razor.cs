/*
 * Blazor page, built by hand with RenderTreeBuilder, that lists one organization's delegated admin
 * relationships and lets the user create them, inspect them and run status-dependent actions on
 * each row. The table pulls its rows through GetRelationships using the three filter fields. In
 * each row, the compliance pill and the create-assignments button run their own cancellable checks
 * through the controller proxy. The row buttons all go through RunRelationshipAction, which sets
 * one shared busy marker, shows a spinner, runs the call and then reloads the table. The create
 * dialog depends on policy names loaded once in OnInitializedAsync. The details dialog loads
 * access assignments behind a version counter that every new load and every close advances, so
 * late replies are dropped.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Organizations;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.Alert;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Settings.AzureGdap;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies.Azure;
using TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureGdap;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using System.Linq.Expressions;
using System.Xml;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Azure.AzureGdap
{
    [Authorize]
    [Route("/organizations/azure/gdap/delegated-admin-relationships")]
    [Layout(typeof(MainLayout))]
    public partial class TenantAdminRelationships : ComponentBase
    {
        /// <summary>
        /// Shared placeholder for missing text, dates and durations, returned by DisplayText,
        /// ShortDate, LongDate and DurationText so that table cells and details values never render
        /// blank.
        /// </summary>
        private const string EmptyValue = "—";
        /// <summary>
        /// Attributes in this class reference the token through this constant. The raw markup
        /// strings further down repeat the same token as literal text, so changing it here alone
        /// would leave those fragments unstyled.
        /// </summary>
        private const string CssScope = "b-14uoaen5lg";

        /// <summary>
        /// Used for confirmations, spinners and toasts through JsHelper and ErrorHelper; every row
        /// action and the create flow depend on it.
        /// </summary>
        [Inject] private IJSRuntime Js { get; set; }
        /// <summary>
        /// Serves the table load, the create, delete, terminate, approval and assignment calls, and
        /// the details load. The per-row checks reach the same instance through the cancellable
        /// view below.
        /// </summary>
        [Inject] private IDelegatedAdminRelationshipsController RelationshipsController { get; set; }
        /// <summary>
        /// Read once, during initialization, to fill the create dialog's policy list.
        /// </summary>
        [Inject] private IGdapPolicyController PolicyController { get; set; }

        /// <summary>
        /// Taken from the orgItemId query value; a missing value leaves the int default of 0. It is
        /// the tenant scope for the table load, create, delete, access-assignment and invitation
        /// calls. The approval, terminate and per-row check calls do not take it.
        /// </summary>
        [Parameter]
        [SupplyParameterFromQuery(Name = "orgItemId")]
        public int OrgItemId { get; set; }

        /// <summary>
        /// Taken from the userId query value and used only for the policy settings request in
        /// OnInitializedAsync.
        /// </summary>
        [Parameter]
        [SupplyParameterFromQuery(Name = "userId")]
        public int UserId { get; set; }

        /// <summary>
        /// Casts the injected controller each time it is read. The per-row check methods read it
        /// inside their try blocks and use its Cancellable call so that the async area's token
        /// reaches the request.
        /// </summary>
        private TalleRex.Core.WebPortal.Client.ApiProxies.ICancellableProxy<IDelegatedAdminRelationshipsController> RelationshipsControllerCancelable =>
            (TalleRex.Core.WebPortal.Client.ApiProxies.ICancellableProxy<IDelegatedAdminRelationshipsController>)RelationshipsController;

        /// <summary>
        /// Captured by the component reference in BuildPageContent, so it is null until the first
        /// render completes. Every filter, refresh, retry and action handler calls through it and
        /// therefore runs only after the table exists.
        /// </summary>
        private SimpleTable<DelegatedAdminRelationshipUi> _table;
        /// <summary>
        /// Captured the same way. It is opened by the actions bar button and closed only by
        /// CreateNewAdminRelationship after a successful create.
        /// </summary>
        private ModalDialog _createRelationshipDialog;
        private ModalDialog _relationshipDetailsDialog;

        /// <summary>
        /// Filter defaults used for the very first load: active relationships only and
        /// control-panel-created only are on, and the non-compliant filter below starts off.
        /// </summary>
        private bool _onlyActive = true;
        private bool _onlyCreatedInControlPanel = true;
        /// <summary>
        /// Starts as an empty array rather than null, so the dropdown and the Length check in the
        /// create dialog work both before initialization finishes and after a failed load.
        /// </summary>
        private DropdownSelectorItem<string>[] _policyNames = Array.Empty<DropdownSelectorItem<string>>();
        /// <summary>
        /// The row shown in the details dialog. Null means no dialog content. It is also half of
        /// the staleness check in LoadAccessAssignments, which compares its Id with the row a reply
        /// belongs to.
        /// </summary>
        private DelegatedAdminRelationshipUi _detailsModel;
        /// <summary>
        /// Together with _accessAssignmentsError this forms three states. Both null means loading,
        /// a non-null error means failed, and an array (possibly empty) means loaded. The details
        /// renderer checks them in that order of error, then null, then length.
        /// </summary>
        private AccessAssignmentUi[] _accessAssignments;
        private string _accessAssignmentsError;
        private bool _relationshipsLoadError;
        /// <summary>
        /// True while RetryRelationships runs. The retry button binds both its IsLoading and its
        /// Disabled parameters to it, so a second click cannot start an overlapping retry.
        /// </summary>
        private bool _relationshipsRetrying;
        private bool _policiesLoadError;
        /// <summary>
        /// Incremented by every LoadAccessAssignments call and by every dialog close. A reply is
        /// applied only if the value it captured is still current.
        /// </summary>
        private long _detailsRequestVersion;
        private bool _onlyPolicyNonCompliant;
        private string _selectedPolicyName;
        /// <summary>
        /// One id and action pair for the whole page, so it always describes the most recently
        /// started row action; whichever action finishes first clears it in its finally block.
        /// </summary>
        private string _runningActionRelationshipId;
        private TenantAdminRelationshipAction? _runningAction;

        /// <summary>
        /// Loads policy names for the create dialog, sorted case-insensitively by the current
        /// culture, and preselects the first one. On failure the dialog shows an error instead of
        /// the selector and nothing is selected, which keeps the Create button disabled.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            try
            {
                // A null response or a null Policies list throws inside this try and is then
                // handled like any other load failure.
                var result = await PolicyController.GetAzureGdapPoliciesSettings(UserId);

                // Each item uses the policy name as both key and label. The selected key is
                // therefore the exact name string later sent to CreateDelegatedAdminRelationship.
                _policyNames = result.Policies
                    .OrderBy(policy => policy.PolicyName, StringComparer.CurrentCultureIgnoreCase)
                    .Select(policy => new DropdownSelectorItem<string>(policy.PolicyName, policy.PolicyName))
                    .ToArray();

                // Null when there are no policies; the create handler and the OK button both treat
                // that as nothing selected.
                _selectedPolicyName = _policyNames.FirstOrDefault()?.Key;
            }
            catch (Exception)
            {
                // The create dialog renders an alert instead of the selector from this flag.
                // _policyNames stays empty and _selectedPolicyName stays null, so OK remains
                // disabled.
                _policiesLoadError = true;
            }

            await base.OnInitializedAsync();
        }

        /// <summary>
        /// Data source for the table. It never throws: a failure returns an empty array and sets
        /// the error flag, which makes the empty template show the error with a retry button
        /// instead of the "no records" state. A null result also becomes empty.
        /// </summary>
        private async Task<DelegatedAdminRelationshipUi[]> GetRelationships()
        {
            try
            {
                // The three filter fields are read at the moment the table asks for data. That is
                // why each filter handler stores its new value before it triggers a reload.
                var relationships = await RelationshipsController.GetDelegatedAdminRelationshipsForTenant(
                    OrgItemId,
                    _onlyCreatedInControlPanel,
                    _onlyPolicyNonCompliant,
                    _onlyActive);

                // Cleared on success so a successful reload after an error switches back to the
                // normal empty state.
                _relationshipsLoadError = false;
                return relationships ?? Array.Empty<DelegatedAdminRelationshipUi>();
            }
            catch (Exception)
            {
                // This flag is the only thing that separates a failed load from a real empty
                // result, because both return an empty array to the table.
                _relationshipsLoadError = true;
                return Array.Empty<DelegatedAdminRelationshipUi>();
            }
        }

        /// <summary>
        /// Handler for the actions bar Refresh button. It calls Reload without an argument, while
        /// the filters and the retry button pass true and the row actions pass false.
        /// </summary>
        private Task RefreshRelationships()
        {
            return _table.Reload();
        }

        /// <summary>
        /// The retrying flag drives the retry button's loading and disabled state and is cleared in
        /// finally even if the reload throws.
        /// </summary>
        private async Task RetryRelationships()
        {
            // The first StateHasChanged pushes the loading state to the retry button before the
            // reload's own awaits begin, so the click shows feedback immediately.
            _relationshipsRetrying = true;
            StateHasChanged();

            try
            {
                // Cleared before reloading so the error panel does not stay up during the retry; a
                // new failure sets it again.
                _relationshipsLoadError = false;
                // If this reload fails, GetRelationships sets the error flag again, so the error
                // panel returns once the retrying flag is cleared.
                await _table.Reload(true);
            }
            finally
            {
                _relationshipsRetrying = false;
                StateHasChanged();
            }
        }

        /// <summary>
        /// Stores the value before reloading, because GetRelationships reads the field when the
        /// table asks for data. The same order is used in the other two filter handlers.
        /// </summary>
        private async Task OnlyActiveChanged(bool value)
        {
            _onlyActive = value;
            await _table.Reload(true);
        }

        private async Task OnlyCreatedInControlPanelChanged(bool value)
        {
            _onlyCreatedInControlPanel = value;
            await _table.Reload(true);
        }

        /// <summary>
        /// This filter resets the table, while the other two filters call Reload(true).
        /// </summary>
        private async Task OnlyPolicyNonCompliantChanged(bool value)
        {
            // The field is stored first here as well, so the reset's data request sends the new
            // non-compliant flag.
            _onlyPolicyNonCompliant = value;
            await _table.Reset();
        }

        /// <summary>
        /// The previous policy choice is not cleared here, so reopening the dialog keeps the last
        /// selection, or the first policy after initialization.
        /// </summary>
        private Task OpenCreateDialog()
        {
            return _createRelationshipDialog.OpenDialog();
        }

        /// <summary>
        /// Does nothing without a selected policy or when the user declines the confirmation. The
        /// dialog closes only after a successful create and reload; on error it stays open and the
        /// error is toasted.
        /// </summary>
        private async Task CreateNewAdminRelationship()
        {
            if (string.IsNullOrWhiteSpace(_selectedPolicyName))
                return;

            // The confirmation resolves to false when the user cancels, and in that case no
            // spinner appears and no request is sent.
            var shouldContinue = await JsHelper.Confirm(
                Js,
                LocalizationHelper.Localize<TenantAdminRelationships>(this, "CreateNewRelationshipConfirm"),
                "fal fa-handshake");

            if (!shouldContinue)
                return;

            try
            {
                // The spinner is disposed when the try block ends, so it closes on both success
                // and failure.
                await using var spinner = await JsHelper.ShowSpinner(Js, LocalizationHelper.Localize<TenantAdminRelationships>(this, "AdminRelationshipCreating"));
                // The policy travels by name, the same string that keys the chosen dropdown item,
                // together with the organization scope.
                await RelationshipsController.CreateDelegatedAdminRelationship(OrgItemId, _selectedPolicyName);

                // The reload completes before the dialog closes, so the new row is already in the
                // table when the dialog disappears. A reload failure also lands in the catch and
                // keeps the dialog open.
                await _table.Reload();
                await _createRelationshipDialog.Close();
                await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize<TenantAdminRelationships>(this, "AdminRelationshipCreated"));
            }
            catch (Exception e)
            {
                // Any failure of the create call, the reload, the close or the success toast ends
                // here with a single error toast.
                await ErrorHelper.ToastError(Js, e);
            }
        }

        /// <summary>
        /// The model is set before opening so the dialog's content has something to render at once;
        /// assignments then load inside the open dialog.
        /// </summary>
        private async Task ShowDetails(DelegatedAdminRelationshipUi relationship)
        {
            // The row object is stored by reference. LoadAccessAssignments later compares its Id
            // with _detailsModel to detect whether a different row replaced it.
            _detailsModel = relationship;
            await _relationshipDetailsDialog.OpenDialog();
            // The load starts only after OpenDialog returns, so the dialog first appears with the
            // spinner state and then fills in.
            await LoadAccessAssignments(relationship);
        }

        private async Task LoadAccessAssignments(DelegatedAdminRelationshipUi relationship)
        {
            // Each load takes a new version number so only the latest request may write results.
            // Open, retry, retry again gives versions 1, 2, 3; replies from 1 and 2 are dropped.
            var requestVersion = ++_detailsRequestVersion;
            // Null assignments with a null error means "loading" to the details renderer, which
            // shows the spinner in that state.
            _accessAssignments = null;
            _accessAssignmentsError = null;
            StateHasChanged();

            try
            {
                // The relationship argument stays fixed for this call even if _detailsModel
                // changes during the await; that is what makes the following comparison
                // meaningful.
                var assignments = await RelationshipsController.GetAccessAssignments(relationship.Id);

                // The response may arrive after the dialog was closed, reopened for another row or
                // a newer load started; writing then would show stale groups, so both the version
                // and the current model must still match.
                if (requestVersion != _detailsRequestVersion || _detailsModel?.Id != relationship.Id)
                    return;

                // A null reply is stored as an empty array, so the renderer shows the no-groups
                // text instead of staying in the spinner state, which it would do for null.
                _accessAssignments = assignments ?? Array.Empty<AccessAssignmentUi>();
            }
            catch (Exception)
            {
                // The same staleness check as the success path: a failed old request must not put
                // an error over a newer result.
                if (requestVersion != _detailsRequestVersion || _detailsModel?.Id != relationship.Id)
                    return;

                // Only a localized message is stored and the exception is discarded. The renderer
                // shows this text with a retry button.
                _accessAssignmentsError = LocalizationHelper.Localize<TenantAdminRelationships>(this, "Details_LoadSecurityGroupsFailed");
            }
            finally
            {
                // Rendering is skipped for superseded requests; after the dialog closes the
                // version has already moved on, so a late reply causes no render.
                if (requestVersion == _detailsRequestVersion)
                    StateHasChanged();
            }
        }

        /// <summary>
        /// Handler for the retry button shown inside the details error panel. It reloads the row
        /// currently held in _detailsModel.
        /// </summary>
        private Task RetryAccessAssignments()
        {
            // Retrying with no open details is a no-op, so a retry click that lands after close
            // loads nothing.
            return _detailsModel == null ? Task.CompletedTask : LoadAccessAssignments(_detailsModel);
        }

        /// <summary>
        /// This method does not clear the details state itself. The dialog's OnClosed callback does
        /// that, so closing by any route runs the same cleanup.
        /// </summary>
        private Task CloseDetails()
        {
            return _relationshipDetailsDialog.Close();
        }

        /// <summary>
        /// Example: opening row A takes version 1 and closing moves the counter to 2. When A's
        /// reply arrives later, 1 differs from 2, so the result is dropped and, through the finally
        /// check, no render happens either.
        /// </summary>
        private Task DetailsDialogClosed()
        {
            // Bumping the version makes any load still in flight discard its result, so a closed
            // dialog is not filled again.
            _detailsRequestVersion++;
            _detailsModel = null;
            _accessAssignments = null;
            _accessAssignmentsError = null;
            return Task.CompletedTask;
        }

        private async Task DeleteAdminRelationship(DelegatedAdminRelationshipUi relationship)
        {
            // The prompt shows the name through DisplayText, so an unnamed relationship appears as
            // the dash rather than an empty gap.
            var shouldContinue = await JsHelper.Confirm(
                Js,
                LocalizationHelper.LocalizeFormat<TenantAdminRelationships>(this, "DeleteRelationshipConfirm", DisplayText(relationship.DisplayName)),
                "brilalin-trash");

            if (!shouldContinue)
                return;

            // Delete sends the whole row together with the organization id, whereas terminate and
            // approval send only the relationship id.
            await RunRelationshipAction(
                relationship,
                TenantAdminRelationshipAction.Delete,
                LocalizationHelper.Localize<TenantAdminRelationships>(this, "AdminRelationshipDeleting"),
                () => RelationshipsController.DeleteDelegatedAdminRelationship(OrgItemId, relationship),
                LocalizationHelper.LocalizeFormat<TenantAdminRelationships>(this, "AdminRelationshipDeleted", DisplayText(relationship.DisplayName)));
        }

        /// <summary>
        /// Unlike delete and terminate, this action asks for no confirmation before calling the
        /// server.
        /// </summary>
        private async Task CreateAccessAssignments(DelegatedAdminRelationshipUi relationship)
        {
            await RunRelationshipAction(
                relationship,
                TenantAdminRelationshipAction.AccessAssignments,
                LocalizationHelper.Localize<TenantAdminRelationships>(this, "AccessAssignmentsCreating"),
                async () =>
                {
                    // The whole row object is sent with the organization scope. The check that
                    // decided to show this button ran separately through CheckAccessAssignments.
                    await RelationshipsController.CreateAdminRelationshipAccessAssignments(OrgItemId, relationship);
                    // The fixed 10 second wait runs before the table reload, so the reload happens
                    // only after that pause rather than straight after the create call.
                    await Task.Delay(TimeSpan.FromSeconds(10));
                },
                LocalizationHelper.LocalizeFormat<TenantAdminRelationships>(this, "AccessAssignmentCreated", DisplayText(relationship.DisplayName)));
        }

        private async Task RequestApproval(DelegatedAdminRelationshipUi relationship)
        {
            // If the approval request throws, the invitation is never sent and the wrapper toasts
            // the error. If the invitation throws afterwards, the approval request remains created
            // but the table is not reloaded.
            await RunRelationshipAction(
                relationship,
                TenantAdminRelationshipAction.RequestApproval,
                LocalizationHelper.Localize<TenantAdminRelationships>(this, "ApprovalRequesting"),
                async () =>
                {
                    // The approval request is created first and the invitation sent after it, for
                    // the same relationship id.
                    await RelationshipsController.CreateAdminRelationshipApprovalRequest(relationship.Id);
                    await RelationshipsController.SendAdminRelationshipInvitation(OrgItemId, relationship.Id);
                },
                LocalizationHelper.LocalizeFormat<TenantAdminRelationships>(this, "ApprovalRequestFinished", DisplayText(relationship.DisplayName)));
        }

        private async Task TerminateAdminRelationship(DelegatedAdminRelationshipUi relationship)
        {
            // The icon class passed here belongs to a different icon set than the one used for the
            // delete prompt.
            var shouldContinue = await JsHelper.Confirm(
                Js,
                LocalizationHelper.LocalizeFormat<TenantAdminRelationships>(this, "TerminateAdminRelationshipConfirm", DisplayText(relationship.DisplayName)),
                "fal fa-handshake-slash");

            if (!shouldContinue)
                return;

            await RunRelationshipAction(
                relationship,
                TenantAdminRelationshipAction.Terminate,
                LocalizationHelper.Localize<TenantAdminRelationships>(this, "AdminRelationshipTerminating"),
                () => RelationshipsController.CreateAdminRelationshipTerminateRequest(relationship.Id),
                LocalizationHelper.LocalizeFormat<TenantAdminRelationships>(this, "AdminRelationshipTerminated", DisplayText(relationship.DisplayName)));
        }

        private async Task SendApprovalRemindEmail(DelegatedAdminRelationshipUi relationship)
        {
            // Reuses the invitation call that RequestApproval makes as its second step, but
            // without creating a new approval request first.
            await RunRelationshipAction(
                relationship,
                TenantAdminRelationshipAction.SendReminder,
                LocalizationHelper.Localize<TenantAdminRelationships>(this, "SendingApprovalReminder"),
                () => RelationshipsController.SendAdminRelationshipInvitation(OrgItemId, relationship.Id),
                LocalizationHelper.LocalizeFormat<TenantAdminRelationships>(this, "SendApprovalReminderFinished", DisplayText(relationship.DisplayName)),
                false);
        }

        /// <summary>
        /// Appends the relationship id, unencoded, to a fixed admin portal address. RowActionsCell
        /// uses it to fill the copy-to-clipboard button for pending approvals.
        /// </summary>
        private static string InvitationLink(DelegatedAdminRelationshipUi relationship)
        {
            return "https://admin.microsoft.com/AdminPortal/Home#/partners/invitation/granularAdminRelationships/" + relationship.Id;
        }

        /// <summary>
        /// Shared wrapper for row actions. It marks which row and action is busy so only that
        /// button shows loading, shows a spinner, runs the operation, optionally reloads the table,
        /// and toasts success or the error. The busy markers are always cleared in finally, even
        /// when the operation throws.
        /// </summary>
        private async Task RunRelationshipAction(
            DelegatedAdminRelationshipUi relationship,
            TenantAdminRelationshipAction action,
            string spinnerText,
            Func<Task> operation,
            string successText,
            bool reloadTable = true)
        {
            // Setting the id and the action kind together lets IsActionRunning mark exactly one
            // button as busy.
            _runningActionRelationshipId = relationship.Id;
            _runningAction = action;
            // Render now so the busy state is visible before the first await.
            StateHasChanged();

            try
            {
                // The spinner is disposed when the try block exits, so it is already gone when the
                // catch shows an error toast.
                await using var spinner = await JsHelper.ShowSpinner(Js, spinnerText);
                // The operation runs inside the try, so its exceptions and any later reload
                // failure reach the same error toast.
                await operation();

                // Actions that change relationship status reload the table; sending a reminder
                // passes false because the row does not change.
                if (reloadTable)
                    await _table.Reload(false);

                // The success toast comes only after the reload. If the reload throws, an error is
                // toasted instead, even though the operation itself already went through.
                await JsHelper.ToastSuccess(Js, successText);
            }
            catch (Exception e)
            {
                await ErrorHelper.ToastError(Js, e);
            }
            finally
            {
                // Clearing both markers and rendering removes the loading state from the button
                // whether the action succeeded or failed.
                _runningActionRelationshipId = null;
                _runningAction = null;
                StateHasChanged();
            }
        }

        /// <summary>
        /// A button shows loading only when both the row id and the action kind match the running
        /// one, so other buttons on the same row stay normal.
        /// </summary>
        private bool IsActionRunning(DelegatedAdminRelationshipUi relationship, TenantAdminRelationshipAction action)
        {
            // Example: while delete runs on row X, IsActionRunning(X, Delete) is true, but
            // IsActionRunning(X, Terminate) and IsActionRunning(Y, Delete) are false.
            return _runningActionRelationshipId == relationship.Id && _runningAction == action;
        }

        /// <summary>
        /// A result of true means the row's assignments already match, which keeps the
        /// create-assignments button hidden; false makes RowActionsCell show it.
        /// </summary>
        private async Task<bool> CheckAccessAssignments(DelegatedAdminRelationshipUi relationship, CancellationToken token)
        {
            try
            {
                // Cancellation through the token is passed on so the async area can drop a check
                // whose row is gone; any other failure counts as matching, which hides the
                // create-assignments button rather than offering it on an error.
                return await RelationshipsControllerCancelable.Cancellable(controller => controller.CheckAccessAssignments(relationship), token);
            }
            catch (OperationCanceledException) when (token.IsCancellationRequested)
            {
                // Rethrown only when this row's own token was cancelled, so the async area can
                // recognize that the check was abandoned.
                throw;
            }
            catch (Exception)
            {
                // An OperationCanceledException raised while this token was not cancelled, such as
                // a timeout inside the call, also lands here and counts as matching.
                return true;
            }
        }

        /// <summary>
        /// Stores the result on the row itself, so compliance is kept with the relationship; on
        /// failure it is reset to null and shown as unknown.
        /// </summary>
        private async Task<TenantAdminRelationshipComplianceState> CheckPolicyMatch(DelegatedAdminRelationshipUi relationship, CancellationToken token)
        {
            try
            {
                // Writing to the row before mapping means the compliance column, which sorts on
                // ComplianceStatus, holds the checked value once the cell has loaded.
                relationship.ComplianceStatus = await RelationshipsControllerCancelable.Cancellable(
                    controller => controller.CheckPolicyMatch(relationship),
                    token);

                return ComplianceState(relationship.ComplianceStatus);
            }
            catch (OperationCanceledException) when (token.IsCancellationRequested)
            {
                // On cancellation the assignment above never happened, so the row keeps whatever
                // ComplianceStatus it had before this check.
                throw;
            }
            catch (Exception)
            {
                // Clearing the stored status keeps a value from an earlier successful check from
                // outliving a failed one.
                relationship.ComplianceStatus = null;
                return TenantAdminRelationshipComplianceState.Unknown;
            }
        }

        /// <summary>
        /// Null means the check gave no answer and maps to Unknown; true and false map to Compliant
        /// and NonCompliant.
        /// </summary>
        private static TenantAdminRelationshipComplianceState ComplianceState(bool? compliant)
        {
            // This is the same bool-to-state mapping that PolicyComplianceCell turns into the
            // green, red or neutral pill.
            if (!compliant.HasValue)
                return TenantAdminRelationshipComplianceState.Unknown;

            return compliant.Value
                ? TenantAdminRelationshipComplianceState.Compliant
                : TenantAdminRelationshipComplianceState.NonCompliant;
        }

        /// <summary>
        /// The name is used for confirmations, toasts, the name link, the details heading and
        /// security group titles.
        /// </summary>
        private static string DisplayText(string value)
        {
            // Null, empty or whitespace-only text shows as the dash placeholder.
            return string.IsNullOrWhiteSpace(value) ? EmptyValue : value;
        }

        /// <summary>
        /// ToLocalTime shifts a value whose Kind is Unspecified as if it were UTC and leaves a
        /// Local value unchanged. The table's start and end columns use this short form.
        /// </summary>
        private static string ShortDate(DateTime? value)
        {
            // The "d" short date is in the local time zone and current culture; a missing date
            // shows as the dash.
            return value?.ToLocalTime().ToString("d") ?? EmptyValue;
        }

        /// <summary>
        /// Uses the same conversion as ShortDate. The details dialog uses it for the start, end,
        /// created and last modified values, where the time of day is also shown.
        /// </summary>
        private static string LongDate(DateTime? value)
        {
            // The "G" general date and long time is in the local time zone and current culture; a
            // missing date shows as the dash.
            return value?.ToLocalTime().ToString("G") ?? EmptyValue;
        }

        /// <summary>
        /// The duration is an ISO 8601 duration string parsed with XmlConvert. For example "P730D"
        /// gives 730 and the plural text; "P1D" gives 1 and the singular text. Text that does not
        /// parse is shown as it is.
        /// </summary>
        private string DurationText(string value)
        {
            // A blank duration returns the dash here. IdentityCell leaves out its subtitle
            // altogether before it would call this.
            if (string.IsNullOrWhiteSpace(value))
                return EmptyValue;

            try
            {
                // Convert.ToInt32 rounds fractional days to the nearest whole number, with halves
                // going to the even value, so 1.5 days shows as 2 and 2.5 days as 2.
                var days = Convert.ToInt32(XmlConvert.ToTimeSpan(value).TotalDays);
                // Example: "PT12H" is 0.5 days, which rounds to 0, and since 0 is not 1 the plural
                // text is used, giving zero days.
                return LocalizationHelper.LocalizeFormat<TenantAdminRelationships>(this, days == 1 ? "DurationDay" : "DurationDays", days);
            }
            catch (FormatException)
            {
                // Text that is not an ISO 8601 duration, such as a bare number without the P
                // prefix, is returned unchanged instead of breaking the render.
                return value;
            }
        }

        /// <summary>
        /// Returns the non-blank role names sorted case-insensitively, or an empty array when the
        /// access details or their role list are null.
        /// </summary>
        private static string[] GetRoleNames(AccessDetailsUi accessDetails)
        {
            // Duplicate names are kept. The order follows the current culture, so two users with
            // different locales may see the chips in a different order.
            return accessDetails?.UnifiedRoles?
                .Select(role => role.RoleName)
                .Where(name => !string.IsNullOrWhiteSpace(name))
                .Select(name => name)
                .OrderBy(name => name, StringComparer.CurrentCultureIgnoreCase)
                .ToArray() ?? Array.Empty<string>();
        }

        /// <summary>
        /// Green for active or approved, amber for in-progress states, red for expired or
        /// terminated; any other status falls to neutral.
        /// </summary>
        private static string StatusPillClass(DelegatedAdminRelationshipStatus status)
        {
            // Two statuses map to green, six to amber and two to red. The details heading and the
            // table's status cell both use this.
            return status switch
            {
                DelegatedAdminRelationshipStatus.Active or
                DelegatedAdminRelationshipStatus.Approved =>
                    "tar-pill tar-pill--success",

                DelegatedAdminRelationshipStatus.Activating or
                DelegatedAdminRelationshipStatus.ApprovalPending or
                DelegatedAdminRelationshipStatus.Created or
                DelegatedAdminRelationshipStatus.Expiring or
                DelegatedAdminRelationshipStatus.Terminating or
                DelegatedAdminRelationshipStatus.TerminationRequested =>
                    "tar-pill tar-pill--warning",

                DelegatedAdminRelationshipStatus.Expired or
                DelegatedAdminRelationshipStatus.Terminated =>
                    "tar-pill tar-pill--danger",

                _ => "tar-pill tar-pill--neutral"
            };
        }

        /// <summary>
        /// Uses the same grouping as the pill class so icon and colour always agree.
        /// </summary>
        private static string StatusPillIcon(DelegatedAdminRelationshipStatus status)
        {
            // The arms are listed in a different order than in StatusPillClass, but each status
            // lands in the matching group: check for green, cross for red, the time icon for
            // amber.
            return status switch
            {
                DelegatedAdminRelationshipStatus.Active or
                DelegatedAdminRelationshipStatus.Approved =>
                    "brilalin-check",

                DelegatedAdminRelationshipStatus.Expired or
                DelegatedAdminRelationshipStatus.Terminated =>
                    "brilalin-cross",

                DelegatedAdminRelationshipStatus.Activating or
                DelegatedAdminRelationshipStatus.ApprovalPending or
                DelegatedAdminRelationshipStatus.Created or
                DelegatedAdminRelationshipStatus.Expiring or
                DelegatedAdminRelationshipStatus.Terminating or
                DelegatedAdminRelationshipStatus.TerminationRequested =>
                    "brilalin-time",

                _ => "brilalin-info-circle"
            };
        }

        /// <summary>
        /// Sequence numbers are literals so the renderer's diff can match frames between renders.
        /// Each builder method keeps its own range, and editing them shifts how the diff lines up
        /// the content.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "tenant-admin-relationships-page");
            // The scope attribute must be added to every element this class builds so the scoped
            // stylesheet rules match it.
            builder.AddAttribute(2, CssScope);

            builder.OpenComponent<PageContainerExt>(3);
            builder.AddComponentParameter(4, "Control", Control.AzureGdap_DelegatedAdminRelationships);
            builder.AddComponentParameter(5, "CustomIconClass", "brilalin-access");
            builder.AddComponentParameter(6, "ContainerClass", "");
            builder.AddComponentParameter(7, "BodyClass", "tenant-admin-relationships-body");
            // The page body is handed to the container as a render fragment, so BuildPageContent
            // runs whenever the container renders its child content.
            builder.AddAttribute(8, "ChildContent", (RenderFragment)BuildPageContent);
            builder.CloseComponent();

            builder.CloseElement();
        }

        private void BuildPageContent(RenderTreeBuilder builder)
        {
            // The table calls GetRelationships itself whenever it loads, reloads or resets; this
            // page never passes rows to it directly.
            builder.OpenComponent<SimpleTable<DelegatedAdminRelationshipUi>>(9);
            builder.AddComponentParameter(10, "ShowInPanel", false);
            builder.AddComponentParameter(11, "Selectable", false);
            // The table sorts by display name ascending by default.
            builder.AddComponentParameter(12, "DefaultOrderByAsc", (Expression<Func<DelegatedAdminRelationshipUi, object>>)(x => x.DisplayName));
            // Passed as a delegate, so the table awaits it on every load, and the filter fields
            // are read at that time rather than at render time.
            builder.AddComponentParameter(13, "Data", new Func<Task<DelegatedAdminRelationshipUi[]>>(GetRelationships));
            builder.AddAttribute(14, "ActionsBar", (RenderFragment)BuildActionsBar);
            builder.AddAttribute(60, "EmptyTemplate", (RenderFragment)BuildEmptyTemplate);
            builder.AddAttribute(104, "Columns", (RenderFragment)BuildColumns);
            // The captured reference is what every reload, retry and reset goes through; it is
            // assigned after this render completes.
            builder.AddComponentReferenceCapture(249, value => _table = (SimpleTable<DelegatedAdminRelationshipUi>)value);
            builder.CloseComponent();

            // Each dialog sits inside its own scoped div so the scoped styles can target the
            // dialog's content from outside the component.
            builder.OpenElement(251, "div");
            builder.AddAttribute(252, "class", "tar-create-dialog");
            builder.AddAttribute(253, CssScope);
            builder.OpenComponent<ModalDialog>(254);
            builder.AddComponentParameter(255, "Title", LocalizationHelper.Localize<TenantAdminRelationships>(this, "AddRelationship"));
            builder.AddComponentParameter(256, "Width", "600px");
            builder.AddComponentParameter(257, "Centered", true);
            builder.AddComponentParameter(258, "Scrollable", false);
            builder.AddComponentParameter(259, "ShowMessageBox", true);
            // The dialog does not close on OK; the create handler closes it only after a
            // successful create.
            builder.AddComponentParameter(260, "CloseOnOk", false);
            builder.AddComponentParameter(261, "OkButtonCaption", LocalizationHelper.Localize<TenantAdminRelationships>(this, "Create"));
            builder.AddComponentParameter(262, "CancelButtonCaption", LocalizationHelper.Localize<TenantAdminRelationships>(this, "Cancel"));
            // Create stays disabled until a policy is chosen, which includes when policies failed
            // to load.
            builder.AddComponentParameter(263, "OkButtonDisabled", string.IsNullOrWhiteSpace(_selectedPolicyName));
            // The OK click runs the confirm-then-create flow; together with the disabled rule
            // above, a missing policy blocks the create twice.
            builder.AddComponentParameter(264, "OnOkButtonClick", EventCallback.Factory.Create(this, CreateNewAdminRelationship));
            builder.AddAttribute(265, "ChildContent", (RenderFragment)BuildCreateDialogContent);
            builder.AddComponentReferenceCapture(290, value => _createRelationshipDialog = (ModalDialog)value);
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(292, "div");
            builder.AddAttribute(293, "class", "tar-details-dialog");
            builder.AddAttribute(294, CssScope);
            // The details dialog has no OK or Cancel buttons; it is closed by its own Close button
            // in the content or through the dialog itself, and both routes reach OnClosed.
            builder.OpenComponent<ModalDialog>(295);
            builder.AddComponentParameter(296, "Title", LocalizationHelper.Localize<TenantAdminRelationships>(this, "DetailsTitle"));
            builder.AddComponentParameter(297, "Width", "720px");
            builder.AddComponentParameter(298, "Centered", true);
            builder.AddComponentParameter(299, "Scrollable", true);
            builder.AddComponentParameter(300, "ShowOkButton", false);
            builder.AddComponentParameter(301, "ShowCancelButton", false);
            // Clearing the details state when the dialog closes, whatever closed it, is what stops
            // pending loads from writing back.
            builder.AddComponentParameter(302, "OnClosed", EventCallback.Factory.Create(this, DetailsDialogClosed));
            builder.AddAttribute(303, "ChildContent", (RenderFragment)BuildDetailsDialogContent);
            builder.AddComponentReferenceCapture(486, value => _relationshipDetailsDialog = (ModalDialog)value);
            builder.CloseComponent();
            builder.CloseElement();
        }

        private void BuildActionsBar(RenderTreeBuilder builder)
        {
            builder.OpenElement(15, "div");
            builder.AddAttribute(16, "class", "tar-actions");
            builder.AddAttribute(17, CssScope);

            builder.OpenComponent<Button>(18);
            builder.AddComponentParameter(19, "Type", ButtonType.Button);
            builder.AddComponentParameter(20, "Class", "tar-create-button");
            builder.AddComponentParameter(21, "Style", ButtonStyle.Primary);
            builder.AddComponentParameter(22, "IconClass", "brilalin-plus");
            // This button only opens the dialog; nothing is sent to the server until OK is
            // confirmed.
            builder.AddComponentParameter(23, "OnClick", EventCallback.Factory.Create(this, OpenCreateDialog));
            builder.AddAttribute(24, "ChildContent", (RenderFragment)(content =>
                content.AddContent(25, LocalizationHelper.Localize<TenantAdminRelationships>(this, "CreateRelationship"))));
            builder.CloseComponent();

            builder.OpenElement(27, "div");
            builder.AddAttribute(28, "class", "tar-filters");
            builder.AddAttribute(29, CssScope);

            builder.OpenComponent<CheckBox>(30);
            builder.AddComponentParameter(31, "Class", "tar-filter");
            // Each checkbox receives the current field value and a handler that stores the new
            // value and then reloads, so the box and the filter stay in step.
            builder.AddComponentParameter(32, "Checked", _onlyActive);
            builder.AddComponentParameter(33, "CheckedChanged", EventCallback.Factory.Create<bool>(this, OnlyActiveChanged));
            builder.AddComponentParameter(34, "Label", LocalizationHelper.Localize<TenantAdminRelationships>(this, "Filter_OnlyActive"));
            builder.CloseComponent();

            builder.OpenComponent<CheckBox>(36);
            builder.AddComponentParameter(37, "Class", "tar-filter");
            builder.AddComponentParameter(38, "Checked", _onlyCreatedInControlPanel);
            builder.AddComponentParameter(39, "CheckedChanged", EventCallback.Factory.Create<bool>(this, OnlyCreatedInControlPanelChanged));
            builder.AddComponentParameter(40, "Label", LocalizationHelper.Localize<TenantAdminRelationships>(this, "Filter_OnlyCreatedInControlPanel"));
            builder.CloseComponent();

            builder.OpenComponent<CheckBox>(42);
            builder.AddComponentParameter(43, "Class", "tar-filter");
            builder.AddComponentParameter(44, "Checked", _onlyPolicyNonCompliant);
            // This checkbox's handler resets the table instead of reloading it, as noted on
            // OnlyPolicyNonCompliantChanged.
            builder.AddComponentParameter(45, "CheckedChanged", EventCallback.Factory.Create<bool>(this, OnlyPolicyNonCompliantChanged));
            builder.AddComponentParameter(46, "Label", LocalizationHelper.Localize<TenantAdminRelationships>(this, "Filter_OnlyPolicyNonCompliant"));
            builder.CloseComponent();

            builder.CloseElement();

            builder.OpenComponent<Button>(48);
            builder.AddComponentParameter(49, "Type", ButtonType.Button);
            builder.AddComponentParameter(50, "Class", "tar-refresh-button");
            builder.AddComponentParameter(51, "Style", ButtonStyle.Light);
            builder.AddComponentParameter(52, "IconClass", "brilalin-refresh");
            builder.AddComponentParameter(53, "Title", LocalizationHelper.Localize<TenantAdminRelationships>(this, "Refresh"));
            // The Refresh button reloads with the current filters and no argument. Its label sits
            // in a separately classed span, apart from the icon.
            builder.AddComponentParameter(54, "OnClick", EventCallback.Factory.Create(this, RefreshRelationships));
            builder.AddAttribute(55, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenElement(56, "span");
                content.AddAttribute(57, "class", "tar-refresh-label");
                content.AddAttribute(58, CssScope);
                content.AddContent(59, LocalizationHelper.Localize<TenantAdminRelationships>(this, "Refresh"));
                content.CloseElement();
            }));
            builder.CloseComponent();

            builder.CloseElement();
        }

        private void BuildEmptyTemplate(RenderTreeBuilder builder)
        {
            // The error branch is checked first because a failed load also hands the table an
            // empty array; without this flag the error would look like having no records.
            if (_relationshipsLoadError)
            {
                builder.OpenElement(61, "div");
                builder.AddAttribute(62, "class", "tar-load-error");
                builder.AddAttribute(63, "role", "alert");
                builder.AddAttribute(64, CssScope);
                // Raw markup skips the scope attribute helper, so the scope token is written into
                // the markup by hand and must match the CssScope value.
                builder.AddMarkupContent(65, "<span class=\"tar-load-error-icon\" aria-hidden=\"true\" b-14uoaen5lg><i class=\"brilalin-attention\" b-14uoaen5lg></i></span>");

                builder.OpenElement(66, "div");
                builder.AddAttribute(67, "class", "tar-load-error-copy");
                builder.AddAttribute(68, CssScope);
                builder.OpenElement(69, "span");
                builder.AddAttribute(70, "class", "tar-load-error-title");
                builder.AddAttribute(71, CssScope);
                builder.AddContent(72, LocalizationHelper.Localize<TenantAdminRelationships>(this, "LoadErrorTitle"));
                builder.CloseElement();
                builder.OpenElement(74, "span");
                builder.AddAttribute(75, "class", "tar-load-error-message");
                builder.AddAttribute(76, CssScope);
                builder.AddContent(77, LocalizationHelper.Localize<TenantAdminRelationships>(this, "LoadErrorMessage"));
                builder.CloseElement();
                builder.CloseElement();

                builder.OpenComponent<Button>(79);
                builder.AddComponentParameter(80, "Type", ButtonType.Button);
                builder.AddComponentParameter(81, "Style", ButtonStyle.Light);
                builder.AddComponentParameter(82, "IconClass", "brilalin-refresh");
                // The same flag feeds IsLoading and Disabled, so the button spins and stays
                // unclickable until RetryRelationships reaches its finally block.
                builder.AddComponentParameter(83, "IsLoading", _relationshipsRetrying);
                builder.AddComponentParameter(84, "Disabled", _relationshipsRetrying);
                builder.AddComponentParameter(85, "OnClick", EventCallback.Factory.Create(this, RetryRelationships));
                builder.AddAttribute(86, "ChildContent", (RenderFragment)(content =>
                    content.AddContent(87, LocalizationHelper.Localize<TenantAdminRelationships>(this, "Retry"))));
                builder.CloseComponent();

                builder.CloseElement();
                // Returning here keeps the no-records content out of the error state.
                return;
            }

            builder.OpenElement(88, "div");
            builder.AddAttribute(89, "class", "tar-empty-state");
            builder.AddAttribute(90, CssScope);
            // The empty alt attribute marks the image as decorative for screen readers.
            builder.AddMarkupContent(91, "<img src=\"img/ufo-empty-state.svg\" alt class=\"tar-empty-state-img\" b-14uoaen5lg>");

            builder.OpenElement(92, "div");
            builder.AddAttribute(93, "class", "tar-empty-state-text");
            builder.AddAttribute(94, CssScope);
            builder.OpenElement(95, "span");
            builder.AddAttribute(96, "class", "tar-empty-state-title");
            builder.AddAttribute(97, CssScope);
            builder.AddContent(98, LocalizationHelper.Localize<TenantAdminRelationships>(this, "NoRecordsYet"));
            builder.CloseElement();
            builder.OpenElement(100, "span");
            builder.AddAttribute(101, "class", "tar-empty-state-subtitle");
            builder.AddAttribute(102, CssScope);
            builder.AddContent(103, LocalizationHelper.Localize<TenantAdminRelationships>(this, "NoRecordsHint"));
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
        }

        /// <summary>
        /// The relationships table's columns, as the delegated admin relationships page draws them
        /// (name, status, start and end dates, policy compliance, row actions), without its customer
        /// column: every row here is the organization's own tenant.
        /// </summary>
        private void BuildColumns(RenderTreeBuilder builder)
        {
            // Each Field expression is what the table sorts on when the column is sortable, while
            // the Template draws the cell from the whole row.
            builder.OpenComponent<SimpleColumn<DelegatedAdminRelationshipUi>>(105);
            builder.AddComponentParameter(106, "Field", (Expression<Func<DelegatedAdminRelationshipUi, object>>)(x => x.DisplayName));
            builder.AddComponentParameter(107, "Sortable", true);
            builder.AddComponentParameter(108, "Title", LocalizationHelper.Localize<TenantAdminRelationships>(this, "Col_Name"));
            builder.AddComponentParameter(109, "Template", (RenderFragment<DelegatedAdminRelationshipUi>)IdentityCell);
            builder.CloseComponent();

            builder.OpenComponent<SimpleColumn<DelegatedAdminRelationshipUi>>(130);
            builder.AddComponentParameter(131, "Field", (Expression<Func<DelegatedAdminRelationshipUi, object>>)(x => x.Status));
            builder.AddComponentParameter(132, "Sortable", true);
            builder.AddComponentParameter(133, "Title", LocalizationHelper.Localize<TenantAdminRelationships>(this, "Col_Status"));
            builder.AddComponentParameter(134, "Template", (RenderFragment<DelegatedAdminRelationshipUi>)StatusCell);
            builder.CloseComponent();

            builder.OpenComponent<SimpleColumn<DelegatedAdminRelationshipUi>>(147);
            builder.AddComponentParameter(148, "Field", (Expression<Func<DelegatedAdminRelationshipUi, object>>)(x => x.ActivatedDateTime));
            builder.AddComponentParameter(149, "Sortable", true);
            builder.AddComponentParameter(150, "Title", LocalizationHelper.Localize<TenantAdminRelationships>(this, "Col_StartDate"));
            builder.AddComponentParameter(151, "Template", (RenderFragment<DelegatedAdminRelationshipUi>)StartDateCell);
            builder.CloseComponent();

            builder.OpenComponent<SimpleColumn<DelegatedAdminRelationshipUi>>(157);
            builder.AddComponentParameter(158, "Field", (Expression<Func<DelegatedAdminRelationshipUi, object>>)(x => x.EndDateTime));
            builder.AddComponentParameter(159, "Sortable", true);
            builder.AddComponentParameter(160, "Title", LocalizationHelper.Localize<TenantAdminRelationships>(this, "Col_EndDate"));
            builder.AddComponentParameter(161, "Template", (RenderFragment<DelegatedAdminRelationshipUi>)EndDateCell);
            builder.CloseComponent();

            builder.OpenComponent<SimpleColumn<DelegatedAdminRelationshipUi>>(167);
            // The compliance column sorts on ComplianceStatus, which is filled in by the cell's
            // own CheckPolicyMatch call as each row loads.
            builder.AddComponentParameter(168, "Field", (Expression<Func<DelegatedAdminRelationshipUi, object>>)(x => x.ComplianceStatus));
            builder.AddComponentParameter(169, "Sortable", true);
            builder.AddComponentParameter(170, "Title", LocalizationHelper.Localize<TenantAdminRelationships>(this, "Col_PolicyCompliance"));
            builder.AddComponentParameter(171, "Template", (RenderFragment<DelegatedAdminRelationshipUi>)PolicyComplianceCell);
            builder.CloseComponent();

            builder.OpenComponent<SimpleColumn<DelegatedAdminRelationshipUi>>(193);
            builder.AddComponentParameter(194, "Title", "");
            // The actions column has no Field and no Sortable setting, and it is fixed at 115 wide
            // for the row's icon buttons.
            builder.AddComponentParameter(195, "Width", (int?)115);
            builder.AddComponentParameter(196, "Template", (RenderFragment<DelegatedAdminRelationshipUi>)RowActionsCell);
            builder.CloseComponent();
        }

        private void BuildCreateDialogContent(RenderTreeBuilder builder)
        {
            builder.OpenElement(266, "div");
            builder.AddAttribute(267, "class", "tar-create-content");
            builder.AddAttribute(268, CssScope);

            builder.OpenElement(269, "p");
            builder.AddAttribute(270, "class", "tar-dialog-hint");
            builder.AddAttribute(271, CssScope);
            builder.AddContent(272, LocalizationHelper.Localize<TenantAdminRelationships>(this, "CreateRelationshipHint"));
            builder.CloseElement();

            // The alert replaces the selector entirely, so after a failed policy load there is
            // nothing to pick and the OK button stays disabled.
            if (_policiesLoadError)
            {
                builder.OpenComponent<Alert>(273);
                builder.AddComponentParameter(274, "Style", AlertStyle.Danger);
                builder.AddAttribute(275, "ChildContent", (RenderFragment)(content =>
                    content.AddContent(276, LocalizationHelper.Localize<TenantAdminRelationships>(this, "PoliciesLoadError"))));
                builder.CloseComponent();
            }
            else
            {
                builder.OpenComponent<EditorWithLabel>(277);
                builder.AddComponentParameter(278, "Label", LocalizationHelper.Localize<TenantAdminRelationships>(this, "SelectPolicy"));
                builder.AddAttribute(279, "ChildContent", (RenderFragment)(content =>
                {
                    content.OpenComponent<DropdownSelector<string>>(280);
                    content.AddComponentParameter(281, "Class", "tar-policy-selector styled-as-input");
                    // The array is passed as IReadOnlyList, an interface every array implements,
                    // so no copy is made.
                    content.AddComponentParameter(282, "Items", (IReadOnlyList<DropdownSelectorItem<string>>)_policyNames);
                    // The search box appears only when there are more than five policies.
                    content.AddComponentParameter(283, "ShowSearch", _policyNames.Length > 5);
                    content.AddComponentParameter(284, "HideCheckmarks", true);
                    content.AddComponentParameter(285, "AllowClear", false);
                    content.AddComponentParameter(286, "DefaultLabel", LocalizationHelper.Localize<TenantAdminRelationships>(this, "SelectPolicy"));
                    content.AddComponentParameter(287, "EmptyItemsText", LocalizationHelper.Localize<TenantAdminRelationships>(this, "NoPoliciesAvailable"));
                    content.AddComponentParameter(288, "SelectedValue", _selectedPolicyName);
                    // The callback stores the choice on this page, and the event re-renders this
                    // component, which re-evaluates the dialog's OkButtonDisabled parameter.
                    content.AddComponentParameter(289, "SelectedValueChanged", EventCallback.Factory.Create<string>(this, value => _selectedPolicyName = value));
                    content.CloseComponent();
                }));
                builder.CloseComponent();
            }

            builder.CloseElement();
        }

        private void BuildDetailsDialogContent(RenderTreeBuilder builder)
        {
            // Nothing is rendered while no relationship is selected, which is the case before
            // opening and after closing.
            if (_detailsModel == null)
                return;

            builder.OpenElement(304, "div");
            builder.AddAttribute(305, "class", "tar-details");
            builder.AddAttribute(306, CssScope);

            builder.OpenElement(307, "div");
            builder.AddAttribute(308, "class", "tar-details-intro");
            builder.AddAttribute(309, CssScope);
            builder.AddMarkupContent(310, "<span class=\"tar-details-icon\" aria-hidden=\"true\" b-14uoaen5lg><i class=\"brilalin-access\" b-14uoaen5lg></i></span>");
            builder.OpenElement(311, "div");
            builder.AddAttribute(312, "class", "tar-details-intro-copy");
            builder.AddAttribute(313, CssScope);
            builder.OpenElement(314, "h5");
            builder.AddAttribute(315, CssScope);
            builder.AddContent(316, DisplayText(_detailsModel.DisplayName));
            builder.CloseElement();
            builder.OpenElement(318, "span");
            // The pill reuses the same class and icon helpers as the table's status cell, so the
            // dialog and the row always agree.
            builder.AddAttribute(319, "class", StatusPillClass(_detailsModel.Status));
            builder.AddAttribute(320, CssScope);
            builder.OpenElement(321, "i");
            builder.AddAttribute(322, "class", StatusPillIcon(_detailsModel.Status));
            builder.AddAttribute(323, "aria-hidden", "true");
            builder.AddAttribute(324, CssScope);
            builder.CloseElement();
            // The status label comes from the enum's own localization rather than from this page's
            // resources.
            builder.AddContent(326, LocalizationHelper.Localize<DelegatedAdminRelationshipStatus>(_detailsModel.Status));
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(328, "div");
            builder.AddAttribute(329, "class", "tar-details-grid");
            builder.AddAttribute(330, CssScope);

            builder.OpenElement(331, "div");
            builder.AddAttribute(332, "class", "tar-details-cell");
            builder.AddAttribute(333, CssScope);
            builder.OpenElement(334, "span");
            builder.AddAttribute(335, "class", "tar-details-label");
            builder.AddAttribute(336, CssScope);
            builder.AddContent(337, LocalizationHelper.Localize<TenantAdminRelationships>(this, "Details_Duration"));
            builder.CloseElement();
            builder.OpenElement(339, "span");
            builder.AddAttribute(340, "class", "tar-details-value");
            builder.AddAttribute(341, CssScope);
            // The duration here goes through DurationText directly, so a blank value shows the
            // dash, whereas the table's subtitle is omitted instead.
            builder.AddContent(342, DurationText(_detailsModel.Duration));
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(344, "div");
            builder.AddAttribute(345, "class", "tar-details-cell");
            builder.AddAttribute(346, CssScope);
            builder.OpenElement(347, "span");
            builder.AddAttribute(348, "class", "tar-details-label");
            builder.AddAttribute(349, CssScope);
            builder.AddContent(350, LocalizationHelper.Localize<TenantAdminRelationships>(this, "Col_StartDate"));
            builder.CloseElement();
            builder.OpenElement(352, "span");
            builder.AddAttribute(353, "class", "tar-details-value");
            builder.AddAttribute(354, CssScope);
            builder.AddContent(355, LongDate(_detailsModel.ActivatedDateTime));
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(357, "div");
            builder.AddAttribute(358, "class", "tar-details-cell");
            builder.AddAttribute(359, CssScope);
            builder.OpenElement(360, "span");
            builder.AddAttribute(361, "class", "tar-details-label");
            builder.AddAttribute(362, CssScope);
            builder.AddContent(363, LocalizationHelper.Localize<TenantAdminRelationships>(this, "Col_EndDate"));
            builder.CloseElement();
            builder.OpenElement(365, "span");
            builder.AddAttribute(366, "class", "tar-details-value");
            builder.AddAttribute(367, CssScope);
            builder.AddContent(368, LongDate(_detailsModel.EndDateTime));
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(370, "div");
            builder.AddAttribute(371, "class", "tar-details-cell");
            builder.AddAttribute(372, CssScope);
            builder.OpenElement(373, "span");
            builder.AddAttribute(374, "class", "tar-details-label");
            builder.AddAttribute(375, CssScope);
            builder.AddContent(376, LocalizationHelper.Localize<TenantAdminRelationships>(this, "Details_Created"));
            builder.CloseElement();
            builder.OpenElement(378, "span");
            builder.AddAttribute(379, "class", "tar-details-value");
            builder.AddAttribute(380, CssScope);
            builder.AddContent(381, LongDate(_detailsModel.CreatedDateTime));
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(383, "div");
            builder.AddAttribute(384, "class", "tar-details-cell");
            builder.AddAttribute(385, CssScope);
            builder.OpenElement(386, "span");
            builder.AddAttribute(387, "class", "tar-details-label");
            builder.AddAttribute(388, CssScope);
            builder.AddContent(389, LocalizationHelper.Localize<TenantAdminRelationships>(this, "Details_LastModified"));
            builder.CloseElement();
            builder.OpenElement(391, "span");
            builder.AddAttribute(392, "class", "tar-details-value");
            builder.AddAttribute(393, CssScope);
            builder.AddContent(394, LongDate(_detailsModel.LastModifiedDateTime));
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();

            builder.OpenElement(396, "section");
            builder.AddAttribute(397, "class", "tar-details-section");
            builder.AddAttribute(398, CssScope);
            builder.OpenElement(399, "h6");
            builder.AddAttribute(400, "class", "tar-details-section-title");
            builder.AddAttribute(401, CssScope);
            builder.AddContent(402, LocalizationHelper.Localize<TenantAdminRelationships>(this, "Details_Roles"));
            builder.CloseElement();

            // These are the roles on the relationship itself; each security group below lists its
            // own roles through the same helper.
            var roleNames = GetRoleNames(_detailsModel.AccessDetails);
            if (roleNames.Length == 0)
            {
                builder.OpenElement(403, "span");
                builder.AddAttribute(404, "class", "tar-details-muted");
                builder.AddAttribute(405, CssScope);
                builder.AddContent(406, LocalizationHelper.Localize<TenantAdminRelationships>(this, "Details_NoRoles"));
                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(407, "div");
                builder.AddAttribute(408, "class", "tar-chips");
                builder.AddAttribute(409, CssScope);
                // The same sequence numbers repeat for each chip, and without keys the diff
                // matches the chips by their order.
                foreach (var roleName in roleNames)
                {
                    builder.OpenElement(410, "span");
                    builder.AddAttribute(411, "class", "tar-chip");
                    builder.AddAttribute(412, CssScope);
                    builder.AddContent(413, roleName);
                    builder.CloseElement();
                }
                builder.CloseElement();
            }

            builder.CloseElement();

            builder.OpenElement(415, "section");
            builder.AddAttribute(416, "class", "tar-details-section");
            builder.AddAttribute(417, CssScope);
            builder.OpenElement(418, "h6");
            builder.AddAttribute(419, "class", "tar-details-section-title");
            builder.AddAttribute(420, CssScope);
            builder.AddContent(421, LocalizationHelper.Localize<TenantAdminRelationships>(this, "SecurityGroups"));
            builder.CloseElement();

            // The error is checked first; null assignments with no error means a load is still
            // running, and an empty array means the load finished with no groups.
            if (_accessAssignmentsError != null)
            {
                builder.OpenElement(422, "div");
                builder.AddAttribute(423, "class", "tar-details-error");
                builder.AddAttribute(424, "role", "alert");
                builder.AddAttribute(425, CssScope);
                builder.OpenElement(426, "span");
                builder.AddAttribute(427, CssScope);
                builder.AddContent(428, _accessAssignmentsError);
                builder.CloseElement();

                builder.OpenComponent<Button>(430);
                builder.AddComponentParameter(431, "Type", ButtonType.Button);
                builder.AddComponentParameter(432, "Style", ButtonStyle.Light);
                builder.AddComponentParameter(433, "IconClass", "brilalin-refresh");
                // Retry reloads the row in _detailsModel and takes a new version number, so a late
                // reply from the failed attempt cannot overwrite it.
                builder.AddComponentParameter(434, "OnClick", EventCallback.Factory.Create(this, RetryAccessAssignments));
                builder.AddAttribute(435, "ChildContent", (RenderFragment)(content =>
                    content.AddContent(436, LocalizationHelper.Localize<TenantAdminRelationships>(this, "Retry"))));
                builder.CloseComponent();

                builder.CloseElement();
            }
            else if (_accessAssignments == null)
            {
                builder.OpenElement(437, "div");
                builder.AddAttribute(438, "class", "tar-details-loading");
                builder.AddAttribute(439, "role", "status");
                builder.AddAttribute(440, "aria-live", "polite");
                builder.AddAttribute(441, CssScope);
                builder.OpenComponent<Spinner>(442);
                builder.AddComponentParameter(443, "DisplayLabel", true);
                builder.CloseComponent();
                builder.CloseElement();
            }
            else if (_accessAssignments.Length == 0)
            {
                builder.OpenElement(444, "span");
                builder.AddAttribute(445, "class", "tar-details-muted");
                builder.AddAttribute(446, CssScope);
                builder.AddContent(447, LocalizationHelper.Localize<TenantAdminRelationships>(this, "Details_NoSecurityGroups"));
                builder.CloseElement();
            }
            else
            {
                // Each assignment becomes a collapsed panel; the header shows the group name and
                // the body shows that group's roles.
                foreach (var assignment in _accessAssignments)
                {
                    builder.OpenComponent<CollapsedPanel>(448);
                    builder.AddComponentParameter(449, "ThinLayout", true);
                    builder.AddComponentParameter(450, "Bordered", false);
                    builder.AddComponentParameter(451, "Collapsed", true);
                    builder.AddComponentParameter(452, "Class", "tar-assignment");
                    builder.AddComponentParameter(453, "BodyClass", "tar-assignment-body");
                    builder.AddComponentParameter(454, "ExpandedIconClass", "brilalin-collapse-1");
                    builder.AddComponentParameter(455, "CollapsedIconClass", "brilalin-expand");
                    builder.AddAttribute(456, "Header", (RenderFragment)(header =>
                    {
                        header.OpenElement(457, "span");
                        header.AddAttribute(458, "class", "tar-assignment-title");
                        header.AddAttribute(459, CssScope);
                        header.AddMarkupContent(460, "<i class=\"brilalin-security\" aria-hidden=\"true\" b-14uoaen5lg></i>");
                        header.OpenElement(461, "span");
                        header.AddAttribute(462, CssScope);
                        // The group name goes through DisplayText, so an unnamed group shows the
                        // dash.
                        header.AddContent(463, DisplayText(assignment.AccessContainer.AccessContainerName));
                        header.CloseElement();
                        header.CloseElement();
                    }));
                    builder.AddAttribute(464, "Body", (RenderFragment)(body =>
                    {
                        // The roles are computed when the panel body renders, from the
                        // assignment's own access details.
                        var assignmentRoleNames = GetRoleNames(assignment.AccessDetails);
                        if (assignmentRoleNames.Length == 0)
                        {
                            body.OpenElement(465, "span");
                            body.AddAttribute(466, "class", "tar-details-muted");
                            body.AddAttribute(467, CssScope);
                            body.AddContent(468, LocalizationHelper.Localize<TenantAdminRelationships>(this, "Details_NoRoles"));
                            body.CloseElement();
                            // Returning early keeps the empty chips container out of the markup
                            // for groups that have no roles.
                            return;
                        }

                        body.OpenElement(469, "div");
                        body.AddAttribute(470, "class", "tar-chips");
                        body.AddAttribute(471, CssScope);
                        foreach (var roleName in assignmentRoleNames)
                        {
                            body.OpenElement(472, "span");
                            body.AddAttribute(473, "class", "tar-chip");
                            body.AddAttribute(474, CssScope);
                            body.AddContent(475, roleName);
                            body.CloseElement();
                        }
                        body.CloseElement();
                    }));
                    builder.CloseComponent();
                }
            }

            builder.CloseElement();

            builder.OpenElement(477, "div");
            builder.AddAttribute(478, "class", "tar-details-actions");
            builder.AddAttribute(479, CssScope);
            builder.OpenComponent<Button>(480);
            builder.AddComponentParameter(481, "Type", ButtonType.Button);
            builder.AddComponentParameter(482, "Style", ButtonStyle.Light);
            // The Close button goes through CloseDetails, and from there the dialog's OnClosed
            // callback performs the cleanup.
            builder.AddComponentParameter(483, "OnClick", EventCallback.Factory.Create(this, CloseDetails));
            builder.AddAttribute(484, "ChildContent", (RenderFragment)(content =>
                content.AddContent(485, LocalizationHelper.Localize<TenantAdminRelationships>(this, "Close"))));
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();
        }

        /// <summary>
        /// This cell is not static because it needs the instance for localization and for the
        /// ShowDetails callback, unlike the status and date cells.
        /// </summary>
        private RenderFragment IdentityCell(DelegatedAdminRelationshipUi relationship) => builder =>
        {
            builder.OpenElement(112, "div");
            builder.AddAttribute(113, "class", "tar-identity");
            // Stops the click reaching the row so only the name link acts.
            builder.AddEventStopPropagationAttribute(114, "onclick", true);
            builder.AddAttribute(115, CssScope);
            builder.AddMarkupContent(116, "<span class=\"tar-identity-icon\" aria-hidden=\"true\" b-14uoaen5lg><i class=\"brilalin-access\" b-14uoaen5lg></i></span>");

            builder.OpenElement(117, "div");
            builder.AddAttribute(118, "class", "tar-identity-copy");
            builder.AddAttribute(119, CssScope);

            builder.OpenComponent<LinkButton>(120);
            builder.AddComponentParameter(121, "Class", "tar-name");
            // The tooltip is the raw DisplayName, while the visible text goes through DisplayText,
            // so the tooltip can be empty where the text shows the dash.
            builder.AddComponentParameter(122, "Title", relationship.DisplayName);
            // The lambda captures this row, so the click opens the details for the row that was
            // rendered even after the table reloads.
            builder.AddComponentParameter(123, "OnClick", EventCallback.Factory.Create(this, () => ShowDetails(relationship)));
            builder.AddAttribute(124, "ChildContent", (RenderFragment)(content =>
                content.AddContent(125, DisplayText(relationship.DisplayName))));
            builder.CloseComponent();

            // The subtitle is left out entirely when there is no duration rather than showing the
            // dash.
            if (!string.IsNullOrWhiteSpace(relationship.Duration))
            {
                builder.OpenElement(126, "span");
                builder.AddAttribute(127, "class", "tar-identity-subtitle");
                builder.AddAttribute(128, CssScope);
                // The DurationValue format wraps the day text that DurationText produced, so its
                // rounding rules apply here too.
                builder.AddContent(129, LocalizationHelper.LocalizeFormat<TenantAdminRelationships>(this, "DurationValue", DurationText(relationship.Duration)));
                builder.CloseElement();
            }

            builder.CloseElement();
            builder.CloseElement();
        };

        /// <summary>
        /// This cell is static because it uses only the status helpers and the enum localization,
        /// neither of which needs the page instance.
        /// </summary>
        private static RenderFragment StatusCell(DelegatedAdminRelationshipUi relationship) => builder =>
        {
            builder.OpenElement(138, "span");
            builder.AddAttribute(139, "class", StatusPillClass(relationship.Status));
            builder.AddAttribute(140, CssScope);
            builder.OpenElement(141, "i");
            builder.AddAttribute(142, "class", StatusPillIcon(relationship.Status));
            builder.AddAttribute(143, "aria-hidden", "true");
            builder.AddAttribute(144, CssScope);
            builder.CloseElement();
            builder.AddContent(146, LocalizationHelper.Localize<DelegatedAdminRelationshipStatus>(relationship.Status));
            builder.CloseElement();
        };

        private static RenderFragment StartDateCell(DelegatedAdminRelationshipUi relationship) => builder =>
        {
            builder.OpenElement(153, "span");
            builder.AddAttribute(154, "class", "tar-date");
            builder.AddAttribute(155, CssScope);
            // The start column shows ActivatedDateTime in short local form, and the same field is
            // what the column sorts on.
            builder.AddContent(156, ShortDate(relationship.ActivatedDateTime));
            builder.CloseElement();
        };

        private static RenderFragment EndDateCell(DelegatedAdminRelationshipUi relationship) => builder =>
        {
            builder.OpenElement(163, "span");
            builder.AddAttribute(164, "class", "tar-date");
            builder.AddAttribute(165, CssScope);
            // The end column shows EndDateTime the same way; a missing end date shows the dash.
            builder.AddContent(166, ShortDate(relationship.EndDateTime));
            builder.CloseElement();
        };

        private RenderFragment PolicyComplianceCell(DelegatedAdminRelationshipUi relationship) => builder =>
        {
            builder.OpenComponent<SimpleAsyncArea<TenantAdminRelationshipComplianceState>>(175);
            // Each compliance cell runs its own check with a cancellation token from the async
            // area; the check also writes the result to the row.
            builder.AddComponentParameter(176, "Data", new Func<CancellationToken, Task<TenantAdminRelationshipComplianceState>>(token => CheckPolicyMatch(relationship, token)));
            builder.AddAttribute(177, "ChildContent", (RenderFragment<TenantAdminRelationshipComplianceState>)(complianceState => content =>
            {
                // Unknown, and any other value, falls to the neutral default pill. That covers
                // failed checks and answers with no result.
                switch (complianceState)
                {
                    case TenantAdminRelationshipComplianceState.Compliant:
                        content.OpenElement(178, "span");
                        content.AddAttribute(179, "class", "tar-pill tar-pill--success");
                        content.AddAttribute(180, CssScope);
                        content.AddMarkupContent(181, "<i class=\"brilalin-check\" aria-hidden=\"true\" b-14uoaen5lg></i>");
                        content.AddContent(182, LocalizationHelper.Localize<TenantAdminRelationships>(this, "PolicyCompliant"));
                        content.CloseElement();
                        break;

                    case TenantAdminRelationshipComplianceState.NonCompliant:
                        content.OpenElement(183, "span");
                        content.AddAttribute(184, "class", "tar-pill tar-pill--danger");
                        content.AddAttribute(185, CssScope);
                        content.AddMarkupContent(186, "<i class=\"brilalin-cross\" aria-hidden=\"true\" b-14uoaen5lg></i>");
                        content.AddContent(187, LocalizationHelper.Localize<TenantAdminRelationships>(this, "PolicyNonCompliant"));
                        content.CloseElement();
                        break;

                    default:
                        content.OpenElement(188, "span");
                        content.AddAttribute(189, "class", "tar-pill tar-pill--neutral");
                        content.AddAttribute(190, CssScope);
                        content.AddMarkupContent(191, "<i class=\"brilalin-info-circle\" aria-hidden=\"true\" b-14uoaen5lg></i>");
                        content.AddContent(192, LocalizationHelper.Localize<TenantAdminRelationships>(this, "PolicyUnknown"));
                        content.CloseElement();
                        break;
                }
            }));
            builder.CloseComponent();
        };

        /// <summary>
        /// Which buttons appear depends on the status. Created rows get request approval and
        /// delete. Active rows get the assignment check and terminate. Pending approvals get the
        /// reminder and the copy link. Every other status shows only the details button.
        /// </summary>
        private RenderFragment RowActionsCell(DelegatedAdminRelationshipUi relationship) => builder =>
        {
            builder.OpenElement(200, "div");
            builder.AddAttribute(201, "class", "tar-row-actions");
            // Stops row-action clicks reaching the table row.
            builder.AddEventStopPropagationAttribute(202, "onclick", true);
            builder.AddAttribute(203, CssScope);

            builder.OpenComponent<LinkButton>(204);
            builder.AddComponentParameter(205, "Class", "tar-row-action");
            builder.AddComponentParameter(206, "IconClass", "brilalin-eye");
            builder.AddComponentParameter(207, "Title", LocalizationHelper.Localize<TenantAdminRelationships>(this, "Details"));
            builder.AddComponentParameter(208, "OnClick", EventCallback.Factory.Create(this, () => ShowDetails(relationship)));
            builder.CloseComponent();

            // The access-assignment check runs only for active relationships; the button appears
            // when the check reports no match.
            if (relationship.Status == DelegatedAdminRelationshipStatus.Active)
            {
                builder.OpenComponent<SimpleAsyncArea<bool>>(209);
                builder.AddComponentParameter(210, "Data", new Func<CancellationToken, Task<bool>>(token => CheckAccessAssignments(relationship, token)));
                builder.AddAttribute(211, "ChildContent", (RenderFragment<bool>)(assignmentsMatch => content =>
                {
                    // True, including the true returned after a failed check, renders nothing, so
                    // the button appears only when the check returns false.
                    if (assignmentsMatch)
                        return;

                    content.OpenComponent<LinkButton>(212);
                    content.AddComponentParameter(213, "Class", "tar-row-action tar-row-action--danger");
                    content.AddComponentParameter(214, "IconClass", "brilalin-roles");
                    content.AddComponentParameter(215, "Title", LocalizationHelper.Localize<TenantAdminRelationships>(this, "CreateAccessAssignments"));
                    // The busy state is read from the shared marker, so only this row's assignment
                    // button spins while that action runs.
                    content.AddComponentParameter(216, "IsLoading", IsActionRunning(relationship, TenantAdminRelationshipAction.AccessAssignments));
                    content.AddComponentParameter(217, "OnClick", EventCallback.Factory.Create(this, () => CreateAccessAssignments(relationship)));
                    content.CloseComponent();
                }));
                builder.CloseComponent();
            }

            if (relationship.Status == DelegatedAdminRelationshipStatus.Created)
            {
                builder.OpenComponent<LinkButton>(218);
                builder.AddComponentParameter(219, "Class", "tar-row-action");
                builder.AddComponentParameter(220, "IconClass", "brilalin-access-new");
                builder.AddComponentParameter(221, "Title", LocalizationHelper.Localize<TenantAdminRelationships>(this, "RequestApproval"));
                // Request approval is shown only for Created rows, the same status that shows the
                // delete button further down.
                builder.AddComponentParameter(222, "IsLoading", IsActionRunning(relationship, TenantAdminRelationshipAction.RequestApproval));
                builder.AddComponentParameter(223, "OnClick", EventCallback.Factory.Create(this, () => RequestApproval(relationship)));
                builder.CloseComponent();
            }

            if (relationship.Status == DelegatedAdminRelationshipStatus.Active)
            {
                builder.OpenComponent<LinkButton>(224);
                builder.AddComponentParameter(225, "Class", "tar-row-action tar-row-action--danger");
                builder.AddComponentParameter(226, "IconClass", "brilalin-circle-cross");
                builder.AddComponentParameter(227, "Title", LocalizationHelper.Localize<TenantAdminRelationships>(this, "TerminateRelationship"));
                builder.AddComponentParameter(228, "IsLoading", IsActionRunning(relationship, TenantAdminRelationshipAction.Terminate));
                // Terminate needs full access, as does delete below.
                builder.AddComponentParameter(229, "Access", (AuthAccessType?)AuthAccessType.Full);
                builder.AddComponentParameter(230, "OnClick", EventCallback.Factory.Create(this, () => TerminateAdminRelationship(relationship)));
                builder.CloseComponent();
            }

            // Pending approvals can be reminded by email and their invitation link copied to the
            // clipboard.
            if (relationship.Status == DelegatedAdminRelationshipStatus.ApprovalPending)
            {
                builder.OpenComponent<LinkButton>(231);
                builder.AddComponentParameter(232, "Class", "tar-row-action");
                builder.AddComponentParameter(233, "IconClass", "brilalin-mailbox-arrow");
                builder.AddComponentParameter(234, "Title", LocalizationHelper.Localize<TenantAdminRelationships>(this, "SendApprovalRemindEmail"));
                // The reminder runs with table reload turned off, so the row stays as it is and
                // only this button's loading state changes.
                builder.AddComponentParameter(235, "IsLoading", IsActionRunning(relationship, TenantAdminRelationshipAction.SendReminder));
                builder.AddComponentParameter(236, "OnClick", EventCallback.Factory.Create(this, () => SendApprovalRemindEmail(relationship)));
                builder.CloseComponent();

                builder.OpenComponent<CopyToClipboard>(238);
                builder.AddComponentParameter(239, "Class", "tar-row-action");
                // The link is the relationship's invitation page in the admin portal, built from
                // its id.
                builder.AddComponentParameter(240, "TextToCopy", InvitationLink(relationship));
                builder.AddComponentParameter(241, "Title", LocalizationHelper.Localize<TenantAdminRelationships>(this, "CopyLinkToClipboard"));
                builder.CloseComponent();
            }

            if (relationship.Status == DelegatedAdminRelationshipStatus.Created)
            {
                builder.OpenComponent<LinkButton>(242);
                builder.AddComponentParameter(243, "Class", "tar-row-action tar-row-action--danger");
                builder.AddComponentParameter(244, "IconClass", "brilalin-trash");
                builder.AddComponentParameter(245, "Title", LocalizationHelper.Localize<TenantAdminRelationships>(this, "DeleteRelationship"));
                builder.AddComponentParameter(246, "IsLoading", IsActionRunning(relationship, TenantAdminRelationshipAction.Delete));
                // Delete carries the same Full access requirement as terminate, and it is the
                // other destructive button on the row.
                builder.AddComponentParameter(247, "Access", (AuthAccessType?)AuthAccessType.Full);
                builder.AddComponentParameter(248, "OnClick", EventCallback.Factory.Create(this, () => DeleteAdminRelationship(relationship)));
                builder.CloseComponent();
            }

            builder.CloseElement();
        };
    }
}
