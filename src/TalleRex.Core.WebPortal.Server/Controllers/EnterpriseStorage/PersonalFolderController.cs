/*
 * Serves HTTP POST endpoints that manage an account's personal folder in enterprise storage and
 * the account's access to shared folders. Each action reads or changes data through remote proxies
 * (CynedexCloudFolders, ElraLia, Organizations) reached via the base class's Proxies property.
 * Package quotas come from the injected PackageContextService cache and are checked before a
 * folder is created, resized or made shared. The UI works in gigabytes as decimals while the
 * folder calls take megabytes, and OneGb converts between them. Failed result objects and rejected
 * quota checks surface as ApiException with a localized message key.
 */
using Microsoft.AspNetCore.Mvc;
using TalleRex.Core.WebPortal.Controllers.EnterpriseStorage;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.EnterpriseStorage;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Shared.Exceptions;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Server.Controllers.EnterpriseStorage;

[ApiController]
[Route("api/EnterpriseStorage/[controller]/[action]")]
public class PersonalFolderController : ControllerBaseExt, IPersonalFolderController
{
    private readonly PackageContextService _packageContext;
    /// <summary>
    /// Megabytes per gigabyte, not bytes: 5120 MB / 1024 = 5 GB, and 2.5 GB * 1024 = 2560 MB.
    /// </summary>
    private const int OneGb = 1024;

    public PersonalFolderController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser,
        PackageContextService packageContext) : base(proxies, authorizedUser)
    {
        _packageContext = packageContext;
    }

    [HttpPost]
    public async Task<PersonalFolderUi?> GetPersonalFolder(int orgItemId, int accountId)
    {
        // An unknown folder yields null rather than an exception.
        var folder = await Proxies.CynedexCloudFolders.GetPersonalFolderAsync(orgItemId, accountId, true);
        if (folder == null)
        {
            return null;
        }

        // Live disk usage - may throw if folder does not exist on disk
        TalleRex.Providers.Base.HostedSolution.ElraLia.FolderStats? stats = null;
        string? folderStatisticsError = null;
        // A statistics failure is kept as text so the settings still return; UsedSpaceMb and
        // FilesCount then stay null and the UI gets the error in FolderStatisticsError.
        try
        {
            stats = await Proxies.CynedexCloudFolders.GetPersonalFolderStatsAsync(orgItemId, accountId);
        }
        catch (Exception ex)
        {
            folderStatisticsError = ex.ToString();
        }

        // Get folder from storage space for notification settings
        var spaceFolder = await Proxies.ElraLia.GetStorageSpaceFolderByIdAsync(folder.Id);

        // Worked values: FRSMQuotaMB 5120 gives LimitSize 5.00; SizeInBytes 3145728 / 1048576
        // gives UsedSpaceMb 3. Any quota type other than Soft maps to Hard. LimitPercent falls
        // back to 85 when no storage-space folder is found.
        return new PersonalFolderUi
        {
            FolderUrl = folder.Url,
            FolderName = folder.Name,
            DriveLetter = folder.DriveLetter,
            LimitSize = decimal.Round((decimal)folder.FRSMQuotaMB / OneGb, 2),
            QuotaType = folder.FsrmQuotaType == TalleRex.Providers.Base.OS.QuotaType.Soft
                ? Dto.Organizations.Organization.FolderQuotaType.Soft
                : Dto.Organizations.Organization.FolderQuotaType.Hard,
            UncPath = folder.UncPath,
            PhysicaPath = folder.FullName,
            UsedSpaceMb = stats != null ? stats.SizeInBytes / 1048576m : null,
            FilesCount = stats?.FilesCount,
            IsAbeEnabled = await Proxies.ElraLia.GetStorageSpaceFolderAbeStatusAsync(folder.Id),
            IsEdaEnabled = await Proxies.ElraLia.GetStorageSpaceFolderEncryptDataAccessStatusAsync(folder.Id),
            AdministratorEmail = spaceFolder?.AdministratorEmail,
            LimitPercent = spaceFolder?.LimitPercent ?? 85,
            FolderStatisticsError = folderStatisticsError,
        };
    }

    [HttpPost]
    public async Task<string[]> GetExistingFolders(int orgItemId)
    {
        // Start row 0 with page size int.MaxValue loads every enterprise folder in one page; the
        // personal folders are loaded the same way.
        var folders = (await Proxies.CynedexCloudFolders.GetEnterpriseFoldersPagedAsync(orgItemId, false, false, 0,
            "", "", 0, int.MaxValue, false)).PageItems.ToList();
        var personalFolders =
            (await Proxies.CynedexCloudFolders.GetPersonalFoldersPagedAsync(orgItemId, "", "", 0, int.MaxValue,
                false)).PageItems;

        // Keeps only enterprise folders whose FullName matches no personal folder, using
        // case-sensitive string comparison, so the result lists folders that could still be bound
        // to an account.
        var result = folders.Where(folder => personalFolders.All(personalFolder =>
            personalFolder.FullName != folder.FullName));

        return result.Select(o => o.Name).ToArray();
    }

    [HttpPost]
    public async Task SetFolderAsPersonal(int orgItemId, int accountId,
        PersonalFolderBindExistingModel model)
    {
        // The chosen folder is looked up by the name sent from the UI, and the binding call labels
        // it with the user's DisplayName.
        var selectedFolder =
            await Proxies.CynedexCloudFolders.GetEnterpriseFolderWithExtraDataAsync(orgItemId, model.Folder, true);

        var user = await Proxies.Organizations.GetAccountByIdAsync(accountId);
        var resultObject = await Proxies.CynedexCloudFolders.SetFolderAsPersonalAsync(orgItemId, accountId,
            selectedFolder.Name, user.DisplayName);
        if (!resultObject.IsSuccess)
        {
            throw ApiExceptionHelper.CreateException(resultObject);
        }
    }

    [HttpPost]
    public async Task AddPersonalFolder(int orgItemId, int packageId, int accountId,
        PersonalFolderCreationModel model)
    {
        // The context may be null, and every quota read below tolerates that through
        // null-conditional access.
        var cntx = await _packageContext.GetCachedPackageContext(packageId);
        var personalFolders =
            (await Proxies.CynedexCloudFolders.GetPersonalFoldersPagedAsync(orgItemId, string.Empty,
                    string.Empty, 0, int.MaxValue, false))
            .PageItems;

        // An allocated value of -1 means unlimited. With 10 allowed and 10 existing, 10 + 1 > 10
        // rejects the request. With a null quota the lifted comparison is false, so the check
        // passes.
        var personalFolderNumberQuota = cntx?.Quotas["EnterpriseStorage.PersonalFolders"];
        if (personalFolderNumberQuota?.QuotaAllocatedValue != -1 &&
            personalFolders.Length + 1 > personalFolderNumberQuota?.QuotaAllocatedValue)
        {
            throw new ApiException(LocalizationHelper.Localize<PersonalFolderController>(this,
                "ENTERPRISE_STORAGE_CANNOT_CREATE_NEW_PERSONAL_FOLDER"));
        }

        // The requested LimitSize is compared directly with the allocated value; -1 or a missing
        // quota skips the check.
        var foldersdiskStorageSpaceNumberQuota = cntx?.Quotas["EnterpriseStorage.PersonalFoldersDiskStorageSpace"];
        if (foldersdiskStorageSpaceNumberQuota?.QuotaAllocatedValue != -1 &&
            model.LimitSize > foldersdiskStorageSpaceNumberQuota?.QuotaAllocatedValue)
        {
            throw new ApiException(LocalizationHelper.Localize<PersonalFolderController>(this,
                "ENTERPRISE_STORAGE_PERSONAL_FOLDER_SIZE_MORE_AVAILABLE_QUOTA_SIZE"));
        }

        // The cast truncates: 1.5 GB becomes 1536 MB, and 0.0005 GB (0.512 MB) becomes 0.
        var folderSize = (int)(model.LimitSize * OneGb);
        var quotaType = model.QuotaType == Dto.Organizations.Organization.FolderQuotaType.Soft
            ? TalleRex.Providers.Base.OS.QuotaType.Soft
            : TalleRex.Providers.Base.OS.QuotaType.Hard;
        var user = await Proxies.Organizations.GetAccountByIdAsync(accountId);
        // The new folder is named after the user's DisplayName, and that name is reused for the
        // drive mapping below.
        var folderName = user.DisplayName;
        var resultObject =
            await Proxies.CynedexCloudFolders.CreatePersonalFolderAsync(orgItemId, accountId, folderName,
                folderSize, quotaType);
        // AdditionalInfo carries the new folder's UNC path, which the drive mapping needs.
        string folderUncPath = resultObject.AdditionalInfo;
        if (!resultObject.IsSuccess)
        {
            throw new ApiException(LocalizationHelper.Localize<PersonalFolderController>(this,
                "PERSONAL_FOLDER_CREATING_ERROR"));
        }

        // A drive is mapped only when a letter was supplied. If mapping fails, the folder created
        // above stays in place and the request reports DRIVE_MAPPING_ERROR.
        if (!string.IsNullOrEmpty(model.DriveLetter))
        {
            resultObject =
                await Proxies.CynedexCloudFolders.CreateMappedDriveAsync(orgItemId, model.DriveLetter, folderName,
                    folderUncPath);

            if (!resultObject.IsSuccess)
            {
                throw new ApiException(LocalizationHelper.Localize<PersonalFolderController>(this,
                    "DRIVE_MAPPING_ERROR"));
            }
        }
    }

    [HttpPost]
    public async Task UpdatePersonalFolder(int orgItemId, int packageId, PersonalFolderUi model)
    {
        // Every exception here, including the quota ApiException thrown inside, is rethrown as
        // PERSONAL_FOLDER_UPDATING_ERROR with the original kept as the inner exception.
        try
        {
            var loggerUser = await AuthorizedUser.GetUser();
            // The same -1 and null-quota rules as in AddPersonalFolder apply to the new LimitSize.
            var foldersdiskStorageSpaceNumberQuota =
                (await _packageContext.GetCachedPackageContext(packageId))?.Quotas["EnterpriseStorage.PersonalFoldersDiskStorageSpace"];
            if (foldersdiskStorageSpaceNumberQuota?.QuotaAllocatedValue != -1 &&
                model.LimitSize > foldersdiskStorageSpaceNumberQuota?.QuotaAllocatedValue)
            {
                throw new ApiException(LocalizationHelper.Localize<PersonalFolderController>(this,
                    "ENTERPRISE_STORAGE_PERSONAL_FOLDER_SIZE_MORE_AVAILABLE_QUOTA_SIZE"));
            }

            // Only the name and URL from the UI identify the folder. The size goes in megabytes
            // via the same truncating cast.
            var folder = new TalleRex.Providers.Base.OS.SystemFile { Name = model.FolderName, Url = model.FolderUrl };
            await Proxies.CynedexCloudFolders.SetEnterpriseFolderGeneralSettingsAsync(orgItemId, folder, false,
                (int)(model.LimitSize * OneGb),
                model.QuotaType == Dto.Organizations.Organization.FolderQuotaType.Soft
                    ? TalleRex.Providers.Base.OS.QuotaType.Soft
                    : TalleRex.Providers.Base.OS.QuotaType.Hard,
                model.DriveLetter);

            // ABE and encrypted-data-access settings change only for Administrator users; values
            // sent by other roles are not applied.
            if (loggerUser.Role == TalleRex.EnterpriseServer.Base.Users.UserRole.Administrator)
            {
                await Proxies.CynedexCloudFolders.SetEsFolderShareSettingsAsync(orgItemId, model.FolderName,
                    model.IsAbeEnabled, model.IsEdaEnabled);
            }

            // Notification settings are written last, after quota and share settings have
            // succeeded.
            await UpdateQuotaNotifications(orgItemId, model);
        }
        catch (Exception e)
        {
            throw new ApiException(
                LocalizationHelper.Localize<PersonalFolderController>(this, "PERSONAL_FOLDER_UPDATING_ERROR"), e);
        }
    }

    /// <summary>
    /// Resolves the folder's Id by name, then loads its storage-space record. It writes only when
    /// the email or limit percent differs, and does nothing when no storage-space record exists.
    /// </summary>
    private async Task UpdateQuotaNotifications(int orgItemId, PersonalFolderUi model)
    {
        var odsFolder = await Proxies.CynedexCloudFolders.GetEnterpriseFolderAsync(orgItemId, model.FolderName);
        var folder = await Proxies.ElraLia.GetStorageSpaceFolderByIdAsync(odsFolder.Id);
        if (folder != null && (folder.AdministratorEmail != model.AdministratorEmail ||
                               folder.LimitPercent != model.LimitPercent))
        {
            await Proxies.ElraLia.UpdateStorageSpaceNotificationsAsync(folder.Id,
                model.AdministratorEmail, model.LimitPercent, folder.StorageSpaceId);
        }
    }

    [HttpPost]
    public async Task MakeShared(int orgItemId, int packageId, int accountId)
    {
        var folder = await Proxies.CynedexCloudFolders.GetPersonalFolderAsync(orgItemId, accountId, false);
        // When the quota is missing, allocatedValue becomes 0, so the free-space check still runs,
        // using quota id 0.
        var spaceQuota = (await _packageContext.GetCachedPackageContext(packageId))?.Quotas["EnterpriseStorage.DiskStorageSpace"];
        var allocatedValue = spaceQuota?.QuotaAllocatedValue ?? 0;

        if (allocatedValue != -1)
        {
            var usedSpace = await _packageContext.GetCachedPackageQuotaUsage(packageId, spaceQuota?.QuotaId ?? 0);
            // Example: allocated 10240 and used 8192 give freeSpace 2.00; a folder quota of 3072
            // MB rounds to 3.00; 2.00 - 3.00 = -1.00 < 0 rejects the request, and -1.00 is
            // formatted into the message.
            var freeSpace = (decimal)(allocatedValue - usedSpace) / OneGb;
            if (decimal.Round((decimal)(freeSpace - decimal.Round(((decimal)folder.FRSMQuotaMB / OneGb), 2)), 2) < 0)
            {
                throw new ApiException(string.Format(
                    LocalizationHelper.Localize<PersonalFolderController>(this,
                        "ENTERPRISE_STORAGE_SHARED_FOLDER_SIZE_MORE_AVAILABLE_QUOTA_SIZE"),
                    decimal.Round(((decimal)(freeSpace - decimal.Round(((decimal)folder.FRSMQuotaMB / OneGb), 2))),
                        2)));
            }
        }

        // Runs only when the quota is unlimited or the folder's quota fits the package's free
        // space.
        await Proxies.CynedexCloudFolders.MakeFolderSharedAsync(folder.Id);
    }

    [HttpPost]
    public async Task FixFolderPermissions(int orgItemId, int accountId)
    {
        var folder = await Proxies.CynedexCloudFolders.GetPersonalFolderAsync(orgItemId, accountId, false);
        // The permission repair runs in the background and is addressed by folder name, not Id.
        await Proxies.CynedexCloudFolders.FixFolderPermissionsBackgroundAsync(orgItemId, folder.Name);
    }

    [HttpPost]
    public async Task DeleteFolder(int orgItemId, int accountId, bool delete)
    {
        // When the account has no personal folder, the call does nothing and reports no error.
        var folder = await Proxies.CynedexCloudFolders.GetPersonalFolderAsync(orgItemId, accountId, false);
        if (folder != null)
        {
            // With delete set, the folder itself is removed. Otherwise only its mapped drive is
            // removed and the folder is detached from the account.
            if (delete)
            {
                var resultObject =
                    await Proxies.CynedexCloudFolders.DeletePersonalFolderAsync(orgItemId, accountId, folder.Name);
                if (!resultObject.IsSuccess)
                {
                    throw new ApiException(LocalizationHelper.Localize<PersonalFolderController>(this,
                        "PERSONAL_FOLDER_DELETING_ERROR"));
                }
            }
            else
            {
                var resultObject =
                    await Proxies.CynedexCloudFolders.DeleteMappedDriveAsync(orgItemId, folder.Name);
                if (!resultObject.IsSuccess)
                {
                    throw new ApiException(LocalizationHelper.Localize<PersonalFolderController>(this,
                        "PERSONAL_FOLDER_DELETING_ERROR"));
                }
                // Detaching happens only after the drive was removed successfully, because a
                // failed removal throws first.
                await Proxies.CynedexCloudFolders.DetachFolderAsync(folder.Id);
            }
        }
    }

    [HttpPost]
    public async Task<UserSharedFolders> GetSharedFolders(int orgItemId, int accountId)
    {
        // Each shared folder is sorted into one of two outputs: without access, or with access
        // plus a write flag.
        var sharedFolders = await Proxies.CynedexCloudFolders.GetEnterpriseSharedFoldersFastAsync(orgItemId, true);
        var user = await Proxies.Organizations.GetAccountByIdAsync(accountId);
        var userGroups =
            await Proxies.Organizations.GetSecurityGroupsByMemberFastAsync(orgItemId, accountId);
        var foldersWithoutAccess = new List<string>();
        var foldersWithAccess = new Dictionary<string, bool>();

        foreach (var sharedFolder in sharedFolders)
        {
            // A folder with no rules counts as without access.
            if (sharedFolder.Rules == null || sharedFolder.Rules.Length == 0)
            {
                foldersWithoutAccess.Add(sharedFolder.Name);
                continue;
            }

            // Takes the first rule that names the user's AccountName or one of the user's security
            // groups, ignoring case. For example, user "jdoe" matches a rule listing "JDOE", and a
            // member of "Sales" matches a rule with role "sales".
            var rule = Array.Find(sharedFolder.Rules,
                rule => rule.Users.Select(x => x.ToUpperInvariant())
                            .Contains(user.AccountName.ToUpperInvariant()) ||
                        rule.Roles.Select(x => x.ToUpperInvariant())
                            .Intersect(userGroups.Select(x => x.AccountName.ToUpperInvariant())).Any());

            if (rule == null)
            {
                foldersWithoutAccess.Add(sharedFolder.Name);
                continue;
            }

            // The matched rule's Write flag decides read-write versus read-only. Dictionary.Add
            // throws if two shared folders share a name.
            foldersWithAccess.Add(sharedFolder.Name, rule.Write);
        }

        return new UserSharedFolders
        {
            FoldersWithoutAccess = foldersWithoutAccess.ToArray(),
            FoldersWithAccess = foldersWithAccess
        };
    }

    [HttpPost]
    public async Task RemoveSharedFolderAccess(int orgItemId, int accountId, string folderName)
    {
        var user = await Proxies.Organizations.GetAccountByIdAsync(accountId);
        // Access is removed by the account's AccountName for this single folder only.
        await Proxies.CynedexCloudFolders.RemoveSharedFoldersAccessAsync(orgItemId, new[] { folderName },
            user.AccountName);
    }

    [HttpPost]
    public async Task AddSharedFolderAccess(int orgItemId, int accountId, string folderName, bool allowWrite)
    {
        var user = await Proxies.Organizations.GetAccountByIdAsync(accountId);
        var permissions = await Proxies.CynedexCloudFolders.GetEnterpriseFolderPermissionsAsync(orgItemId, folderName);
        // The new entry is appended to the folder's current permission list, and the whole list is
        // written back. Access is the text "Read-Write" or "Read-Only".
        permissions.Permissions = permissions.Permissions.Append(new TalleRex.EnterpriseServer.Base.HostedSolution.ESPermission
        {
            Account = user.AccountName, Access = allowWrite ? "Read-Write" : "Read-Only",
            UserAccointId = accountId, UserPrincipalName = user.UserPrincipalName
        }).ToArray();
        await Proxies.CynedexCloudFolders.SetEnterpriseFolderPermissionSettingsAsync(orgItemId, folderName, permissions);
    }

    [HttpPost]
    public async Task<TablePagedDataUi<PersonalFolderRow>> GetPersonalFolders(
        EnterpriseStorageFoldersFilter filter)
    {
        // A null filter is rejected before any proxy call.
        ArgumentNullException.ThrowIfNull(filter, nameof(filter));
        
        // Maps the UI sort column FRSMQuotaMb, in any case, to the backend column
        // FsrmQuotaSizeBytes; a null OrderBy stays null.
        var orderBy = filter.OrderBy?.Replace("FRSMQuotaMb", "FsrmQuotaSizeBytes", StringComparison.InvariantCultureIgnoreCase);
        var foldersPage = await Proxies.CynedexCloudFolders.GetPersonalFoldersPagedAsync(filter.OrgItemId, filter.FilterValue ?? string.Empty, orderBy,
            TablePagedFilterHelper.StartRow(filter), filter.PageSize, false);
        // Total is the full record count for paging, while Data holds only this page's rows,
        // converted by WebMapper.ToPersonalFolderRow.
        var result = new TablePagedDataUi<PersonalFolderRow>
        {
            Total = foldersPage.RecordsCount,
            Data = foldersPage.PageItems.ToArray(WebMapper.ToPersonalFolderRow),
        };

        return result;
    }

    [HttpPost]
    public async Task<bool> IsPersonalFolderMissingInFileSystem(int accountId)
    {
        // The lookup is by account id alone, with no organization id.
        var result = await Proxies.CynedexCloudFolders.IsPersonalFolderMissingInFileSystemAsync(accountId);
        return result;
    }
}
