using Microsoft.AspNetCore.Builder;
using TalleRex.Base.BaseProxy.Base;
using TalleRex.Base.BaseProxy.Base.Models;
using TalleRex.Base.BaseProxy.Configuration;
using TalleRex.Core.Providers.SharePoint;
using TalleRex.Core.Server.Client;
using TalleRex.Providers.Base;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.OS;
using TalleRex.Providers.Base.SharePoint;

namespace TalleRex.Tests.CoreServer;

/// <summary>
/// The SharePoint proxies against Core.Server on loopback, reaching HostedSharePointServer, whose runspaces find the
/// SharePoint stand-in module (stubs/SharePoint.PowerShell) by PSModulePath, as README starts it; the farm in a temp file.
/// </summary>
[Collection("PowerShell module path")]
public class SharePointServerControllerTests : IAsyncLifetime
{
	private const string Password = "s3cret";
	private readonly string _farm = Path.Combine(Path.GetTempPath(), "sharepoint-" + Guid.NewGuid() + ".json");
	private string? _modulePath;
	private WebApplication _app = null!;
	private string _url = null!;

	public async Task InitializeAsync()
	{
		var root = AppContext.BaseDirectory;
		while (!Directory.Exists(Path.Combine(root, "stubs", "SharePoint.PowerShell")))
			root = Path.GetDirectoryName(root)!;
		_modulePath = Environment.GetEnvironmentVariable("PSModulePath");
		Environment.SetEnvironmentVariable("PSModulePath", Path.Combine(root, "stubs", "SharePoint.PowerShell"));
		Environment.SetEnvironmentVariable("SHAREPOINT_STUB_DATA", _farm);
		_app = TalleRex.Core.Server.Program.CreateApp(["--applicationName=TalleRex.Core.Server", "--urls", "http://127.0.0.1:0", "--Security:Password=" + Password]);
		await _app.StartAsync();
		_url = _app.Urls.First() + "/";
	}

	public async Task DisposeAsync()
	{
		await _app.DisposeAsync();
		Environment.SetEnvironmentVariable("PSModulePath", _modulePath);
		Environment.SetEnvironmentVariable("SHAREPOINT_STUB_DATA", null);
		File.Delete(_farm);
	}

	private sealed class Config(string url, params string[] settings) : IRemoteServerProxyConfiguration
	{
		public string Username => "server";
		public string Password => SharePointServerControllerTests.Password;
		public string JwtToken => null!;
		public TimeSpan Timeout => TimeSpan.FromSeconds(60);
		public string ServerUrl => url;
		public RemoteServerSettings ServerSettings => new();
		public ServiceProviderSettingsSoapHeader Settings => new() { Settings = settings };
		public ServiceProviderSettings ProviderSettings => new(settings);
	}

	private T Proxy<T>() where T : ServiceProxy, new()
	{
		var proxy = new T();
		proxy.Configure(new Config(_url, $"ProviderType={typeof(HostedSharePointServer).AssemblyQualifiedName}", "RootWebApplicationUri=http://sp.acme.test"));
		return proxy;
	}

	private static SharePointEnterpriseSiteCollection Site(string name) => new()
	{
		Url = "http://sp.acme.test/sites/" + name, Title = name.ToUpperInvariant(), Description = "of " + name, LocaleId = 1033,
		OwnerLogin = @"ACME\ann", OwnerEmail = "ann@acme.test",
	};

	[Fact]
	public async Task Site_collections_are_made_listed_given_a_quota_backed_up_deleted_and_restored()
	{
		var sp = Proxy<HostedSharePointServerEntProxy>();
		await sp.Enterprise_CreateSiteCollectionAsync(Site("sales"));
		await sp.Enterprise_CreateSiteCollectionAsync(Site("hr"));

		var listed = await sp.Enterprise_GetSiteCollectionsAsync();
		Assert.Equal(["http://sp.acme.test/sites/hr", "http://sp.acme.test/sites/sales"], listed.Select(s => s.Url));
		Assert.Equal(("SALES", @"ACME\ann", 1033), listed.Select(s => (s.Title, s.OwnerLogin, s.LocaleId)).Last());

		await sp.Enterprise_UpdateQuotasAsync("http://sp.acme.test/sites/sales", 100, 80);
		var sales = await sp.Enterprise_GetSiteCollectionAsync("http://sp.acme.test/sites/sales");
		Assert.Equal((100L, 80L), (sales.MaxSiteStorage, sales.WarningStorage));
		Assert.True(await sp.Enterprise_GetSiteCollectionSizeAsync(sales.Url) > 0);

		var backup = await sp.Enterprise_BackupSiteCollectionAsync(sales.Url, "sales.bak", true);
		Assert.Equal(".zip", Path.GetExtension(backup));
		await sp.Enterprise_DeleteSiteCollectionAsync(sales);
		Assert.Null(await sp.Enterprise_GetSiteCollectionAsync(sales.Url));

		await sp.Enterprise_RestoreSiteCollectionAsync(sales, backup);
		Assert.Equal((100L, "SALES"), ((await sp.Enterprise_GetSiteCollectionAsync(sales.Url)).MaxSiteStorage, (await sp.Enterprise_GetSiteCollectionAsync(sales.Url)).Title));
		File.Delete(backup);
	}

	[Fact]
	public async Task A_taken_url_and_an_empty_url_are_refused_and_a_quota_warning_may_not_pass_its_maximum()
	{
		var sp = Proxy<HostedSharePointServerEntProxy>();
		await sp.Enterprise_CreateSiteCollectionAsync(Site("sales"));

		await Assert.ThrowsAnyAsync<Exception>(() => sp.Enterprise_CreateSiteCollectionAsync(Site("sales")));
		var empty = Site("x");
		empty.Url = "";
		await Assert.ThrowsAnyAsync<Exception>(() => sp.Enterprise_CreateSiteCollectionAsync(empty));
		await Assert.ThrowsAnyAsync<Exception>(() => sp.Enterprise_UpdateQuotasAsync("http://sp.acme.test/sites/sales", 10, 20));
		Assert.Single(await sp.Enterprise_GetSiteCollectionsAsync());
	}

	[Fact]
	public async Task A_web_part_package_is_deployed_to_a_sites_web_application_and_a_groups_members_follow_its_list()
	{
		var sp = Proxy<SharePointServerProxy>();
		var package = Path.Combine(Path.GetTempPath(), "parts-" + Guid.NewGuid().ToString("N")[..6] + ".wsp");
		File.WriteAllText(package, "wsp");
		try
		{
			await sp.ExtendVirtualServerAsync(new SharePointSite { Name = "www.acme.test" });
			await sp.InstallWebPartsPackageAsync("http://www.acme.test", package);
			Assert.Equal([Path.GetFileName(package)], await sp.GetInstalledWebPartsAsync("http://www.acme.test"));
			await sp.DeleteWebPartsPackageAsync("http://www.acme.test", package);
			Assert.Empty(await sp.GetInstalledWebPartsAsync("http://www.acme.test"));

			await sp.CreateUserAsync(new SystemUser { Name = "ann", Properties = { ["Password"] = "Pa55word!" } });
			await sp.CreateUserAsync(new SystemUser { Name = "ben", Properties = { ["Password"] = "Pa55word!" } });
			await sp.CreateGroupAsync(new SystemGroup { Name = "editors", Properties = { ["Members"] = "ann,ben" } });
			await sp.UpdateGroupAsync(new SystemGroup { Name = "editors", Properties = { ["Description"] = "site editors", ["Members"] = "ben" } });
			var group = await sp.GetGroupAsync("editors");
			Assert.Equal(("site editors", "ben"), (group.Properties["Description"], group.Properties["Members"]));
			await Assert.ThrowsAnyAsync<Exception>(() => sp.CreateGroupAsync(new SystemGroup { Name = "ann" }));
		}
		finally
		{
			File.Delete(package);
		}
	}
}
