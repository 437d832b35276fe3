using System.Net;
using System.Text;
using Microsoft.AspNetCore.Builder;
using TalleRex.Base.BaseProxy.Base;
using TalleRex.Base.BaseProxy.Base.Models;
using TalleRex.Base.BaseProxy.Configuration;
using TalleRex.Core.Server.Client;
using TalleRex.Providers.Base;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.DomainRegistrar;
using TalleRex.Providers.Base.EmailSecurity;
using TalleRex.Providers.Base.FTP;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.Mail;
using TalleRex.Providers.Base.OS;
using TalleRex.Providers.Base.RemoteDesktopServices;
using TalleRex.Providers.Base.SharePoint;
using TalleRex.Providers.Base.Virtualization;
using TalleRex.Providers.Base.Virtualization.Replication;

namespace TalleRex.Tests.CoreServer;

/// <summary>
/// The Virtualization, EmailSecurity, DomainRegistrar, RemoteDesktopServices, Organizations, FTPServer, MailServer and
/// OperatingSystem proxies of 002 against Core.Server on
/// loopback: each call goes through its 068 controller to a recording provider named in the Settings
/// header, so a test sees the arguments as they reached the provider and the answer as it came back.
/// </summary>
[Collection("PowerShell module path")]
public class ProviderFamilyTests : IAsyncLifetime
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
		public string Password => ProviderFamilyTests.Password;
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
	public async Task Virtualization_GetVirtualMachineWithServerAndClusterName_ReachesTheProvider()
	{
		RecordingProvider.SetAnswer<RecordingVirtualization>(nameof(IVirtualizationServer.GetVirtualMachineWithServerAndClusterName),
			new VirtualMachine { VirtualMachineId = "vm-1", Name = "web01", CpuCores = 4 });

		VirtualMachine vm = await Proxy<VirtualizationServerProxy, RecordingVirtualization>()
			.GetVirtualMachineWithServerAndClusterNameAsync("vm-1", "host-a", "cluster-a");

		Assert.Equal(["vm-1", "host-a", "cluster-a"], RecordingProvider.CallOf<RecordingVirtualization>(nameof(IVirtualizationServer.GetVirtualMachineWithServerAndClusterName))!);
		Assert.Equal(("web01", 4), (vm.Name, vm.CpuCores));
	}

	[Fact]
	public async Task Virtualization_SetVmReplication_SendsTheReplicationSettings()
	{
		var replication = new VmReplication { Thumbprint = "AB12", VhdToReplicate = [@"C:\vm\disk0.vhdx"], ReplicaFrequency = ReplicaFrequency.Minutes5, AdditionalRecoveryPoints = 2 };

		await Proxy<VirtualizationServerProxy, RecordingVirtualization>().SetVmReplicationAsync("vm-1", "replica.example.com", replication);

		object?[] args = RecordingProvider.CallOf<RecordingVirtualization>(nameof(IVirtualizationServer.SetVmReplication))!;
		Assert.Equal(["vm-1", "replica.example.com"], args[..2]);
		var sent = Assert.IsType<VmReplication>(args[2]);
		Assert.Equal(("AB12", ReplicaFrequency.Minutes5, 2), (sent.Thumbprint, sent.ReplicaFrequency, sent.AdditionalRecoveryPoints));
		Assert.Equal([@"C:\vm\disk0.vhdx"], sent.VhdToReplicate);
	}

	[Fact]
	public async Task Virtualization_HyperV2016_IsLookedUp_AndWithoutAHyperVHostItsCmdletFails()
	{
		var proxy = Proxy<VirtualizationServerProxy, TalleRex.Core.Providers.Virtualization.HyperV.HyperV2016>();

		var ex = await Assert.ThrowsAnyAsync<Exception>(() => proxy.GetProcessorCoresNumberAsync(""));

		// The provider was made and cast (no look-up or IVirtualizationServer cast error); its first cmdlet then
		// fails: PowerShell can't open a runspace here (no PowerShell host deployed), or Get-VMHost is unknown.
		Assert.DoesNotContain("IVirtualizationServer", ex.Message);
		Assert.Matches("PowerShell|Get-VMHost", ex.Message);
	}

	[Fact]
	public async Task EmailSecurity_AddDomain_ReachesTheProvider()
	{
		RecordingProvider.SetAnswer<RecordingEmailSecurity>(nameof(IEmailSecurity.AddDomain), new EmailSecurityResult { Status = EmailSecurityStatus.InUse, Result = "exists" });

		EmailSecurityResult result = await Proxy<EmailSecurityProxy, RecordingEmailSecurity>()
			.AddDomainAsync("example.com", "pw", "admin@example.com", ["mx1.example.com", "mx2.example.com"]);

		object?[] args = RecordingProvider.CallOf<RecordingEmailSecurity>(nameof(IEmailSecurity.AddDomain))!;
		Assert.Equal(["example.com", "pw", "admin@example.com"], args[..3]);
		Assert.Equal(["mx1.example.com", "mx2.example.com"], (string[])args[3]!);
		Assert.Equal(EmailSecurityStatus.InUse, result.Status);
	}

	[Fact]
	public async Task DomainRegistrar_CheckDomain_ReachesTheProvider()
	{
		RecordingProvider.SetAnswer<RecordingDomainRegistrar>(nameof(IDomainRegistrar.CheckDomain), new DomainAvailableResult { Domain = "example.com", Available = true, Price = 12.5m });

		DomainAvailableResult result = await Proxy<DomainRegistrarProxy, RecordingDomainRegistrar>().CheckDomainAsync("example.com", true);

		Assert.Equal(["example.com", true], RecordingProvider.CallOf<RecordingDomainRegistrar>(nameof(IDomainRegistrar.CheckDomain))!);
		Assert.True(result.Available);
		Assert.Equal(12.5m, result.Price);
	}

	[Fact]
	public async Task RemoteDesktopServices_ApplyGpo_SendsTheServerSettingsAndCollection()
	{
		var settings = new RdsServerSettings();
		settings.Settings.Add(new RdsServerSetting { PropertyName = "LockScreenTimeout", PropertyValue = "600", ApplyUsers = true });

		await Proxy<RemoteDesktopServicesProxy, RecordingRemoteDesktopServices>().ApplyGpoAsync("org1", "sales", settings,
			new OrganizationO365Settings { TenantDefaultDomain = "contoso.example.com" }, new RdsCollection { Id = 7, Name = "sales" });

		object?[] args = RecordingProvider.CallOf<RecordingRemoteDesktopServices>(nameof(IRemoteDesktopServices.ApplyGpo))!;
		Assert.Equal(["org1", "sales"], args[..2]);
		var sent = Assert.Single(Assert.IsType<RdsServerSettings>(args[2]).Settings);
		Assert.Equal(("LockScreenTimeout", "600", false, true), (sent.PropertyName, sent.PropertyValue, sent.ApplyAdministrators, sent.ApplyUsers));
		Assert.Equal("contoso.example.com", Assert.IsType<OrganizationO365Settings>(args[3]).TenantDefaultDomain);
		Assert.Equal(7, Assert.IsType<RdsCollection>(args[4]).Id);
	}

	[Fact]
	public async Task Organizations_DoesSamAccountNameExistNotKnown_ReachesTheTwoArgumentOverload()
	{
		RecordingProvider.SetAnswer<RecordingOrganization>(nameof(IOrganization.DoesSamAccountNameExist) + "(knownObject)", true);

		bool exists = await Proxy<OrganizationsProxy, RecordingOrganization>().DoesSamAccountNameExistNotKnownAsync("jdoe", "CN=jdoe,OU=org1");

		Assert.True(exists);
		Assert.Equal(["jdoe", "CN=jdoe,OU=org1"], RecordingProvider.CallOf<RecordingOrganization>(nameof(IOrganization.DoesSamAccountNameExist) + "(knownObject)")!);
		Assert.Null(RecordingProvider.CallOf<RecordingOrganization>(nameof(IOrganization.DoesSamAccountNameExist)));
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

	/// <summary>HostedSharePointServerEntProxy is out of the build, so the route gets the body that proxy posts.</summary>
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
