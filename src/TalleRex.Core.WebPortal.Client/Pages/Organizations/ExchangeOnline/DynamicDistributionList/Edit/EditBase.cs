/*
 * Base for the dynamic distribution list edit pages. It takes orgItemId, packageId and id from the
 * query string, injects the controllers and the JS runtime, and wraps a derived page's
 * InitializeAsync in a loading flag and an error toast.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared.Notifications;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeOnline;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.DynamicDistributionList.Edit;

/// <summary>
/// EditBase.cs.
/// </summary>
public class EditBase : ComponentBase
{
    protected EditBase()
    {
    }

    /// <summary>
    /// Is loading.
    /// </summary>
    protected bool IsLoading { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "orgItemId")]
    public int OrgItemId { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "packageId")]
    public int PackageId { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "id")]
    public string? Identity { get; set; }

    [CascadingParameter]
    public BackgroundActions? BackgroundActions { get; set; }

    [Inject]
    public IExchangeOnlineDynamicDistributionListsController Controller { get; set; } = null!;

    [Inject]
    public IExchangeOnlineAccountController AccountController { get; set; } = null!;

    [Inject]
    public IJSRuntime Js { get; set; } = null!;

    /// <summary>
    /// Loads the page data.
    /// </summary>
    protected virtual async Task InitializeAsync()
    {
        await Task.CompletedTask;
    }

    /// <inheritdoc />
    protected override async Task OnInitializedAsync()
    {
        IsLoading = true;
        try
        {
            await InitializeAsync();
            await base.OnInitializedAsync();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }

        // Cleared on both paths. The catch shows the error as a toast and does not rethrow, so a
        // failed load still ends loading.
        IsLoading = false;
    }
}
