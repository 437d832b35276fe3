using Microsoft.AspNetCore.Builder;
using Newtonsoft.Json.Linq;
using TalleRex.Base.BaseProxy.Base;
using TalleRex.Base.BaseProxy.Base.Models;
using TalleRex.Base.BaseProxy.Configuration;
using TalleRex.Core.Providers.Wsus;
using TalleRex.Core.Providers.Wsus.Console.Const;
using TalleRex.Core.Server.Client;
using TalleRex.Providers.Base;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.Wsus;

namespace TalleRex.Tests.CoreServer;

/// <summary>
/// WsusProxy against Core.Server on loopback, reaching WsusServer, whose WsusConsoleClient starts the WSUS console
/// stand-in (stubs/TalleRex.Core.Providers.Wsus.Console) over a temporary data file.
/// </summary>
public class WsusControllerTests : IAsyncLifetime
{
	private const string Password = "s3cret";
	private readonly string _data = Path.Combine(Directory.CreateTempSubdirectory("wsus-").FullName, "wsus.json");
	private WebApplication _app = null!;
	private string _url = null!;

	public async Task InitializeAsync()
	{
		Environment.SetEnvironmentVariable("WSUS_CONSOLE_DATA", _data);
		_app = TalleRex.Core.Server.Program.CreateApp(["--applicationName=TalleRex.Core.Server", "--urls", "http://127.0.0.1:0", "--Security:Password=" + Password]);
		await _app.StartAsync();
		_url = _app.Urls.First() + "/";
	}

	public async Task DisposeAsync()
	{
		await _app.DisposeAsync();
		Environment.SetEnvironmentVariable("WSUS_CONSOLE_DATA", null);
		Directory.Delete(Path.GetDirectoryName(_data)!, true);
	}

	private sealed class Config(string url, params string[] settings) : IRemoteServerProxyConfiguration
	{
		public string Username => "server";
		public string Password => WsusControllerTests.Password;
		public string JwtToken => null!;
		public TimeSpan Timeout => TimeSpan.FromSeconds(60);
		public string ServerUrl => url;
		public RemoteServerSettings ServerSettings => new();
		public ServiceProviderSettingsSoapHeader Settings => new() { Settings = settings };
		public ServiceProviderSettings ProviderSettings => new(settings);
	}

	private SyncAutopilotComputerGroupsResult Sync(string updates, bool installPurview = false)
	{
		File.WriteAllText(_data, "{'Groups':[{'Id':'a0a08746-4dbe-4a37-9adf-9e7652c0b421','Name':'All Computers'}]," +
			"'Computers':[{'Id':'pc1-id','FullDomainName':'pc1.contoso.local','OSDescription':'Windows 11 Pro'}],'Updates':" + updates + "}");
		var proxy = new WsusProxy();
		proxy.Configure(new Config(_url, $"ProviderType={typeof(WsusServer).AssemblyQualifiedName}", "AutopilotRootComputerGroup=Autopilot"));
		return proxy.SyncAutopilotComputerGroups(new WsusAutopilotComputerGroups
		{
			Orgs = [new WsusAutopilotOrg { Name = "Contoso", Settings = [new WsusAutopilotSetting { Name = "Ring1", Computers = ["pc1.contoso.local"], InstallPurviewInfoProtection = installPurview }] }]
		});
	}

	[Fact]
	public void SyncAutopilotComputerGroups_MakesTheOrganisationsGroupsOnTheWsusServer_AndPutsItsComputerInThem()
	{
		Sync($"[{{'Id':'{TalleRexPackages.PurviewInfoProtection}','Title':'Purview'}}]");

		var wsus = JObject.Parse(File.ReadAllText(_data));
		var groups = wsus["Groups"]!.ToDictionary(g => (string)g["Name"]!, g => (string?)g["ParentId"]);
		string Id(string name) => (string)wsus["Groups"]!.Single(g => (string)g["Name"]! == name)["Id"]!;
		Assert.Equal((Id("All Computers"), Id("Autopilot"), Id("Contoso")), (groups["Autopilot"], groups["Contoso"], groups["Ring1"]));
		var computerGroups = wsus["Computers"]![0]!["ComputerTargetGroupIds"]!.Select(x => (string)x!).ToArray();
		Assert.Equal(new[] { Id("Ring1"), Id("Windows 11") }.Order(), computerGroups.Order());
		Assert.Equal(Id("Ring1"), (string)wsus["Approvals"]!.Single()["TargetGroupId"]!);
	}

	[Fact]
	public void A_setting_that_installs_Purview_approves_the_package_for_its_group()
	{
		Sync($"[{{'Id':'{TalleRexPackages.PurviewInfoProtection}','Title':'Purview'}}]", installPurview: true);

		var approval = JObject.Parse(File.ReadAllText(_data))["Approvals"]!.Single();
		Assert.True((bool)approval["IsApproved"]!);
	}

	[Fact]
	public void AnUnpublishedPurviewPackage_FailsOnTheConsole_AndIsOneWarningOfTheSyncLog()
	{
		var result = Sync("[]");

		Assert.Contains(result.Log.Records, r => r.Level == ExternalLogLevel.Warning && r.Message.Contains("is not published on this WSUS server"));
		Assert.DoesNotContain(result.Log.Records, r => r.Level == ExternalLogLevel.Error);
		Assert.Empty(JObject.Parse(File.ReadAllText(_data))["Approvals"]!);
	}
}
