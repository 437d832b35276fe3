using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.Notifications;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeServer;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.Mailboxes.Tabs
{
    /// <summary>
    /// Shared base for mailbox tab pages: loads data once on init and reloads it after each action
    /// run through DoAction.
    /// </summary>
    public class EditMailboxBase : ComponentBase
    {
        #region Services
        [Inject] public IInnerJS<EditMailboxBase> Js { get; set; } = null!;
        [Inject] public IExchangeServerMailboxController MailboxController { get; set; } = null!;
        [CascadingParameter] public BackgroundActions BackgroundActions { get; set; } = null!;
        #endregion

        #region Parameters
        [Parameter, SupplyParameterFromQuery(Name = "orgItemId")] public int OrgItemId { get; set; }
        [Parameter, SupplyParameterFromQuery(Name = "packageId")] public int PackageId { get; set; }
        [Parameter, SupplyParameterFromQuery(Name = "userId")] public int UserId { get; set; }
        [Parameter, SupplyParameterFromQuery(Name = "accountId")] public int MailboxId { get; set; }
        #endregion

        #region Fields
        protected bool IsLoading { get; set; }
        #endregion

        protected EditMailboxBase()
        {
        }

        #region Component Lifecycle
        protected override async Task OnInitializedAsync()
        {
            // IsLoading is cleared even when loading fails, because the exception is caught and
            // shown as a toast instead of propagating.
            IsLoading = true;
            try
            {
                await InitializeAsync();
                await base.OnInitializedAsync();
            }
            catch (Exception ex)
            {
                await Helpers.ErrorHelper.ToastError(Js, ex);
            }
            IsLoading = false;
        }
        #endregion

        #region Methods
        protected virtual async Task InitializeAsync()
        {
            await Task.CompletedTask;
        }

        /// <summary>
        /// Runs an action in the background with progress messages, then reloads data and
        /// re-renders. Any failure, including in the reload, ends up as a toast rather than an
        /// unhandled error.
        /// </summary>
        protected async Task DoAction(Func<Task> ruleAction, string initMessage, string successMessage)
        {
            try
            {
                // A null spinner is tolerated; the action still runs without one.
                var spinner = await WebPortal.Components.Helpers.JsHelper.ShowSpinner(Js);

                try
                {
                    // Execute main async action.
                    await BackgroundActions.RunActionAsync(ruleAction, initMessage, successMessage);

                    // Re-init data.
                    await InitializeAsync();

                    // Refresh content.
                    StateHasChanged();
                }
                finally
                {
                    // Disposing in finally hides the spinner even if the action or reload throws.
                    if (spinner is not null)
                        await spinner.DisposeAsync();
                }
            }
            catch (Exception ex)
            {
                await Helpers.ErrorHelper.ToastError(Js, ex);
            }
        }
        #endregion
    }
}
