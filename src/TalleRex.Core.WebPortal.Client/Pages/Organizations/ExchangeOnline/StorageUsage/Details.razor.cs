/*
 * Code-behind for an authorized page that shows per-mailbox storage usage for one organization
 * item. On initialization it awaits the shared menu defaults and takes the organization and
 * package ids from them only where the query string left them unset. FetchMailboxesAsync then
 * requests the breakdown for that organization, keeps the whole result in _model and returns its
 * mailbox statistics as an array, toggling the loading flag around the call.
 */
using TalleRex.Base.Access;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Authorization;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Dto.Menu;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.StorageSpace;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.StorageUsage;

[Route("/organizations/exchange-online/storage-usage/details")]
[Layout(typeof(MainLayout))]
[Authorize]
public partial class Details : ComponentBase
{
    [Inject]
    protected IStringLocalizer<Details> Loc { get; set; } = null!;

    [Inject]
    protected IJSRuntime JS { get; set; } = null!;

    [Inject]
    IconsService Icon { get; set; } = null!;

    [Inject]
    MenuSingleton Menu { get; set; } = null!;

    [Inject]
    protected IExchangeOnlineStorageSpaceController StorageSpaceController { get; set; } = null!;

    [Inject]
    protected NavigationManager NavigationManager { get; set; } = null!;

    [Parameter]
    [SupplyParameterFromQuery(Name = "orgItemId")]
    public int? OrgItemId { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "packageId")]
    public int? PackageId { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "name")]
    public string? Name { get; set; }


    private MenuDefaults _menuDefaults = null!;
    private EOMailboxStorageUsageBreakdownUi _model = new();
    private bool _isLoading = true;

    /// <summary>
    /// Setting this re-renders the component at once, so the loading state appears before and
    /// clears after the awaited request, not only at the next lifecycle render.
    /// </summary>
    private bool IsLoading
    {
        get => _isLoading;
        set
        {
            _isLoading = value;
            StateHasChanged();
        }
    }

    protected override async Task OnInitializedAsync()
    {
        await InitDefaultsAsync();
    }

    private async Task InitDefaultsAsync()
    {
        _menuDefaults = await Menu.Defaults.Value;

        // The ??= operator keeps a query-supplied id, so orgItemId=5 stays 5, and only a missing
        // value takes the menu default.
        OrgItemId ??= _menuDefaults.OrgId;
        PackageId ??= _menuDefaults.PackageId;
    }

    private async Task<EOMailboxStorageUsageBreakdownItemUi[]> FetchMailboxesAsync()
    {
        // Without an organization id there is nothing to query, so an empty array is returned and
        // the loading flag is left unchanged.
        if (OrgItemId == null)
        {
            return [];
        }

        IsLoading = true;

        try
        {
            _model = await StorageSpaceController.GetStorageUsageBreakdown((int)OrgItemId);
        }
        finally
        {
            // Runs even if the call throws, so the spinner is always cleared.
            IsLoading = false;
        }

        // This is reached only after a successful call; if the request throws, the exception
        // propagates and _model keeps its previous value.
        return _model.MailboxesStatistics.ToArray();
    }
}
