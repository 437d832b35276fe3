using System.Security.Claims;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using NodaTime;
using TalleRex.Base.Common;
using TalleRex.Core.WebDavPortal.Server.Common;
using TalleRex.Core.WebDavPortal.Server.Services;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Organizations.Organization;
using TalleRex.EnterpriseServer.Base.WindowsAgent;
using TalleRex.EnterpriseServer.Base.WindowsAgent.Base;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.WindowsAgent;
using TalleRex.Tests.EnterpriseServer;
using AuthenticationController = TalleRex.WebDavPortal.Controllers.Api.v2.AuthenticationController;
using DeviceController = TalleRex.WebDavPortal.Controllers.Api.v2.DeviceController;
using HeartbeatsController = TalleRex.WebDavPortal.Controllers.Api.v2.HeartbeatsController;
using WebDavProxies = TalleRex.Core.WebDavPortal.Server.Common.ProxyProvider;

namespace TalleRex.Tests.WebDavPortal;

/// <summary>
/// A device joins its organization as the agent does it: the organization's user-less key (issued by the portal) gets
/// it a token, the token its API key, the API key's token posts a heartbeat with its report; the organization's
/// device list then shows it.
/// </summary>
public class AgentDeviceJobTests
{
	[Fact]
	public async Task A_device_registered_with_the_userless_key_reports_its_applications_and_shows_in_the_device_list()
	{
		using var db = new EsDatabase();
		int org;
		string key;
		using (var admin = db.Scope(1))
		{
			org = SeedOrganization(admin.ServiceProvider.GetRequiredService<EnterpriseServerContext>(), "contoso.test");
			var agent = admin.ServiceProvider.GetRequiredService<IWindowsAgentController>();
			agent.RenewUserlessKey(org, UserlessKeyLifetime.Week);
			key = agent.GetUserlessKey(org).Key;
		}

		var device = Guid.NewGuid();
		var report = JsonConvert.DeserializeObject<AgentInfo>("""{"SystemInfo":{"OS":{"Caption":"Windows 11 Pro"},"Antivirus":{"Status":"On"},"Software":{"Apps":[{"Name":"7-Zip","Version":"23.01"},{"Name":"Mozilla Firefox","Version":"121.0"}]}}}""");
		using (var anonymous = db.Scope())
		{
			var http = new DefaultHttpContext();
			var manager = new DeviceManager(new WebDavProxies(anonymous.ServiceProvider), new HttpContextAccessor { HttpContext = http }, new PasswordCheckThrottle());
			var config = new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string?> { ["JWT:Secret"] = new string('s', 48) }).Build();
			var auth = new AuthenticationController(config, manager, new WebDavProxies(anonymous.ServiceProvider), null!, null!, null!)
				{ ControllerContext = new ControllerContext { HttpContext = http } };

			var token = await auth.RequestUserToken(new AgentAccount { Login = "contoso.test", Password = key, DeviceGuid = device });
			Assert.NotNull(token.Value?.Token);

			var apiKey = (await new DeviceController(null!, manager, new WebDavProxies(anonymous.ServiceProvider), null!, null!, null!, null!)
				{ ControllerContext = Agent(device, "contoso.test", org, AgentRolesConsts.AgentUser) }.GetApiKey()).Value;
			Assert.False(string.IsNullOrEmpty(apiKey));

			var result = await new HeartbeatsController(manager, new WebDavProxies(anonymous.ServiceProvider))
				{ ControllerContext = Agent(device, "", org, AgentRolesConsts.AgentService) }
				.Heartbeat(new HeartbeatModel { DeviceName = "PC-W47", Info = report, FirstHeartbeat = true });
			Assert.Null(result.Error);
		}

		// The agent's next report, a request of its own, lists the same applications.
		using (var anonymous = db.Scope())
		{
			var manager = new DeviceManager(new WebDavProxies(anonymous.ServiceProvider), new HttpContextAccessor { HttpContext = new DefaultHttpContext() }, new PasswordCheckThrottle());
			Assert.Null((await new HeartbeatsController(manager, new WebDavProxies(anonymous.ServiceProvider))
				{ ControllerContext = Agent(device, "", org, AgentRolesConsts.AgentService) }
				.Heartbeat(new HeartbeatModel { DeviceName = "PC-W47", Info = report })).Error);
		}

		using (var admin = db.Scope(1))
		{
			var proxies = new TalleRex.Core.WebPortal.Server.Common.ProxyProvider(new HttpContextAccessor { HttpContext = new DefaultHttpContext() }, admin.ServiceProvider);
			var packages = new PackageContextService(proxies, new HttpContextAccessor { HttpContext = new DefaultHttpContext() });
			var service = new DevicesService(proxies, null!, packages, new CacheService(new MemoryCache(new MemoryCacheOptions())), SystemClock.Instance);

			// As the devices page asks: every device ("%%"), no DEX bands chosen.
			var page = await service.GetDeviseRows(new DeviceTablePagedFilter { OrgItemId = org, FilterValue = "%%", WithInfo = true, PageSize = 10 });

			var row = Assert.Single(page.Data);
			Assert.Equal("PC-W47", row.Name);
			var stored = admin.ServiceProvider.GetRequiredService<EnterpriseServerContext>().Device.Single(d => d.Guid == device);
			Assert.Equal(2, admin.ServiceProvider.GetRequiredService<EnterpriseServerContext>().Device.Where(d => d.Guid == device).SelectMany(d => d.Application).Count());
			// The row's link to the details page names the device and its organization.
			Assert.Equal((stored.ID, org), (row.Id, row.ItemId));
			// A device in no location has none on its details page, which asks for a location's name only when one is set.
			var details = await service.GetDevice(device, stored.ID, 0, true);
			Assert.Null(details.OrganizationLocationId);
			// Its details' software tab lists the two applications of its report.
			Assert.Equal(["7-Zip", "Mozilla Firefox"], details.Applications.Select(a => a.Name).Order());
		}
	}

	/// <summary>An organization's user-less key gets no token for a device that another organization holds.</summary>
	[Fact]
	public async Task The_userless_key_of_one_organization_gets_no_token_for_a_device_of_another()
	{
		using var db = new EsDatabase();
		var device = Guid.NewGuid();
		string key;
		using (var admin = db.Scope(1))
		{
			var context = admin.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
			var contoso = SeedOrganization(context, "contoso.test");
			var fabrikam = SeedOrganization(context, "fabrikam.test");
			var agent = admin.ServiceProvider.GetRequiredService<IWindowsAgentController>();
			agent.EnsureDeviceForOrg(device, contoso);
			agent.RenewUserlessKey(fabrikam, UserlessKeyLifetime.Week);
			key = agent.GetUserlessKey(fabrikam).Key;
		}

		using var anonymous = db.Scope();
		var http = new DefaultHttpContext();
		var manager = new DeviceManager(new WebDavProxies(anonymous.ServiceProvider), new HttpContextAccessor { HttpContext = http }, new PasswordCheckThrottle());
		var auth = new AuthenticationController(new ConfigurationBuilder().Build(), manager, new WebDavProxies(anonymous.ServiceProvider), null!, null!, null!)
			{ ControllerContext = new ControllerContext { HttpContext = http } };

		var token = await auth.RequestUserToken(new AgentAccount { Login = "fabrikam.test", Password = key, DeviceGuid = device });

		Assert.IsType<UnauthorizedObjectResult>(token.Result);
	}

	/// <summary>A refresh token of a login in no organization gets no token for an organization's device.</summary>
	[Fact]
	public async Task A_refresh_token_of_a_login_in_no_organization_gets_no_token_for_a_device()
	{
		using var db = new EsDatabase();
		var device = Guid.NewGuid();
		using (var admin = db.Scope(1))
			admin.ServiceProvider.GetRequiredService<IWindowsAgentController>().EnsureDeviceForOrg(device, SeedOrganization(admin.ServiceProvider.GetRequiredService<EnterpriseServerContext>(), "contoso.test"));

		using var anonymous = db.Scope();
		var esAuth = anonymous.ServiceProvider.GetRequiredService<TalleRex.EnterpriseServer.Code.Auth.IAuthController>();
		var config = new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string?> { ["JWT:Secret"] = new string('s', 48) }).Build();
		var auth = new AuthenticationController(config, null!, new WebDavProxies(anonymous.ServiceProvider), null!, esAuth, null!)
			{ ControllerContext = new ControllerContext { HttpContext = new DefaultHttpContext() } };

		var token = await auth.RefreshAgentToken(new TalleRex.EnterpriseServer.Base.Auth.RefreshAgentTokenRequest { RefreshToken = esAuth.GenerateRefreshTokenForUser("serveradmin").RefreshToken, DeviceGuid = device });

		Assert.IsType<UnauthorizedObjectResult>(token.Result);
	}

	/// <summary>
	/// Logs asked for on the device page (the device actions' "send logs", a diagnostic collection; no part has scripts)
	/// reach the agent as a command with its next heartbeat; its upload ends the command and shows on the details'
	/// Diagnostics tab. The dialog's recommended profile is one that it offers (it answered 500 with Triage).
	/// </summary>
	[Fact]
	public async Task Logs_asked_for_on_the_device_page_are_fetched_by_the_agent_and_its_upload_shows_on_the_diagnostics_tab()
	{
		using var db = new EsDatabase();
		var device = Guid.NewGuid();
		int org, id;
		using (var admin = db.Scope(1))
		{
			var context = admin.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
			org = SeedOrganization(context, "contoso.test");
			admin.ServiceProvider.GetRequiredService<IWindowsAgentController>().EnsureDeviceForOrg(device, org);
			id = context.Device.Single(d => d.Guid == device).ID;
			// The send-logs dialog opens with no complaint and asks which of its profiles suits it.
			Assert.Equal(DiagnosticCollectionProfileUi.Standard, (await Page(admin.ServiceProvider).GetRecommendedDiagnosticProfile(id, "")).Profile);
			await Page(admin.ServiceProvider).SendLogs("it@contoso.test", id, DiagnosticCollectionProfileUi.Standard, false, null!, null);
		}

		using (var anonymous = db.Scope())
		{
			var proxies = new WebDavProxies(anonymous.ServiceProvider);
			var manager = new DeviceManager(proxies, new HttpContextAccessor { HttpContext = new DefaultHttpContext() }, new PasswordCheckThrottle());
			var heartbeats = new HeartbeatsController(manager, proxies) { ControllerContext = Agent(device, "", org, AgentRolesConsts.AgentService) };
			var command = Assert.Single((await heartbeats.Heartbeat(new HeartbeatModel { DeviceName = "PC-W47" })).CommandsToExecute);
			Assert.StartsWith("TalleRex.EnterpriseServer.Base.WindowsAgent.Commands.SendLogsCommand,", command.CommandType);

			var agent = new DeviceController(null!, manager, proxies, null!, null!, null!, null!) { ControllerContext = Agent(device, "", org, AgentRolesConsts.AgentService) };
			await agent.BeginDiagnosticBundleUpload(new());
			Assert.True(await agent.CompleteDiagnosticBundleUpload(new()));
			await heartbeats.CommandExecuted(command.Id);
			Assert.Empty((await heartbeats.Heartbeat(new HeartbeatModel { DeviceName = "PC-W47" })).CommandsToExecute);
		}

		using (var admin = db.Scope(1))
		{
			var bundle = Assert.Single(await Page(admin.ServiceProvider).GetDeviceDiagnosticBundles(id));
			Assert.Equal((DiagnosticBundleStatusUi.Available, DiagnosticCollectionProfileUi.Standard), (bundle.Status, bundle.Profile));
		}
	}

	/// <summary>A report that names no device is refused (the agent is told the error), and a key that the portal did not issue gets no token.</summary>
	[Fact]
	public async Task A_report_with_no_device_id_is_refused_and_a_key_not_issued_gets_no_token()
	{
		using var db = new EsDatabase();
		int org;
		using (var admin = db.Scope(1))
		{
			org = SeedOrganization(admin.ServiceProvider.GetRequiredService<EnterpriseServerContext>(), "contoso.test");
			admin.ServiceProvider.GetRequiredService<IWindowsAgentController>().RenewUserlessKey(org, UserlessKeyLifetime.Week);
		}

		using var anonymous = db.Scope();
		var http = new DefaultHttpContext();
		var proxies = new WebDavProxies(anonymous.ServiceProvider);
		var manager = new DeviceManager(proxies, new HttpContextAccessor { HttpContext = http }, new PasswordCheckThrottle());
		var report = JsonConvert.DeserializeObject<AgentInfo>("""{"SystemInfo":{"Software":{"Apps":[{"Name":"7-Zip","Version":"23.01"}]}}}""");

		var result = await new HeartbeatsController(manager, proxies) { ControllerContext = Agent(Guid.Empty, "", org, AgentRolesConsts.AgentService) }
			.Heartbeat(new HeartbeatModel { DeviceName = "PC-X", Info = report, FirstHeartbeat = true });

		Assert.Equal("Error code: -3702.", result.Error);
		Assert.Empty(anonymous.ServiceProvider.GetRequiredService<EnterpriseServerContext>().Device);

		var auth = new AuthenticationController(new ConfigurationBuilder().Build(), manager, proxies, null!, null!, null!)
			{ ControllerContext = new ControllerContext { HttpContext = http } };
		var token = await auth.RequestUserToken(new AgentAccount { Login = "contoso.test", Password = "not-the-key", DeviceGuid = Guid.NewGuid() });
		Assert.IsType<UnauthorizedObjectResult>(token.Result);
	}

	/// <summary>
	/// The recovery keys that the agent posts (its API key's token) are kept as the device's passwords, so the device
	/// page's disk reads its drive's key as saved and another drive's as not.
	/// </summary>
	[Fact]
	public async Task BitLocker_keys_posted_by_the_agent_are_saved_for_their_drive()
	{
		using var db = new EsDatabase();
		var device = Guid.NewGuid();
		int org;
		using (var admin = db.Scope(1))
		{
			org = SeedOrganization(admin.ServiceProvider.GetRequiredService<EnterpriseServerContext>(), "contoso.test");
			admin.ServiceProvider.GetRequiredService<IWindowsAgentController>().EnsureDeviceForOrg(device, org);
		}

		using (var anonymous = db.Scope())
			await new TalleRex.WebDavPortal.Controllers.Api.v2.PasswordManagerController(new WebDavProxies(anonymous.ServiceProvider))
				{ ControllerContext = Agent(device, "", org, AgentRolesConsts.AgentService) }
				.SaveBitLockerRecoveryKey([new BitLockerRecoveryKeyInfo { DriveLetter = "C:", KeyProtectorId = "{1A2B}", RecoveryPassword = "111111-222222-333333" }]);

		using (var admin = db.Scope(1))
		{
			var page = new TalleRex.Core.WebPortal.Server.Controllers.Documentation.DocPasswordsController(
				new TalleRex.Core.WebPortal.Server.Common.ProxyProvider(new HttpContextAccessor { HttpContext = new DefaultHttpContext() }, admin.ServiceProvider), null!, null!);
			Assert.True(await page.IsBitLockerKeySaved(device, "C:"));
			Assert.False(await page.IsBitLockerKeySaved(device, "L:"));
		}
	}

	/// <summary>The portal server's devices controller, as the device pages reach it.</summary>
	private static TalleRex.Core.WebPortal.Server.Controllers.Organizations.Organization.DevicesController Page(IServiceProvider services) =>
		new(new TalleRex.Core.WebPortal.Server.Common.ProxyProvider(new HttpContextAccessor { HttpContext = new DefaultHttpContext() }, services), null!, null!, null!, null!, null!, null!, null!);

	private static ControllerContext Agent(Guid device, string name, int org, string role) => new()
	{
		HttpContext = new DefaultHttpContext
		{
			User = new ClaimsPrincipal(new ClaimsIdentity(
			[
				new(ClaimTypes.Name, name), new("DeviceGuid", device.ToString()), new("DeviceType", nameof(DeviceType.Windows)),
				new("OrgItemId", org.ToString()), new(ClaimTypes.Role, role),
			], "Bearer")),
		},
	};

	/// <summary>An organization in serveradmin's space with its domain (made through Core.Server's AD provider in a real install).</summary>
	private static int SeedOrganization(EnterpriseServerContext context, string domain)
	{
		var package = new PackagesEntity { PackageName = "space", UserID = 1, StatusID = 1 };
		context.Packages.Add(package);
		context.SaveChanges();
		var item = new ServiceItemsEntity { PackageID = package.PackageID, ItemName = "Contoso", CreatedDate = DateTime.UtcNow };
		context.ServiceItems.Add(item);
		context.SaveChanges();
		var domainRow = new DomainsEntity { PackageID = package.PackageID, DomainName = domain };
		context.Domains.Add(domainRow);
		context.ExchangeOrganizations.Add(new ExchangeOrganizationsEntity { ItemID = item.ItemID, OrganizationID = domain });
		context.SaveChanges();
		context.ExchangeOrganizationDomains.Add(new ExchangeOrganizationDomainsEntity { ItemID = item.ItemID, DomainID = domainRow.DomainID, IsHost = true });
		context.SaveChanges();
		return item.ItemID;
	}
}
