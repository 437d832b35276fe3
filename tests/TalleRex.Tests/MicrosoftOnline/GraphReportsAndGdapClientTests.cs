using System.Net;
using System.Text;
using TalleRex.Core.Providers.MicrosoftOnline.Api;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

namespace TalleRex.Tests.MicrosoftOnline;

public class GraphReportsAndGdapClientTests
{
    // Stands in for login.microsoftonline.com and Graph: token requests get a token, every other
    // request gets the next queued reply and is recorded.
    private sealed class FakeGraphFactory : IHttpClientFactory
    {
        public readonly Queue<string> Replies = new();
        public readonly List<string> Requested = new();
        private readonly Handler _handler;

        public FakeGraphFactory() { _handler = new Handler(this); }

        public HttpClient CreateClient(string name) => new(_handler, disposeHandler: false);

        private sealed class Handler(FakeGraphFactory owner) : HttpMessageHandler
        {
            protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                var url = request.RequestUri!.AbsoluteUri;
                var body = url.StartsWith("https://login.microsoftonline.com/")
                    ? "{\"access_token\":\"t\",\"expires_in\":3600,\"scope\":\"\"}"
                    : Next(url);
                return Task.FromResult(new HttpResponseMessage(HttpStatusCode.OK) { Content = new StringContent(body, Encoding.UTF8, "application/json") });
            }

            private string Next(string url)
            {
                owner.Requested.Add(url);
                return owner.Replies.Dequeue();
            }
        }
    }

    private static readonly string Tenant = Guid.NewGuid().ToString();

    [Fact]
    public void TenantSignInLogQuery_FilterJoinsTheSetFiltersAndQuotesValues()
    {
        var query = new TenantSignInLogQuery
        {
            FromUtc = new DateTime(2026, 1, 2, 3, 4, 5, DateTimeKind.Utc),
            UserPrincipalName = " o'brien@contoso.example ",
            Result = "Failure",
            EventTypes = new[] { "interactiveUser", "", "nonInteractiveUser" }
        };

        Assert.Equal(
            "createdDateTime ge 2026-01-02T03:04:05Z and userPrincipalName eq 'o''brien@contoso.example' and status/errorCode ne 0" +
            " and signInEventTypes/any(t: t eq 'interactiveUser' or t eq 'nonInteractiveUser')",
            query.ToGraphFilter());
    }

    [Fact]
    public void TenantSignInLogQuery_UnknownResultAndEmptyFieldsAreNotApplied()
    {
        var query = new TenantSignInLogQuery { Result = "any", IpAddress = " ", EventTypes = Array.Empty<string>() };

        Assert.Equal(string.Empty, query.ToGraphFilter());
    }

    [Fact]
    public async Task GetTenantSignInLogsPage_SendsTheQueryFilterAndReturnsTheNextToken()
    {
        var graph = new FakeGraphFactory();
        graph.Replies.Enqueue("{\"value\":[{\"id\":\"s1\",\"userPrincipalName\":\"a@contoso.example\"}],\"@odata.nextLink\":\"https://graph.microsoft.com/beta/auditLogs/signIns?$skiptoken=2\"}");
        var client = new GraphRestApiClientReports(Tenant, "app", "secret", graph);

        var page = await client.GetTenantSignInLogsPage(new TenantSignInLogQuery { IpAddress = "192.0.2.7" }, 5000, null);

        Assert.Equal("s1", Assert.Single(page.Items).Id);
        Assert.Equal("https://graph.microsoft.com/beta/auditLogs/signIns?$skiptoken=2", page.NextPageToken);
        Assert.Contains("$filter=ipAddress%20eq%20%27192.0.2.7%27&$top=1000", graph.Requested[0]);
    }

    [Fact]
    public async Task GetTenantSignInLogsPage_RefusesATokenOfAnotherResource()
    {
        var graph = new FakeGraphFactory();
        var client = new GraphRestApiClientReports(Tenant, "app", "secret", graph);

        await Assert.ThrowsAsync<ArgumentException>(() =>
            client.GetTenantSignInLogsPage(new TenantSignInLogQuery(), 10, "https://graph.microsoft.com/beta/users?$skiptoken=2"));
        Assert.Empty(graph.Requested);
    }

    [Fact]
    public void GetLegacyAuthSignInSummary_CountsPerUserAndAppAcrossPagesMostFirst()
    {
        var graph = new FakeGraphFactory();
        graph.Replies.Enqueue("{\"value\":[" +
            "{\"userPrincipalName\":\"a@c.example\",\"clientAppUsed\":\"IMAP4\",\"createdDateTime\":\"2026-01-01T10:00:00Z\"}," +
            "{\"userPrincipalName\":\"b@c.example\",\"clientAppUsed\":\"POP3\",\"createdDateTime\":\"2026-01-01T09:00:00Z\"}]," +
            "\"@odata.nextLink\":\"https://graph.microsoft.com/beta/auditLogs/signIns?$skiptoken=2\"}");
        graph.Replies.Enqueue("{\"value\":[{\"userPrincipalName\":\"A@c.example\",\"clientAppUsed\":\"imap4\",\"createdDateTime\":\"2026-01-03T10:00:00Z\"}]}");
        var client = new GraphRestApiClientReports(Tenant, "app", "secret", graph);

        var summary = client.GetLegacyAuthSignInSummary(90);

        Assert.Equal(new[] { "a@c.example", "b@c.example" }, summary.Select(s => s.UserPrincipalName));
        Assert.Equal(2, summary[0].SignInCount);
        Assert.Equal(new DateTimeOffset(2026, 1, 3, 10, 0, 0, TimeSpan.Zero), summary[0].LastSignInDateTime);
        // 90 days is capped at 30: the filter starts about 30 days back.
        var since = DateTimeOffset.Parse(Uri.UnescapeDataString(graph.Requested[0]).Split("createdDateTime ge ")[1].Split(' ')[0]);
        Assert.InRange(since, DateTimeOffset.UtcNow.AddDays(-30).AddMinutes(-5), DateTimeOffset.UtcNow.AddDays(-30));
    }

    [Fact]
    public async Task GdapClient_ReadsEveryPageOfTheTenantsRelationships()
    {
        var graph = new FakeGraphFactory();
        graph.Replies.Enqueue("{\"value\":[{\"id\":\"r1\",\"displayName\":\"One\",\"status\":\"active\",\"@odata.etag\":\"W/1\"}],\"@odata.nextLink\":\"https://graph.microsoft.com/v1.0/next\"}");
        graph.Replies.Enqueue("{\"value\":[{\"id\":\"r2\",\"customer\":{\"tenantId\":\"t2\"}}]}");
        var client = new GraphRestApiClientGdap("app", Tenant, "csp", "secret", "refresh", graph);

        var relationships = await client.GetDelegatedAdminsRelationShips("t2");

        Assert.Equal(new[] { "r1", "r2" }, relationships.Select(r => r.Id));
        Assert.Equal("W/1", relationships[0].DataEtagOrigin);
        Assert.Equal("t2", relationships[1].Customer.TenantId);
        Assert.Contains("customer/tenantId eq 't2'", Uri.UnescapeDataString(graph.Requested[0]));
        Assert.Equal("https://graph.microsoft.com/v1.0/next", graph.Requested[1]);
    }
}
