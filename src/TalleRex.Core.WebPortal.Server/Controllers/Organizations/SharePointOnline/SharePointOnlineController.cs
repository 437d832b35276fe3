/*
 * Exposes SharePoint Online management for one organization as authorized POST endpoints, covering
 * site collections and their quotas, owner and language lists, list-level user permissions,
 * OneDrive shortcuts, disk-space statistics and the scheduled permissions report. Almost every
 * action forwards its arguments to Proxies.SharePointOnline, Proxies.Organizations or
 * Proxies.Scheduler and maps the returned objects into UI DTOs through WebMapper or small inline
 * projections. Failed result objects become an ApiException through CreateApiException, and
 * validation failures throw a localized ApiException. The only state the controller holds is the
 * injected PackageContextService, which supplies cached organization statistics. The permissions
 * report actions share CreatePermissionsReportTask: Save and Send build a ScheduleInfo with it,
 * and Get reads the stored schedule back through ScheduleService.
 */
using TalleRex.Core.WebPortal.Controllers.Organizations.SharePointOnline;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.EnterpriseStorage;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.CreateUser;
using TalleRex.Core.WebPortal.Dto.Organizations.SharePointOnline;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Shared.Exceptions;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.EnterpriseServer.Base.Common;
using TalleRex.EnterpriseServer.Base.HostedSolution;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;
using TalleRex.Providers.Base.MicrosoftOnlineServices.SharePointOnline;
using TalleRex.Providers.Base.ResultObjects;
using TalleRex.Providers.Base.SharePointOnlineServices;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Server.Controllers.Organizations.SharePointOnline;

/// <summary>
/// Each public method becomes a POST action routed by its own name under this path, and every
/// action needs an authenticated caller.
/// </summary>
[Authorize]
[ApiController]
[Route("api/Organizations/SharePointOnline/[controller]/[action]")]
public class SharePointOnlineController : ControllerBaseExt, ISharePointOnlineController
{
    /// <summary>
    /// Read only by GetSiteCollectionQuotaValue, which takes site-collection counts from its cached
    /// organization statistics.
    /// </summary>
    private readonly PackageContextService _packageContext;

    public SharePointOnlineController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser,
        PackageContextService packageContext)
        : base(proxies, authorizedUser)
    {
        _packageContext = packageContext;
    }

    [HttpPost]
    public async Task<SharePointOnlineSiteUi[]> GetSiteCollections(int orgItemId, int packageId)
    {
        // A fresh DataQueryOptions sets no filter column, so the page holds whatever the service
        // returns for the package and organization with default options.
        var sp = await Proxies.SharePointOnline.GetSharePointOnlineSiteCollectionsPagedAsync(packageId, orgItemId,
            new DataQueryOptions());
        var pagedResult = sp;
        var sitecol = pagedResult.SiteCollections.ToArray(WebMapper.ToSharePointOnlineSiteUi);
        return sitecol;
    }

    [HttpPost]
    public async Task<SharePointOnlineSiteUi[]> GetAllSiteCollections(int orgItemId)
    {
        // Passes false as the second argument, while GetReservedDiskStorageSpace passes true to
        // the same call.
        var sp = await Proxies.SharePointOnline.GetAllSharePointOnlineSiteCollectionsAsync(orgItemId, false);
        var sitecol = sp.ToArray(WebMapper.ToSharePointOnlineSiteUi);
        return sitecol;
    }

    [HttpPost]
    public async Task<string> GetSiteOwnerTitle(int itemId, Uri siteUrl)
    {
        var siteOwnerName = await Proxies.SharePointOnline.GetSiteOwnerTitleAsync(itemId, siteUrl);
        return siteOwnerName;
    }

    [HttpPost]
    public async Task DeleteSiteCollection(int orgItemId, SharePointOnlineSiteUi item)
    {
        // The removal returns a result object instead of throwing, so its error state is checked
        // here and turned into an ApiException.
        var url = await Proxies.SharePointOnline.RemoveSharePointOnlineSiteCollectionAsync(orgItemId, item.ToSharePointOnlineSiteCollection());
        var result = url;
        if (result.IsError())
        {
            throw result.CreateApiException();
        }
    }

    [HttpPost]
    public async Task CreateSiteCollection(int orgItemId, SharePointOnlineSiteUi item)
    {
        var pagedResult = await Proxies.SharePointOnline.GetSharePointOnlineSiteCollectionsPagedAsync(item.PackageId, orgItemId, new DataQueryOptions
        {
            FilterColumn = "ItemName",
            FilterValue = $"%{string.Join("", item.Name?.Split("/sites/").Skip(1) ?? Array.Empty<string>())}%"
        });
        // The filter only narrows the candidates, so each returned site URL is compared
        // case-insensitively with the full requested name, and an exact match rejects the request
        // as DomainInUse.
        foreach (var sc in pagedResult.SiteCollections)
        {
            var uri = new Uri(sc.Url);
            if (sc.Url.EqualsIgnoreCase(item.Name))
            {
                throw new ApiException(LocalizationHelper.Localize(this, "DomainInUse"));
            }
        }
        // A warning level above the maximum is rejected only when the maximum is positive; with
        // max 100 and warning 150 the call fails, but with max 0 the same warning passes.
        if (item.WarningStorage > item.MaxSiteStorage && item.MaxSiteStorage > 0)
        {
            throw new ApiException(LocalizationHelper.Localize(this, "QuotasWarningsEmail"));
        }
        // Owner name, email and login all take the login value, and the requested Name is stored
        // as the site URL, so callers must send the complete URL in Name.
        item.OwnerName = item.OwnerEmail = item.OwnerLogin;
        item.Url = item.Name;

        var result = await Proxies.SharePointOnline.AddSharePointOnlineSiteCollectionAsync(orgItemId, item.ToSharePointOnlineSiteCollection());
        if (result.IsError())
        {
            throw result.CreateApiException();
        }
    }

    [HttpPost]
    public async Task UpdateQuotas(int orgItemId, int id, int maxStorage,
        int warningStorage)
    {
        // Applies the same rule as CreateSiteCollection: a positive maxStorage must not be lower
        // than warningStorage, and a zero or negative maximum skips the check.
        if (warningStorage > maxStorage && maxStorage > 0)
        {
            throw new ApiException(LocalizationHelper.Localize(this, "QuotasWarningsEmail"));
        }

        await Proxies.SharePointOnline.UpdateQuotasAsync(orgItemId, id, maxStorage, warningStorage);
    }

    [HttpPost]
    public async Task<SharePointOnlineSiteUi> GetSiteCollection(int orgItemId, int id)
    {
        var site = await Proxies.SharePointOnline.GetSharePointOnlineSiteCollectionAsync(orgItemId, id);
        return site.ToSharePointOnlineSiteUi();
    }

    [HttpPost]
    public async Task<QuotaValueInfoUi> GetSiteCollectionQuotaValue(int orgItemId)
    {
        var q = await _packageContext.GetCachedOrgStatistics(orgItemId);
        // Only the used count comes from the cached statistics; the allocated value and quota type
        // id are fixed constants.
        return new QuotaValueInfoUi
        {
            QuotaUsedValue = q.CreatedSharePointOnlineSiteCollectionsCurrentOrganization,
            QuotaAllocatedValue = -1,
            QuotaTypeId = 2
        };
    }


    [HttpPost]
    public async Task<IntKeyValueUi[]> GetSupportedLanguages(int orgItemId)
    {
        var langs = await Proxies.SharePointOnline.GetSharePointOnlineSupportedLanguagesAsync(orgItemId);
        // Each language id is passed to new CultureInfo(int) as a culture identifier, which throws
        // CultureNotFoundException for an id the runtime does not know and fails the whole
        // request.
        return langs.Select(x => new IntKeyValueUi
        {
            Key = x,
            Value = new CultureInfo(x).EnglishName
        }).ToArray();
    }

    [HttpPost]
    public async Task<DropDownItem[]> GetOwnersDataSource(int orgItemId)
    {
        var owners = await Proxies.SharePointOnline.GetCompanyAdministratorsAsync(orgItemId);
        // The login name is the submitted value and the display name is the visible text, matching
        // the OwnerLogin that CreateSiteCollection copies into the owner fields.
        return owners.Select(x => new DropDownItem
        {
            Value = x.LoginName,
            Text = x.DisplayName
        }).ToArray();
    }

    /// <summary>
    /// Supplies the storage already used by the organization's sites for GetDefaultCollection; a
    /// failed disk-space query counts as 0, so the available amount is then left undiminished.
    /// </summary>
    private async Task<double> GetReservedDiskStorageSpace(int orgItemId)
    {
        var organizationSites = await Proxies.SharePointOnline.GetAllSharePointOnlineSiteCollectionsAsync(orgItemId, true);
        var spaceUsageResult = await Proxies.SharePointOnline.GetSharePointOnlineSitesDiskSpaceAsync(orgItemId);
        if (!spaceUsageResult.IsSuccess)
        {
            return 0;
        }

        // Adds up DiskSpace over every returned site; an empty result sums to 0.
        var diskUsage = spaceUsageResult.Value.Sum(d => d.DiskSpace);

        return diskUsage;
    }

    [HttpPost]
    public async Task<SharePointOnlineSiteUi> GetDefaultCollection(int packageId, int orgItemId)
    {
        var setting = await Proxies.Organizations.GetOrganizationO365SettingsAsync(orgItemId);
        var sharepointOnlineUrlTemplate = "https://{0}.sharepoint.com";
        var onmicrosoftDomain = ".onmicrosoft.com";
        var customerDomain = setting.Username.Split('@').Last().Replace(onmicrosoftDomain, "");
        var availableUsage = await Proxies.SharePointOnline.GetAvailableUsageAsync(orgItemId);

        // A value of -1 skips the adjustment; otherwise used space is subtracted and the result
        // never goes below zero, so 1000 available with 300 used leaves 700, while 1200 used
        // leaves 0.
        if (availableUsage != -1)
        {
            var reservedDiskStorageSpace = await GetReservedDiskStorageSpace(orgItemId);
            if (reservedDiskStorageSpace > availableUsage)
            {
                availableUsage = 0;
            }
            else
            {
                availableUsage -= reservedDiskStorageSpace;
            }
        }

        // Convert.ToInt32 rounds the remaining amount to the nearest whole number and throws
        // OverflowException if it exceeds the int range.
        return new SharePointOnlineSiteUi
        {
            Name = $"{string.Format(sharepointOnlineUrlTemplate, customerDomain)}/sites/",
            OrganizationId = orgItemId,
            PackageId = packageId,
            OwnerLogin = setting.Username,
            WarningStorage = Convert.ToInt32(availableUsage)
        };
    }

    [HttpPost]
    public async Task<SharePointOnlineSiteConent[]> GetSiteContexts(int orgItemId, string url)
    {
        var siteList = await Proxies.SharePointOnline.GetSiteContextsAsync(orgItemId, url);
        return siteList.ToArray(WebMapper.ToSharePointOnlineSiteConent);
    }

    [HttpPost]
    public async Task<LibraryUserPermissionUi[]> GetListUserPermissionsById(int orgItemId, string siteUrl, Guid id)
    {
        var userPermission = await Proxies.SharePointOnline.GetListUserPermissionsRecursiveAsync(orgItemId, siteUrl, id);
        return userPermission.ToArray(WebMapper.ToLibraryUserPermissionUi);
    }
    [HttpPost]
    public async Task<LibraryUserPermissionUi[]> GetGroupMembersWithOverrides(int orgItemId, string siteUrl, Guid listId, string groupDisplayName, RoleDefinitionUi[] permissionLevels)
    {
        // Each UI permission level is converted to a RoleDefinition before the call; a null
        // permissionLevels array throws here.
        var permissions = permissionLevels.Select(x => x.ToRoleDefinition()).ToList();
        var userPermission = await Proxies.SharePointOnline.GetGroupMembersWithOverridesAsync(orgItemId, siteUrl, listId, groupDisplayName, permissions?.ToArray());

        return userPermission.ToArray(WebMapper.ToLibraryUserPermissionUi);
    }

    [HttpPost]
    public async Task<string> GetSiteListName(int orgItemid, string siteUrl, Guid id)
    {
        var listName = await Proxies.SharePointOnline.GetSiteListNameAsync(orgItemid, siteUrl, id);
        return listName;
    }

    [HttpPost]
    public async Task<KeyValueUi[]> GetUsersForPermissions(int orgItemId)
    {
        var exchAccs = await Proxies.SharePointOnline.GetO365AccountsForPermissionsAsync(orgItemId);
        // Security groups and distribution lists are keyed by a claim-style string built from
        // their AzureObjectId and get a suffix marking them as groups; every other account type is
        // keyed by its user principal name.
        var items = exchAccs.Select(a =>
        {
            KeyValueUi item;
            switch (a.AccountType)
            {
                case ExchangeAccountType.SecurityGroup:
                {
                    item = new KeyValueUi
                    {
                        Key = $"c:0t.c|tenant|{a.AzureObjectId}",
                        Value = $"{a.DisplayName} (group)"
                    };

                    break;
                }
                case ExchangeAccountType.DistributionList:
                {
                    item = new KeyValueUi
                    {
                        Key = $"c:0o.c|federateddirectoryclaimprovider|{a.AzureObjectId}",
                        Value = $"{a.DisplayName} (Microsoft 365 group)"
                    };
                }
                    break;
                default:
                {
                    item = new KeyValueUi
                    {
                        Key = a.UserPrincipalName,
                        Value = a.DisplayName
                    };

                    break;
                }
            }

            return item;
        });

        return items.ToArray();
    }

    [HttpPost]
    public async Task<RoleDefinitionUi[]> GetUserSelectablePermissions(int orgItemId, string upn, string url,
        Guid listId)
    {
        var userPermissions = await Proxies.SharePointOnline.GetListOneUserPermissionsAsync(orgItemId, upn, url, listId);
        // Offers every RoleDefinition value except FullControl that the user does not already hold
        // on the list; a user holding only Read gets all values except FullControl and Read.
        var permissions = Enum.GetValues(typeof(RoleDefinition)).Cast<RoleDefinition>().Where(x => x != RoleDefinition.FullControl)
            .Where(r => userPermissions.PermissionLevels.All(up => up != r)).ToList();

        return permissions.Select(x => x.ToRoleDefinitionUi()).ToArray();
    }

    [HttpPost]
    public async Task AddUserPermmissions(int orgItemId, string upn, string url, Guid listId, RoleDefinitionUi[] permissions)
    {
        // Each level is applied by a separate awaited call in array order; an empty array makes no
        // calls.
        foreach (var permission in permissions)
        {
            await Proxies.SharePointOnline.AddListUserPermissionLevelAsync(orgItemId, url, upn, listId, permission.ToRoleDefinition());
        }
    }

    [HttpPost]
    public async Task RemoveUserPermmissions(int orgItemId, string upn, string url, Guid listId, RoleDefinitionUi[] permissions)
    {
        foreach (var permission in permissions)
        {
            // Mirrors AddUserPermmissions, one removal call per level in array order.
            await Proxies.SharePointOnline.RemoveListUserPermissionLevelAsync(orgItemId, url, upn, listId, permission.ToRoleDefinition());
        }
    }

    [HttpPost]
    public async Task<KeyValueUi[]> GetSharePointOnlineSitesDiskSpace(int orgItemId)
    {
        var diskSpace = await Proxies.SharePointOnline.GetSharePointOnlineSitesDiskSpaceAsync(orgItemId);
        // The "F" format uses the current culture and two decimal places, so the decimal separator
        // depends on the server's culture.
        var items = diskSpace.Value.Select(x => new KeyValueUi
        {
            Key = x.Url,
            Value = x.DiskSpace.ToString("F")
        });

        return items.ToArray();
    }

    [HttpPost]
    public async Task<SharePointOnlineStats> GetSharePointOnlineStats(int orgItemId)
    {
        var result = await Proxies.SharePointOnline.GetSharePointOnlineSitesDiskSpaceAsync(orgItemId);
        if (!result.IsSuccess)
        {
            // A failure is reported by parsing the first error code as an integer, so an empty
            // code list or a non-numeric code throws instead of producing an ApiException.
            throw int.Parse(result.ErrorCodes.First()).CreateApiException();
        }

        var stats = new SharePointOnlineStats
        {
            TotalAvailable = 0, TotalItems = 0, TotalSize = 0
        };

        // The tenant quota is fetched before the empty check, so TotalAvailable is filled even
        // when no sites are counted.
        stats.TotalAvailable = (decimal)(await Proxies.SharePointOnline.GetTenantStorageQuotaAsync(orgItemId));

        // A result holding a single entry with an empty URL is treated as having no sites, leaving
        // TotalItems and TotalSize at 0.
        if (result.Value != null && result.Value.Length == 1 && string.IsNullOrEmpty(result.Value[0].Url))
        {
            return stats;
        }

        if (result.Value != null)
        {
            // TotalItems is the number of returned entries and TotalSize the sum of their
            // DiskSpace, both converted to decimal.
            stats.TotalItems = result.Value.Length;
            var totalSize = result.Value.Sum(d => d.DiskSpace);
            stats.TotalSize = (decimal)totalSize;
        }

        return stats;
    }

    [HttpPost]
    public async Task<string> GetOneDriveShortcutName(int orgItemId, string siteUrl, Guid listId)
    {
        var result = await Proxies.SharePointOnline.GetOneDriveShortcutNameAsync(orgItemId, siteUrl, listId);
        // A null name from the service is returned as an empty string.
        return result ?? string.Empty;
    }

    [HttpPost]
    public async Task SetOneDriveShortcut(int orgItemId, string siteUrl, Guid listId, string listName, string name)
    {
        await Proxies.SharePointOnline.SetOneDriveShortcutAsync(orgItemId, siteUrl, listId, listName, name);
    }

    [HttpPost]
    public async Task SetOneDriveShoutcutsOverride(int orgItemId, string siteUrl, Guid listId, string listName, string parentShourtcutName, string[] userPrincipalNames, bool overriden, string shourtcutName)
    {
        await Proxies.SharePointOnline.SetOneDriveShoutcutsOverrideAsync(orgItemId, siteUrl, listId, listName, parentShourtcutName, userPrincipalNames, overriden, shourtcutName);
    }

    [HttpPost]
    public async Task<SharepointOnlineOneDriveShortcutUi[]> GetOneDriveShortcuts(int orgItemId)
    {
        var result = await Proxies.SharePointOnline.GetOneDriveShoutcutsAsync(orgItemId);
        return result.ToArray(WebMapper.ToSharepointOnlineOneDriveShortcutUi);
    }

    [HttpPost]
    public async Task<SiteListOfSiteUi[]> GetAllDocumentsLibraries(int orgItemId)
    {
        var items = await Proxies.SharePointOnline.GetAllDocumentsLibrariesAsync(orgItemId);

        return items.ToArray(WebMapper.ToSiteListOfSiteUi);
    }

    [HttpPost]
    public async Task<SiteListOfSiteUi[]> GetSiteDocumentsLibraries(int orgItemId, string siteUrl, string siteTitle)
    {
        var items = await Proxies.SharePointOnline.GetSiteDocumentsLibrariesAsync(orgItemId, siteUrl, siteTitle);

        return items.ToArray(WebMapper.ToSiteListOfSiteUi);
    }

    /// <summary>
    /// Builds the schedule shared by SavePermissionsReportSchedule and SendPermissionsReport. The
    /// window runs over a whole day on a fixed date, with a one-hour interval, an eight-hour
    /// maximum run time and a NextRun one minute in the past. A null ScheduleType becomes Daily,
    /// and a null WeekDay becomes Monday through a numeric enum cast, which relies on the two
    /// weekday enums sharing values.
    /// </summary>
    private static ScheduleInfo CreatePermissionsReportTask(int orgItemId, int packageId, ReportScheduleModel model)
    {
        var schedule = new ScheduleInfo
        {
            ScheduleId = model.ScheduleId,
            PackageId = packageId,
            TaskId = ScheduleTaskParamters.SharePointOnlinePermReportTask.ScheduleTaskId,
            ScheduleName = $"Send SharePointOnlinePermReportTask: {orgItemId}",
            ScheduleTypeId = (model.ScheduleType?.ToString() ?? ScheduleType.Daily.ToString()),
            FromTime = new DateTime(2000, 1, 1, 00, 00, 00),
            ToTime = new DateTime(2000, 1, 1, 23, 59, 59),
            Interval = 3600,
            StartTime = model.StartTime,
            NextRun = DateTime.Now.AddMinutes(-1),
            MaxExecutionTime = 28800,
            Priority = SchedulePriority.Normal,
            Enabled = true,
            MonthDay = model.MonthDay,
            WeekDays = (ScheduleWeekDays)(model.WeekDay ?? ScheduleWeekDaysUi.Monday),
            HistoriesNumber = 0,
            NotificationGroupIds = model.NotificationGroupIds,
            Parameters = new[]
            {
                new ScheduleTaskParameterInfo
                {
                    // Three parameters are attached: the report email, the organization id written
                    // in invariant culture, and a remove-after-execution flag that is True when
                    // ScheduleType is null or Once.
                    TaskId = ScheduleTaskParamters.SharePointOnlinePermReportTask.ScheduleTaskId,
                    DataType = ScheduleTaskParameterType.String,
                    ParameterId = ScheduleTaskParamters.SharePointOnlinePermReportTask.EmailParameter,
                    ParameterValue = model.Email
                }, new ScheduleTaskParameterInfo
                {
                    TaskId = ScheduleTaskParamters.SharePointOnlinePermReportTask.ScheduleTaskId,
                    DataType = ScheduleTaskParameterType.String,
                    ParameterId = ScheduleTaskParamters.SharePointOnlinePermReportTask.OrganizationIdParameter,
                    ParameterValue = orgItemId.ToString(CultureInfo.InvariantCulture)
                }, new ScheduleTaskParameterInfo
                {
                    TaskId = ScheduleTaskParamters.SharePointOnlinePermReportTask.ScheduleTaskId,
                    DataType = ScheduleTaskParameterType.Boolean,
                    ParameterId = ScheduleTaskParamters.SharePointOnlinePermReportTask.RemoveScheduleAfterExecutionParameter,
                    ParameterValue = (!model.ScheduleType.HasValue || model.ScheduleType == ScheduleTypeUi.Once)
                        .ToString(CultureInfo.InvariantCulture)
                }
            }
        };

        return schedule;
    }

    [HttpPost]
    public async Task<ReportScheduleModel> GetPermissionsReportSchedule(int orgItemId, int packageId)
    {
        // Looks up the stored schedule by task id and by the organization id parameter; the Email
        // parameter is read back from it, and a missing schedule or parameter yields an empty
        // string.
        var schedule = await new ScheduleService(Proxies).GetSchedule(
            orgItemId,
            packageId,
            ScheduleTaskParamters.SharePointOnlinePermReportTask.ScheduleTaskId,
            ScheduleTaskParamters.SharePointOnlinePermReportTask.OrganizationIdParameter);

        var model = new ScheduleService(Proxies).GetReportSchedule(schedule);
        model.Email = schedule?.Parameters?.FirstOrDefault(p =>
            p.ParameterId == ScheduleTaskParamters.SharePointOnlinePermReportTask.EmailParameter)?.ParameterValue
                      ?? string.Empty;

        return model;
    }

    [HttpPost]
    public async Task SavePermissionsReportSchedule(int orgItemId, int packageId, ReportScheduleModel model)
    {
        // A null model throws ArgumentNullException before any scheduler call is made.
        ArgumentNullException.ThrowIfNull(model, nameof(model));

        // When enabled, a ScheduleId of 0 adds a new schedule and any other id updates the
        // existing one; when disabled, the schedule with model.ScheduleId is deleted.
        if (model.EnableSchedule)
        {
            var schedule = CreatePermissionsReportTask(orgItemId, packageId, model);

            if (schedule.ScheduleId == 0)
            {
                await Proxies.Scheduler.AddScheduleWithNoRestrictionsAsync(schedule);
            }
            else
            {
                await new ScheduleService(Proxies).UpdateScheduleWithNoRestrictions(schedule);
            }
        }
        else
        {
            await Proxies.Scheduler.DeleteScheduleWithNoRestrictionsAsync(model.ScheduleId);
        }
    }

    [HttpPost]
    public async Task SendPermissionsReport(int orgItemId, int packageId, ReportScheduleModel model)
    {
        ArgumentNullException.ThrowIfNull(model, nameof(model));

        // Forces a one-off run: Once sets the remove-after-execution flag to True, a start time
        // one minute in the past makes the run due at once, and the weekday and month day get
        // fixed values. The schedule is always added, carrying whatever ScheduleId the model
        // holds.
        model.ScheduleType = ScheduleTypeUi.Once;
        model.StartTime = DateTimeOffset.Now.AddMinutes(-1);
        model.WeekDay = ScheduleWeekDaysUi.Monday;
        model.MonthDay = 1;
        var schedule = CreatePermissionsReportTask(orgItemId, packageId, model);
        await Proxies.Scheduler.AddScheduleWithNoRestrictionsAsync(schedule);
    }
}
