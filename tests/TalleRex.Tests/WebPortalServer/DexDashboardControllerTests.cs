using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging.Abstractions;
using TalleRex.Core.WebPortal.Dto.Dashboards.DexDashboard;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Controllers.Dashboards;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Base.WindowsAgent.Base;
using TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceHealth;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.WindowsAgent;
using TalleRex.Tests.EnterpriseServer;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// The DEX dashboard through DexDashboardController, the es client and the Windows agent service on SQLite: two devices
/// of an organization that their heartbeats registered, one of them scored.
/// </summary>
public class DexDashboardControllerTests
{
	[Fact]
	public async Task Two_devices_heartbeats_draw_the_counts_and_the_band_filter_lists_the_scored_one()
	{
		using var db = new EsDatabase();
		int orgItemId, scored;
		using (var seed = db.Scope(1))
		{
			var context = seed.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
			var customer = new UsersEntity { OwnerID = 1, Username = "alpha", RoleID = (int)UserRole.User, StatusID = 1 };
			context.Add(customer);
			context.SaveChanges();
			var space = new PackagesEntity { UserID = customer.UserID, PackageName = "A", StatusID = 1 };
			context.Add(space);
			context.SaveChanges();
			var org = new ServiceItemsEntity { PackageID = space.PackageID, ItemName = "acme" };
			context.Add(org);
			context.SaveChanges();
			orgItemId = org.ItemID;

			// The heartbeats, as the WebDavPortal server's DeviceManager passes them on.
			var agent = ActivatorUtilities.CreateInstance<WindowsAgentController>(seed.ServiceProvider);
			scored = agent.RegisterDevice(Guid.Empty, Guid.NewGuid(), DeviceType.Windows, "", "PC-01", orgItemId, 0, false, true, null);
			agent.SetInfo(scored, "{\"SystemInfo\":{\"Os\":{\"Caption\":\"Windows 11 Pro\"}}}");
			var other = agent.RegisterDevice(Guid.Empty, Guid.NewGuid(), DeviceType.Windows, "", "PC-02", orgItemId, 0, false, true, null);
			agent.SetInfo(other, "{\"SystemInfo\":{\"Os\":{\"Caption\":\"Windows 10 Pro\"}}}");
			var info = context.DeviceInfo.Single(i => i.Id == scored);
			(info.DexScoreOverall, info.DexBand, info.DexReasons) = (62, (byte)DexBand.Caution, (int)(DexReason.Cpu | DexReason.Wifi));
			context.SaveChanges();
		}

		using var scope = db.Scope(1, UserRole.Administrator);
		var controller = new DexDashboardController(new ProxyProvider(new HttpContextAccessor(), scope.ServiceProvider), NullLogger<DexDashboardController>.Instance);

		var aggregates = await controller.GetDexAggregates(new DexAggregatesRequest { OrgItemId = orgItemId });
		Assert.Equal((2, 1, 1), (aggregates.Total, aggregates.Caution, aggregates.NoScore));
		Assert.Equal(1, aggregates.FactorCounts.Single(f => f.Factor == DexReasonUi.Wifi).Count);
		Assert.Equal(("acme", 2, 62d), (aggregates.Ranking[0].GroupName, aggregates.Ranking[0].DeviceCount, aggregates.Ranking[0].AvgDexScoreOverall));

		var caution = await controller.GetDexDevicesPaged(new DexDevicesPagedRequest { OrgItemId = orgItemId, FilterBand = DexBandUi.Caution });
		var row = Assert.Single(caution.Data);
		Assert.Equal((scored, "PC-01", "Windows 11 Pro", DexBandUi.Caution, 62), (row.DeviceId, row.Name, row.OsCaption, row.DexBand!.Value, row.DexScoreOverall!.Value));

		// A factor of the mask that no device has lists none; a Windows 10 filter the other device.
		Assert.Empty((await controller.GetDexDevicesPaged(new DexDevicesPagedRequest { OrgItemId = orgItemId, DexReasonsMask = DexReasonUi.Memory })).Data);
		Assert.Equal("PC-02", Assert.Single((await controller.GetDexDevicesPaged(new DexDevicesPagedRequest { OrgItemId = orgItemId, OsCaptionContainsAny = ["Windows 10"] })).Data).Name);
	}
}
