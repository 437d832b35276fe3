using System;
using TalleRex.EnterpriseServer.Base.HostedSolution;
using TalleRex.EnterpriseServer.Code.HostedSolution.CynedexCloudFolders;
using TalleRex.Providers.Base.HostedSolution.ElraLia;
using TalleRex.Providers.Base.OS;

namespace TalleRex.EnterpriseServer.Controllers;

/// <summary>
/// Controller behind esCynedexCloudFolders: passes each call on to the service that does the work, with the arguments as given.
/// </summary>
public class esCynedexCloudFoldersController
{
    private readonly ICynedexCloudFoldersController _svc;

    public esCynedexCloudFoldersController(ICynedexCloudFoldersController svc)
    {
        _svc = svc;
    }

    public int AddWebDavAccessToken(WebDavAccessToken webDavAccessToken) => _svc.AddWebDavAccessToken(webDavAccessToken);

    public void DeleteExpiredWebDavAccessTokens() => _svc.DeleteExpiredWebDavAccessTokens();

    public WebDavAccessToken GetWebDavAccessTokenById(int id) => _svc.GetWebDavAccessTokenById(id);

    public WebDavAccessToken GetWebDavAccessTokenByAccessToken(Guid accessToken) => _svc.GetWebDavAccessTokenByAccessToken(accessToken);

    public bool CheckFileServicesInstallation(int serviceId) => _svc.CheckFileServicesInstallation(serviceId);

    public SystemFile GetEnterpriseFolder(int itemId, string folderName) => _svc.GetEnterpriseFolder(itemId, folderName);

    public SystemFile GetEnterpriseFolderV2(int itemId, string folderName, bool loadMappedDriveInfo, bool loadUsages, bool loadRules) => _svc.GetEnterpriseFolderV2(itemId, folderName, loadMappedDriveInfo, loadUsages, loadRules);

    public FolderStats GetEnterpriseFolderStats(int itemId, string folderName) => _svc.GetEnterpriseFolderStats(itemId, folderName);

    public SystemFile GetEnterpriseFolderWithExtraData(int itemId, string folderName, bool loadDriveMapInfo) => _svc.GetEnterpriseFolderWithExtraData(itemId, folderName, loadDriveMapInfo);

    public TalleRex.Providers.Base.ResultObjects.ResultObject CreateEnterpriseFolder(int itemId, string folderName, int quota, QuotaType quotaType, bool addDefaultGroup, string driveLetter) => _svc.CreateEnterpriseFolder(itemId, folderName, quota, quotaType, addDefaultGroup, driveLetter);

    public TalleRex.Providers.Base.ResultObjects.ResultObject DeleteEnterpriseFolder(int itemId, string folderName) => _svc.DeleteEnterpriseFolder(itemId, folderName);

    public EsPermissionsWithHash GetEnterpriseFolderPermissions(int itemId, string folderName) => _svc.GetEnterpriseFolderPermissions(itemId, folderName);

    public EsPermissionsWithHash GetEnterpriseFolderPermissionsWithMembers(int itemId, string folderName) => _svc.GetEnterpriseFolderPermissionsWithMembers(itemId, folderName);

    public TalleRex.Providers.Base.ResultObjects.ResultObject RemoveSharedFoldersAccess(int itemId, string[] selectedFolders, string accountName) => _svc.RemoveSharedFoldersAccess(itemId, selectedFolders, accountName);

    public void FixFoldersPermissions(int itemId) => _svc.FixFoldersPermissions(itemId);

    public void FixFolderPermissions(int itemId, string folderName) => _svc.FixFolderPermissions(itemId, folderName);

    public void FixFolderPermissionsBackground(int itemId, string folderName) => _svc.FixFolderPermissionsBackground(itemId, folderName);

    public List<TalleRex.Providers.Base.HostedSolution.ExchangeAccount> SearchESAccounts(int itemId, string filterColumn, string filterValue, string sortColumn) => _svc.SearchESAccounts(itemId, filterColumn, filterValue, sortColumn);

    public List<TalleRex.Providers.Base.HostedSolution.ExchangeAccount> SearchESAccountsWithPermissions(int itemId, string filterColumn, string filterValue, string sortColumn) => _svc.SearchESAccountsWithPermissions(itemId, filterColumn, filterValue, sortColumn);

    public SystemFilesPaged GetEnterpriseFoldersPaged(int itemId, bool loadUsagesData, bool loadMappedDrives, int personalFolderAccountId, string filterValue, string sortColumn, int startRow, int maximumRows, bool getWebDavRules) => _svc.GetEnterpriseFoldersPaged(itemId, loadUsagesData, loadMappedDrives, personalFolderAccountId, filterValue, sortColumn, startRow, maximumRows, getWebDavRules);

    public List<SystemFile> GetEnterpriseSharedFoldersFast(int itemId, bool getWebDavRules) => _svc.GetEnterpriseSharedFoldersFast(itemId, getWebDavRules);

    public List<SystemFile> GetUserFolders(string login, bool onlyMappedDriveFolders) => _svc.GetUserFolders(login, onlyMappedDriveFolders);

    public bool HasAnyFolderAssigned(string login) => _svc.HasAnyFolderAssigned(login);

    public TalleRex.EnterpriseServer.Base.StorageSpaces.UserFoldersOutcome GetUserFoldersWithErrors(string login, bool onlyMappedDriveFolders, string[] mappedDrivesUrls, bool throwOnError) => _svc.GetUserFoldersWithErrors(login, onlyMappedDriveFolders, mappedDrivesUrls, throwOnError);

    public SystemFile RenameEnterpriseFolder(int itemId, string oldName, string newName) => _svc.RenameEnterpriseFolder(itemId, oldName, newName);

    public bool CheckUsersDomainExists(int itemId) => _svc.CheckUsersDomainExists(itemId);

    public string GetWebDavPortalUserSettingsByAccountId(int accountId) => _svc.GetWebDavPortalUserSettingsByAccountId(accountId);

    public void UpdateWebDavPortalUserSettings(int accountId, string settings) => _svc.UpdateWebDavPortalUserSettings(accountId, settings);

    public SystemFile[] SearchFiles(int itemId, string[] searchPaths, string searchText, string userPrincipalName, bool recursive) => _svc.SearchFiles(itemId, searchPaths, searchText, userPrincipalName, recursive);

    public SystemFile[] GetFolderChildItems(string login, string path) => _svc.GetFolderChildItems(login, path);

    public void SetEsFolderShareSettings(int itemId, string folderName, bool abeIsEnabled, bool edaIsEnabled) => _svc.SetEsFolderShareSettings(itemId, folderName, abeIsEnabled, edaIsEnabled);

    public TalleRex.EnterpriseServer.Base.ResourcesChart.CloudFoldersResourcesDataChart GetResourcesData(int itemId, string resourceCategory, string resourceGroup, bool isSystemLevelMode) => _svc.GetResourcesData(itemId, resourceCategory, resourceGroup, isSystemLevelMode);

    public TalleRex.Providers.Base.ResultObjects.ResultObject SetFolderAsPersonal(int itemId, int accountId, string sourceFolderName, string personalFolderName) => _svc.SetFolderAsPersonal(itemId, accountId, sourceFolderName, personalFolderName);

    public TalleRex.Providers.Base.ResultObjects.ResultObject CreatePersonalFolder(int itemId, int accountId, string folderName, int quota, QuotaType quotaType) => _svc.CreatePersonalFolder(itemId, accountId, folderName, quota, quotaType);

    public TalleRex.Providers.Base.ResultObjects.ResultObject DeletePersonalFolder(int itemId, int accountId, string folderName) => _svc.DeletePersonalFolder(itemId, accountId, folderName);

    public void DetachFolder(int folderId) => _svc.DetachFolder(folderId);

    public SystemFile GetPersonalFolder(int itemId, int accountId, bool loadUsage) => _svc.GetPersonalFolder(itemId, accountId, loadUsage);

    public FolderStats GetPersonalFolderStats(int itemId, int accountId) => _svc.GetPersonalFolderStats(itemId, accountId);

    public SystemFilesPaged GetPersonalFoldersPaged(int itemId, string filterValue, string sortColumn, int startRow, int maximumRows, bool loadUsage) => _svc.GetPersonalFoldersPaged(itemId, filterValue, sortColumn, startRow, maximumRows, loadUsage);

    public TalleRex.Providers.Base.ResultObjects.ResultObject ReassignPersonalFolderPermissions(int itemId, string driveLetter, SystemFile folder, int accountId, string newAccountId) => _svc.ReassignPersonalFolderPermissions(itemId, driveLetter, folder, accountId, newAccountId);

    public void MakeFolderShared(int folderId) => _svc.MakeFolderShared(folderId);

    public void SetEnterpriseFolderGeneralSettings(int itemId, SystemFile folder, bool directoyBrowsingEnabled, int quota, QuotaType quotaType, string driveLetter) => _svc.SetEnterpriseFolderGeneralSettings(itemId, folder, directoyBrowsingEnabled, quota, quotaType, driveLetter);

    public void SetEnterpriseFolderPermissionSettingsBackground(int itemId, string folderName, EsPermissionsWithHash folderPermissions) => _svc.SetEnterpriseFolderPermissionSettingsBackground(itemId, folderName, folderPermissions);

    public TalleRex.Providers.Base.ResultObjects.ResultObject SetEnterpriseFolderPermissionSettings(int itemId, string folderName, EsPermissionsWithHash folderPermissions) => _svc.SetEnterpriseFolderPermissionSettings(itemId, folderName, folderPermissions);

    public TalleRex.Providers.Base.HostedSolution.OrganizationUser[] GetFolderOwaAccounts(int itemId, SystemFile folder) => _svc.GetFolderOwaAccounts(itemId, folder);

    public void SetFolderOwaAccounts(int itemId, SystemFile folder, TalleRex.Providers.Base.HostedSolution.OrganizationUser[] users) => _svc.SetFolderOwaAccounts(itemId, folder, users);

    public List<string> GetUserEnterpriseFolderWithOwaEditPermission(int itemId, List<int> accountIds) => _svc.GetUserEnterpriseFolderWithOwaEditPermission(itemId, accountIds);

    public TalleRex.EnterpriseServer.Base.HostedSolution.OrganizationStatistics GetStatistics(int itemId) => _svc.GetStatistics(itemId);

    public TalleRex.EnterpriseServer.Base.HostedSolution.OrganizationStatistics GetStatisticsByOrganization(int itemId) => _svc.GetStatisticsByOrganization(itemId);

    public TalleRex.EnterpriseServer.Base.HostedSolution.OrganizationStatistics GetStatisticsByPackage(int packageId) => _svc.GetStatisticsByPackage(packageId);

    public TalleRex.Providers.Base.ResultObjects.ResultObject CreateMappedDrive(int itemId, string driveLetter, string labelAs, string folderName) => _svc.CreateMappedDrive(itemId, driveLetter, labelAs, folderName);

    public TalleRex.Providers.Base.ResultObjects.ResultObject DeleteMappedDrive(int itemId, string folderName) => _svc.DeleteMappedDrive(itemId, folderName);

    public MappedDrivesPaged GetDriveMapsPaged(int itemId, string filterValue, string sortColumn, int startRow, int maximumRows) => _svc.GetDriveMapsPaged(itemId, filterValue, sortColumn, startRow, maximumRows);

    public MappedDrivesPaged GetEnterpriseAbandonedDriveMapsPaged(int itemId, string filterValue, string sortColumn, int startRow, int maximumRows) => _svc.GetEnterpriseAbandonedDriveMapsPaged(itemId, filterValue, sortColumn, startRow, maximumRows);

    public TalleRex.Providers.Base.ResultObjects.ResultObject DeleteEnterpriseAbandonedDriveMaps(int itemId, string[] foldersPath) => _svc.DeleteEnterpriseAbandonedDriveMaps(itemId, foldersPath);

    public string[] GetUsedDriveLetters(int itemId) => _svc.GetUsedDriveLetters(itemId);

    public SystemFile[] GetNotMappedEnterpriseFolders(int itemId) => _svc.GetNotMappedEnterpriseFolders(itemId);

    public List<TalleRex.EnterpriseServer.Base.StorageSpaces.SpaceMigrationFolder> GetMigrationFolders(int orgId, int destinationCloudServiceId, int destinationSpaceId, string filter, string sort) => _svc.GetMigrationFolders(orgId, destinationCloudServiceId, destinationSpaceId, filter, sort);

    public List<TalleRex.EnterpriseServer.Base.StorageSpaces.SpaceMigrationWebsite> GetMigrationWebsites(int packageId, int destinationSpaceId, int destServiceId) => _svc.GetMigrationWebsites(packageId, destinationSpaceId, destServiceId);

    public List<TalleRex.EnterpriseServer.Base.Servers.PackageServiceInfo> GetWebServices() => _svc.GetWebServices();

    public void MigrationStep1FileStructure(int[] folderIds, int destinationCloudServiceId, int destinationSpaceId) => _svc.MigrationStep1FileStructure(folderIds, destinationCloudServiceId, destinationSpaceId);

    public void MigrationStep2ShareAndWebapp(int[] folderIds, int destinationCloudServiceId, int destinationSpaceId) => _svc.MigrationStep2ShareAndWebapp(folderIds, destinationCloudServiceId, destinationSpaceId);

    public void MigrateWebsites(int[] siteIds, int destinationSpaceId, int destinationPackageId, int destinationServiceId) => _svc.MigrateWebsites(siteIds, destinationSpaceId, destinationPackageId, destinationServiceId);

    public void MigrationWebSiteSwitchDNS(int[] siteIds) => _svc.MigrationWebSiteSwitchDNS(siteIds);

    public void SwitchRootWebDavFolderToSpace(int organizationId, int destinationSpaceId, int destinationServiceId) => _svc.SwitchRootWebDavFolderToSpace(organizationId, destinationSpaceId, destinationServiceId);

    public int GetEnterpriseFolderFilesCount(int itemId, string folderName) => _svc.GetEnterpriseFolderFilesCount(itemId, folderName);

    public bool IsPersonalFolderMissingInFileSystem(int accountId) => _svc.IsPersonalFolderMissingInFileSystem(accountId);

    public void UploadFile(string login, string path, byte[] bytes) => _svc.UploadFile(login, path, bytes);

    public byte[] GetFileBytes(string login, string path) => _svc.GetFileBytes(login, path);

    public bool FileExist(string login, string path) => _svc.FileExist(login, path);

    public SystemFile GetFile(string login, string path) => _svc.GetFile(login, path);

    public void DeleteItem(string login, string path) => _svc.DeleteItem(login, path);

    public void CreateSubFolder(string login, string path) => _svc.CreateSubFolder(login, path);

    public void RenameItem(string login, string path, string newName) => _svc.RenameItem(login, path, newName);
}
