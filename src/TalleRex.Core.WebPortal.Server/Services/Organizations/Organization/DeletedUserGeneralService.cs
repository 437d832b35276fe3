/*
 * Builds the read-only general view of a deleted organization user. GetDeletedUserGeneralModel
 * loads the package context into a field, sets service-level visibility from its groups, then
 * fills the model from the Exchange account and the deleted-user record fetched through the proxy.
 * The deleted-user details are bound only when that record is found, and most missing values are
 * shown as "No" or an empty string.
 */
using System;
using System.Globalization;
using System.Threading.Tasks;
using TalleRex.Core.WebPortal.Dto;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.DeletedUsers;
using TalleRex.EnterpriseServer.Base.Packages;
using TalleRex.Providers.Base.HostedSolution;

namespace TalleRex.Core.WebPortal.Server.Services.Organizations.Organization
{
    public class DeletedUserGeneralService : IScopedService
    {
        private readonly IProxyProvider _proxyProvider;
        private readonly PackageContextService _packageService;
        /// <summary>
        /// Set on each call by GetDeletedUserGeneralModel; BindSettings and BindServiceLevels read
        /// it, so they must run after it is assigned.
        /// </summary>
        private PackageContext _packageContext;

        public DeletedUserGeneralService(IProxyProvider proxyProvider, PackageContextService packageService)
        {
            _proxyProvider = proxyProvider;
            _packageService = packageService;
        }

        public async Task<DeletedUserGeneralModel> GetDeletedUserGeneralModel(int packageId, int orgItemId, int accountId)
        {
            var model = new DeletedUserGeneralModel();

            _packageContext = await _packageService.GetCachedPackageContext(packageId);

            // Must come before BindSettings, which reads ServiceLevelsVisible to decide on the
            // service-level lookup and the VIP flag.
            BindServiceLevels(model);
            await BindSettings(model, orgItemId, accountId);

            return model;
        }

        private async Task BindSettings(DeletedUserGeneralModel model, int orgItemId, int accountId)
        {
            var user = await _proxyProvider.ExchangeServer.GetAccountAsync(orgItemId, accountId);
            var deletedUser = await _proxyProvider.Organizations.GetOrganizationDeletedUserAsync(orgItemId, accountId);

            model.DisplayName = user.DisplayName;
            model.Notes = user.Notes;
            model.UserDomainName = user.SamAccountName;
            model.SubscriberNumber = user.SubscriberNumber;
            model.UserPrincipalName = user.UserPrincipalName;

            // The subscriber number is hidden only when the quota is present and not allocated as
            // 1; without the quota, the model's value is left as it is.
            if (_packageContext.Quotas.TryGetValue("Exchange2007.IsConsumer", out var accountsQuota) &&
                accountsQuota.QuotaAllocatedValue != 1)
                model.SubscriberNumberVisible = false;

            // The level is fetched only for a positive level id in a package with the Service
            // Levels group; otherwise the collapse and level fields keep their model values.
            if (user.LevelId > 0 && model.ServiceLevelsVisible)
            {
                model.ServiceLevelsIsCollapsed = false;
                var lev = await _proxyProvider.Organizations.GetSupportServiceLevelAsync(user.LevelId);
                model.ServiceLevelVisible = true;
                model.ServiceLevelName = lev.LevelName;
                model.ServiceLevelToolTip = lev.LevelDescription;
            }
            // VIP shows as checked only when service levels are visible, whatever the account
            // says.
            model.VipChecked = user.IsVIP && model.ServiceLevelsVisible;

            if (deletedUser != null)
            {
                await BindDeletedUserProperties(model, deletedUser, user);
            }
        }

        private async Task BindDeletedUserProperties(DeletedUserGeneralModel model, OrganizationDeletedUser deletedUser, Providers.Base.HostedSolution.ExchangeAccount user)
        {
            // A zero DeletedBy, or a missing display name, yields an empty string.
            model.DeletedBy = deletedUser.DeletedBy != 0 ? deletedUser.DeletedByDisplayName ?? "" : string.Empty;
            // DateTime.MinValue marks an unset date; other dates use the current culture's short
            // date format.
            model.DeletedOn = deletedUser.DeletedOn != DateTime.MinValue ? deletedUser.DeletedOn.ToShortDateString() : string.Empty;
            model.IsAzureUser = deletedUser.IsAzureADUser ? "Yes" : "No";
            model.KindOfLicenses = string.IsNullOrEmpty(deletedUser.KindOfLicenses) ? "No" : deletedUser.KindOfLicenses;
            // OrganizationLocationId is nullable: null > 0 is false, so a null id shows "No"
            // without calling the proxy, while an id of 3 looks up location 3 under the account's
            // ItemId.
            model.Location = user.OrganizationLocationId > 0
                ? (await _proxyProvider.Organizations.GetOrganizationLocationAsync(user.ItemId, user.OrganizationLocationId.Value)).LocationName
                : "No";
            model.EmailAliases = string.IsNullOrEmpty(deletedUser.EmailAliases) ? "No" : deletedUser.EmailAliases;
            model.EnableEmailSecurity = deletedUser.EnableEmailSecurity ? "Yes" : "No";
            model.EnableEmailProtectionReport = deletedUser.EnableEmailProtectionReport ? "Yes" : "No";
            model.EmailSignature = deletedUser.EmailSignatureId != 0 ? "Yes" : "No";
            model.GroupsAndDistributionLists = string.IsNullOrEmpty(deletedUser.GroupsAndDistributionLists) ? "No" : deletedUser.GroupsAndDistributionLists;
            // Formatted with the current culture; "No" appears only if that formatting yields an
            // empty string.
            model.AccessToRds = string.IsNullOrEmpty(deletedUser.AccessToRDS.ToString(CultureInfo.CurrentCulture)) ? "No"
                : deletedUser.AccessToRDS.ToString(CultureInfo.CurrentCulture);
            model.HavePersonalFolderWithInformation = deletedUser.HavePersonalFolderWithInformation ? "Yes" : "No";
            model.AccessToCloudFolder = string.IsNullOrEmpty(deletedUser.AccessToCloudFolder) ? "No" : deletedUser.AccessToCloudFolder;
        }

        private void BindServiceLevels(DeletedUserGeneralModel model)
        {
            model.ServiceLevelsVisible = _packageContext.Groups.ContainsKey("Service Levels");
        }
    }
}
