using System.Net;
using System.Net.Sockets;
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

namespace TalleRex.Tests.CoreServer;

/// <summary>
/// The FTPServer, MailServer and OperatingSystem proxies of 002 against Core.Server on loopback: each
/// call goes through its controller to a recording provider named in the Settings header.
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
}
