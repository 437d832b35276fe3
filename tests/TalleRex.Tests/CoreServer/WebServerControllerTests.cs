using Microsoft.AspNetCore.Builder;
using Microsoft.Web.Administration;
using TalleRex.Base.BaseProxy.Base;
using TalleRex.Base.BaseProxy.Base.Models;
using TalleRex.Base.BaseProxy.Configuration;
using TalleRex.Core.Providers.Web.IIs;
using TalleRex.Core.Server.Client;
using TalleRex.Providers.Base;
using TalleRex.Providers.Base.Common;

namespace TalleRex.Tests.CoreServer;

/// <summary>
/// WebServerProxy against Core.Server on loopback, reaching IIs10 over a temporary applicationHost.config
/// through the Microsoft.Web.Administration stand-in.
/// </summary>
[Collection("IIs applicationHost")]
public class WebServerControllerTests : IAsyncLifetime
{
	private const string Password = "s3cret";
	private readonly string _dir = Directory.CreateTempSubdirectory("iis10-ws-").FullName;
	private WebApplication _app = null!;
	private string _url = null!;

	public async Task InitializeAsync()
	{
		Environment.SetEnvironmentVariable(ServerManager.ConfigPathSetting, Path.Combine(_dir, "applicationHost.config"));
		_app = TalleRex.Core.Server.Program.CreateApp(["--applicationName=TalleRex.Core.Server", "--urls", "http://127.0.0.1:0", "--Security:Password=" + Password]);
		await _app.StartAsync();
		_url = _app.Urls.First() + "/";
	}

	public async Task DisposeAsync()
	{
		await _app.DisposeAsync();
		Environment.SetEnvironmentVariable(ServerManager.ConfigPathSetting, null);
		Directory.Delete(_dir, true);
	}

	private sealed class Config(string url, params string[] settings) : IRemoteServerProxyConfiguration
	{
		public string Username => "server";
		public string Password => WebServerControllerTests.Password;
		public string JwtToken => null!;
		public TimeSpan Timeout => TimeSpan.FromSeconds(30);
		public string ServerUrl => url;
		public RemoteServerSettings ServerSettings => new();
		public ServiceProviderSettingsSoapHeader Settings => new() { Settings = settings };
		public ServiceProviderSettings ProviderSettings => new(settings);
	}

	[Fact]
	public async Task GetAllApplicationPools_CopiesEachPoolOfTheIisConfig()
	{
		File.WriteAllText(Path.Combine(_dir, "applicationHost.config"),
			"<configuration><system.applicationHost><applicationPools>" +
			"<add name=\"site1\" managedRuntimeVersion=\"v4.0\" managedPipelineMode=\"Classic\" autoStart=\"false\" state=\"Stopped\">" +
			"<processModel identityType=\"SpecificUser\" userName=\"web1\" /></add>" +
			"</applicationPools></system.applicationHost></configuration>");
		var proxy = new WebServerProxy();
		proxy.Configure(new Config(_url, $"ProviderType={typeof(IIs10).AssemblyQualifiedName}"));

		var pool = (await proxy.GetAllApplicationPoolsAsync()).Single();

		Assert.Equal(("site1", "SpecificUser", "web1", "v4.0", "Classic", false, "Stopped"),
			(pool.Name, pool.IdentityType, pool.UserName, pool.ManagedRuntimeVersion, pool.ManagedPipelineMode, pool.AutoStart, pool.State));
	}
}
