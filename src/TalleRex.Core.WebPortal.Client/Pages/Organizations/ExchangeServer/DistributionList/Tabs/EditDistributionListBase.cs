using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared.Notifications;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeServer;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.DistributionList.Tabs;

/// <summary>
/// Base for the distribution-list edit tabs: reads the ids from the query string, loads the tab's
/// data once and exposes loading and failure flags for rendering.
/// </summary>
public abstract class EditDistributionListBase : ComponentBase
{
    /// <summary>
    /// Implemented by each tab to fetch its data; any exception it throws is caught by
    /// OnInitializedAsync and shown as a toast.
    /// </summary>
    protected abstract Task InitializeAsync();

    [Parameter]
    [SupplyParameterFromQuery(Name = "orgItemId")]
    public int OrgItemId { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "packageId")]
    public int PackageId { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "id")]
    public int DistributionListId { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "accountId")]
    public int AccountId { get; set; }

    [CascadingParameter]
    public BackgroundActions BackgroundActions { get; set; } = null!;

    [Inject]
    public IExchangeServerDistributionListController DistributionListController { get; set; } = null!;

    [Inject]
    public IInnerJS<Create> Js { get; set; } = null!;

    protected bool IsLoading { get; set; }

    protected bool LoadFailed { get; private set; }

    public override Task SetParametersAsync(ParameterView parameters)
    {
        parameters.SetParameterProperties(this);

        // Links may carry only accountId; it is used as the list id when id is missing or not
        // positive, so a positive id always wins. This runs on every parameter set before
        // OnInitializedAsync, so the tab loads the list that the link names.
        if (DistributionListId <= 0 && AccountId > 0)
            DistributionListId = AccountId;

        return base.SetParametersAsync(ParameterView.Empty);
    }

    protected override async Task OnInitializedAsync()
    {
        IsLoading = true;
        LoadFailed = false;

        try
        {
            await InitializeAsync();
        }
        catch (Exception ex)
        {
            // Set before the toast so the page can render its failure state even if showing the
            // toast fails.
            LoadFailed = true;
            await ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            // Cleared in finally so the spinner stops on both success and failure.
            IsLoading = false;
        }
        await base.OnInitializedAsync();
    }
}
