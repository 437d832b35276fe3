/*
 * Backs an authorized Blazor page for editing an Exchange Online contact, reading the organization
 * item id, package id and account name from the query string. On initialization it awaits the
 * shared menu defaults and uses them to fill in either id the URL left out. The account name has
 * no such fallback.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.Tabs;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Shared;
using TalleRex.Core.WebPortal.Shared.Consts;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.Contacts.Edit;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/organizations/exchange-online/contacts/edit")]
public partial class Index : ComponentBase
{
    //------------------------------------------------------- Injections BEGIN

    [Inject]
    private IStringLocalizer<Index> Loc { get; set; } = null!;

    [Inject]
    private IJSRuntime JS { get; set; } = null!;

    [Inject]
    private IconsService Icon { get; set; } = null!;

    [Inject]
    private MenuSingleton Menu { get; set; } = null!;

    [Inject]
    private IExchangeOnlineContactsController ExchangeOnlineController { get; set; } = null!;

    [Inject]
    private NavigationManager NavigationManager { get; set; } = null!;

    //------------------------------------------------------- Parameters BEGIN

    [Parameter, SupplyParameterFromQuery(Name = "orgItemId")]
    public int? OrgItemId { get; set; }

    [Parameter, SupplyParameterFromQuery(Name = "packageId")]
    public int? PackageId { get; set; }


    [Parameter, SupplyParameterFromQuery(Name = "accountName")]
    public string? AccountName { get; set; }

    //------------------------------------------------------- Properties BEGIN

    private bool IsLoading
    {
        get => _isLoading;
        // Assigning this property calls StateHasChanged, so toggling the loading flag re-renders
        // the page at once instead of waiting for the next render cycle.
        set
        {
            _isLoading = value;
            StateHasChanged();
        }
    }

    private bool _isLoading;
    /// <summary>
    /// These are the two settings tabs the contact editor can switch between.
    /// </summary>
    private enum Tabs
    {
        GeneralSettings,
        MailFlowSettings
    }

    protected override async Task OnInitializedAsync()
    {
        await InitDefaultsAsync();
    }

    private async Task InitDefaultsAsync()
    {
        // The defaults are awaited before either id is resolved, so initialization finishes only
        // after the menu data is available.
        var initMenuDefaults = await Menu.Defaults.Value;

        // The ??= fallback applies only to a missing value: with ?orgItemId=5 the id stays 5,
        // while with no orgItemId it takes the menu's OrgId.
        OrgItemId ??= initMenuDefaults.OrgId;
        PackageId ??= initMenuDefaults.PackageId;
    }
}
