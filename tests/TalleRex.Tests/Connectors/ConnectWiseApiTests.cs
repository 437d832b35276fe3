using System.Net;
using ConnectWiseProxy;
using ConnectWiseProxy.GeneratedProxy;
using ConnectWiseProxy.Model;

namespace TalleRex.Tests.Connectors;

public class ConnectWiseApiTests
{
    private static ConnectWiseApi Api(RecordingHandler handler) =>
        new("https://cw.example.test/v4_6_release/apis/3.0",
            new MemberApiCredentials { CompanyId = "acme", PublicKey = "pub", PrivateKey = "priv" },
            new HttpClient(handler));

    [Fact]
    public async Task GetCompanyCompaniesTypesByIdAsync_sends_the_query_and_headers_and_reads_the_type()
    {
        var handler = new RecordingHandler(_ => RecordingHandler.Json("""{"id":7,"name":"Client","_info":{"lastUpdated":"2024-01-02T03:04:05Z"},"defaultFlag":true}"""));

        var type = await Api(handler).GetCompanyCompaniesTypesByIdAsync(7, null, null, null, null, "id,name", null, 25, null, "client-guid");

        var request = Assert.Single(handler.Requests).Request;
        Assert.Equal("https://cw.example.test/v4_6_release/apis/3.0/company/companies/types/7?fields=id%2Cname&pageSize=25", request.RequestUri!.ToString());
        Assert.Equal("client-guid", Assert.Single(request.Headers.GetValues("clientId")));
        Assert.Equal("Basic " + Convert.ToBase64String("acme+pub:priv"u8.ToArray()), request.Headers.Authorization!.ToString());
        Assert.Equal((7, "Client"), (type.Id, type.Name));
        Assert.Equal(true, type.AdditionalProperties["defaultFlag"]);
    }

    [Fact]
    public async Task An_unexpected_status_becomes_ApiException_with_the_body()
    {
        var handler = new RecordingHandler(_ => RecordingHandler.Json("""{"code":"NotFound","message":"CompanyType 8 not found"}""", HttpStatusCode.NotFound));

        var error = await Assert.ThrowsAsync<ApiException>(() => Api(handler).GetCompanyCompaniesTypesByIdAsync(8, null, null, null, null, null, null, null, null, "client-guid"));

        Assert.Equal(404, error.StatusCode);
        Assert.Contains("CompanyType 8 not found", error.Response);
    }
}
