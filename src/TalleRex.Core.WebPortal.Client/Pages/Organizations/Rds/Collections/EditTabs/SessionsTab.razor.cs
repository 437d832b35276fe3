/*
 * Backs a Blazor page tab that lists RDS user sessions for one collection and lets a user act on
 * them. On first initialization the page works out the current user's edit access. Row actions
 * open a send-message dialog or a shadow dialog for a session, or log a session off after a
 * browser confirmation. After each logoff attempt the table is reloaded. A status helper turns
 * each session's state text into a CSS class for display.
 */
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Rds.Collections.Components;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Organizations.Rds;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.Rds;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Rds.Collections.EditTabs
{
    [Authorize]
    [Layout(typeof(MainLayout))]
    [Route("/organizations/organization/rds/collections/edit/sessions")]
    public partial class SessionsTab
    {
        /// <summary>
        /// Set once the table renders; until then it is null and RefreshTable does nothing.
        /// </summary>
        private SimpleTable<RdsUserSessionUi> _table;
        private SendMessageModalDialog _messageSendMessageModal;
        private ShadowSessionModalDialog _shadowSessionModal;
        /// <summary>
        /// Starts at None, so nothing is granted until OnInitializedAsync replaces it with the
        /// value derived from the current user.
        /// </summary>
        private RdsCollectionEditAccess _access = RdsCollectionEditAccess.None;

        [Inject] protected IRdsCollectionController Controller { get; set; }
        [Inject] IconsService I { get; set; }
        [Inject] protected Microsoft.JSInterop.IJSRuntime JS { get; set; }
        [Inject] protected AuthStateProvider AuthStateProvider { get; set; }
        /// <summary>
        /// The four ids come from the query string; a missing key leaves the value at 0.
        /// </summary>
        [Parameter, SupplyParameterFromQuery(Name = "orgItemId")] public int OrgItemId { get; set; }
        [Parameter, SupplyParameterFromQuery(Name = "packageId")] public int PackageId { get; set; }
        [Parameter, SupplyParameterFromQuery(Name = "collectionId")] public int CollectionId { get; set; }
        [Parameter, SupplyParameterFromQuery(Name = "accountId")] public int AccountId { get; set; }

        private RdsUserSessionUi Model { get; set; } = new();

        protected override async Task OnInitializedAsync()
        {
            // Access is resolved before the base initialization runs, so it is already set when
            // the first render that uses it happens.
            _access = RdsCollectionEditAccess.FromUser(await AuthStateProvider.GetCurrentUser());
            await base.OnInitializedAsync();
        }

        private async Task OpenMessageModal(RdsUserSessionUi session)
        {
            if (_messageSendMessageModal != null)
            {
                // The dialog gets one colon-joined key, for example host "rds1", user "alice" and
                // session 7 give "rds1:alice:7".
                await _messageSendMessageModal.OpenDialog($"{session.HostServer}:{session.UserName}:{session.UnifiedSessionId}");
            }
        }

        private async Task OpenShadowModal(RdsUserSessionUi session, bool control)
        {
            if (_shadowSessionModal != null)
            {
                // The control flag is passed through unchanged to the dialog.
                await _shadowSessionModal.OpenDialog(session, control);
            }
        }

        private async Task LogoffUser(RdsUserSessionUi session)
        {
            // The confirmation text is formatted with the session's user name; cancelling returns
            // before any server call or table reload.
            var confirmed = await JsHelper.Confirm(JS, LocalizationHelper.LocalizeFormat<SessionsTab>(this, "Confirm_LogOff", session.UserName));
            if (!confirmed)
            {
                return;
            }

            try
            {
                // The spinner is disposed when the try block ends, so it is gone before the error
                // toast and before RefreshTable shows its own spinner.
                await using var spinner = await JsHelper.ShowSpinner(JS);
                await Controller.DoLogoffUser(OrgItemId, CollectionId, session.UnifiedSessionId, session.HostServer);
                await JsHelper.ToastSuccess(JS, LocalizationHelper.Localize<SessionsTab>(this, "Message_LogoffCollectionUsersSuccess"));
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(JS, ex, LocalizationHelper.Localize<SessionsTab>(this, "Message_LogoffCollectionUsersFailed"));
            }

            // The reload runs after both success and failure, so the list shows the server's
            // current sessions either way.
            await RefreshTable();
        }

        private async Task RefreshTable()
        {
            if (_table != null)
            {
                await using var spinner = await JsHelper.ShowSpinner(JS);
                await _table.Reload();
            }
        }

        /// <summary>
        /// Matches the start of the state text, ignoring case. For example "active" or "Connected
        /// (idle)" give success, "Disconnected" gives danger, and empty, whitespace-only or any
        /// other text such as "Idle" gives neutral.
        /// </summary>
        private static string StatusClass(RdsUserSessionUi session)
        {
            if (string.IsNullOrWhiteSpace(session.SessionState))
            {
                return "rss-status--neutral";
            }

            if (session.SessionState.StartsWith("Active", StringComparison.InvariantCultureIgnoreCase) ||
                session.SessionState.StartsWith("Connected", StringComparison.InvariantCultureIgnoreCase))
            {
                return "rss-status--success";
            }

            if (session.SessionState.StartsWith("Disconnected", StringComparison.InvariantCultureIgnoreCase))
            {
                return "rss-status--danger";
            }

            return "rss-status--neutral";
        }
    }
}
