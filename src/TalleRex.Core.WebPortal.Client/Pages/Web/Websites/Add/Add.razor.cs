/*
 * Renders the "add website" page and creates a website from its form through a background action.
 * After the first render, the page reads menu defaults, asks the package quotas which optional
 * sections to show, and fills the domain and IP dropdowns. It then swaps the loading spinner for
 * the form. Later steps read flags and model values set by earlier ones, so Init, ToggleControls
 * and the dropdown loaders must run in that order. On save, the form is validated and
 * CreateWebSite runs: it may add a MySQL database and user for WordPress, then the website, and it
 * navigates back to the websites list.
 */
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Client.Shared.Notifications;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Database;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Controllers.Web;
using TalleRex.Core.WebPortal.Dto.Database;
using TalleRex.Core.WebPortal.Dto.Domain;
using TalleRex.Core.WebPortal.Dto.Menu;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Shared;
using TalleRex.Core.WebPortal.Dto.Shared.Quota;
using TalleRex.Core.WebPortal.Dto.Web;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.Pages.Web.Websites.Add;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/web/websites/add")]
public class Add : ComponentBase
{
    [Inject] private MenuSingleton Menu { get; set; }
    [Inject] private NavigationManager Nav { get; set; }
    [Inject] private AuthStateProvider Auth { get; set; }
    [Inject] private IJSRuntime JS { get; set; }
    [Inject] private IStringLocalizer<Add> Loc { get; set; }

    [Inject] private IWebsiteController WebsiteController { get; set; }
    [Inject] private IPackageQuotasController PackageQuotasController { get; set; }
    [Inject] private IPackageIpAddressesController PackageIpAddressesController { get; set; }
    [Inject] private IDomainController DomainController { get; set; }
    [Inject] private IDatabaseController DatabaseController { get; set; }

    /// <summary>
    /// Set by component reference capture when the EditForm renders; stays null while the spinner
    /// is shown, and RunCreateWebSiteAction relies on it being set by the time Save can be clicked.
    /// </summary>
    private EditForm _editForm;
    /// <summary>
    /// The single model bound to the form; every input writes straight into it, and CreateWebSite
    /// adjusts a few of its fields before sending it.
    /// </summary>
    private WebsiteAddSettingsUi _website = new WebsiteAddSettingsUi();
    /// <summary>
    /// Captured only while the WordPress installation component is rendered, which happens when
    /// InstallWordpress is true.
    /// </summary>
    private WordPressInstallation _wordPress;
    
    private MenuDefaults _menuDefaults;
    private List<DropdownSelectorItem<int>> _dropdownDomains;
    private List<DropdownSelectorItem<int>> _dropdownIPs;
    /// <summary>
    /// Defaults to the enum's default value until the user picks a radio option; only Dedicated
    /// reveals the address dropdown.
    /// </summary>
    private IPAddressType _selectedIPAddressType;

    /// <summary>
    /// Starts true so the first render shows the spinner; OnAfterRenderAsync clears it in a finally
    /// block, even if loading fails.
    /// </summary>
    private bool _isPageLoading = true;
    /// <summary>
    /// Written only by ToggleControls when the package lacks host-name support, and read by
    /// GetDropdownDomains, so that loader must run after ToggleControls.
    /// </summary>
    private bool _hideWebsites;
    private bool _hostNameVisible;
    private bool _sslOnSiteCreationVisible;
    private bool _siteIPVisible;
    private bool _wordPressVisible;
    private bool _isButtonLoading;
    /// <summary>
    /// Backs the zone-template checkbox; at create time IgnoreGlobalDnsZone is set to its negation,
    /// and while it is true the DNS records section is rendered.
    /// </summary>
    private bool _globalDNSZoneChecked;

    [CascadingParameter] BackgroundActions BackgroundActions { get; set; }
    /// <summary>
    /// Read from the "packageId" query string; 0 when absent, which every controller call then
    /// receives as the package.
    /// </summary>
    [Parameter, SupplyParameterFromQuery(Name = "packageId")] public int PackageId { get; set; }

    /// <summary>
    /// A new dictionary is built on each read so the labels follow the current localizer culture.
    /// Because it is a SortedDictionary, the radio order follows the enum values, not the order
    /// written here.
    /// </summary>
    private SortedDictionary<IPAddressType, string> IpAddressTypesRadio
    {
        get
        {
            return new SortedDictionary<IPAddressType, string>
            {
                {IPAddressType.Shared, Loc["SharedIp"]},
                {IPAddressType.Dedicated, Loc["DedicatedIp"]}
            };
        }
    }

    /// <summary>
    /// Wraps everything in the page container with view access; the container renders
    /// RenderPageContent as its child content.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "website-add-page");
        builder.OpenComponent<PageContainerExt>(2);
        builder.AddComponentParameter(3, "Control", Control.SpaceWebSites_Add);
        builder.AddComponentParameter(4, "AccessControl", Control.SpaceWebSites_Index);
        builder.AddComponentParameter(5, "Access", (AuthAccessType?)AuthAccessType.View);
        builder.AddComponentParameter(6, "ContainerClass", "");
        builder.AddComponentParameter(7, "BodyClass", "panel-content");
        builder.AddComponentParameter(8, "ChildContent", (RenderFragment)RenderPageContent);
        builder.CloseComponent();
        builder.CloseElement();
    }

    /// <summary>
    /// Sequence numbers must be fixed per call site for Blazor's diffing, which is why the spinner
    /// branch uses 0–5 and the form branch continues at 6–9 instead of restarting.
    /// </summary>
    private void RenderPageContent(RenderTreeBuilder builder)
    {
        if (_isPageLoading)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "website-add-loading");
            builder.AddAttribute(2, "role", "status");
            builder.AddAttribute(3, "aria-live", "polite");
            builder.OpenComponent<Spinner>(4);
            builder.AddComponentParameter(5, "DisplayLabel", true);
            builder.CloseComponent();
            builder.CloseElement();
            return;
        }

        builder.OpenComponent<EditForm>(6);
        builder.AddComponentParameter(7, "Model", _website);
        // The EditContext passed by EditForm is ignored; RenderForm reads the model fields
        // directly.
        builder.AddComponentParameter(8, "ChildContent",
            (RenderFragment<Microsoft.AspNetCore.Components.Forms.EditContext>)(context => RenderForm));
        builder.AddComponentReferenceCapture(9, component => _editForm = (EditForm)component);
        builder.CloseComponent();
    }

    /// <summary>
    /// Builds the basic settings grid and the zone-template checkbox, then adds optional sections
    /// chosen by the visibility flags, and finally the save/cancel buttons.
    /// </summary>
    private void RenderForm(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "website-add-basics panel-body-content");

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "website-add-section-heading");
        builder.AddContent(4, Loc["BasicSettings"].Value);
        builder.CloseElement();

        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "class", "website-add-basics-grid");

        // Host name input exists only when the package has the host-name quota; otherwise
        // ToggleControls has already cleared HostName.
        if (_hostNameVisible)
        {
            builder.OpenComponent<EditorWithLabelFor<string>>(7);
            builder.AddComponentParameter(8, "For", (Expression<Func<string>>)(() => _website.HostName));
            builder.AddComponentParameter(9, "ChildContent", (RenderFragment)(editor =>
            {
                editor.OpenComponent<TextInput<string>>(0);
                editor.AddComponentParameter(1, "Value", _website.HostName);
                editor.AddComponentParameter(2, "ValueChanged",
                    EventCallback.Factory.Create<string>(this, value => _website.HostName = value));
                editor.CloseComponent();
            }));
            builder.CloseComponent();
        }

        builder.OpenComponent<EditorWithLabelFor<int>>(10);
        builder.AddComponentParameter(11, "For", (Expression<Func<int>>)(() => _website.DomainId));
        builder.AddComponentParameter(12, "ChildContent", (RenderFragment)(editor =>
        {
            editor.OpenComponent<DropdownSelector<int>>(0);
            editor.AddComponentParameter(1, "Class", "styled-as-input");
            // Falls back to an empty list so the dropdown can render before GetDropdownDomains
            // finishes or after it fails.
            editor.AddComponentParameter(2, "Items", (IReadOnlyList<DropdownSelectorItem<int>>)(_dropdownDomains ?? new List<DropdownSelectorItem<int>>()));
            editor.AddComponentParameter(3, "DefaultLabel", Loc["SelectDomain"].Value);
            editor.AddComponentParameter(4, "SearchPlaceholder", Loc["SearchDomains"].Value);
            editor.AddComponentParameter(5, "EmptyItemsText", Loc["NoDomains"].Value);
            editor.AddComponentParameter(6, "ShowSearch", true);
            editor.AddComponentParameter(7, "SelectedValue", _website.DomainId);
            editor.AddComponentParameter(8, "SelectedValueChanged",
                EventCallback.Factory.Create<int>(this, value => _website.DomainId = value));
            editor.CloseComponent();
        }));
        builder.CloseComponent();

        builder.CloseElement();

        builder.OpenElement(13, "div");
        builder.AddAttribute(14, "class", "website-add-zone-template");
        // The validator is tied to IgnoreGlobalDnsZone, but the checked state is
        // _globalDNSZoneChecked, the opposite meaning; CreateWebSite converts one into the other.
        builder.OpenComponent<CheckBoxWithValidatorFor<bool>>(15);
        builder.AddComponentParameter(16, "For", (Expression<Func<bool>>)(() => _website.IgnoreGlobalDnsZone));
        builder.AddComponentParameter(17, "Checked", _globalDNSZoneChecked);
        builder.AddComponentParameter(18, "CheckedChanged",
            EventCallback.Factory.Create<bool>(this, value => _globalDNSZoneChecked = value));
        builder.CloseComponent();
        builder.OpenComponent<Note>(19);
        builder.AddComponentParameter(20, "Text", Loc["DNSZoneTemplateNote"].Value);
        builder.AddComponentParameter(21, "IsSmall", false);
        builder.CloseComponent();
        builder.CloseElement();

        builder.CloseElement();

        // Toggling the checkbox re-renders the form, so the DNS records section appears or
        // disappears immediately.
        if (_globalDNSZoneChecked)
        {
            AddSection(builder, 22, "DNSRecords", RenderDnsRecords);
        }

        // _siteIPVisible becomes true only when at least one unassigned IP was returned, so an
        // empty pool hides the section entirely.
        if (_siteIPVisible)
        {
            AddSection(builder, 23, "IPAdressTitle", RenderIpAddress);
        }

        if (_sslOnSiteCreationVisible)
        {
            AddSection(builder, 24, "LetsEncryptTitle", RenderLetsEncrypt);
        }

        if (_wordPressVisible)
        {
            AddSection(builder, 25, "WordPressTitle", RenderWordPress);
        }

        builder.OpenElement(26, "div");
        builder.AddAttribute(27, "class", "website-add-actions");
        builder.OpenComponent<SubmitButtonsPanel>(28);
        builder.AddComponentParameter(29, "ShowSaveButton", true);
        builder.AddComponentParameter(30, "IsSaveLoading", _isButtonLoading);
        builder.AddComponentParameter(31, "ShowCancelAndExitButton", true);
        builder.AddComponentParameter(32, "ClearContainerStyle", true);
        builder.AddComponentParameter(33, "SaveAccess", (AuthAccessType?)AuthAccessType.Edit);
        builder.AddComponentParameter(34, "CancelButtonStyle", (ButtonStyle?)ButtonStyle.Secondary);
        builder.AddComponentParameter(35, "CancelAndExitButtonText", Loc["Cancel"].Value);
        builder.AddComponentParameter(36, "OnCancelAndExitClick", EventCallback.Factory.Create(this, new Action(NavigateToWebSitesPage)));
        builder.AddComponentParameter(37, "SaveButtonText", Loc["Create"].Value);
        builder.AddComponentParameter(38, "SaveButtonIconClass", "fas fa-plus");
        // Save runs validation and the background creation; the loading flag passed above is set
        // while it runs.
        builder.AddComponentParameter(39, "OnSaveClick", EventCallback.Factory.Create(this, new Func<Task>(RunCreateWebSiteAction)));
        builder.CloseComponent();
        builder.CloseElement();
    }

    /// <summary>
    /// OpenRegion gives each section its own sequence-number space, so the inner panel can start
    /// again at 0 while the caller passes a distinct outer sequence (22–25) for each optional
    /// section.
    /// </summary>
    private void AddSection(RenderTreeBuilder builder, int sequence, string titleKey, RenderFragment body)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<CollapsedPanel>(0);
        builder.AddComponentParameter(1, "ThinLayout", false);
        builder.AddComponentParameter(2, "BodyClass", "website-add-section-body");
        // titleKey is a localization key, resolved on each render.
        builder.AddComponentParameter(3, "Header", (RenderFragment)(header => header.AddContent(0, Loc[titleKey].Value)));
        builder.AddComponentParameter(4, "Body", body);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Passes the model's record collection by reference, so edits made inside the DnsRecords
    /// component end up in the model that is submitted.
    /// </summary>
    private void RenderDnsRecords(RenderTreeBuilder builder)
    {
        builder.OpenComponent<DnsRecords>(0);
        builder.AddComponentParameter(1, "PackageId", PackageId);
        builder.AddComponentParameter(2, "WebsiteDnsRecords", _website.WebsiteDnsRecords);
        builder.AddComponentParameter(3, "IsServiceDNSRecordsByPackageId", true);
        builder.CloseComponent();
    }

    private void RenderIpAddress(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "website-add-ip-options");

        builder.OpenComponent<Radio<IPAddressType>>(2);
        builder.AddComponentParameter(3, "Items", IpAddressTypesRadio);
        builder.AddComponentParameter(4, "Inline", true);
        builder.AddComponentParameter(5, "Class", "website-add-ip-radio");
        builder.AddComponentParameter(6, "SelectedItem", _selectedIPAddressType);
        builder.AddComponentParameter(7, "SelectedItemChanged",
            EventCallback.Factory.Create<IPAddressType>(this, value =>
            {
                // The handler runs through an EventCallback created on this component, so the page
                // re-renders and the Dedicated-only dropdown shows or hides without an explicit
                // StateHasChanged.
                _selectedIPAddressType = value;
                if (value == IPAddressType.Shared)
                {
                    _website.PackageAddressId = default(int);
                }
            }));
        builder.CloseComponent();

        // The address dropdown appears only for the dedicated option; choosing shared clears any
        // PackageAddressId already chosen in the model.
        if (_selectedIPAddressType == IPAddressType.Dedicated)
        {
            builder.OpenComponent<EditorWithValidatiorFor<int>>(8);
            builder.AddComponentParameter(9, "For", (Expression<Func<int>>)(() => _website.PackageAddressId));
            builder.AddComponentParameter(10, "ChildContent", (RenderFragment)(editor =>
            {
                editor.OpenComponent<DropdownSelector<int>>(0);
                editor.AddComponentParameter(1, "Class", "styled-as-input");
                // Same empty-list fallback as the domain dropdown, for when the IP load has not
                // finished or failed.
                editor.AddComponentParameter(2, "Items", (IReadOnlyList<DropdownSelectorItem<int>>)(_dropdownIPs ?? new List<DropdownSelectorItem<int>>()));
                editor.AddComponentParameter(3, "DefaultLabel", Loc["SelectIPAddress"].Value);
                editor.AddComponentParameter(4, "EmptyItemsText", Loc["NoIPAddresses"].Value);
                editor.AddComponentParameter(5, "SelectedValue", _website.PackageAddressId);
                editor.AddComponentParameter(6, "SelectedValueChanged",
                    EventCallback.Factory.Create<int>(this, value => _website.PackageAddressId = value));
                editor.CloseComponent();
            }));
            builder.CloseComponent();
        }

        builder.OpenComponent<Note>(11);
        builder.AddComponentParameter(12, "Text", Loc["IPAdressNote"].Value);
        builder.AddComponentParameter(13, "IsSmall", false);
        builder.CloseComponent();

        builder.CloseElement();
    }

    private void RenderLetsEncrypt(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "website-add-lets-encrypt");

        builder.OpenElement(2, "p");
        builder.AddContent(3, Loc["LetsEncrypt"].Value);
        builder.OpenComponent<LinkButton>(4);
        builder.AddComponentParameter(5, "Target", "_blank");
        builder.AddComponentParameter(6, "Url", "https://letsencrypt.org/");
        builder.AddComponentParameter(7, "ChildContent", (RenderFragment)(link => link.AddContent(0, Loc["LetsEncryptUrlName"].Value)));
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenComponent<LinkButton>(8);
        builder.AddComponentParameter(9, "Class", "website-add-terms-link");
        builder.AddComponentParameter(10, "Target", "_blank");
        builder.AddComponentParameter(11, "Url", "https://letsencrypt.org/documents/LE-SA-v1.0.1-July-27-2015.pdf");
        builder.AddComponentParameter(12, "ChildContent", (RenderFragment)(link => link.AddContent(0, Loc["LetsEncryptTerms"].Value)));
        builder.CloseComponent();

        // The agreement checkbox doubles as the SSL switch: CreateWebSite copies
        // LetsEncryptTermsAgreed into EnableSslOnSiteCreation.
        builder.OpenComponent<CheckBoxWithValidatorFor<bool>>(13);
        builder.AddComponentParameter(14, "For", (Expression<Func<bool>>)(() => _website.LetsEncryptTermsAgreed));
        builder.AddComponentParameter(15, "Checked", _website.LetsEncryptTermsAgreed);
        builder.AddComponentParameter(16, "CheckedChanged",
            EventCallback.Factory.Create<bool>(this, value => _website.LetsEncryptTermsAgreed = value));
        builder.CloseComponent();

        builder.CloseElement();
    }

    private void RenderWordPress(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "website-add-wordpress");

        builder.OpenComponent<CheckBoxFor<bool>>(2);
        builder.AddComponentParameter(3, "For", (Expression<Func<bool>>)(() => _website.InstallWordpress));
        builder.AddComponentParameter(4, "Value", _website.InstallWordpress);
        builder.AddComponentParameter(5, "ValueChanged",
            EventCallback.Factory.Create<bool>(this, value => _website.InstallWordpress = value));
        builder.CloseComponent();

        // The installation component is added only after the box is ticked; unticking removes it,
        // and the captured reference then points to a disposed component that CreateWebSite no
        // longer reads.
        if (_website.InstallWordpress)
        {
            builder.OpenComponent<WordPressInstallation>(6);
            builder.AddComponentParameter(7, "PackageId", PackageId);
            builder.AddComponentReferenceCapture(8, component => _wordPress = (WordPressInstallation)component);
            builder.CloseComponent();
        }

        builder.CloseElement();
    }

    /// <summary>
    /// Loading waits until after the first render so the spinner is visible meanwhile. Later
    /// renders return at once, so data is fetched only once per page instance.
    /// </summary>
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (!firstRender)
        {
            return;
        }

        try
        {
            // Init must finish first because ToggleControls reads _menuDefaults.UserId, and
            // ToggleControls must finish before the domain loader because it sets _hideWebsites.
            await Init();
            await ToggleControls();
            // The two dropdown loaders run concurrently; each catches and toasts its own errors,
            // so one failing does not stop the other.
            await Task.WhenAll(
                GetDropdownIPAddresses(),
                GetDropdownDomains()
            );
        }
        finally
        {
            _isPageLoading = false;
            // OnAfterRenderAsync does not trigger a re-render itself, so StateHasChanged is
            // requested explicitly to replace the spinner with the form.
            await InvokeAsync(StateHasChanged);
        }
    }

    private async Task Init()
    {
        // Copies the query-string package id into the model so AddWebsite receives it.
        _website.PackageId = PackageId;
        _menuDefaults = await Menu.Defaults.Value;
    }

    private async Task ToggleControls()
    {
        try
        {
            // The four lookups are started before any await so they run in parallel; WhenAll then
            // waits for all of them.
            Task<bool> hostNameSupportTask = PackageQuotasController.PackageHasQuota(PackageId, QuotaUi.WebSites_WebsiteHostName);
            Task<bool> sslOnCreationTask = PackageQuotasController.PackageHasQuota(PackageId, QuotaUi.WebSites_SSLHostOnCreation);
            Task<bool> wordPressTask = PackageQuotasController.PackageHasQuota(PackageId, QuotaUi.WebSites_WordPress);
            // Uses 0 as the user id when menu defaults are missing.
            Task<bool> globalDnsZoneTask = WebsiteController.GetIncludeZoneTemplateDefaulValueFromSettings(_menuDefaults?.UserId ?? default(int));

            await Task.WhenAll(hostNameSupportTask,
                               sslOnCreationTask,
                               wordPressTask,
                               globalDnsZoneTask);

            // The tasks are already complete here, so these awaits only unwrap their results.
            var hostNameSupportEnabled = await hostNameSupportTask;
            _sslOnSiteCreationVisible = await sslOnCreationTask;
            _wordPressVisible = await wordPressTask;
            _globalDNSZoneChecked = await globalDnsZoneTask;

            if (hostNameSupportEnabled)
            {
                // The host-name default is looked up for the signed-in user from the auth
                // provider, not the menu defaults user used elsewhere on the page.
                var user = await Auth.GetCurrentUser();
                _website.HostName = await WebsiteController.GetHostNameFromSettings(user.UserId ?? default(int));
                _hostNameVisible = true;
                _website.IgnoreGlobalDnsZone = false;
            }
            else
            {
                _website.HostName = string.Empty;
                _hostNameVisible = false;
                _website.IgnoreGlobalDnsZone = true;
                _hideWebsites = true;
            }
        }
        catch (Exception e) 
        {
            await ErrorHelper.ToastError(JS, e);
        }
    }

    private async Task GetDropdownIPAddresses()
    {
        try
        {
            // Only unassigned marketplace-pool addresses for this package are offered.
            var ipAddresses = await PackageIpAddressesController.GetPackageUnassignedIPAddresses(PackageId, 0, IPAddressPoolUi.MarketPlace);

            _dropdownIPs = new List<DropdownSelectorItem<int>>();
            foreach (PackageIPAddressUi ipAddress in ipAddresses)
            {
                // Label example: external "E" with internal "I" gives "E (I)"; when the internal
                // value is empty or equal to the external one, the label is just "E".
                var label = ipAddress.ExternalIP;

                if (!string.IsNullOrEmpty(ipAddress.InternalIP) && ipAddress.InternalIP != ipAddress.ExternalIP)
                {
                    label += $" ({ipAddress.InternalIP})";
                }

                _dropdownIPs.Add(
                    new DropdownSelectorItem<int>(ipAddress.PackageAddressID,
                                                  label ?? string.Empty));
            }

            _siteIPVisible = _dropdownIPs.Count > 0;
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(JS, e);
        }
    }

    /// <summary>
    /// Lists the package's own domains sorted by name, leaving out instant aliases and domain
    /// pointers. When _hideWebsites is set, it also leaves out domains already taken by a website.
    /// </summary>
    private async Task GetDropdownDomains()
    {
        try
        {
            DomainUi[] domains = await DomainController.GetMyDomains(PackageId);
            _dropdownDomains = new List<DropdownSelectorItem<int>>();
            List<string> toHideValues = new List<string>();

            if (_hideWebsites)
            {
                // Pointers are fetched one website at a time, so this makes one extra request per
                // existing website.
                var allWebsites = await WebsiteController.GetWebsites(PackageId, false);
                foreach (var website in allWebsites)
                {
                    // Host names and pointer names are lowercased so the check below matches
                    // regardless of case; a null name adds a null entry, which a null domain name
                    // would also match.
                    toHideValues.Add(website.HostName?.ToLower());

                    // The list item is cast to WebVirtualDirectoryUi to reach its Id; an item of
                    // another type would throw here and be caught below.
                    var pointers = await DomainController.GetWebSitePointers(((WebVirtualDirectoryUi)website).Id);
                    toHideValues.AddRange(pointers.Select(pointer => pointer.Name?.ToLower()));
                }
            }

            foreach (DomainUi domain in domains.OrderBy((domain) => domain.Name))
            {
                if (!domain.IsInstantAlias && !domain.IsDomainPointer)
                {
                    if (_hideWebsites)
                    {
                        // A domain already linked to a website (WebSiteId greater than 0) is
                        // skipped; a null id counts as 0, so the domain is kept.
                        if ((domain.WebSiteId ?? 0) > 0)
                        {
                            continue;
                        }

                        // Example: an existing site with host name "Alpha" is stored as "alpha",
                        // so a domain named "ALPHA" lowercases to the same value and is hidden.
                        if (toHideValues.Contains(domain.Name?.ToLower()))
                        {
                            continue;
                        }
                    }

                    _dropdownDomains.Add(new DropdownSelectorItem<int>(domain.Id,
                                                                       domain.Name ?? string.Empty));
                }
            }
        }
        catch (Exception e) 
        {
            await ErrorHelper.ToastError(JS, e);
        }
    }

    private async Task RunCreateWebSiteAction()
    {
        try
        {
            // The flag is reset in the finally block, so the button stops showing progress whether
            // validation fails, creation throws or it succeeds.
            _isButtonLoading = true;

            // When validation fails, nothing is sent and the form stays open with its messages.
            var validated = await _editForm.Validate();

            if (validated)
            {
                LocalizedString label = Loc["AddWebsiteInfo"];
                LocalizedString successMessage = Loc["AddWebsiteSuccess"];

                // The background action shows the info label while CreateWebSite runs and the
                // success message when it completes; exceptions from it reach the catch below.
                await BackgroundActions.RunActionAsync(async () => await CreateWebSite(), label, successMessage);
            }
        }
        catch (Exception e) 
        {
            await ErrorHelper.ToastError(JS, e);
        }
        finally
        {
            _isButtonLoading = false;
        }
    }
    private async Task CreateWebSite()
    {
        // Checked first; when no app pool is available, only a warning toast is shown for 5000 ms,
        // and nothing is created and no navigation happens.
        var isAppPoolAvailable = await WebsiteController.IsAppPoolAvailable(_menuDefaults?.UserId ?? default(int), PackageId);
        if (!isAppPoolAvailable)
        {
            await JsHelper.ToastWarning(JS, Loc["AppPoolWarning"], null, 5000);
        }
        else
        {
            // Navigation happens before the work below (after the WordPress settings are read when
            // installing WordPress), so the user lands on the websites list while creation
            // continues inside the background action.
            if (!_website.InstallWordpress)
            {
                NavigateToWebSitesPage();
            }

            // The host name is lowercased to match the case-insensitive comparison used when
            // hiding domains.
            _website.HostName = _website.HostName?.ToLower();
            _website.EnableSslOnSiteCreation = _website.LetsEncryptTermsAgreed;
            // Derived from the checkbox at submit time, so it replaces the value ToggleControls
            // set earlier.
            _website.IgnoreGlobalDnsZone = !_globalDNSZoneChecked;

            if (_website.InstallWordpress)
            {
                // Asks the embedded WordPress component for its settings; this is the only read of
                // _wordPress, and it happens only when InstallWordpress is true.
                _website.WordpressSettings = await _wordPress.GetWordPressSettings();

                // A null settings result ends creation here, before navigation, so the user stays
                // on the form; no database, user or website is added.
                if (_website.WordpressSettings == null)
                {
                    return;
                }

                NavigateToWebSitesPage();

                WordpressInstallSettingsUi wpSettings = _website.WordpressSettings;

                // The database is created before the user, and the user is then given that
                // database's name; a failure in either call propagates and stops before
                // AddWebsite.
                if (wpSettings.InstallMySqlDatabase)
                {
                    var mysqlDb = new SqlDatabaseUi
                    {
                        Name = wpSettings.MySqlDatabase,
                        PackageId = PackageId,
                        UserId = _menuDefaults?.UserId ?? default(int),
                        Users = new[] { wpSettings.MySqlUserName ?? string.Empty }
                    };

                    // Falls back to the MySQL resource group when the settings leave it null.
                    await DatabaseController.AddSqlDatabase(mysqlDb, wpSettings.MySqlResourceGroup ?? ResourceGroupsUi.MySQL);
                }

                if (wpSettings.InstallMySqlUser)
                {
                    var mysqlUser = new SqlUserUi
                    {
                        Name = wpSettings.MySqlUserName,
                        Password = wpSettings.MySqlPassword,
                        ConfirmPassword = wpSettings.MySqlConfirmPassword,
                        PackageId = PackageId,
                        UserId = _menuDefaults?.UserId ?? default(int),
                        Databases = new[] { wpSettings.MySqlDatabase ?? string.Empty },
                        ResourceGroup = wpSettings.MySqlResourceGroup ?? ResourceGroupsUi.MySQL
                    };

                    await DatabaseController.AddSqlUser(mysqlUser);
                }
            }

            // The website is added last, carrying the WordPress settings when present, so any
            // database or user failure above means no website is added.
            await WebsiteController.AddWebsite(_website);
        }
    }

    private void NavigateToWebSitesPage()
    {
        // Builds the websites-list URL for the menu user and current package; the user id may be
        // null when menu defaults did not load.
        Nav.NavigateTo(UrlInfo.BuildUrl(Control.SpaceWebSites_Index, _menuDefaults?.UserId, PackageId));
    }
}
