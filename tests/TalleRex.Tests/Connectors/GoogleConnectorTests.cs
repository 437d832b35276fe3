using System.Net;
using System.Security.Cryptography;
using TalleRex.Connectors.Base.Models;
using TalleRex.Connectors.Google.Extensions;

namespace TalleRex.Tests.Connectors;

public class GoogleConnectorTests
{
    private static HttpResponseMessage Google(HttpRequestMessage r)
    {
        var url = r.RequestUri!.ToString();
        if (url == "https://oauth2.googleapis.com/token")
            return RecordingHandler.Json("""{"access_token":"ya29","expires_in":3600}""");
        if (url.StartsWith("https://licensing.googleapis.com/apps/licensing/v1/product/Google-Apps/users"))
            return RecordingHandler.Json("""
                {"items":[
                  {"productId":"Google-Apps","skuId":"1010020028","skuName":"Business Standard","userId":"ann@example.com"},
                  {"productId":"Google-Apps","skuId":"1010020028","skuName":"Business Standard","userId":"ANN@example.com"},
                  {"productId":"Google-Apps","skuId":"1010020028","skuName":"Business Standard","userId":"bob@example.com"}]}
                """);
        return RecordingHandler.Json("""{"error":{"code":403,"message":"Not Authorized to access this resource/api"}}""", HttpStatusCode.Forbidden);
    }

    [Fact]
    public async Task GetLicenseInventoryAsync_counts_distinct_holders_per_sku_and_skips_unreadable_products()
    {
        using var key = RSA.Create(2048);
        var handler = new RecordingHandler(Google);
        var connector = ConnectorTestHost.Build(s => s.AddGoogleConnector(), handler);
        var connection = new ConnectorConnection
        {
            ExternalOrgId = "example.com",
            Secrets = new Dictionary<string, string>
            {
                ["serviceAccountEmail"] = "sa@p.iam.test", ["privateKey"] = key.ExportRSAPrivateKeyPem(), ["adminEmail"] = "admin@example.com",
            },
        };

        var licence = Assert.Single(await connector.GetLicenseInventoryAsync(connection));

        var listing = handler.Requests.First(r => r.Request.RequestUri!.Host == "licensing.googleapis.com").Request;
        Assert.Contains("customerId=example.com", listing.RequestUri!.Query);
        Assert.Equal("Bearer ya29", listing.Headers.Authorization!.ToString());
        Assert.Equal("Google-Apps:1010020028", licence.Sku);
        Assert.Equal("Google Workspace Business Standard", licence.Name);
        Assert.Equal(2, licence.Assigned);
        Assert.Null(licence.Total); // no reseller access: no purchased total
    }
}
