using System.Net;
using System.Security.Claims;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.Testing;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.EnterpriseServer.Base.Tasks;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// The anonymous client audit-log endpoint: one rate-limit bucket per user or address, the
/// server's start applying the limit, anonymous severity capped and stored messages tagged.
/// </summary>
public class ClientAuditLogPolicyTests
{
	[Fact]
	public async Task Writes_are_bucketed_by_caller_capped_per_window_and_anonymous_ones_tagged_and_demoted()
	{
		// Buckets: the signed-in user's name, else the caller's address (an IPv4-mapped one as IPv4).
		var signedIn = new DefaultHttpContext { User = new ClaimsPrincipal(new ClaimsIdentity([new Claim(ClaimTypes.Name, "alice")], "Cookies")) };
		var anonymous = new DefaultHttpContext();
		anonymous.Connection.RemoteIpAddress = IPAddress.Parse("::ffff:203.0.113.7");
		Assert.Equal("user:alice", ClientAuditLogPolicy.PartitionKey(signedIn));
		Assert.Equal("address:203.0.113.7", ClientAuditLogPolicy.PartitionKey(anonymous));

		// Severity and message: an anonymous caller is capped at Information; the tag survives truncation.
		Assert.Equal(AuditLogSeverity.Information, ClientAuditLogPolicy.Severity(AuditLogSeverity.Error, false));
		Assert.Equal(AuditLogSeverity.Error, ClientAuditLogPolicy.Severity(AuditLogSeverity.Error, true));
		var message = ClientAuditLogPolicy.Message(new string('x', 9000), null, false);
		Assert.Equal(ClientAuditLogPolicy.MaxMessageLength, message.Length);
		Assert.StartsWith("[not signed in, from unknown address] xxx", message);

		// The server's start applies the policy: past the writes of one window the caller gets 429 and the window to wait.
		using var factory = new WebApplicationFactory<TalleRex.Core.WebPortal.Server.Program>();
		HttpClient client = factory.CreateClient();
		for (var i = 0; i < ClientAuditLogPolicy.WritesPerWindow; i++)
			Assert.NotEqual(HttpStatusCode.TooManyRequests, (await client.PostAsync("/api/Auth/WriteAuditLog?message=m", null)).StatusCode);
		HttpResponseMessage rejected = await client.PostAsync("/api/Auth/WriteAuditLog?message=m", null);
		Assert.Equal(HttpStatusCode.TooManyRequests, rejected.StatusCode);
		Assert.Equal("300", rejected.Headers.GetValues("Retry-After").Single());
	}
}
