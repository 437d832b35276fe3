using System.Reflection;
using System.Security.Claims;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Base.Access;
using TalleRex.Core.WebDavPortal.Server.Common;
using TalleRex.Core.WebDavPortal.Server.Services;
using TalleRex.EnterpriseServer.Base.WindowsAgent;
using TalleRex.EnterpriseServer.Base.WindowsAgent.ScreenConnect;
using TalleRex.EnterpriseServer.ClientBuiltin;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.WindowsAgent;
using TalleRex.Providers.Base.HostedSolution;
using ScreenConnectController = TalleRex.WebDavPortal.Controllers.Api.v2.ScreenConnectController;

namespace TalleRex.Tests.WebDavPortal;

/// <summary>The WebDavPortal server's ScreenConnect side over the in-memory ScreenConnect host stand-in.</summary>
public class ScreenConnectTests
{
	/// <summary>Answers each call by its method name from the given table (null otherwise) and records the calls.</summary>
	public class Answers<T> : DispatchProxy where T : class
	{
		public List<(string Name, object?[] Args)> Calls { get; } = new();
		private Dictionary<string, object?> _answers = new();

		public static T Create(Dictionary<string, object?> answers, out Answers<T> recorder)
		{
			var proxy = Create<T, Answers<T>>();
			recorder = (Answers<T>)(object)proxy;
			recorder._answers = answers;
			return proxy;
		}

		protected override object? Invoke(MethodInfo? targetMethod, object?[]? args)
		{
			Calls.Add((targetMethod!.Name, args ?? Array.Empty<object?>()));
			return _answers.GetValueOrDefault(targetMethod.Name);
		}
	}

	private static readonly Guid DeviceGuid = Guid.NewGuid();

	/// <summary>A device whose agent settings point at a ScreenConnect server of its own (a fresh URL per test).</summary>
	private static (IProxyProvider Proxies, Answers<IWindowsAgentController> Agent, SCHostInterface Sc) Device(params (string, object?)[] answers)
	{
		string url = $"https://sc-{Guid.NewGuid():N}.example.test";
		var settings = new WinAgentSettings();
		settings[WinAgentSettingsKey.ScreenConnectUrl].StringValue = url;
		settings[WinAgentSettingsKey.ScreenConnectUserName].StringValue = "host";
		settings[WinAgentSettingsKey.ScreenConnectPassword].StringValue = "pw";
		var table = answers.ToDictionary(x => x.Item1, x => x.Item2);
		table["GetWinAgentSettingsByDeviceGuid"] = settings;
		var agent = new esWindowsAgent(Answers<IWindowsAgentController>.Create(table, out var recorder), null!, null!, new SecurityContext(), null!, null!, null!, null!);
		var proxies = Answers<IProxyProvider>.Create(new() { ["get_WindowsAgent"] = agent }, out _);
		return (proxies, recorder, new SCHostInterface(url, "host", "pw"));
	}

	[Fact]
	public async Task V2GetClientId_FindsTheDevicesSessionAndStoresItsIdOnTheDevice()
	{
		var (proxies, agent, sc) = Device();
		sc.CreateAccessSessionMSI("org1-PC-7", ["org1 - Default"]);
		string sessionId = sc.FindSessions("org1-PC-7").Single().SessionID;
		var controller = new ScreenConnectController(new ScreenConnectManager(proxies), proxies)
		{
			ControllerContext = new ControllerContext { HttpContext = new DefaultHttpContext { User = new ClaimsPrincipal(new ClaimsIdentity([new Claim("DeviceGuid", DeviceGuid.ToString())])) } },
		};

		var result = await controller.GetClientId("org1-pc-7");

		Assert.Equal(sessionId, result.ClientId);
		Assert.Equal(new object?[] { DeviceGuid, sessionId }, agent.Calls.Single(c => c.Name == "UpdateScreenConnectId").Args);
	}

	[Fact]
	public async Task ConnectUrl_IsAHostPassForTheDevicesSession_OnlyForAccountsOnItsRemoteAccessList()
	{
		var device = new DeviceInfoBase { ID = 9 };
		var (proxies, _, sc) = Device(("GetDevice", device), ("GetDeviceRemoteAccessUsers", new[] { new OrganizationUser { AccountId = 5 } }));
		sc.CreateAccessSessionMSI("org1-PC-7", ["org1 - Default"]);
		string sessionId = sc.FindSessions("org1-PC-7").Single().SessionID;
		device.Info = $$$"""{"SystemInfo":{"ScreenConnectID":"{{{sessionId}}}"}}""";
		var manager = new ScreenConnectManager(proxies);

		string url = await manager.GetScreenConnectUrlAsync(DeviceGuid, 5, "");

		Assert.Contains(sessionId, url);
		await Assert.ThrowsAsync<ForbiddenAccessException>(() => manager.GetScreenConnectUrlAsync(DeviceGuid, 6, ""));
	}

	[Fact]
	public async Task ConnectUrl_ForAnEndedSession_AsksTheDeviceToReinstallTheClient()
	{
		var device = new DeviceInfoBase { ID = 9 };
		var (proxies, agent, sc) = Device(("GetDevice", device), ("GetDeviceRemoteAccessUsers", new[] { new OrganizationUser { AccountId = 5 } }));
		sc.CreateAccessSessionMSI("org1-PC-7", ["org1 - Default"]);
		var session = sc.FindSessions("org1-PC-7").Single();
		device.Info = $$$"""{"SystemInfo":{"ScreenConnectID":"{{{session.SessionID}}}"}}""";
		ScreenConnectManager.EndSession(new TalleRex.Providers.Base.Common.ExternalLog(), "org1-PC-7", sc);

		var ex = await Assert.ThrowsAsync<Exception>(() => new ScreenConnectManager(proxies).GetScreenConnectUrlAsync(DeviceGuid, 5, ""));

		Assert.StartsWith("Session not found. Command to reinstall", ex.Message);
		Assert.Equal(new object?[] { 9 }, agent.Calls.Single(c => c.Name == "ReinstallScreenConnectClient").Args);
	}
}
