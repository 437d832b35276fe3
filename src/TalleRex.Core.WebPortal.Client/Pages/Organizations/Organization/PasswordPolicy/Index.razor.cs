/*
 * Authorized page that shows and saves an organization's password settings, with the hosted
 * organization's mailbox password policy attached as the global policy. OrgItemId and UserId come
 * from the query string. LoadAsync runs once on initialization and fills Model from two controller
 * calls. HandleSubmit sends Model back and reports the outcome in a toast.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.PasswordPolicy;
using TalleRex.Core.WebPortal.Shared.Helpers;
using FormComponents = TalleRex.Core.WebPortal.Components.FormControls;
using Control = TalleRex.Core.WebPortal.Shared.Consts.Control;
using IconSize = TalleRex.Core.WebPortal.Dto.Common.IconSize;
using IconUi = TalleRex.Core.WebPortal.Dto.Common.IconUi;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.PasswordPolicy;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/organizations/organization/password-policy")]
public partial class Index
{
    private EditForm _form = null!;
    private bool _isSaving;
    private bool _loadFailed;
    /// <summary>
    /// Starts true so the first render, before LoadAsync finishes, already shows the loading state.
    /// </summary>
    private bool _isLoading = true;

    [Inject]
    private IJSRuntime Js { get; set; } = null!;

    [Inject]
    private IconsService Icons { get; set; } = null!;

    [Inject]
    private IHostedOrganizationPoliciesController HostedOrganizationPoliciesController { get; set; } = null!;

    [Inject]
    private IPasswordPolicyController PasswordPolicyController { get; set; } = null!;

    /// <summary>
    /// An empty instance lets the page render before loading; LoadAsync replaces it.
    /// </summary>
    private OrganizationPasswordSettingsUi Model { get; set; } = new OrganizationPasswordSettingsUi();

    /// <summary>
    /// When the query key is absent this stays 0, and 0 is what the controllers receive.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "orgItemId")]
    public int OrgItemId { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "userId")]
    public int UserId { get; set; }

    protected override async Task OnInitializedAsync()
    {
        await LoadAsync();

        await base.OnInitializedAsync();
    }

    private async Task LoadAsync()
    {
        _isLoading = true;
        _loadFailed = false;
        // Renders the loading state before the awaits begin.
        StateHasChanged();

        try
        {
            // Model is replaced here, so GlobalPolicy can only be set after this call; if the
            // second call throws, Model keeps these settings without a global policy.
            Model = await PasswordPolicyController.GetOrganizationPasswordSettings(OrgItemId);
            var hostedOrganizationPolicy =
                await HostedOrganizationPoliciesController.GetHostedOrganizationPolicy(UserId);
            Model.GlobalPolicy = hostedOrganizationPolicy.MailboxPasswordPolicy;
        }
        catch (Exception)
        {
            // The exception is dropped; only this flag records the failure.
            _loadFailed = true;
        }
        finally
        {
            _isLoading = false;
        }
    }

    private async Task HandleSubmit()
    {
        _isSaving = true;

        try
        {
            await PasswordPolicyController.UpdateOrganizationPasswordSettings(OrgItemId, Model);
            await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize<Index>("SuccessfullySaved"));
        }
        catch (Exception ex)
        {
            // The toast is shown on failure, and finally clears _isSaving in both outcomes.
            await ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            _isSaving = false;
        }
    }
}
