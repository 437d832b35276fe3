/*
 * Renders the edit page for one website: status controls for the site and its application pool,
 * the IP address with a mode switch, a tab strip showing one settings editor, and save and delete
 * buttons. On the first render, OnAfterRenderAsync creates the polling timer and runs ReloadPage.
 * ReloadPage loads the website, peer rights, package quotas, live statuses and IP choices before
 * the page spinner clears. Tab changes and navigation requests store a pending URI and render a
 * spinner, then act in the next OnAfterRenderAsync. SaveChanges merges edits read back from
 * rendered tabs into the shared website object and sends it.
 */
using System.Timers;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Web.Websites.Edit.Tabs;
using TalleRex.Core.WebPortal.Client.Pages.Web.Websites.Edit.Tabs.AntiVirus;
using TalleRex.Core.WebPortal.Client.Pages.Web.Websites.Edit.Tabs.CustomErrors;
using TalleRex.Core.WebPortal.Client.Pages.Web.Websites.Edit.Tabs.CustomHeaders;
using TalleRex.Core.WebPortal.Client.Pages.Web.Websites.Edit.Tabs.Extensions;
using TalleRex.Core.WebPortal.Client.Pages.Web.Websites.Edit.Tabs.HomeFolder;
using TalleRex.Core.WebPortal.Client.Pages.Web.Websites.Edit.Tabs.IpFolderSecurity;
using TalleRex.Core.WebPortal.Client.Pages.Web.Websites.Edit.Tabs.MIMETypes;
using TalleRex.Core.WebPortal.Client.Pages.Web.Websites.Edit.Tabs.SecuredFolders;
using TalleRex.Core.WebPortal.Client.Pages.Web.Websites.Edit.Tabs.SSL;
using TalleRex.Core.WebPortal.Client.Pages.Web.Websites.Edit.Tabs.UrlRewrite;
using TalleRex.Core.WebPortal.Client.Pages.Web.Websites.Edit.Tabs.VirtualDirectories;
using TalleRex.Core.WebPortal.Client.Pages.Web.Websites.Edit.Tabs.WebDeployPublishing;
using TalleRex.Core.WebPortal.Client.Pages.Web.Websites.Edit.Tabs.WebManagement;
using TalleRex.Core.WebPortal.Client.Pages.Web.Websites.Edit.Tabs.WebsitePointers;
using TalleRex.Core.WebPortal.Client.Pages.Web.Websites.Edit.Tabs.WordPress;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Controllers.Web;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Shared;
using TalleRex.Core.WebPortal.Dto.Shared.Quota;
using TalleRex.Core.WebPortal.Dto.Web;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Web.Websites.Edit;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/web/websites/edit")]
public class EditHome : ComponentBase, IDisposable
{
    [Inject] NavigationManager Nav { get; set; } = null!;
    [Inject] MenuSingleton Menu { get; set; } = null!;
    [Inject] IJSRuntime Js { get; set; } = null!;
    [Inject] IStringLocalizer<EditHome> Loc { get; set; } = null!;
    [Inject] IWebsiteController WebsiteController { get; set; } = null!;
    [Inject] IPackageQuotasController PackageQuotasController { get; set; } = null!;
    [Inject] IPackageController PackageController { get; set; } = null!;
    [Inject] AuthStateProvider AuthStateProvider { get; set; } = null!;

    /// <summary>
    /// Bound from the query string; when packageId or id is absent the value stays 0.
    /// </summary>
    [Parameter] [SupplyParameterFromQuery(Name = "packageId")]
    public int PackageId { get; set; }

    [Parameter] [SupplyParameterFromQuery(Name = "id")]
    public int WebsiteId { get; set; }

    /// <summary>
    /// Raw tab name from the query; OnParametersSet turns it into _selectedTab.
    /// </summary>
    [Parameter] [SupplyParameterFromQuery(Name = "tab")]
    public string? Tab { get; set; }

    /// <summary>
    /// References captured while rendering. SaveChanges reads edits back from the HomeFolder,
    /// Extensions, CustomErrors, CustomHeaders, MIMETypes and SSL tabs. The tab strip reference is
    /// used to refresh it after a switch to a shared IP. Each field stays null until its component
    /// has been rendered at least once.
    /// </summary>
    private WebsiteTabs? _websiteTabsRef;
    private HomeFolder? _homeFolderRef;
    private Extensions? _extensionsRef;
    private CustomErrors? _customErrorsRef;
    private CustomHeaders? _customHeadersRef;
    private MIMETypes? _mimeTypesRef;
    private SSL? _sslRef;

    /// <summary>
    /// Null until the first successful load; if it is still null after loading, the render shows an
    /// empty container. The tabs and SaveChanges work on this same object, so merged edits and the
    /// UrlRewrite tab's rule changes collect here until they are sent.
    /// </summary>
    private WebsiteUi? _website;
    /// <summary>
    /// Defaults to HomeFolder, the same fallback OnParametersSet uses.
    /// </summary>
    private WebsiteTabsUi _selectedTab = WebsiteTabsUi.HomeFolder;
 
    /// <summary>
    /// Dropdown items for the dedicated-IP picker, keyed by PackageAddressID and rebuilt by
    /// GetIPAdresses on each reload.
    /// </summary>
    private List<DropdownItem<int>>? _unassignedIPAddresses;
    private int _selectedDedicatedIPAddress;
    private WebsiteStatus? _websiteStatus;
    private AppPoolStatusUi? _appPoolStatus;
    private bool _enableSwitchToDedicatedIP;
    private bool _enableSwitchToSharedIP;
    /// <summary>
    /// Shows the inline dedicated-IP picker; set by the switch link, cleared by Cancel or by a
    /// successful switch.
    /// </summary>
    private bool _ipAddressSwitcherVisible;
    private bool _isWebsiteInfected;
    /// <summary>
    /// True until the first-render load finishes. Until then the body renders only a spinner, so no
    /// tab, button or status control exists before the data is in.
    /// </summary>
    private bool _isPageLoading = true;
    private bool _isWebsiteStatusButtonsLoading;
    private bool _isAppPoolStatusButtonsLoading;
    private bool _isSaveButtonLoading;
    private bool _isSaveAndExitButtonLoading;
    private bool _isDeleteButtonLoading;
    private bool _isSwitchIPButtonLoading;
    private bool _isAppPoolsRestartEnabled;
    private bool _isWebsiteRestartEnabled;
    private bool _editWebsiteAllowed;
    private bool _deleteWebsiteAllowed;
    /// <summary>
    /// Transitional pool states during which the timer keeps polling; any other state stops it.
    /// </summary>
    private readonly AppPoolStatusUi[] _appPoolReloadStatuses = [AppPoolStatusUi.Stopping, AppPoolStatusUi.Starting];
    private string? _ipAddress;
    private bool _isCommonHeadersEnabled;
    private bool _isCustomHeadersEnabled;
    /// <summary>
    /// Tab and route changes span two renders. A handler sets the flag and the pending URI, and the
    /// render shows a spinner in place of the tab content. OnAfterRenderAsync then consumes the
    /// pending URI.
    /// </summary>
    private bool _isTabTransitioning;
    private bool _isRouteTransitioning;
    private string? _pendingTabUri;
    private string? _pendingRouteUri;

    /// <summary>
    /// Created once on first render with a ten-second interval, started and stopped by
    /// UpdateAppPoolStatusTimer, and null again after Dispose.
    /// </summary>
    private System.Timers.Timer? _appPoolStatusTimer;

    /// <summary>
    /// Builds the markup by hand. The integer on each call is a sequence number that Blazor uses to
    /// match frames between renders, so each must stay a constant literal that is unique within its
    /// builder. Gaps between the numbers are allowed.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "website-edit-page");
        builder.OpenComponent<PageContainerExt>(2);
        builder.AddComponentParameter(3, "Control", Control.SpaceWebSites_EditItem);
        builder.AddComponentParameter(4, "AccessControl", Control.SpaceWebSites_Index);
        builder.AddComponentParameter(5, "Access", (AuthAccessType?)AuthAccessType.Read);
        builder.AddComponentParameter(6, "ContainerClass", "");
        builder.AddComponentParameter(7, "BodyClass", "panel-content");
        builder.AddAttribute(8, "ChildContent", (RenderFragment)(content =>
        {
            if (_isPageLoading)
            {
                content.OpenElement(10, "div");
                content.AddAttribute(11, "class", "website-edit-loading");
                content.AddAttribute(12, "role", "status");
                content.AddAttribute(13, "aria-live", "polite");
                content.OpenComponent<Spinner>(14);
                content.AddComponentParameter(15, "DisplayLabel", true);
                content.CloseComponent();
                content.CloseElement();
                return;
            }

            // Loading finished without a website, and GetWebsite has already shown the error, so
            // only the empty page container is rendered.
            if (_website is null)
            {
                return;
            }

            content.OpenElement(20, "div");
            content.AddAttribute(21, "class", "website-edit-header panel-body-content");

            content.OpenElement(22, "div");
            content.AddAttribute(23, "class", "website-edit-identity");
            content.OpenComponent<LinkButton>(24);
            content.AddComponentParameter(25, "Class", "website-edit-host-name");
            content.AddComponentParameter(26, "Target", "_blank");
            content.AddComponentParameter(27, "Url", "http://" + _website.HostName);
            content.AddAttribute(28, "ChildContent", (RenderFragment)(inner => inner.AddContent(29, _website.HostName)));
            content.CloseComponent();
            content.CloseElement();

            content.OpenElement(30, "div");
            content.AddAttribute(31, "class", "website-edit-summary");

            content.OpenElement(32, "section");
            content.AddAttribute(33, "class", "website-edit-summary-card");
            content.OpenElement(34, "div");
            content.AddAttribute(35, "class", "website-edit-summary-label");
            content.AddContent(36, Loc["WebsiteStatus"]);
            content.CloseElement();
            content.OpenElement(37, "div");
            content.AddAttribute(38, "class", "website-edit-summary-value");
            // An infected site shows the Infected label in place of its run status, and the start
            // button below is withheld from it.
            if (_isWebsiteInfected)
            {
                content.AddContent(39, Loc["Infected"]);
            }
            else
            {
                content.AddContent(40, _websiteStatus?.ToString() ?? string.Empty);
            }
            content.CloseElement();
            content.OpenElement(41, "div");
            content.AddAttribute(42, "class", "website-edit-summary-actions");
            // A spinner replaces the buttons while the status is unknown or a change is in flight.
            // Buttons appear only when the package allows website restarts and the user may edit.
            // Stopped offers start, Started offers pause and stop, and Paused offers continue and
            // stop. Continuing is stored as Started, so a resuming site gets pause and stop. Any
            // other status shows no button.
            if (!_websiteStatus.HasValue || _isWebsiteStatusButtonsLoading)
            {
                content.OpenComponent<Spinner>(43);
                content.CloseComponent();
            }
            else if (_isWebsiteRestartEnabled && _editWebsiteAllowed)
            {
                if (_websiteStatus == WebsiteStatus.Stopped && !_isWebsiteInfected)
                {
                    content.OpenComponent<LinkButton>(44);
                    content.AddComponentParameter(45, "IconClass", "fas fa-play-circle");
                    content.AddComponentParameter(46, "OnClick", EventCallback.Factory.Create(this, () => ChangeWebsiteStatus(WebsiteStatus.Started)));
                    content.AddComponentParameter(47, "Disabled", IsButtonsDisabled());
                    content.CloseComponent();
                }

                if (_websiteStatus == WebsiteStatus.Started)
                {
                    content.OpenComponent<LinkButton>(48);
                    content.AddComponentParameter(49, "IconClass", "fas fa-pause-circle");
                    content.AddComponentParameter(50, "OnClick", EventCallback.Factory.Create(this, () => ChangeWebsiteStatus(WebsiteStatus.Paused)));
                    content.AddComponentParameter(51, "Disabled", IsButtonsDisabled());
                    content.CloseComponent();
                }

                if (_websiteStatus == WebsiteStatus.Paused)
                {
                    content.OpenComponent<LinkButton>(52);
                    content.AddComponentParameter(53, "IconClass", "fas fa-play-circle");
                    content.AddComponentParameter(54, "OnClick", EventCallback.Factory.Create(this, () => ChangeWebsiteStatus(WebsiteStatus.Continuing)));
                    content.AddComponentParameter(55, "Disabled", IsButtonsDisabled());
                    content.CloseComponent();
                }

                if (_websiteStatus == WebsiteStatus.Started || _websiteStatus == WebsiteStatus.Paused)
                {
                    content.OpenComponent<LinkButton>(56);
                    content.AddComponentParameter(57, "IconClass", "fas fa-stop-circle");
                    content.AddComponentParameter(58, "OnClick", EventCallback.Factory.Create(this, () => ChangeWebsiteStatus(WebsiteStatus.Stopped)));
                    content.AddComponentParameter(59, "Disabled", IsButtonsDisabled());
                    content.CloseComponent();
                }
            }
            content.CloseElement();
            content.CloseElement();

            content.OpenElement(60, "section");
            content.AddAttribute(61, "class", "website-edit-summary-card");
            content.OpenElement(62, "div");
            content.AddAttribute(63, "class", "website-edit-summary-label");
            content.AddContent(64, Loc["AppPoolStatus"]);
            content.CloseElement();
            content.OpenElement(65, "div");
            content.AddAttribute(66, "class", "website-edit-summary-value");
            content.AddContent(67, _appPoolStatus?.ToString() ?? string.Empty);
            content.CloseElement();
            content.OpenElement(68, "div");
            content.AddAttribute(69, "class", "website-edit-summary-actions");
            // The pool controls follow the same pattern: Stopped or Stopping offers start, and
            // Started or Starting offers recycle and stop. Each timer poll sets the loading flag,
            // so while the pool is Starting or Stopping these buttons turn into a spinner during
            // every ten-second poll.
            if (!_appPoolStatus.HasValue || _isAppPoolStatusButtonsLoading)
            {
                content.OpenComponent<Spinner>(70);
                content.CloseComponent();
            }
            else if (_isAppPoolsRestartEnabled && _editWebsiteAllowed)
            {
                if (_appPoolStatus == AppPoolStatusUi.Stopped || _appPoolStatus == AppPoolStatusUi.Stopping)
                {
                    content.OpenComponent<LinkButton>(71);
                    content.AddComponentParameter(72, "IconClass", "fas fa-play-circle");
                    content.AddComponentParameter(73, "OnClick", EventCallback.Factory.Create(this, () => ChangeAppPoolStatus(AppPoolStatusUi.Started)));
                    content.AddComponentParameter(74, "Disabled", IsButtonsDisabled());
                    content.CloseComponent();
                }

                if (_appPoolStatus == AppPoolStatusUi.Started || _appPoolStatus == AppPoolStatusUi.Starting)
                {
                    content.OpenComponent<LinkButton>(75);
                    content.AddComponentParameter(76, "Class", "website-edit-summary-refresh");
                    content.AddComponentParameter(77, "IconClass", "fas fa-redo-alt");
                    content.AddComponentParameter(78, "OnClick", EventCallback.Factory.Create(this, () => ChangeAppPoolStatus(AppPoolStatusUi.Recycle)));
                    content.AddComponentParameter(79, "Disabled", IsButtonsDisabled());
                    content.CloseComponent();

                    content.OpenComponent<LinkButton>(80);
                    content.AddComponentParameter(81, "IconClass", "fas fa-stop-circle");
                    content.AddComponentParameter(82, "OnClick", EventCallback.Factory.Create(this, () => ChangeAppPoolStatus(AppPoolStatusUi.Stopped)));
                    content.AddComponentParameter(83, "Disabled", IsButtonsDisabled());
                    content.CloseComponent();
                }
            }
            content.CloseElement();
            content.CloseElement();

            content.OpenElement(90, "section");
            content.AddAttribute(91, "class", "website-edit-summary-card");
            content.OpenElement(92, "div");
            content.AddAttribute(93, "class", "website-edit-summary-label");
            // Dedicated sites show their own address. Shared sites show, in parentheses, the first
            // dedicated-pool address of the package, as set in GetIPAdresses.
            content.AddContent(94, _website.IsDedicatedIP ? Loc["IPLabel"] : Loc["SharedIPLabel"]);
            content.CloseElement();
            content.OpenElement(95, "div");
            content.AddAttribute(96, "class", "website-edit-summary-value");
            content.AddContent(97, _ipAddress);
            content.CloseElement();
            // At most one switch link shows, chosen by the site's current IP mode. Switching to
            // dedicated opens the inline picker below, while switching to shared runs at once
            // after a confirmation.
            if (!_website.IsDedicatedIP && _enableSwitchToDedicatedIP && _editWebsiteAllowed)
            {
                content.OpenComponent<LinkButton>(98);
                content.AddComponentParameter(99, "Class", "website-edit-ip-action");
                content.AddComponentParameter(100, "OnClick", EventCallback.Factory.Create(this, () => { _ipAddressSwitcherVisible = true; }));
                content.AddAttribute(101, "ChildContent", (RenderFragment)(inner => inner.AddContent(102, Loc["SwitchToDedicatedIP"])));
                content.CloseComponent();
            }
            else if (_website.IsDedicatedIP && _enableSwitchToSharedIP && _editWebsiteAllowed)
            {
                content.OpenComponent<LinkButton>(103);
                content.AddComponentParameter(104, "Class", "website-edit-ip-action");
                content.AddComponentParameter(105, "OnClick", EventCallback.Factory.Create(this, SwitchWebsiteToSharedIP));
                content.AddAttribute(106, "ChildContent", (RenderFragment)(inner => inner.AddContent(107, Loc["SwitchToSharedIP"])));
                content.CloseComponent();
            }

            if (_ipAddressSwitcherVisible)
            {
                content.OpenElement(110, "div");
                content.AddAttribute(111, "class", "website-edit-ip-switcher");
                content.OpenElement(112, "div");
                content.AddAttribute(113, "class", "website-edit-ip-switcher-label");
                content.AddContent(114, Loc["SelectIPAddress"]);
                content.CloseElement();
                content.OpenComponent<Dropdown<int>>(115);
                content.AddComponentParameter(116, "Style", ButtonStyle.Primary);
                content.AddComponentParameter(117, "Items", _unassignedIPAddresses?.ToArray());
                content.AddComponentParameter(118, "SelectedKey", _selectedDedicatedIPAddress);
                // The picker writes the chosen PackageAddressID straight into
                // _selectedDedicatedIPAddress, which SwitchWebsiteToDedicatedIP then sends.
                content.AddComponentParameter(119, "SelectedKeyChanged", EventCallback.Factory.Create<int>(this, value => { _selectedDedicatedIPAddress = value; }));
                content.CloseComponent();
                content.OpenElement(120, "div");
                content.AddAttribute(121, "class", "website-edit-ip-switcher-actions");
                content.OpenComponent<Button>(122);
                content.AddComponentParameter(123, "Style", ButtonStyle.Primary);
                content.AddComponentParameter(124, "IsLoading", _isSwitchIPButtonLoading);
                content.AddComponentParameter(125, "OnClick", EventCallback.Factory.Create(this, SwitchWebsiteToDedicatedIP));
                content.AddComponentParameter(126, "Disabled", IsButtonsDisabled());
                content.AddAttribute(127, "ChildContent", (RenderFragment)(inner => inner.AddContent(128, Loc["Apply"])));
                content.CloseComponent();
                content.OpenComponent<Button>(129);
                content.AddComponentParameter(130, "Style", ButtonStyle.Secondary);
                // Cancel is blocked only while the IP switch itself runs, not by the other
                // in-flight operations.
                content.AddComponentParameter(131, "Disabled", _isSwitchIPButtonLoading);
                content.AddComponentParameter(132, "OnClick", EventCallback.Factory.Create(this, () => { _ipAddressSwitcherVisible = false; }));
                content.AddAttribute(133, "ChildContent", (RenderFragment)(inner => inner.AddContent(134, Loc["Cancel"])));
                content.CloseComponent();
                content.CloseElement();
                content.CloseElement();
            }
            content.CloseElement();
            content.CloseElement();
            content.CloseElement();

            content.OpenElement(140, "div");
            content.AddAttribute(141, "class", "website-edit-tabs");
            content.OpenComponent<WebsiteTabs>(142);
            content.AddComponentParameter(143, "SelectedTab", _selectedTab);
            // Tab clicks go through OnSelectedTabChanged, which defers the URL update to
            // OnAfterRenderAsync.
            content.AddComponentParameter(144, "SelectedTabChanged", EventCallback.Factory.Create<WebsiteTabsUi>(this, OnSelectedTabChanged));
            content.AddComponentParameter(145, "PackageId", PackageId);
            content.AddComponentReferenceCapture(146, value => _websiteTabsRef = (WebsiteTabs)value);
            content.CloseComponent();
            content.CloseElement();

            content.OpenElement(150, "div");
            content.AddAttribute(151, "class", "website-edit-tab-content");
            // During a tab or route change the tab content is replaced by a spinner, so the
            // previous tab is removed in the render before the URL change or navigation happens.
            if (_isTabTransitioning || _isRouteTransitioning)
            {
                content.OpenElement(152, "div");
                content.AddAttribute(153, "class", "website-edit-tab-loading");
                content.AddAttribute(154, "role", "status");
                content.AddAttribute(155, "aria-live", "polite");
                content.OpenComponent<Spinner>(156);
                content.AddComponentParameter(157, "DisplayLabel", true);
                content.CloseComponent();
                content.CloseElement();
            }
            else
            {
                // One tab renders, picked by _selectedTab; a value matching no branch leaves the
                // area empty. Tabs read back in SaveChanges get the shared website object and have
                // their references captured. Other tabs get ids and callbacks:
                // OnWebsiteSettingsChanged runs a full ReloadPage, and NavigateRequested goes
                // through NavigateFromEditWebsite.
                if (_selectedTab == WebsiteTabsUi.HomeFolder)
                {
                    content.OpenComponent<HomeFolder>(160);
                    content.AddComponentParameter(161, "PackageId", PackageId);
                    content.AddComponentParameter(162, "WebVirtualDirectory", (WebVirtualDirectoryUi)_website);
                    content.AddComponentReferenceCapture(163, value => _homeFolderRef = (HomeFolder)value);
                    content.CloseComponent();
                }

                if (_selectedTab == WebsiteTabsUi.WebsitePointers)
                {
                    content.OpenComponent<WebsitePointers>(164);
                    content.AddComponentParameter(165, "WebsiteId", WebsiteId);
                    content.AddComponentParameter(166, "PackageId", PackageId);
                    content.AddComponentParameter(167, "NavigateRequested", EventCallback.Factory.Create<string>(this, NavigateFromEditWebsite));
                    content.CloseComponent();
                }

                if (_selectedTab == WebsiteTabsUi.VirtualDirectories)
                {
                    content.OpenComponent<Tabs.VirtualDirectories.VirtualDirectories>(168);
                    content.AddComponentParameter(169, "WebsiteId", WebsiteId);
                    content.AddComponentParameter(170, "PackageId", PackageId);
                    content.AddComponentParameter(171, "NavigateRequested", EventCallback.Factory.Create<string>(this, NavigateFromEditWebsite));
                    content.CloseComponent();
                }

                if (_selectedTab == WebsiteTabsUi.SecuredFolders)
                {
                    content.OpenComponent<Tabs.SecuredFolders.SecuredFolders>(172);
                    content.AddComponentParameter(173, "PackageId", PackageId);
                    content.AddComponentParameter(174, "Website", _website);
                    content.AddComponentParameter(175, "OnWebsiteSettingsChanged", EventCallback.Factory.Create(this, ReloadPage));
                    content.AddComponentParameter(176, "NavigateRequested", EventCallback.Factory.Create<string>(this, NavigateFromEditWebsite));
                    content.CloseComponent();
                }

                if (_selectedTab == WebsiteTabsUi.Extensions)
                {
                    content.OpenComponent<Extensions>(177);
                    content.AddComponentParameter(178, "PackageId", PackageId);
                    content.AddComponentParameter(179, "WebVirtualDirectory", (WebVirtualDirectoryUi)_website);
                    content.AddComponentParameter(180, "WebsiteId", WebsiteId);
                    content.AddComponentReferenceCapture(181, value => _extensionsRef = (Extensions)value);
                    content.CloseComponent();
                }

                if (_selectedTab == WebsiteTabsUi.CustomErrors)
                {
                    content.OpenComponent<CustomErrors>(182);
                    content.AddComponentParameter(183, "WebVirtualDirectory", (WebVirtualDirectoryUi)_website);
                    content.AddComponentReferenceCapture(184, value => _customErrorsRef = (CustomErrors)value);
                    content.CloseComponent();
                }

                if (_selectedTab == WebsiteTabsUi.CustomHeaders)
                {
                    content.OpenComponent<CustomHeaders>(185);
                    content.AddComponentParameter(186, "WebVirtualDirectory", (WebVirtualDirectoryUi)_website);
                    content.AddComponentParameter(187, "CommonHeadersEnabled", _isCommonHeadersEnabled);
                    content.AddComponentParameter(188, "CustomHeadersEnabled", _isCustomHeadersEnabled);
                    content.AddComponentReferenceCapture(189, value => _customHeadersRef = (CustomHeaders)value);
                    content.CloseComponent();
                }

                if (_selectedTab == WebsiteTabsUi.WebDeployPublishing)
                {
                    content.OpenComponent<WebDeployPublishing>(190);
                    content.AddComponentParameter(191, "PackageId", PackageId);
                    content.AddComponentParameter(192, "WebsiteId", WebsiteId);
                    content.AddComponentParameter(193, "WebVirtualDirectory", (WebVirtualDirectoryUi)_website);
                    content.AddComponentParameter(194, "WebsiteName", _website.HostName);
                    content.AddComponentParameter(195, "OnWebsiteSettingsChanged", EventCallback.Factory.Create(this, ReloadPage));
                    content.CloseComponent();
                }

                if (_selectedTab == WebsiteTabsUi.UrlRewrite)
                {
                    content.OpenComponent<UrlRewrite>(196);
                    content.AddComponentParameter(197, "UrlRewriteRules", _website.UrlRewriteRules);
                    // The rewrite tab writes its rules directly into _website, so they go out with
                    // the next UpdateWebsite call instead of being read back in SaveChanges.
                    content.AddComponentParameter(198, "UrlRewriteRulesChanged", EventCallback.Factory.Create<UrlRewriteRuleUi[]>(this, rules => { _website!.UrlRewriteRules = rules; }));
                    content.CloseComponent();
                }

                if (_selectedTab == WebsiteTabsUi.MimeTypes)
                {
                    content.OpenComponent<MIMETypes>(199);
                    content.AddComponentParameter(200, "WebVirtualDirectory", (WebVirtualDirectoryUi)_website);
                    content.AddComponentReferenceCapture(201, value => _mimeTypesRef = (MIMETypes)value);
                    content.CloseComponent();
                }

                if (_selectedTab == WebsiteTabsUi.WebManagement)
                {
                    content.OpenComponent<WebManagement>(202);
                    content.AddComponentParameter(203, "WebsiteId", WebsiteId);
                    content.AddComponentParameter(204, "WebVirtualDirectory", (WebVirtualDirectoryUi)_website);
                    content.AddComponentParameter(205, "OnWebsiteSettingsChanged", EventCallback.Factory.Create(this, ReloadPage));
                    content.CloseComponent();
                }

                if (_selectedTab == WebsiteTabsUi.Ssl)
                {
                    content.OpenComponent<SSL>(206);
                    content.AddComponentParameter(207, "Website", _website);
                    content.AddComponentParameter(208, "OnWebsiteSettingsChanged", EventCallback.Factory.Create(this, ReloadPage));
                    content.AddComponentReferenceCapture(209, value => _sslRef = (SSL)value);
                    content.CloseComponent();
                }

                if (_selectedTab == WebsiteTabsUi.AntiVirus)
                {
                    content.OpenComponent<AntiVirus>(210);
                    content.AddComponentParameter(211, "WebsiteId", WebsiteId);
                    content.AddComponentParameter(212, "PackageId", PackageId);
                    content.CloseComponent();
                }

                if (_selectedTab == WebsiteTabsUi.WordPress)
                {
                    content.OpenComponent<WordPress>(213);
                    content.AddComponentParameter(214, "WebsiteId", WebsiteId);
                    content.AddComponentParameter(215, "PackageId", PackageId);
                    content.AddComponentParameter(216, "PHPHandlerName", _website.PhpInstalled);
                    content.CloseComponent();
                }

                if (_selectedTab == WebsiteTabsUi.IPAccess)
                {
                    content.OpenComponent<IpFolderSecurity>(217);
                    content.AddComponentParameter(218, "WebsiteId", WebsiteId);
                    content.AddComponentParameter(219, "BasePath", _website.ContentPath);
                    content.AddComponentParameter(220, "PackageId", PackageId);
                    content.AddComponentParameter(221, "NavigateRequested", EventCallback.Factory.Create<string>(this, NavigateFromEditWebsite));
                    content.CloseComponent();
                }
            }
            content.CloseElement();

            content.OpenElement(230, "div");
            content.AddAttribute(231, "class", "website-edit-actions");
            content.OpenComponent<Button>(232);
            content.AddComponentParameter(233, "OnClick", EventCallback.Factory.Create(this, () => SaveChanges(false)));
            content.AddComponentParameter(234, "Style", ButtonStyle.Primary);
            content.AddComponentParameter(235, "IconClass", "fas fa-check");
            content.AddComponentParameter(236, "IsLoading", _isSaveButtonLoading);
            // Save buttons need edit permission and no operation in flight; the delete button
            // below needs delete permission instead.
            content.AddComponentParameter(237, "Disabled", !_editWebsiteAllowed || IsButtonsDisabled());
            content.AddComponentParameter(238, "Access", (AuthAccessType?)AuthAccessType.Write);
            content.AddAttribute(239, "ChildContent", (RenderFragment)(inner => inner.AddContent(240, Loc["Save"])));
            content.CloseComponent();
            content.OpenComponent<Button>(241);
            content.AddComponentParameter(242, "OnClick", EventCallback.Factory.Create(this, () => SaveChanges(true)));
            content.AddComponentParameter(243, "Style", ButtonStyle.Primary);
            content.AddComponentParameter(244, "IconClass", "fas fa-check");
            content.AddComponentParameter(245, "IsLoading", _isSaveAndExitButtonLoading);
            content.AddComponentParameter(246, "Disabled", !_editWebsiteAllowed || IsButtonsDisabled());
            content.AddComponentParameter(247, "Access", (AuthAccessType?)AuthAccessType.Write);
            content.AddAttribute(248, "ChildContent", (RenderFragment)(inner => inner.AddContent(249, Loc["SaveAndExit"])));
            content.CloseComponent();
            content.OpenComponent<Button>(250);
            content.AddComponentParameter(251, "OnClick", EventCallback.Factory.Create(this, DeleteWebsite));
            content.AddComponentParameter(252, "Style", ButtonStyle.Danger);
            content.AddComponentParameter(253, "IconClass", "brilalin-trash");
            content.AddComponentParameter(254, "IsLoading", _isDeleteButtonLoading);
            content.AddComponentParameter(255, "Disabled", !_deleteWebsiteAllowed || IsButtonsDisabled());
            content.AddComponentParameter(256, "Access", (AuthAccessType?)AuthAccessType.Delete);
            content.AddAttribute(257, "ChildContent", (RenderFragment)(inner => inner.AddContent(258, Loc["Delete"])));
            content.CloseComponent();
            content.CloseElement();
        }));
        builder.CloseComponent();
        builder.CloseElement();
    }

    protected override void OnParametersSet()
    {
        // Case-insensitive parse of the tab query value; a null, empty or unknown name falls back
        // to HomeFolder. Enum.TryParse also accepts numeric strings, so "2" selects the member
        // whose value is 2. Because this runs on every parameter set, it overrides any tab picked
        // earlier with the one named in the query.
        _selectedTab = Enum.TryParse(Tab, true, out WebsiteTabsUi parsedTab) ? parsedTab : WebsiteTabsUi.HomeFolder;
        base.OnParametersSet();
    }

    private void OnSelectedTabChanged(WebsiteTabsUi selectedTab)
    {
        // Picking the tab already shown does nothing unless a transition is pending, in which case
        // the pending URI is replaced. Otherwise the new tab is recorded at once, and the URL
        // update waits for the next after-render pass.
        if (_isTabTransitioning || _selectedTab != selectedTab)
        {
            _selectedTab = selectedTab;
            _pendingTabUri = Nav.GetUriWithQueryParameter("tab", selectedTab.ToString());
            _isTabTransitioning = true;
        }
    }

    private void NavigateFromEditWebsite(string uri)
    {
        // Requests are ignored while a navigation is pending or when the URI is blank. Nothing in
        // this component clears _isRouteTransitioning, so from here on the tab area keeps its
        // spinner.
        if (_isRouteTransitioning || string.IsNullOrWhiteSpace(uri))
        {
            return;
        }

        _pendingRouteUri = uri;
        _isRouteTransitioning = true;
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        // A pending navigation takes precedence over everything else. It runs after the spinner
        // render, so the tab that asked for it is already gone.
        if (_isRouteTransitioning && !string.IsNullOrWhiteSpace(_pendingRouteUri))
        {
            var uri = _pendingRouteUri;
            _pendingRouteUri = null;
            Nav.NavigateTo(uri);
            return;
        }

        // Finishes a tab switch. The address bar is rewritten through the browser history API
        // rather than NavigationManager, so the router is not involved. Another render then shows
        // the new tab now that the flag is clear.
        if (_isTabTransitioning)
        {
            var tabUri = _pendingTabUri;
            _pendingTabUri = null;
            _isTabTransitioning = false;
            if (!string.IsNullOrWhiteSpace(tabUri))
            {
                await Js.InvokeVoidAsync("history.replaceState", null, string.Empty, tabUri);
            }

            await InvokeAsync(StateHasChanged);
            return;
        }

        // Later renders stop here; the setup below runs once.
        if (!firstRender)
        {
            return;
        }

        // The timer must exist before ReloadPage runs, so the UpdateAppPoolStatusTimer call inside
        // it can start polling if the pool is already starting or stopping.
        _appPoolStatusTimer = new(TimeSpan.FromSeconds(10));
        _appPoolStatusTimer.Elapsed += AppPoolStatusTimerElapsed;
        try
        {
            await ReloadPage();
        }
        catch (Exception exception)
        {
            await ErrorHelper.ToastError(Js, exception);
        }
        finally
        {
            // Cleared even when loading failed, so the render shows either the page or the empty
            // container instead of a spinner forever.
            _isPageLoading = false;
            await InvokeAsync(StateHasChanged);
        }
    }

    private async Task ReloadPage()
    {
        // GetWebsite must come first, since every later step reads _website or WebsitePackageId. A
        // null website ends the reload and leaves all other state as it was.
        await GetWebsite();
        if (_website is null)
        {
            return;
        }

        // Seeds the statuses from the loaded website. GetPeerAccess renders, so these show before
        // the live status queries below replace them.
        SetRuntimeStateFromWebsite();
        await GetPeerAccess();
        await GetRuntimeActionsAccess();
        await GetWebsiteStatus();
        await GetAppPoolStatus();
        await GetIPAdresses();
        await GetHeadersAccess();
    }

    private void SetRuntimeStateFromWebsite()
    {
        if (_website is null)
        {
            return;
        }

        // Continuing is stored as Started, so a site that is resuming offers pause and stop. A
        // null SiteInfected counts as not infected.
        _websiteStatus = _website.WebSiteStatus == WebsiteStatus.Continuing
            ? WebsiteStatus.Started
            : _website.WebSiteStatus;
        _appPoolStatus = _website.AppPoolStatus;
        _isWebsiteInfected = _website.SiteInfected ?? false;

        UpdateAppPoolStatusTimer();
    }

    /// <summary>
    /// Package used for the runtime quota checks: the website's own PackageId when it is positive,
    /// otherwise the query value. For example, with packageId=5 in the query, a website PackageId
    /// of 12 gives 12 and a PackageId of 0 gives 5.
    /// </summary>
    private int WebsitePackageId => _website is { PackageId: > 0 } ? _website.PackageId : PackageId;

    private async Task GetRuntimeActionsAccess()
    {
        _isWebsiteRestartEnabled = await PackageQuotasController.PackageHasQuota(WebsitePackageId, QuotaUi.WebsiteRestartEnabled);
        _isAppPoolsRestartEnabled = await PackageQuotasController.PackageHasQuota(WebsitePackageId, QuotaUi.AppPoolsRestartEnabled);
    }

    /// <summary>
    /// Timer ticks arrive outside the renderer's context, so every render request goes through
    /// InvokeAsync. Exceptions are caught here because nothing awaits this async void handler. A
    /// tick that finds the loading flag already set skips the query. polling records whether this
    /// tick set the flag, so it clears only its own flag and never one set by ChangeAppPoolStatus.
    /// </summary>
    private async void AppPoolStatusTimerElapsed(object? sender, ElapsedEventArgs e)
    {
        var polling = false;
        try
        {
            if (!_isAppPoolStatusButtonsLoading)
            {
                polling = true;
                _isAppPoolStatusButtonsLoading = true;
                await InvokeAsync(StateHasChanged);
                await GetAppPoolStatus();
            }
        }
        catch (Exception exception)
        {
            await ErrorHelper.ToastError(Js, exception);
        }
        finally
        {
            if (polling)
            {
                _isAppPoolStatusButtonsLoading = false;
            }
            await InvokeAsync(StateHasChanged);
        }
    }

    private async Task GetPeerAccess()
    {
        var user = await AuthStateProvider.GetCurrentUser();
        if (!user.IsPeer)
        {
            // Users who are not peers get both rights; a peer's rights come from the single
            // Websites_StopStartRestart_EditDelete permission.
            _editWebsiteAllowed = true;
            _deleteWebsiteAllowed = true;
        }
        else if (user.IsPeer)
        {
            var perm = AuthHelper.GetPermission(user, PeerPerm.Websites_StopStartRestart_EditDelete);
            // Each right needs all of its listed bits, and extra bits don't matter. For example,
            // Read|Write grants edit but not delete. Delete needs Read, Write, Delete and Execute
            // all present.
            _editWebsiteAllowed = (perm & (RoleAccessTypeUi.Read | RoleAccessTypeUi.Write)) == (RoleAccessTypeUi.Read | RoleAccessTypeUi.Write);
            _deleteWebsiteAllowed = (perm & (RoleAccessTypeUi.Read | RoleAccessTypeUi.Write | RoleAccessTypeUi.Delete | RoleAccessTypeUi.Execute)) == (RoleAccessTypeUi.Read | RoleAccessTypeUi.Write | RoleAccessTypeUi.Delete | RoleAccessTypeUi.Execute);
        }

        StateHasChanged();
    }

    private async Task GetHeadersAccess()
    {
        // Header quotas are checked against the query PackageId rather than WebsitePackageId, and
        // the two flags are passed to the CustomHeaders tab.
        _isCommonHeadersEnabled = await PackageQuotasController.PackageHasQuota(PackageId, QuotaUi.Web_CommonHeaders);
        _isCustomHeadersEnabled = await PackageQuotasController.PackageHasQuota(PackageId, QuotaUi.Web_CustomHeaders);

        StateHasChanged();
    }

    private async Task GetWebsite()
    {
        try
        {
            try
            {
                // Any failure of the first load triggers RestoreSiteContentFolder and one retry,
                // and a non-empty returned folder is announced as a warning. If the retry also
                // throws, the outer catch shows the error and _website keeps its previous value,
                // which is null on the first load.
                _website = await WebsiteController.GetWebsite(WebsiteId);
            }
            catch
            {
                var restoredFolder = await WebsiteController.RestoreSiteContentFolder(WebsiteId);
                if (!string.IsNullOrEmpty(restoredFolder))
                {
                    await JsHelper.ToastWarning(Js, $"Directory {restoredFolder} was restored.");
                }

                _website = await WebsiteController.GetWebsite(WebsiteId);
            }

            // Each string in the website's CustomErrors array is shown as its own warning toast
            // once the load finishes.
            if (_website?.CustomErrors is { Length: > 0 })
            {
                foreach (var error in _website.CustomErrors)
                {
                    await JsHelper.ToastWarning(Js, error);
                }
            }
        }
        catch (Exception exception)
        {
            await ErrorHelper.ToastError(Js, exception);
        }
    }

    private async Task GetWebsiteStatus()
    {
        // Live status query. Continuing is again stored as Started, and the infection flag and
        // restart quota are refreshed along with it.
        var status = await WebsiteController.GetWebsiteStatus(WebsiteId);
        _websiteStatus = status;

        if (_websiteStatus == WebsiteStatus.Continuing)
        {
            _websiteStatus = WebsiteStatus.Started;
        }

        _isWebsiteInfected = await WebsiteController.IsSiteInfected(WebsiteId);
        _isWebsiteRestartEnabled = await PackageQuotasController.PackageHasQuota(WebsitePackageId, QuotaUi.WebsiteRestartEnabled);
    }

    private async Task GetAppPoolStatus()
    {
        var appPoolStatus = await WebsiteController.GetAppPoolStatus(WebsiteId);
        _appPoolStatus = appPoolStatus;
        // Each status fetch also refreshes the restart quota and re-evaluates the timer, which
        // keeps both the buttons and the polling in step with the latest status.
        _isAppPoolsRestartEnabled = await PackageQuotasController.PackageHasQuota(WebsitePackageId, QuotaUi.AppPoolsRestartEnabled);

        UpdateAppPoolStatusTimer();
    }

    private void UpdateAppPoolStatusTimer()
    {
        // Polls only while the status is Starting or Stopping; a null status or any settled one
        // stops the timer. The ?. makes both calls no-ops before the first render creates the
        // timer and after Dispose.
        if (_appPoolStatus.HasValue && _appPoolReloadStatuses.Contains(_appPoolStatus.Value))
        {
            _appPoolStatusTimer?.Start();
        }
        else
        {
            _appPoolStatusTimer?.Stop();
        }
    }

    private async Task ChangeWebsiteStatus(WebsiteStatus status)
    {
        try
        {
            // The flag disables every action button through IsButtonsDisabled until both the
            // change and the status read finish. The finally block always clears it and
            // re-renders, even after an error toast.
            _isWebsiteStatusButtonsLoading = true;
            await WebsiteController.ChangeWebsiteStatus(WebsiteId, status);
            await GetWebsiteStatus();
        }
        catch (Exception exception)
        {
            await ErrorHelper.ToastError(Js, exception);
        }
        finally
        {
            _isWebsiteStatusButtonsLoading = false;
            StateHasChanged();
        }
    }

    private async Task ChangeAppPoolStatus(AppPoolStatusUi status)
    {
        try
        {
            _isAppPoolStatusButtonsLoading = true;
            await WebsiteController.ChangeAppPoolStatus(WebsiteId, status);
            await GetAppPoolStatus();
            // Stops polling once the pool reports a settled state. A transitional result leaves
            // the timer running, so later ticks keep polling until the pool settles.
            if (_appPoolStatus.HasValue && !_appPoolReloadStatuses.Contains(_appPoolStatus.Value))
            {
                _appPoolStatusTimer?.Stop();
            }
        }
        catch (Exception exception)
        {
            await ErrorHelper.ToastError(Js, exception);
        }
        finally
        {
            _isAppPoolStatusButtonsLoading = false;
            StateHasChanged();
        }
    }

    private async Task GetIPAdresses()
    {
        if (_website is null)
        {
            return;
        }

        // For a shared site the shown address is the first entry of the package's dedicated pool.
        // If that list is empty, or its first ExternalIP is empty, _ipAddress keeps whatever it
        // held before.
        if (_website.IsDedicatedIP)
        {
            _ipAddress = _website.SiteIPAddress;
        }
        else 
        {
            var ipAdresses = await WebsiteController.GetIpAddresses(IPAddressPoolUi.Dedicated, PackageId);
            if (ipAdresses.Any() && !string.IsNullOrEmpty(ipAdresses[0].ExternalIP))
            {
                _ipAddress = "(" + ipAdresses[0].ExternalIP + ")";
            }
        }

        var ipAddressItems = await PackageController.GetPackageUnassignedIPAddresses(PackageId, 0, IPAddressPoolUi.WebSites);

        _unassignedIPAddresses = [];
        foreach (var item in ipAddressItems)
        {
            var label = item.ExternalIP;
            if (!string.IsNullOrEmpty(item.InternalIP) && item.InternalIP != item.ExternalIP)
            {
                label += $" ({item.InternalIP})";
            }

            _unassignedIPAddresses.Add(new DropdownItem<int>(item.PackageAddressID, label ?? string.Empty));
        }

        // Keeps the previous pick if it is still offered. Otherwise it falls back to the first
        // offered PackageAddressID, or to 0 when nothing is offered.
        if (!ipAddressItems.Any(address => address.PackageAddressID == _selectedDedicatedIPAddress))
        {
            _selectedDedicatedIPAddress = ipAddressItems.Select(address => address.PackageAddressID).FirstOrDefault();
        }

        // Without the DedicatedIpAccountAllowInSpace quota both switch links are hidden. With it,
        // switching to shared is always offered, and switching to dedicated needs at least one
        // unassigned address.
        if (await PackageQuotasController.PackageHasQuota(PackageId, QuotaUi.DedicatedIpAccountAllowInSpace))
        {
            _enableSwitchToDedicatedIP = _unassignedIPAddresses.Count() > 0;
            _enableSwitchToSharedIP = true;
        }
        else
        {
            _enableSwitchToDedicatedIP = _enableSwitchToSharedIP = false;
        }
    }

    private async Task SwitchWebsiteToDedicatedIP()
    {
        try
        {
            _isSwitchIPButtonLoading = true;
            // _selectedDedicatedIPAddress is the PackageAddressID picked in the dropdown. It
            // defaults to the first offered address until the user changes the selection.
            await WebsiteController.SwitchWebsiteToDedicatedIp(WebsiteId, _selectedDedicatedIPAddress);
            // The reload refreshes the IP mode, address and picker list. The picker closes only on
            // success, so after an error it stays open with the same selection. The event callback
            // re-renders once this task completes, so no explicit render is needed.
            await ReloadPage();
            await JsHelper.ToastSuccess(Js, Loc["SwitchToDedicatedIPSuccess"]);
            _ipAddressSwitcherVisible = false;
        }
        catch (Exception exception)
        {
            await ErrorHelper.ToastError(Js, exception, Loc["SwitchToDedicatedIPError"]);
        }
        finally
        {
            _isSwitchIPButtonLoading = false;
        }
    }

    private async Task SwitchWebsiteToSharedIP()
    {
        try
        {
            // The confirmation comes first and the loading flag is set only after it.
            // StateHasChanged is called explicitly to show the spinner, since the automatic render
            // for this click already happened while the dialog was awaited.
            if (await JsHelper.ConfirmYesNo(Js, Loc["SwitchToSharedIPConfirm"]))
            {
                _isSwitchIPButtonLoading = true;
                StateHasChanged();
                await WebsiteController.SwitchWebsiteToSharedIp(WebsiteId);
                await ReloadPage();
                // After the reload the tab strip is refreshed through its captured reference. The
                // tab strip is rendered in the same pass as the switch link that starts this
                // method.
                await _websiteTabsRef!.Refresh(false);
                await JsHelper.ToastSuccess(Js, Loc["SwitchToSharedIPSuccess"]);
            }
        }
        catch (Exception exception)
        {
            await ErrorHelper.ToastError(Js, exception, Loc["SwitchToSharedIPError"]);
        }
        finally
        {
            _isSwitchIPButtonLoading = false;
        }
    }

    private async Task SaveChanges(bool exit)
    {
        if (_website is null)
        {
            return;
        }

        // Reads pending edits from each tab component rendered so far. A tab never opened has a
        // null reference, and a null result leaves its fields untouched. Non-null results
        // overwrite the matching fields of _website.
        var homeChanges = _homeFolderRef?.GetChangedData();
        var extensionsChanges = _extensionsRef?.GetChangedData();
        var customErrorsChanges = _customErrorsRef?.GetChangedData();
        var customHeadersChanges = _customHeadersRef?.GetChangedData();
        var mimeChanges = _mimeTypesRef?.GetChangedData();

        if (homeChanges is not null && _website is not null)
        {
            _website.ContentPath = homeChanges.ContentPath;
            _website.EnableWritePermissions = homeChanges.EnableWritePermissions;
            _website.EnableDirectoryBrowsing = homeChanges.EnableDirectoryBrowsing;
            _website.EnableParentPaths = homeChanges.EnableParentPaths;
            _website.DedicatedApplicationPool = homeChanges.DedicatedApplicationPool;
            _website.EnableAnonymousAccess = homeChanges.EnableAnonymousAccess;
            _website.EnableWindowsAuthentication = homeChanges.EnableWindowsAuthentication;
            _website.EnableBasicAuthentication = homeChanges.EnableBasicAuthentication;
            _website.EnableDynamicCompression = homeChanges.EnableDynamicCompression;
            _website.EnableStaticCompression = homeChanges.EnableStaticCompression;
            _website.DefaultDocs = homeChanges.DefaultDocs;
            _website.HttpRedirectEnabled = homeChanges.HttpRedirectEnabled;
            _website.HttpRedirect = homeChanges.HttpRedirect;
            _website.RedirectExactUrl = homeChanges.RedirectExactUrl;
            _website.RedirectDirectoryBelow = homeChanges.RedirectDirectoryBelow;
            _website.RedirectPermanent = homeChanges.RedirectPermanent;
        }

        if (extensionsChanges is not null && _website is not null)
        {
            _website.AspInstalled = extensionsChanges.AspInstalled;
            _website.AspNetInstalled = extensionsChanges.AspNetInstalled;
            _website.PhpInstalled = extensionsChanges.PhpInstalled;
            _website.PerlInstalled = extensionsChanges.PerlInstalled;
            _website.PythonInstalled = extensionsChanges.PythonInstalled;
            _website.CgiBinInstalled = extensionsChanges.CgiBinInstalled;
        }

        if (customErrorsChanges is not null && _website is not null)
        {
            _website.ErrorMode = customErrorsChanges.ErrorMode;
            _website.HttpErrors = customErrorsChanges.HttpErrors;
            _website.SendErrorsToBrowser = customErrorsChanges.SendErrorsToBrowser;
        }

        if (customHeadersChanges is not null && _website is not null)
        {
            _website.HttpHeaders = customHeadersChanges.HttpHeaders;
            _website.CommonHeaders = customHeadersChanges.CommonHeaders;
        }

        if (mimeChanges is not null && _website is not null)
        {
            _website.MimeMaps = mimeChanges.MimeMaps;
        }

        try
        {
            if (exit)
            {
                _isSaveAndExitButtonLoading = true;
            }
            else
            {
                _isSaveButtonLoading = true;
            }
            StateHasChanged();

            // HSTS settings go out first through the SSL tab, as a separate call, and only when
            // that tab has been rendered.
            if (_sslRef is not null)
            {
                await _sslRef.SetHSTSSettings();
            }

            var userId = (await Menu.Defaults.Value).UserId;

            // A missing user id is passed as 0. When no application pool is available the save
            // stops with a warning. The merged edits stay in _website, so a later save sends them
            // again.
            var isAppPoolAvailable = await WebsiteController.IsAppPoolAvailable(userId.GetValueOrDefault(), PackageId);
            if (!isAppPoolAvailable)
            {
                await JsHelper.ToastWarning(Js, Loc["AppPoolWarning"]);
                return;
            }

            // _website cannot be null here because of the check at the top of the method.
            await WebsiteController.UpdateWebsite(_website!);
            await JsHelper.ToastSuccess(Js, Loc["UpdateWebsiteSuccess"]);
            if (exit)
            {
                // Save and exit returns to the website list for the same user and package; a plain
                // save stays on the page without reloading.
                Nav.NavigateTo(UrlInfo.BuildUrl(Control.SpaceWebSites_Index, userId, PackageId));
            }
        }
        catch (Exception exception)
        {
            await ErrorHelper.ToastError(Js, exception, Loc["UpdateWebsiteError"]);
        }
        finally
        {
            // Both flags are cleared whichever button was used, including after the early return.
            // The event callback's render afterwards shows the buttons enabled again.
            _isSaveAndExitButtonLoading = false;
            _isSaveButtonLoading = false;
        }
    }

    private async Task DeleteWebsite()
    {
        try
        {
            // Uses the same confirm-then-spinner pattern as SwitchWebsiteToSharedIP. On success
            // the user is sent back to the website list; a declined dialog changes nothing.
            if (await JsHelper.ConfirmYesNo(Js, Loc["DeleteConfirmMessage"]))
            {
                _isDeleteButtonLoading = true;
                StateHasChanged();
                await WebsiteController.DeleteWebsite(WebsiteId);
                await JsHelper.ToastSuccess(Js, Loc["DeleteWebsiteSuccess"]);
                var userId = (await Menu.Defaults.Value).UserId;
                Nav.NavigateTo(UrlInfo.BuildUrl(Control.SpaceWebSites_Index, userId, PackageId));
            }
        }
        catch (Exception exception)
        {
            await ErrorHelper.ToastError(Js, exception, Loc["DeleteWebsiteError"]);
        }
        finally
        {
            _isDeleteButtonLoading = false;
        }
    }

    private bool IsButtonsDisabled()
    {
        // True while any status change, save, delete or IP switch is running. This keeps every
        // action button disabled, so the UI starts only one of these operations at a time.
        return _isWebsiteStatusButtonsLoading || _isAppPoolStatusButtonsLoading
                                              || _isSaveButtonLoading || _isSaveAndExitButtonLoading
                                              || _isDeleteButtonLoading || _isSwitchIPButtonLoading;
    }

    public void Dispose()
    {
        // There is nothing to release if the component was disposed before its first render
        // created the timer.
        if (_appPoolStatusTimer is null)
        {
            return;
        }

        // The timer is stopped and unhooked before disposal, and the field is nulled so a status
        // fetch still completing afterwards finds no timer to restart.
        _appPoolStatusTimer.Stop();
        _appPoolStatusTimer.Elapsed -= AppPoolStatusTimerElapsed;
        _appPoolStatusTimer.Dispose();
        _appPoolStatusTimer = null;
    }
}
