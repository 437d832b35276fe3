using Microsoft.AspNetCore.Builder;
using Microsoft.Web.Administration;
using TalleRex.Base.BaseProxy.Base;
using TalleRex.Base.BaseProxy.Base.Models;
using TalleRex.Base.BaseProxy.Configuration;
using TalleRex.Core.Providers.Web.IIs;
using TalleRex.Core.Server.Client;
using TalleRex.Providers.Base;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.Web;

namespace TalleRex.Tests.CoreServer;

/// <summary>
/// CynedexCloudFoldersProxy against Core.Server on loopback, reaching IIs10 as the cloud folders provider over a
/// temporary applicationHost.config (the Microsoft.Web.Administration stand-in) holding the WebDAV site, and a
/// temporary folder for the files.
/// </summary>
[Collection("IIs applicationHost")]
public class CloudFoldersControllerTests : IAsyncLifetime
{
	private const string Password = "s3cret";
	private readonly string _dir = Directory.CreateTempSubdirectory("iis10-cf-").FullName;
	private WebApplication _app = null!;
	private CynedexCloudFoldersProxy _proxy = null!;

	public async Task InitializeAsync()
	{
		var config = Path.Combine(_dir, "applicationHost.config");
		Environment.SetEnvironmentVariable(ServerManager.ConfigPathSetting, config);
		File.WriteAllText(config, "<configuration><system.applicationHost><sites>" +
			$"<site name=\"files.acme.test\" id=\"1\"><application path=\"/\"><virtualDirectory path=\"/\" physicalPath=\"{_dir}\" /></application></site>" +
			"</sites></system.applicationHost></configuration>");
		_app = TalleRex.Core.Server.Program.CreateApp(["--applicationName=TalleRex.Core.Server", "--urls", "http://127.0.0.1:0", "--Security:Password=" + Password]);
		await _app.StartAsync();
		_proxy = new CynedexCloudFoldersProxy();
		_proxy.Configure(new Config(_app.Urls.First() + "/", $"ProviderType={typeof(IIs10).AssemblyQualifiedName}"));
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
		public string Password => CloudFoldersControllerTests.Password;
		public string JwtToken => null!;
		public TimeSpan Timeout => TimeSpan.FromSeconds(30);
		public string ServerUrl => url;
		public RemoteServerSettings ServerSettings => new();
		public ServiceProviderSettingsSoapHeader Settings => new() { Settings = settings };
		public ServiceProviderSettings ProviderSettings => new(settings);
	}

	[Fact]
	public async Task A_folders_rules_set_on_the_WebDAV_site_are_read_back_and_a_second_set_replaces_them()
	{
		Assert.True(await _proxy.SetFolderWebDavRulesAsync("acme", "Docs", "files.acme.test",
			[new WebDavFolderRule { Users = ["ann", "ben"], Write = true }, new WebDavFolderRule { Roles = ["Sales"] }]));
		Assert.True(await _proxy.SetFolderWebDavRulesAsync("acme", "Plans", "files.acme.test", [new WebDavFolderRule { Users = ["ann"] }]));

		var docs = await _proxy.GetFolderWebDavRulesAsync("acme", "Docs", "files.acme.test");
		Assert.Equal([(["ann", "ben"], new string[0], true), (new string[0], ["Sales"], false)],
			docs.Select(r => (r.Users.ToArray(), r.Roles.ToArray(), r.Write)).ToArray());

		Assert.True(await _proxy.SetFolderWebDavRulesAsync("acme", "Docs", "files.acme.test", [new WebDavFolderRule { Roles = ["Staff"], Write = true }]));
		Assert.Equal(["Staff"], (await _proxy.GetFolderWebDavRulesAsync("acme", "Docs", "files.acme.test")).Single().Roles);

		await _proxy.DeleteAllWebDavRulesAsync("acme", "Docs", "files.acme.test");
		Assert.Empty(await _proxy.GetFolderWebDavRulesAsync("acme", "Docs", "files.acme.test"));
		Assert.Single(await _proxy.GetFolderWebDavRulesAsync("acme", "Plans", "files.acme.test"));
	}

	[Fact]
	public async Task Rules_for_a_storage_domain_with_no_site_are_not_set()
	{
		Assert.False(await _proxy.SetFolderWebDavRulesAsync("acme", "Docs", "nowhere.test", [new WebDavFolderRule { Users = ["ann"] }]));
		Assert.Empty(await _proxy.GetFolderWebDavRulesAsync("acme", "Docs", "nowhere.test"));
	}

	[Fact]
	public async Task A_folder_moves_with_its_files_under_a_new_parent_but_not_onto_a_taken_path()
	{
		Directory.CreateDirectory(Path.Combine(_dir, "acme", "Docs"));
		File.WriteAllText(Path.Combine(_dir, "acme", "Docs", "plan.txt"), "x");
		Directory.CreateDirectory(Path.Combine(_dir, "acme", "Taken"));

		await _proxy.MoveFolderAsync(Path.Combine(_dir, "acme", "Docs"), Path.Combine(_dir, "beta", "Papers"));

		Assert.True(File.Exists(Path.Combine(_dir, "beta", "Papers", "plan.txt")));
		Assert.False(Directory.Exists(Path.Combine(_dir, "acme", "Docs")));
		await Assert.ThrowsAnyAsync<Exception>(() => _proxy.MoveFolderAsync(Path.Combine(_dir, "beta", "Papers"), Path.Combine(_dir, "acme", "Taken")));
		Assert.True(Directory.Exists(Path.Combine(_dir, "beta", "Papers")));
	}
}
