/*
 * Exposes authenticated POST endpoints for a package's add-ons, each forwarding to server proxies
 * and mapping results to UI types through WebMapper. Reads come back as DTOs, or as DataSet rows
 * copied field by field, while writes stamp the signed-in user's id before calling the server.
 * Update and add turn negative result codes into a localized error name. Deletes raise an API
 * exception instead. PackageContextService supplies the cached package context used to decide
 * whether a full-quota task is started.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Base;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.EnterpriseServer.Base.Common;
using TalleRex.EnterpriseServer.Base.Packages;
using TalleRex.EnterpriseServer.Base.Users;
using System.Data;

namespace TalleRex.Core.WebPortal.Server.Controllers.Account
{
    [Route("api/Account/[controller]/[action]")]
    [ApiController]
    [Authorize]
    public class PackageAddonsController : ControllerBaseExt, IPackageAddonsController
    {
        private PackageContextService _packageContext;

        public PackageAddonsController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser, PackageContextService packageContext)
            : base(proxies, authorizedUser)
        {
            _packageContext = packageContext;
        }

        #region Package Addons
        [HttpPost]
        public async Task<List<HostingPlanInfoUi>> GetUserAvailableHostingPlans(int userId, int ownerId)
        {
            var result = (await Proxies.Packages.GetUserAvailableHostingPlansAsync(userId, ownerId)).ToList();
            return result.ToList(WebMapper.ToPackagesHostingPlanInfoUi);
        }

        [HttpPost]
        public async Task<List<HostingPlanInfoUi>> GetUserAvailableHostingAddons(int userId)
        {
            var result = (await Proxies.Packages.GetUserAvailableHostingAddonsAsync(userId)).ToList();
            return result.ToList(WebMapper.ToPackagesHostingPlanInfoUi);
        }

        [HttpPost]
        public async Task<PackageAddonInfoUi[]> GetPackageAddons(int packageId)
        {
            var packageAddons = await Proxies.Packages.GetPackageAddonsAsync(packageId);

            var result = new List<PackageAddonInfoUi>();
            // Only the first table is read, one add-on per row. The int, DateTime and bool casts
            // need non-null columns, while the text columns become an empty string when they hold
            // DBNull.
            foreach (DataRow row in packageAddons.Tables[0].Rows)
            {
                result.Add(new PackageAddonInfoUi()
                {
                    PackageAddonId = (int)row["PackageAddonID"],
                    PlanName = row["PlanName"].ToString(),
                    Comments = row["Comments"].ToString(),
                    Quantity = (int)row["Quantity"],
                    PurchaseDate = (DateTime)row["PurchaseDate"],
                    StatusId = (PackageStatusUi)row["StatusID"],
                    IsEcommerceManaged = (bool)row["IsEcommerceManaged"],
                    PlanDescription = row["PlanDescription"].ToString()
                });
            }

            return result.ToArray();
        }

        [HttpPost]
        public async Task<PackageAddonInfoUi> GetPackageAddon(int packageAddonId)
        {
            var packageAddon = await Proxies.Packages.GetPackageAddonAsync(packageAddonId);
            var packageAddonInfoUi = WebMapper.ToPackageAddonInfoUi(packageAddon);

            // Software quotas are fetched by add-on id; the package-level quotas below are fetched
            // only when the add-on has at least one software quota, so a package without them
            // costs one fewer call.
            var addonQuotas = await Proxies.MicrosoftOnline.GetPackageAddonSoftwareQuotasAsync(packageAddonId);
            packageAddonInfoUi.PackageAddonSoftwareQuotas = addonQuotas.ToArray(WebMapper.ToQuotaValueInfoUi);

            if (packageAddonInfoUi.PackageAddonSoftwareQuotas.Length > 0)
            {
                // Uses the package id from the stored add-on, not from the request, so the
                // comparison quotas always belong to the add-on's own package.
                var packageQuotas = await Proxies.MicrosoftOnline.GetPackageSoftwareQuotasAsync(packageAddon.PackageId);
                packageAddonInfoUi.PackageSoftwareQuotas = packageQuotas.ToArray(WebMapper.ToQuotaValueInfoUi);
            }

            return packageAddonInfoUi;
        }

        [HttpPost]
        public async Task<PackageResultUi> UpdatePackageAddon(PackageAddonInfoUi packageAddonUi)
        {
            // Loads the stored add-on and overwrites only the editable fields below, so any field
            // not copied keeps its stored value rather than being reset by the UI object.
            var packageAddon = await Proxies.Packages.GetPackageAddonAsync((int)packageAddonUi.PackageAddonId);
            packageAddon.PlanId = packageAddonUi.PlanId;
            packageAddon.Quantity = packageAddonUi.Quantity;
            packageAddon.StatusId = (TalleRex.EnterpriseServer.Base.Packages.PackageStatus)packageAddonUi.StatusId;
            packageAddon.PurchaseDate = (DateTime)packageAddonUi.PurchaseDate;
            packageAddon.Comments = packageAddonUi.Comments;
            // The modifier is always the authenticated user, never a value taken from the request
            // body.
            var requestorUser = await AuthorizedUser.GetUser();
            packageAddon.ModifiedByUserId = requestorUser.UserId;
            packageAddon.Ticket = packageAddonUi.Ticket;

            var result = await Proxies.Packages.UpdatePackageAddonAsync(packageAddon);
            var resultUi = WebMapper.ToPackageResultUi(result);

            // Negative codes are business errors and get a readable name; zero or positive codes
            // are returned unchanged with no error name.
            if (resultUi.Code < 0)
            {
                resultUi.ErrorName = BusinessErrorCodes.Localize(resultUi.Code);
            }

            return resultUi;
        }

        [HttpPost]
        public async Task<PackageResultUi> AddPackageAddon(PackageAddonInfoUi packageAddonUi)
        {
            var requestorUser = await AuthorizedUser.GetUser();
            // Stamps the caller's id on the UI object before mapping, so it is carried into the
            // add-on sent to the server.
            packageAddonUi.ModifiedByUserId = requestorUser.UserId;
            var result = await Proxies.Packages.AddPackageAddonAsync(WebMapper.ToPackageAddonInfo(packageAddonUi));
            var resultUi = WebMapper.ToPackageResultUi(result);

            if (resultUi.Code < 0)
            {
                resultUi.ErrorName = BusinessErrorCodes.Localize(resultUi.Code);
            }

            return resultUi;
        }

        [HttpPost]
        public async Task DeletePackageAddonWithUserId(int packageAddonId, int deletedByUserId)
        {
            var requestorUser = await AuthorizedUser.GetUser();
            // The deleting user passed to the server is the authenticated requester, and an error
            // result is rethrown as an API exception rather than returned.
            var result = await Proxies.Packages.DeletePackageAddonWithUserIdAsync(packageAddonId, requestorUser.UserId);

            if (ApiExceptionHelper.IsError(result))
            {
                throw ApiExceptionHelper.CreateApiException(result);
            }
        }

        [HttpPost]
        public async Task DeleteSimilarPackageAddonsWithUserId(int packageAddonId, int deletedByUserId)
        {
            var requestorUser = await AuthorizedUser.GetUser();
            // Same flow as the single delete, but the server removes every add-on it treats as
            // similar to the given one.
            var result = await Proxies.Packages.DeleteSimilarPackageAddonsWithUserIdAsync(packageAddonId, requestorUser.UserId);

            if (ApiExceptionHelper.IsError(result))
            {
                throw ApiExceptionHelper.CreateApiException(result);
            }
        }

        [HttpPost]
        public async Task StartSetFullQuotaTask(int packageId)
        {
            var packageContext = await _packageContext.GetCachedPackageContext(packageId);

            // The task starts only when the package's cached context includes the Microsoft Online
            // Services resource group; otherwise the call returns without doing anything.
            if (packageContext.Groups.ContainsKey(WebMapper.ToStringValue(ResourceGroupsUi.MicrosoftOnlineServices)))
            {
                await Proxies.MicrosoftOnline.StartSetFullQuotaTaskAsync(packageId);
            }
        }
        #endregion

        [HttpPost]
        public async Task<bool> IsAddonTicketRequired()
        {
            var requrestorUser = await AuthorizedUser.GetUser();
            // Loads the requester's space add-ons policy and reports whether it enforces a ticket
            // number, converting the stored setting text with ToBooleanCc.
            var settings = await Proxies.Users.GetUserSettingsAsync(requrestorUser.UserId, UserSettings.TALLEREX_SPACE_ADDONS_POLICY);
            return settings[UserSettings.TALLEREX_SPACE_ADDONS_POLICY_ENFORCE_TICKET_NUMBER].ToBooleanCc();
        }
    }
}
