using System.Data;
using System.Security.Claims;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Controllers.Settings.Servers;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.EnterpriseServer.Base.Servers;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.ClientBuiltin;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Scheduling;
using TalleRex.EnterpriseServer.Code.Servers;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// A service's antivirus scan schedule is the user's scan task named after the service's server.
/// </summary>
public class ServiceControllerTests
{
	[Fact]
	public async Task The_scan_schedule_is_the_one_named_after_the_services_server()
	{
		var (servers, serverAnswers) = Answering<IServerController>();
		serverAnswers.Values["GetServiceInfo"] = new ServiceInfo { ServerName = "web01", GroupName = "Web", ResourceGroup = "Web" };
		serverAnswers.Values["GetProvider"] = new ProviderInfo();
		serverAnswers.Values["GetResourceGroup"] = new ResourceGroupInfo { GroupName = "Web" };

		var schedules = new DataTable();
		schedules.Columns.Add("TaskID", typeof(string));
		schedules.Columns.Add("ScheduleName", typeof(string));
		schedules.Columns.Add("ScheduleID", typeof(int));
		schedules.Rows.Add("SCHEDULE_TASK_BACKUP", "Anti Virus Web Sites scan.web01", 1);
		schedules.Rows.Add("SCHEDULE_TASK_ANTIVIRUS_SCAN", "Anti Virus Web Sites scan.0", 2);
		schedules.Rows.Add("SCHEDULE_TASK_ANTIVIRUS_SCAN", "Anti Virus Web Sites scan.web01", 3);
		var dataSet = new DataSet();
		dataSet.Tables.Add(schedules);
		var (scheduler, schedulerAnswers) = Answering<ISchedulerController>();
		schedulerAnswers.Values["GetSchedules"] = dataSet;
		schedulerAnswers.Values["GetSchedule"] = new ScheduleInfo { ScheduleId = 3 };

		var (proxies, proxyAnswers) = Answering<IProxyProvider>();
		proxyAnswers.Values["get_Servers"] = new esServers(servers, null!, new SecurityContext());
		proxyAnswers.Values["get_Scheduler"] = new esScheduler(scheduler, new SecurityContext());

		// The signed-in user, as the session keeps it.
		var context = Request(new Claim(ClaimTypes.Name, "alice"), new Claim("peerroleid", "0"));
		context.Session.SetString("AuthorizedUserProvider_User", JsonConvert.SerializeObject(new UserInfo { UserId = 5, Username = "alice" }));

		var entry = await new ServiceController(proxies, new AuthorizedUserProvider(new HttpContextAccessor { HttpContext = context }, null)).GetScheduleInfoEntry(8);

		Assert.Equal(3, entry.ScheduleId);
		Assert.Equal(3, schedulerAnswers.Calls.Single(c => c.Name == "GetSchedule").Args[0]);
	}

	/// <summary>The OS group's name ("OS") is not the page's member name (Os): it is matched without case, not parsed as it is.</summary>
	[Fact]
	public async Task An_os_service_opens_its_settings_page_as_the_Os_group()
	{
		var (servers, serverAnswers) = Answering<IServerController>();
		serverAnswers.Values["GetServiceInfo"] = new ServiceInfo { ServerName = "this", GroupName = "OS", ResourceGroup = "OS" };
		serverAnswers.Values["GetProvider"] = new ProviderInfo { DisplayName = "Unix", EditorControl = "Unix" };
		serverAnswers.Values["GetResourceGroup"] = new ResourceGroupInfo { GroupName = "OS" };
		var (proxies, proxyAnswers) = Answering<IProxyProvider>();
		proxyAnswers.Values["get_Servers"] = new esServers(servers, null!, new SecurityContext());

		var info = await new ServiceController(proxies, new AuthorizedUserProvider(new HttpContextAccessor { HttpContext = Request() }, null)).GetServiceInfo(1);

		Assert.Equal((TalleRex.Core.WebPortal.Dto.Packages.ResourceGroupsUi.Os, "Unix"), (info.ResourceGroup, info.ProviderEditorControl));
	}

	/// <summary>The settings editor saves its keys lower-cased: a Hyper-V service saved in replica server mode is offered as one.</summary>
	[Fact]
	public async Task A_service_saved_as_a_replica_server_is_offered_in_the_replica_dropdown()
	{
		var (servers, serverAnswers) = Answering<IServerController>();
		serverAnswers.Values["GetServiceInfo"] = new ServiceInfo { ServerName = "hv02", ProviderId = 7 };
		serverAnswers.Values["GetProvider"] = new ProviderInfo();
		serverAnswers.Values["GetResourceGroup"] = new ResourceGroupInfo { GroupName = "VPS2016" };
		var services = new DataTable();
		services.Columns.Add("ServiceID", typeof(int));
		services.Columns.Add("FullServiceName", typeof(string));
		services.Rows.Add(4, "hv02 - Hyper-V");
		var dataSet = new DataSet();
		dataSet.Tables.Add(services);
		serverAnswers.Values["GetRawServicesByGroupName"] = dataSet;
		serverAnswers.Values["GetServiceSettings"] = new[] { new TalleRex.Providers.Base.Common.KeyValue { Key = "replicamode", Value = "ReplicaServer" } };
		var (proxies, proxyAnswers) = Answering<IProxyProvider>();
		proxyAnswers.Values["get_Servers"] = new esServers(servers, null!, new SecurityContext());

		var offered = await new ServiceController(proxies, new AuthorizedUserProvider(new HttpContextAccessor { HttpContext = Request() }, null)).GetReplicaServices(3);

		Assert.Equal("hv02 - Hyper-V", Assert.Single(offered).Value);
	}

	/// <summary>The editor sends a kept secret blank with its "useexisting" flag True: the stored value is saved, not the blank, and not the flag.</summary>
	[Fact]
	public async Task A_kept_password_is_saved_with_its_stored_value()
	{
		var (servers, serverAnswers) = Answering<IServerController>();
		serverAnswers.Values["GetServiceSettings"] = new[] { new TalleRex.Providers.Base.Common.KeyValue { Key = "password", Value = "s3cret" } };
		serverAnswers.Values["UpdateServiceSettings"] = 0;
		var (proxies, proxyAnswers) = Answering<IProxyProvider>();
		proxyAnswers.Values["get_Servers"] = new esServers(servers, null!, new SecurityContext());

		await new ServiceController(proxies, new AuthorizedUserProvider(new HttpContextAccessor { HttpContext = Request() }, null))
			.UpdateServiceSettings(2, new() { ["user"] = "bob", ["password"] = "", ["password.useexisting"] = "True" });

		Assert.Equal(["user=bob", "password=s3cret"], (string[])serverAnswers.Calls.Single(c => c.Name == "UpdateServiceSettings").Args[1]!);
	}
}
