/*
 * Builds a Blazor customer home dashboard. On initialization it works out which widget ids the
 * current user may see, using the menu, package resource groups, permissions and an integration
 * check, and stores them in _widgetList. From that list it computes default GridStack layouts as
 * JSON for a 12-column and a 24-column grid, fills in and saves any empty templates in
 * WidgetSettings, then renders a GridStack whose items are the widgets that are both listed and
 * switched on in the display settings. The layout helpers start from fixed per-widget positions:
 * the 12-column pass regroups widgets into category rows and pairs half-width ones, while the
 * 24-column pass keeps X and closes vertical gaps between rows. IsLoaded stays false, and a
 * spinner shows, until initialization finishes.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared.Organization;
using TalleRex.Core.WebPortal.Components.GridStack;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Settings.Widgets;
using TalleRex.Core.WebPortal.Dto.Users;
using System.Reflection;
using System.Text.Json;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.Home
{
    /// <summary>
    /// Members this class reads but does not declare, such as UserId, PackageId, OrgItemId,
    /// CurrentUser, WidgetSettings, IsLoaded, the controllers and the settings handlers, come from
    /// IndexBase. This class adds widget selection, layout arithmetic and the render tree.
    /// </summary>
    public class HomeCustomer : IndexBase
    {
        /// <summary>
        /// Holds the ids of widgets this user may see and is rebuilt by InitializeWidgetListAsync.
        /// Each id is added at most once per build, because every Add sits in its own condition.
        /// The list order is the order of the checks, not the screen order, since positions come
        /// from the layout tables.
        /// </summary>
        private readonly IList<string> _widgetList = new List<string>();
        /// <summary>
        /// Filled from MenuController. If the fetch fails on the first load it stays null, so every
        /// GetMenuItem call returns null and all menu-gated widgets are dropped.
        /// </summary>
        private TalleRex.Core.WebPortal.Dto.Menu.MenuModel? _menu;
        /// <summary>
        /// These templates place every listed widget regardless of display settings and are passed
        /// to GridStack as DefaultGridTemplate12 and DefaultGridTemplate24. The saved templates in
        /// WidgetSettings are the ones filtered through IsWidgetEnabled.
        /// </summary>
        private string _defaultGridTemplate12 = string.Empty;
        private string _defaultGridTemplate24 = string.Empty;
        /// <summary>
        /// Starts as an empty instance and is replaced only by a non-null package context, so the
        /// cascading value in BuildRenderTree is never null.
        /// </summary>
        private PackageContextUi _packageContext = new PackageContextUi();
        /// <summary>
        /// Set by LoadO365SettingsAsync, and only for a positive OrgItemId. MicrosoftLinks is
        /// listed only when it has a value, and it is passed to both the Organizations and
        /// MicrosoftLinks widgets.
        /// </summary>
        private Guid? _tenantId;
        /// <summary>
        /// Filled by SetSmileBack. The SmileBack widget is listed only when this is non-empty, and
        /// the widget receives it as its ConnectWiseCompanyId parameter.
        /// </summary>
        private string? _connectWiseCompanyId;

        /// <summary>
        /// Top-level menu entries looked up by key in SetMenuItemsAsync; each is null when the menu
        /// or the key is absent. They gate widgets and are passed on as MenuItem parameters.
        /// Domains reuses _accountMenuItem, and Organizations also gets _dashboardsMenuItem as
        /// ExtraMenuItem.
        /// </summary>
        private TalleRex.Core.WebPortal.Dto.Menu.MenuItem? _accountMenuItem;
        private TalleRex.Core.WebPortal.Dto.Menu.MenuItem? _organizationsMenuItem;
        private TalleRex.Core.WebPortal.Dto.Menu.MenuItem? _documentationMenuItem;
        private TalleRex.Core.WebPortal.Dto.Menu.MenuItem? _mailMenuItem;
        private TalleRex.Core.WebPortal.Dto.Menu.MenuItem? _webMenuItem;
        private TalleRex.Core.WebPortal.Dto.Menu.MenuItem? _databasesMenuItem;
        private TalleRex.Core.WebPortal.Dto.Menu.MenuItem? _dashboardsMenuItem;

        /// <summary>
        /// Set by dependency injection and used only for the peer-user Documentation check in
        /// SetMenuItemsAsync.
        /// </summary>
        [Inject] private IDashboardWidgetPermissionsController DashboardWidgetPermissionsController { get; set; }
        /// <summary>
        /// Used to require at least one hosted organization for the package before Organizations is
        /// listed.
        /// </summary>
        [Inject] private IHostedOrganizationsController HostedOrganizationsController { get; set; }

        /// <summary>
        /// The order of steps matters: the widget list must exist before the default layouts are
        /// generated, and the missing saved templates are then filled from that same list.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            // Set before any await, so renders that happen while the loading calls are pending
            // show the spinner rather than widgets built from half-filled state.
            IsLoaded = false;
            // Base initialization runs first, because the steps below read inherited members such
            // as UserId, PackageId, OrgItemId, CurrentUser and WidgetSettings.
            await base.OnInitializedAsync();

            await InitializeWidgetListAsync();

            // With useAllWidgets true, IsWidgetEnabled is skipped, so these defaults position
            // every listed widget even when the display settings hide it.
            _defaultGridTemplate12 = GenerateDefaultLayout(12, _widgetList, useAllWidgets: true);
            _defaultGridTemplate24 = GenerateDefaultLayout(24, _widgetList, useAllWidgets: true);

            // Without WidgetSettings nothing is filled or saved. BuildWidgetItems then shows no
            // widgets, because every display flag reads as null and AddWidget treats null as
            // hidden.
            if (WidgetSettings is not null)
            {
                var needsSave = false;
                // Only an empty template is filled, so an existing saved layout is kept as it is.
                // The filled one uses useAllWidgets false, which leaves out widgets the display
                // settings disable.
                if (string.IsNullOrEmpty(WidgetSettings.GridTemplate12))
                {
                    WidgetSettings.GridTemplate12 = GenerateDefaultLayout(12, _widgetList, useAllWidgets: false);
                    needsSave = true;
                }
                if (string.IsNullOrEmpty(WidgetSettings.GridTemplate24))
                {
                    WidgetSettings.GridTemplate24 = GenerateDefaultLayout(24, _widgetList, useAllWidgets: false);
                    needsSave = true;
                }
                
                // A single save covers both templates, and it runs only when at least one of them
                // was empty.
                if (needsSave)
                {
                    try
                    {
                        await HomeController.SaveUserWidgetSettings(UserId, WidgetSettings);
                    }
                    catch (Exception ex)
                    {
                        // A failed save is only logged. The generated templates stay in the
                        // in-memory WidgetSettings, so this render still uses them.
                        Console.WriteLine($"Error saving default widget layout: {ex.Message}");
                    }
                }
            }

            IsLoaded = true;
        }

        /// <summary>
        /// Rebuilds _widgetList in stages: menu-gated widgets, the tenant lookup, package-group and
        /// permission checks, then the survey integration. The menu fetch, the package block and
        /// SetSmileBack each catch their own errors, so a failure in one of them drops only the
        /// widgets added later in that same block.
        /// </summary>
        private async Task InitializeWidgetListAsync()
        {
            // Clearing first means a second call rebuilds the list instead of appending duplicate
            // ids.
            _widgetList.Clear();
            // AccountInformation is listed unconditionally; every other widget depends on a menu,
            // package, permission or integration check.
            _widgetList.Add("AccountInformation");

            try
            {
                _menu = await MenuController.GetMenu(UserId, PackageId, OrgItemId);
            }
            catch (Exception ex)
            {
                // The user sees a toast and loading continues. On the first load _menu stays null,
                // so SetMenuItemsAsync finds no entries and adds none of its widgets.
                await ErrorHelper.ToastError(
                    Js,
                    ex,
                    $"Sorry, can't show Widgets for UserId {UserId}, PackageId {PackageId}, OrgItemId {OrgItemId}");
            }

            // This has to run after the menu fetch because it reads _menu, and before the package
            // checks because they test _organizationsMenuItem.
            await SetMenuItemsAsync();
            // The tenant lookup needs the Organizations menu entry, and its result gates
            // MicrosoftLinks in the package block, so it must come before that block.
            if (_organizationsMenuItem is not null)
            {
                await LoadO365SettingsAsync(OrgItemId);
            }

            // An exception anywhere in this block skips every later addition in it. For example, a
            // failing hosted-organizations call also drops Domains and HostingSpaces.
            try
            {
                // Group-based widgets need a package. Without PackageId, only HostingSpaces can
                // still be added further down.
                if (PackageId.HasValue)
                {
                    var packageContext = await PackageController.GetPackageContext(PackageId.Value);
                    // A null context leaves the previous _packageContext in place, which on the
                    // first load is the empty instance.
                    if (packageContext is not null)
                    {
                        _packageContext = packageContext;
                    }

                    // When Groups is null, all four group checks are skipped.
                    if (_packageContext.Groups is not null)
                    {
                        // MicrosoftLinks needs all five of these: the OrganizationsDomains group,
                        // an OrgItemId, a tenant id from LoadO365SettingsAsync, the Organizations
                        // menu entry, and the view permission checked here. If any one is missing,
                        // the widget is left out.
                        if (_packageContext.Groups.Contains(ResourceGroupsUi.OrganizationsDomains) &&
                            OrgItemId.HasValue &&
                            _tenantId.HasValue &&
                            _organizationsMenuItem is not null &&
                            AuthHelper.HasPermission(CurrentUser, PeerPerm.ViewTasks, RoleAccessTypeUi.View))
                        {
                            _widgetList.Add("MicrosoftLinks");
                        }

                        // HyperV needs its resource group plus the view permission checked here.
                        if (_packageContext.Groups.Contains(ResourceGroupsUi.HyperV) &&
                            AuthHelper.HasPermission(CurrentUser, PeerPerm.Fax, RoleAccessTypeUi.View))
                        {
                            _widgetList.Add("HyperV");
                        }

                        // Organizations needs the HostedOrganizations group and the Organizations
                        // menu entry, then an OrgItemId and at least one hosted organization.
                        if (_packageContext.Groups.Contains(ResourceGroupsUi.HostedOrganizations) &&
                            _organizationsMenuItem is not null)
                        {
                            if (OrgItemId.HasValue)
                            {
                                // Asks only for the package's own organizations (recursive false).
                                // A null result makes orgs?.Length > 0 false, just as an empty
                                // array does, so either leaves Organizations out.
                                var orgs = await HostedOrganizationsController.GetHostedOrganizations(PackageId.Value, recursive: false);
                                if (orgs?.Length > 0)
                                {
                                    _widgetList.Add("Organizations");
                                }
                            }
                        }

                        // Domains needs its resource group and the view permission checked here.
                        if (_packageContext.Groups.Contains(ResourceGroupsUi.Domains) &&
                            AuthHelper.HasPermission(CurrentUser, PeerPerm.DomainContactsUpdated, RoleAccessTypeUi.View))
                        {
                            _widgetList.Add("Domains");
                        }
                    }
                }

                // This runs for every user, whether or not PackageId is set. HostingSpaces appears
                // when the user has at least one package and the view permission.
                var packages = await PackageController.GetMyPackages(UserId);
                if (packages?.Length > 0 &&
                    AuthHelper.HasPermission(CurrentUser, PeerPerm.HostedHostingSpacesCreated, RoleAccessTypeUi.View))
                {
                    _widgetList.Add("HostingSpaces");
                }
            }
            catch (Exception ex)
            {
                // The failure is logged only; widgets added before the failing call stay in the
                // list.
                Console.WriteLine($"Error loading package context: {ex.Message}");
            }

            // Wrapped in its own try, so a failing survey integration call only leaves SmileBack
            // out and the rest of the page still loads.
            try
            {
                await SetSmileBack();
            }
            catch (Exception ex)
            {
                Console.WriteLine($"Error loading SmileBack widget: {ex.Message}");
            }
        }

        /// <summary>
        /// Makes two calls: the integration switch, then the user's company id. Only a non-empty id
        /// adds the widget. Exceptions propagate to InitializeWidgetListAsync, which logs them and
        /// keeps the rest of the list.
        /// </summary>
        private async Task SetSmileBack()
        {
            // When the switch is off, the company lookup is skipped and _connectWiseCompanyId
            // keeps its earlier value, which is null on the first load.
            var integrationEnabled = await ConnectWiseController.IsSmileBackIntegrationEnabled();
            if (integrationEnabled)
            {
                _connectWiseCompanyId = await ConnectWiseController.GetUserConnectWiseCompanyId(UserId);
                
                if (!string.IsNullOrEmpty(_connectWiseCompanyId))
                {
                    _widgetList.Add("SmileBack");
                }
            }
        }
        
        /// <summary>
        /// Searches only the menu's top-level Items and returns the first entry with the key. It
        /// returns null when _menu is null or no entry matches.
        /// </summary>
        private TalleRex.Core.WebPortal.Dto.Menu.MenuItem? GetMenuItem(
            TalleRex.Core.WebPortal.Dto.Menu.MenuItemKey key)
        {
            return _menu?.Items.FirstOrDefault(x => x.Key == key);
        }

        /// <summary>
        /// Looks up all seven menu entries first, then adds menu-gated widgets in a fixed order:
        /// Account, Documentation, Web, Databases, Mail, OnBoarding. Each of these needs its menu
        /// entry, and most also need a view permission.
        /// </summary>
        private async Task SetMenuItemsAsync()
        {
            _accountMenuItem = GetMenuItem(TalleRex.Core.WebPortal.Dto.Menu.MenuItemKey.MyAccount);
            _organizationsMenuItem = GetMenuItem(TalleRex.Core.WebPortal.Dto.Menu.MenuItemKey.Organizations);
            _documentationMenuItem = GetMenuItem(TalleRex.Core.WebPortal.Dto.Menu.MenuItemKey.MyDocumentation);
            _mailMenuItem = GetMenuItem(TalleRex.Core.WebPortal.Dto.Menu.MenuItemKey.MyMail);
            _webMenuItem = GetMenuItem(TalleRex.Core.WebPortal.Dto.Menu.MenuItemKey.MyWeb);
            _databasesMenuItem = GetMenuItem(TalleRex.Core.WebPortal.Dto.Menu.MenuItemKey.MyDatabases);
            _dashboardsMenuItem = GetMenuItem(TalleRex.Core.WebPortal.Dto.Menu.MenuItemKey.AccountDashboards);

            // Account needs more than one child item. A missing entry turns this into the lifted
            // comparison null > 1, which is false. For example, an account entry with exactly one
            // child adds nothing.
            if (_accountMenuItem?.Items.Count > 1)
            {
                _widgetList.Add("Account");
            }

            if (_documentationMenuItem is not null)
            {
                // A null CurrentUser counts as not a peer, and non-peers get Documentation without
                // any check. Peers need a dashboard widget permission named by the lowercased id,
                // "documentation".
                if (CurrentUser?.IsPeer ?? false)
                {
                    try
                    {
                        var hasPermission = await DashboardWidgetPermissionsController.HasDashboardWidgetPermission(
                            "Documentation".ToLower());
                        if (hasPermission)
                        {
                            _widgetList.Add("Documentation");
                        }
                    }
                    catch (Exception ex)
                    {
                        // If the permission call fails, Documentation is left out for this peer
                        // and the remaining checks continue.
                        Console.WriteLine($"Error checking Documentation widget permission: {ex.Message}");
                    }
                }
                else
                {
                    _widgetList.Add("Documentation");
                }
            }

            // Web needs its menu entry and the view permission tested here.
            if (_webMenuItem is not null && AuthHelper.HasPermission(CurrentUser, PeerPerm.FTPAccountsCreated, RoleAccessTypeUi.View))
            {
                _widgetList.Add("Web");
            }

            if (_databasesMenuItem is not null)
            {
                // Any one of these four database-related view permissions is enough to list
                // Databases.
                if (AuthHelper.HasPermission(CurrentUser, PeerPerm.MSSQLServerCreated, RoleAccessTypeUi.View) ||
                    AuthHelper.HasPermission(CurrentUser, PeerPerm.MySQLServerCreated, RoleAccessTypeUi.View) ||
                    AuthHelper.HasPermission(CurrentUser, PeerPerm.MariaDBServerCreated, RoleAccessTypeUi.View) ||
                    AuthHelper.HasPermission(CurrentUser, PeerPerm.MSSQLBackupsLocationCreated, RoleAccessTypeUi.View))
                {
                    _widgetList.Add("Databases");
                }
            }

            // Mail needs its menu entry and the view permission tested here.
            if (_mailMenuItem is not null && AuthHelper.HasPermission(CurrentUser, PeerPerm.RDGatewayCreated, RoleAccessTypeUi.View))
            {
                _widgetList.Add("Mail");
            }

            // OnBoarding is gated by the Organizations menu entry rather than an entry of its own,
            // plus the view permission tested here.
            if (_organizationsMenuItem is not null && AuthHelper.HasPermission(CurrentUser, PeerPerm.QuotaUpdated, RoleAccessTypeUi.View))
            {
                _widgetList.Add("OnBoarding");
            }
        }

        /// <summary>
        /// Leaves _tenantId unchanged for a null, zero or negative id; otherwise it stores whatever
        /// the proxy returns for that organization item.
        /// </summary>
        private async Task LoadO365SettingsAsync(int? orgItemId)
        {
            if (orgItemId.HasValue && orgItemId > 0)
            {
                _tenantId = await OrganizationSharedProxy.GetOrganizationO365TenantId(orgItemId.Value);
            }
        }

        /// <summary>
        /// Generates default grid layout JSON for a specific grid width based on available widgets.
        /// </summary>
        /// <param name="columns">Number of columns in the grid (12 for medium, 24 for large)</param>
        /// <param name="widgetIds">List of widget IDs that are available for this user</param>
        /// <param name="useAllWidgets">If true, includes all widgets regardless of availability (for initial default generation)</param>
        /// <returns>JSON string representing the grid layout</returns>
        private string GenerateDefaultLayout(int columns, IList<string> widgetIds, bool useAllWidgets = false)
        {
            // Filter widgets based on availability and user settings
            // If useAllWidgets is true, include all widgets (for initial default generation)
            var availableWidgets = useAllWidgets 
                ? widgetIds 
                : widgetIds.Where(id => IsWidgetEnabled(id)).ToList();
            
            // GetDefaultWidgetLayout creates a new object on each call, so the passes below can
            // move items without changing any table.
            var gridItems = new List<GridItemLayout>();

            foreach (var widgetId in availableWidgets)
            {
                var layout = GetDefaultWidgetLayout(widgetId, columns);
                gridItems.Add(layout);
            }

            // Apply spatial grouping to ensure widgets are grouped by category in rows
            if (columns == 12)
            {
                // For 12 columns, CompactifyLayout rewrites X, Y and W of every item and returns a
                // list re-sorted by Y then X, so its result replaces gridItems. Example with
                // AccountInformation, Account, Domains and Documentation: AccountInformation goes
                // to Y 0, Account and Domains to Y 40 with widths 8 and 4, and Documentation, left
                // without a partner, to Y 98 with W 12.
                gridItems = CompactifyLayout(gridItems, columns);
            }
            else
            {
                // For 24 columns only Y changes, in place. Example with AccountInformation,
                // Account and Documentation: the rows at Y 0, 34 and 200 become 0, 34 and 92, and
                // Documentation keeps X 12.
                PreserveRowStructure(gridItems);
            }

            // Serialize to JSON
            var options = new JsonSerializerOptions
            {
                WriteIndented = false,
                PropertyNamingPolicy = null // Keep property names as declared
            };

            // Property names stay as declared, matching the options OptimizeExistingLayout
            // deserializes with, so the JSON round-trips between the two methods.
            return JsonSerializer.Serialize(gridItems, options);
        }

        /// <summary>
        /// Optimizes an existing layout by removing widgets that are no longer available.
        /// For 12-column grid: applies spatial grouping to ensure widgets are grouped by category.
        /// For 24-column grid: preserves row structure and positions (24 columns provide enough space).
        /// </summary>
        /// <param name="layoutJson">The existing layout JSON to optimize</param>
        /// <param name="columns">Number of columns in the grid (12 or 24)</param>
        /// <returns>Optimized JSON string</returns>
        private string OptimizeExistingLayout(string layoutJson, int columns)
        {
            try
            {
                // With PropertyNamingPolicy null and the serializer's default case-sensitive
                // matching, the JSON must use the declared property names, as
                // GenerateDefaultLayout writes them.
                var items = JsonSerializer.Deserialize<List<GridItemLayout>>(
                    layoutJson, 
                    new JsonSerializerOptions { PropertyNamingPolicy = null }
                );

                // A JSON null literal deserializes to null, and the input string is returned
                // unchanged. Otherwise an item is kept only if the current _widgetList still
                // contains its id and IsWidgetEnabled allows it.
                if (items == null) return layoutJson;

                // Filter out widgets that are no longer available or disabled
                var availableItems = items
                    .Where(item => _widgetList.Contains(item.Id) && IsWidgetEnabled(item.Id))
                    .ToList();

                // Only rebuild if widgets were removed
                if (availableItems.Count != items.Count)
                {
                    // Apply spatial grouping for 12-column grid
                    if (columns == 12)
                    {
                        // This is reached only when something was removed. Example with 12
                        // columns: a saved AccountInformation (Y 0, H 40), Account and Domains
                        // with Domains now disabled leaves Account alone in category 1, so it
                        // becomes the odd one out with X 0, Y 40 and W 12.
                        availableItems = CompactifyLayout(availableItems, columns);
                    }
                    else
                    {
                        // For larger grids, preserve row structure
                        PreserveRowStructure(availableItems);
                    }

                    return JsonSerializer.Serialize(availableItems, new JsonSerializerOptions
                    {
                        WriteIndented = false,
                        PropertyNamingPolicy = null
                    });
                }

                // The same count means nothing was removed, so the stored string is returned
                // unchanged even if the positions could be tighter.
                return layoutJson;
            }
            catch (Exception ex)
            {
                Console.WriteLine($"Error optimizing layout: {ex.Message}");
                // Malformed JSON or any other failure is logged and the input is returned, so a
                // bad saved layout is passed through rather than replaced.
                return layoutJson;
            }
        }

        /// <summary>
        /// Preserves row structure for larger grids (e.g., 24 columns).
        /// This ensures widgets stay grouped in their category rows even on wider screens.
        /// </summary>
        private static void PreserveRowStructure(List<GridItemLayout> items)
        {
            if (items.Count == 0) return;

            // Group items by Y position (same row)
            var rowsByY = items
                .GroupBy(i => i.Y)
                .OrderBy(g => g.Key)
                .ToList();

            // A row is every item sharing an exact Y. Each row starts where the previous row's
            // tallest item ended, so rows keep their order and X values while gaps left by removed
            // widgets close. Example with all widgets on 24 columns: row starts 0, 34, 92, 156,
            // 200, 250, 296, 300 with heights 34, 58, 64, 44, 50, 46, 38, 34 become 0, 34, 92,
            // 156, 200, 250, 296, 334.
            var currentY = 0;

            foreach (var rowGroup in rowsByY)
            {
                // The tallest item sets the row height, so a shorter neighbor leaves space beneath
                // it rather than letting the next row move up.
                var rowHeight = rowGroup.Max(i => i.H);
                
                // Maintain original positions within the row, but ensure no gaps
                foreach (var item in rowGroup.OrderBy(i => i.X))
                {
                    // Keep original X position (widgets can be wider on larger screens)
                    // But ensure Y is sequential to avoid gaps
                    item.Y = currentY;
                }

                // X is never changed here, so when a row loses its left item the remaining one
                // keeps its column. For example, Documentation without MicrosoftLinks stays at X
                // 12.
                currentY += rowHeight;
            }
        }

        /// <summary>
        /// Compactifies a layout to a 12-column grid while preserving widget categories and order.
        /// Groups widgets by category (row) and maintains the intended layout structure.
        /// </summary>
        private static List<GridItemLayout> CompactifyLayout(List<GridItemLayout> items, int columns)
        {
            // Empty input comes back as the same list. Otherwise the result is a new list holding
            // the same item objects sorted by Y then X, and positions are set on those objects, so
            // the caller's list sees the changes too.
            if (items.Count == 0) return items;

            // Order by position (top to bottom, left to right)
            var itemsCopy = items.OrderBy(i => i.Y).ThenBy(i => i.X).ToList();

            // Only 12 columns triggers regrouping; for any other count the sorted items are
            // returned with their positions untouched.
            if (columns == 12)
            {
                // Group widgets by their category (row)
                var categoryGroups = itemsCopy
                    .GroupBy(i => GetWidgetCategory(i.Id))
                    .OrderBy(g => g.Key); // Keep categories in order

                // Rows are stacked from Y 0 regardless of the original Y values, so in the
                // medium-grid table Y only decides order within a category.
                var currentY = 0;

                // Categories are visited in ascending GetWidgetCategory order, with unknown ids
                // last under 99. Within a category, GroupBy keeps the Y-then-X order of the sorted
                // list.
                foreach (var categoryGroup in categoryGroups)
                {
                    var categoryItems = categoryGroup.ToList();
                    
                    // Separate full-width widgets from those that should be paired
                    var fullWidthItems = categoryItems
                        .Where(i => ShouldBeFullWidth(i.Id, columns))
                        .OrderBy(i => i.Y)
                        .ToList();

                    // In each category, full-width items are placed first, one per row, and only
                    // then are the remaining items paired.
                    var pairedItems = categoryItems
                        .Where(i => !ShouldBeFullWidth(i.Id, columns))
                        .OrderBy(i => i.Y)
                        .ToList();

                    // Every widget has its own row - always use W=12 for full width
                    foreach (var item in fullWidthItems)
                    {
                        // Each full-width item takes a row of its own height. For example,
                        // AccountInformation with H 40 goes to Y 0 and moves currentY to 40.
                        item.X = 0;
                        item.W = 12; // Always full width for 12-column grid
                        item.Y = currentY;
                        currentY += item.H;
                    }

                    // Process paired widgets (each pair shares a row)
                    for (int i = 0; i < pairedItems.Count; i += 2)
                    {
                        // Items pair up in sorted order, two per row, and the first of each pair
                        // goes on the left at X 0.
                        var leftItem = pairedItems[i];
                        leftItem.X = 0;
                        leftItem.Y = currentY;

                        if (i + 1 < pairedItems.Count)
                        {
                            var rightItem = pairedItems[i + 1]; // Preserve original order
                            
                            // Adjust widths based on widget types
                            AdjustPairWidths(leftItem, rightItem);
                            
                            // The right item starts where the left one ends after
                            // AdjustPairWidths, and the next row begins below the taller of the
                            // two. Example: Account and Domains (both H 58) at currentY 40 get W 8
                            // and 4, Domains moves to X 8, and currentY becomes 98.
                            rightItem.X = leftItem.W;
                            rightItem.Y = currentY;
                            currentY += Math.Max(leftItem.H, rightItem.H);
                        }
                        else
                        {
                            // Odd one out - take full width
                            leftItem.W = 12;
                            // A leftover item in a category is widened to all 12 columns. Example:
                            // Documentation without MicrosoftLinks at currentY 98 with H 50 gets X
                            // 0 and W 12, and currentY becomes 148.
                            currentY += leftItem.H;
                        }
                    }
                }
            }

            // Heights and minimum sizes are never changed here; only X, Y and W are.
            return itemsCopy;
        }

        /// <summary>
        /// Determines if a widget should take full width based on its type and available space.
        /// </summary>
        private static bool ShouldBeFullWidth(string widgetId, int columns)
        {
            // Returns false for any column count other than 12. For 12 columns only the five
            // listed ids are full width, and every other id, including unknown ones, is paired.
            if (columns != 12) return false;

            return widgetId switch
            {
                "AccountInformation" => true, // Always full width
                "Organizations" => true, // Complex component, needs space
                "HostingSpaces" => true, // Icon-heavy, wide layout
                "SmileBack" => true, // Rating display needs width
                "HyperV" => true, // Pool display works better wide
                _ => false
            };
        }

        /// <summary>
        /// Adjusts widths of paired widgets based on their types to optimize space.
        /// </summary>
        private static void AdjustPairWidths(GridItemLayout left, GridItemLayout right)
        {
            // The key is the left id, an underscore and the right id, so order matters:
            // Account_Domains gives 8/4 while Domains_Account gives 4/8. Every other pair, whether
            // named below or not, gets 6/6, so the two widths always add up to 12.
            var combinedKey = $"{left.Id}_{right.Id}";
            
            // Special adjustments for specific pairs
            switch (combinedKey)
            {
                case "Account_Domains":
                    // Account is more complex, Domains is simpler
                    left.W = 8;
                    right.W = 4;
                    break;
                    
                case "Domains_Account":
                    left.W = 4;
                    right.W = 8;
                    break;
                    
                case "MicrosoftLinks_Documentation":
                case "Documentation_MicrosoftLinks":
                    // Both have external links, 50/50 split
                    left.W = 6;
                    right.W = 6;
                    break;
                    
                case "Mail_Web":
                case "Web_Mail":
                    // Both are configuration sections, 50/50 split
                    left.W = 6;
                    right.W = 6;
                    break;
                    
                default:
                    // Default 50/50 split
                    left.W = 6;
                    right.W = 6;
                    break;
            }
        }

        /// <summary>
        /// Gets the default layout for a medium grid (12 columns).
        /// </summary>
        private static GridItemLayout GetDefaultWidgetLayoutForMediumGrid(string widgetId)
        {
            // These are fixed starting positions for 12 columns, where each Y is the previous
            // row's Y plus its height, as the inline sums show. CompactifyLayout rewrites X, Y and
            // W afterwards, so what survives from here is H, MinW, MinH and the ordering within a
            // category. Unknown ids fall to the default: full width at Y 0 with MinW 6.
            return widgetId switch
            {
                // Account Information: full-width banner (row 0)
                "AccountInformation" => new GridItemLayout 
                { 
                    Id = widgetId, 
                    W = 12, 
                    H = 40, 
                    X = 0, 
                    Y = 0, 
                    MinW = 12, 
                    MinH = 40 
                },

                // Account and Domains: side by side (row 1)
                "Account" => new GridItemLayout 
                { 
                    Id = widgetId, 
                    W = 8, 
                    H = 58, 
                    X = 0, 
                    Y = 40, 
                    MinW = 8, 
                    MinH = 50 
                },
                "Domains" => new GridItemLayout 
                { 
                    Id = widgetId, 
                    W = 4, 
                    H = 58, 
                    X = 8, 
                    Y = 40, 
                    MinW = 4, 
                    MinH = 50
                },

                // Organizations: unique one-line card (row 2)
                "Organizations" => new GridItemLayout 
                { 
                    Id = widgetId, 
                    W = 12, 
                    H = 64, 
                    X = 0, 
                    Y = 98, // 40 + 58
                    MinW = 12, 
                    MinH = 56 
                },

                // Hosting Spaces: one line card (row 3)
                "HostingSpaces" => new GridItemLayout 
                { 
                    Id = widgetId, 
                    W = 12, 
                    H = 44, 
                    X = 0, 
                    Y = 162, // 98 + 64
                    MinW = 12, 
                    MinH = 44 
                },

                // SmileBack: unique one-line card (row 4)
                "SmileBack" => new GridItemLayout 
                { 
                    Id = widgetId, 
                    W = 12, 
                    H = 40, 
                    X = 0, 
                    Y = 206, // 162 + 44
                    MinW = 12, 
                    MinH = 40 
                },

                // Microsoft Links and Documentation: back to back on half of the screen (row 5)
                "MicrosoftLinks" => new GridItemLayout 
                { 
                    Id = widgetId, 
                    W = 6, 
                    H = 50, 
                    X = 0, 
                    Y = 246, // 206 + 40
                    MinW = 6, 
                    MinH = 50 
                },
                "Documentation" => new GridItemLayout 
                { 
                    Id = widgetId, 
                    W = 6, 
                    H = 50, 
                    X = 6, 
                    Y = 246, 
                    MinW = 6, 
                    MinH = 50 
                },

                // HyperV: Unique one-line card (row 6)
                "HyperV" => new GridItemLayout 
                { 
                    Id = widgetId, 
                    W = 12, 
                    H = 38, 
                    X = 0, 
                    Y = 296, // 246 + 50
                    MinW = 12, 
                    MinH = 38 
                },

                // Mail and Web: back to back on half of the screen (row 7)
                "Mail" => new GridItemLayout 
                { 
                    Id = widgetId, 
                    W = 6, 
                    H = 46, 
                    X = 0, 
                    Y = 334, // 296 + 38
                    MinW = 6, 
                    MinH = 46 
                },
                "Web" => new GridItemLayout 
                { 
                    Id = widgetId, 
                    W = 6, 
                    H = 46, 
                    X = 6, 
                    Y = 334, 
                    MinW = 6, 
                    MinH = 46 
                },

                // Databases: full-width card (row 8)
                "Databases" => new GridItemLayout 
                { 
                    Id = widgetId, 
                    W = 12, 
                    H = 46, 
                    X = 0, 
                    Y = 380, // 334 + 46
                    MinW = 12, 
                    MinH = 46 
                },

                // OnBoarding: full-width card (row 9)
                "OnBoarding" => new GridItemLayout 
                { 
                    Id = widgetId, 
                    W = 12, 
                    H = 34, 
                    X = 0, 
                    Y = 300,
                    MinW = 12, 
                    MinH = 34 
                },

                // Default: full width widget
                _ => new GridItemLayout { Id = widgetId, W = 12, H = 40, X = 0, Y = 0, MinW = 6, MinH = 20 }
            };
        }

        /// <summary>
        /// Gets the default layout for a large grid (24 columns).
        /// </summary>
        private static GridItemLayout GetDefaultWidgetLayoutForLargeGrid(string widgetId, int columns)
        {
            // These are fixed positions for 24 columns. PreserveRowStructure keeps these X values
            // and only restacks rows by Y, so items that share a Y form one row. That gives
            // Account and Domains at 34, SmileBack left of HostingSpaces at 156, MicrosoftLinks
            // and Documentation at 200, and Mail, Web and Databases as thirds at 250.
            // GetDefaultWidgetLayout calls this with 24, so unknown ids get W 8 and MinW 4.
            return widgetId switch
            {
                // Account Information: full-width banner (row 0: X: 0, Y: 0 W: 24, H: 34)
                "AccountInformation" => new GridItemLayout { Id = widgetId, W = 24, H = 34, X = 0, Y = 0, MinW = 24, MinH = 34 },

                // Account and Domains: side by side (row 1: X: 0, Y: 34 W: 16, H: 58)
                "Account" => new GridItemLayout { Id = widgetId, W = 16, H = 58, X = 0, Y = 34, MinW = 16, MinH = 50 },
                "Domains" => new GridItemLayout { Id = widgetId, W = 8, H = 58, X = 16, Y = 34, MinW = 8, MinH = 50 },

                // Organizations: unique one-line card (row 2: X: 0, Y: 92 W: 24, H: 64)
                "Organizations" => new GridItemLayout { Id = widgetId, W = 24, H = 64, X = 0, Y = 92, MinW = 24, MinH = 56 },

                // HyperV: Unique one-line card (X: 0, Y: 296 W: 24, H: 38)
                "HyperV" => new GridItemLayout { Id = widgetId, W = 24, H = 38, X = 0, Y = 296, MinW = 24, MinH = 38 },

                // Hosting Spaces and SmileBack: back to back on half of the screen (Y: 156 W: 12, H: 44)
                "HostingSpaces" => new GridItemLayout { Id = widgetId, W = 12, H = 44, X = 12, Y = 156, MinW = 12, MinH = 44 },
                "SmileBack" => new GridItemLayout { Id = widgetId, W = 12, H = 44, X = 0, Y = 156, MinW = 12, MinH = 34 },

                // Microsoft Links and Documentation: back to back on half of the screen (Y: 200 W: 12, H: 50)
                "MicrosoftLinks" => new GridItemLayout { Id = widgetId, W = 12, H = 50, X = 0, Y = 200, MinW = 12, MinH = 50 },
                "Documentation" => new GridItemLayout { Id = widgetId, W = 12, H = 50, X = 12, Y = 200, MinW = 12, MinH = 50 },

                "Mail" => new GridItemLayout { Id = widgetId, W = 8, H = 46, X = 0, Y = 250, MinW = 8, MinH = 46 },
                "Web" => new GridItemLayout { Id = widgetId, W = 8, H = 46, X = 8, Y = 250, MinW = 8, MinH = 46 },
                "Databases" => new GridItemLayout {Id = widgetId, W = 8, H = 46, X = 16, Y = 250, MinW = 8, MinH = 46},

                // OnBoarding: (X: 0, Y: 300 W: 8, H: 34)
                "OnBoarding" => new GridItemLayout { Id = widgetId, W = 8, H = 34, X = 0, Y = 300, MinW = 8, MinH = 34 },

                // Default: adjust based on columns
                _ => new GridItemLayout { Id = widgetId, W = columns == 12 ? 12 : 8, H = 40, X = 0, Y = 0, MinW = columns == 12 ? 6 : 4, MinH = 20 }
            };
        }

        /// <summary>
        /// Only 12 and 24 have tables; any other column count returns a GridItemLayout with default
        /// property values. BuildRenderTree also cascades this method to the grid's descendants.
        /// </summary>
        private static GridItemLayout GetDefaultWidgetLayout(string widgetId, int columns)
        {
            return columns switch
            {
                12 => GetDefaultWidgetLayoutForMediumGrid(widgetId),
                24 => GetDefaultWidgetLayoutForLargeGrid(widgetId, columns),
                _ => new GridItemLayout()
            };
        }

        /// <summary>
        /// Checks if a widget is enabled in the user's settings.
        /// </summary>
        private bool IsWidgetEnabled(string widgetId)
        {
            // When there are no settings or no DisplaySettings, every widget counts as enabled.
            if (WidgetSettings?.DisplaySettings == null) 
                return true; // Default to enabled if no settings

            // Use reflection to get the property value by widget ID
            var property = typeof(DisplaySettingsUi).GetProperty(widgetId);
            // The lookup is for a public property of DisplaySettingsUi named exactly like the
            // widget id, and GetProperty matches case-sensitively. An id with no such property
            // counts as enabled.
            if (property == null)
                return true; // Default to enabled if widget ID not found

            // Handle nullable bool properties
            if (property.PropertyType == typeof(bool?))
            {
                // A bool? that is null counts as disabled, the same way AddWidget treats a null
                // display flag as hidden.
                var nullableValue = (bool?)property.GetValue(WidgetSettings.DisplaySettings);
                return nullableValue ?? false; // Fallback to false if null
            }
            
            // Handle regular bool properties
            if (property.PropertyType == typeof(bool))
            {
                // A plain bool property returns its stored value; any other property type falls
                // through to enabled.
                return (bool)property.GetValue(WidgetSettings.DisplaySettings)!;
            }

            // Default to true for unknown property types
            return true;
        }


        /// <summary>
        /// Gets the category (row) for a widget based on its typical position in the layout.
        /// This helps maintain the intended groupings when reorganizing.
        /// </summary>
        private static int GetWidgetCategory(string widgetId)
        {
            // Category numbers match the row numbers of the medium-grid table and set the order of
            // categories in CompactifyLayout. Ids with the same number share rows and are paired
            // unless full width. Unknown ids all get 99, so they land below every known row and
            // pair among themselves.
            return widgetId switch
            {
                // Row 0: Full-width banner
                "AccountInformation" => 0,
                
                // Row 1: Side by side
                "Account" => 1,
                "Domains" => 1,
                
                // Row 2: Full-width
                "Organizations" => 2,
                
                // Row 3: Full-width
                "HostingSpaces" => 3,
                
                // Row 4: Unique card
                "SmileBack" => 4,
                
                // Row 5: Side by side
                "Documentation" => 5,
                "MicrosoftLinks" => 5,
                
                // Row 6: Full-width
                "HyperV" => 6,
                
                // Row 7: Side by side
                "Mail" => 7,
                "Web" => 7,
                
                // Row 8: Full-width
                "Databases" => 8,
                
                // Row 9: Unique card
                "OnBoarding" => 9,
                
                // Default: maintain original order
                _ => 99
            };
        }

        /// <summary>
        /// Renders a spinner until IsLoaded is true, then the optional widget controls followed by
        /// two cascading values wrapping the GridStack. Sequence numbers are fixed literals that
        /// are unique across this method and BuildWidgetItems, so Blazor's diff can match frames
        /// between renders.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (IsLoaded)
            {
                // The controls need WidgetSettings because it is passed as Settings. The
                // personalized reset button shows only when the current user is not the owner.
                if (IsControlsRender && WidgetSettings is not null)
                {
                    builder.OpenComponent<Components.Widgets.WidgetControls>(0);
                    // Passes the live _widgetList, the ids this user may see, not only the ones
                    // currently displayed.
                    builder.AddComponentParameter(1, "Data", _widgetList);
                    builder.AddComponentParameter(2, "UserId", UserId);
                    builder.AddComponentParameter(3, "Settings", WidgetSettings);
                    builder.AddComponentParameter(4, "ShowPersonalizedResetButton", !IsCurrentUserOwner);
                    builder.AddComponentParameter(5, "OnSettingsChanged", CreateCallback(HandleOnSettingsChangedWithMessages));
                    builder.AddComponentParameter(6, "OnPersonalizedReset", CreateCallback(ResetPersonalizedViewSettings));
                    builder.CloseComponent();
                }

                // Any descendant can take GetDefaultWidgetLayout as a cascading Func<string, int,
                // GridItemLayout> to get a widget's default position and size for a column count.
                builder.OpenComponent<CascadingValue<Func<string, int, GridItemLayout>>>(7);
                builder.AddComponentParameter(8, "Value", (Func<string, int, GridItemLayout>)GetDefaultWidgetLayout);
                builder.AddAttribute(9, "ChildContent", (RenderFragment)(layoutBuilder =>
                {
                    layoutBuilder.OpenComponent<CascadingValue<PackageContextUi>>(10);
                    layoutBuilder.AddComponentParameter(11, "Value", _packageContext);
                    // IsFixed tells Blazor not to track changes to this value, so assigning a new
                    // _packageContext after the first render would not reach descendants.
                    layoutBuilder.AddComponentParameter(12, "IsFixed", true);
                    layoutBuilder.AddAttribute(13, "ChildContent", (RenderFragment)(gridBuilder =>
                    {
                        gridBuilder.OpenComponent<TalleRex.Core.WebPortal.Components.GridStack.GridStack>(14);
                        // The saved templates are null when WidgetSettings is null; the defaults
                        // computed at initialization are passed in every case.
                        gridBuilder.AddComponentParameter(15, "GridTemplate12", WidgetSettings?.GridTemplate12);
                        gridBuilder.AddComponentParameter(16, "GridTemplate24", WidgetSettings?.GridTemplate24);
                        gridBuilder.AddComponentParameter(17, "DefaultGridTemplate12", _defaultGridTemplate12);
                        gridBuilder.AddComponentParameter(18, "DefaultGridTemplate24", _defaultGridTemplate24);
                        // GridStack reports a layout as a (string, int) tuple, and the callback
                        // forwards its two items to SaveGrid.
                        gridBuilder.AddComponentParameter(19, "OnSaveGrid",
                            EventCallback.Factory.Create<(string, int)>(this, args => SaveGrid(args.Item1, args.Item2)));
                        gridBuilder.AddAttribute(20, "ChildContent", (RenderFragment)BuildWidgetItems);
                        // After rendering, the GridStack instance is stored in the inherited
                        // GridStack property.
                        gridBuilder.AddComponentReferenceCapture(169,
                            value => GridStack = (TalleRex.Core.WebPortal.Components.GridStack.GridStack)value);
                        gridBuilder.CloseComponent();
                    }));
                    layoutBuilder.CloseComponent();
                }));
                builder.CloseComponent();
            }
            else
            {
                // Shown while initialization is still running, so no widget renders against a
                // partly built list.
                builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.Spinner>(170);
                builder.CloseComponent();
            }
        }

        /// <summary>
        /// Binds the handler to this component, so after it completes Blazor re-renders this page
        /// and not only the child that raised the event.
        /// </summary>
        private EventCallback CreateCallback(Func<Task> handler)
        {
            return EventCallback.Factory.Create(this, handler);
        }

        /// <summary>
        /// Emits a grid item only when the id is in _widgetList and its display flag is true; a
        /// null flag counts as hidden. It uses sequence, sequence + 1 and sequence + 2, so each
        /// caller starts its content three numbers later.
        /// </summary>
        private void AddWidget(RenderTreeBuilder builder, int sequence, string widgetId, bool? isDisplayed, RenderFragment content)
        {
            if (!_widgetList.Contains(widgetId) || !(isDisplayed ?? false))
            {
                return;
            }

            builder.OpenComponent<ConfigurableGridStackItem>(sequence);
            builder.AddComponentParameter(sequence + 1, "WidgetId", widgetId);
            builder.AddAttribute(sequence + 2, "ChildContent", content);
            builder.CloseComponent();
        }

        /// <summary>
        /// Widget ids here must match the _widgetList entries for a widget to appear, and they are
        /// the same names IsWidgetEnabled looks up on DisplaySettingsUi. AccountInformation,
        /// Organizations, HostingSpaces and MicrosoftLinks report changes through
        /// HandleOnSettingsChanged, and the others through HandleOnSettingsChangedWithMessages.
        /// </summary>
        private void BuildWidgetItems(RenderTreeBuilder builder)
        {
            AddWidget(builder, 21, "AccountInformation", WidgetSettings?.DisplaySettings?.AccountInformation, content =>
            {
                content.OpenComponent<Components.Widgets.AccountInformation>(24);
                content.AddComponentParameter(25, "UserId", UserId);
                content.AddComponentParameter(26, "PackageId", PackageId);
                content.AddComponentParameter(27, "OrgItemId", OrgItemId);
                content.AddComponentParameter(28, "SelectedUser", SelectedUser);
                content.AddComponentParameter(29, "Settings", WidgetSettings);
                content.AddComponentParameter(30, "OnSettingsChanged", CreateCallback(HandleOnSettingsChanged));
                content.CloseComponent();
            });

            AddWidget(builder, 31, "Account", WidgetSettings?.DisplaySettings?.Account, content =>
            {
                content.OpenComponent<Components.Widgets.Account>(34);
                content.AddComponentParameter(35, "UserId", UserId);
                content.AddComponentParameter(36, "PackageId", PackageId);
                content.AddComponentParameter(37, "OrgItemId", OrgItemId);
                content.AddComponentParameter(38, "SelectedUser", SelectedUser);
                content.AddComponentParameter(39, "MenuItem", _accountMenuItem);
                content.AddComponentParameter(40, "Settings", WidgetSettings);
                // OptionTypes and SettingsPropertyName tell the widget which settings type holds
                // its options and which WidgetSettings property stores them; the same pattern
                // repeats for the other configurable widgets.
                content.AddComponentParameter(41, "OptionTypes", typeof(AccountSettingsUi));
                content.AddComponentParameter(42, "SettingsPropertyName", "AccountSettings");
                content.AddComponentParameter(43, "OnSettingsChanged", CreateCallback(HandleOnSettingsChangedWithMessages));
                content.CloseComponent();
            });

            AddWidget(builder, 44, "Domains", WidgetSettings?.DisplaySettings?.Domains, content =>
            {
                content.OpenComponent<Components.Widgets.Domains>(47);
                content.AddComponentParameter(48, "UserId", UserId);
                content.AddComponentParameter(49, "PackageId", PackageId);
                content.AddComponentParameter(50, "OrgItemId", OrgItemId);
                // Domains receives the account menu entry rather than a menu entry of its own.
                content.AddComponentParameter(51, "MenuItem", _accountMenuItem);
                content.AddComponentParameter(52, "Settings", WidgetSettings);
                content.AddComponentParameter(53, "OptionTypes", typeof(DomainsSelector));
                content.AddComponentParameter(54, "SettingsPropertyName", "DomainsSettings");
                content.AddComponentParameter(55, "OnSettingsChanged", CreateCallback(HandleOnSettingsChangedWithMessages));
                content.CloseComponent();
            });

            AddWidget(builder, 56, "Organizations", WidgetSettings?.DisplaySettings?.Organizations, content =>
            {
                content.OpenComponent<Components.Widgets.Organizations>(59);
                content.AddComponentParameter(60, "UserId", UserId);
                content.AddComponentParameter(61, "PackageId", PackageId);
                content.AddComponentParameter(62, "OrgItemId", OrgItemId);
                content.AddComponentParameter(63, "MenuItem", _organizationsMenuItem);
                // Organizations gets the dashboards entry as ExtraMenuItem alongside the
                // Organizations entry.
                content.AddComponentParameter(64, "ExtraMenuItem", _dashboardsMenuItem);
                content.AddComponentParameter(65, "Settings", WidgetSettings);
                // The tenant id is null when LoadO365SettingsAsync did not run or the organization
                // item id was not positive.
                content.AddComponentParameter(66, "O365TenantId", _tenantId);
                content.AddComponentParameter(67, "OnSettingsChanged", CreateCallback(HandleOnSettingsChanged));
                content.CloseComponent();
            });

            AddWidget(builder, 68, "HyperV", WidgetSettings?.DisplaySettings?.HyperV, content =>
            {
                content.OpenComponent<Components.Widgets.HyperV>(71);
                content.AddComponentParameter(72, "UserId", UserId);
                content.AddComponentParameter(73, "PackageId", PackageId);
                content.AddComponentParameter(74, "OrgItemId", OrgItemId);
                content.AddComponentParameter(75, "Settings", WidgetSettings);
                content.AddComponentParameter(76, "OptionTypes", typeof(HyperVSettingsUi));
                content.AddComponentParameter(77, "SettingsPropertyName", "HyperVSettings");
                content.AddComponentParameter(78, "OnSettingsChanged", CreateCallback(HandleOnSettingsChangedWithMessages));
                content.CloseComponent();
            });

            AddWidget(builder, 79, "HostingSpaces", WidgetSettings?.DisplaySettings?.HostingSpaces, content =>
            {
                content.OpenComponent<Components.Widgets.HostingSpaces>(82);
                // HostingSpaces is the only widget that receives EffectiveUserId instead of
                // UserId.
                content.AddComponentParameter(83, "UserId", EffectiveUserId);
                content.AddComponentParameter(84, "PackageId", PackageId);
                content.AddComponentParameter(85, "OrgItemId", OrgItemId);
                content.AddComponentParameter(86, "Settings", WidgetSettings);
                content.AddComponentParameter(87, "OnSettingsChanged", CreateCallback(HandleOnSettingsChanged));
                content.CloseComponent();
            });

            AddWidget(builder, 88, "SmileBack", WidgetSettings?.DisplaySettings?.SmileBack, content =>
            {
                content.OpenComponent<Components.Widgets.SmileBack>(91);
                // IsAdminLevel is false on this customer page.
                content.AddComponentParameter(92, "IsAdminLevel", false);
                content.AddComponentParameter(93, "UserId", UserId);
                content.AddComponentParameter(94, "PackageId", PackageId);
                content.AddComponentParameter(95, "OrgItemId", OrgItemId);
                content.AddComponentParameter(96, "Settings", WidgetSettings);
                content.AddComponentParameter(97, "OptionTypes", typeof(SmileBackSettingsUi));
                content.AddComponentParameter(98, "SettingsPropertyName", "SmileBackSettings");
                // This is the company id found during initialization; the widget is listed only
                // when it is non-empty.
                content.AddComponentParameter(99, "ConnectWiseCompanyId", _connectWiseCompanyId);
                content.AddComponentParameter(100, "OnSettingsChanged", CreateCallback(HandleOnSettingsChangedWithMessages));
                content.CloseComponent();
            });

            AddWidget(builder, 101, "MicrosoftLinks", WidgetSettings?.DisplaySettings?.MicrosoftLinks, content =>
            {
                content.OpenComponent<Components.Widgets.MicrosoftLinks>(104);
                content.AddComponentParameter(105, "UserId", UserId);
                content.AddComponentParameter(106, "PackageId", PackageId);
                content.AddComponentParameter(107, "OrgItemId", OrgItemId);
                content.AddComponentParameter(108, "MenuItem", _organizationsMenuItem);
                content.AddComponentParameter(109, "Settings", WidgetSettings);
                content.AddComponentParameter(110, "O365TenantId", _tenantId);
                content.AddComponentParameter(111, "OnSettingsChanged", CreateCallback(HandleOnSettingsChanged));
                content.CloseComponent();
            });

            AddWidget(builder, 112, "Documentation", WidgetSettings?.DisplaySettings?.Documentation, content =>
            {
                content.OpenComponent<Components.Widgets.Documentation>(115);
                content.AddComponentParameter(116, "UserId", UserId);
                content.AddComponentParameter(117, "PackageId", PackageId);
                content.AddComponentParameter(118, "OrgItemId", OrgItemId);
                content.AddComponentParameter(119, "MenuItem", _documentationMenuItem);
                content.AddComponentParameter(120, "Settings", WidgetSettings);
                content.AddComponentParameter(121, "OptionTypes", typeof(DocumentationSettingsUi));
                content.AddComponentParameter(122, "SettingsPropertyName", "DocumentationSettings");
                content.AddComponentParameter(123, "OnSettingsChanged", CreateCallback(HandleOnSettingsChangedWithMessages));
                content.CloseComponent();
            });

            AddWidget(builder, 124, "Mail", WidgetSettings?.DisplaySettings?.Mail, content =>
            {
                content.OpenComponent<Components.Widgets.Mail>(127);
                content.AddComponentParameter(128, "UserId", UserId);
                content.AddComponentParameter(129, "PackageId", PackageId);
                content.AddComponentParameter(130, "OrgItemId", OrgItemId);
                content.AddComponentParameter(131, "MenuItem", _mailMenuItem);
                content.AddComponentParameter(132, "Settings", WidgetSettings);
                content.AddComponentParameter(133, "OptionTypes", typeof(MailSettingsUi));
                content.AddComponentParameter(134, "SettingsPropertyName", "MailSettings");
                content.AddComponentParameter(135, "OnSettingsChanged", CreateCallback(HandleOnSettingsChangedWithMessages));
                content.CloseComponent();
            });

            AddWidget(builder, 136, "Web", WidgetSettings?.DisplaySettings?.Web, content =>
            {
                content.OpenComponent<Components.Widgets.Web>(139);
                content.AddComponentParameter(140, "UserId", UserId);
                content.AddComponentParameter(141, "PackageId", PackageId);
                content.AddComponentParameter(142, "OrgItemId", OrgItemId);
                content.AddComponentParameter(143, "MenuItem", _webMenuItem);
                content.AddComponentParameter(144, "Settings", WidgetSettings);
                content.AddComponentParameter(145, "OptionTypes", typeof(WebSettingsUi));
                content.AddComponentParameter(146, "SettingsPropertyName", "WebSettings");
                content.AddComponentParameter(147, "OnSettingsChanged", CreateCallback(HandleOnSettingsChangedWithMessages));
                content.CloseComponent();
            });

            AddWidget(builder, 148, "Databases", WidgetSettings?.DisplaySettings?.Databases, content =>
            {
                content.OpenComponent<Components.Widgets.Databases>(151);
                content.AddComponentParameter(152, "UserId", UserId);
                content.AddComponentParameter(153, "PackageId", PackageId);
                content.AddComponentParameter(154, "OrgItemId", OrgItemId);
                content.AddComponentParameter(155, "MenuItem", _databasesMenuItem);
                content.AddComponentParameter(156, "Settings", WidgetSettings);
                content.AddComponentParameter(157, "OptionTypes", typeof(DatabaseSettingsUi));
                content.AddComponentParameter(158, "SettingsPropertyName", "DatabasesSettings");
                content.AddComponentParameter(159, "OnSettingsChanged", CreateCallback(HandleOnSettingsChangedWithMessages));
                content.CloseComponent();
            });

            AddWidget(builder, 160, "OnBoarding", WidgetSettings?.DisplaySettings?.OnBoarding, content =>
            {
                content.OpenComponent<Components.Widgets.OnBoarding>(163);
                content.AddComponentParameter(164, "UserId", UserId);
                content.AddComponentParameter(165, "PackageId", PackageId);
                content.AddComponentParameter(166, "OrgItemId", OrgItemId);
                // OnBoarding gets no OptionTypes or SettingsPropertyName, unlike the other widgets
                // that report through HandleOnSettingsChangedWithMessages.
                content.AddComponentParameter(167, "Settings", WidgetSettings);
                content.AddComponentParameter(168, "OnSettingsChanged", CreateCallback(HandleOnSettingsChangedWithMessages));
                content.CloseComponent();
            });
        }
    }
}
