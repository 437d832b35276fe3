/*
 * Loads a user's policy settings into the form model when the component initializes, and on submit
 * sends the edited model back, replacing Model with whatever the save call returns. Both calls go
 * through the injected policies controller keyed by UserId. Loading raises IsLoading while it
 * runs, and if it throws, a localized toast shows for five seconds.
 */
#nullable enable
using System;
using System.Threading.Tasks;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.TalleRex
{
    public partial class MailchimpPolicy : ControlBase<MailchimpPolicyUi>
    {
        [Inject]
        protected ITalleRexPoliciesController PoliciesController { get; set; } = default!;

        [Inject]
        private IStringLocalizer<FormBase<PolicyUiBase>> Loc { get; set; } = default!;

        [Inject]
        private IJSRuntime JS { get; set; } = default!;


        protected override async Task OnInitializedAsync()
        {
            IsLoading = true;

            try
            {
                Model = await PoliciesController.GetMailchimpPolicySettings(UserId);
                // Runs only after Model has been assigned, so base initialization sees the loaded
                // settings, and a failed load skips it.
                await base.OnInitializedAsync();
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(JS, ex, Loc["Message_SettingsLoadingFailed"], 5000);
            }
            finally
            {
                IsLoading = false;
            }
        }

        protected override async Task HandleSubmit()
        {
            // Not wrapped in try/catch, so a failed save propagates to the caller and Model keeps
            // its previous value.
            Model = await PoliciesController.SaveMailchimpPolicySettings(UserId, Model);
        }
    }
}
