/*
 * Manages virtual servers through the servers and packages proxies: listing, creating, updating,
 * deleting and attaching services. Results that arrive as DataSets are turned into nested UI
 * models by matching parent rows in Tables[0] with child rows in Tables[1] on a shared id.
 * GetVirtualServerInfo and GetVirtualServers both build their service groups through the private
 * GetVirtualServices.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Authorization;
using TalleRex.Base.Extensions;
using TalleRex.Core.WebPortal.Controllers.Settings.Servers;
using TalleRex.Core.WebPortal.Dto.Settings.VirtualServers;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.EnterpriseServer.Base.Servers;
using System.Data;

namespace TalleRex.Core.WebPortal.Server.Controllers.Settings.Servers
{
	[ApiController]
	[Route("api/Settings/Servers/[controller]/[action]")]
	[Authorize]
	public class VirtualServersController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser)
		: ControllerBaseExt(proxies, authorizedUser), IVirtualServersController
	{
		[HttpPost]
		public async Task<AddServicesEntryUi> GetAvailableVirtualServices(int serverId)
		{
			var model = new AddServicesEntryUi();
			var ds = await Proxies.Servers.GetAvailableVirtualServicesAsync(serverId);

			// Tables[0] holds one row per server and Tables[1] one row per service tagged with its
			// ServerId; each server scans all of Tables[1], so the work grows with servers times
			// services.
			foreach (DataRow dr in ds.Tables[0].Rows)
			{
				var server = new ServerEntryUi
				{
					ServerName = dr["ServerName"].ToString(),
					Comments = dr["Comments"].ToString(),
					ServerId = (int)dr["ServerId"]
				};

				server.Services.AddRange(from DataRow r in ds.Tables[1].Rows
																 where (int)r["ServerId"] == server.ServerId
																 orderby r["ServiceName"].ToString()
																 select new ServiceEntryUi
																 {
																	 ServiceId = (int)r["ServiceId"],
																	 ServiceName = r["ServiceName"].ToString()
																 });

				model.Servers?.Add(server);
			}

			return model;
		}

		[HttpPost]
		public async Task AddVirtualServices(int serverId, int[] servicesIds)
		{
			await Proxies.Servers.AddVirtualServicesAsync(serverId, servicesIds);
		}

		[HttpPost]
		public async Task<VirtualServerInfoEntryUi> GetVirtualServerInfo(int serverId)
		{
			var server = await Proxies.Servers.GetVirtualServerByIdAsync(serverId);
			var model = WebMapper.ToVirtualServerInfoEntryUi(server);

			// The mapped server fields come first, then groups from a second proxy call are
			// appended.
			model.GroupedServices.AddRange(await GetVirtualServices(serverId));

			return model;
		}

		[HttpPost]
		public async Task DeleteVirtualServices(int serverId, int[] servicesIds)
		{
			await Proxies.Servers.DeleteVirtualServicesAsync(serverId, servicesIds);
		}

		[HttpPost]
		public async Task DeleteVirtualServer(int serverId)
		{
			await Proxies.Servers.DeleteVirtualServerAsync(serverId);
		}

		/// <summary>
		/// A null infoEntry makes this a no-op with no error.
		/// </summary>
		[HttpPost]
		public async Task UpdateVirtualServer(VirtualServerInfoEntryUi infoEntry)
		{
			if (infoEntry is not null)
			{
				var serverInfo = WebMapper.ToServerInfo(infoEntry);
				// The order is: server record, then groups, then package distribution, so
				// distribution runs on the updated groups.
				await Proxies.Servers.UpdateVirtualServerAsync(serverInfo);

				// An empty or null GroupedServices list skips the group update but still
				// redistributes package services.
				if (infoEntry is not null && infoEntry.GroupedServices is not null && infoEntry.GroupedServices.Count > 0)
				{
					var virtualGroups = WebMapper.ToArray(infoEntry.GroupedServices, WebMapper.ToVirtualGroupInfo);
					await Proxies.Servers.UpdateVirtualGroupsAsync(infoEntry.ServerId, virtualGroups);
				}

				await Proxies.Packages.DistributePackageServicesAsync(infoEntry.ServerId);
			}
		}

		[HttpPost]
		public async Task<int> AddVirtualServer(AddVirtualServerEntryUi infoVirtualServerEntry)
		{
			var serverInfo = WebMapper.ToServerInfo(infoVirtualServerEntry);
			// Forces the VirtualServer flag whatever the input carries.
			serverInfo.VirtualServer = true;
			var result = await Proxies.Servers.AddServerAsync(serverInfo, false);
			// The proxy result reaches the caller only if ThrowApiExceptionIfError does not throw
			// on it.
			ApiExceptionHelper.ThrowApiExceptionIfError(result);
			return result;
		}

		[HttpPost]
		public async Task<List<VirtualServerInfoEntryUi>> GetVirtualServers()
		{
			var ds = await Proxies.Servers.GetVirtualServersAsync();

			var result = new List<VirtualServerInfoEntryUi>();

			foreach (DataRow dr in ds.Tables[0].Rows)
			{
				var serverId = (int)dr["ServerID"];
				var entry = new VirtualServerInfoEntryUi
				{
					Comments = dr["Comments"].ToString(),
					ServerName = dr["ServerName"].ToString(),
					ServerId = serverId,
					ServicesNumber = (int)dr["ServicesNumber"]
				};

				// One awaited proxy call per server row, run one after another, so the list costs
				// one round trip per virtual server plus the initial query.
				entry.GroupedServices.AddRange(await GetVirtualServices(serverId));

				result.Add(entry);
			}

			return result;
		}

		/// <summary>
		/// Builds the service groups of one server: groups from Tables[0], services from Tables[1]
		/// joined on GroupId and sorted by ServiceName within each group.
		/// </summary>
		private async Task<List<GroupedVirtualServicesEntryUi>> GetVirtualServices(int serverId)
		{
			var model = new List<GroupedVirtualServicesEntryUi>();
			var ds = await Proxies.Servers.GetVirtualServicesAsync(serverId);

			foreach (DataRow dr in ds.Tables[0].Rows)
			{
				var group = new GroupedVirtualServicesEntryUi
				{
					GroupId = (int)dr["GroupId"],
					GroupName = dr["GroupName"].ToString(),
					BindDistributionToPrimary = (bool)dr["BindDistributionToPrimary"],
					DistributionType = (DistributionType)dr["DistributionType"],
					IsClusterGroup = (bool)dr["IsClusterGroup"]
				};

				group.Services.AddRange(from DataRow r in ds.Tables[1].Rows
																where (int)r["GroupId"] == @group.GroupId
																orderby r["ServiceName"].ToString()
																select new GroupVirtualServiceEntryUi
																{
																	ServiceId = (int)r["ServiceId"],
																	ServiceName = r["ServiceName"].ToString(),
																	ServerName = r["ServerName"].ToString(),
																	ServerId = (int)r["ServerId"]
																});
				model.Add(group);
			}

			// Groups end up ordered by GroupName whatever order Tables[0] returned them in.
			return model.OrderBy(g => g.GroupName).ToList();
		}
	}
}
