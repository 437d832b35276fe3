/*
 * Serves the Azure backup dashboard as an authorized ASP.NET Core API in which every action is an
 * HTTP POST. Each action forwards its arguments to a backend proxy and converts the reply into UI
 * DTOs through WebMapper, mostly via the MicrosoftOnline proxy. The controller holds no state of
 * its own beyond the proxies and user provider handed to the base class, so actions can be called
 * in any order.
 */
using TalleRex.Core.WebPortal.Controllers.Dashboards;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Dashboards.Backups;
using TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Azure;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Base.WindowsAgent;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System.Data;

namespace TalleRex.Core.WebPortal.Server.Controllers.Dashboards
{
    /// <summary>
    /// Routes resolve to api/Dashboards/AzureBackupsDashboard/{action}, and every action requires
    /// an authenticated caller.
    /// </summary>
    [Authorize]
    [ApiController]
    [Route("api/Dashboards/[controller]/[action]")]
    public class AzureBackupsDashboardController : ControllerBaseExt, IAzureBackupsDashboardController
    {
        public AzureBackupsDashboardController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser)
            : base(proxies, authorizedUser) { }

        [HttpPost]
        public async Task<BackupReportEventUi[]> GetBackupReportEvents(int? userId, DateTime startDate, DateTime endDate)
        {
            // The view type is None and the protected item type is passed as its integer value. A
            // null userId is forwarded unchanged.
            var backupEvents = await Proxies.MicrosoftOnline.GetScopedBackupReportEventsAsync(BackupReportViewType.None, userId, startDate, endDate, (int)AzureProtectedItemTypeUi.AzureBackupService);
            return WebMapper.ToArray(backupEvents, WebMapper.ToBackupReportEventUi);
        }

        [HttpPost]
        public async Task<IntKeyValueUi[]> GetUsers()
        {
            var users = await Proxies.MicrosoftOnline.GetAzureBackupUsersAsync();
            // Each backup user becomes a key/value pair, with the numeric user id as the key and
            // the user name as the text.
            return users.Select(x => new IntKeyValueUi { Key = x.UserId, Value = x.UserName }).ToArray();
        }

        [HttpPost]
        public async Task<BackupReportNotificationSettingsUi> GetNotificationSettings(int userId)
        {
            var settings =  await Proxies.MicrosoftOnline.GetBackupNotificationSettingsAsync(userId);
            return WebMapper.ToBackupReportNotificationSettingsUi(settings);
        }

        [HttpPost]
        public async Task SetNotificationSettings(int userId, BackupReportNotificationSettingsUi settings)
        {
            // A null body fails here with ArgumentNullException, before any backend call is made.
            ArgumentNullException.ThrowIfNull(settings);
            await Proxies.MicrosoftOnline.SetBackupNotificationSettingsAsync(userId, WebMapper.ToBackupReportNotificationSettings(settings));
        }

        [HttpPost]
        public async Task<AzureBackupReportObjectRow[]> GetBackupReportObjects(int? userId, DateTime date, BackupReportEventResultTypeUi result)
        {
            // The backend returns a DataTable. The result filter is sent as its integer value, and
            // the remaining filter and metric arguments are left at null and None.
            var events = await Proxies.MicrosoftOnline.GetBackupReportObjectsByDateAsync(userId, date, (int)result, null, BackupReportMetric.None);

            // Rows of the AzureBackupService type are dropped. Columns are read by name, so a
            // renamed column, or a DBNull in an int column, throws at the cast, while DBNull in a
            // string column becomes an empty string.
            return events.Rows
                .Cast<DataRow>()
                .Where(x => (int)x["Type"] != (int)AzureProtectedItemTypeUi.AzureBackupService)
                .Select(x => new AzureBackupReportObjectRow
                {
                    Id = (int)x["Id"],
                    OrgItemId = (int)x["ItemId"],
                    AzureId = x["AzureId"].ToString(),
                    UserName = x["UserName"].ToString(),
                    TypeStr = x["TypeStr"].ToString(),
                    Name = x["Name"].ToString(),
                    ResultStr = x["ResultStr"].ToString(),
                    CategoryStr = x["CategoryStr"].ToString(),
                    RestorePointsCountStr = x["RestorePointsCountStr"].ToString(),
                    DiskRestorePointsCountStr = x["DiskRestorePointsCountStr"].ToString(),
                    StatusStr = x["StatusStr"].ToString(),
                    Type = (AzureProtectedItemTypeUi)x["Type"]
                })
                .ToArray();
        }

		[HttpPost]
		public async Task<AzureProtectedItemUi> GetProtectedItemDetails(int id)
		{
			var item = await Proxies.MicrosoftOnline.GetAzureBackupProtectedItemAsync(id);
            return (WebMapper.ToAzureProtectedItemUi(item));
		}

        [HttpPost]
        public async Task UpdateProtectedItemsSettings(AzureBackupsProtectedItemsSettingsUi setting)
        {
            await Proxies.MicrosoftOnline.UpdateBackupProtectedItemsSettingsAsync(WebMapper.ToAzureBackupsProtectedItemsSettings(setting));
        }

        [HttpPost]
        public async Task<AzureBackupsProtectedItemsSettingsUi> GetProtectedItemsSettings(int orgItemId, string azureId)
        {
            // If no stored settings exist, a new object keyed by the requested item id and Azure
            // id is used. Its empty retention value makes the policy fallback below apply.
            var settings = await Proxies.MicrosoftOnline.GetBackupProtectedItemsSettingsAsync(orgItemId, azureId) ?? new AzureBackupsProtectedItemsSettings
            {
                AzureId = azureId,
                ItemId = orgItemId,
                MinSqlRetentionDaysCount = null
            };

            // An item's own retention value wins. For example, a stored 14 is returned as is,
            // while null is replaced by the admin policy's value, which may itself be null.
            if (!settings.MinSqlRetentionDaysCount.HasValue)
            {
                var policy = await Proxies.Users.GetAdminAzureBackupReportPolicyAsync();
                settings.MinSqlRetentionDaysCount = WebMapper.ToAzureBackupReportPolicyUi(policy).MinSqlRetentionDaysCount;
            }

            // The result is mapped back to the UI shape whether it came from storage, the defaults
            // or the policy.
            return WebMapper.ToAzureBackupsProtectedItemsSettingsUi(settings);
        }
    }
}
