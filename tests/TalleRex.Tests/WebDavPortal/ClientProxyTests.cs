using System.Net;
using System.Text;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebDavPortal.Client.ApiProxies;
using TalleRex.Core.WebDavPortal.Controllers;
using TalleRex.Core.WebDavPortal.Dto.Auth;
using TalleRex.Core.WebDavPortal.Shared.Exceptions;

namespace TalleRex.Tests.WebDavPortal;

/// <summary>The WebDavPortal client's proxies: the requests they send to the server's api/[controller]/[action] routes, and how they read the answers.</summary>
public class ClientProxyTests
{
	[Fact]
	public void EveryControllerInterface_HasTheProxyThatTheClientsStartLooksFor()
	{
		// Program.cs: "I" + Name + "Controller" in TalleRex.Core.WebDavPortal.Controllers -> ApiProxies.NameProxy, or start-up throws.
		var interfaces = typeof(IAuthController).Assembly.GetTypes()
			.Where(t => t.IsInterface && t.Namespace == "TalleRex.Core.WebDavPortal.Controllers").ToArray();

		Assert.NotEmpty(interfaces);
		foreach (var item in interfaces)
		{
			var name = $"TalleRex.Core.WebDavPortal.Client.ApiProxies.{string.Join("", item.Name.Skip(1).SkipLast(10))}Proxy";
			var proxy = typeof(ProxyBase<>).Assembly.GetType(name);
			Assert.True(proxy != null && item.IsAssignableFrom(proxy), $"{item.Name} has no proxy");
		}
	}

	[Fact]
	public async Task Arguments_GoAsOneJsonObjectToTheControllersActionRoute()
	{
		var server = new FakeServer(HttpStatusCode.OK, """{"MinimumLength":12}""");

		var policy = await new AuthProxy(server, new TestNavigation()).GetPasswordPolicy("ann", "123456");

		Assert.Equal("http://portal.test/api/Auth/GetPasswordPolicy", server.Request!.RequestUri!.ToString());
		Assert.Equal(HttpMethod.Post, server.Request.Method);
		Assert.Equal("""{"userName":"ann","code":"123456"}""", server.Body);
		Assert.NotNull(policy);
	}

	[Fact]
	public async Task BadRequest_ThrowsTheServersValidationErrors()
	{
		var server = new FakeServer(HttpStatusCode.BadRequest, "{}");

		await Assert.ThrowsAsync<BadRequestException>(() => new AuthProxy(server, new TestNavigation()).Login(new LoginModel()));
	}

	[Fact]
	public async Task ServerError_ThrowsTheServersApiException()
	{
		var server = new FakeServer(HttpStatusCode.InternalServerError, "{}");

		await Assert.ThrowsAsync<ApiException>(() => new UsersProxy(server, new TestNavigation()).GetMfaStatus());
	}

	[Fact]
	public async Task NoContent_IsNullWhereTheResultMayBeNull_AndAnErrorElsewhere()
	{
		var server = new FakeServer(HttpStatusCode.NoContent, "");

		Assert.Null(await new AccountProxy(server, new TestNavigation()).GetScreenConnectUrl(Guid.NewGuid()));
		await Assert.ThrowsAsync<Exception>(() => new AccountProxy(server, new TestNavigation()).GetScreenConnectDevices());
	}

	[Fact]
	public async Task Cancellable_CallsTheSameActionUnderTheCallersToken()
	{
		var server = new FakeServer(HttpStatusCode.OK, "{}");
		var proxy = new ConnectWiseTicketsProxy(server, new TestNavigation());
		using var cancel = new CancellationTokenSource();

		await proxy.Cancellable(c => c.GetTicketCounts("printer"), cancel.Token)!;
		Assert.Equal("/api/ConnectWiseTickets/GetTicketCounts", server.Request!.RequestUri!.AbsolutePath);
		Assert.Equal("\"printer\"", server.Body);

		cancel.Cancel();
		await Assert.ThrowsAnyAsync<OperationCanceledException>(() => proxy.Cancellable(c => c.GetTicketCounts("printer"), cancel.Token)!);
	}

	private sealed class TestNavigation : NavigationManager
	{
		public TestNavigation() => Initialize("http://portal.test/", "http://portal.test/");
	}

	/// <summary>Answers every request with one status and body, and keeps the last request.</summary>
	private sealed class FakeServer(HttpStatusCode status, string answer) : HttpMessageHandler, TalleRex.Core.WebDavPortal.Client.ApiProxies.IHttpClientFactory
	{
		public HttpRequestMessage? Request { get; private set; }
		public string? Body { get; private set; }

		public HttpClient CreateClient() => new(this, false) { BaseAddress = new Uri("http://portal.test/") };

		protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
		{
			// Like the network, a cancelled call gets no answer.
			cancellationToken.ThrowIfCancellationRequested();
			Request = request;
			Body = request.Content == null ? null : await request.Content.ReadAsStringAsync(cancellationToken);
			return new HttpResponseMessage(status) { Content = new StringContent(answer, Encoding.UTF8, "application/json") };
		}
	}
}
