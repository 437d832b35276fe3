/*
 * Loads one user's MySQL database policy settings into the inherited model when the control
 * initializes, and saves the edited model on submit. Load failures are caught and shown as a
 * localized error toast. Save failures are not caught here.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Database;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.Database;

public partial class MySqlPolicy : ControlBase<DatabasePolicyUi>
{
    [Inject]
    protected IDatabasePoliciesController PoliciesController { get; set; }
    [Inject]
    private IStringLocalizer<FormBase<Dto.Settings.Policies.PolicyUiBase>> Loc { get; set; }
    [Inject]
    private IJSRuntime JS { get; set; }

    protected override async Task OnInitializedAsync()
    {
        // IsLoading is cleared in the finally block, so it resets even when loading fails.
        IsLoading = true;

        try
        {
            Model = await PoliciesController.GetMySqlPolicySettings(UserId);

            // Base initialization runs only after the model is fetched; if the fetch throws, it is
            // skipped.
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
        // The model is replaced with the settings the controller returns.
        Model = await PoliciesController.SaveMySqlPolicySettings(UserId, Model);
    }
}
