/*
 * Loads the MS SQL database policy settings for the current user through the injected policies
 * controller when the component initializes, and saves the edited model through the same
 * controller on submit. IsLoading is set while the fetch runs. A failed load shows a localized
 * error toast for 5000 ms instead of throwing. Submit replaces Model with whatever the save call
 * returns.
 */
using System;
using System.Threading.Tasks;
using global::TalleRex.Core.WebPortal.Client.Helpers;
using global::TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using global::TalleRex.Core.WebPortal.Dto.Settings.Policies.Database;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using global::TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.Database
{
    public partial class MsSqlPolicy : ControlBase<DatabasePolicyUi>
    {
        [Inject] protected IDatabasePoliciesController PoliciesController { get; set; } = null!;

        [Inject] private IStringLocalizer<FormBase<global::TalleRex.Core.WebPortal.Dto.Settings.Policies.PolicyUiBase>> Loc { get; set; } = null!;
        [Inject] private IJSRuntime JS { get; set; } = null!;
        
        protected override async Task OnInitializedAsync()
        {
            // IsLoading is cleared in the finally block, so it resets whether the fetch succeeds
            // or throws.
            IsLoading = true;

            try
            {
                Model =  await PoliciesController.GetMsSqlPolicySettings(UserId);
                // Base initialization runs only after Model is assigned, and is skipped entirely
                // if the fetch throws.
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
             Model = await PoliciesController.SaveMsSqlPolicySettings(UserId, Model);
        }
    }
}
