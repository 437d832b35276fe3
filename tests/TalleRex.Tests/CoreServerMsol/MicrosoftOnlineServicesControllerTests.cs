using System.Net;
using Microsoft.AspNetCore.Builder;
using TalleRex.Base.BaseProxy.Base;
using TalleRex.Base.BaseProxy.Base.Models;
using TalleRex.Base.BaseProxy.Configuration;
using TalleRex.Core.Server.Client;
using TalleRex.Providers.Base;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBilling;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups;
using TalleRex.Providers.Base.MicrosoftOnlineServices.LogAnalytics;
using User = TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.MainOperations.User;
using TalleRex.Tests.CoreServer;

namespace TalleRex.Tests.CoreServerMsol;

/// <summary>
/// MicrosoftOnlineServicesProxy (002) against Core.Server on loopback: the call goes through
/// MicrosoftOnlineServicesController (068) to a recording IMicrosoftOnlineServices named in the Settings header.
/// </summary>
public class MicrosoftOnlineServicesControllerTests : IAsyncLifetime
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
		public string Password => MicrosoftOnlineServicesControllerTests.Password;
		public string JwtToken => null!;
		public TimeSpan Timeout => TimeSpan.FromSeconds(30);
		public string ServerUrl => url;
		public RemoteServerSettings ServerSettings => new();
		public ServiceProviderSettingsSoapHeader Settings => new() { Settings = settings };
		public ServiceProviderSettings ProviderSettings => new(settings);
	}

	private static object?[]? CallOf(string member) => (object?[]?)typeof(RecordingProvider).GetMethod(nameof(RecordingProvider.CallOf))!
		.MakeGenericMethod(RecordingMicrosoftOnlineServices.Type).Invoke(null, [member]);

	[Fact]
	public async Task GetRiskyUsers_ReachesTheProvider_WithSettingsAndIds()
	{
		typeof(RecordingProvider).GetMethod(nameof(RecordingProvider.SetAnswer))!.MakeGenericMethod(RecordingMicrosoftOnlineServices.Type)
			.Invoke(null, [nameof(IMicrosoftOnlineServices.GetRiskyUsers), new RiskyUsersModel { HasErrors = true, ErrorStatusCode = HttpStatusCode.TooManyRequests, ApiUrl = "https://graph.example.com/riskyUsers" }]);
		var proxy = new MicrosoftOnlineServicesProxy();
		proxy.Configure(new Config(_url, $"ProviderType={RecordingMicrosoftOnlineServices.Type.AssemblyQualifiedName}"));
		var tenant = Guid.NewGuid();

		RiskyUsersModel result = await proxy.GetRiskyUsersAsync(new OrganizationO365Settings { TenantId = tenant }, ["u-1", "u-2"]);

		object?[] args = CallOf(nameof(IMicrosoftOnlineServices.GetRiskyUsers))!;
		Assert.Equal(tenant, Assert.IsType<OrganizationO365Settings>(args[0]).TenantId);
		Assert.Equal(["u-1", "u-2"], (string[])args[1]!);
		Assert.Equal((true, HttpStatusCode.TooManyRequests, "https://graph.example.com/riskyUsers"), (result.HasErrors, result.ErrorStatusCode, result.ApiUrl));
	}

	private static void SetAnswer(string member, object? answer) => typeof(RecordingProvider).GetMethod(nameof(RecordingProvider.SetAnswer))!
		.MakeGenericMethod(RecordingMicrosoftOnlineServices.Type).Invoke(null, [member, answer]);

	private MicrosoftOnlineServicesProxy Proxy()
	{
		var proxy = new MicrosoftOnlineServicesProxy();
		proxy.Configure(new Config(_url, $"ProviderType={RecordingMicrosoftOnlineServices.Type.AssemblyQualifiedName}"));
		return proxy;
	}

	[Fact]
	public async Task GetAzurePlanUtilizationRecordsV2_ReachesTheProvider_AndTheRecordsComeBack()
	{
		SetAnswer(nameof(IMicrosoftOnlineServices.GetAzurePlanUtilizationRecordsV2), Task.FromResult(new[]
		{
			new UtilizationRecordAzurePlan { CustomerId = "c-1", Quantity = 2.5, Tags = new() { ["env"] = "prod" } }
		}));

		UtilizationRecordAzurePlan[] result = await Proxy().GetAzurePlanUtilizationRecordsV2Async("EUR", AzurePlanInvoicePeriod.Last);

		Assert.Equal(["EUR", AzurePlanInvoicePeriod.Last], CallOf(nameof(IMicrosoftOnlineServices.GetAzurePlanUtilizationRecordsV2))!);
		var record = Assert.Single(result);
		Assert.Equal(("c-1", 2.5, "prod"), (record.CustomerId, record.Quantity, record.Tags["env"]));
	}

	[Fact]
	public void ContactExistWithEmail_PostsToItsRoute_AndReturnsTheAnswer()
	{
		SetAnswer(nameof(IMicrosoftOnlineServices.ContactExistWithEmail), true);

		bool exists = Proxy().ContactExistWithEmail(new ExchangeOnlineCredentials(), "a@contoso.example");

		Assert.True(exists);
		Assert.Equal("a@contoso.example", CallOf(nameof(IMicrosoftOnlineServices.ContactExistWithEmail))![1]);
	}

	[Fact]
	public async Task GetLogAnalyticsWorkspaceTables_SendsTheWorkspaceByName_AndTheTablesComeBack()
	{
		SetAnswer(nameof(IMicrosoftOnlineServices.GetLogAnalyticsWorkspaceTables), new[] { new AzureLogAnalyticsTableItem { Name = "SecurityEvent" } });

		AzureLogAnalyticsTableItem[] tables = await Proxy().GetLogAnalyticsWorkspaceTablesAsync(new OrganizationO365Settings(), "rg-logs", "ws-1");

		Assert.Equal(["rg-logs", "ws-1"], CallOf(nameof(IMicrosoftOnlineServices.GetLogAnalyticsWorkspaceTables))![1..]);
		Assert.Equal("SecurityEvent", Assert.Single(tables).Name);
	}

	[Fact]
	public async Task EnrolM365BackupNotificationRecipient_HandsItsArgumentsToTheProvider_InTheProvidersOrder()
	{
		SetAnswer(nameof(IMicrosoftOnlineServices.EnrolM365BackupNotificationRecipientInternal),
			Task.FromResult(new M365BackupNotificationEnrolmentResult { Email = "ops@contoso.example", Succeeded = true }));

		var result = await Proxy().EnrolM365BackupNotificationRecipientAsync(new OrganizationO365Settings(), "code-1", "https://portal.example/cb", "ops@contoso.example");

		object?[] args = CallOf(nameof(IMicrosoftOnlineServices.EnrolM365BackupNotificationRecipientInternal))!;
		Assert.Equal(("ops@contoso.example", "https://portal.example/cb", "code-1"), (args[0], args[2], args[3]));
		Assert.IsType<OrganizationO365Settings>(args[1]);
		Assert.True(result.Succeeded);
	}

	[Fact]
	public void GetAADUsersFullData_PostsTheBareTenantId_AndTheUsersComeBack()
	{
		SetAnswer(nameof(IMicrosoftOnlineServices.GetAADUsersFullData), new[] { new User { Id = "u-1", UserPrincipalName = "ann@contoso.example" } });
		var tenant = Guid.NewGuid();

		User[] users = Proxy().GetAADUsersFullData(tenant);

		Assert.Equal(tenant, CallOf(nameof(IMicrosoftOnlineServices.GetAADUsersFullData))![0]);
		Assert.Equal("ann@contoso.example", Assert.Single(users).UserPrincipalName);
	}
}
