using TalleRex.Core.Providers.DNS.Azure;
using TalleRex.Core.Providers.DNS.Azure.Models;

namespace TalleRex.Tests.Providers;

public class AzureDnsApiClientTests
{
    private static (int, string, string) Json(int status, string body) => (status, body, "application/json");

    private static (int, string, string) Token(LoopbackHost.Request r) => Json(200, "{\"access_token\":\"tok\"}");

    private static AzureApiClient Client(LoopbackHost host) =>
        new("tenant", "app", "secret", "sub", "rg", host.Url, host.Url);

    [Fact]
    public void Put_record_set_signs_in_once_and_sends_arm_property_names()
    {
        using var host = new LoopbackHost(r => r.PathAndQuery.Contains("/oauth2/") ? Token(r) : Json(200, "{}"));
        var client = Client(host);

        client.PutRecordSet("example.com", "a", "www", new AzureDnsRecordSet
        {
            Properties = new AzureDnsRecordSetProperties { Ttl = 60, ARecords = [new AzureARecord { IpV4Address = "192.0.2.1" }] }
        });
        client.DeleteRecordSet("example.com", "A", "www");

        Assert.Single(host.Requests, r => r.PathAndQuery.StartsWith("/tenant/oauth2/v2.0/token"));
        var put = host.Requests.Single(r => r.Method == "PUT");
        Assert.Equal("/subscriptions/sub/resourceGroups/rg/providers/Microsoft.Network/dnsZones/example.com/A/www?api-version=2018-05-01", put.PathAndQuery);
        Assert.Equal("Bearer tok", put.Authorization);
        Assert.Equal("{\"properties\":{\"TTL\":60,\"ARecords\":[{\"ipv4Address\":\"192.0.2.1\"}]}}", put.Body);
    }

    [Fact]
    public void Zone_list_follows_next_link_and_missing_set_is_null()
    {
        LoopbackHost? self = null;
        using var host = new LoopbackHost(r =>
            r.PathAndQuery.Contains("/oauth2/") ? Token(r)
            : r.PathAndQuery.Contains("page=2") ? Json(200, "{\"value\":[{\"name\":\"b.com\"}]}")
            : r.PathAndQuery.Contains("/dnsZones?") ? Json(200, $"{{\"value\":[{{\"name\":\"a.com\"}}],\"nextLink\":\"{self!.Url}next?page=2\"}}")
            : Json(404, "{\"error\":{\"code\":\"NotFound\",\"message\":\"gone\"}}"));
        self = host;
        var client = Client(host);

        Assert.Equal(["a.com", "b.com"], client.ListZones().Select(z => z.Name));
        Assert.Null(client.GetRecordSet("a.com", "TXT", "@"));
    }

    [Fact]
    public void Failed_call_and_failed_sign_in_throw_with_the_service_reason()
    {
        using var host = new LoopbackHost(r => r.PathAndQuery.Contains("/oauth2/")
            ? (r.Body.Contains("client_secret=bad") ? Json(401, "{\"error\":\"invalid_client\",\"error_description\":\"AADSTS7000215\"}") : Token(r))
            : Json(403, "{\"error\":{\"code\":\"AuthorizationFailed\",\"message\":\"no rights\"}}"));

        var call = Assert.Throws<InvalidOperationException>(() => Client(host).CreateZone("example.com"));
        var signIn = Assert.Throws<InvalidOperationException>(() =>
            new AzureApiClient("tenant", "app", "bad", "sub", "rg", host.Url, host.Url).ListZones());

        Assert.Contains("AuthorizationFailed: no rights", call.Message);
        Assert.Contains("AADSTS7000215", signIn.Message);
    }
}
