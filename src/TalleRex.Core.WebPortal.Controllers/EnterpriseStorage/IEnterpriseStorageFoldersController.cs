namespace TalleRex.Core.WebPortal.Controllers.EnterpriseStorage
{

    using TalleRex.Core.WebPortal.Dto.Common;
    using TalleRex.Core.WebPortal.Dto.EnterpriseStorage;
    using TalleRex.Core.WebPortal.Dto.Organizations.Organization;

    /// <summary>
    /// Actions of the WebPortal server's EnterpriseStorageFoldersController, called by the client through its proxy.
    /// </summary>
    public interface IEnterpriseStorageFoldersController
    {
        Task<TablePagedDataUi<SharedFolderRow>> GetEnterpriseFolders(EnterpriseStorageFoldersFilter filter);

        Task<TablePagedDataUi<ExchangeAccountRow>> SearchESAccounts(ExchangeAccountTablePagedFilter filter);

        Task<PermissionWithHashUi> GetEnterpriseFolderPermissions(int itemId, string folderName);

        Task<PermissionWithHashUi> GetEnterpriseFolderPermissionsWithMembers(int itemId, string folderName);

        Task SetEnterpriseFolderPermissions(int itemId, string folderName, PermissionWithHashUi permissions);

        Task<FolderExtraData> GetEnterpriseFolderExtraData(int itemId, string folderName);

        Task DeleteEnterpriseFolder(int itemId, string folderName);

        Task<ExchangeAccountRow[]> SearchESAccountsWithPermissions(ExchangeAccountTablePagedFilter filter);

        Task<bool> CheckUsersDomainExists(int itemId);

        Task RemoveSharedFoldersAccess(int itemId, string[] selectedFolders, string accountName);

        Task<SharedFolderEdit> GetEnterpriseFolderV2(int itemId, string folderName, bool loadMappedDriveInfo, bool dUsages, bool loadRules);

        Task<int> GetEnterpriseFolderFilesCount(int itemId, string folderName);

        Task<SharedFolderEdit> RenameEnterpriseFolder(int itemId, string folderName, string newFolderName);

        Task SetEnterpriseFolderGeneralSettings(int itemId, SharedFolderEdit folder, bool directoryBrowsingEnabled);

        Task SetEsFolderShareSettings(int itemId, SharedFolderEdit folder);

        Task<SharedFolderEdit> GetEnterpriseFolder(int itemId, string folderName);

        Task<StorageSpaceFolderUi> GetStorageSpaceFolderById(int folderId);

        Task UpdateStorageSpaceNotifications(int storageSpaceFolderId, string administratorEmail, int? limitPercent, int storageSpaceId);

        Task FixFolderPermissions(int itemId, string folderName);

        Task FixFoldersPermissions(int itemId);

        Task SetPersonalFolderAsShared(int orgItemId, int accountId);

        Task SetPersonalFolderDriveLetters(int orgItemId, int accountId, string driveLetter);

        Task<SystemFileUi[]> GetEnterpriseSharedFoldersFast(int orgItemId);

        Task SaveScheduleCloudFolderFileCheckReport(int orgItemId, int packageId, CloudFolderFileCheckReportModel model);

        Task SendCloudFolderFileCheckReport(int orgItemId, int packageId, CloudFolderFileCheckReportModel model);

        Task<TablePagedDataUi<MappedDriveRow>> GetEnterpriseDriveMapsPaged(DriveMapsTablePagedFilter filter);

        Task DeleteMappedDrive(int orgItemId, string folderName);

        Task<TablePagedDataUi<MappedDriveRow>> GetEnterpriseAbandonedDriveMapsPaged(EnterpriseStorageFoldersFilter filter);

        Task DeleteEnterpriseAbandonedDriveMaps(int orgItemId, string[] selectedPaths);

        Task<SystemFileUi[]> GetNotMappedEnterpriseFolders(int orgItemId);

        Task CreateMappedDrive(int orgItemId, MappedDriveUi model);

        Task<TablePagedDataUi<SharedFolderRow>> GetEnterpriseCloudFoldersPaged(EnterpriseStorageFoldersFilter filter);

        Task<OrganizationStatisticsUi> GetStatisticsByOrganization(int orgItemId);

        Task<CloudFoldersResourcesDataChartUi> GetResourcesData(int orgItemId);

        Task CreateEnterpriseFolder(SharedFolderAdd model);

        Task<CloudFolderFileCheckReportModel> GetCloudFolderFileCheckReportScheduleTask(int orgItemId, int packageId);

        Task<CloudFolderReportModel> GetCloudFolderReportScheduleTask(int orgItemId, int packageId);

        Task SaveScheduleCloudFolderReport(int orgItemId, int packageId, CloudFolderReportModel model);

        Task SendCloudFolderReport(int orgItemId, int packageId, CloudFolderReportModel model);

        Task<OrganizationStatisticsUi> GetStatisticsByPackage(int packageId);
    }
}
