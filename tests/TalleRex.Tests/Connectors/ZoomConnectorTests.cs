using System.Net;
using TalleRex.Connectors.Base.Models;
using TalleRex.Connectors.Zoom;
using TalleRex.Connectors.Zoom.Extensions;

namespace TalleRex.Tests.Connectors;

public class ZoomConnectorTests
{
    private static readonly ConnectorConnection Connection = new()
    {
        ExternalOrgId = "acc1",
        Secrets = new Dictionary<string, string> { ["clientId"] = "cid", ["clientSecret"] = "secret" },
        Settings = new Dictionary<string, string> { [ZoomSettingKeys.IncludePhoneLicenses] = "false" },
    };

    private static HttpResponseMessage Zoom(HttpRequestMessage r)
    {
        var url = r.RequestUri!.ToString();
        if (url.StartsWith("https://zoom.us/oauth/token"))
            return RecordingHandler.Json("""{"access_token":"at","expires_in":3600}""");
        if (url.Contains("status=active"))
            return RecordingHandler.Json("""{"users":[{"id":"z1","email":"ann@x.test","type":2},{"id":"z2","email":"bob@x.test","type":1}]}""");
        if (url.Contains("status=inactive"))
            return RecordingHandler.Json("""{"users":[{"id":"z2","email":"bob@x.test","type":1},{"id":"z3","email":"cy@x.test","type":1}]}""");
        return RecordingHandler.Json("""{"users":[]}""");
    }

    [Fact]
    public async Task GetLicenseInventoryAsync_takes_a_token_then_counts_seats_over_all_statuses()
    {
        var handler = new RecordingHandler(Zoom);
        var connector = ConnectorTestHost.Build(s => s.AddZoomConnector(), handler);

        var licences = await connector.GetLicenseInventoryAsync(Connection);

        var token = handler.Requests[0].Request;
        Assert.Equal("https://zoom.us/oauth/token?grant_type=account_credentials&account_id=acc1", token.RequestUri!.ToString());
        Assert.Equal("Basic " + Convert.ToBase64String("cid:secret"u8.ToArray()), token.Headers.Authorization!.ToString());
        Assert.All(handler.Requests.Skip(1), r => Assert.Equal("Bearer at", r.Request.Headers.Authorization!.ToString()));
        Assert.Equal(1, licences.Single(l => l.Sku == ZoomConnector.SkuLicensed).Assigned);
        Assert.Equal(2, licences.Single(l => l.Sku == ZoomConnector.SkuBasic).Assigned); // z2 listed twice counts once
    }

    [Fact]
    public async Task A_refused_token_request_throws_ZoomApiException()
    {
        var handler = new RecordingHandler(_ => RecordingHandler.Json("""{"reason":"Invalid client_id or client_secret"}""", HttpStatusCode.BadRequest));
        var connector = ConnectorTestHost.Build(s => s.AddZoomConnector(), handler);

        var ex = await Assert.ThrowsAsync<ZoomApiException>(() => connector.GetAssignmentsAsync(Connection));

        Assert.Contains("Zoom token request failed (400)", ex.Message);
    }

    [Fact]
    public async Task Missing_credentials_are_refused_before_any_request()
    {
        var handler = new RecordingHandler(Zoom);
        var connector = ConnectorTestHost.Build(s => s.AddZoomConnector(), handler);

        var ex = await Assert.ThrowsAsync<ZoomApiException>(() => connector.GetAssignmentsAsync(new ConnectorConnection { ExternalOrgId = "acc1" }));

        Assert.Contains("clientId MISSING", ex.Message);
        Assert.Empty(handler.Requests);
    }
}
