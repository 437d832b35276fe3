/*
 * Loads a user's authorizer policy settings and, when conditions allow, has each save also
 * schedule a team-owners synchronization, then polls until that task is no longer reported as
 * scheduled. OnInitializedAsync fetches the settings and decides from the documents policy, the
 * partner organization check and the user's package ids whether syncing is allowed; if a sync is
 * already scheduled it starts polling. HandleSubmit saves with that permission and, when allowed,
 * starts the same polling. A single shared timer drives the polling every ten seconds, and Dispose
 * releases it.
 */
#pragma warning disable 1591

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.Documentation
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Authorization;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Forms;
    using Microsoft.AspNetCore.Components.Rendering;
    using Microsoft.AspNetCore.Components.Web;
    using Microsoft.Extensions.Localization;
    using Microsoft.JSInterop;
    using global::TalleRex.Core.WebPortal.Client.Helpers;
    using global::TalleRex.Core.WebPortal.Client.Pages.Documentation.Components;
    using global::TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls;
    using global::TalleRex.Core.WebPortal.Components.FormControls;
    using global::TalleRex.Core.WebPortal.Components.FormControls.Select2;
    using global::TalleRex.Core.WebPortal.Components.Helpers;
    using global::TalleRex.Core.WebPortal.Controllers.Account;
    using global::TalleRex.Core.WebPortal.Controllers.Documentation;
    using global::TalleRex.Core.WebPortal.Controllers.Settings.Policies;
    using global::TalleRex.Core.WebPortal.Dto.Settings.Policies;
    using global::TalleRex.Core.WebPortal.Dto.Settings.Policies.Documentation;
    using global::TalleRex.Core.WebPortal.Shared.Helpers;

    public partial class AuthorizerPolicy : ControlBase<AuthorizerPolicyUi>, IDisposable
    {
        [Inject] private IUsersController Users { get; set; }
        [Inject] private IStringLocalizer<FormBase<PolicyUiBase>> Loc { get; set; }
        [Inject] private IJSRuntime Js { get; set; }
        [Inject] private IDocumentationPoliciesController DocumentsPoliciesController { get; set; }
        [Inject] private IDocumentsController Documents { get; set; }
        [Inject] private IDocumentationPoliciesController PoliciesController { get; set; }

        /// <summary>
        /// Becomes true only when documents are enabled, a partner organization is specified, and
        /// the user is id 1 or has at least one package id; it decides whether a save also requests
        /// a sync.
        /// </summary>
        private bool _ableToSyncTeamOwners = false;
        private bool _isSyncTeamsOwnersTaskScheduled;
        private System.Timers.Timer _timerObj;

        protected override async Task OnInitializedAsync()
        {
            IsLoading = true;
            try
            {
                Model = await PoliciesController.GetAuthorizerPolicySettings(UserId);
                var docPolicySettings = await DocumentsPoliciesController.GetDocumentsPolicySettings(UserId);
                var canModifyTeamOwners = docPolicySettings.DocumentsEnabled;
                if (canModifyTeamOwners)
                {
                    // check is partner organization exists
                    canModifyTeamOwners = await Documents.IsServeradminPartnerOrganizationSpecified();
                }
                if (canModifyTeamOwners)
                {
                    // User id 1 skips the package lookup and is allowed directly.
                    if (UserId == 1)
                    {
                        _ableToSyncTeamOwners = true;
                    }
                    else
                    {
                        var pids = await Users.GetPackageIdsNoRecurse(UserId);
                        // An empty package id array leaves syncing disallowed.
                        _ableToSyncTeamOwners = pids.Length > 0;
                    }
                }
                // Because of the short-circuit, the scheduled state is queried only when syncing
                // is allowed; otherwise the flag stays false and no timer starts.
                _isSyncTeamsOwnersTaskScheduled = _ableToSyncTeamOwners && await Documents.IsSyncTeamsOwnersTaskScheduled(UserId);
                if (_isSyncTeamsOwnersTaskScheduled)
                    StartSynchronizationEndChecker();

                await base.OnInitializedAsync();
            }
            catch (Exception ex)
            {
                // A failure anywhere above shows a toast for 5000 ms instead of propagating, and
                // the finally block still clears IsLoading.
                await ErrorHelper.ToastError(Js, ex, Loc["Message_SettingsLoadingFailed"], 5000);
            }
            finally
            {
                IsLoading = false;
            }
        }

        protected override async Task HandleSubmit()
        {
            // The permission is read once so the save call and the toast and polling branch below
            // use the same value.
            var syncTeamOwners = _ableToSyncTeamOwners;
            Model = await PoliciesController.SaveAuthorizerPolicySettings(UserId, Model, syncTeamOwners);
            if (syncTeamOwners)
            {
                await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize<AuthorizerPolicy>(this, "TeamsOwnersSyncTaskIsScheduled"));
                _isSyncTeamsOwnersTaskScheduled = true;
                StartSynchronizationEndChecker();
            }
        }

        void StartSynchronizationEndChecker()
        {
            // The timer and its Elapsed handler are created only once, so later calls just restart
            // the existing 10000 ms timer rather than attaching another handler.
            if (_timerObj == null)
            {
                _timerObj = new System.Timers.Timer(10000.0);
                // Elapsed fires on a thread-pool thread, which is why the callback re-renders
                // through InvokeAsync.
                _timerObj.Elapsed += async (_, _) => await OnTimerCallback();
            }
            _timerObj.Start();
        }

        async Task OnTimerCallback()
        {
            // Stopping first keeps callbacks from overlapping while the status query is pending.
            _timerObj?.Stop();

            IsLoading = true;
            try
            {
                // The spinner is disposed when the try block ends, before the finally block clears
                // IsLoading.
                await using GlobalSpinner spinner = await JsHelper.ShowSpinner(Js);
                await InvokeAsync(StateHasChanged);
                _isSyncTeamsOwnersTaskScheduled = await Documents.IsSyncTeamsOwnersTaskScheduled(UserId);
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(Js, ex, Loc["Message_SettingsLoadingFailed"], 5000);
            }
            finally
            {
                IsLoading = false;
            }
            // This second render shows the updated flag after IsLoading has been cleared.
            await InvokeAsync(StateHasChanged);

            // If the query threw, the flag keeps its previous value, so polling resumes when it
            // was already true.
            if (_isSyncTeamsOwnersTaskScheduled)
                _timerObj?.Start();
        }

        public void Dispose()
        {
            // Clearing the field turns any later Stop or Start in a pending callback into a no-op.
            _timerObj?.Dispose();
            _timerObj = null;
            GC.SuppressFinalize(this);
        }
    }
}

#pragma warning restore 1591
