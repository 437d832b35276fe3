/*
 * Loads a user's subscriptions policy settings into Model when the component initializes and saves
 * them back on submit. IsLoading is set around the fetch, and any exception becomes a localized
 * error toast, in which case the base initialization is skipped. After a save, the returned
 * settings replace Model unless the form is in save-and-exit mode.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Components;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Settings.Policies; using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.TalleRex
{
    public partial class SubscriptionsPolicy : ControlBase<SubscriptionsPolicyUi>
    {
        /// <summary>
        /// HandleSubmit reads this field, so it must be assigned before any submit happens.
        /// </summary>
        private FormBase<SubscriptionsPolicyUi> _form;

        [Inject]
        protected ITalleRexPoliciesController PoliciesController { get; set; } = null!;

        [Inject]
        private IStringLocalizer<FormBase<PolicyUiBase>> Loc { get; set; } = null!;
        [Inject]
        private IJSRuntime JS { get; set; } = null!;

        protected override async Task OnInitializedAsync()
        {
            IsLoading = true;
            try
            {
                // Model is assigned first, so the loaded settings are already in place when the
                // base initialization runs.
                Model = await PoliciesController.GetSubscriptionsPolicySettings(UserId);
                await base.OnInitializedAsync();
            }
            catch (Exception exception)
            {
                await ErrorHelper.ToastError(JS, exception, Loc["Message_SettingsLoadingFailed"], 5000);
            }
            finally
            {
                IsLoading = false;
            }
        }

        protected override async Task HandleSubmit()
        {
            var result = await PoliciesController.SaveSubscriptionsPolicySettings(UserId, Model);
            if (!_form.SaveAndExit) Model = result;
        }
    }
}
