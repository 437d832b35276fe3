/*
 * ASP.NET Core API controller that serves notification group data to authorized callers, with
 * every action a POST under api/Account/NotificationGroups/{action}. Each action forwards to the
 * Users, Scheduler or WindowsAgent proxy and converts results with WebMapper. The two unpaged
 * listings share GetAllMergedAsync, passing a delegate that fetches one owner's groups unfiltered
 * with page size int.MaxValue and page index 0. That helper may merge in global groups, sorts by
 * name and then fills in owner names through a per-call cache.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.NotificationGroups;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.EnterpriseServer.Base.Common;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.Providers.Base;
using TalleRex.Base.Access;

namespace TalleRex.Core.WebPortal.Server.Controllers.Account
{
	[Route("api/Account/[controller]/[action]")]
	[ApiController]
	[Authorize]
	public class NotificationGroupsController : ControllerBaseExt, INotificationGroupsController
	{
		public NotificationGroupsController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser)
			: base(proxies, authorizedUser) { }

		[HttpPost]
		public Task<TablePagedDataUi<NotificationGroupUi>> GetAllNotificationGroups(int? userId, bool includeGlobal)
			=> GetAllMergedAsync(userId, includeGlobal,
				owner => Proxies.Users.GetNotificationGroupsAsync(owner, string.Empty, string.Empty, int.MaxValue, 0));

		[HttpPost]
		public Task<TablePagedDataUi<NotificationGroupUi>> GetAllNotificationGroupsForSending(int? userId, bool includeGlobal)
			=> GetAllMergedAsync(userId, includeGlobal,
				owner => Proxies.Users.GetNotificationGroupsForSendingAsync(owner, string.Empty, string.Empty, int.MaxValue, 0));

		// Owner groups plus, when requested and permitted,
		// the global groups (UserId = 1).
		private async Task<TablePagedDataUi<NotificationGroupUi>> GetAllMergedAsync(
			int? userId,
			bool includeGlobal,
			Func<int, Task<PagedData<NotificationGroupInfo>>> getGroupsOfOwner)
		{
			// An explicit userId takes precedence over the effective authorized user. If both are
			// null, the call throws instead of listing anything.
			int effectiveId = userId ?? (await AuthorizedUser.GetEffectiveUserOrNull())?.UserId
				?? throw new UnauthorizedAccessException();

			// Only Data is kept; the page total from the proxy is discarded, and the response
			// leaves Total unset.
			var notificationGroups = (await getGroupsOfOwner(effectiveId)).Data;

			if (includeGlobal && await CanSeeGlobalGroupsAsync())
			{
				var globalGroups = (await getGroupsOfOwner(1)).Data;
				// Global groups whose Id already appears among the owner's groups are dropped
				// before the union. For example, owner ids 3,5 and global ids 5,7 yield 3,5,7.
				// When the owner is 1 itself, every global group is filtered out.
				notificationGroups = notificationGroups
					.Union(globalGroups.Where(g => notificationGroups.All(n => n.Id != g.Id)))
					.ToList();
			}

			// Sorting by Name happens before mapping, and owner names are attached after mapping,
			// so the returned order is alphabetical by group name.
			return new TablePagedDataUi<NotificationGroupUi>
			{
				Data = await WithOwnerNamesAsync(notificationGroups
					.OrderBy(n => n.Name)
					.ToArray(WebMapper.ToNotificationGroupUi))
			};
		}

		// Only service admins may see the global groups.
		private async Task<bool> CanSeeGlobalGroupsAsync()
		{
			var user = await AuthorizedUser.GetUserOrNull();
			// A missing user yields false rather than an exception, so global groups are silently
			// omitted.
			return user != null
				&& await AuthorizedUser.GetAccountType(user) == PeerPermContext.ServiceAdmin;
		}

		private async Task<NotificationGroupUi[]> WithOwnerNamesAsync(NotificationGroupUi[] groups)
		{
			// Caches one lookup per distinct owner id. Ten groups owned by users 4 and 1 cost two
			// proxy calls.
			var ownerNames = new Dictionary<int, string?>();
			foreach (var group in groups)
			{
				if (!ownerNames.TryGetValue(group.UserId, out string? ownerName))
				{
					var owner = await Proxies.Users.GetTinyUserAsync(group.UserId);
					ownerName = owner?.UserName;
					// A null name for an unknown user is cached too, so TryGetValue finds it and
					// that owner is not fetched again.
					ownerNames[group.UserId] = ownerName;
				}

				// Mutates the mapped objects in place; the same array is returned.
				group.OwnerName = ownerName;
			}

			return groups;
		}

		[HttpPost]
		public async Task<TablePagedDataUi<NotificationGroupUi>> GetNotificationGroups(int? userId, TableSearchPagedFilter filter)
		{
			// Resolves the owner exactly as in GetAllMergedAsync.
			int effectiveId = userId ?? (await AuthorizedUser.GetEffectiveUserOrNull())?.UserId
				?? throw new UnauthorizedAccessException();

			// Filtering, ordering and paging are delegated to the Users proxy, and its Total is
			// passed through so the table can page.
			var result = await Proxies.Users.GetNotificationGroupsAsync(
					effectiveId,
					filter.FilterValue,
					filter.OrderBy,
					filter.PageSize,
					filter.PageIndex);

			return new TablePagedDataUi<NotificationGroupUi>
			{
				Data = result.Data.ToArray(WebMapper.ToNotificationGroupUi),
				Total = result.Total
			};
		}

        [HttpPost]
		public async Task<NotificationGroupUi> GetNotificationGroup(int groupId)
            => (await Proxies.Users.GetNotificationGroupAsync(groupId)).ToNotificationGroupUi();

        /// <summary>
        /// The UI object is mapped to NotificationGroupInfo before it is sent.
        /// </summary>
        [HttpPost]
        public async Task AddNotificationGroup(NotificationGroupUi group) 
            => await Proxies.Users.AddNotificationGroupAsync(group.ToNotificationGroupInfo());

        [HttpPost]
        public async Task UpdateNotificationGroup(NotificationGroupUi group) 
            => await Proxies.Users.UpdateNotificationGroupAsync(group.ToNotificationGroupInfo());

        [HttpPost]
        public async Task DeleteNotificationGroup(int groupId) 
            => await Proxies.Users.DeleteNotificationGroupAsync(groupId);

        [HttpPost]
		public async Task<TablePagedDataUi<ScheduleInfoUi>> GetNotificationGroupScheduledTasks(int groupId, TableSearchPagedFilter filter)
		{
			// Lists the scheduled tasks linked to the group, paged by the Scheduler proxy.
			var result = await Proxies.Scheduler.GetNotificationGroupScheduledTasksAsync(
				groupId,
				filter.FilterValue,
				filter.OrderBy,
				filter.PageSize,
				filter.PageIndex);

			return new TablePagedDataUi<ScheduleInfoUi>
			{
				Data = result.Data.ToArray(WebMapper.ToScheduleInfoUi),
				Total = result.Total
			};
		}

        [HttpPost]
		public async Task<TablePagedDataUi<DeviceRow>> GetNotificationGroupDevices(int groupId, TableSearchPagedFilter filter)
		{
			// Lists the devices linked to the group, paged by the WindowsAgent proxy.
			var result = await Proxies.WindowsAgent.GetNotificationGroupDevicesAsync(
				groupId,
				filter.FilterValue,
				filter.OrderBy,
				filter.PageSize,
				filter.PageIndex);

			return new TablePagedDataUi<DeviceRow>
			{
				Data = result.Data.ToArray(WebMapper.ToDeviceRow),
				Total = result.Total
			};
		}

        [HttpPost]
        public async Task<NotificationGroupUi[]> GetDeviceLinkedGlobalNotificationGroups(int deviceId)
        {
            // Returns an unpaged array of the global groups linked to the device.
            var notificationGroups = await Proxies.WindowsAgent.GetDeviceLinkedGlobalNotificationGroupsAsync(deviceId);
            return notificationGroups.ToArray(WebMapper.ToNotificationGroupUi);
        }
        
        [HttpPost]
        public async Task SetDeviceNotificationGroups(int deviceId, int[] groupIds)
            => await Proxies.WindowsAgent.SetDeviceNotificationGroupsAsync(deviceId, groupIds);

        [HttpPost]
        public async Task DeleteDeviceNotificationGroupConnection(int deviceId, int groupId)
            => await Proxies.WindowsAgent.DeleteDeviceNotificationGroupConnectionAsync(deviceId, groupId);
	}
}
