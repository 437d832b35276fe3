/*
 * Loads the user's policy settings into Model when the component initializes and saves them back
 * on submit. During loading, IsLoading is set, and a failed load shows a toast instead of
 * throwing.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Settings.Policies;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.TalleRex;

public partial class TalleRexPolicy
{
    [Inject]
    private MenuSingleton Menu { get; set; }

    [Inject]
    private IStringLocalizer<FormBase<PolicyUiBase>> Loc { get; set; }

    [Inject]
    private ITalleRexPoliciesController PoliciesController { get; set; }

    [Inject]
    private IJSRuntime Js { get; set; }

    [Inject]
    private AuthStateProvider Auth { get; set; }

    protected override async Task OnInitializedAsync()
    {
        IsLoading = true;

        try
        {
            Model = await PoliciesController.GetTalleRexPolicySettings(UserId);
            // This runs only after the settings load succeeds, so a failed fetch skips base
            // initialization.
            await base.OnInitializedAsync();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex, Loc["Message_SettingsLoadingFailed"], 5000);
        }
        finally
        {
            // This is reset in finally so the loading state clears on both success and failure.
            IsLoading = false;
        }
    }

    protected override async Task HandleSubmit()
    {
        // Model is replaced with the returned settings, and errors here are not caught locally.
        Model = await PoliciesController.SaveTalleRexPolicySettings(UserId, Model);

        // The menu refreshes only after the save completes.
        Menu.UpdateMenuItems();
    }
}
