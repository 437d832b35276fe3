/*
 * Serves a three-step storage space migration wizard over HTTP. Step one lists organizations,
 * services and user packages to choose from. Step two lists destination storage spaces and the
 * folders, websites or archiving organizations that can be moved. Step three starts the moves.
 * Each action awaits calls on the injected proxy provider and reshapes the result, and no state is
 * kept between requests. List actions page in memory: they fetch the full set, keep one page and
 * report the unpaged count as Total.
 */
using System.Data;
using System.Linq;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Settings.StorageSpaces;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Shared;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace TalleRex.Core.WebPortal.Server.Controllers.Settings
{
    /// <summary>
    /// Actions are routed as api/Settings/StorageSpaceMigrations/ActionName, and each one requires
    /// an authenticated user.
    /// </summary>
    [Authorize]
    [ApiController]
    [Route("api/Settings/[controller]/[action]")]
    public sealed class StorageSpaceMigrationsController : ControllerBaseExt, IStorageSpaceMigrationsController
    {
        private readonly IProxyProvider _proxyProvider;

        /// <summary>
        /// The first provider and the user provider go to the base class. The second provider is
        /// stored in the field, and every action here calls that one.
        /// </summary>
        public StorageSpaceMigrationsController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser,
            IProxyProvider proxyProvider)
            : base(proxies, authorizedUser)
        {
            _proxyProvider = proxyProvider;
        }

        #region Wizard step 1 (Customers, groups and archives)

        public async Task<IEnumerable<OrganizationUi>> GetOrganizations()

        {
            var organizations = await _proxyProvider.Organizations.GetOrganizationsAsync(1, true);

            // Entries whose OrganizationId is null or empty are dropped before sorting by Name.
            // The final ToArray maps each remaining entry through WebMapper.
            return organizations
                .Where(o => !string.IsNullOrEmpty(o.OrganizationId))
                .OrderBy(o => o.Name)
                .ToArray()
                .ToArray(WebMapper.ToOrganizationUi);
        }

        public async Task<IEnumerable<ServiceInfoUi>> GetRawServicesByGroupName()
        {
            const string groupName = "CynedexCloudFolders";
            // The servers proxy returns a DataSet rather than typed objects, so MapServices turns
            // its first table into DTOs.
            var rawServices = await _proxyProvider.Servers.GetRawServicesByGroupNameAsync(groupName);

            return MapServices(rawServices);
        }

        public async Task<IEnumerable<PackageServiceInfoUi>> GetWebServices()

        {
            var services = await _proxyProvider.CynedexCloudFolders.GetWebServicesAsync();

            return services
                .OrderBy(o => o.ServerName)
                .ToArray()
                .ToArray(WebMapper.ToPackageServiceInfoUi);
        }

        public async Task<IEnumerable<PackageUi>> GetPackagePackages()

        {
            var users = await _proxyProvider.Users.GetUsersAsync(1, true, false);

            var packages = await _proxyProvider.Packages.GetPackagePackagesAsync(1);

            // Id packs both keys, so user 7 with package 12 becomes "7|12". If no user matches,
            // the null user name concatenates as empty and Name becomes " (PackageName)". Sorting
            // by Name groups each user's packages together.
            return packages
                .Select(o => new PackageUi
                {
                    Id = $"{o.UserId}|{o.PackageId}",
                    PackageId = o.PackageId,
                    UserId = o.UserId,
                    Name = Array.Find(users, x => x.Id == o.UserId)?.UserName + " (" + o.PackageName + ")"
                })
                .OrderBy(o => o.Name);
        }

        #endregion
        #region Wizard step 2 (Customers, groups and archives)

        public async Task<IEnumerable<StorageSpaceTinyUi>> GetStorageSpacesArchives()

        {
            // Archives pass no destination service, while the folder and web variants pass the
            // service chosen by the client.
            var rawServices = await GetStorageSpaces("Hosted Organizations", null);

            return rawServices;
        }

        public async Task<IEnumerable<StorageSpaceTinyUi>> GetStorageSpacesCloudFolders(int destinationServiceId)

        {
            var rawServices =
                await GetStorageSpaces("CynedexCloudFolders",
                    destinationServiceId);

            return rawServices;
        }

        public async Task<IEnumerable<StorageSpaceTinyUi>> GetStorageSpacesWeb(int destinationServiceId)

        {
            var rawServices =
                await GetStorageSpaces("Web", destinationServiceId);

            return rawServices;
        }

        private async Task<IEnumerable<StorageSpaceTinyUi>> GetStorageSpaces(string groupName,

            int? destinationServiceId)
        {
            var storageSpaces =
                await _proxyProvider.ElraLia.GetAvailableStorageSpacesAsync(groupName, destinationServiceId);
            // Each space is reduced to Id and Name, ordered by Name for the picker.
            return storageSpaces
                .OrderBy(s => s.Name)
                .Select(x => new StorageSpaceTinyUi
                {
                    Id = x.Id,
                    Name = x.Name
                })
                .ToArray();
        }

        public async Task<TablePagedDataUi<StorageSpaceMigrationFolderUi>> GetMigrationFolders(

            StorageSpaceCloudFoldersTableFilter filter)
        {
            if (filter == null)
            {
                throw new ArgumentNullException(nameof(filter));
            }

            // Filtering and ordering are done by the proxy, which gets "Name" when the filter has
            // no OrderBy. Paging is done here.
            var folders = await _proxyProvider.CynedexCloudFolders.GetMigrationFoldersAsync(filter.OrganizationId,
                filter.DestinationServiceId, filter.DestinationSpaceId, filter.FilterValue, filter.OrderBy ?? "Name");
            // The filter helper supplies the first row of the requested page, and Take limits it
            // to PageSize. Total uses the unpaged length so the client can count pages.
            var paged = folders
                .Skip(TablePagedFilterHelper.StartRow(filter))
                .Take(filter.PageSize)
                .ToArray();
            var paggedMap = paged.ToArray(WebMapper.ToStorageSpaceMigrationFolderUi);
            return new TablePagedDataUi<StorageSpaceMigrationFolderUi>
            {
                Data = paggedMap,
                Total = folders.Length
            };
        }

        public async Task<TablePagedDataUi<SpaceMigrationWebsiteUi>> GetMigrationWebsites(

            StorageSpaceWebsitesTableFilter filter)
        {
            if (filter == null)
            {
                throw new ArgumentNullException(nameof(filter));
            }

            // Unlike folders, websites come back unfiltered and unsorted, so both steps are
            // applied locally before paging.
            var sites = await _proxyProvider.CynedexCloudFolders.GetMigrationWebsitesAsync(filter.PackageId,
                filter.DestinationSpaceId, filter.DestinationServiceId);

            if (!string.IsNullOrEmpty(filter.FilterValue))
            {
                // string.Contains is ordinal and case-sensitive, so "shop" does not match a site
                // named "Shop".
                sites = sites.Where(x => x.Name.Contains(filter.FilterValue)).ToArray();
            }

            if (!string.IsNullOrEmpty(filter.OrderBy))
            {
                // Sorting uses reflection on the property named by OrderBy, ascending only and
                // matched case-sensitively. If no property has that name, every key is null, and
                // because OrderBy is stable the proxy's order is kept.
                sites = sites
                    .OrderBy(x => x.GetType().GetProperty(filter.OrderBy)?.GetValue(x))
                    .ToArray();
            }

            var paged = sites
                .Skip(TablePagedFilterHelper.StartRow(filter))
                .Take(filter.PageSize)
                .ToArray();
            var paggedMap = paged.ToArray(WebMapper.ToSpaceMigrationWebsiteUi);
            return new TablePagedDataUi<SpaceMigrationWebsiteUi>
            {
                Data = paggedMap,
                Total = sites.Length
            };
        }

        public async Task<TablePagedDataUi<ArchiveWizardOrganizationUi>> GetOrganizationsWithArchiving(

            StorageSpaceArchivingTableFilter filter)
        {
            if (filter == null)
            {
                throw new ArgumentNullException(nameof(filter));
            }

            // Filtering and ordering go to the proxy, and OrderBy may be passed as null here
            // because no default is applied.
            var organizations = await _proxyProvider.Organizations.GetOrgsWithArchivingAsync(
                filter.DestinationSpaceId,
                filter.FilterValue, filter.OrderBy);
            var paged = organizations
                .Skip(TablePagedFilterHelper.StartRow(filter))
                .Take(filter.PageSize)
                .ToArray();
            var paggedMap = paged.ToArray(WebMapper.ToArchiveWizardOrganizationUi);
            return new TablePagedDataUi<ArchiveWizardOrganizationUi>
            {
                Data = paggedMap,
                Total = organizations.Length
            };
        }

        #endregion

        #region Wizard step 3 - migration

        public async Task CreateFolderStructure(int[] folderIds, int serviceId, int spaceId)

        {
            // Calls the proxy's first folder migration step. SwitchOnNewSpace runs the second step
            // with the same folder, service and space arguments.
            await _proxyProvider.CynedexCloudFolders.MigrationStep1FileStructureAsync(folderIds, serviceId, spaceId);
        }

        public async Task SwitchOnNewSpace(int[] folderIds, int serviceId, int spaceId)

        {
            await _proxyProvider.CynedexCloudFolders.MigrationStep2ShareAndWebappAsync(folderIds, serviceId, spaceId);
        }

        public async Task MigrateWebsites(int[] websiteIds, int serviceId, int spaceId, int packageId)

        {
            // The proxy takes spaceId and packageId before serviceId, so the arguments are
            // reordered from this action's signature.
            await _proxyProvider.CynedexCloudFolders.MigrateWebsitesAsync(websiteIds, spaceId, packageId, serviceId);
        }

        public async Task MigrationWebSiteSwitchDns(int[] websiteIds)

        {
            // Only the website ids are passed, so no service, space or package applies to this
            // step.
            await _proxyProvider.CynedexCloudFolders.MigrationWebSiteSwitchDNSAsync(websiteIds);
        }

        public async Task SwitchCustomerService(int packageId, int serviceId, ResourceGroupsUi resourceGroupUi)
        {
            // Resource groups are turned into a string value because the packages proxy takes them
            // in that form.
            var resourceGroups = resourceGroupUi.ToStringValue();
            var result = await _proxyProvider.Packages.SwitchPackageServiceAsync(packageId, serviceId, resourceGroups);

            // This is the only migration action that inspects a result. An error result becomes an
            // API exception, so the client sees the failure instead of an empty success.
            if (result.IsError())
            {
                throw result.CreateApiException();
            }
        }

        public async Task SwitchRootWebDavFolderToSpace(int organizationId, int serviceId, int spaceId)
        {
            // The proxy expects spaceId before serviceId, so these two arguments are swapped from
            // the action's order.
            await _proxyProvider.CynedexCloudFolders.SwitchRootWebDavFolderToSpaceAsync(organizationId, spaceId, serviceId);
        }

        public async Task CreateNewArchiveFolders(int spaceId, int[] organizationIds)

        {
            // Creating new archive folders and rewriting archive paths are separate calls with the
            // same space and organization list.
            await _proxyProvider.Organizations.CreateNewArchiveFoldersAsync(spaceId, organizationIds);
        }

        public async Task RewriteArchiveFolderPaths(int spaceId, int[] organizationIds)

        {
            await _proxyProvider.Organizations.RewriteArchiveFolderPathsAsync(spaceId, organizationIds);
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Only the first table of the DataSet is read. An empty table yields an empty list.
        /// </summary>
        private static IEnumerable<ServiceInfoUi> MapServices(DataSet dataSet)

        {
            var list = new List<ServiceInfoUi>();
            var dataTable = dataSet.Tables[0];
            // Columns are looked up by name once, outside the loop, so each row reads fields by
            // column object instead of searching by name again.
            var serviceIdColumn = dataTable.Columns["ServiceID"];
            var serviceNameColumn = dataTable.Columns["ServiceName"];
            var serverIdColumn = dataTable.Columns["ServerID"];
            var serviceQuotaValueColumn = dataTable.Columns["ServiceQuotaValue"];
            var serverNameColumn = dataTable.Columns["ServerName"];
            var providerIdColumn = dataTable.Columns["ProviderID"];
            var providerNameColumn = dataTable.Columns["ProviderName"];
            var fullServiceNameColumn = dataTable.Columns["FullServiceName"];

            foreach (var row in dataTable.Rows.Cast<DataRow>())
            {
                // Field<int> cannot hold DBNull, so every ID and quota column must be non-null in
                // each row. The string fields may come through as null.
                var service = new ServiceInfoUi
                {
                    ServiceId = row.Field<int>(serviceIdColumn),
                    ServiceName = row.Field<string>(serviceNameColumn),
                    ServerId = row.Field<int>(serverIdColumn),
                    ServiceQuotaValue = row.Field<int>(serviceQuotaValueColumn),
                    ServerName = row.Field<string>(serverNameColumn),
                    ProviderId = row.Field<int>(providerIdColumn),
                    ProviderName = row.Field<string>(providerNameColumn),
                    FullServiceName = row.Field<string>(fullServiceNameColumn)
                };

                list.Add(service);
            }

            return list;
        }

        #endregion
    }
}
