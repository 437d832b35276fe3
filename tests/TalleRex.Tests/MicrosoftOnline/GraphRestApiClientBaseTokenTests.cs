using System.Net;
using System.Text;
using TalleRex.Core.Providers.MicrosoftOnline.Api;

namespace TalleRex.Tests.MicrosoftOnline;

public class GraphRestApiClientBaseTokenTests
{
    // Each sign-in issues the next token (t1, t2, ...) valid for one second; Graph calls record the bearer they carry.
    private sealed class FakeGraph : IHttpClientFactory
    {
        public int SignIns;
        public readonly List<string?> Bearers = new();

        public HttpClient CreateClient(string name) => new(new Handler(this), disposeHandler: true);

        private sealed class Handler(FakeGraph owner) : HttpMessageHandler
        {
            protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                string body = "{}";
                if (request.RequestUri!.Host == "login.microsoftonline.com")
                    body = "{\"access_token\":\"t" + ++owner.SignIns + "\",\"expires_in\":\"1\"}";
                else
                    owner.Bearers.Add(request.Headers.Authorization?.Parameter);
                return Task.FromResult(new HttpResponseMessage(HttpStatusCode.OK) { Content = new StringContent(body, Encoding.UTF8, "application/json") });
            }
        }
    }

    private sealed class Probe(string tenantId, IHttpClientFactory factory) : GraphRestApiClientBase(tenantId, "app", "secret", factory)
    {
        public Task<string> GetOrganization() => RestApiClient.GetAsync(GraphUrl + "/organization");
    }

    [Fact]
    public async Task AfterTheTokenExpires_RequestsCarryTheNewToken()
    {
        var graph = new FakeGraph();
        var client = new Probe(Guid.NewGuid().ToString(), graph);

        await Task.Delay(1100);
        await client.GetOrganization();

        Assert.Equal("t2", Assert.Single(graph.Bearers));
    }
}
