/*
 * Renders an organization tab as a users block with counts and status links, followed by a list of
 * navigation links. Each link appears only when the inherited MenuItems contains its Control key.
 * OnInitializedAsync fills the four count fields through the exchange-account and deleted-users
 * controllers, each call gated on the current user's permissions. While it runs, _isLoading makes
 * BuildRenderTree show a spinner instead of the users block. The three render helpers wrap their
 * output in a region, so their own sequence numbers can start at zero without clashing with the
 * caller's.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.DeletedUsers;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Control = TalleRex.Core.WebPortal.Shared.Consts.Control;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.Home.Components.Widgets.Tabs;

public class OrganizationTab : BaseTab
{
    /// <summary>
    /// Every element gets this value as a valueless attribute so that scoped stylesheet rules keyed
    /// on it match; helpers and child fragments repeat it for the same reason.
    /// </summary>
    private const string ScopeId = "b-mj7eny5kco";

    /// <summary>
    /// The counts start at zero and stay zero when OrgItemId is null or the matching permission is
    /// missing, so the rendered numbers cannot tell "none" apart from "not fetched".
    /// </summary>
    private int _totalUsersCount;
    private int _deletedUsersCount;
    private int _activeUsersCount;
    private int _disabledUsersCount;

    /// <summary>
    /// This flag is true only while OnInitializedAsync is fetching; it selects the spinner branch
    /// in BuildRenderTree.
    /// </summary>
    private bool _isLoading;

    [Inject]
    private AuthStateProvider AuthStateProvider { get; set; }

    [Inject]
    private IExchangeAccountController ExchangeAccountController { get; set; }

    [Inject]
    private IDeletedUsersController DeletedUsersController { get; set; }

    /// <summary>
    /// Sequence numbers are literal constants that let the renderer diff frames between renders, so
    /// each must stay fixed to its source position and never be computed at runtime.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "organization");
        builder.AddAttribute(2, ScopeId);

        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "users");
        builder.AddAttribute(5, ScopeId);
        // Only the users block is swapped for the spinner; the links block below does not depend
        // on loading and renders straight away.
        if (_isLoading)
        {
            builder.OpenComponent<Spinner>(6);
            builder.AddComponentParameter(7, "DisplayLabel", true);
            builder.AddComponentParameter(8, "Class", "spinner");
            builder.CloseComponent();
        }
        else
        {
            if (MenuItems.Contains(Control.SpaceExchangeServer_Users))
            {
                builder.OpenElement(9, "div");
                builder.AddAttribute(10, "class", "user-counts");
                builder.AddAttribute(11, ScopeId);
                AddUserCount(builder, 12, _totalUsersCount, "TotalUsers");
                // The deleted count shows whenever the Users menu item is present, but it is
                // fetched only under the DeletedUsers permission. Such a user without that
                // permission sees 0 here.
                AddUserCount(builder, 13, _deletedUsersCount, "DeletedUsers");
                builder.CloseElement();
            }

            builder.OpenElement(14, "div");
            builder.AddAttribute(15, "class", "user-statuses");
            builder.AddAttribute(16, ScopeId);
            if (MenuItems.Contains(Control.SpaceExchangeServer_Users))
            {
                // The active and disabled status links both navigate to the same Users page; only
                // the CSS modifier, count and title differ.
                AddStatusLink(builder, 17, BuildUrl(Control.SpaceExchangeServer_Users), "accounts__status accounts__status--active", _activeUsersCount, "ActiveUsers");
            }
            if (MenuItems.Contains(Control.SpaceExchangeServer_Users))
            {
                AddStatusLink(builder, 18, BuildUrl(Control.SpaceExchangeServer_Users), "accounts__status accounts__status--inactive", _disabledUsersCount, "DisabledUsers");
            }
            builder.CloseElement();
        }
        builder.CloseElement();

        builder.OpenElement(19, "div");
        builder.AddAttribute(20, "class", "links");
        builder.AddAttribute(21, ScopeId);
        if (MenuItems.Contains(Control.SpaceExchangeServer_Users))
        {
            AddLink(builder, 22, BuildUrl(Control.SpaceExchangeServer_Users), "brilalin-active-user", "ActiveUsers");
        }
        if (MenuItems.Contains(Control.SpaceExchangeServer_OrganizationHome))
        {
            AddLink(builder, 23, BuildUrl(Control.SpaceExchangeServer_OrganizationHome), "brilalin-statistic", "OrganizationStatistics");
        }
        if (MenuItems.Contains(Control.SpaceExchangeServer_OrganizationSettingsPasswordSettings))
        {
            AddLink(builder, 24, BuildUrl(Control.SpaceExchangeServer_OrganizationSettingsPasswordSettings), "brilalin-security", "PasswordPolicy");
        }
        if (MenuItems.Contains(Control.SpaceExchangeServer_DeletedUsers))
        {
            AddLink(builder, 25, BuildUrl(Control.SpaceExchangeServer_DeletedUsers), "brilalin-cross-user", "DeletedUsers");
        }
        if (MenuItems.Contains(Control.SpaceExchangeServer_UsersReport))
        {
            AddLink(builder, 26, BuildUrl(Control.SpaceExchangeServer_UsersReport), "brilalin-time-user", "UsersReport");
        }
        if (MenuItems.Contains(Control.SpaceExchangeServer_Locations))
        {
            AddLink(builder, 27, BuildUrl(Control.SpaceExchangeServer_Locations), "brilalin-location-map", "Locations");
        }
        if (MenuItems.Contains(Control.SpaceExchangeServer_Organizations))
        {
            AddLink(builder, 28, BuildUrl(Control.SpaceExchangeServer_Organizations), "brilalin-simple-castle", "HostedOrganizations");
        }
        if (MenuItems.Contains(Control.SpaceExchangeServer_DevicesRemoteUsers))
        {
            AddLink(builder, 29, BuildUrl(Control.SpaceExchangeServer_DevicesRemoteUsers), "brilalin-protected-user", "ADSyncUsers");
        }
        if (MenuItems.Contains(Control.SpaceExchangeServer_AllLocationsIpAddresses))
        {
            AddLink(builder, 30, BuildUrl(Control.SpaceExchangeServer_AllLocationsIpAddresses), "brilalin-location-ip", "LocationsIPAddresses");
        }
        if (MenuItems.Contains(Control.SpaceExchangeServer_OrganizationSettingsGeneralSettings))
        {
            AddLink(builder, 31, BuildUrl(Control.SpaceExchangeServer_OrganizationSettingsGeneralSettings), "brilalin-gear", "GeneralSettings");
        }
        if (MenuItems.Contains(Control.SpaceExchangeServer_SecurGroups))
        {
            AddLink(builder, 32, BuildUrl(Control.SpaceExchangeServer_SecurGroups), "brilalin-employees", "Groups");
        }
        // This else-if shows at most one Domains link: the Domains key wins, and OrgDomains is
        // used only when Domains is absent.
        if (MenuItems.Contains(Control.SpaceExchangeServer_Domains))
        {
            AddLink(builder, 33, BuildUrl(Control.SpaceExchangeServer_Domains), "brilalin-www", "Domains");
        }
        else if (MenuItems.Contains(Control.SpaceExchangeServer_OrgDomains))
        {
            AddLink(builder, 34, BuildUrl(Control.SpaceExchangeServer_OrgDomains), "brilalin-www", "Domains");
        }
        if (MenuItems.Contains(Control.SpaceExchangeServer_UserRoleDefinitions))
        {
            AddLink(builder, 35, BuildUrl(Control.SpaceExchangeServer_UserRoleDefinitions), "brilalin-search-list", "UserRoles");
        }
        if (MenuItems.Contains(Control.SpaceExchangeServer_OrganizationIntegrations))
        {
            AddLink(builder, 36, BuildUrl(Control.SpaceExchangeServer_OrganizationIntegrations), "brilalin-cloud", "Integrations");
        }
        builder.CloseElement();

        builder.CloseElement();
    }

    /// <summary>
    /// Draws one value-and-description pair. The region scopes sequences 0 to 10, so a call site
    /// needs only a single unique sequence (12 or 13 above).
    /// </summary>
    private void AddUserCount(RenderTreeBuilder builder, int sequence, int value, string descriptionKey)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "user-counts__item");
        builder.AddAttribute(2, ScopeId);
        builder.OpenElement(3, "span");
        builder.AddAttribute(4, "class", "user-counts__value");
        builder.AddAttribute(5, ScopeId);
        builder.AddContent(6, value);
        builder.CloseElement();
        builder.OpenElement(7, "span");
        builder.AddAttribute(8, "class", "user-counts__description");
        builder.AddAttribute(9, ScopeId);
        builder.AddContent(10, LocalizationHelper.Localize(this, descriptionKey));
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Builds a LinkButton whose ChildContent fragment captures count and titleKey. The fragment's
    /// sequences 4 to 11 are written by the child builder when the fragment runs, not by the outer
    /// builder.
    /// </summary>
    private void AddStatusLink(RenderTreeBuilder builder, int sequence, string url, string cssClass, int count, string titleKey)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<LinkButton>(0);
        builder.AddComponentParameter(1, "Url", url);
        builder.AddComponentParameter(2, "Class", cssClass);
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenElement(4, "span");
            content.AddAttribute(5, "class", "accounts__status-count");
            content.AddAttribute(6, ScopeId);
            content.AddContent(7, count);
            content.CloseElement();
            content.OpenElement(8, "span");
            content.AddAttribute(9, "class", "accounts__status-title");
            content.AddAttribute(10, ScopeId);
            content.AddContent(11, LocalizationHelper.Localize(this, titleKey));
            content.CloseElement();
        }));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Adds a LinkButton with an icon class and the fixed "organizations-item" style. Its only
    /// content is the localized text for titleKey.
    /// </summary>
    private void AddLink(RenderTreeBuilder builder, int sequence, string url, string iconClass, string titleKey)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<LinkButton>(0);
        builder.AddComponentParameter(1, "Url", url);
        builder.AddComponentParameter(2, "IconClass", iconClass);
        builder.AddComponentParameter(3, "Class", "organizations-item");
        builder.AddAttribute(4, "ChildContent", (RenderFragment)(content => content.AddContent(5, LocalizationHelper.Localize(this, titleKey))));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    protected override async Task OnInitializedAsync()
    {
        try
        {
            // The framework renders once when this method first yields at an incomplete await, so
            // setting the flag before any await makes that first render show the spinner.
            _isLoading = true;

            // With no OrgItemId, no controller is called and the finally block immediately ends
            // loading with all counts at zero.
            if (OrgItemId != null)
            {
                var user = await AuthStateProvider.GetCurrentUser();

                // HasFlag tests the Access bit, so any permission value that includes Access
                // passes. A null user skips both fetch blocks.
                if(user != null && user.GetPermission(PeerPerm.SpaceExchangeServerUsers).HasFlag(RoleAccessTypeUi.Access))
                {
                    // The three counts are awaited one after another, so any failure leaves the
                    // later fields at their previous values.
                    _totalUsersCount = await ExchangeAccountController.GetOrganizationUsersCount((int)OrgItemId);
                    _activeUsersCount = await ExchangeAccountController.GetOrganizationActiveUsersCount((int)OrgItemId);
                    _disabledUsersCount = await DeletedUsersController.GetDisabledUsersCount((int)OrgItemId);
                }
                var hasSpaceExchangeServerDeletedUsers = user != null && user.GetPermission(PeerPerm.SpaceExchangeServerDeletedUsers).HasFlag(RoleAccessTypeUi.Access);
                if(hasSpaceExchangeServerDeletedUsers)
                {
                    _deletedUsersCount = await DeletedUsersController.GetDeletedUsersCount((int)OrgItemId);
                }
            }
        }
        finally
        {
            // This block runs even when a controller call throws. The exception still propagates
            // afterwards, so the base OnInitializedAsync call below is then skipped.
            _isLoading = false;
            // Forces a re-render so the counts replace the spinner, because the flag changed after
            // the framework's initial render.
            StateHasChanged();
        }
        await base.OnInitializedAsync();
    }
}
