/*
 * Implements the storage space migration controller interface on the client, posting each call
 * through ProxyBase to Settings/StorageSpaceMigrations/ followed by the method name. The calls are
 * lookups with an empty or single-id body, paged table queries driven by filter objects, and
 * actions that send selected ids together with a target service, space or package. Each operation
 * has a plain overload and one that also forwards an optional cancellation token and timeout to
 * Post; the two share route and body. No state is kept between calls, so any sequencing of the
 * actions rests with the caller.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Settings.StorageSpaces;
using TalleRex.Core.WebPortal.Controllers.Settings;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Settings;

/// <summary>
/// Like StorageSpaceLevelsProxy, it passes the injected factory and NavigationManager straight to
/// ProxyBase, typed by the controller interface it also implements.
/// </summary>
public class StorageSpaceMigrationsProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager) : ProxyBase<IStorageSpaceMigrationsController>(httpClientFactory, navigationManager), IStorageSpaceMigrationsController
{
    /// <summary>
    /// Parameterless lookup: the body is an empty object and the reply is read as a sequence of
    /// OrganizationUi.
    /// </summary>
    public async Task<IEnumerable<OrganizationUi>> GetOrganizations()
    {
        return await Post<IEnumerable<OrganizationUi>>(
            "Settings/StorageSpaceMigrations/GetOrganizations",
            new object());
    }

    /// <summary>
    /// Same request as above; a null token or timeout is handed to Post untouched.
    /// </summary>
    public async Task<IEnumerable<OrganizationUi>> GetOrganizations(CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<IEnumerable<OrganizationUi>>(
            "Settings/StorageSpaceMigrations/GetOrganizations",
            new object(),
            cancellationToken,
            timeout);
    }

    /// <summary>
    /// Although the name mentions a group name, none is sent; the body is an empty object.
    /// </summary>
    public async Task<IEnumerable<ServiceInfoUi>> GetRawServicesByGroupName()
    {
        return await Post<IEnumerable<ServiceInfoUi>>(
            "Settings/StorageSpaceMigrations/GetRawServicesByGroupName",
            new object());
    }

    public async Task<IEnumerable<ServiceInfoUi>> GetRawServicesByGroupName(CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<IEnumerable<ServiceInfoUi>>(
            "Settings/StorageSpaceMigrations/GetRawServicesByGroupName",
            new object(),
            cancellationToken,
            timeout);
    }

    /// <summary>
    /// Returns PackageServiceInfoUi items rather than the ServiceInfoUi of the previous call, from
    /// its own route, again with an empty body.
    /// </summary>
    public async Task<IEnumerable<PackageServiceInfoUi>> GetWebServices()
    {
        return await Post<IEnumerable<PackageServiceInfoUi>>(
            "Settings/StorageSpaceMigrations/GetWebServices",
            new object());
    }

    public async Task<IEnumerable<PackageServiceInfoUi>> GetWebServices(CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<IEnumerable<PackageServiceInfoUi>>(
            "Settings/StorageSpaceMigrations/GetWebServices",
            new object(),
            cancellationToken,
            timeout);
    }

    /// <summary>
    /// Empty-body lookup returning PackageUi items.
    /// </summary>
    public async Task<IEnumerable<PackageUi>> GetPackagePackages()
    {
        return await Post<IEnumerable<PackageUi>>(
            "Settings/StorageSpaceMigrations/GetPackagePackages",
            new object());
    }

    public async Task<IEnumerable<PackageUi>> GetPackagePackages(CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<IEnumerable<PackageUi>>(
            "Settings/StorageSpaceMigrations/GetPackagePackages",
            new object(),
            cancellationToken,
            timeout);
    }

    /// <summary>
    /// Of the three StorageSpaceTinyUi lookups, only this one sends no input; the cloud folder and
    /// web variants below post a destination service id.
    /// </summary>
    public async Task<IEnumerable<StorageSpaceTinyUi>> GetStorageSpacesArchives()
    {
        return await Post<IEnumerable<StorageSpaceTinyUi>>(
            "Settings/StorageSpaceMigrations/GetStorageSpacesArchives",
            new object());
    }

    public async Task<IEnumerable<StorageSpaceTinyUi>> GetStorageSpacesArchives(CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<IEnumerable<StorageSpaceTinyUi>>(
            "Settings/StorageSpaceMigrations/GetStorageSpacesArchives",
            new object(),
            cancellationToken,
            timeout);
    }

    /// <summary>
    /// The destinationServiceId alone is the body, not a named field of an object.
    /// </summary>
    public async Task<IEnumerable<StorageSpaceTinyUi>> GetStorageSpacesCloudFolders(int destinationServiceId)
    {
        return await Post<IEnumerable<StorageSpaceTinyUi>>(
            "Settings/StorageSpaceMigrations/GetStorageSpacesCloudFolders",
            destinationServiceId);
    }

    public async Task<IEnumerable<StorageSpaceTinyUi>> GetStorageSpacesCloudFolders(int destinationServiceId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<IEnumerable<StorageSpaceTinyUi>>(
            "Settings/StorageSpaceMigrations/GetStorageSpacesCloudFolders",
            destinationServiceId,
            cancellationToken,
            timeout);
    }

    /// <summary>
    /// Same request shape as the cloud folders call, differing only in route.
    /// </summary>
    public async Task<IEnumerable<StorageSpaceTinyUi>> GetStorageSpacesWeb(int destinationServiceId)
    {
        return await Post<IEnumerable<StorageSpaceTinyUi>>(
            "Settings/StorageSpaceMigrations/GetStorageSpacesWeb",
            destinationServiceId);
    }

    public async Task<IEnumerable<StorageSpaceTinyUi>> GetStorageSpacesWeb(int destinationServiceId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<IEnumerable<StorageSpaceTinyUi>>(
            "Settings/StorageSpaceMigrations/GetStorageSpacesWeb",
            destinationServiceId,
            cancellationToken,
            timeout);
    }

    /// <summary>
    /// The filter object is the whole body and one page of folders comes back wrapped in
    /// TablePagedDataUi.
    /// </summary>
    public async Task<TablePagedDataUi<StorageSpaceMigrationFolderUi>> GetMigrationFolders(StorageSpaceCloudFoldersTableFilter filter)
    {
        return await Post<TablePagedDataUi<StorageSpaceMigrationFolderUi>>(
            "Settings/StorageSpaceMigrations/GetMigrationFolders",
            filter);
    }

    public async Task<TablePagedDataUi<StorageSpaceMigrationFolderUi>> GetMigrationFolders(StorageSpaceCloudFoldersTableFilter filter, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<TablePagedDataUi<StorageSpaceMigrationFolderUi>>(
            "Settings/StorageSpaceMigrations/GetMigrationFolders",
            filter,
            cancellationToken,
            timeout);
    }

    /// <summary>
    /// Each paged query has its own filter type; this one takes StorageSpaceWebsitesTableFilter and
    /// returns SpaceMigrationWebsiteUi rows.
    /// </summary>
    public async Task<TablePagedDataUi<SpaceMigrationWebsiteUi>> GetMigrationWebsites(StorageSpaceWebsitesTableFilter filter)
    {
        return await Post<TablePagedDataUi<SpaceMigrationWebsiteUi>>(
            "Settings/StorageSpaceMigrations/GetMigrationWebsites",
            filter);
    }

    public async Task<TablePagedDataUi<SpaceMigrationWebsiteUi>> GetMigrationWebsites(StorageSpaceWebsitesTableFilter filter, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<TablePagedDataUi<SpaceMigrationWebsiteUi>>(
            "Settings/StorageSpaceMigrations/GetMigrationWebsites",
            filter,
            cancellationToken,
            timeout);
    }

    /// <summary>
    /// Paged organizations query driven by StorageSpaceArchivingTableFilter, returning
    /// ArchiveWizardOrganizationUi rows.
    /// </summary>
    public async Task<TablePagedDataUi<ArchiveWizardOrganizationUi>> GetOrganizationsWithArchiving(StorageSpaceArchivingTableFilter filter)
    {
        return await Post<TablePagedDataUi<ArchiveWizardOrganizationUi>>(
            "Settings/StorageSpaceMigrations/GetOrganizationsWithArchiving",
            filter);
    }

    public async Task<TablePagedDataUi<ArchiveWizardOrganizationUi>> GetOrganizationsWithArchiving(StorageSpaceArchivingTableFilter filter, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<TablePagedDataUi<ArchiveWizardOrganizationUi>>(
            "Settings/StorageSpaceMigrations/GetOrganizationsWithArchiving",
            filter,
            cancellationToken,
            timeout);
    }

    /// <summary>
    /// The three arguments are bundled into one anonymous object whose member names folderIds,
    /// serviceId and spaceId form the payload, so renaming one changes what the endpoint receives;
    /// the non-generic Post returns no value.
    /// </summary>
    public async Task CreateFolderStructure(int[] folderIds, int serviceId, int spaceId)
    {
        await Post(
            "Settings/StorageSpaceMigrations/CreateFolderStructure",
            new 
            {
                folderIds = folderIds,
                serviceId = serviceId,
                spaceId = spaceId
            });
    }

    /// <summary>
    /// Builds the same anonymous body as the overload above, so a change to its members must be
    /// mirrored in both.
    /// </summary>
    public async Task CreateFolderStructure(int[] folderIds, int serviceId, int spaceId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post(
            "Settings/StorageSpaceMigrations/CreateFolderStructure",
            new 
            {
                folderIds = folderIds,
                serviceId = serviceId,
                spaceId = spaceId
            },
            cancellationToken,
            timeout);
    }

    /// <summary>
    /// Posts exactly the same body shape as CreateFolderStructure; on the client the two differ
    /// only in route.
    /// </summary>
    public async Task SwitchOnNewSpace(int[] folderIds, int serviceId, int spaceId)
    {
        await Post(
            "Settings/StorageSpaceMigrations/SwitchOnNewSpace",
            new 
            {
                folderIds = folderIds,
                serviceId = serviceId,
                spaceId = spaceId
            });
    }

    public async Task SwitchOnNewSpace(int[] folderIds, int serviceId, int spaceId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post(
            "Settings/StorageSpaceMigrations/SwitchOnNewSpace",
            new 
            {
                folderIds = folderIds,
                serviceId = serviceId,
                spaceId = spaceId
            },
            cancellationToken,
            timeout);
    }

    /// <summary>
    /// Extends the folder-style body with packageId; the websiteIds array is posted whatever its
    /// length, since nothing here checks it for null or empty.
    /// </summary>
    public async Task MigrateWebsites(int[] websiteIds, int serviceId, int spaceId, int packageId)
    {
        await Post(
            "Settings/StorageSpaceMigrations/MigrateWebsites",
            new 
            {
                websiteIds = websiteIds,
                serviceId = serviceId,
                spaceId = spaceId,
                packageId = packageId
            });
    }

    public async Task MigrateWebsites(int[] websiteIds, int serviceId, int spaceId, int packageId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post(
            "Settings/StorageSpaceMigrations/MigrateWebsites",
            new 
            {
                websiteIds = websiteIds,
                serviceId = serviceId,
                spaceId = spaceId,
                packageId = packageId
            },
            cancellationToken,
            timeout);
    }

    /// <summary>
    /// Unlike the other actions, the id array itself is the body, with no wrapping object and no
    /// target service or space.
    /// </summary>
    public async Task MigrationWebSiteSwitchDns(int[] websiteIds)
    {
        await Post(
            "Settings/StorageSpaceMigrations/MigrationWebSiteSwitchDns",
            websiteIds);
    }

    public async Task MigrationWebSiteSwitchDns(int[] websiteIds, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post(
            "Settings/StorageSpaceMigrations/MigrationWebSiteSwitchDns",
            websiteIds,
            cancellationToken,
            timeout);
    }

    /// <summary>
    /// Sends package and service ids with a ResourceGroupsUi object under the member name
    /// resourceGroupUi, not the ResourceGroup array the levels proxy sends.
    /// </summary>
    public async Task SwitchCustomerService(int packageId, int serviceId, ResourceGroupsUi resourceGroupUi)
    {
        await Post(
            "Settings/StorageSpaceMigrations/SwitchCustomerService",
            new 
            {
                packageId = packageId,
                serviceId = serviceId,
                resourceGroupUi = resourceGroupUi
            });
    }

    public async Task SwitchCustomerService(int packageId, int serviceId, ResourceGroupsUi resourceGroupUi, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post(
            "Settings/StorageSpaceMigrations/SwitchCustomerService",
            new 
            {
                packageId = packageId,
                serviceId = serviceId,
                resourceGroupUi = resourceGroupUi
            },
            cancellationToken,
            timeout);
    }

    /// <summary>
    /// Names the target by organizationId rather than by folder ids, alongside the same serviceId
    /// and spaceId members as the folder actions.
    /// </summary>
    public async Task SwitchRootWebDavFolderToSpace(int organizationId, int serviceId, int spaceId)
    {
        await Post(
            "Settings/StorageSpaceMigrations/SwitchRootWebDavFolderToSpace",
            new 
            {
                organizationId = organizationId,
                serviceId = serviceId,
                spaceId = spaceId
            });
    }

    public async Task SwitchRootWebDavFolderToSpace(int organizationId, int serviceId, int spaceId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post(
            "Settings/StorageSpaceMigrations/SwitchRootWebDavFolderToSpace",
            new 
            {
                organizationId = organizationId,
                serviceId = serviceId,
                spaceId = spaceId
            },
            cancellationToken,
            timeout);
    }

    /// <summary>
    /// The body pairs one spaceId with many organizationIds; nothing here checks the array before
    /// it is posted.
    /// </summary>
    public async Task CreateNewArchiveFolders(int spaceId, int[] organizationIds)
    {
        await Post(
            "Settings/StorageSpaceMigrations/CreateNewArchiveFolders",
            new 
            {
                spaceId = spaceId,
                organizationIds = organizationIds
            });
    }

    public async Task CreateNewArchiveFolders(int spaceId, int[] organizationIds, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post(
            "Settings/StorageSpaceMigrations/CreateNewArchiveFolders",
            new 
            {
                spaceId = spaceId,
                organizationIds = organizationIds
            },
            cancellationToken,
            timeout);
    }

    /// <summary>
    /// Same spaceId and organizationIds body as CreateNewArchiveFolders, sent to a separate route.
    /// </summary>
    public async Task RewriteArchiveFolderPaths(int spaceId, int[] organizationIds)
    {
        await Post(
            "Settings/StorageSpaceMigrations/RewriteArchiveFolderPaths",
            new 
            {
                spaceId = spaceId,
                organizationIds = organizationIds
            });
    }

    /// <summary>
    /// Mirrors the body of the overload above; both must change together.
    /// </summary>
    public async Task RewriteArchiveFolderPaths(int spaceId, int[] organizationIds, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post(
            "Settings/StorageSpaceMigrations/RewriteArchiveFolderPaths",
            new 
            {
                spaceId = spaceId,
                organizationIds = organizationIds
            },
            cancellationToken,
            timeout);
    }
}
