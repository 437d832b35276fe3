/*
 * Blazor page that lists the remote desktop sessions of one chosen organization and offers actions
 * on them. On initialization it loads the organizations that have RDS collections into a dropdown
 * and preselects the first one. The session table pulls its rows through GetCurrentSessions, which
 * reads _selectedOrg when called, so changing the organization and reloading the table shows the
 * new organization's sessions. Row actions either open one of the modal dialogs held as component
 * references or call the controller to log a user off and then reload. Busy flags stop a refresh
 * or a history open from starting again while one is still running.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Rds.Collections.Components;
using TalleRex.Core.WebPortal.Client.Pages.Settings.RDSUsers.Components;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormControls;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Organizations.Rds;
using TalleRex.Core.WebPortal.Dto.Organizations.Rds;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using System.Diagnostics.CodeAnalysis;
namespace TalleRex.Core.WebPortal.Client.Pages.Settings.RDSUsers
{
    [Authorize]
    [Layout(typeof(MainLayout))]
    [Route("/settings/rds-users/index")]
    public partial class Index
    {
        /// <summary>
        /// The table and modal references are assigned by rendering and are null before the first
        /// render, so every method that uses them checks for null first.
        /// </summary>
        private SimpleTable<RdsUserSessionUi>? _table;
        private SendRDSMessageModalDialog? _messageSendModal;
        private MessagesHistoryModalDialog? _messagesHistoryModal;
        private ShadowSessionModalDialog? _shadowSessionModal;
        /// <summary>
        /// Stays null when no organization is loaded or the load fails, and is passed to
        /// GetRdsUserSessions as it is.
        /// </summary>
        private int? _selectedOrg;
        private bool _initialized;
        private bool _isRefreshing;
        private bool _isOpeningMessagesHistory;

        [Inject]
        protected IRdsController Controller { get; set; } = null!;

        [Inject]
        protected IRdsCollectionController CollectionController { get; set; } = null!;

        [Inject]
        protected IJSRuntime JS { get; set; } = null!;

        [Inject]
        private IconsService I { get; set; } = null!;

        private IReadOnlyList<DropdownSelectorItem<int?>> _orgs { get; set; } = Array.Empty<DropdownSelectorItem<int?>>();

        protected override async Task OnInitializedAsync()
        {
            try
            {
                var orgs = await Controller.GetExchangeOrganizationsWithRdsCollection();

                // Keys are nullable ints so the dropdown items match the type of _selectedOrg.
                this._orgs = orgs
                    .Select(x => new DropdownSelectorItem<int?>(key: (int?)x.ItemId,
                                                                label: x.OrganizationName,
                                                                disabled: false))
                    .ToArray();

                // An empty list leaves the selection null.
                _selectedOrg = orgs.FirstOrDefault()?.ItemId;
            }
            catch (Exception ex)
            {
                // On failure the error is shown as a toast, _orgs stays empty, and _initialized is
                // still set below.
                await ErrorHelper.ToastError(this.JS, ex);
            }

            _initialized = true;
        }

        private async Task OpenMessageModal(RdsUserSessionUi? session, bool isSentToAll)
        {
            if (_messageSendModal != null)
            {
                // A broadcast uses CollectionId -1 and OrgItemId 0, and its recipient string is
                // ":ALL:", which has three colon-separated fields where a single session's string
                // has four.
                if (isSentToAll)
                {
                    _messageSendModal.CollectionId = -1;
                    _messageSendModal.OrgItemId = 0;

                    await _messageSendModal.OpenDialog(recipientInfo: $"{string.Empty}:{"ALL"}:{string.Empty}");
                }
                else
                {
                    // Session must be non-null on this branch; the collection id is looked up from
                    // the collection name on every open.
                    _messageSendModal.CollectionId = await GetCollectionId(session!.CollectionName, session.ItemId);
                    _messageSendModal.OrgItemId = session.ItemId;

                    await _messageSendModal.OpenDialog(recipientInfo: $"{session.HostServer}:{session.UserName}:{session.UnifiedSessionId}:{session.ItemId}");
                }
            }
        }

        private async Task<int> GetCollectionId(string collectionName, int orgId)
        {
            var collections = await CollectionController.GetOrganizationRdsCollections(orgId);

            // First throws if no collection has this name; nothing here catches it, so the
            // exception reaches OpenMessageModal's caller.
            return collections.First(x => x.Name == collectionName).Id;
        }

        private async Task LogoffUser(RdsUserSessionUi session)
        {
            // If the user cancels, the method returns without logging off or refreshing the table.
            if (!await JsHelper.Confirm(JS, this.LocalizeFormat("Confirm_LogOff", session.UserName)))
            {
                return;
            }

            try
            {
                // The spinner is disposed when the block exits, including when the call throws, so
                // it is gone before the error toast appears.
                await using (var spinner = await JsHelper.ShowSpinner(JS))
                {
                    await Controller.LogOffRdsUser(session.ItemId, session.UnifiedSessionId, session.HostServer);
                    await JsHelper.ToastSuccess(this.JS, this.Localize("Message_LogoffCollectionUsersSuccess"));
                }
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(this.JS, ex, this.Localize("Message_LogoffCollectionUsersFailed"));
            }

            // Runs after both success and failure, so the table always shows the current session
            // list.
            await RefreshTable();
        }

        private async Task OpenShadowModal(RdsUserSessionUi? session, bool control)
        {
            if (_shadowSessionModal != null)
            {
                await _shadowSessionModal.OpenDialog(session!, control);
            }
        }

        private async Task RefreshTable()
        {
            // Calls made during a reload are dropped, not queued. For example, OrgChanged during a
            // refresh stores the new organization but triggers no second reload.
            if (_table == null || _isRefreshing)
            {
                return;
            }

            _isRefreshing = true;
            // Renders the page so the busy state shows while the reload runs.
            StateHasChanged();

            try
            {
                await _table.Reload();
            }
            finally
            {
                // Resetting the flag in finally keeps later refreshes possible even if Reload
                // throws; the exception still propagates.
                _isRefreshing = false;
                StateHasChanged();
            }
        }

        private async Task<RdsUserSessionUi[]> GetCurrentSessions()
        {
            return await Controller.GetRdsUserSessions(_selectedOrg);
        }

        private async Task OpenMessagesHistory()
        {
            // Uses the same guard as RefreshTable, so repeated clicks while the dialog is opening
            // are ignored.
            if (_messagesHistoryModal == null || _isOpeningMessagesHistory)
            {
                return;
            }

            _isOpeningMessagesHistory = true;
            StateHasChanged();

            try
            {
                await _messagesHistoryModal.OpenDialog();
            }
            finally
            {
                _isOpeningMessagesHistory = false;
                StateHasChanged();
            }
        }

        private async Task OrgChanged(int? orgId)
        {
            _selectedOrg = orgId;
            await RefreshTable();
        }

        /// <summary>
        /// Maps the state text by prefix, ignoring case, to a CSS class. For example "active" gives
        /// success, "Disconnected" gives danger, and "Idle", empty, or whitespace give neutral.
        /// </summary>
        private static string StatusClass(RdsUserSessionUi session)
        {
            if (string.IsNullOrWhiteSpace(session.SessionState))
            {
                return "rdu-status--neutral";
            }

            if (session.SessionState.StartsWith("Active", StringComparison.InvariantCultureIgnoreCase)
                || session.SessionState.StartsWith("Connected", StringComparison.InvariantCultureIgnoreCase))
            {
                return "rdu-status--success";
            }

            if (session.SessionState.StartsWith("Disconnected", StringComparison.InvariantCultureIgnoreCase))
            {
                return "rdu-status--danger";
            }

            return "rdu-status--neutral";
        }
    }
}
