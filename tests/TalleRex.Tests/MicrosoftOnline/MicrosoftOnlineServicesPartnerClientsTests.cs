using System.Net;
using System.Text;
using TalleRex.Core.Providers.MicrosoftOnline;

namespace TalleRex.Tests.MicrosoftOnline;

public class MicrosoftOnlineServicesPartnerClientsTests
{
    // Records every request; sign-ins get a token and the partner API an empty list.
    private sealed class FakeCloud : IHttpClientFactory
    {
        public readonly List<(string Url, string Body)> Requests = new();

        public HttpClient CreateClient(string name) => new(new Handler(this), disposeHandler: true);

        private sealed class Handler(FakeCloud owner) : HttpMessageHandler
        {
            protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                var url = request.RequestUri!.AbsoluteUri;
                owner.Requests.Add((url, request.Content == null ? "" : await request.Content.ReadAsStringAsync(cancellationToken)));
                var body = url.StartsWith("https://login.microsoftonline.com/")
                    ? "{\"access_token\":\"t\",\"expires_on\":\"" + DateTimeOffset.UtcNow.AddHours(1).ToUnixTimeSeconds() + "\"}"
                    : "{\"items\":[]}";
                return new HttpResponseMessage(HttpStatusCode.OK) { Content = new StringContent(body, Encoding.UTF8, "application/json") };
            }
        }
    }

    [Fact]
    public async Task AzureReservationPermissionCheck_SignsInAsTheApplicationAtThePartnerTenant()
    {
        var cloud = new FakeCloud();
        var partnerId = Guid.NewGuid().ToString();
        var appId = Guid.NewGuid().ToString();
        var services = new MicrosoftOnlineServices(null!, cloud, null!, null!);
        services.SetSettings([$"CSPartnerId={partnerId}", $"TalleRexApplicationClientId={appId}", "TalleRexApplicationClientSecret=secret", "ApiAuthRefreshToken=refresh"]);

        Assert.False(await services.IsAzureReservationPurchasePermissionExists(Guid.NewGuid()));

        Assert.StartsWith($"https://login.microsoftonline.com/{partnerId}/", cloud.Requests[0].Url);
        Assert.Contains($"client_id={appId}", cloud.Requests[0].Body);
    }
}
