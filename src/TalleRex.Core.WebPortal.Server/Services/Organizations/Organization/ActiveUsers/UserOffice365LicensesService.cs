/*
 * Builds and updates the Office 365 part of a user's view model: whether the user is synchronized
 * to Office 365, their OneDrive quota and usage, their assigned licenses, and the offers still
 * open to add, change or remove. Public entry points call the MicrosoftOnline and Organizations
 * proxies, then rebuild the model, mostly through BindSettings for page state and
 * InitLicensesControls for the license grid and drop-down. After an add or delete, license
 * reloading polls the remote list until the change shows. Offer lists come from cached
 * organization statistics, are filtered and sorted with add-ons last, and are stored in
 * ViewStateO365Licenses, which GetLicensesForChange later reads back from the model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using TalleRex.Base.Extensions;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Dto.Shared;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Shared.Exceptions;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;
using TalleRex.EnterpriseServer.Base.Packages;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.EnterpriseServer.Base;
using TalleRex.EnterpriseServer.Base.Common;
using TalleRex.EnterpriseServer.Base.HostedSolution;
using TalleRex.EnterpriseServer.Base.o365;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.ResultObjects;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Localization;
using TalleRex.Providers.Base.MicrosoftOnlineServices;
using Stopwatch = System.Diagnostics.Stopwatch;

namespace TalleRex.Core.WebPortal.Server.Services.Organizations.Organization.ActiveUsers
{
    public class UserOffice365LicensesService : IScopedService
    {
        /// <summary>
        /// Localized messages for every ApiException and warning raised here, looked up by resource
        /// key.
        /// </summary>
        private readonly IStringLocalizer<UserOffice365LicensesService> _localize;
        private readonly IProxyProvider _proxies;
        /// <summary>
        /// Cache used only by GetOrgUsersO365ResourceGroups, keyed per organization item id.
        /// </summary>
        private readonly Base.Common.CacheService _cacheService;
        /// <summary>
        /// Supplies cached package context and organization statistics, so repeated binds in one
        /// request avoid fresh remote lookups.
        /// </summary>
        private readonly PackageContextService _packageContextService;

        /// <summary>
        /// Regex pattern found in the first error code when an added license's service plan
        /// conflicts with one already held; its greedy match text is put into the user-facing
        /// message.
        /// </summary>
        private static readonly string ServicePlanMutuallyExclusive = "service plan.+mutually exclusive";

        /// <summary>
        /// Pattern matched against exception messages and error codes to tell a rejected client
        /// secret apart from other failures; public so other code can match the same text.
        /// </summary>
        public static string ErrorValidationCredentials { get; } = "Error validating credentials.+Invalid client secret is provided";
        /// <summary>
        /// Plain-text pattern used as a regex to spot a gateway timeout in a synchronization error
        /// code.
        /// </summary>
        public static string GatewayTimeoutException { get; } = "GatewayTimeout";

        public UserOffice365LicensesService(
            IProxyProvider proxies, IStringLocalizer<UserOffice365LicensesService> localize,
            PackageContextService packageContextService, Base.Common.CacheService cacheService)
        {
            _proxies = proxies;
            _localize = localize;
            _packageContextService = packageContextService;
            _cacheService = cacheService;
        }

        /// <summary>
        /// Public entry for the first load of the page model; the null check runs eagerly, before
        /// any awaited work starts.
        /// </summary>
        public Task<OrgUserOffice365Model> SetUserOffice365ModelLicenses(int orgItemId, int packageId, int accountId, OrgUserOffice365Model model)
        {
            if (model == null)
            {
                throw new ArgumentNullException(nameof(model));
            }

            // Clears the timing log so the stopwatch entries written during this bind start from
            // an empty string.
            model.StopwatchLog = "";
            return SetUserOffice365ModelLicensesAsync(orgItemId, packageId, model);
        }

        /// <summary>
        /// Lighter read path that fills OneDrive figures, the Exchange flag and the assigned
        /// licenses without building offer lists or the other page controls.
        /// </summary>
        public async Task<OrgUserOffice365Model> GetAssignedLicenses(int orgItemId, int packageId, int accountId, OrgUserOffice365Model model)
        {
            ArgumentNullException.ThrowIfNull(model);

            // A user flagged as a wrong Office 365 account is returned untouched, so none of the
            // later fields are reset.
            if (model.OrganizationUser.O365WrongAccount)
            {
                return model;
            }

            var packageContext = await _packageContextService.GetCachedPackageContext(packageId);
            // On-premise mailboxes count as enabled only when the package has the Exchange group
            // and the mailbox quota check passes.
            model.ExchangeOnpremiseMailboxesEnabled = packageContext.Groups.ContainsKey("Exchange")
                && PackageContextHelper.CheckQuota(packageContext, "Exchange2007.Mailboxes");

            await GetOneDriveInfo(model.OrganizationUser, orgItemId, model);

            var assignedLicenses = Array.Empty<O365UserLicense>();

            if (model.OrganizationUser.IsO365Account)
            {
                var stopwatch = Stopwatch.StartNew();

                // Single fetch with both polling flags false, so O365UserLicensesProcessing never
                // waits here.
                assignedLicenses = await O365UserLicensesProcessing(model, false, false, null, stopwatch);

                stopwatch.Reset();
                // The panel shows only when the model requests an Office 365 account and at least
                // one license came back.
                model.LicensesPanelVisible = model.IsO365Account && assignedLicenses.Length != 0;
            }

            // For a non-Office 365 user this binds an empty list, clearing any earlier data
            // source.
            model.LicensesDataSource = WebMapper.ToList(assignedLicenses, WebMapper.ToO365UserLicenseUi);

            return model;
        }

        #region Private methods

        private async Task<OrgUserOffice365Model> SetUserOffice365ModelLicensesAsync(int orgItemId, int packageId, OrgUserOffice365Model model)
        {
            // The add-license button follows the stored account state, not the requested state in
            // model.IsO365Account.
            model.BtnAddLicenseVisible = model.OrganizationUser.IsO365Account;

            await BindSettings(orgItemId, packageId, model);

            return model;
        }

        /// <summary>
        /// Rebuilds all Office 365 page state for the user; it is also the final step after
        /// synchronization changes and Azure object id updates. Every failure inside is rethrown as
        /// an ApiException with a localized message and the original as inner exception.
        /// </summary>
        private async Task BindSettings(int orgItemId, int packageId, OrgUserOffice365Model model, string selectedLicenseOfferId = null)
        {
            var stopwatch = Stopwatch.StartNew();

            try
            {
                await GetOneDriveInfo(model.OrganizationUser, orgItemId, model);
                stopwatch.Log("GetOneDriveInfo", model);

                var packageContext = await _packageContextService.GetCachedPackageContext(packageId);
                stopwatch.Log("GetCachedPackageContext", model);

                // Office 365 controls are bound only if the package includes the
                // MicrosoftOnlineServices group.
                var isMosEnabled = packageContext.Groups.ContainsKey("MicrosoftOnlineServices");

                var org = await _proxies.Organizations.GetOrganizationO365SettingsAsync(orgItemId);
                stopwatch.Log("GetOrganizationO365SettingsAsync", model);

                // A null admin user name becomes empty so the case-insensitive comparison in
                // BindO365Settings cannot hit a null receiver.
                var azureAdmin = org.Username ?? "";
                // The tenant app is treated as configured only when both a tenant id and a client
                // application id are present.
                bool isAzureAppIdEntered = org.TenantId.HasValue
                    && !string.IsNullOrEmpty(org.TenantApplicationClientId);

                model.ExchangeOnpremiseMailboxesEnabled = packageContext.Groups.ContainsKey("Exchange")
                    && PackageContextHelper.CheckQuota(packageContext, "Exchange2007.Mailboxes");
                stopwatch.Log("ExchangeOnPremiseMailboxesEnabled", model);

                // Both the package group and the tenant app configuration are required before any
                // Office 365 licensing work runs.
                if (isMosEnabled & isAzureAppIdEntered)
                {
                    await BindO365Settings(orgItemId, model, selectedLicenseOfferId, stopwatch, azureAdmin);
                }
            }
            catch (Exception ex)
            {
                // The 100 ms timeout caps regex matching on the exception text; a rejected client
                // secret gets its own message, everything else the generic settings error.
                var message = Regex.Match(ex.Message, ErrorValidationCredentials, RegexOptions.None, TimeSpan.FromMilliseconds(100)).Success
                    ? _localize["ERROR_VALIDATION_CREDENTIALS"]
                    : _localize["ORGANIZATION_GET_USER_O365_SETTINGS"];
                throw new ApiException(message, ex);
            }
            finally
            {
                stopwatch.Reset();
            }
        }

        /// <summary>
        /// Fills the Office 365 section for a user whose package and tenant support it: visibility
        /// of the Azure object id controls, the enable checkbox, and the license controls.
        /// </summary>
        private async Task BindO365Settings(
            int orgItemId, OrgUserOffice365Model model, string selectedLicenseOfferId, Stopwatch stopwatch, string azureAdmin)
        {
            OrganizationStatistics orgStats = await _packageContextService.GetCachedOrgStatistics(orgItemId);
            stopwatch.Log("GetCachedOrgStatistics", model);

            // Visibility flags are reset first so a rebind after a state change does not keep
            // stale values.
            model.ChkO365UserChecked = model.OrganizationUser.IsO365Account;
            model.PanelO365EnabledUserVisible = model.OrganizationUser.IsO365Account;
            model.AzureObjectIdGroupVisible = false;
            model.LblAzureObjectIdVisible = false;
            model.TxtAzureObjectIdVisible = false;
            // The checkbox is disabled for the account whose principal name equals the
            // organization's stored Office 365 user name, compared case-insensitively; all other
            // accounts get it enabled.
            var isAccountEnabled = !azureAdmin.Equals(model.OrganizationUser.UserPrincipalName, StringComparison.OrdinalIgnoreCase);
            model.ChkO365UserEnabled = isAccountEnabled;
            if (orgStats.O365Users < orgStats.AllocatedO365Users && !model.OrganizationUser.IsO365Account)
            {
                model.ChkO365UserEnabled = isAccountEnabled;
            }

            stopwatch.Log("misc", model);

            if (model.OrganizationUser.IsO365Account)
            {
                model.AzureObjectIdGroupVisible = true;

                // Without a stored Azure object id the user gets an input box plus a portal link
                // built from the tenant's default domain; a null domain leaves just the portal
                // base address.
                if (string.IsNullOrEmpty(model.OrganizationUser.AzureObjectId))
                {
                    model.TxtAzureObjectIdVisible = true;
                    var org = await _proxies.MicrosoftOnline.GetO365DefaultDomainAsync(orgItemId);
                    model.AnchorAzurePortalHRef = "https://portal.azure.com/" + org?.Name;

                    stopwatch.Log("GetO365DefaultDomainAsync", model);
                }
                else
                {
                    model.LblAzureObjectIdVisible = true;
                    model.LblAzureObjectIdText = model.OrganizationUser.AzureObjectId;
                }

                stopwatch.Log("misc1", model);

                // For a wrong account the recreate link is shown and initLicenses is false, so no
                // licenses or offers are fetched and only the panel visibility is clamped.
                if (model.OrganizationUser.O365WrongAccount)
                {
                    model.LnkRecreateO365UserVisible = true;
                    await InitLicensesControls(model, false, selectedLicenseOfferId, false, false, null);
                }
                else
                {
                    await InitLicensesControls(model, true, selectedLicenseOfferId, false, false, null);
                }

                stopwatch.Log("InitLicensesControls total", model);
            }
        }

        /// <summary>
        /// Validates the model eagerly, then delegates; selectedLicenseOfferId is accepted but not
        /// passed on.
        /// </summary>
        private Task InitLicensesControls(OrgUserOffice365Model model, bool initLicenses, string selectedLicenseOfferId, bool afterAddingLicense, bool afterDeletingLicense, string processedLicenseOfferId)
        {
            if (model == null)
            {
                throw new ArgumentNullException(nameof(model));
            }

            return InitLicensesControlsAsync(model, initLicenses, afterAddingLicense, afterDeletingLicense, processedLicenseOfferId);
        }

        /// <summary>
        /// When initLicenses is set, loads the user's licenses (with optional polling), binds them
        /// to the grid, and rebuilds the list of offers to add. In every case the licenses panel is
        /// finally hidden unless the model requests an Office 365 account.
        /// </summary>
        private async Task InitLicensesControlsAsync(OrgUserOffice365Model model, bool initLicenses, bool afterAddingLicense, bool afterDeletingLicense, string processedLicenseOfferId)
        {
            var stopwatch = Stopwatch.StartNew();

            if (initLicenses)
            {
                var ownerLicenses = Array.Empty<O365UserLicense>();

                if (model.OrganizationUser.IsO365Account)
                {
                    ownerLicenses = await O365UserLicensesProcessing(model, afterAddingLicense, afterDeletingLicense, processedLicenseOfferId, stopwatch);
                }

                // The panel is visible only for an Office 365 account that holds at least one
                // license.
                model.LicensesPanelVisible = model.IsO365Account && ownerLicenses.Any();

                InitLicensesDataSource(ownerLicenses, model);
                stopwatch.Log("InitLicensesDataSource", model);

                // Already assigned licenses are passed in so their offers are removed from the add
                // list.
                await InitNewLicensesLists(model, ownerLicenses);
                stopwatch.Log("InitNewLicensesLists", model);
            }

            model.LicensesPanelVisible &= model.IsO365Account;
            stopwatch.Reset();
        }

        /// <summary>
        /// Fetches the user's licenses, and after an add or delete keeps refetching until the
        /// processed offer appears or disappears. Trace: counter 0, fetch, still missing, wait 5 s,
        /// counter becomes 1; this repeats until after the sixth fetch the counter reaches 6 and
        /// the loop stops, so at most six fetches and six 5-second waits. With both flags false it
        /// fetches once.
        /// </summary>
        private async Task<O365UserLicense[]> O365UserLicensesProcessing(OrgUserOffice365Model model, bool afterAddingLicense, bool afterDeletingLicense, string processedLicenseOfferId, Stopwatch stopwatch)
        {
            var attemptsCounter = 0;
            O365UserLicense[] licenses;
            bool processedLicenseNotExists;
            bool processedLicenseExists;

            do
            {
                licenses = await GetUserO365Licenses(model, stopwatch);

                // Both flags are computed every pass since the add and delete cases wait on
                // opposite outcomes.
                processedLicenseNotExists = !Array.Exists(licenses, l => l.OfferId.EqualsCI(processedLicenseOfferId));
                processedLicenseExists = Array.Exists(licenses, l => l.OfferId.EqualsCI(processedLicenseOfferId));

                // The wait happens before the loop test, so the last unsuccessful pass still
                // pauses 5 s before returning.
                if (afterAddingLicense && processedLicenseNotExists || afterDeletingLicense && processedLicenseExists)
                {
                    await Task.Delay(5000);
                }
            }
            while ((afterAddingLicense && processedLicenseNotExists || afterDeletingLicense && processedLicenseExists) && ++attemptsCounter < 6);

            return licenses;
        }

        /// <summary>
        /// Single remote fetch of the user's licenses, logged under its own timing label.
        /// </summary>
        private async Task<O365UserLicense[]> GetUserO365Licenses(OrgUserOffice365Model model, Stopwatch stopwatch)
        {
            var licenses = await _proxies.MicrosoftOnline.GetUserO365LicensesAsync(
                model.OrganizationUser.ItemId, model.OrganizationUser.AccountId, true, false);

            stopwatch.Log("GetUserO365LicensesAsync", model);
            return licenses;
        }

        /// <summary>
        /// Asks the server to resync the user's licenses; a failed result becomes a
        /// BusinessErrorException with code SyncUserO365Licenses and a localized message.
        /// </summary>
        public async Task SyncUserO365Licenses(int orgItemId, int accountId)
        {
            var resultObject = await _proxies.MicrosoftOnline.SyncUserO365LicensesAsync(orgItemId, accountId);
            if (!resultObject.IsSuccess)
            {
                throw new BusinessErrorException(new BusinessError
                {
                    Code = "SyncUserO365Licenses",
                    Message = _localize["MOS_SYNC_O365_USER_LICENSES"]
                });
            }
        }

        /// <summary>
        /// Only Office 365 users are queried; others, and users whose principal name matches no
        /// returned drive owner exactly, get the default values of a new O365OneDriveInfo.
        /// </summary>
        private async Task GetOneDriveInfo(OrganizationUserUi user, int itemId, OrgUserOffice365Model model)
        {
            var syncOneDriveInfo = new O365OneDriveInfo();

            if (user.IsO365Account)
            {
                var userDrives = await _proxies.MicrosoftOnline.GetO365OneDrivesInfoAsync(itemId, new[] { user.UserPrincipalName });
                syncOneDriveInfo = Array.Find(userDrives, d => d.Owner == user.UserPrincipalName) ?? new O365OneDriveInfo();
            }

            model.OneDriveStorageQuota = syncOneDriveInfo.StorageQuotaMB;
            model.OneDriveStorageUsage = syncOneDriveInfo.StorageUsageCurrentMB;
        }

        /// <summary>
        /// Builds the drop-down of offers the user can still add. Steps: strip the quota prefix
        /// from every offer, keep non-exhausted ones, drop those already assigned, drop unavailable
        /// ones and tag add-ons, merge in external offers, then put a placeholder first.
        /// </summary>
        private async Task InitNewLicensesLists(OrgUserOffice365Model model, IEnumerable<O365UserLicense> usedLicenses)
        {
            var stopwatch = Stopwatch.StartNew();

            var orgItemId = model.OrganizationUser.ItemId;
            var orgStats = await _packageContextService.GetCachedOrgStatistics(orgItemId);
            stopwatch.Log("GetCachedOrgStatistics", model);

            // allOffers keeps every offer, exhausted ones included, and is used only to resolve
            // add-on prerequisites. Example: a quota named Mos.O.ABC gives value ABC.
            var allOffers = orgStats.O365Offers
                .Select(z => new ListItem
                {
                    Value = z.QuotaName.Replace("Mos.O.", "", StringComparison.InvariantCulture)
                }).ToList();

            // Only offers with quota left are offered; the text drops the seat suffix from the
            // quota description and appends the offer's display suffix and its new-commerce label.
            var offers = orgStats.O365Offers.Where(x => !x.QuotaExhausted)
                .Select(z =>
                {
                    var offerKey = z.QuotaName.Replace("Mos.O.", "", StringComparison.InvariantCulture);
                    return new ListItem
                    {
                        Value = offerKey,
                        Text = z.QuotaDescription.Replace(", seats", "", StringComparison.InvariantCulture)
                               + new O365Offer(offerKey).DisplayNameExtraSuffix + O365Offer.GetNewCommerceTextLabel(offerKey)
                    };
                }).ToList();
            stopwatch.Log("Get offers", model);

            // Offers the user already holds are removed; a single match in usedLicenses is enough
            // to exclude an offer.
            offers = offers.Where(offer => usedLicenses.All(usedLicense => !usedLicense.OfferId.EqualsCI(offer.Value))).ToList();

            var externalOffersAndSubscriptions = await _proxies.MicrosoftOnline.GetExternalLicensesOffersForTenantAsync(orgItemId);
            stopwatch.Log("GetExternalLicensesOffersForTenantAsync", model);

            offers = await RemoveNotAvailableLicensesAndExtractAddons(
                offers,
                allOffers,
                orgItemId,
                _proxies,
                externalOffersAndSubscriptions.Subscriptions);
            stopwatch.Log("RemoveNotAvailableAndExtractAddons", model);

            offers = AddExternalLicenses(usedLicenses, orgItemId, offers, _proxies, externalOffersAndSubscriptions.Offers);
            stopwatch.Log("AddExternalLicenses", model);

            // The placeholder has an empty value so a request with no choice is treated by
            // AddLicenseToUser as no license to add.
            offers.Insert(0, new ListItem { Value = "", Text = _localize["SelectLicense"] });

            // The offer list is kept in the model as value/text pairs so GetLicensesForChange can
            // later build its choices without refetching.
            var viewStateO365Licenses = new List<KeyValuePair<string, string>>();

            foreach (var item in offers)
            {
                viewStateO365Licenses.Add(new KeyValuePair<string, string>(item.Value, item.Text));
            }

            model.ViewStateO365Licenses = viewStateO365Licenses;
            model.BtnAddLicenseEnabled = viewStateO365Licenses.Count > 0;

            BindLicensesList(offers, model, externalOffersAndSubscriptions.Subscriptions);
            stopwatch.Log("BindLicensesList", model);

            stopwatch.Reset();
        }

        /// <summary>
        /// Turns the tenant's external offers into list items, removes any the user already holds
        /// (a null usedLicenses keeps them all), and appends them to offers. LINQ Union drops items
        /// equal under ListItem's own equality and keeps the first occurrence order.
        /// </summary>
        public static List<ListItem> AddExternalLicenses(IEnumerable<O365UserLicense> usedLicenses, int orgItemId, List<ListItem> offers, IProxyProvider proxyProvider, O365Offer[] externalLicenseOffers)
        {
            // Filter external offers
            var externalOffers = externalLicenseOffers
                    .Select(o => new ListItem
                    {
                        Value = o.OfferId,
                        Text = o.DisplayName + o.DisplayNameExtraSuffix
                    })
                    .Where(offer => usedLicenses == null || usedLicenses.All(usedLicense => !usedLicense.OfferId.EqualsCI(offer.Value)))
                    .ToList();

            // Union offers with external offers
            return offers.Union(externalOffers).ToList();
        }

        private void InitLicensesDataSource(IEnumerable<O365UserLicense> assignedLicenses, OrgUserOffice365Model model)
        {
            model.LicensesDataSource = WebMapper.ToList(assignedLicenses, WebMapper.ToO365UserLicenseUi);
        }

        /// <summary>
        /// Shortcut that always uses the lite offer lookup.
        /// </summary>
        public static async Task<List<ListItem>> RemoveNotAvailableLicensesAndExtractAddons(IEnumerable<ListItem> offers, List<ListItem> allOffers, int orgItemId, IProxyProvider proxyProvider, MosSubscription[] subscriptions)
        {
            var result = await RemoveNotAvailableLicensesAndExtractAddons(offers, allOffers, orgItemId, proxyProvider, true, subscriptions);
            return result;
        }

        /// <summary>
        /// Fetches offer details one by one, keeping an offer only if it is available to the tenant
        /// and its unit type is not Software. Kept items are ordered with non-add-ons first, then
        /// by text; ListItemExt carries the add-on flag for that ordering and is projected back to
        /// ListItem.
        /// </summary>
        public static async Task<List<ListItem>> RemoveNotAvailableLicensesAndExtractAddons(IEnumerable<ListItem> offers, List<ListItem> allOffers, int orgItemId, IProxyProvider proxyProvider, bool easyVersion, MosSubscription[] subscriptions)
        {
            var result = new List<ListItemExt>();

            foreach (var offerItem in offers)
            {
                // easyVersion picks the lite lookup; otherwise the offer is loaded with its
                // prerequisite offers for this organization.
                O365Offer offer = easyVersion
                    ? await proxyProvider.MicrosoftOnline.GetO365OfferLiteDataAsync(offerItem.Value)
                    : await proxyProvider.MicrosoftOnline.GetO365OfferWithPrerequisiteOffersAsync(offerItem.Value, orgItemId);

                if (IsOfferAvailable(offer, subscriptions) && offer.UnitType != "Software")
                {
                    if (offer.IsAddOn)
                    {
                        // The title is changed on offerItem itself before it is copied into the
                        // result, so the copy below picks up the add-on suffix.
                        AddPrerequisitesToAddonTitle(allOffers, offer, offerItem);
                    }

                    result.Add(new ListItemExt { Text = offerItem.Text, Value = offerItem.Value, Selected = offerItem.Selected, IsAddon = offer.IsAddOn });
                }
            }

            return result
                .OrderBy(o => o.IsAddon)
                .ThenBy(o => o.Text)
                .Select(o => new ListItem { Text = o.Text, Value = o.Value, Selected = o.Selected })
                .ToList();
        }

        /// <summary>
        /// Adds only the add-on flag, needed for sorting, to a list item.
        /// </summary>
        class ListItemExt : ListItem
        {
            public bool IsAddon { get; set; }
        }

        /// <summary>
        /// Appends prerequisite names to an add-on's title, for example " (Addon for: A -&gt; B,
        /// C)" for two chains; with none found it appends " (Addon)" so no empty brackets appear.
        /// </summary>
        private static void AddPrerequisitesToAddonTitle(IEnumerable<ListItem> allOffers, O365Offer offer, ListItem offerItem)
        {
            var prerequisiteOffers = GetAddonPrerequisiteOffers(allOffers, offer);

            if (prerequisiteOffers.Count != 0)
            {
                offerItem.Text += " (Addon for: " + string.Join(", ", prerequisiteOffers) + ")";
                return;
            }

            //skip to show empty brackets
            offerItem.Text += " (Addon)";
        }

        /// <summary>
        /// For each prerequisite chain, skips its first entry and keeps the chain only if a
        /// remaining offer id is among allOffers (case-insensitive). Example: chain X, A, B where A
        /// is known gives the string "A -&gt; B".
        /// </summary>
        private static List<string> GetAddonPrerequisiteOffers(IEnumerable<ListItem> allOffers, O365Offer offer)
        {
            var prerequisiteOffersUi = new List<string>();
            var prerequisiteOffers = O365Offer.GetPrerequisiteOffersInfo(offer);

            foreach (var offersChain in prerequisiteOffers)
            {
                if (offersChain.Skip(1).Any(och => allOffers.Any(o => o.Value.Equals(och.OfferId, StringComparison.OrdinalIgnoreCase))))
                {
                    prerequisiteOffersUi.Add(string.Join(" -> ", offersChain.Skip(1).Select(och => och.DisplayName)) ?? "");
                }
            }

            return prerequisiteOffersUi;
        }

        /// <summary>
        /// Copies the offers into the chosen-licenses items, marking offers backed by a renewing
        /// subscription with the renewing suffix and listing their values as disabled. Offer ids
        /// here are compared case-sensitively.
        /// </summary>
        private void BindLicensesList(IEnumerable<ListItem> offers, OrgUserOffice365Model model, MosSubscription[] subscriptions)
        {
            var licenses = offers.Select(o => new ListItem
            {
                Value = o.Value,
                Text = subscriptions.Any(s => s.OfferId.Equals(o.Value) && s.IsRenewing)
                    ? o.Text + " " + O365Offer.RenewingSuffix
                    : o.Text
            }).ToList();

            model.ChosenLicensesItems = licenses;

            model.ChosenLicensesDisabledItems = licenses
                .Where(listItem => subscriptions.Any(s => s.OfferId.Equals(listItem.Value) && s.IsRenewing))
                .Select(i => i.Value).ToList();
        }

        /// <summary>
        /// Adds a license, then rebuilds the license controls; the rebuild polls until the new
        /// offer appears only when the add succeeded. The user must have a country set, and an
        /// empty offer id skips the add and just refreshes.
        /// </summary>
        public async Task<OrgUserOffice365Model> AddLicenseToUser(OrgUserOffice365Model model, string licenseOfferId)
        {
            ArgumentNullException.ThrowIfNull(model);

            if (string.IsNullOrEmpty(model.OrganizationUser.Country))
            {
                throw new ApiException(_localize["Error.MOS_ADD_O365_LICENSE_TO_USER_COUNTRY"]);
            }

            var licenseWasAdd = false;
            if (!string.IsNullOrEmpty(licenseOfferId))
            {
                var result = await AddLicenseToUser(licenseOfferId, model.OrganizationUser.AccountId, model.OrganizationUser.ItemId);

                if (result.IsSuccess)
                {
                    licenseWasAdd = true;

                    try
                    {
                        // The Teams plan step runs after the license is already added; its failure
                        // only sets a warning and does not undo the license.
                        await _proxies.MicrosoftOnline.AssignTeamsUserPlanIfNeedAsync(licenseOfferId, model.OrganizationUser.ItemId, model.OrganizationUser.AccountId);
                    }
                    catch
                    {
                        model.WarningMessage = _localize["Warning.MOS_ADD_O365_LICENSE_TO_USER_WITH_TEAMS"];
                    }
                }
                else
                {
                    // On failure the first check is whether a customer agreement exists, since
                    // without it the add cannot succeed.
                    var isAgreementExists = await _proxies.MicrosoftOnline.CheckCustomerAgreementsExistanseAsync(model.OrganizationUser.ItemId);

                    if (!isAgreementExists)
                    {
                        // Every failure branch reads ErrorCodes[0], so a failed result must carry
                        // at least one error code.
                        throw new ApiException(string.Format(CultureInfo.InvariantCulture, _localize["MOS_CLOUD_AGREEMENT_ACCEPTANCE_REQUIRED"], result.ErrorCodes[0]));
                    }

                    var org = await _proxies.Organizations.GetOrganizationO365SettingsAsync(model.OrganizationUser.ItemId);

                    var messageRegExp = ServicePlanMutuallyExclusive;
                    // A conflicting service plan asks the user to use the change action, quoting
                    // the matched text, which runs from "service plan" to the last "mutually
                    // exclusive" on that line.
                    if (Regex.Match(result.ErrorCodes[0], messageRegExp).Success)
                    {
                        var servicePlanName = Regex.Match(result.ErrorCodes[0], messageRegExp).Value;
                        throw new ApiException(string.Format(CultureInfo.InvariantCulture, _localize["MOS_ADD_O365_LICENSE_TO_USER_SHOULD_USE_CHANGE_BUTTON"], servicePlanName));
                    }

                    // Running out of seats gets a dedicated message only when the organization
                    // does not have a full-quota subscription; otherwise the generic message with
                    // the error code is used.
                    if (result.ErrorCodes[0].Contains("Buy more licenses, and then try again", StringComparison.InvariantCultureIgnoreCase) && !org.FullQuotaSubscription)
                    {
                        throw new ApiException(_localize["MOS_ADD_O365_LICENSE_TO_USER_DELAY_WITH_SUBSCRIPTION_INCREASE"]);
                    }
                    throw new ApiException(string.Format(CultureInfo.InvariantCulture, _localize["MOS_ADD_O365_LICENSE_TO_USER"], result.ErrorCodes[0]));
                }
            }

            // licenseWasAdd is false when no offer id was given, so no polling takes place.
            await InitLicensesControls(model, true, null, licenseWasAdd, false, licenseOfferId);
            return model;
        }

        /// <summary>
        /// Routes the add to the external or the regular license endpoint, decided from the offer
        /// id through O365Offer.IsExternal.
        /// </summary>
        private async Task<ResultObject> AddLicenseToUser(string offerId, int accountId, int itemId)
        {
            var licenseToAdd = new O365UserLicense
            {
                AccountId = accountId,
                ItemId = itemId,
                OfferId = offerId
            };
            var offer = new O365Offer(offerId);

            if (offer.IsExternal)
            {
                return await _proxies.MicrosoftOnline.AddO365ExternalLicenseToUserAsync(licenseToAdd);
            }
            else
            {
                return await _proxies.MicrosoftOnline.AddO365LicenseToUserAsync(licenseToAdd, false);
            }
        }

        /// <summary>
        /// Deletes a license and rebuilds the controls, polling until the removed offer is gone. A
        /// license id that no longer resolves skips the delete and only refreshes.
        /// </summary>
        public async Task<OrgUserOffice365Model> DeleteUserLicense(OrgUserOffice365Model model, int licenseId)
        {
            var offerToBeDeleted = await _proxies.MicrosoftOnline.GetUserO365LicenseByIdAsync(licenseId);

            if (offerToBeDeleted == null)
            {
                // The processed offer id is null here, so the polling loop receives no specific
                // offer to wait on.
                await InitLicensesControls(model, true, null, false, true, null);
                model.PanelO365EnabledUserVisible = model.OrganizationUser.IsO365Account;

                return model;
            }

            var offer = new O365Offer(offerToBeDeleted.OfferId);

            var result = offer.IsExternal
                ? await _proxies.MicrosoftOnline.DeleteUserO365ExternalLicenseAsync(model.OrganizationUser.ItemId, licenseId)
                : await _proxies.MicrosoftOnline.DeleteUserO365LicenseAsync(model.OrganizationUser.ItemId, licenseId);

            if (result.IsSuccess)
            {
                // The removed offer id is taken as the first ';'-separated part of AdditionalInfo;
                // for example "ABC;x" gives "ABC", and a null value gives an empty string.
                var deleteLicenseItem = (result.AdditionalInfo ?? "").Split(';').First();
                await InitLicensesControls(model, true, null, false, true, deleteLicenseItem);
                model.PanelO365EnabledUserVisible = model.OrganizationUser.IsO365Account;

                return model;
            }

            // The error message differs for external and regular licenses.
            if (offer.IsExternal)
            {
                throw new ApiException(_localize["MOS_REMOVE_O365_EXTERNAL_LICENSE_FROM_USER"]);
            }

            throw new ApiException(_localize["MOS_REMOVE_O365_LICENSE_FROM_USER"]);
        }

        /// <summary>
        /// Returns the offers the current license may be changed to: entries from the stored
        /// ViewStateO365Licenses whose values are among the offer references of the current offer,
        /// matched case-insensitively. InitNewLicensesLists must have filled that list earlier.
        /// </summary>
        public async Task<List<ListItem>> GetLicensesForChange(OrgUserOffice365Model model, string currentOfferId, int currentLicenseId)
        {
            var licenses = model.ViewStateO365Licenses;

            var dataSource = licenses.Select(o => new ListItem
            {
                Value = o.Key,
                Text = o.Value
            })
            .ToList();

            var licenseReferences = await _proxies.MicrosoftOnline.GetOfferReferencesAsync(currentOfferId);

            var offerReferences = licenseReferences
                .Select(o => o.OfferId)
                .ToList();

            // A positive license id lets an external current license be added both to the allowed
            // ids and to the choices, so it can appear in the result.
            if (currentLicenseId > 0)
            {
                var assignedLicenses = await _proxies.MicrosoftOnline.GetLocalO365UserLicensesAsync(
                    model.OrganizationUser.ItemId, model.OrganizationUser.AccountId);

                var currentLicense = assignedLicenses.FirstOrDefault(l => l.Id == currentLicenseId);

                if (currentLicense != null && currentLicense.IsExternal)
                {
                    offerReferences.Add(currentLicense.OfferId);
                    dataSource.Add(new ListItem
                    {
                        Value = currentLicense.OfferId,
                        Text = currentLicense.Name
                    });
                }
            }

            var listItems = dataSource
                .Where(d => offerReferences
                    .Any(s => s.Equals(d.Value, StringComparison.InvariantCultureIgnoreCase)))
                .ToList();

            return listItems;
        }

        /// <summary>
        /// Changes the license to model.LicenseOfferIdForChange, then rebuilds the controls without
        /// polling and tries to assign the Teams plan; a Teams failure only sets a warning.
        /// </summary>
        public async Task<OrgUserOffice365Model> ChangeLicense(OrgUserOffice365Model model, int changingLicenseId)
        {
            var license = new O365UserLicense
            {
                AccountId = model.OrganizationUser.AccountId,
                ItemId = model.OrganizationUser.ItemId,
                OfferId = model.LicenseOfferIdForChange
            };

            var result = await _proxies.MicrosoftOnline.ChangeUserO365LicenseAsync(license, changingLicenseId);

            if (result.IsSuccess)
            {
                await InitLicensesControls(model, true, null, false, false, null);

                try
                {
                    await _proxies.MicrosoftOnline.AssignTeamsUserPlanIfNeedAsync(license.OfferId, license.ItemId, license.AccountId);
                }
                catch
                {
                    model.WarningMessage = _localize["Warning.MOS_CHANGE_O365_LICENSE_TO_USER_WITH_TEAMS"];
                }
            }
            else
            {
                // A failed change is reported with its first error code in the localized message.
                throw new ApiException(string.Format(_localize["MOS_CHANGE_O365_LICENSE_TO_USER"], result.ErrorCodes[0]));
            }

            return model;
        }

        /// <summary>
        /// Validates the model eagerly, then runs the asynchronous synchronization.
        /// </summary>
        public Task<OrgUserOffice365Model> SetUserSynchronizationWithAad(OrgUserOffice365Model model, int packageId)
        {
            if (model == null)
            {
                throw new ArgumentNullException(nameof(model));
            }

            return SetUserSynchronizationWithAadAsync(model, packageId);
        }

        /// <summary>
        /// Acts only when the requested state model.IsO365Account differs from the stored
        /// OrganizationUser.IsO365Account. Order: check the UPN domain, switch synchronization,
        /// wait 5 s, run follow-up actions, reload the user, then rebind the page.
        /// </summary>
        private async Task<OrgUserOffice365Model> SetUserSynchronizationWithAadAsync(OrgUserOffice365Model model, int packageId)
        {
            if (model.IsO365Account != model.OrganizationUser.IsO365Account)
            {
                // The domain is the text after the last '@'; a name without '@' yields the whole
                // name.
                var domainName = model.OrganizationUser.UserPrincipalName
                    .Split('@')
                    .LastOrDefault();

                var organizationDomains = await _proxies.Organizations.GetOrganizationDomainsAsync(model.OrganizationUser.ItemId);
                var organizationDomain = organizationDomains
                    .ToList()
                    .Find(x => x.DomainName.ToUpperInvariant() == domainName?.ToUpperInvariant());

                // Only a domain owned by the organization is checked with Office 365; a negative
                // verification result becomes an exception before any state change.
                if (organizationDomain != null)
                {
                    var verificationResult = await _proxies.MicrosoftOnline.IsO365DomainAsync(
                        model.OrganizationUser.ItemId, organizationDomain.DomainId);

                    if (verificationResult < 0)
                    {
                        throw ApiExceptionHelper.CreateApiException(verificationResult);
                    }
                }

                IntResult syncResult = await _proxies.MicrosoftOnline.SetUserSynchronizationWithO365Async(
                    model.OrganizationUser.ItemId, model.OrganizationUser.AccountId, model.IsO365Account);

                // Fixed 5 s pause between the synchronization call and the follow-up actions.
                await Task.Delay(5000);
                await PostSyncUserActions(model, syncResult);

                var orgUser = await _proxies.Organizations.GetUserGeneralSettingsAsync(
                    model.OrganizationUser.ItemId, model.OrganizationUser.AccountId);

                // The user is reloaded and replaced so the rebind below sees the new
                // synchronization state.
                model.OrganizationUser = WebMapper.ToOrganizationUserUi(orgUser);

                await BindSettings(model.OrganizationUser.ItemId, packageId, model);
            }

            return model;
        }

        /// <summary>
        /// Runs follow-up work for a successful synchronization change, or converts a failed one
        /// into an exception. Intune membership reconciliation is tried on success and its failures
        /// are ignored.
        /// </summary>
        private async Task PostSyncUserActions(OrgUserOffice365Model model, IntResult syncResult)
        {
            if (syncResult.IsSuccess)
            {
                try
                {
                    await _proxies.MicrosoftOnline.ReconcileAccountIntuneAppMembershipsAsync(model.OrganizationUser.AccountId);
                }
                catch
                {
                    // ignored
                }

                if (model.IsO365Account)
                {
                    // Any value other than 101 sends the new Office 365 user email.
                    if (syncResult.Value != 101)
                    {
                        await _proxies.Organizations.SendNewO365UserEmailAsync(
                            model.OrganizationUser.ItemId, model.OrganizationUser.AccountId, true);
                    }
                }
                else
                {
                    // When synchronization is switched off and the password was not synced, the
                    // account's password reset state is removed.
                    if (!model.OrganizationUser.IsO365PasswordSynced)
                    {
                        await _proxies.Organizations.RemoveAccountPasswordResetStateAsync(
                            model.OrganizationUser.AccountId, false);
                    }
                }
            }
            else
            {
                // Negative values map to a coded exception; otherwise the first error code is
                // matched against the credential and gateway-timeout patterns, with a generic sync
                // message as the fallback.
                if (syncResult.Value < 0)
                {
                    throw ApiExceptionHelper.CreateApiException(syncResult.Value);
                }

                if (Regex.Match(syncResult.ErrorCodes[0], ErrorValidationCredentials).Success)
                {
                    throw new ApiException(_localize["ERROR_VALIDATION_CREDENTIALS"]);
                }

                if (Regex.Match(syncResult.ErrorCodes[0], GatewayTimeoutException).Success)
                {
                    throw new ApiException(_localize["GATEWAY_TIMEOUT"]);
                }

                throw new ApiException(_localize["MOS_O365_USER_SYNC"]);
            }
        }

        /// <summary>
        /// Maps the grid's licenses back to service objects and sends them as the user's license
        /// set. Throws only when the result failed and carries at least one error code, using the
        /// first code as the message.
        /// </summary>
        public async Task UpdateLicensesServicePlans(OrgUserOffice365Model model)
        {
            var licenses = WebMapper.ToList(model.LicensesDataSource, WebMapper.ToO365UserLicense);

            var result = await _proxies.MicrosoftOnline.UpdateUserO365LicensesAsync(
                model.OrganizationUser.ItemId, model.OrganizationUser.AccountId, licenses.ToArray());

            if (!result.IsSuccess && result.ErrorCodes.Any())
            {
                throw new ApiException(result.ErrorCodes[0]);
            }
        }

        /// <summary>
        /// Recreates the user's Office 365 account; a negative result is checked before IsSuccess
        /// so coded errors get their mapped exception. On success the recreate link is hidden and
        /// the license controls are rebuilt.
        /// </summary>
        public async Task<OrgUserOffice365Model> RecreateO365User(OrgUserOffice365Model model)
        {
            var result = await _proxies.MicrosoftOnline.RecreateO365AccountAsync(
                model.OrganizationUser.ItemId, model.OrganizationUser.AccountId);

            if (result.Value < 0)
            {
                throw ApiExceptionHelper.CreateApiException(result.Value);
            }

            if (!result.IsSuccess)
            {
                throw new ApiException(_localize["Error.MOS_O365_USER_SYNC"]);
            }

            model.LnkRecreateO365UserVisible = false;
            await InitLicensesControls(model, true, null, false, false, null);

            return model;
        }

        /// <summary>
        /// Validates the model eagerly, then runs the asynchronous attach.
        /// </summary>
        public Task<OrgUserOffice365Model> AttachAzureObjectId(OrgUserOffice365Model model, int packageId)
        {
            if (model == null)
            {
                throw new ArgumentNullException(nameof(model));
            }

            return AttachAzureObjectIdAsync(model, packageId);
        }

        private async Task<OrgUserOffice365Model> AttachAzureObjectIdAsync(OrgUserOffice365Model model, int packageId)
        {
            // Only a value that parses as a GUID is sent; anything else raises the invalid-id
            // message without a remote call.
            if (Guid.TryParse(model.AzureObjectId, CultureInfo.CurrentCulture, out _))
            {
                try
                {
                    await _proxies.MicrosoftOnline.UpdateExchangeAccountAzureObjectIdAsync(model.OrganizationUser.AccountId, model.AzureObjectId);
                    await BindSettings(model.OrganizationUser.ItemId, packageId, model);
                }
                catch (Exception ex)
                {
                    // Any failure in the update or the rebind, including an ApiException from
                    // BindSettings, is wrapped in the attach-failed message.
                    throw new ApiException(_localize["AzureObjectIdFailed"], ex);
                }
            }
            else
            {
                throw new ApiException(_localize["InvalidAzureObjectId"]);
            }

            return model;
        }

        /// <summary>
        /// Returns the organization's Office 365 resource groups through the cache under key
        /// O365ResourceGroup_ plus the item id, with a 30 s sliding expiration, so the entry lapses
        /// after 30 s without access.
        /// </summary>
        public async Task<O365ResourceGroup[]> GetOrgUsersO365ResourceGroups(int orgItemId)
        {
            var result = await _cacheService.GetOrCreateAsync($"O365ResourceGroup_{orgItemId}",
                async () => await GetOrgUsersO365ResourceGroupsAsync(orgItemId),
                new MemoryCacheEntryOptions
                {
                    SlidingExpiration = TimeSpan.FromSeconds(30)
                }
            );

            return result;
        }

        private async Task<O365ResourceGroup[]> GetOrgUsersO365ResourceGroupsAsync(int orgItemId)
        {
            try
            {
                var result = await _proxies.MicrosoftOnline.GetOrgUsersO365ResourceGroupsAsync(orgItemId);
                return result;
            }
            catch (BusinessErrorException ex) when (BusinessErrorCodes.HasAnyAccessDeniedCode(ex))
            {
                return [];
            }
        }
        #endregion

        /// <summary>
        /// An offer is available when it is not flagged as unavailable for purchase, or when the
        /// tenant already has a subscription with the same offer id, compared case-insensitively.
        /// </summary>
        internal static bool IsOfferAvailable(O365Offer offer, MosSubscription[] mosSubscriptions)
        {
            return !offer.IsNotAvailableForPurchase || mosSubscriptions.Any(s => s.OfferId.Equals(offer.OfferId, StringComparison.OrdinalIgnoreCase));
        }
    }
}
