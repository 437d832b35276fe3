/*
 * Loads the JWT authentication policy settings for UserId into Model when the component
 * initializes, showing an error toast if loading fails, with IsLoading set only while the load
 * runs. On submit, it checks the length of a new secret key and then saves Model, replacing it
 * with the settings the controller returns.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Dto.Settings.Policies;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.TalleRex;

public partial class JwtAuthPolicy : ControlBase<JwtAuthPolicyUi>
{
    private const int MinSecretKeyLength = 32;

    [Inject] protected ITalleRexPoliciesController PoliciesController { get; set; }
    [Inject] private IStringLocalizer<FormBase<PolicyUiBase>> Loc { get; set; }
    [Inject] private IJSRuntime Js { get; set; }

    protected override async Task OnInitializedAsync()
    {
        IsLoading = true;
        try
        {
            Model = await PoliciesController.GetJwtAuthPolicySettings(UserId);
            // Base initialization runs only after Model is assigned, and is skipped if the load
            // throws.
            await base.OnInitializedAsync();
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e, Loc["Message_SettingsLoadingFailed"], 5000);
        }
        finally
        {
            IsLoading = false;
        }
    }

    protected override async Task HandleSubmit()
    {
        // The length check applies only to an enabled policy with a new key; a disabled policy or
        // a kept key is saved without it.
        if (Model.PolicyEnabled && !Model.UseExistingSecretKey)
        {
            if (string.IsNullOrEmpty(Model.SecretKey) || Model.SecretKey.Length < MinSecretKeyLength)
            {
                await JsHelper.ToastWarning(Js, Loc["SecretKey_MinLength_Error"], null, 5000);
                // Returning here skips the save, so Model keeps the user's input.
                return;
            }
        }
        Model = await PoliciesController.SaveJwtAuthPolicySettings(UserId, Model);
    }
}
