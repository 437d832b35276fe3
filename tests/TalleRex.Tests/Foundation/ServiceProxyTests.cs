using System.Net;
using System.Text;
using TalleRex.Base.BaseProxy.Base;
using TalleRex.Base.BaseProxy.Base.Models;
using TalleRex.Base.BaseProxy.Configuration;
using TalleRex.Providers.Base;
using TalleRex.Providers.Base.Common;

namespace TalleRex.Tests.Foundation;

/// <summary>040 ServiceProxy: what a call sends, and how each answer becomes an ApiResponse.</summary>
public class ServiceProxyTests
{
	private sealed class Answer(HttpStatusCode status, string body) : HttpMessageHandler
	{
		public HttpRequestMessage? Request;

		protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
		{
			Request = request;
			return Task.FromResult(new HttpResponseMessage(status) { Content = new StringContent(body, Encoding.UTF8, "application/json") });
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
		public ServiceProviderSettings ProviderSettings => new(["ProviderName=Dns", "ServiceID=7"]);
	}

	private sealed class Proxy : ServiceProxy
	{
		public Task<ApiResponse<int[]>> Call() => SendPostRequestAsync<int[], object>(EnviromentHelper.GetUri("Dns/GetZones"), new { zone = "a" });
	}

	private static (Proxy Proxy, Answer Handler) Make(HttpStatusCode status, string body, int serverId = 0)
	{
		var handler = new Answer(status, body);
		var proxy = new Proxy { ExternalHttpClient = new HttpClient(handler) };
		proxy.Configure(new Config { ServerSettings = new RemoteServerSettings { ServerId = serverId } });
		return (proxy, handler);
	}

	[Fact]
	public async Task Success_ReturnsTheData_AndTheCallCarriesCredentialsAndProviderSettings()
	{
		var (proxy, handler) = Make(HttpStatusCode.OK, "[1,2]");

		var response = await proxy.Call();

		Assert.True(response.IsSuccess);
		Assert.Equal(new[] { 1, 2 }, response.Data);
		Assert.Equal("http://server.test/api/Dns/GetZones", handler.Request!.RequestUri!.ToString());
		Assert.Equal("Basic", handler.Request.Headers.Authorization!.Scheme);
		var header = Newtonsoft.Json.JsonConvert.DeserializeObject<ServiceProviderSettingsSoapHeader>(handler.Request.Headers.GetValues("Settings").Single())!;
		Assert.Equal("Dns", new ServiceProviderSettings(header.Settings).ProviderName);
		Assert.Equal(7, new ServiceProviderSettings(header.Settings).ServiceID);
	}

	[Fact]
	public async Task ServerFailure_BecomesAFailedResponse_WhoseExceptionNamesTheRemoteFailure()
	{
		string body = Newtonsoft.Json.JsonConvert.SerializeObject(new FailedApiResponse
		{
			ExceptionType = "System.IO.IOException", ExceptionMessage = "disk full", AuditReference = "R9", UserErrorKind = "Quota"
		});
		var (proxy, _) = Make(HttpStatusCode.InternalServerError, body);

		var response = await proxy.Call();
		Exception ex = response.GetException();

		Assert.False(response.IsSuccess);
		Assert.Equal("System.IO.IOException: disk full", ex.Message);
		Assert.Equal("R9", ex.Data["AuditReference"]);
		Assert.Equal("Quota", TalleRex.Base.Exceptions.UserErrorKindResolver.Resolve(ex));
	}

	[Fact]
	public async Task Unauthorized_IsAnExpiredTokenForLogins_AndARefusedPasswordForServers()
	{
		var (login, _) = Make(HttpStatusCode.Unauthorized, "");
		Assert.Contains(typeof(InvalidTokenException).FullName!, (await login.Call()).GetException().Message);

		var (server, _) = Make(HttpStatusCode.Unauthorized, "", serverId: 3);
		string message = (await server.Call()).GetException().Message;
		Assert.Contains(typeof(InvalidServerPasswordException).FullName!, message);
		Assert.DoesNotContain("secret", message);
	}
}
