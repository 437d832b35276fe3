/*
 * Blazor page for creating a distribution list in an organization, addressed by the packageId and
 * orgItemId query values. On load it builds a fresh model whose EnableJournaling flag comes from
 * the package's journaling quota check. The email and manager pickers write into that same model
 * through the change handlers at the bottom. On submit the form is validated, the create call runs
 * through the cascaded BackgroundActions with localized messages, and the page then navigates to
 * the distribution list page for the same package and organization item.
 */
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.CloudFolders.SharedFolders.Components;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Client.Shared.Notifications;
using TalleRex.Core.WebPortal.Client.Shared.Organization.EmailAddress;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.EnterpriseStorage;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Authorization;
using EditForm = TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.DistributionList;

[Authorize]
[Layout(typeof(Client.Shared.MainLayout))]
[Route("/organizations/exchange-server/distribution-lists/create")]
public partial class Create
{
    /// <summary>
    /// Bound from the query string and passed to the journaling quota check and to the return URL.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "packageId")]
    public int PackageId { get; set; }

    /// <summary>
    /// Identifies the organization the list is created in, and is also carried into the return URL.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "orgItemId")]
    public int OrgItemId { get; set; }

    [CascadingParameter]
    private BackgroundActions BackgroundActions { get; set; } = default!;
    [Inject]
    private NavigationManager NavigationManager { get; set; } = default!;

    [Inject]
    private IExchangeServerDistributionListController DistributionListController { get; set; } = default!;

    [Inject]
    private IExchangeOnlineSharedController SharedController { get; set; } = default!;

    [Inject]
    private IInnerJS<Create> Js { get; set; } = default!;

    private readonly ExchangeAccountType[] _accountTypes = 
    [
        ExchangeAccountType.Mailbox,
        ExchangeAccountType.SecurityGroup,
        ExchangeAccountType.DistributionList
    ];

    private bool _isLoading = false;
    private bool _isUpdating = false;
    /// <summary>
    /// Created in OnInitializedAsync; the handlers below assume it already exists when they run.
    /// </summary>
    private DistributionListCreateUi _model = default!;

    private EditForm _editForm = default!;


    /// <summary>
    /// If the quota check throws, _model stays at its default and the error is only shown as a
    /// toast.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        _isLoading = true;
        try
        {
            _isLoading = true;
            _model = new DistributionListCreateUi()
            {
                EnableJournaling = await SharedController.CheckJournalingQuota(PackageId)
            };

            _isLoading = false;
            StateHasChanged();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
        // Reset outside the try so loading also ends when an exception was caught.
        _isLoading = false;
        await base.OnInitializedAsync();
    }

    /// <summary>
    /// Nothing is sent unless the form validates; a failed validation skips straight to resetting
    /// _isUpdating.
    /// </summary>
    private async Task CreateDistributionList(EditContext editContext)
    {
        try
        {
            var success = await _editForm.Validate();
            if (success)
            {
                _isUpdating = true;
                await BackgroundActions.RunActionAsync(
                    action: async() =>
                    {
                        await DistributionListController.CreateDistributionList(OrgItemId, _model);
                    },
                    initMessage: this.Localize("Init.Create"),
                    successMessage: this.Localize("Success.Create"),
                    errorMessagePrefix: this.Localize("Error.Create")
                );
                // Reached only after RunActionAsync returns without throwing; an exception skips
                // navigation and is toasted instead.
                var url = UrlInfo.BuildUrl(Control.SpaceExchangeServer_Dlists, packageId: PackageId, orgItemId: OrgItemId);
                NavigationManager.NavigateTo(url);
            }
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }

        // Cleared on every path that gets past the try, so the form can be submitted again.
        _isUpdating = false;
        if (_editForm.OnInvalidSubmit.HasDelegate)
            await _editForm.OnInvalidSubmit.InvokeAsync(editContext);
    }


    private void OnUsersChanged(ExchangeAccountRow[]? selection)
    {

        // A null selection clears the managers rather than keeping the old ones; selecting rows
        // with AccountIds 4 and 9 gives ManagedBy = [4, 9].
        _model.ManagedBy = selection?.Select(item => item.AccountId).ToArray() ?? [];
    }

    /// <summary>
    /// Splits the picked address into the account part and the domain part stored separately on the
    /// model.
    /// </summary>
    private void OnEmailChaged(OrgEmailAddress emailAddress)
    {
        _model.Name = emailAddress.AccountName;
        _model.DomainName = emailAddress.DomainName;
    }

}
