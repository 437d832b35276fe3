/*
 * Blazor page that lists the Exchange Online mailboxes of an organization package in a table, with
 * dropdown filters for location and archive state. On initialization it reads whether the current
 * user may read email security routes, builds the shared Filter from the query parameters, and
 * fills both dropdowns. The table loads rows through GetExchangeOnlineMailboxesPaged, which sends
 * Filter and PackageId to the controller. Choosing a dropdown value changes Filter and then
 * reloads the table, so the next load uses the new value. Opening an email tab first requests an
 * auth ticket and then opens the tab through JS interop.
 */
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.Organizations;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.Tooltip;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.Mailboxes.TableActions;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.Shared;
using TalleRex.Core.WebPortal.Client.ApiProxies;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Controllers.Shared.Mail;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Shared.Mail;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using System.Linq.Expressions;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.Mailboxes;

[Authorize]
[Layout(typeof( MainLayout ))]
[Route( "/organizations/exchange-online/mailboxes/index" )]
public partial class Index : IAsyncDisposable
{
    #region Service

    [Inject]
    private AuthStateProvider AuthStateProvider { get; set; } = null!;

    [Inject]
    private IActiveUsersIndexController ActiveUsersIndexController { get; set; } = null!;

    [Inject]
    private IconsService I { get; set; } = null!;

    [Inject]
    private IStringLocalizer<Index> Loc { get; set; } = null!;

    [Inject]
    private IStringLocalizer<EOMailboxRow> LocMailboxRow { get; set; } = null!;

    [Inject]
    private IStringLocalizer<EOMailboxTablePagedFilter> LocFilter { get; set; } = null!;

    [Inject]
    private IInnerJS<Index> Js { get; set; } = null!;

    [Inject]
    private IOrganizationSharedController OrganizationSharedController { get; set; } = null!;

    [Inject]
    private IExchangeOnlineMailboxController ExchangeOnlineMailboxController { get; set; } = null!;

    [Inject]
    private IEmailSecurityController EmailSecurityController { get; set; } = null!;
    #endregion Service

    [Parameter]
    [SupplyParameterFromQuery(Name = "packageId")]
    public int PackageId { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "orgItemId")]
    public int OrgItemId { get; set; }

    [Parameter]
    [SupplyParameterFromQuery( Name = "userId" )]
    public int UserId { get; set; }

    /// <summary>
    /// The cast throws InvalidCastException if the injected controller does not implement
    /// ICancellableProxy, but only when this property is read.
    /// </summary>
    private ICancellableProxy<IActiveUsersIndexController> ActiveUsersIndexProxy => (ICancellableProxy<IActiveUsersIndexController>)ActiveUsersIndexController;

    private ISimpleTable _table = null!;

    private List<DropdownSelectorItem<int>> _locationItems = [];
    private List<DropdownSelectorItem<EOMailboxArchiveFilter>> _archiveItems = [];
    private int _mailboxesCount = 0;
    /// <summary>
    /// One filter object is shared by the dropdown handlers and the table loader and is changed in
    /// place. It is created in GetFilter before any load runs.
    /// </summary>
    private EOMailboxTablePagedFilter Filter { get; set; } = null!;

    private RunspaceCacheIndicator _runspaceCacheIndicator = null!;

    private bool _hasPermEmailSecurityRoutes;

    protected override async Task OnInitializedAsync()
    {
        AuthUser? authUser = await AuthStateProvider.GetCurrentUser();
        // HasFlag is true whenever the Read bit is set, so an access value that combines Read with
        // other bits also grants permission.
        _hasPermEmailSecurityRoutes = AuthHelper.GetPermission( authUser, PeerPerm.EmailSecurityRoutes ).HasFlag( RoleAccessTypeUi.Read );

        // Query parameters are bound before OnInitializedAsync, so OrgItemId already holds the
        // query value when it is copied into the filter.
        GetFilter();
        LoadArchiveItems();
        await LoadLocations();

        await base.OnInitializedAsync();
    }

    private async Task LoadLocations()
    {
        // The value -1 means all locations and matches the initial LocationForFilter set in
        // GetFilter, so the first load is unfiltered.
        List<DropdownSelectorItem<int>> items = [
            new DropdownSelectorItem<int>( -1, Loc[ "AllLocations" ], false )
        ];

        // Any failure in the lookup is swallowed, and the dropdown then holds only the
        // all-locations entry.
        try
        {
            OrganizationLocationUi[]? locations = await OrganizationSharedController.GetOrganizationLocationsFromDb( OrgItemId );
            if ( locations != null )
            {
                // Entries with an Id of zero or less are dropped. A location without a name shows
                // its Id instead, so Id 7 appears as "7".
                items.AddRange( locations
                    .Where( l => l.Id > 0 )
                    .Select( l => new DropdownSelectorItem<int>( l.Id, l.LocationName ?? l.Id.ToString(), false ) ) );
            }
        }
        catch {  }

        _locationItems = items;
    }

    private void LoadArchiveItems()
    {
        // There is one dropdown entry per enum value, in the order that Enum.GetValues returns,
        // which is the order of the underlying values.
        _archiveItems = Enum.GetValues<EOMailboxArchiveFilter>()
            .Select( f => new DropdownSelectorItem<EOMailboxArchiveFilter>( f, LocalizationHelper.Localize( f ), false ) )
            .ToList();
    }

    private async Task OnLocationSelected( int value )
    {
        // The filter is updated before the reload because the table loader reads Filter when it
        // fetches rows.
        Filter.LocationForFilter = value;
        await _table.Reload();
    }

    private async Task OnArchiveFilterSelected( EOMailboxArchiveFilter value )
    {
        Filter.ArchiveFilter = value;
        await _table.Reload();
    }

    #region LoadMailboxes
    private async Task<EOMailboxRow[]> GetExchangeOnlineMailboxesPaged()
    {
        try
        {
            EOMailboxRow[] mailboxes = await ExchangeOnlineMailboxController.GetExchangeOnlineMailboxesPaged( Filter, PackageId );
            // This holds the length of the returned array, which is the number of rows just
            // loaded.
            _mailboxesCount = mailboxes.Length;
            // The cache indicator is refreshed after each successful load, and StateHasChanged
            // re-renders the page so the new count appears.
            await _runspaceCacheIndicator.Refresh();
            StateHasChanged();
            return mailboxes;
        }
        catch ( Exception ex )
        {
            // On failure the user sees a toast and the table gets an empty array instead of an
            // exception.
            await ErrorHelper.ToastError( Js, ex, Loc[ "CaughtException" ] );
            return [];
        }
    }

    #endregion LoadMailboxes

    #region Email Security

    private async Task OpenNewEmailTab( string primaryEmail )
    {
        try
        {
            // The ticket is requested for the mailbox's primary email address under the current
            // package.
            EmailSecurityResultUi ticket = await EmailSecurityController.GetAuthTicket( PackageId, EmailSecurityAuthType.ByPrimaryEmail, primaryEmail );

            if ( ticket.Status == EmailSecurityStatusUi.Ok )
            {
                //Open new tab
                await Js.InnerInvokeVoidAsync( "openNewEmailTab", ticket.Result );
            }
            else
            {
                // A non-Ok status is turned into an exception whose message is the ticket's
                // Result, so it reaches the same error toast as a failed call.
                throw new ArgumentException( ticket.Result );
            }
        }
        catch ( Exception ex )
        {
            await ErrorHelper.ToastError( Js, ex, Loc[ "CaughtException" ] );
        }
    }

    #endregion Email Security

    private async Task ReloadTable()
    {
        // This wrapper lets markup and child components trigger a reload without reaching into
        // _table.
        await _table.Reload();
    }

    private void GetFilter()
    {
        // A new filter is built for this organization with the all-locations sentinel, replacing
        // any earlier Filter instance.
        Filter = new EOMailboxTablePagedFilter { OrgItemId = OrgItemId, LocationForFilter = -1 };
    }

    public async ValueTask DisposeAsync()
    {
        // Disposing the page disposes its JS interop wrapper.
        await Js.DisposeAsync();
    }
}
