/*
 * Exposes HTTP POST endpoints for the portal to list, create, edit, rename and delete enterprise
 * storage folders, and to manage their permissions, mapped drives and personal folders. It also
 * reads statistics and schedules report tasks. Most actions forward their arguments to a proxy on
 * the base class's Proxies, then map the reply through WebMapper into UI types. Failed result
 * objects become ApiException. The two report kinds share one pattern: a Create...Task helper
 * builds a ScheduleInfo with its parameters, Save... adds, updates or deletes it by ScheduleId,
 * Send... forces a one-time run, and Get...ScheduleTask reads it back through GetSchedule.
 */
using TalleRex.Base.Extensions;
using TalleRex.Core.WebPortal.Controllers.EnterpriseStorage;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.EnterpriseStorage;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Organizations.Organization;
using TalleRex.Core.WebPortal.Shared.Exceptions;
using Microsoft.AspNetCore.Mvc;
using System.Globalization;
using TalleRex.EnterpriseServer.Base.HostedSolution;
using TalleRex.EnterpriseServer.Base.Scheduling;
using System.Data;
using TalleRex.EnterpriseServer.Base.ResourcesChart;

namespace TalleRex.Core.WebPortal.Server.Controllers.EnterpriseStorage;

/// <summary>
/// The [controller] and [action] tokens make each URL
/// api/EnterpriseStorage/EnterpriseStorageFolders/ followed by the method name, so renaming a
/// method changes its route.
/// </summary>
[ApiController]
[Route("api/EnterpriseStorage/[controller]/[action]")]
public class EnterpriseStorageFoldersController : ControllerBaseExt, IEnterpriseStorageFoldersController
{
    /// <summary>
    /// Only GetEnterpriseCloudFoldersPaged uses this; every other action goes straight to a proxy.
    /// </summary>
    private readonly EnterpriseStorageFoldersService _enterpriseStorageFoldersService;

    public EnterpriseStorageFoldersController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser,
        EnterpriseStorageFoldersService enterpriseStorageFoldersService)
        : base(proxies, authorizedUser)
    {
        _enterpriseStorageFoldersService = enterpriseStorageFoldersService;
    }

    [HttpPost]
    public async Task<TablePagedDataUi<SharedFolderRow>> GetEnterpriseFolders(EnterpriseStorageFoldersFilter filter)
    {
        ArgumentNullException.ThrowIfNull(filter);
        // Renames the sort column the UI sends to the one the backend sorts on,
        // case-insensitively, so "frsmquotamb desc" becomes "FsrmQuotaSizeBytes desc". A null
        // OrderBy stays null.
        var orderBy = filter.OrderBy?.Replace("FRSMQuotaMb", "FsrmQuotaSizeBytes", StringComparison.InvariantCultureIgnoreCase);
        // The literal false, false, 0 and true arguments are the same on every request. Only the
        // organization, filter text, order, start row and page size come from the filter.
        var items = await Proxies.CynedexCloudFolders.GetEnterpriseFoldersPagedAsync(filter.OrgItemId, false, false, 0,
            filter.FilterValue, orderBy, TablePagedFilterHelper.StartRow(filter), filter.PageSize, true);
        return new TablePagedDataUi<SharedFolderRow>
        {
            Total = items.RecordsCount,
            Data = items.PageItems.ToArray(WebMapper.ToSharedFolderRow)
        };
    }

    [HttpPost]
    public async Task<TablePagedDataUi<ExchangeAccountRow>> SearchESAccounts(ExchangeAccountTablePagedFilter filter)
    {
        // This search is not paged. Total is the number of accounts returned, so the table shows
        // every match at once and filter.PageSize is ignored.
        var items = await Proxies.CynedexCloudFolders.SearchESAccountsAsync(filter.OrgItemId, filter.FilterColumn,
            filter.FilterValue, filter.OrderBy);
        return new TablePagedDataUi<ExchangeAccountRow>
        {
            Total = items.Length,
            Data = items.ToArray(WebMapper.ToExchangeAccountRow)
        };
    }

    [HttpPost]
    public async Task<PermissionWithHashUi> GetEnterpriseFolderPermissions(int itemId, string folderName)
    {
        // Maps the proxy's permission set into the same UI shape that
        // SetEnterpriseFolderPermissions accepts back.
        var permissions = await Proxies.CynedexCloudFolders.GetEnterpriseFolderPermissionsAsync(itemId, folderName);
        return WebMapper.ToPermissionWithHashUi(permissions);
    }

    [HttpPost]
    public async Task<PermissionWithHashUi> GetEnterpriseFolderPermissionsWithMembers(int itemId, string folderName)
    {
        // Differs from GetEnterpriseFolderPermissions only in the proxy call. Both results go
        // through the same mapper.
        var permissions = await Proxies.CynedexCloudFolders.GetEnterpriseFolderPermissionsWithMembersAsync(itemId, folderName);
        return WebMapper.ToPermissionWithHashUi(permissions);
    }

    [HttpPost]
    public async Task SetEnterpriseFolderPermissions(int itemId, string folderName, PermissionWithHashUi permissions)
    {
        var httpClient = Proxies.CynedexCloudFolders;
        // The UI permissions are mapped back into the proxy's permission type before being
        // written, which makes this the inverse of the two Get...Permissions actions.
        await httpClient.SetEnterpriseFolderPermissionSettingsAsync(
            itemId, folderName, WebMapper.ToEsPermissionsWithHash(permissions));
    }

    [HttpPost]
    public async Task<FolderExtraData> GetEnterpriseFolderExtraData(int itemId, string folderName)
    {
        // The true flag is passed unchanged on every call.
        var file = await Proxies.CynedexCloudFolders.GetEnterpriseFolderWithExtraDataAsync(itemId, folderName, true);
        return WebMapper.ToFolderExtraData(file);
    }

    [HttpPost]
    public async Task DeleteEnterpriseFolder(int itemId, string folderName)
    {
        var result = await Proxies.CynedexCloudFolders.DeleteEnterpriseFolderAsync(itemId, folderName);
        // The proxy reports failure in its result instead of throwing, so the result is turned
        // into an ApiException here for the client to see.
        if (!result.IsSuccess)
        {
            throw ApiExceptionHelper.CreateApiException(result);
        }
    }

    [HttpPost]
    public async Task CreateEnterpriseFolder(SharedFolderAdd model)
    {
        // The folder is created first, then permissions are added. If the second step throws, the
        // new folder is not removed.
        ArgumentNullException.ThrowIfNull(model, nameof(model));
        // FolderSize is given in gigabytes, converted by GbToMb and cast to int, which drops any
        // fractional megabytes. A Soft quota type maps to Soft, and every other value maps to
        // Hard.
        var result = await Proxies.CynedexCloudFolders.CreateEnterpriseFolderAsync(model.OrgItemId, model.Name, (int)model.FolderSize.GbToMb(),
            model.FsrmQuotaType == FolderQuotaType.Soft ? Providers.Base.OS.QuotaType.Soft : Providers.Base.OS.QuotaType.Hard, model.AddDefaultGroup, model.DriveLetter);
        if (!result.IsSuccess)
        {
            // Uses the first error code the proxy returned, or a fixed code when the list is empty
            // or its first entry is null.
            throw new ApiException(result.ErrorCodes.FirstOrDefault() ?? "ENTERPRISE_STORAGE_CREATE_CLOUD_FOLDER");
        }

        var permissionModel = model.Permissions;
        // Skipped when Permissions is null or empty, so a plain create makes only one proxy call.
        if (permissionModel?.Permissions is { Length: > 0 })
        {
            // Reads the permissions the new folder already has after creation, so that the
            // requested ones extend them rather than replace them.
            var esPermissions = await Proxies.CynedexCloudFolders.GetEnterpriseFolderPermissionsAsync(
                model.OrgItemId, model.Name);
            // Appends the requested permissions after the existing ones without removing
            // duplicates. An account already present ends up listed twice.
            esPermissions.Permissions = esPermissions.Permissions
                .Concat(model.Permissions.Permissions.ToArray(WebMapper.ToESPermission)).ToArray();
            await Proxies.CynedexCloudFolders.SetEnterpriseFolderPermissionSettingsAsync(
                model.OrgItemId, model.Name, esPermissions);
        }
    }

    [HttpPost]
    public async Task<ExchangeAccountRow[]> SearchESAccountsWithPermissions(ExchangeAccountTablePagedFilter filter)
    {
        // Returns a plain array with no total, unlike SearchESAccounts.
        var accounts = await Proxies.CynedexCloudFolders.SearchESAccountsWithPermissionsAsync(
            filter.OrgItemId, filter.FilterColumn, filter.FilterValue, filter.OrderBy);
        return accounts.ToArray(WebMapper.ToExchangeAccountRow);
    }

    [HttpPost]
    public async Task<bool> CheckUsersDomainExists(int itemId)
    {
        var result = await Proxies.CynedexCloudFolders.CheckUsersDomainExistsAsync(itemId);
        return result;
    }

    [HttpPost]
    public async Task RemoveSharedFoldersAccess(int itemId, string[] selectedFolders, string accountName)
    {
        // Removes the named account from every folder in selectedFolders with one proxy call.
        // Failure is reported the same way as in DeleteEnterpriseFolder.
        var result = await Proxies.CynedexCloudFolders.RemoveSharedFoldersAccessAsync(itemId, selectedFolders, accountName);
        if (!result.IsSuccess)
        {
            throw ApiExceptionHelper.CreateApiException(result);
        }
    }

    [HttpPost]
    public async Task<SharedFolderEdit> GetEnterpriseFolderV2(int itemId, string folderName, bool loadMappedDriveInfo,
        bool dUsages, bool loadRules)
    {
        // Builds the edit model from two sources. The folder comes from CynedexCloudFolders, and
        // the three ElraLia calls below need its Id, so this call must run first.
        var folder = WebMapper.ToSharedFolderEdit(await Proxies.CynedexCloudFolders.GetEnterpriseFolderV2Async(itemId,
               folderName, loadMappedDriveInfo, dUsages, loadRules));
        var storageSpaceFolderConfig = await Proxies.ElraLia.GetStorageSpaceFolderByIdAsync(folder.Id);
        // A folder with no stored limit shows 85 percent.
        folder.LimitPercent = storageSpaceFolderConfig.LimitPercent ?? 85;
        folder.AdministratorEmail = storageSpaceFolderConfig.AdministratorEmail;
        // The ABE status and the encrypt-data-access status come from two separate ElraLia calls,
        // each keyed by the same folder Id.
        folder.FolderAbeStatus = await Proxies.ElraLia.GetStorageSpaceFolderAbeStatusAsync(folder.Id);
        folder.FolderEncryptDataAccessStatus = await Proxies.ElraLia.GetStorageSpaceFolderEncryptDataAccessStatusAsync(folder.Id);
        return folder;
    }

    [HttpPost]
    public async Task<int> GetEnterpriseFolderFilesCount(int itemId, string folderName)
    {
        var result = await Proxies.CynedexCloudFolders.GetEnterpriseFolderFilesCountAsync(itemId, folderName);
        return result;
    }

    [HttpPost]
    public async Task<SharedFolderEdit> RenameEnterpriseFolder(int itemId, string folderName, string newFolderName)
    {
        // Returns the folder as it is after the rename, so the caller can refresh its state.
        var file = await Proxies.CynedexCloudFolders.RenameEnterpriseFolderAsync(itemId, folderName, newFolderName);
        return WebMapper.ToSharedFolderEdit(file);
    }

    [HttpPost]
    public async Task SetEnterpriseFolderGeneralSettings(int itemId, SharedFolderEdit folder, bool directoryBrowsingEnabled)
    {
        // The quota size, quota type and drive letter are sent twice: inside systemFile and again
        // as separate arguments read from it.
        var systemFile = WebMapper.ToSystemFile(folder);
        await Proxies.CynedexCloudFolders.SetEnterpriseFolderGeneralSettingsAsync(
            itemId, systemFile, directoryBrowsingEnabled, systemFile.FRSMQuotaMB,
            systemFile.FsrmQuotaType, systemFile.DriveLetter);
    }

    [HttpPost]
    public async Task SetEsFolderShareSettings(int itemId, SharedFolderEdit folder)
    {
        // Only the folder name and its two share flags are sent. Other edits in the model are
        // ignored here.
        await Proxies.CynedexCloudFolders.SetEsFolderShareSettingsAsync(itemId, folder.Name, folder.FolderAbeStatus, folder.FolderEncryptDataAccessStatus);
    }

    [HttpPost]
    public async Task<SharedFolderEdit> GetEnterpriseFolder(int itemId, string folderName)
    {
        var file = await Proxies.CynedexCloudFolders.GetEnterpriseFolderAsync(itemId, folderName);
        return WebMapper.ToSharedFolderEdit(file);
    }

    [HttpPost]
    public async Task<StorageSpaceFolderUi> GetStorageSpaceFolderById(int folderId)
    {
        // Keyed by the storage space folder id, not by organization item and folder name like the
        // CynedexCloudFolders calls.
        var result = await Proxies.ElraLia.GetStorageSpaceFolderByIdAsync(folderId);
        return WebMapper.ToStorageSpaceFolderUi(result);
    }

    [HttpPost]
    public async Task UpdateStorageSpaceNotifications(int storageSpaceFolderId, string administratorEmail,
        int? limitPercent, int storageSpaceId)
    {
        // A null limitPercent is passed through as is.
        var result = await Proxies.ElraLia.UpdateStorageSpaceNotificationsAsync(storageSpaceFolderId,
            administratorEmail, limitPercent, storageSpaceId);
        if (!result.IsSuccess)
        {
            throw ApiExceptionHelper.CreateApiException(result);
        }
    }

    [HttpPost]
    public async Task FixFolderPermissions(int itemId, string folderName)
    {
        // Works on a single folder. FixFoldersPermissions below takes only the organization item
        // and makes a single proxy call for it.
        await Proxies.CynedexCloudFolders.FixFolderPermissionsAsync(itemId, folderName);
    }

    [HttpPost]
    public async Task FixFoldersPermissions(int itemId)
    {
        await Proxies.CynedexCloudFolders.FixFoldersPermissionsAsync(itemId);
    }

    [HttpPost]
    public async Task SetPersonalFolderAsShared(int orgItemId, int accountId)
    {
        // If the account has no personal folder, the action does nothing and still returns
        // success.
        var personalFolder = await Proxies.CynedexCloudFolders.GetPersonalFolderAsync(orgItemId, accountId, true);
        if (personalFolder != null)
        {
            // Keeps the folder's current drive letter. The account id is passed twice, once as a
            // number and once as its default string form.
            await Proxies.CynedexCloudFolders.ReassignPersonalFolderPermissionsAsync(
                orgItemId, personalFolder.DriveLetter, personalFolder, personalFolder.AccountID, personalFolder.AccountID.ToString());
        }
    }

    [HttpPost]
    public async Task SetPersonalFolderDriveLetters(int orgItemId, int accountId, string driveLetter)
    {
        // Reads the folder so that its existing quota size and quota type are written back
        // unchanged. Only the drive letter takes the new value.
        var personalFolder = await Proxies.CynedexCloudFolders.GetPersonalFolderAsync(orgItemId, accountId, true);
        if (personalFolder != null)
        {
            // Passes false in the position that SetEnterpriseFolderGeneralSettings fills from its
            // directoryBrowsingEnabled argument.
            await Proxies.CynedexCloudFolders.SetEnterpriseFolderGeneralSettingsAsync(
                orgItemId, personalFolder, false, personalFolder.FRSMQuotaMB,
                personalFolder.FsrmQuotaType, driveLetter);
        }
    }

    [HttpPost]
    public async Task<SystemFileUi[]> GetEnterpriseSharedFoldersFast(int orgItemId)
    {
        var folders = await Proxies.CynedexCloudFolders.GetEnterpriseSharedFoldersFastAsync(orgItemId, false);
        // A null reply becomes an empty array, so the client always gets an array.
        return folders?.ToArray(WebMapper.ToSystemFileUi) ?? Array.Empty<SystemFileUi>();
    }

    [HttpPost]
    public async Task SaveScheduleCloudFolderFileCheckReport(int orgItemId, int packageId, CloudFolderFileCheckReportModel model)
    {
        // With the schedule switched off, the existing schedule is deleted by the id the client
        // sends.
        if (model.EnableSchedule)
        {
            var task = CreateCloudFolderFileCheckReportTask(orgItemId, packageId, model);
            // A ScheduleId of 0 marks a schedule not yet stored, so it is added. Any other id
            // updates the stored one through a ScheduleService built for this call.
            if (task.ScheduleId == 0)
            {
                await Proxies.Scheduler.AddScheduleWithNoRestrictionsAsync(task);
            }
            else
            {
                await new ScheduleService(Proxies).UpdateScheduleWithNoRestrictions(task);
            }
        }
        else
        {
            await Proxies.Scheduler.DeleteScheduleWithNoRestrictionsAsync(model.ScheduleId);
        }
    }

    [HttpPost]
    public async Task SendCloudFolderFileCheckReport(int orgItemId, int packageId, CloudFolderFileCheckReportModel model)
    {
        // Overwrites the caller's schedule fields so the task runs once with a start time already
        // in the past. model.ScheduleId is not reset and reaches the add call as given.
        model.ScheduleType = ScheduleTypeUi.OneTime;
        model.StartTime = DateTime.Now.AddMinutes(-1);
        model.WeekDay = ScheduleWeekDaysUi.Sunday;
        model.MonthDay = 1;
        var task = CreateCloudFolderFileCheckReportTask(orgItemId, packageId, model);
       await Proxies.Scheduler.AddScheduleWithNoRestrictionsAsync(task);
    }

    /// <summary>
    /// The task id and parameter ids written here must match the literals
    /// GetCloudFolderFileCheckReportScheduleTask searches for, or a saved schedule is not found
    /// again.
    /// </summary>
    private static ScheduleInfo CreateCloudFolderFileCheckReportTask(int orgItemId, int packageId, CloudFolderFileCheckReportModel model)
    {
        // A null ScheduleType defaults to Daily and a null WeekDay defaults to Monday. The UI week
        // day is cast by its number, so both enums must share values. Interval is 86400 seconds
        // (24 hours). NextRun is set a minute before now on every add and update. The fixed
        // ScheduleName is used even for recurring schedules.
        var task = new ScheduleInfo
        {
            ScheduleId = model.ScheduleId,
            PackageId = packageId,
            TaskId = "SCHEDULE_TASK_CLOUD_FILES_CHECKUP_REPORT",
            ScheduleName = "Once Cloud Files Checkup Report",
            ScheduleTypeId = model.ScheduleType.HasValue
                    ? model.ScheduleType.Value.ToString()
                    : ScheduleType.Daily.ToString(),
            FromTime = new DateTime(2000, 01, 01, 0, 0, 0),
            ToTime = new DateTime(2000, 01, 01, 23, 59, 59),
            Interval = 3600 * 24,
            StartTime = model.StartTime,
            NextRun = DateTime.Now.AddMinutes(-1),
            MaxExecutionTime = 3600,
            Priority = SchedulePriority.AboveNormal,
            Enabled = true,
            MonthDay = model.MonthDay,
            WeekDays = model.WeekDay.HasValue
                 ? (ScheduleWeekDays)model.WeekDay.Value
                 : ScheduleWeekDays.Monday,
            HistoriesNumber = 0,
            NotificationGroupIds = model.NotificationGroupIds,
            Parameters =
            [
               new()
               {
                // Every parameter repeats the task id. The booleans are stored as "True" or
                // "False" and the organization id as invariant digits, which is the exact text
                // GetSchedule compares against.
                TaskId = "SCHEDULE_TASK_CLOUD_FILES_CHECKUP_REPORT",
                DataType = ScheduleTaskParameterType.String,
                ParameterId = "EMAIL",
                ParameterValue = model.Email
                },
                new()
                {
                TaskId = "SCHEDULE_TASK_CLOUD_FILES_CHECKUP_REPORT",
                DataType = ScheduleTaskParameterType.String,
                ParameterId = "ORGANIZATION_ITEM_ID",
                ParameterValue = orgItemId.ToString(CultureInfo.InvariantCulture)
                },
                new()
                {
                TaskId = "SCHEDULE_TASK_CLOUD_FILES_CHECKUP_REPORT",
                DataType = ScheduleTaskParameterType.Bool,
                ParameterId = "SEND_GLOBAL_REPORT",
                ParameterValue = model.SendGlobalReport.ToString(CultureInfo.InvariantCulture)
                },
                new()
                {
                TaskId = "SCHEDULE_TASK_CLOUD_FILES_CHECKUP_REPORT",
                DataType = ScheduleTaskParameterType.Bool,
                ParameterId = "FORCE_SEND_EMPTY_REPORT",
                ParameterValue = model.ForceSendEmptyReport.ToString(CultureInfo.InvariantCulture)
                }
            ]
        };
        return task;
    }
    [HttpPost]
    public async Task<TablePagedDataUi<MappedDriveRow>> GetEnterpriseDriveMapsPaged(DriveMapsTablePagedFilter filter)
    {
        // Strips '%' from both ends of the filter text, so "%docs%" is sent as "docs". A null
        // filter becomes an empty string.
        var items = await Proxies.CynedexCloudFolders.GetDriveMapsPagedAsync(
            filter.OrgItemId, filter.FilterValue?.Trim('%') ?? string.Empty, filter.OrderBy,
            TablePagedFilterHelper.StartRow(filter), filter.PageSize);
        return new TablePagedDataUi<MappedDriveRow>
        {
            Total = items.RecordsCount,
            Data = items.PageItems.ToArray(WebMapper.ToMappedDriveRow)
        };
    }

    [HttpPost]
    public async Task DeleteMappedDrive(int orgItemId, string folderName)
    {
        // Removes the mapping for the named folder. A failed result is raised as an ApiException.
        var result =  await Proxies.CynedexCloudFolders.DeleteMappedDriveAsync(orgItemId, folderName);
        if (!result.IsSuccess)
        {
            throw ApiExceptionHelper.CreateApiException(result);
        }
    }
    
    [HttpPost]
    public async Task<TablePagedDataUi<MappedDriveRow>> GetEnterpriseAbandonedDriveMapsPaged(EnterpriseStorageFoldersFilter filter)
    {
        // Unlike GetEnterpriseDriveMapsPaged, the filter text is not trimmed of '%'. Only null is
        // replaced with an empty string.
        var items = await Proxies.CynedexCloudFolders.GetEnterpriseAbandonedDriveMapsPagedAsync(
            filter.OrgItemId, filter.FilterValue ?? string.Empty, filter.OrderBy, TablePagedFilterHelper.StartRow(filter), filter.PageSize);
        return new TablePagedDataUi<MappedDriveRow>
        {
            Total = items.RecordsCount,
            Data = items.PageItems.ToArray(WebMapper.ToMappedDriveRow)
        };
    }

    [HttpPost]
    public async Task DeleteEnterpriseAbandonedDriveMaps(int orgItemId, string[] selectedPaths)
    {
        // Deletes every path in selectedPaths with one proxy call.
        var result = await Proxies.CynedexCloudFolders.DeleteEnterpriseAbandonedDriveMapsAsync(orgItemId, selectedPaths);
        if (!result.IsSuccess)
        {
            throw ApiExceptionHelper.CreateApiException(result);
        }
    }
    
    [HttpPost]
    public async Task<SystemFileUi[]> GetNotMappedEnterpriseFolders(int orgItemId)
    {
        var folders = await Proxies.CynedexCloudFolders.GetNotMappedEnterpriseFoldersAsync(orgItemId);
        return folders.ToArray(WebMapper.ToSystemFileUi);
    }
    
    [HttpPost]
    public async Task CreateMappedDrive(int orgItemId, MappedDriveUi model)
    {
        // Only the drive letter, label and folder name are taken from the model.
        var result = await Proxies.CynedexCloudFolders.CreateMappedDriveAsync(
            orgItemId, model.DriveLetter, model.LabelAs, model.FolderName);
        if (!result.IsSuccess)
        {
            throw ApiExceptionHelper.CreateApiException(result);
        }
    }

    [HttpPost]
    public async Task<TablePagedDataUi<SharedFolderRow>> GetEnterpriseCloudFoldersPaged(EnterpriseStorageFoldersFilter filter)
    {
        // The service returns rows that are already mapped, so Total and Data are copied as they
        // are.
        var items = await _enterpriseStorageFoldersService.GetEnterpriseCloudFoldersPaged(filter.OrgItemId, filter.FilterValue, filter.PageSize,
            TablePagedFilterHelper.StartRow(filter), filter.OrderBy);
        var result = new TablePagedDataUi<SharedFolderRow>
        {
            Total = items.Total,
            Data = items.Data
        };
        return result;
    }

    [HttpPost]
    public async Task<OrganizationStatisticsUi> GetStatisticsByOrganization(int orgItemId)
    {
        var result = await Proxies.CynedexCloudFolders.GetStatisticsByOrganizationAsync(orgItemId);
        return WebMapper.ToOrganizationStatisticsUi(result);
    }

    [HttpPost]
    public async Task<OrganizationStatisticsUi> GetStatisticsByPackage(int packageId)
    {
        // A packageId of zero or less means "use the signed-in user's first package". For example,
        // packages [12, 30] give 12.
        if (packageId <= 0)
        {
            var user = await AuthorizedUser.GetUser();
            var packages = await Proxies.Packages.GetMyPackagesAsync(user.Id);
            packageId = packages.Select(x=>x.PackageId).FirstOrDefault();
            // The user has no package, or the first one has id 0. Empty statistics are returned
            // and the statistics proxy is not called.
            if (packageId == 0)
            {
                return new OrganizationStatisticsUi();
            }
        }
        var result = await Proxies.CynedexCloudFolders.GetStatisticsByPackageAsync(packageId);
        return WebMapper.ToOrganizationStatisticsUi(result);
    }

    [HttpPost]
    public async Task<CloudFoldersResourcesDataChartUi> GetResourcesData(int orgItemId)
    {
        // Passes two empty strings and false unchanged on every call. Only the organization
        // varies.
        var result = await Proxies.CynedexCloudFolders.GetResourcesDataAsync(orgItemId, string.Empty, string.Empty, false);
        return WebMapper.ToCloudFoldersResourcesDataChartUi(result);
    }

    [HttpPost]
    public async Task<CloudFolderFileCheckReportModel> GetCloudFolderFileCheckReportScheduleTask(int orgItemId, int packageId)
    {
        // These literals must match the ones written by CreateCloudFolderFileCheckReportTask.
        var scheduleInfo = await GetSchedule(orgItemId, packageId, "SCHEDULE_TASK_CLOUD_FILES_CHECKUP_REPORT", "ORGANIZATION_ITEM_ID");
        // When no schedule matches, GetReportSchedule supplies defaults and EnableSchedule is
        // false.
        var model = WebMapper.ToCloudFolderFileCheckReportModel(GetReportSchedule(scheduleInfo));
        model.Email = scheduleInfo?.Parameters?.FirstOrDefault(p => p.ParameterId == "EMAIL")?.ParameterValue ?? string.Empty;
        // A missing parameter reads as "False". Convert.ToBoolean accepts "True" or "False" in any
        // case and throws FormatException on any other text.
        model.ForceSendEmptyReport = Convert.ToBoolean(scheduleInfo?.Parameters?.FirstOrDefault(p => p.ParameterId == "FORCE_SEND_EMPTY_REPORT")?.ParameterValue ?? bool.FalseString, CultureInfo.InvariantCulture);
        model.SendGlobalReport = Convert.ToBoolean(scheduleInfo?.Parameters?.FirstOrDefault(p => p.ParameterId == "SEND_GLOBAL_REPORT")?.ParameterValue ?? bool.FalseString, CultureInfo.InvariantCulture);
        if (scheduleInfo != null)
        {
            // Notification groups are not in the data set GetSchedule reads, so they are fetched
            // separately, and only when a schedule exists.
            model.NotificationGroupIds = await Proxies.Scheduler.GetScheduleNotificationGroupsAsync(scheduleInfo.ScheduleId);
        }
        return model;
    }

    [HttpPost]
    public async Task<CloudFolderReportModel> GetCloudFolderReportScheduleTask(int orgItemId, int packageId)
    {
        // Uses the ScheduleTaskParamters constants, which CreateCloudFolderReportTask also writes,
        // so save and load stay in step.
        var scheduleInfo = await GetSchedule(orgItemId, packageId, ScheduleTaskParamters.CloudReportTask.ScheduleTaskId, ScheduleTaskParamters.CloudReportTask.OrganizationIdParameter);
        var model = WebMapper.ToCloudFolderReportModel(GetReportSchedule(scheduleInfo));
        model.Email = scheduleInfo?.Parameters?.FirstOrDefault(p => p.ParameterId == ScheduleTaskParamters.CloudReportTask.EmailParameter)?.ParameterValue ?? string.Empty;
        model.IncludeSharedFolders = Convert.ToBoolean(scheduleInfo?.Parameters?.FirstOrDefault(p => p.ParameterId == ScheduleTaskParamters.CloudReportTask.IncludeSharedFolders)?.ParameterValue ?? bool.FalseString, CultureInfo.InvariantCulture);
        model.IncludePersonalFolders = Convert.ToBoolean(scheduleInfo?.Parameters?.FirstOrDefault(p => p.ParameterId == ScheduleTaskParamters.CloudReportTask.IncludePersonalFolders)?.ParameterValue ?? bool.FalseString, CultureInfo.InvariantCulture);
        if (scheduleInfo != null)
        {
            model.NotificationGroupIds = await Proxies.Scheduler.GetScheduleNotificationGroupsAsync(scheduleInfo.ScheduleId);
        }
        return model;
    }

    [HttpPost]
    public async Task SaveScheduleCloudFolderReport(int orgItemId, int packageId, CloudFolderReportModel model)
    {
        // Both actions for this report check the model for null. The file-check report actions do
        // not.
        ArgumentNullException.ThrowIfNull(model);
        if (model.EnableSchedule)
        {
            var task = CreateCloudFolderReportTask(orgItemId, packageId, model);
            if (task.ScheduleId == 0)
            {
                await Proxies.Scheduler.AddScheduleWithNoRestrictionsAsync(task);
            }
            else
            {
                // A nonzero ScheduleId is treated as an existing schedule, the same rule as in
                // SaveScheduleCloudFolderFileCheckReport.
                await new ScheduleService(Proxies).UpdateScheduleWithNoRestrictions(task);
            }
        }
        else
        {
            await Proxies.Scheduler.DeleteScheduleWithNoRestrictionsAsync(model.ScheduleId);
        }
    }

    [HttpPost]
    public async Task SendCloudFolderReport(int orgItemId, int packageId, CloudFolderReportModel model)
    {
        ArgumentNullException.ThrowIfNull(model);
        // Same forced one-time settings as SendCloudFolderFileCheckReport. Because ScheduleType is
        // OneTime, the task's remove-after-execution parameter becomes True.
        model.ScheduleType = ScheduleTypeUi.OneTime;
        model.StartTime = DateTime.Now.AddMinutes(-1);
        model.WeekDay = ScheduleWeekDaysUi.Sunday;
        model.MonthDay = 1;
        var task = CreateCloudFolderReportTask(orgItemId, packageId, model);
        await Proxies.Scheduler.AddScheduleWithNoRestrictionsAsync(task);
    }

    /// <summary>
    /// With a null schedule the result has ScheduleId 0, EnableSchedule false, StartTime now,
    /// MonthDay 0, Daily and Sunday. Enum.Parse is case-sensitive, so ScheduleTypeId must equal a
    /// ScheduleTypeUi member name exactly, and Daily must exist there for the default. WeekDays is
    /// converted by its number.
    /// </summary>
    private static ReportScheduleModel GetReportSchedule(ScheduleInfo? scheduleInfo)
    {
        return new ReportScheduleModel
        {
            ScheduleId = scheduleInfo?.ScheduleId ?? 0,
            EnableSchedule = scheduleInfo != null,
            StartTime = scheduleInfo?.StartTime ?? DateTimeOffset.Now,
            MonthDay = scheduleInfo?.MonthDay ?? 0,
            ScheduleType = Enum.Parse<ScheduleTypeUi>(scheduleInfo?.ScheduleTypeId ?? ScheduleType.Daily.ToString()),
            WeekDay = (ScheduleWeekDaysUi?)scheduleInfo?.WeekDays ?? ScheduleWeekDaysUi.Sunday
        };
    }

    /// <summary>
    /// Returns the first recurring schedule of the given task in the package whose organization
    /// parameter equals orgItemId, or null when none matches.
    /// </summary>
    private async Task<ScheduleInfo?> GetSchedule(
        int orgItemId, int packageId, string scheduleTaskIdParameter, string organizationIdParameter)
    {
        // Table 0 of the data set holds schedule rows and table 1 holds their parameter rows. Both
        // are joined here by ScheduleID.
        var dataSet = await Proxies.Scheduler.GetSchedulesAsync(packageId);

        // Only the columns listed are copied. Field<int> throws if any of these integer columns
        // holds DBNull.
        var schedules = dataSet.Tables[0].AsEnumerable().Select(r =>
                new ScheduleInfo()
                {
                    ScheduleId = r.Field<int>("ScheduleID"),
                    TaskId = r.Field<string>("TaskID"),
                    ScheduleTypeId = r.Field<string>("ScheduleTypeID"),

                    FromTime = r.Field<DateTimeOffset>("FromTime"),
                    ToTime = r.Field<DateTimeOffset>("ToTime"),
                    StartTime = r.Field<DateTimeOffset>("StartTime"),
                    MonthDay = r.Field<int>("MonthDay"),
                    WeekDays = (ScheduleWeekDays)r.Field<int>("WeekDays"),
                    Interval = r.Field<int>("Interval"),
                    MaxExecutionTime = r.Field<int>("MaxExecutionTime")
                })
            .Where(s => s.TaskId == scheduleTaskIdParameter)
            .Where(s => s.ScheduleTypeId.ToLower() != "onetime")
            .ToList();

        // This query is deferred and runs again for each schedule in the loop below. Materializing
        // schedules with ToList above keeps its Any check over a fixed list.
        var taskParams = dataSet.Tables[1].AsEnumerable().Select(r =>
                new
                {
                    ScheduleId = r.Field<int>("ScheduleID"),
                    ParameterId = r.Field<string>("ParameterId"),
                    ParameterValue = r.Field<string>("ParameterValue")
                })
            .Where(p => schedules.Any(sc => sc.ScheduleId == p.ScheduleId));

        // add parameters to the tasks
        foreach (var schedule in schedules)
        {

            // Only ParameterId and ParameterValue are copied. The parameter's task id and data
            // type are left unset.
            schedule.Parameters = taskParams
                .Where(p => p.ScheduleId == schedule.ScheduleId)
                .Select(p => new ScheduleTaskParameterInfo
                {
                    ParameterId = p.ParameterId,
                    ParameterValue = p.ParameterValue
                })
                .ToArray();
        }

        // The organization id is formatted with the invariant culture to match the text the
        // Create...Task helpers store. For example, orgItemId 42 matches "42". If several
        // schedules match, the first in table order wins.
        var task = schedules
            .Where(s => s.Parameters.Any(p => p.ParameterId == organizationIdParameter && p.ParameterValue == orgItemId.ToString(CultureInfo.InvariantCulture)))
            .FirstOrDefault();
        return task;
    }

    /// <summary>
    /// A null ScheduleType defaults to Once here, not Daily as in the file-check task. The name
    /// embeds the organization, for example "Send CloudFoldersOverageReportTask: 42".
    /// MaxExecutionTime is 8 hours (28800 seconds).
    /// </summary>
    private static ScheduleInfo CreateCloudFolderReportTask(int orgItemId, int packageId, CloudFolderReportModel model)
    {
        var task = new ScheduleInfo
        {
            ScheduleId = model.ScheduleId,
            PackageId = packageId,
            TaskId = ScheduleTaskParamters.CloudReportTask.ScheduleTaskId,
            ScheduleName = $"Send CloudFoldersOverageReportTask: {orgItemId}",
            ScheduleTypeId = model.ScheduleType.HasValue
                    ? model.ScheduleType.Value.ToString()
                    : ScheduleType.Once.ToString(),
            FromTime = new DateTime(2000, 01, 01, 0, 0, 0),
            ToTime = new DateTime(2000, 01, 01, 23, 59, 59),
            Interval = 3600 * 1, // 1 hour
            StartTime = model.StartTime,
            NextRun = DateTime.Now.AddMinutes(-1),
            MaxExecutionTime = 3600 * 8,
            Priority = SchedulePriority.AboveNormal,
            Enabled = true,
            MonthDay = model.MonthDay,
            WeekDays = model.WeekDay.HasValue
                 ? (ScheduleWeekDays)model.WeekDay.Value
                 : ScheduleWeekDays.Monday,
            NotificationGroupIds = model.NotificationGroupIds,
            HistoriesNumber = 0,
            Parameters =
            [
                new()
                {
                    // Remove-after-execution is False only for a set, non-OneTime schedule type. A
                    // null type or OneTime gives True.
                    TaskId = ScheduleTaskParamters.CloudReportTask.ScheduleTaskId,
                    DataType = ScheduleTaskParameterType.String,
                    ParameterId = ScheduleTaskParamters.CloudReportTask.EmailParameter,
                    ParameterValue = model.Email
                },
                new()
                {
                    TaskId = ScheduleTaskParamters.CloudReportTask.ScheduleTaskId,
                    DataType = ScheduleTaskParameterType.String,
                    ParameterId = ScheduleTaskParamters.CloudReportTask.OrganizationIdParameter,
                    ParameterValue = orgItemId.ToString(CultureInfo.InvariantCulture)
                },
                new()
                {
                    TaskId = ScheduleTaskParamters.CloudReportTask.ScheduleTaskId,
                    DataType = ScheduleTaskParameterType.Bool,
                    ParameterId = ScheduleTaskParamters.CloudReportTask.RemoveScheduleAfterExecutionParameter,
                    ParameterValue = model.ScheduleType is not null and not ScheduleTypeUi.OneTime
                        ? bool.FalseString
                        : bool.TrueString
                },
                new()
                {
                    TaskId = ScheduleTaskParamters.CloudReportTask.ScheduleTaskId,
                    DataType = ScheduleTaskParameterType.Bool,
                    ParameterId = ScheduleTaskParamters.CloudReportTask.IncludeSharedFolders,
                    ParameterValue = model.IncludeSharedFolders.ToString(CultureInfo.InvariantCulture)
                },
                new()
                {
                    TaskId = ScheduleTaskParamters.CloudReportTask.ScheduleTaskId,
                    DataType = ScheduleTaskParameterType.Bool,
                    ParameterId = ScheduleTaskParamters.CloudReportTask.IncludePersonalFolders,
                    ParameterValue = model.IncludePersonalFolders.ToString(CultureInfo.InvariantCulture)
                }
            ]
        };
        return task;
    }
}
