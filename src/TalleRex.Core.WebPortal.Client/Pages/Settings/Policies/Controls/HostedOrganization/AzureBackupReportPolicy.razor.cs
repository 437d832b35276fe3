/*
 * Loads the user's Azure backup report policy into the form model when the component initializes,
 * and on submit saves it and replaces the model with what the save call returns.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.HostedOrganization;

public partial class AzureBackupReportPolicy : ControlBase<AzureBackupReportPolicyUi>
{
    [Inject]
    protected IHostedOrganizationPoliciesController PoliciesController { get; set; }

    [Inject]
    private IStringLocalizer<FormBase<Dto.Settings.Policies.PolicyUiBase>> Loc { get; set; }

    [Inject]
    private IJSRuntime JS { get; set; }

    protected override async Task OnInitializedAsync()
    {
        // Set before the fetch so the loading state covers it; the finally block clears it whether
        // the load succeeds or fails.
        IsLoading = true;

        try
        {
            Model = await PoliciesController.GetAzureBackupReportPolicy(UserId);

            // Base initialization runs only after Model is assigned and is skipped if the fetch
            // throws.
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
        // No catch here, so a failed save leaves Model unchanged and the exception reaches the
        // caller.
        Model = await PoliciesController.SaveAzureBackupReportPolicy(UserId, Model);
    }
}
