using System.Net;
using System.Net.Sockets;
using System.Text;
using Microsoft.AspNetCore.Builder;
using TalleRex.Base.BaseProxy.Base;
using TalleRex.Base.BaseProxy.Base.Models;
using TalleRex.Base.BaseProxy.Configuration;
using TalleRex.Core.Server.Client;
using TalleRex.Providers.Base;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.FTP;
using TalleRex.Providers.Base.Mail;
using TalleRex.Providers.Base.OS;
using TalleRex.Providers.Base.SharePoint;

namespace TalleRex.Tests.CoreServer;

/// <summary>
/// The FTPServer, MailServer and OperatingSystem proxies of 002 against Core.Server on loopback: each
/// call goes through its controller to a recording provider named in the Settings header. The
/// HostedSharePointServerEnt proxy is out of the build, so its route gets the body that proxy posts.
/// </summary>
public class ServerFamilyTests : IAsyncLifetime
{
	private const string Password = "s3cret";
	private WebApplication _app = null!;
	private string _url = null!;

	public async Task InitializeAsync()
	{
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		_url = $"http://localhost:{((IPEndPoint)probe.LocalEndpoint).Port}/";
		probe.Stop();
		_app = TalleRex.Core.Server.Program.CreateApp(["--applicationName=TalleRex.Core.Server", "--urls", _url, "--Security:Password=" + Password]);
		await _app.StartAsync();
	}

	public async Task DisposeAsync() => await _app.DisposeAsync();

	private sealed class Config(string url, params string[] settings) : IRemoteServerProxyConfiguration
	{
		public string Username => "server";
		public string Password => ServerFamilyTests.Password;
		public string JwtToken => null!;
		public TimeSpan Timeout => TimeSpan.FromSeconds(30);
		public string ServerUrl => url;
		public RemoteServerSettings ServerSettings => new();
		public ServiceProviderSettingsSoapHeader Settings => new() { Settings = settings };
		public ServiceProviderSettings ProviderSettings => new(settings);
	}

	private T Proxy<T, TProvider>() where T : ServiceProxy, new()
	{
		var proxy = new T();
		proxy.Configure(new Config(_url, $"ProviderType={typeof(TProvider).AssemblyQualifiedName}"));
		return proxy;
	}

	[Fact]
	public async Task FtpServer_GetSiteState_PostsTheBareSiteId()
	{
		RecordingProvider.SetAnswer<RecordingFtpServer>(nameof(IFtpServer.GetSiteState), ServerState.Stopped);

		ServerState state = await Proxy<FTPServerProxy, RecordingFtpServer>().GetSiteStateAsync("ftp-7");

		Assert.Equal(["ftp-7"], RecordingProvider.CallOf<RecordingFtpServer>(nameof(IFtpServer.GetSiteState))!);
		Assert.Equal(ServerState.Stopped, state);
	}

	[Fact]
	public async Task MailServer_CreateAccount_SendsTheAccountWithItsNamedSettings()
	{
		var account = new MailAccount { Name = "jdoe@example.com", MaxMailboxSize = 500, ForwardingAddresses = ["boss@example.com"], IceWarpAccountType = IceWarpAccountType.Imap };
		account["SpamFolder"] = "Junk";

		await Proxy<MailServerProxy, RecordingMailServer>().CreateAccountAsync(account);

		var sent = Assert.IsType<MailAccount>(Assert.Single(RecordingProvider.CallOf<RecordingMailServer>(nameof(IMailServer.CreateAccount))!));
		Assert.Equal(("jdoe@example.com", 500, IceWarpAccountType.Imap, "Junk"), (sent.Name, sent.MaxMailboxSize, sent.IceWarpAccountType, sent["SpamFolder"]));
		Assert.Equal(["boss@example.com"], sent.ForwardingAddresses);
	}

	[Fact]
	public async Task OperatingSystem_GetFilesPaged_ReachesTheProviderByParameterName()
	{
		RecordingProvider.SetAnswer<RecordingOperatingSystem>(nameof(IOperatingSystem.GetFilesPaged), new[] { new SystemFile { Name = "index.html", Size = 42 } });

		SystemFile[] files = await Proxy<OperatingSystemProxy, RecordingOperatingSystem>().GetFilesPagedAsync(@"C:\HostingSpaces\site1", 20, 10);

		Assert.Equal([@"C:\HostingSpaces\site1", 20, 10], RecordingProvider.CallOf<RecordingOperatingSystem>(nameof(IOperatingSystem.GetFilesPaged))!);
		Assert.Equal(("index.html", 42L), (Assert.Single(files).Name, files[0].Size));
	}

	[Fact]
	public async Task HostedSharePointServerEnt_UpdateQuotas_TakesTheProxysBodyByName()
	{
		using var client = new HttpClient();
		using var request = new HttpRequestMessage(HttpMethod.Post, _url + "HostedSharePointServerEnt/Enterprise_UpdateQuotas")
		{
			Content = new StringContent("{\"url\":\"https://sp.example.com/sites/sales\",\"maxSize\":5000000000,\"warningSize\":4000}", Encoding.UTF8, "application/json")
		};
		request.Headers.Authorization = new("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes("server:" + Password)));
		request.Headers.Add("Settings", Newtonsoft.Json.JsonConvert.SerializeObject(new ServiceProviderSettingsSoapHeader { Settings = [$"ProviderType={typeof(RecordingHostedSharePointServerEnt).AssemblyQualifiedName}"] }));

		using HttpResponseMessage response = await client.SendAsync(request);

		Assert.Equal(HttpStatusCode.OK, response.StatusCode);
		Assert.Equal(["https://sp.example.com/sites/sales", 5000000000L, 4000L], RecordingProvider.CallOf<RecordingHostedSharePointServerEnt>(nameof(IHostedSharePointServerEnt.Enterprise_UpdateQuotas))!);
	}
}
