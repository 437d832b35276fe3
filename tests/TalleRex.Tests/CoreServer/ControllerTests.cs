using Microsoft.AspNetCore.Builder;
using TalleRex.Base.BaseProxy.Base;
using TalleRex.Base.BaseProxy.Base.Models;
using TalleRex.Base.BaseProxy.Configuration;
using TalleRex.Core.Providers.DNS.SimpleDNS;
using TalleRex.Core.Providers.Statistics.Matomo;
using TalleRex.Core.Server.Client;
using TalleRex.Providers.Base;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.Web;
using TalleRex.Tests.Providers;

namespace TalleRex.Tests.CoreServer;

/// <summary>
/// The 002 proxies against Core.Server listening on loopback: each call goes through the 068 controller
/// to the provider that the Settings header names, and that provider talks to a loopback stand-in host.
/// </summary>
public class ControllerTests : IAsyncLifetime
{
	private const string Password = "s3cret";
	private WebApplication _app = null!;
	private string _url = null!;

	public async Task InitializeAsync()
	{
		_app = TalleRex.Core.Server.Program.CreateApp(["--applicationName=TalleRex.Core.Server", "--urls", "http://127.0.0.1:0", "--Security:Password=" + Password]);
		await _app.StartAsync();
		_url = _app.Urls.First() + "/";
	}

	public async Task DisposeAsync() => await _app.DisposeAsync();

	private sealed class Config(string url, params string[] settings) : IRemoteServerProxyConfiguration
	{
		public string Username => "server";
		public string Password => ControllerTests.Password;
		public string JwtToken => null!;
		public TimeSpan Timeout => TimeSpan.FromSeconds(30);
		public string ServerUrl => url;
		public RemoteServerSettings ServerSettings => new();
		public ServiceProviderSettingsSoapHeader Settings => new() { Settings = settings };
		public ServiceProviderSettings ProviderSettings => new(settings);
	}

	private T Proxy<T>(Type provider, params string[] settings) where T : ServiceProxy, new()
	{
		var proxy = new T();
		proxy.Configure(new Config(_url, [$"ProviderType={provider.AssemblyQualifiedName}", .. settings]));
		return proxy;
	}

	[Fact]
	public async Task DnsServer_ZoneExists_AsksTheSimpleDnsHost()
	{
		using var host = new LoopbackHost(_ => (200, "{}", "application/json"));

		bool exists = await Proxy<DNSServerProxy>(typeof(SimpleDnsPlus), "SimpleDnsUrl=" + host.Url).ZoneExistsAsync("example.com");

		Assert.True(exists);
		Assert.Equal("/v2/zones/example.com", host.Requests.Single().PathAndQuery);
	}

	[Fact]
	public async Task StatisticsServer_GetSites_ReadsTheMatomoHostsSites()
	{
		using var host = new LoopbackHost(_ => (200, "[{\"idsite\":\"5\",\"name\":\"example.com\"}]", "application/json"));

		string[] sites = await Proxy<StatisticsServerProxy>(typeof(MatomoProvider), "MatomoUrl=" + host.Url, "TokenAuth=t").GetSitesAsync();

		Assert.Equal(["example.com"], sites);
	}

	[Fact]
	public async Task AutoDiscovery_IsInstalled_AsksTheNamedProvider()
	{
		// The Enterprise Server names a provider as "Type, Assembly".
		string name = $"{typeof(MatomoProvider).FullName}, {typeof(MatomoProvider).Assembly.GetName().Name}";

		var result = await Proxy<AutoDiscoveryProxy>(typeof(MatomoProvider)).IsInstalledAsync(name);

		Assert.True(result.IsSuccess);
		Assert.True(result.Value);
	}

	[Fact]
	public async Task AutoDiscovery_IsInstalled_FindsAProviderNamedWithItsVersionAndKey()
	{
		var result = await Proxy<AutoDiscoveryProxy>(typeof(MatomoProvider)).IsInstalledAsync(typeof(MatomoProvider).AssemblyQualifiedName!);

		Assert.True(result.IsSuccess);
		Assert.True(result.Value);
	}

	[Fact]
	public async Task AProviderTypeThatDoesNotResolve_IsThrownToTheCaller()
	{
		var proxy = new DNSServerProxy();
		proxy.Configure(new Config(_url, "ProviderType=TalleRex.Core.Providers.DNS.Nowhere.NoDns, TalleRex.Core.Providers.DNS.Nowhere"));

		var ex = await Assert.ThrowsAnyAsync<Exception>(() => proxy.GetZonesAsync());

		Assert.Contains("could not be resolved", ex.Message);
	}

	[Fact]
	public async Task CynedexCloudFolders_RulesSetThroughTheProxy_AreReadBackFromTheProvider()
	{
		var proxy = Proxy<CynedexCloudFoldersProxy>(typeof(RecordingCloudFolders));
		var rule = new WebDavFolderRule { Users = ["jane"], Roles = ["Sales"], Write = true };

		Assert.True(await proxy.SetFolderWebDavRulesAsync("org1", "Docs", "files.example.com", [rule]));
		WebDavFolderRule[] read = await proxy.GetFolderWebDavRulesAsync("org1", "Docs", "files.example.com");

		Assert.Equal(["jane"], read.Single().Users);
		Assert.Equal(["Sales"], read.Single().Roles);
		Assert.True(read.Single().Write);
	}

	[Fact]
	public async Task CynedexCloudFolders_SiteExists_SendsTheBareSiteId()
	{
		var proxy = Proxy<CynedexCloudFoldersProxy>(typeof(RecordingCloudFolders));

		Assert.True(await proxy.SiteExistsAsync("webdav"));
		Assert.False(await proxy.SiteExistsAsync("other"));
	}

	[Fact]
	public async Task AProviderOfAnotherKind_IsThrownToTheCaller()
	{
		// Matomo is a statistics provider, not a database server.
		var proxy = Proxy<DatabaseServerProxy>(typeof(MatomoProvider));

		await Assert.ThrowsAnyAsync<Exception>(() => proxy.DatabaseExistsAsync("db1"));
	}

	[Fact]
	public async Task TheHomePage_IsTheServerInfoPage()
	{
		using var client = new HttpClient();

		string page = await client.GetStringAsync(_url);

		Assert.Contains("TalleRex Server", page);
		Assert.Contains(Environment.MachineName, page);
	}
}
