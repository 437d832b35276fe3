namespace TalleRex.Core.WebPortal.Controllers.Settings
{

    using TalleRex.Core.WebPortal.Dto.Common;
    using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
    using TalleRex.Core.WebPortal.Dto.Packages;
    using TalleRex.Core.WebPortal.Dto.Settings.StorageSpaces;

    /// <summary>
    /// Actions of the WebPortal server's StorageSpaceMigrationsController, called by the client through its proxy.
    /// </summary>
    public interface IStorageSpaceMigrationsController
    {
        Task<IEnumerable<OrganizationUi>> GetOrganizations();

        Task<IEnumerable<ServiceInfoUi>> GetRawServicesByGroupName();

        Task<IEnumerable<PackageServiceInfoUi>> GetWebServices();

        Task<IEnumerable<PackageUi>> GetPackagePackages();

        Task<IEnumerable<StorageSpaceTinyUi>> GetStorageSpacesArchives();

        Task<IEnumerable<StorageSpaceTinyUi>> GetStorageSpacesCloudFolders(int destinationServiceId);

        Task<IEnumerable<StorageSpaceTinyUi>> GetStorageSpacesWeb(int destinationServiceId);

        Task<TablePagedDataUi<StorageSpaceMigrationFolderUi>> GetMigrationFolders(StorageSpaceCloudFoldersTableFilter filter);

        Task<TablePagedDataUi<SpaceMigrationWebsiteUi>> GetMigrationWebsites(StorageSpaceWebsitesTableFilter filter);

        Task<TablePagedDataUi<ArchiveWizardOrganizationUi>> GetOrganizationsWithArchiving(StorageSpaceArchivingTableFilter filter);

        Task CreateFolderStructure(int[] folderIds, int serviceId, int spaceId);

        Task SwitchOnNewSpace(int[] folderIds, int serviceId, int spaceId);

        Task MigrateWebsites(int[] websiteIds, int serviceId, int spaceId, int packageId);

        Task MigrationWebSiteSwitchDns(int[] websiteIds);

        Task SwitchCustomerService(int packageId, int serviceId, ResourceGroupsUi resourceGroupUi);

        Task SwitchRootWebDavFolderToSpace(int organizationId, int serviceId, int spaceId);

        Task CreateNewArchiveFolders(int spaceId, int[] organizationIds);

        Task RewriteArchiveFolderPaths(int spaceId, int[] organizationIds);
    }
}
