using System.Security.Cryptography;
using TalleRex.Connectors.Base.Models;
using TalleRex.Connectors.DocuSign;
using TalleRex.Connectors.DocuSign.Extensions;

namespace TalleRex.Tests.Connectors;

public class DocuSignConnectorTests
{
    private static HttpResponseMessage DocuSign(HttpRequestMessage r)
    {
        var url = r.RequestUri!.ToString();
        if (url.EndsWith("/oauth/token"))
            return RecordingHandler.Json("""{"access_token":"at","expires_in":3600}""");
        if (url.EndsWith("/oauth/userinfo"))
            return RecordingHandler.Json("""{"email":"admin@x.test","accounts":[{"account_id":"acc1","account_name":"Acme","base_uri":"https://eu.docusign.test","is_default":true}]}""");
        if (url.Contains("/accounts/acc1/users?"))
            return RecordingHandler.Json("""
                {"totalSetSize":"3","users":[
                  {"userId":"u1","email":"ann@x.test","userStatus":"Active"},
                  {"userId":"u2","email":"bob@x.test","userStatus":"ActivationSent"},
                  {"userId":"u3","email":"cy@x.test","userStatus":"Closed"}]}
                """);
        if (url.EndsWith("/accounts/acc1/billing_plan"))
            return RecordingHandler.Json("""{"billingPlan":{"perSeatPrice":"120","paymentCycle":"annually","currencyCode":"EUR"}}""");
        if (url.EndsWith("/accounts/acc1"))
            return RecordingHandler.Json("""{"planName":"Business Pro","seatsAllowed":"5"}""");
        return RecordingHandler.Json("{}", System.Net.HttpStatusCode.NotFound);
    }

    [Fact]
    public async Task GetLicenseInventoryAsync_counts_seat_holders_against_the_plan_cap_and_monthly_price()
    {
        using var key = RSA.Create(2048);
        var handler = new RecordingHandler(DocuSign);
        var connector = ConnectorTestHost.Build(s => s.AddDocuSignConnector(), handler);
        var connection = new ConnectorConnection
        {
            Secrets = new Dictionary<string, string>
            {
                ["integrationKey"] = "ik-1", ["userId"] = Guid.NewGuid().ToString(), ["privateKey"] = key.ExportRSAPrivateKeyPem(),
            },
        };

        var licence = Assert.Single(await connector.GetLicenseInventoryAsync(connection));

        Assert.Equal("https://account.docusign.com/oauth/token", handler.Requests[0].Request.RequestUri!.ToString());
        Assert.Equal(DocuSignConnector.SkuSeat, licence.Sku);
        Assert.Equal(2, licence.Assigned); // the closed user has given the seat back
        Assert.Equal(5, licence.Total);
        Assert.Equal(10m, licence.UnitCostMonthly);
        Assert.Equal("EUR", licence.Currency);
    }
}
