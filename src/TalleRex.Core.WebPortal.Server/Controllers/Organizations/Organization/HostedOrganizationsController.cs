/*
 * Manages the hosted organizations of a package. It lists them, picks the default, deletes one,
 * finds the package's domains that no organization uses yet, creates organizations, and checks the
 * one-organization-per-space policy. Data comes from the Organizations, Servers and Packages
 * proxies and from UserSettingsService. Creation runs in two steps: the organization is created,
 * then its password settings are read and written back. A failure in either step is raised as an
 * API exception. IsOneOrgPerSpacePolicyActive reuses GetHostedOrganizations to count the
 * organizations that already exist.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Settings;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.ResultObjects;
using System.Data;
using System.Globalization;

namespace TalleRex.Core.WebPortal.Server.Controllers.Organizations.Organization
{
    [Authorize]
    [ApiController]
    [Route("api/Organizations/Organization/[controller]/[action]")]
    public class HostedOrganizationsController(
        IProxyProvider proxies,
        AuthorizedUserProvider authorizedUser,
        UserSettingsService userSettingsService)
        : ControllerBaseExt(proxies, authorizedUser), IHostedOrganizationsController
    {

        private readonly UserSettingsService _userSettingsService = userSettingsService;

        [HttpPost]
        public async Task<HostedOrgUi[]> GetHostedOrganizations(int packageId, bool recursive)
        {
            var dataSet = await Proxies.Organizations.GetRawOrganizationsPagedAsync(packageId, recursive, "ItemName", "%", "ItemName", -1, int.MaxValue);
            // The organization rows are read from the second table of the returned data set. Each
            // row's columns are copied by name into a HostedOrgUi.
            var dt = dataSet.Tables[1];
            var orgs = new List<HostedOrgUi>();
            foreach (DataRow itemRow in dt.Rows)
            {
                var org = new HostedOrgUi();
                org.OrganizationId = itemRow["OrganizationID"].ToString();
                org.Name = itemRow["ItemName"].ToString();
                org.OrgItemId = itemRow.GetValue<int>("ItemID");
                // IsDefault is true only when the column's text equals "True", ignoring case. Any
                // other text, including an empty value, gives false.
                org.IsDefault = bool.TrueString.Equals(itemRow["IsDefault"].ToString(), StringComparison.InvariantCultureIgnoreCase);
                org.PackageId = itemRow.GetValue<int>("PackageID");
                org.PackageName = itemRow["PackageName"].ToString();
                org.UserId = itemRow.GetValue<int>("UserID");
                org.UserName = itemRow["Username"].ToString();
                orgs.Add(org);
            }
            return orgs.ToArray();
        }


        [HttpPost]
        public async Task SetOrganizationDefault(int packageId, int orgId)
        {
            // The package's current default organization is looked up and its id is sent along
            // with orgId. If the list is null or has no default, 0 is sent. If several
            // organizations are marked default, Find takes the first.
            var organizations = await Proxies.Organizations.GetOrganizationsAsync(packageId, recursive: false);
            int newDefaultItemId = 0;
            if (organizations != null)
            {
                var org = organizations.ToList().Find(x => x.IsDefault);
                newDefaultItemId = org?.Id ?? 0;
            }
            await Proxies.Organizations.SetDefaultOrganizationAsync(
                orgId, newDefaultItemId);
        }

        [HttpPost]
        public async Task DeleteOrganization(int orgId, bool leaveUsersInO365)
        {
            int result = await Proxies.Organizations.DeleteOrganizationAsync(orgId, leaveUsersInO365);

            // The result code becomes an API exception when IsError flags it. The value -2706 is
            // passed to the exception builder as an extra code.
            if (ApiExceptionHelper.IsError(result))
            {
                throw ApiExceptionHelper.CreateApiException(result, [-2706]);
            }
        }

        [HttpPost]
        public async Task<string[]> GetDomains(int packageId)
        {
            var domains = await Proxies.Servers.GetMyDomainsAsync(packageId);
            var orgs = await Proxies.Organizations.GetOrganizationsAsync(packageId, recursive: false);
            var allOrgDomainsNames = new List<OrganizationDomainName>();
            // One domain lookup task is started per organization. Task.WhenAll awaits them
            // together, so the lookups overlap, and a failure in any one of them surfaces from the
            // await.
            var domainTasks = new List<Task<OrganizationDomainName[]>>();

            foreach (var org in orgs)
            {
                domainTasks.Add(Proxies.Organizations.GetOrganizationDomainsAsync(org.Id));
            }

            var orgDomains = await Task.WhenAll(domainTasks);
            allOrgDomainsNames.AddRange(orgDomains.SelectMany(x => x));

            // This is a left anti-join. It keeps the non-pointer domains whose lower-cased name
            // matches no organization domain, and returns them lower-cased. For example, with
            // package domains A.com and b.com and an organization using B.COM, the result is
            // ["a.com"].
            return domains
                .Where(x => !x.IsDomainPointer)
                .GroupJoin(
                    allOrgDomainsNames,
                    d => d.DomainName.ToLower(CultureInfo.CurrentCulture),
                    e => e.DomainName.ToLower(CultureInfo.CurrentCulture),
                    (d, tmp) => new { d, tmp })
                .SelectMany(
                    a => a.tmp.DefaultIfEmpty(),
                    (a, x) => new { a, x })
                .Where(a => a.x is null)
                .Select(a => a.a.d.DomainName.ToLower(CultureInfo.CurrentCulture))
                .ToArray();
        }

        [HttpPost]
        public Task<int> CreateOrganization(int packageId, OrganizationCreateUi organization)
        {
            // Because this method is not async, the null check throws straight from the call
            // instead of inside the returned task.
            ArgumentNullException.ThrowIfNull(organization);
            return CreateOrganizationInternal(packageId, organization);
        }

        private async Task<int> CreateOrganizationInternal(int packageId, OrganizationCreateUi organization)
        {
            // The name and domain are trimmed and lower-cased with the current culture before they
            // are sent.
            string name = organization.Name.Trim().ToLower(CultureInfo.CurrentCulture);
            string domainName = organization.DomainName.Trim().ToLower(CultureInfo.CurrentCulture);
            int orgItemIdResult = await Proxies.Organizations.CreateOrganizationAsync(packageId, organization.OrganizationId, name, domainName, organization.OrganizationServiceLevelId);

            // The returned integer is the new item id, unless IsError flags it as an error code.
            if (ApiExceptionHelper.IsError(orgItemIdResult))
            {
                throw ApiExceptionHelper.CreateApiException(orgItemIdResult);
            }

            // The password step runs after the organization already exists. A failure here throws
            // without undoing the creation.
            ResultObject savePasswordResult = await SavePasswordSettings(orgItemIdResult);
            if (!savePasswordResult.IsSuccess)
            {
                throw ApiExceptionHelper.CreateApiException(savePasswordResult);
            }

            return orgItemIdResult;
        }



        [HttpPost]
        public async Task<bool> IsOneOrgPerSpacePolicyActive(int packageId)
        {
            var package = await Proxies.Packages.GetPackageAsync(packageId);

            // The policy is read from the settings of the package's owning user, not from the
            // caller's own settings.
            var cloudPolicy = await _userSettingsService.GetUserSettings<TalleRexPolicyUi>(package.UserId, UserSettings.TalleRex_POLICY);

            if (!cloudPolicy.AllowOnlyOneOrgPerSpace)
            {
                return false;
            }

            var orgs = await GetHostedOrganizations(packageId: packageId, recursive: false);

            // The result is true only when the policy is on and the package already holds at least
            // one organization, counting only the package itself (recursive is false).
            return orgs.Length >= 1;


        }

        /// <summary>
        /// Any exception from reading or writing the password settings is turned into a failed
        /// ResultObject with a fixed message, and the caller decides whether to throw.
        /// </summary>
        private async Task<ResultObject> SavePasswordSettings(int itemId)
        {
            try
            {
                var passwordSettings = await Proxies.Organizations.GetOrganizationPasswordSettingsAsync(itemId);
                await Proxies.Organizations.UpdateOrganizationPasswordSettingsAsync(itemId, passwordSettings);

                return new ResultObject() { IsSuccess = true };
            }
            catch (Exception)
            {
                return new ResultObject() { IsSuccess = false, ErrorCodes = new() { "Unexpected error during save default password settings" } };
            }
        }

    }
}
