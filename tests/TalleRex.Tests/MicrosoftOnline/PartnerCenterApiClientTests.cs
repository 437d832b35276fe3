using System.Net;
using System.Text;
using Newtonsoft.Json.Linq;
using TalleRex.Core.Providers.MicrosoftOnline.Api;
using TalleRex.Providers.Base.MicrosoftOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;

namespace TalleRex.Tests.MicrosoftOnline;

public class PartnerCenterApiClientTests
{
    // Stands in for the sign-in endpoint and the partner API: token requests get a token, every
    // other request is recorded and gets the next queued reply.
    private sealed class FakePartnerApi : IHttpClientFactory
    {
        public readonly Queue<string> Replies = new();
        public readonly List<(string Method, string Url, string Body, string? Continuation)> Requests = new();

        public HttpClient CreateClient(string name) => new(new Handler(this), disposeHandler: true);

        private sealed class Handler(FakePartnerApi owner) : HttpMessageHandler
        {
            protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                var url = request.RequestUri!.AbsoluteUri;
                string body;
                if (url.StartsWith("https://login.microsoftonline.com/"))
                {
                    body = "{\"access_token\":\"t\",\"expires_on\":\"" + DateTimeOffset.UtcNow.AddHours(1).ToUnixTimeSeconds() + "\"}";
                }
                else
                {
                    var sent = request.Content == null ? "" : await request.Content.ReadAsStringAsync(cancellationToken);
                    var token = request.Headers.TryGetValues("MS-ContinuationToken", out var v) ? v.Single() : null;
                    owner.Requests.Add((request.Method.Method, url, sent, token));
                    body = owner.Replies.Dequeue();
                }
                return new HttpResponseMessage(HttpStatusCode.OK) { Content = new StringContent(body, Encoding.UTF8, "application/json") };
            }
        }
    }

    [Fact]
    public async Task GetCustomers_FollowsTheContinuationTokenAndSortsByName()
    {
        var api = new FakePartnerApi();
        api.Replies.Enqueue("{\"items\":[{\"id\":\"" + Guid.NewGuid() + "\",\"relationshipToPartner\":\"reseller\",\"companyProfile\":{\"companyName\":\"Zeta\",\"domain\":\"zeta.example\"}}],\"continuationToken\":\"p2\"}");
        api.Replies.Enqueue("{\"items\":[{\"id\":\"" + Guid.NewGuid() + "\",\"relationshipToPartner\":\"none\",\"companyProfile\":{\"companyName\":\"Alpha\",\"domain\":\"alpha.example\"}}],\"continuationToken\":null}");
        var client = new PartnerCenterApiClientCustomers("app", "secret", Guid.NewGuid().ToString(), "refresh", api);

        var customers = await client.GetCustomers();

        Assert.Equal(new[] { "Alpha", "Zeta" }, customers.Select(c => c.DisplayName));
        Assert.Equal(O365ContractTypes.TermedOut, customers[0].Type);
        Assert.Equal(O365ContractTypes.ResellerContract, customers[1].Type);
        Assert.Null(api.Requests[0].Continuation);
        Assert.Equal("p2", api.Requests[1].Continuation);
        Assert.EndsWith("/v1/customers?size=10&seekOperation=0", api.Requests[1].Url);
    }

    [Fact]
    public async Task UpdateSubscriptionById_LoweringSeatsAfterTheCancelWindowSchedulesThemForTheNextTerm()
    {
        var api = new FakePartnerApi();
        var subscriptionId = Guid.NewGuid().ToString();
        api.Replies.Enqueue("{\"id\":\"" + subscriptionId + "\",\"offerId\":\"CFQ7TTC0LH18:0001:CFQ7TTC0K5BF\",\"quantity\":10,\"status\":\"active\"," +
                            "\"autoRenewEnabled\":true,\"termDuration\":\"P1Y\",\"billingCycle\":\"monthly\",\"cancellationAllowedUntilDate\":\"2020-01-01T00:00:00Z\"," +
                            "\"scheduledActions\":[{\"actionType\":\"Cancel\",\"scheduleType\":\"TermEnd\"}]}");
        api.Replies.Enqueue("{}");
        var client = new PartnerCenterApiClientSubscriptions("app", "secret", Guid.NewGuid().ToString(), "refresh", api);

        await client.UpdateSubscriptionById(Guid.NewGuid(), subscriptionId, 7, SubscriptionStateAction.UpdateQuantity);

        var patch = api.Requests[1];
        Assert.Equal("PATCH", patch.Method);
        var sent = JObject.Parse(patch.Body);
        Assert.Equal(10, (int)sent["quantity"]!);
        Assert.Equal(JTokenType.Null, sent["scheduledActions"]!.Type);
        var next = sent["scheduledNextTermInstructions"]!;
        Assert.Equal(7, (int)next["quantity"]!);
        Assert.Equal("CFQ7TTC0LH18", (string)next["product"]!["productId"]!);
        Assert.Equal("0001", (string)next["product"]!["skuId"]!);
        Assert.Equal("CFQ7TTC0K5BF", (string)next["product"]!["availabilityId"]!);
        Assert.Equal("monthly", (string)next["product"]!["billingCycle"]!);
        Assert.Equal(2, api.Requests.Count);
    }
}
