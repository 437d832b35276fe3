using System.Net;
using System.Text;
using TalleRex.Core.Providers.MicrosoftOnline.Api;

namespace TalleRex.Tests.MicrosoftOnline;

public class DefenderMachinesClientTests
{
    // Stands in for the token endpoint and the Defender for Endpoint API: token requests get a token,
    // every other request is recorded and gets the next queued status and body.
    private sealed class FakeDefender : HttpMessageHandler, IHttpClientFactory
    {
        public readonly Queue<(HttpStatusCode Status, string Body)> Replies = new();
        public readonly List<string> Requested = new();

        public HttpClient CreateClient(string name) => new(this, disposeHandler: false);

        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            var url = request.RequestUri!.AbsoluteUri;
            var (status, body) = url.StartsWith("https://login.microsoftonline.com/")
                ? (HttpStatusCode.OK, "{\"access_token\":\"t\",\"expires_in\":3600,\"scope\":\"\"}")
                : Next(request.Method + " " + Uri.UnescapeDataString(url));
            return Task.FromResult(new HttpResponseMessage(status) { Content = new StringContent(body, Encoding.UTF8, "application/json") });
        }

        private (HttpStatusCode, string) Next(string request)
        {
            Requested.Add(request);
            return Replies.Dequeue();
        }
    }

    private static WindowsDefenderATPRestApiMachines Client(FakeDefender api) => new(Guid.NewGuid().ToString(), "app", "secret", api);

    [Fact]
    public async Task GetDistinctActiveMachineAlertMachineIds_KeepsEachDeviceWithAnAlertNotResolvedOnce()
    {
        var api = new FakeDefender();
        api.Replies.Enqueue((HttpStatusCode.OK, "{\"value\":[" +
            "{\"machineId\":\"m1\",\"status\":\"New\"},{\"machineId\":\"M1\",\"status\":\"InProgress\"}," +
            "{\"machineId\":\"m2\",\"status\":\"Resolved\"},{\"machineId\":\"\",\"status\":\"New\"}]}"));

        var ids = await Client(api).GetDistinctActiveMachineAlertMachineIds();

        Assert.Equal(new[] { "m1" }, ids.ToArray());
        Assert.Contains("M1", ids);
    }

    [Fact]
    public async Task GetMachineByAadDeviceId_FiltersByTheEntraDeviceIdAndGivesNullWhenDefenderHasNone()
    {
        var api = new FakeDefender();
        var deviceId = Guid.NewGuid();
        api.Replies.Enqueue((HttpStatusCode.OK, "{\"value\":[]}"));

        Assert.Null(await Client(api).GetMachineByAadDeviceId(deviceId));
        Assert.Equal("GET https://api.securitycenter.microsoft.com/api/machines?$filter=aadDeviceId eq '" + deviceId + "'", api.Requested.Single());
    }

    [Fact]
    public async Task SetMachineOffBoard_PostsToTheDevicesOffboardActionAndThrowsWhenRefused()
    {
        var api = new FakeDefender();
        api.Replies.Enqueue((HttpStatusCode.BadRequest, "{\"error\":{\"code\":\"ActiveRequestAlreadyExists\"}}"));

        var ex = await Assert.ThrowsAsync<HttpRequestException>(() => Client(api).SetMachineOffBoard("abc"));

        Assert.Equal("POST https://api.securitycenter.microsoft.com/api/machines/abc/offboard", api.Requested.Single());
        Assert.Equal(HttpStatusCode.BadRequest, ex.StatusCode);
    }
}
