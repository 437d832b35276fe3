using System.Net;
using TalleRex.Connectors.Adobe;
using TalleRex.Connectors.Adobe.Extensions;
using TalleRex.Connectors.Base.Models;

namespace TalleRex.Tests.Connectors;

public class AdobeConnectorTests
{
    private static readonly ConnectorConnection Connection = new()
    {
        ExternalOrgId = "ORG@AdobeOrg",
        Secrets = new Dictionary<string, string> { ["clientId"] = "cid", ["clientSecret"] = "secret" },
    };

    [Fact]
    public async Task GetLicenseInventoryAsync_reads_product_profiles_across_pages()
    {
        var handler = new RecordingHandler(r => r.RequestUri!.AbsolutePath switch
        {
            "/ims/token/v3" => RecordingHandler.Json("""{"access_token":"at","expires_in":86399}"""),
            "/v2/usermanagement/groups/ORG@AdobeOrg/0" => RecordingHandler.Json(
                """{"lastPage":false,"groups":[{"groupName":"Default Acrobat","productName":"Acrobat Pro","type":"PRODUCT_PROFILE","licenseQuota":"10","memberCount":4},{"groupName":"Admins","type":"USER_GROUP"}]}"""),
            "/v2/usermanagement/groups/ORG@AdobeOrg/1" => RecordingHandler.Json(
                """{"lastPage":true,"groups":[{"name":"CC All Apps","type":"PRODUCT_CONFIGURATION","memberCount":2}]}"""),
            _ => new HttpResponseMessage(HttpStatusCode.NotFound),
        });
        var connector = ConnectorTestHost.Build(s => s.AddAdobeConnector(), handler);

        var licences = await connector.GetLicenseInventoryAsync(Connection);

        Assert.Contains("client_id=cid", handler.Requests[0].Body);
        var page = handler.Requests[1].Request;
        Assert.Equal("Bearer at", page.Headers.Authorization!.ToString());
        Assert.Equal("cid", page.Headers.GetValues("X-Api-Key").Single());
        Assert.Equal(["Default Acrobat", "CC All Apps"], licences.Select(l => l.Sku));
        Assert.Equal((10, 4, 6), (licences[0].Total, licences[0].Assigned, licences[0].Available));
        Assert.Null(licences[1].Total);
    }

    [Fact]
    public async Task A_failed_page_throws_AdobeApiException()
    {
        var handler = new RecordingHandler(r => r.RequestUri!.AbsolutePath == "/ims/token/v3"
            ? RecordingHandler.Json("""{"access_token":"at","expires_in":86399}""")
            : RecordingHandler.Json("""{"error_code":"403003"}""", HttpStatusCode.Forbidden));
        var connector = ConnectorTestHost.Build(s => s.AddAdobeConnector(), handler);

        var ex = await Assert.ThrowsAsync<AdobeApiException>(() => connector.GetLicenseInventoryAsync(Connection));

        Assert.Contains("Adobe groups request failed (403)", ex.Message);
    }
}
