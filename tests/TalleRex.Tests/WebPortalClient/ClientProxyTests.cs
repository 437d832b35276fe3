using System.Net;
using Newtonsoft.Json.Linq;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.ApiProxies;
using TalleRex.Core.WebPortal.Controllers;

namespace TalleRex.Tests.WebPortalClient;

/// <summary>The WebPortal client's proxies: the requests they send to the server's api/[controller]/[action] routes.</summary>
public class ClientProxyTests
{
	[Fact]
	public async Task Arguments_GoAsOneJsonObjectToTheControllersActionRoute()
	{
		var server = new FakeServer(HttpStatusCode.OK, "[]");

		await new AuditLogProxy(server, new TestNavigation()).GetAuditLogItems("Users", "Create");

		var request = Assert.Single(server.Requests);
		Assert.Equal(HttpMethod.Post, request.Method);
		Assert.Equal("http://portal.test/api/AuditLog/GetAuditLogItems", request.RequestUri!.ToString());
		var body = JObject.Parse(server.Body!);
		Assert.Equal("Users", (string?)body["sourceName"]);
		Assert.Equal("Create", (string?)body["taskName"]);
	}

	[Fact]
	public async Task ProxiesOfAnArea_PostBelowTheAreaOfTheirControllersNamespace()
	{
		var server = new FakeServer(HttpStatusCode.OK, "null");

		await new TalleRex.Core.WebPortal.Client.ApiProxies.Documentation.DocLinkedNotesProxy(server, new TestNavigation())
			.UnlinkNote(1, 2, default, 3);

		Assert.Equal("http://portal.test/api/Documentation/DocLinkedNotes/UnlinkNote", Assert.Single(server.Requests).RequestUri!.ToString());
	}

	[Fact]
	public async Task Unauthorized_SendsTheUserToLoginWithTheWayBack()
	{
		var navigation = new TestNavigation("http://portal.test/audit-log");

		await Assert.ThrowsAsync<UnauthorizedAccessException>(() =>
			new AuditLogProxy(new FakeServer(HttpStatusCode.Unauthorized, ""), navigation).GetAuditLogSources());

		Assert.Equal("http://portal.test/auth/login?returnUrl=%2Faudit-log", navigation.Uri);
	}

	[Fact]
	public void EveryProxy_IsRegisteredForItsControllerInterface()
	{
		var registered = Program.ControllerProxies().ToDictionary(p => p.Proxy, p => p.Controller);

		Assert.Equal(typeof(IAuthController), registered[typeof(AuthProxy)]);
		var proxies = typeof(ProxyBase<>).Assembly.GetTypes()
			.Where(t => !t.IsAbstract && t.BaseType is { IsGenericType: true } b && b.GetGenericTypeDefinition() == typeof(ProxyBase<>));
		foreach (var proxy in proxies)
			Assert.True(registered.ContainsKey(proxy), $"{proxy.FullName} is not registered");
	}
}
