/*
 * Blazor page that gathers a new mail-enabled security group's email address and managers into a
 * create model and submits it. The email control and manager picker callbacks keep Model current
 * as the user edits. SaveSubmit blanks the email when its account or domain part is missing,
 * validates the form, calls the controller to create the group and then navigates to its general
 * settings. Any exception is shown as an error toast, and _isLoading marks initialisation and
 * saving.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.DistributionList.SharedControls;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Client.Shared.Organization.EmailAddress;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.DistributionGroups;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.MailEnabledSecurityGroups;

[Authorize]
[Route("/organizations/exchange-online/mail-enabled-security-groups/create")]
[Layout(typeof(Client.Shared.MainLayout))]
public partial class Create
{
    private TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm? _form;
    private EOAccountSelector? _managerSelector;

    [Inject] private NavigationManager NavigationManager { get; set; } = default!;
    [Inject] private IJSRuntime Js { get; set; } = default!;
    [Inject] private IExchangeOnlineMailEnabledSecurityGroupsController ExchangeOnlineMailEnabledSecurityGroupsController { get; set; } = default!;

    [Parameter][SupplyParameterFromQuery(Name = "packageId")] public int PackageId { get; set; }
    [Parameter][SupplyParameterFromQuery(Name = "orgItemId")] public int OrgItemId { get; set; }

    private EOCreateDistributionGroup Model { get; init; } = new EOCreateDistributionGroup();

    /// <summary>
    /// Accounts picked in the manager selector, copied into Model.ManagedBy by
    /// OnSelectedAccountsChanged.
    /// </summary>
    private EOAccount[] _managerSelection = [];

    /// <summary>
    /// Last address reported by the email control, kept so SaveSubmit can check its account and
    /// domain parts.
    /// </summary>
    private OrgEmailAddress _emailAddress = new OrgEmailAddress();

    private bool _isLoading = true;

    /// <summary>
    /// Options handed to the manager selector's Reload, enabling mailboxes.
    /// </summary>
    private EOAccountOptions SelectManagerOptions { get; } = new EOAccountOptions
    {
        Mailboxes = true
    };
    protected override async Task OnInitializedAsync()
    {
        try
        {
            // The selector is a component reference and is only set once it has been rendered.
            if (_managerSelector != null)
            {
                await _managerSelector.Reload(SelectManagerOptions);
            }

            _isLoading = false;
            StateHasChanged();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }

        await base.OnInitializedAsync();
    }

    private void OnEmailChanged(OrgEmailAddress emailAddress)
    {
        _emailAddress = emailAddress;
        Model.Email = emailAddress.Email;
    }

    private void OnSelectedAccountsChanged()
    {
        // An empty selection yields null rather than an empty list; accounts with a null Id
        // contribute an empty string, so ids "a" and null give ["a", ""].
        Model.ManagedBy = _managerSelection.Any() ? _managerSelection.Select(item => item.Id ?? string.Empty).ToList() : null;
    }

    private async Task SaveSubmit()
    {
        _isLoading = true;

        try
        {
            // If either part is blank, validation sees no address instead of whatever the email
            // control last reported.
            if (string.IsNullOrWhiteSpace(_emailAddress.AccountName) || string.IsNullOrWhiteSpace(_emailAddress.DomainName))
            {
                Model.Email = null;
            }

            // When validation fails, nothing is saved and the page stays open.
            if (await _form!.Validate())
            {
                await ExchangeOnlineMailEnabledSecurityGroupsController.CreateMailEnabledSecurityGrou(OrgItemId, Model);
                await JsHelper.ToastSuccess(Js);

                // The group's email becomes the name query parameter that the settings page
                // receives.
                var navigateUrl = UrlInfo.BuildUrl(
                    Control.SpaceExchangeServer_EoMailEnabledSecurityGroupsGeneralSettings,
                    packageId: PackageId,
                    orgItemId: OrgItemId,
                    queryParams: new QueryParams
                    {
                        { QueryParam.SpaceExchangeServer_EoDistributionGroup_Name, Model.Email! }
                    });

                NavigationManager.NavigateTo(navigateUrl);
            }
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            // Runs after success, failed validation or an exception, so the page always leaves the
            // loading state.
            _isLoading = false;
        }
    }
}
