/*
 * Loads the lists and visibility flags for the main settings step of adding a domain, and writes
 * default values back into the shared model. On initialization it fetches instant-alias domains,
 * websites and mail domains for the package into dropdown lists, then decides which sections show
 * and whether DNS starts enabled, all in sequence under a loading flag. The website and mail lists
 * load only for a main domain, and every step is skipped when no package id is given. An exception
 * stops the remaining steps and is shown as a toast, and the loading flag is cleared either way.
 * Changes to the create-website option are reported to the parent through a callback.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Mail;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Controllers.Web;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Domain;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Shared.Quota;
using TalleRex.Core.WebPortal.Dto.Web;
using Microsoft.JSInterop;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.Domains.Add.Components
{
    public partial class MainSettingsPanel
    {
        [Inject]
        protected IStringLocalizer<MainSettingsPanel> Loc { get; set; } = default!;

        [Inject]
        protected IDomainController DomainController { get; set; } = default!;

        [Inject]
        protected IMailController MailController { get; set; } = default!;

        [Inject]
        protected IWebsiteController WebsiteController { get; set; } = default!;

        [Inject]
        protected IPackageQuotasController PackageQuotasController { get; set; } = default!;

        [Inject]
        protected IJSRuntime JS { get; set; } = default!;

        [Parameter, EditorRequired]
        public AddDomainModel Model { get; set; } = default!;

        [Parameter, EditorRequired]
        public AuthUser User { get; set; } = default!;

        [Parameter, EditorRequired]
        public PackageContextUi PackageContext { get; set; } = default!;

        [Parameter, EditorRequired]
        public int? PackageId { get; set; } = default!;

        [Parameter]
        public EventCallback OnModelUpdated { get; set; }

        /// <summary>
        /// Dropdown items keyed by domain id; the first instant-alias entry becomes the model's
        /// default selection.
        /// </summary>
        private readonly List<DropdownSelectorItem<int?>> _domainsForInstantAliasList = [];
        private readonly List<DropdownSelectorItem<int?>> _webSitesList = [];
        private readonly List<DropdownSelectorItem<int?>> _mailDomainsList = [];

        /// <summary>
        /// Set only by CheckControlsVisibilityAsync; they stay false when there is no package id or
        /// package context.
        /// </summary>
        private bool _hostNameInputVisible;
        private bool _createWebSiteSectionVisible;
        private bool _assignWebSiteSectionVisible;
        private bool _assignMailDomainSectionVisible;
        private bool _isLoading;

        protected override async Task OnInitializedAsync()
        {
            _isLoading = true;

            try
            {
                // Steps run one after another, so a failed website fetch also leaves the
                // visibility flags false and EnableDns unchanged.
                await FetchInstantAliasesAsync();
                await FetchWebsitesAsync();
                await FetchMailDomainsAsync();
                await CheckControlsVisibilityAsync();
                await CheckEnableDnsByDefaultAsync();
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(JS, ex);
            }
            finally
            {
                _isLoading = false;
            }
        }

        private async Task FetchWebsitesAsync()
        {
            if (!PackageId.HasValue || Model.DomainType != DomainType.MainDomain)
                return;

            var items = await WebsiteController.GetWebsites(PackageId.Value, false);

            // Cleared only after the call returns, so an exception from the fetch keeps whatever
            // the list held before.
            _webSitesList.Clear();

            // Entries are ordered by host name, while each label shows the directory's Name, or an
            // empty string when Name is null.
            foreach (var item in items.OrderBy(i => i.HostName))
            {
                _webSitesList.Add(new DropdownSelectorItem<int?>(((WebVirtualDirectoryUi)item).Id, ((WebVirtualDirectoryUi)item).Name ?? string.Empty));
            }
        }

        private async Task FetchMailDomainsAsync()
        {
            if (!PackageId.HasValue || Model.DomainType != DomainType.MainDomain)
                return;

            var items = await MailController.GetMailDomains(PackageId.Value, false);

            _mailDomainsList.Clear();

            foreach (var item in items)
            {
                _mailDomainsList.Add(new DropdownSelectorItem<int?>(item.Id, item.Name ?? string.Empty));
            }
        }

        private async Task FetchInstantAliasesAsync()
        {
            if (!PackageId.HasValue)
                return;

            var domains = await DomainController.GetDomainsForInstantAlias(PackageId.Value);

            _domainsForInstantAliasList.Clear();

            foreach (var item in domains)
            {
                _domainsForInstantAliasList.Add(new DropdownSelectorItem<int?>(item.Id, item.Name ?? string.Empty));
            }

            // Defaults the selection to the first alias domain, or to null when the list is empty,
            // replacing any earlier value.
            Model.SelectedInstantAliasId = _domainsForInstantAliasList.FirstOrDefault()?.Key;
        }

        private async Task CheckControlsVisibilityAsync()
        {
            if (!PackageId.HasValue || PackageContext == null)
                return;

            var hasQuota = await PackageQuotasController.PackageHasQuota(PackageId.Value, QuotaUi.HostNameLength);

            // The host name input shows only when the package has the host name length quota.
            _hostNameInputVisible = hasQuota;
            _createWebSiteSectionVisible = PackageContext.Groups.Contains(ResourceGroupsUi.Web);
            // The assign sections also require a main domain, while the create-website section
            // needs only the Web group in the package context.
            _assignWebSiteSectionVisible = Model.DomainType == DomainType.MainDomain && PackageContext.Groups.Contains(ResourceGroupsUi.Web);
            _assignMailDomainSectionVisible = Model.DomainType == DomainType.MainDomain && PackageContext.Groups.Contains(ResourceGroupsUi.Mail);
        }

        private async Task CheckEnableDnsByDefaultAsync()
        {
            if (!PackageId.HasValue)
                return;

            // DNS starts enabled exactly when the package allows domain zone transfer, replacing
            // any value already in the model.
            Model.EnableDns = await PackageQuotasController.PackageHasQuota(PackageId.Value, QuotaUi.DomainZoneTransferAllowed);
        }

        private async Task OnCreateWebSiteChanged(bool isChecked)
        {
            // Tells the parent the model changed; the checked value itself is not passed along.
            await OnModelUpdated.InvokeAsync();
        }
    }
}
