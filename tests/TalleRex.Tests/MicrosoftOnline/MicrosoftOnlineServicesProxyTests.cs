using System.Net;
using System.Text;
using TalleRex.Base.BaseProxy.Base.Models;
using TalleRex.Base.BaseProxy.Configuration;
using TalleRex.Core.Server.Client;
using TalleRex.Providers.Base;
using TalleRex.Providers.Base.Common;

namespace TalleRex.Tests.MicrosoftOnline;

/// <summary>002 MicrosoftOnlineServicesProxy: the route and body a Teams Direct Routing call posts, and the reply it reads.</summary>
public class MicrosoftOnlineServicesProxyTests
{
	private sealed class Answer(string body) : HttpMessageHandler
	{
		public HttpRequestMessage? Request;
		public string? Sent;

		protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
		{
			Request = request;
			Sent = await request.Content!.ReadAsStringAsync(cancellationToken);
			return new HttpResponseMessage(HttpStatusCode.OK) { Content = new StringContent(body, Encoding.UTF8, "application/json") };
		}
	}

	private sealed class Config : IRemoteServerProxyConfiguration
	{
		public string Username => "server";
		public string Password => "secret";
		public string JwtToken => null!;
		public TimeSpan Timeout => TimeSpan.FromSeconds(5);
		public string ServerUrl => "http://server.test/api";
		public RemoteServerSettings ServerSettings { get; init; } = new();
		public ServiceProviderSettingsSoapHeader Settings => new() { Settings = [] };
		public ServiceProviderSettings ProviderSettings => new(["ProviderName=MicrosoftOnline", "ServiceID=3"]);
	}

	private static (MicrosoftOnlineServicesProxy Proxy, Answer Handler) Make(string reply)
	{
		var handler = new Answer(reply);
		var proxy = new MicrosoftOnlineServicesProxy { ExternalHttpClient = new HttpClient(handler) };
		proxy.Configure(new Config());
		return (proxy, handler);
	}

	[Fact]
	public void CreateTeamsPstnGateway_PostsTenantAndDomainTogether_AndReadsTheGatewayBack()
	{
		var (proxy, handler) = Make("{\"Identity\":\"sbc.contoso.example\",\"SipSignalingPort\":5067,\"Enabled\":true}");

		var gateway = proxy.CreateTeamsPstnGateway("t-1", "sbc.contoso.example");

		Assert.Equal("http://server.test/api/MicrosoftOnlineServices/CreateTeamsPstnGateway", handler.Request!.RequestUri!.ToString());
		var sent = Newtonsoft.Json.Linq.JObject.Parse(handler.Sent!);
		Assert.Equal(("t-1", "sbc.contoso.example"), ((string)sent["tenantId"]!, (string)sent["sbcDomain"]!));
		Assert.Equal(("sbc.contoso.example", 5067, true), (gateway.Identity, gateway.SipSignalingPort, gateway.Enabled));
	}

	[Fact]
	public async Task VoicePolicySnapshot_PostsTheTenantIdAsABareString_AndReadsNestedRoutes()
	{
		var (proxy, handler) = Make("{\"Reachable\":true,\"VoiceRoutes\":[{\"Identity\":\"r1\",\"Priority\":2,\"OnlinePstnUsages\":[\"US\"]}]}");

		var snapshot = await proxy.GetTeamsTenantVoicePolicySnapshotAsync("t-1");

		Assert.Equal("\"t-1\"", handler.Sent);
		Assert.True(snapshot.Reachable);
		Assert.Equal(("r1", 2, "US"), (snapshot.VoiceRoutes[0].Identity, snapshot.VoiceRoutes[0].Priority, snapshot.VoiceRoutes[0].OnlinePstnUsages.Single()));
	}

	[Fact]
	public void AutopilotProfilesCount_PostsTheSettingsThemselvesAsTheBody_AndReadsTheCount()
	{
		var (proxy, handler) = Make("{\"Count\":7,\"HasErrors\":false}");
		var tenant = Guid.NewGuid();

		var result = proxy.GetWindowsAutopilotProfilesCount(new TalleRex.Providers.Base.HostedSolution.OrganizationO365Settings { TenantId = tenant });

		Assert.EndsWith("/MicrosoftOnlineServices/GetWindowsAutopilotProfilesCount", handler.Request!.RequestUri!.ToString());
		var sent = Newtonsoft.Json.Linq.JObject.Parse(handler.Sent!);
		Assert.Equal((tenant, (Newtonsoft.Json.Linq.JToken?)null), ((Guid)sent["TenantId"]!, sent["settings"]));
		Assert.Equal(7, result.Count);
	}
}
