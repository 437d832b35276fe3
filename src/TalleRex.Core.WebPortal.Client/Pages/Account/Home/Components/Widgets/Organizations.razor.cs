/*
 * Renders a home-page widget that shows one organization's areas as tabs. On initialization,
 * FillTabs builds the list of visible tabs from the menu item's child keys, the current user's
 * permissions, package quotas and server-side checks, then makes the first one active.
 * BuildRenderTree wraps everything in a WidgetLayout whose header offers removal and whose body
 * shows a spinner until loading ends, then a Tabs component. Tab headers come from _tabs in the
 * order they were added, while panels come from TabComponents filtered by _tabs, each hosting the
 * mapped component with the widget's shared parameters.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Client.Pages.Account.Home.Components.Widgets.Tabs;
using TalleRex.Core.WebPortal.Client.Pages.Organizations;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.Tabs;
using TalleRex.Core.WebPortal.Components.Widgets;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Controllers.MicrosoftOnline;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Dto.Menu;
using TalleRex.Core.WebPortal.Dto.Settings.Widgets;
using TalleRex.Core.WebPortal.Dto.Shared.Quota;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Dto.Auth;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.Home.Components.Widgets
{
    public class Organizations : WidgetBase
    {
        /// <summary>
        /// Added as a valueless attribute to both the root div and the loading pane, so both
        /// elements carry the same scope marker.
        /// </summary>
        private const string ScopeId = "b-6h7h059412";

        /// <summary>
        /// Maps each tab to the component its panel hosts. The order here decides panel order,
        /// while the order of _tabs decides header order. A tab that FillTabs can add but that is
        /// missing here gets a header with no panel.
        /// </summary>
        private static readonly (OrganizationTabs Tab, Type Component)[] TabComponents =
        [
            (OrganizationTabs.Organization, typeof(OrganizationTab)),
            (OrganizationTabs.Azure, typeof(AzureTab)),
            (OrganizationTabs.Microsoft365, typeof(Microsoft365Tab)),
            (OrganizationTabs.Exchange, typeof(ExchangeTab)),
            (OrganizationTabs.ExchangeOnline, typeof(ExchangeOnlineTab)),
            (OrganizationTabs.SharePointOnline, typeof(SharePointOnlineTab)),
            (OrganizationTabs.MicrosoftTeams, typeof(MicrosoftTeamsTab)),
            (OrganizationTabs.CloudFolders, typeof(CloudFoldersTab)),
            (OrganizationTabs.RDS, typeof(RDSTab)),
            (OrganizationTabs.Devices, typeof(DevicesTab)),
            (OrganizationTabs.Backups, typeof(BackupsTab)),
            (OrganizationTabs.Security, typeof(SecurityTab))
        ];

        /// <summary>
        /// Stays false until FillTabs has finished or thrown. Until then RenderBody draws only the
        /// spinner.
        /// </summary>
        private bool _isLoaded;

        /// <summary>
        /// Filled once during initialization, in the fixed order of the checks in FillTabs. Each
        /// tab is checked once, so it holds no duplicates.
        /// </summary>
        private readonly List<OrganizationTabs> _tabs = [];
        /// <summary>
        /// Keeps the enum's default value when no tab qualifies. Otherwise it is the first added
        /// tab, and later it is whatever the user selected.
        /// </summary>
        private OrganizationTabs _activeTab;

        [Inject]
        protected IPackageQuotasController PackageQuotasController { get; set; }

        [Inject]
        protected IOrganizationSharedController OrganizationSharedController { get; set; }

        [Inject]
        protected IUserOffice365LicensesController UserOffice365LicensesController { get; set; }

        [Inject]
        protected IMicrosoftOnlineSharedController MicrosoftOnlineSharedController { get; set; }

        [Inject] 
        protected IDevicesController DevicesController { get; set; }
        
        [Inject]
        protected AuthStateProvider AuthStateProvider { get; set; }

        /// <summary>
        /// Sets the loaded flag in finally, so a failure in any controller call is shown as a toast
        /// and the spinner is still replaced, with whatever tabs were added before the throw. The
        /// base initialization is awaited only after the tabs are built.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            try
            {
                await FillTabs();

            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(Js, ex);
            }
            finally
            {
                _isLoaded = true;
                StateHasChanged();
            }

            await base.OnInitializedAsync();
        }

        private async Task FillTabs()
        {
            // Without both ids no tab is added, and the body renders a Tabs component with no
            // items.
            if (!PackageId.HasValue || !OrgItemId.HasValue)
            {
                return;
            }

            if (PackageId.HasValue)
            {
                // The quota request is sent before the MenuItem check, so it runs even when
                // MenuItem is null. Its result is read only by the Security check below.
                if (OrgItemId.HasValue)
                {
                    // quotas
                    var quotasRights =
                        await PackageQuotasController.PackageHasQuotas(
                            PackageId.Value,
                            [QuotaUi.O365ProjectedUsers, QuotaUi.O365AllocatedUsers]);

                    // A null MenuItem leaves _tabs empty and _activeTab at its default.
                    if (MenuItem != null)
                    {
                        // Child items without a key are ignored. The keys go into a set because
                        // each check below is a membership lookup.
                        var menuItems = MenuItem.Items
                            .Where(x => x.Key.HasValue)
                            .Select(x => x.Key)
                            .ToHashSet();

                        // Tabs are appended in the order of these checks, which becomes the header
                        // order.
                        if (menuItems.Contains(MenuItemKey.Organizations_Organization))
                        {
                            _tabs.Add(OrganizationTabs.Organization);
                        }

                        if (menuItems.Contains(MenuItemKey.Organizations_Azure))
                        {
                            _tabs.Add(OrganizationTabs.Azure);
                        }

                        if (menuItems.Contains(MenuItemKey.Organizations_Microsoft365))
                        {
                            _tabs.Add(OrganizationTabs.Microsoft365);
                        }

                        if (menuItems.Contains(MenuItemKey.Organizations_Exchange))
                        {
                            _tabs.Add(OrganizationTabs.Exchange);
                        }

                        if (menuItems.Contains(MenuItemKey.Organizations_ExchangeOnline))
                        {
                            _tabs.Add(OrganizationTabs.ExchangeOnline);
                        }
                        
                        if (menuItems.Contains(MenuItemKey.Organizations_SharePointOnline))
                        {
                            _tabs.Add(OrganizationTabs.SharePointOnline);
                        }

                        if (menuItems.Contains(MenuItemKey.Organizations_MicrosoftTeams))
                        {
                            _tabs.Add(OrganizationTabs.MicrosoftTeams);
                        }

                        if (menuItems.Contains(MenuItemKey.Organizations_CloudFolders))
                        {
                            _tabs.Add(OrganizationTabs.CloudFolders);
                        }

                        if (menuItems.Contains(MenuItemKey.Organizations_RDS))
                        {
                            _tabs.Add(OrganizationTabs.RDS);
                        }

                        // The user is fetched once and reused for the Devices and Security
                        // permission checks.
                        var loggedUser = await AuthStateProvider.GetCurrentUser();
                        // Devices needs the menu key, read permission and a positive server check.
                        // Because of the && and the nesting, the server call is made only when the
                        // first two pass.
                        if (menuItems.Contains(MenuItemKey.Organizations_Devices) &&
                            AuthHelper.HasPermission(loggedUser, PeerPerm.SpaceExchangeServerDevices, RoleAccessTypeUi.Read))
                        {
                            if (await DevicesController.CheckDevicesAccess(OrgItemId.Value))
                            {
                                _tabs.Add(OrganizationTabs.Devices);
                            }
                        }

                        // Checked after Devices, so a visible Backups tab follows Devices in the
                        // header order.
                        if (menuItems.Contains(MenuItemKey.Organizations_Backups))
                        {
                            _tabs.Add(OrganizationTabs.Backups);
                        }

                        // security
                        if (AuthHelper.HasPermission(
                                loggedUser,
                                PeerPerm.SpaceExchangeServerOrganizationOffice365SecuritySettings,
                                RoleAccessTypeUi.Read) &&
                            quotasRights[QuotaUi.O365ProjectedUsers] &&
                            quotasRights[QuotaUi.O365AllocatedUsers]
                        )
                        {
                            // Security does not depend on any menu key. It needs read permission,
                            // both quotas, a tenant id and a Microsoft Online service for the
                            // organization, and the service lookup runs only after the other
                            // conditions pass.
                            if (OrgItemId.HasValue)
                            {
                                if (O365TenantId.HasValue)
                                {
                                    var hasO365Account = await MicrosoftOnlineSharedController.HasMicrosoftOnlineService(OrgItemId.Value);

                                    if (hasO365Account)
                                    {
                                        _tabs.Add(OrganizationTabs.Security);
                                    }
                                }
                            }
                        }

                        // For example, if the menu holds only the Exchange and Backups keys, _tabs
                        // becomes [Exchange, Backups] and Exchange starts active.
                        if (_tabs.Any())
                        {
                            _activeTab = _tabs.First();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sequence numbers are constant literals so the renderer can match frames between renders.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "organizations");
            builder.AddAttribute(2, ScopeId);
            builder.OpenComponent<WidgetLayout>(3);
            builder.AddComponentParameter(4, "Title", LocalizationHelper.Localize(this, "Title"));
            // Header and body are passed as delegates, so they are re-run on each render and read
            // the current _isLoaded and _activeTab.
            builder.AddAttribute(5, "HeaderContent", (RenderFragment)RenderHeader);
            builder.AddAttribute(6, "BodyContent", (RenderFragment)RenderBody);
            builder.CloseComponent();
            builder.CloseElement();
        }

        private void RenderHeader(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Options>(0);
            builder.AddComponentParameter(1, "OnRemove", EventCallback.Factory.Create(this, () => Remove("Organizations")));
            builder.CloseComponent();
        }

        private void RenderBody(RenderTreeBuilder builder)
        {
            // While loading, only this pane and spinner are emitted, and the method returns before
            // the tabs.
            if (!_isLoaded)
            {
                builder.OpenElement(0, "div");
                builder.AddAttribute(1, "class", "tab-pane");
                builder.AddAttribute(2, ScopeId);
                builder.OpenComponent<Spinner>(3);
                builder.CloseComponent();
                builder.CloseElement();
                return;
            }

            // Sequence numbers continue from 4 so the spinner branch and the tabs branch never
            // share numbers.
            builder.OpenComponent<Tabs<OrganizationTabs>>(4);
            builder.AddComponentParameter(5, "EnableMobileMode", (bool?)true);
            builder.AddComponentParameter(6, "SelectedTabId", _activeTab);
            // Writes the selection back, so a later render passes the user's choice as
            // SelectedTabId instead of resetting to the first tab.
            builder.AddComponentParameter(7, "SelectedTabIdChanged",
                EventCallback.Factory.Create<OrganizationTabs>(this, value => _activeTab = value));
            builder.AddAttribute(8, "Items", (RenderFragment)RenderTabItems);
            builder.AddAttribute(9, "Content", (RenderFragment)RenderTabPanels);
            builder.CloseComponent();
        }

        private void RenderTabItems(RenderTreeBuilder builder)
        {
            // Emits one header per visible tab, labeled by localizing the enum value. Each lambda
            // captures its own loop variable, so every header gets its own label.
            foreach (var tab in _tabs)
            {
                builder.OpenComponent<Tab<OrganizationTabs>>(0);
                builder.AddComponentParameter(1, "Id", tab);
                builder.AddAttribute(2, "ChildContent",
                    (RenderFragment)(content => content.AddContent(0, LocalizationHelper.Localize(tab))));
                builder.CloseComponent();
            }
        }

        private void RenderTabPanels(RenderTreeBuilder builder)
        {
            // Walks TabComponents rather than _tabs and skips tabs that FillTabs did not add. This
            // emits a panel for every visible tab, not only the active one.
            foreach (var (tab, component) in TabComponents)
            {
                if (!_tabs.Contains(tab))
                {
                    continue;
                }

                builder.OpenComponent<TabPanel<OrganizationTabs>>(0);
                builder.AddComponentParameter(1, "Id", tab);
                builder.AddAttribute(2, "ChildContent",
                    (RenderFragment)(content => RenderTabContent(content, component)));
                builder.CloseComponent();
            }
        }

        /// <summary>
        /// Opens the component by its runtime type and passes the same five parameters to every tab
        /// component. Each mapped type must accept all five names, because Blazor throws when a
        /// component receives a parameter it does not declare and does not capture unmatched
        /// values.
        /// </summary>
        private void RenderTabContent(RenderTreeBuilder builder, Type component)
        {
            builder.OpenComponent(0, component);
            builder.AddComponentParameter(1, "UserId", UserId);
            builder.AddComponentParameter(2, "PackageId", PackageId);
            builder.AddComponentParameter(3, "OrgItemId", OrgItemId);
            builder.AddComponentParameter(4, "Settings", Settings);
            builder.AddComponentParameter(5, "MenuItems", MenuItems);
            builder.CloseComponent();
        }
    }
}
