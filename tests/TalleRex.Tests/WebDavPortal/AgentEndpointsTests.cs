using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Distributed;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Options;
using TalleRex.Core.WebDavPortal.Server.Mapper;
using TalleRex.Core.WebDavPortal.Server.Services;
using TalleRex.EnterpriseServer.Base.Auth;
using TalleRex.EnterpriseServer.Base.Security;
using TalleRex.EnterpriseServer.Base.WindowsAgent;
using AuthenticationController = TalleRex.WebDavPortal.Controllers.Api.v2.AuthenticationController;

namespace TalleRex.Tests.WebDavPortal;

/// <summary>The WebDavPortal server's agent side: the devices mapper, the device manager and the v2 device sign-in.</summary>
public class AgentEndpointsTests
{
	private const string Report = """{"SystemInfo":{"OS":{"Caption":"Windows 11 Pro","Version":"10.0.22631","DisplayVersion":""},"Motherboard":{"Manufacturer":"Contoso","Model":"","Product":"B550"},"ScreenConnectID":"sc-1"}}""";

	[Fact]
	public void DevicesMapper_ReadsTheAgentReportAndTheHeartbeat()
	{
		var device = new DeviceInfo { Guid = Guid.NewGuid(), Name = "PC-7", Info = Report, LastHeartbeat = DateTime.UtcNow };

		var ui = DevicesMapper.MapDevice(device, canRemoteAccess: true);

		Assert.Equal(("Windows 11 Pro", "10.0.22631", "Contoso", "B550", "sc-1", true),
			(ui.Os, ui.OsVersion, ui.Manufacturer, ui.Model, ui.ScreenConnectId, ui.Online));
	}

	[Fact]
	public void DevicesMapper_ADeviceSilentForMoreThanTenMinutesIsOffline()
	{
		var device = new DeviceInfo { Name = "PC-7", LastHeartbeat = DateTime.UtcNow.AddMinutes(-11) };

		Assert.False(DevicesMapper.MapDevice(device, canRemoteAccess: false).Online);
	}

	[Fact]
	public void DeviceManager_ApiKeysAre88CharactersOfBase64AndDiffer()
	{
		var manager = new DeviceManager(null!, null!, null!);

		string key = manager.GenerateApiKey();

		Assert.Equal(88, key.Length);
		Assert.EndsWith("==", key);
		Assert.NotEqual(key, manager.GenerateApiKey());
	}

	[Fact]
	public void DeviceAuthPoll_ReportsPendingThenTheTokenAndExpiredForUnknownSessions()
	{
		var store = new DeviceAuthSessionStore(new MemoryDistributedCache(Options.Create(new MemoryDistributedCacheOptions())));
		var controller = new AuthenticationController(null!, null!, null!, store, null!, null!);
		string sessionId = store.CreateSession(Guid.NewGuid(), "ann@example.test");

		Assert.Equal("pending", controller.DeviceAuthPoll(new DeviceAuthPollRequest { SessionId = sessionId }).Value!.Status);
		store.CompleteSession(sessionId, "ann@example.test", new JwtCynedexToken { Token = "jwt" });
		var complete = controller.DeviceAuthPoll(new DeviceAuthPollRequest { SessionId = sessionId }).Value!;
		Assert.Equal(("ann@example.test", "jwt"), (complete.Username, complete.Token!.Token));
		Assert.Equal("expired", controller.DeviceAuthPoll(new DeviceAuthPollRequest { SessionId = "missing" }).Value!.Status);
		Assert.IsType<BadRequestObjectResult>(controller.DeviceAuthPoll(new DeviceAuthPollRequest()).Result);
	}
}
