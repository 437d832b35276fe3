using System.Net;
using System.Text;
using TalleRex.Core.Providers.MicrosoftOnline.Api;

namespace TalleRex.Tests.MicrosoftOnline;

public class MicrosoftGraphApiClientPermissionGrantTests
{
    // Sign-ins get a token; the grant list answers with the given grants; writes are recorded.
    private sealed class FakeGraph(string grants) : IHttpClientFactory
    {
        public readonly string Grants = grants;
        public readonly List<(string Method, string Path)> Writes = new();

        public HttpClient CreateClient(string name) => new(new Handler(this), disposeHandler: true);

        private sealed class Handler(FakeGraph owner) : HttpMessageHandler
        {
            protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                var body = "{}";
                if (request.RequestUri!.Host == "login.microsoftonline.com")
                    body = "{\"access_token\":\"t\",\"expires_in\":\"3600\"}";
                else if (request.Method == HttpMethod.Get)
                    body = owner.Grants;
                else
                    owner.Writes.Add((request.Method.Method, request.RequestUri.AbsolutePath));
                return Task.FromResult(new HttpResponseMessage(HttpStatusCode.OK) { Content = new StringContent(body, Encoding.UTF8, "application/json") });
            }
        }
    }

    [Fact]
    public void GrantOfAnotherClientIsLeftAlone_AndTheClientGetsItsOwnGrant()
    {
        var graph = new FakeGraph("{\"value\":[{\"id\":\"other-grant\",\"clientId\":\"other-client\",\"resourceId\":\"resource\",\"consentType\":\"AllPrincipals\",\"scope\":\"User.Read\"}]}");
        var client = new MicrosoftGraphApiClient("app", "secret", "refresh-" + Guid.NewGuid(), graph);

        client.GrantOAuth2PermissionAllPrincipals("client", "resource", "DeviceManagementApps.ReadWrite.All");

        Assert.Equal(("POST", "/v1.0/oauth2PermissionGrants"), Assert.Single(graph.Writes));
    }
}
