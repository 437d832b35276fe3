/*
 * Shows an organization's Exchange mailboxes in a paged table, with a location filter, a link into
 * the email security portal and a delete action for each row. On start it reads the user's email
 * security permission, builds the default filter, then loads the organization's users and the
 * location choices. Page requests send the single shared Filter object, so changing the location
 * changes that object and reloads the table. Most failures are shown as toast messages instead of
 * being thrown.
 */
using System.Globalization;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Client.ApiProxies;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.Mailboxes.Components;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.Organizations;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Controllers.Shared.Mail;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Shared;
using TalleRex.Core.WebPortal.Dto.Shared.Mail;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.Mailboxes;

[Authorize]
[Layout(typeof(MainLayout))]
public partial class Index : ComponentBase
{
    /// <summary>
    /// Read from the "packageId" query value and used for the auth ticket request and the delete
    /// URL.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "packageId")]
    public int PackageId { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "orgItemId")]
    public int OrgItemId { get; set; }

    /// <summary>
    /// Reloaded and read for selected rows, so it must be set before OnLocationSelected,
    /// ReloadTable or GetSelectedUsers run.
    /// </summary>
    private SimpleTable<MailboxRow> _table = default!;

    /// <summary>
    /// True only when the user's permission for email security routes includes the View flag.
    /// </summary>
    private bool _hasPermEmailSecurityRoutes;

    [Inject]
    public IMailboxesController MailboxController { get; set; } = default!;

    [Inject]
    public IInnerJS<Index> Js { get; set; } = default!;


    [Inject]
    private IActiveUsersIndexController ActiveUsersIndexController { get; set; } = default!;

    [Inject]
    private IOrganizationSharedController OrganizationSharedController { get; set; } = default!;

    [Inject]
    private IEmailSecurityController EmailSecurityController { get; set; } = default!;

    [Inject]
    private NavigationManager NavigationManager { get; set; } = default!;

    [Inject]
    private AuthStateProvider AuthStateProvider { get;  set; } = default!;

    /// <summary>
    /// Created by GetFilter and changed in place, so every later page request uses the latest
    /// location.
    /// </summary>
    private MailboxTablePagedFilter Filter { get; set; } = default!;

    /// <summary>
    /// Starts empty, so GetSelectedUsers returns no users when GetUsers fails.
    /// </summary>
    private OrganizationUserUi[] _organizationUsers = [];

    /// <summary>
    /// The cast runs each time the property is read and throws if the injected controller does not
    /// implement the cancellable proxy.
    /// </summary>
    private ICancellableProxy<IActiveUsersIndexController> ActiveUsersIndexProxy => (ICancellableProxy<IActiveUsersIndexController>)ActiveUsersIndexController;

    protected override async Task OnInitializedAsync()
    {
        try
        {
            var authUser = await AuthStateProvider.GetCurrentUser();
            _hasPermEmailSecurityRoutes = 
                AuthHelper.GetPermission(authUser, PeerPerm.EmailSecurityRoutes)
                    .HasFlag(RoleAccessTypeUi.View);

            // Filter must exist before the table asks for a page, because the fetch passes it on
            // as it is.
            GetFilter();
            _organizationUsers = await MailboxController.GetUsers(OrgItemId);
            // LoadLocations handles its own failures, so only the user lookup or the user and
            // permission reads reach the catch below.
            await LoadLocations();
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e);
        }

        await base.OnInitializedAsync();
    }

    private async Task<MailboxRow[]> GetExchangeServerMailboxesPaged()
    {
        try
        {
            var result = await MailboxController.GetExchangeServerMailboxesPaged(Filter);
            // Asks for a re-render once the rows have arrived.
            StateHasChanged();
            return result;
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e);
            // An empty array lets the table show no rows instead of failing.
            return [];
        }
    }

    private List<DropdownSelectorItem<int>> _locationItems = [];

    private async Task LoadLocations()
    {
        // The -1 entry means all locations and matches the LocationForFilter default in GetFilter.
        var items = new List<DropdownSelectorItem<int>>
        {
            new(-1, LocalizationHelper.Localize<Index>(this, "AllLocations"))
        };

        try
        {
            var locations = await OrganizationSharedController.GetOrganizationLocationsFromDb(OrgItemId);
            if (locations != null)
            {
                // Ids of zero or below are dropped, so none clashes with -1, and a location with
                // no name shows its id, so id 7 appears as "7".
                items.AddRange(locations
                    .Where(l => l.Id > 0)
                    .Select(l => new DropdownSelectorItem<int>(l.Id, l.LocationName ?? l.Id.ToString())));
            }
        }
        catch
        {
        }

        // The list holds at least the all-locations entry, even when the lookup fails.
        _locationItems = items;
    }

    private async Task OnLocationSelected(int value)
    {
        // The filter is updated before the reload so the next page request carries the chosen
        // location.
        Filter.LocationForFilter = value;
        await _table.Reload(true);
    }

    private async Task ReloadTable()
    {
        await _table.Reload(true);
    }

    private async Task OpenNewEmailTab(string? primaryEmail)
    {
        try
        {
            var res = await EmailSecurityController
                .GetAuthTicket(PackageId, EmailSecurityAuthType.ByPrimaryEmail, primaryEmail);

            // On success Result holds the value passed to the script that opens the tab; on any
            // other status Result becomes the message of the error toast.
            if (res.Status == EmailSecurityStatusUi.Success)
            {
                await Js.InnerInvokeVoidAsync("openNewEmailTab", res.Result);
                return;
            }

            throw new ArgumentException(res.Result);
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e);
        }
    }

    private void GetFilter()
    {
        Filter = new MailboxTablePagedFilter
        {
            OrgItemId = OrgItemId,
            DisplayResourceMailboxes = true,
            DisplaySharedMailboxes = true,
            DisplayUserMailboxes = true,
            LocationForFilter = -1,
        };
    }

    //--UserActions---------
    private async Task OnUserActionsMessage(MessageEventArgs arg)
    {
        // Danger uses the exception toast when an exception is attached, Nothing shows nothing,
        // and every other type, Info included, shows an info toast.
        switch (arg.Type)
        {
            case MessageType.Danger:
                if (arg.Exception is not null)
                    await ErrorHelper.ToastError(Js, arg.Exception, arg.Message);
                else
                    await JsHelper.ToastError(Js, arg.Message!);
                break;
            case MessageType.Warning:
                await JsHelper.ToastWarning(Js, arg.Message!);
                break;
            case MessageType.Nothing:
                break;
            default:
                await JsHelper.ToastInfo(Js, arg.Message!);
                break;
        }
    }

    private OrganizationUserUi[] GetSelectedUsers()
    {
        var mailboxes = _table.Selected.ToArray();

        var users = new List<OrganizationUserUi>();

        foreach (var mailbox in mailboxes)
        {
            // Only the first user with a matching AccountId is taken, and rows with no match are
            // skipped, so the result can be shorter than the selection.
            var user = Array.Find(_organizationUsers,
                o => o.AccountId == mailbox.AccountId);
            if (user != null)
                users.Add(user);
        }

        return users.ToArray();
    }

    private void DeleteMailbox(MailboxRow mailbox)
    {
        // The account id is formatted with the invariant culture so the query value does not
        // depend on the browser's locale.
        NavigationManager.NavigateTo(UrlInfo.BuildUrl(Control.SpaceExchangeServer_MailboxDelete, null, PackageId, OrgItemId, new QueryParams
        {
            {QueryParam.SpaceExchangeServer_All_AccountId, mailbox.AccountId.ToString(CultureInfo.InvariantCulture)}   
        }));
    }
}
