using System;
using TalleRex.EnterpriseServer.Base.HostedSolution;
using TalleRex.Providers.Base.HostedSolution.ElraLia;
using TalleRex.Providers.Base.OS;

namespace TalleRex.EnterpriseServer.Code.HostedSolution.CynedexCloudFolders;

/// <summary>
/// Service that esCynedexCloudFoldersController passes its calls to; the Enterprise Server's business logic implements it.
/// </summary>
public interface ICynedexCloudFoldersController
{
    int AddWebDavAccessToken(WebDavAccessToken webDavAccessToken);

    void DeleteExpiredWebDavAccessTokens();

    WebDavAccessToken GetWebDavAccessTokenById(int id);

    WebDavAccessToken GetWebDavAccessTokenByAccessToken(Guid accessToken);

    bool CheckFileServicesInstallation(int serviceId);

    SystemFile GetEnterpriseFolder(int itemId, string folderName);

    SystemFile GetEnterpriseFolderV2(int itemId, string folderName, bool loadMappedDriveInfo, bool loadUsages, bool loadRules);

    FolderStats GetEnterpriseFolderStats(int itemId, string folderName);

    SystemFile GetEnterpriseFolderWithExtraData(int itemId, string folderName, bool loadDriveMapInfo);

    TalleRex.Providers.Base.ResultObjects.ResultObject CreateEnterpriseFolder(int itemId, string folderName, int quota, QuotaType quotaType, bool addDefaultGroup, string driveLetter);

    TalleRex.Providers.Base.ResultObjects.ResultObject DeleteEnterpriseFolder(int itemId, string folderName);

    EsPermissionsWithHash GetEnterpriseFolderPermissions(int itemId, string folderName);

    EsPermissionsWithHash GetEnterpriseFolderPermissionsWithMembers(int itemId, string folderName);

    TalleRex.Providers.Base.ResultObjects.ResultObject RemoveSharedFoldersAccess(int itemId, string[] selectedFolders, string accountName);

    void FixFoldersPermissions(int itemId);

    void FixFolderPermissions(int itemId, string folderName);

    void FixFolderPermissionsBackground(int itemId, string folderName);

    List<TalleRex.Providers.Base.HostedSolution.ExchangeAccount> SearchESAccounts(int itemId, string filterColumn, string filterValue, string sortColumn);

    List<TalleRex.Providers.Base.HostedSolution.ExchangeAccount> SearchESAccountsWithPermissions(int itemId, string filterColumn, string filterValue, string sortColumn);

    SystemFilesPaged GetEnterpriseFoldersPaged(int itemId, bool loadUsagesData, bool loadMappedDrives, int personalFolderAccountId, string filterValue, string sortColumn, int startRow, int maximumRows, bool getWebDavRules);

    List<SystemFile> GetEnterpriseSharedFoldersFast(int itemId, bool getWebDavRules);

    List<SystemFile> GetUserFolders(string login, bool onlyMappedDriveFolders);

    bool HasAnyFolderAssigned(string login);

    TalleRex.EnterpriseServer.Base.StorageSpaces.UserFoldersOutcome GetUserFoldersWithErrors(string login, bool onlyMappedDriveFolders, string[] mappedDrivesUrls, bool throwOnError);

    SystemFile RenameEnterpriseFolder(int itemId, string oldName, string newName);

    bool CheckUsersDomainExists(int itemId);

    string GetWebDavPortalUserSettingsByAccountId(int accountId);

    void UpdateWebDavPortalUserSettings(int accountId, string settings);

    SystemFile[] SearchFiles(int itemId, string[] searchPaths, string searchText, string userPrincipalName, bool recursive);

    SystemFile[] GetFolderChildItems(string login, string path);

    void SetEsFolderShareSettings(int itemId, string folderName, bool abeIsEnabled, bool edaIsEnabled);

    TalleRex.EnterpriseServer.Base.ResourcesChart.CloudFoldersResourcesDataChart GetResourcesData(int itemId, string resourceCategory, string resourceGroup, bool isSystemLevelMode);

    TalleRex.Providers.Base.ResultObjects.ResultObject SetFolderAsPersonal(int itemId, int accountId, string sourceFolderName, string personalFolderName);

    TalleRex.Providers.Base.ResultObjects.ResultObject CreatePersonalFolder(int itemId, int accountId, string folderName, int quota, QuotaType quotaType);

    TalleRex.Providers.Base.ResultObjects.ResultObject DeletePersonalFolder(int itemId, int accountId, string folderName);

    void DetachFolder(int folderId);

    SystemFile GetPersonalFolder(int itemId, int accountId, bool loadUsage);

    FolderStats GetPersonalFolderStats(int itemId, int accountId);

    SystemFilesPaged GetPersonalFoldersPaged(int itemId, string filterValue, string sortColumn, int startRow, int maximumRows, bool loadUsage);

    TalleRex.Providers.Base.ResultObjects.ResultObject ReassignPersonalFolderPermissions(int itemId, string driveLetter, SystemFile folder, int accountId, string newAccountId);

    void MakeFolderShared(int folderId);

    void SetEnterpriseFolderGeneralSettings(int itemId, SystemFile folder, bool directoyBrowsingEnabled, int quota, QuotaType quotaType, string driveLetter);

    void SetEnterpriseFolderPermissionSettingsBackground(int itemId, string folderName, EsPermissionsWithHash folderPermissions);

    TalleRex.Providers.Base.ResultObjects.ResultObject SetEnterpriseFolderPermissionSettings(int itemId, string folderName, EsPermissionsWithHash folderPermissions);

    TalleRex.Providers.Base.HostedSolution.OrganizationUser[] GetFolderOwaAccounts(int itemId, SystemFile folder);

    void SetFolderOwaAccounts(int itemId, SystemFile folder, TalleRex.Providers.Base.HostedSolution.OrganizationUser[] users);

    List<string> GetUserEnterpriseFolderWithOwaEditPermission(int itemId, List<int> accountIds);

    TalleRex.EnterpriseServer.Base.HostedSolution.OrganizationStatistics GetStatistics(int itemId);

    TalleRex.EnterpriseServer.Base.HostedSolution.OrganizationStatistics GetStatisticsByOrganization(int itemId);

    TalleRex.EnterpriseServer.Base.HostedSolution.OrganizationStatistics GetStatisticsByPackage(int packageId);

    TalleRex.Providers.Base.ResultObjects.ResultObject CreateMappedDrive(int itemId, string driveLetter, string labelAs, string folderName);

    TalleRex.Providers.Base.ResultObjects.ResultObject DeleteMappedDrive(int itemId, string folderName);

    MappedDrivesPaged GetDriveMapsPaged(int itemId, string filterValue, string sortColumn, int startRow, int maximumRows);

    MappedDrivesPaged GetEnterpriseAbandonedDriveMapsPaged(int itemId, string filterValue, string sortColumn, int startRow, int maximumRows);

    TalleRex.Providers.Base.ResultObjects.ResultObject DeleteEnterpriseAbandonedDriveMaps(int itemId, string[] foldersPath);

    string[] GetUsedDriveLetters(int itemId);

    SystemFile[] GetNotMappedEnterpriseFolders(int itemId);

    List<TalleRex.EnterpriseServer.Base.StorageSpaces.SpaceMigrationFolder> GetMigrationFolders(int orgId, int destinationCloudServiceId, int destinationSpaceId, string filter, string sort);

    List<TalleRex.EnterpriseServer.Base.StorageSpaces.SpaceMigrationWebsite> GetMigrationWebsites(int packageId, int destinationSpaceId, int destServiceId);

    List<TalleRex.EnterpriseServer.Base.Servers.PackageServiceInfo> GetWebServices();

    void MigrationStep1FileStructure(int[] folderIds, int destinationCloudServiceId, int destinationSpaceId);

    void MigrationStep2ShareAndWebapp(int[] folderIds, int destinationCloudServiceId, int destinationSpaceId);

    void MigrateWebsites(int[] siteIds, int destinationSpaceId, int destinationPackageId, int destinationServiceId);

    void MigrationWebSiteSwitchDNS(int[] siteIds);

    void SwitchRootWebDavFolderToSpace(int organizationId, int destinationSpaceId, int destinationServiceId);

    int GetEnterpriseFolderFilesCount(int itemId, string folderName);

    bool IsPersonalFolderMissingInFileSystem(int accountId);

    void UploadFile(string login, string path, byte[] bytes);

    byte[] GetFileBytes(string login, string path);

    bool FileExist(string login, string path);

    SystemFile GetFile(string login, string path);

    void DeleteItem(string login, string path);

    void CreateSubFolder(string login, string path);

    void RenameItem(string login, string path, string newName);
}
