/*
 * Builds the tab strip for editing a website and reports which tab the user picks. On
 * initialization it checks package quotas for every WebsiteTabsUi value at once, keeps only the
 * enabled tabs and labels each with its localized enum name. A click is mapped back to its enum
 * value through that label, then stored and raised through SelectedTabChanged. Refresh rebuilds
 * the list and can first reset the selection.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Components.NavTabs;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Dto.Shared.Quota;
using TalleRex.Core.WebPortal.Dto.Web;

namespace TalleRex.Core.WebPortal.Client.Pages.Web.Websites.Edit.Tabs;

public partial class WebsiteTabs
{
    /// <summary>
    /// Stays null until GetTabs finishes, so readers guard it with null-conditional access.
    /// </summary>
    private NavTabItem[] _navTabItems;

    private bool _isMobileMenuOpen;

    #region properties
    [Parameter]
    public int PackageId { get; set; }

    [Parameter]
    public WebsiteTabsUi SelectedTab { get; set; }

    [Parameter]
    public EventCallback<WebsiteTabsUi> SelectedTabChanged { get; set; }

    [Inject]
    private NavigationManager Nav { get; set; } = null!;

    [Inject]
    private IStringLocalizer<WebsiteTabsUi> LocTabsEnum { get; set; } = null!;

    [Inject]
    private IPackageQuotasController PackageQuotasController { get; set; } = null!;
    #endregion

    protected override async Task OnInitializedAsync()
    {
        await GetTabs();

        await base.OnInitializedAsync();
    }

    private async Task GetTabs()
    {
        // Every quota check runs concurrently, and Task.WhenAll returns results in input order, so
        // the tabs keep the enum's declaration order.
        var tabItems = await Task.WhenAll(
            Enum.GetValues<WebsiteTabsUi>().Select(async tab =>
            {
                var isEnabled = await IsTabEnabled(tab);
                return new { Tab = tab, IsEnabled = isEnabled };
            }));

        // Each tab's Url is the current page address, and IsActive comes from the SelectedTab
        // value at build time.
        _navTabItems = tabItems
            .Where(item => item.IsEnabled)
            .Select(item => new NavTabItem
            {
                Text = LocTabsEnum[item.Tab.ToString()],
                Url = Nav.Uri,
                IsActive = SelectedTab == item.Tab
            })
            .ToArray();
    }

    private async Task<bool> IsTabEnabled(WebsiteTabsUi tab)
    {
        // A tab without a case here is always enabled, and Headers shows when either of its two
        // quotas is present.
        return tab switch
        {
            WebsiteTabsUi.Aliases => await PackageQuotasController.PackageHasQuota(PackageId, QuotaUi.MaxAliases),
            WebsiteTabsUi.Directories => await PackageQuotasController.PackageHasQuota(PackageId, QuotaUi.MaxWebsiteDirectoryProtections),
            WebsiteTabsUi.MimeTypes => await PackageQuotasController.PackageHasQuota(PackageId, QuotaUi.MaxMimeTypes),
            WebsiteTabsUi.Headers => (await Task.WhenAll(
                PackageQuotasController.PackageHasQuota(PackageId, QuotaUi.MaxFileExtensionsHeaders),
                PackageQuotasController.PackageHasQuota(PackageId, QuotaUi.MaxExpirationHeaders))).Any(hasQuota => hasQuota),
            WebsiteTabsUi.Redirects =>
                await PackageQuotasController.PackageHasQuota(PackageId, QuotaUi.MaxRedirectsHttp),
            WebsiteTabsUi.Restrictions => await PackageQuotasController.PackageHasQuota(PackageId, QuotaUi.MaxIpAddressesAccessRestrictions),
            WebsiteTabsUi.SecureSockets => await PackageQuotasController.PackageHasQuota(PackageId, QuotaUi.MaxFileExtensionsKeyAndCertificates),
            WebsiteTabsUi.Webmail => await PackageQuotasController.PackageHasQuota(PackageId, QuotaUi.MaxWebmail),
            WebsiteTabsUi.WordpressPlugins => await PackageQuotasController.PackageHasQuota(PackageId, QuotaUi.MaxWordpressPlugins),
            WebsiteTabsUi.WordpressThemes => await PackageQuotasController.PackageHasQuota(PackageId, QuotaUi.MaxWordpressThemes),
            WebsiteTabsUi.Metrics => await PackageQuotasController.PackageHasQuota(PackageId, QuotaUi.MaxMetrics),
            _ => true,
        };
    }

    /// <summary>
    /// Tabs are matched by their displayed text, so the enum value found is the first one whose
    /// localized name equals the clicked label.
    /// </summary>
    private async Task ChangeSelectedTab(NavTabItem item)
    {
        foreach (var tab in _navTabItems ?? [])
        {
            if (tab.Text == item.Text)
            {
                tab.IsActive = true;

                var str = Enum.GetValues(typeof(WebsiteTabsUi))
                    .OfType<WebsiteTabsUi>()
                    .First(name => LocTabsEnum[name.ToString()] == tab.Text);

                SelectedTab = str;

                // This runs inside the loop, so the callback fires once for each tab whose text
                // matches.
                await SelectedTabChanged.InvokeAsync(str);
            }
            else
            {
                tab.IsActive = false;
            }
        }
        // The mobile menu closes even when no tab matched.
        _isMobileMenuOpen = false;
    }

    private string GetActiveTabText()
    {
        // When no tab is active, this falls back to the first tab's text, and to an empty string
        // when the list is null or empty.
        return _navTabItems?.FirstOrDefault(item => item.IsActive)?.Text
            ?? _navTabItems?.FirstOrDefault()?.Text
            ?? string.Empty;
    }

    private void ToggleMobileMenu()
    {
        _isMobileMenuOpen = !_isMobileMenuOpen;
    }

    public async Task Refresh(bool resetSelectedTab = true)
    {
        if (resetSelectedTab)
        {
            // default selects the enum's zero value.
            SelectedTab = default;
        }

        // Rebuilding recomputes IsActive from the current SelectedTab and reruns all quota checks.
        await GetTabs();
    }
}
