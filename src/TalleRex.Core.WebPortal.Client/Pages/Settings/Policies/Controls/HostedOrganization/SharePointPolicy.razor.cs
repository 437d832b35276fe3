/*
 * Fetches the user's SharePoint policy into the component's model on initialization and writes it
 * back through the hosted organization policies controller on submit. A failed load is caught and
 * reported as a localized toast instead of propagating, and the loading flag is cleared either
 * way. Each save replaces the model with the controller's returned copy.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Components;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.HostedOrganization;

public partial class SharePointPolicy : ControlBase<SharePointPolicyUi>
{
    [Inject]
    protected IHostedOrganizationPoliciesController PoliciesController { get; set; }

    [Inject]
    private IStringLocalizer<FormBase<PolicyUiBase>> Loc { get; set; }

    [Inject]
    private IJSRuntime JS { get; set; }

    protected override async Task OnInitializedAsync()
    {
        IsLoading = true;
        try
        {
            // If this call throws, Model keeps its prior value and base initialization is skipped.
            Model = await PoliciesController.GetSharePointPolicy(UserId);
            await base.OnInitializedAsync();
        }
        catch (Exception ex)
        {
            // Passes the exception and the localized load-failure message to ErrorHelper through
            // the JS runtime.
            await ErrorHelper.ToastError(JS, ex, Loc["Message_SettingsLoadingFailed"], 5000);
        }
        finally
        {
            IsLoading = false;
        }
    }

    protected override async Task HandleSubmit()
    {
        // Save failures are not caught here and propagate to the caller.
        Model = await PoliciesController.SaveSharePointPolicy(UserId, Model);
    }
}
