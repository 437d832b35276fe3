using System.Net;
using TalleRex.Connectors.Base.Models;
using TalleRex.Connectors.Keeper;
using TalleRex.Connectors.Keeper.Extensions;

namespace TalleRex.Tests.Connectors;

public class KeeperConnectorTests
{
    private static ConnectorConnection Connection(string region = KeeperSecretKeys.RegionEu) => new()
    {
        ExternalOrgId = "https://keepersecurity.eu/api/rest/scim/v2/4711/",
        Secrets = new Dictionary<string, string> { [KeeperSecretKeys.Token] = "tok", [KeeperSecretKeys.Region] = region },
    };

    [Fact]
    public async Task GetAssignmentsAsync_reads_the_nodes_scim_users()
    {
        var handler = new RecordingHandler(_ => RecordingHandler.Json("""
            {"totalResults":2,"Resources":[
              {"id":"u1","userName":"ann@x.test","name":{"givenName":"Ann"},"active":true,"meta":{"created":"2024-01-02T00:00:00Z"}},
              {"id":"u2","userName":"bob@x.test","active":"false"}]}
            """));
        var connector = ConnectorTestHost.Build(s => s.AddKeeperConnector(), handler);

        var rows = await connector.GetAssignmentsAsync(Connection());

        var request = Assert.Single(handler.Requests).Request;
        Assert.Equal("https://keepersecurity.eu/api/rest/scim/v2/4711/Users?startIndex=1&count=1000", request.RequestUri!.ToString());
        Assert.Equal("Bearer tok", request.Headers.Authorization!.ToString());
        Assert.Equal(["ann@x.test", "bob@x.test"], rows.Select(r => r.Email));
        Assert.Equal(["active", "disabled"], rows.Select(r => r.Status));
        Assert.All(rows, r => Assert.Equal(KeeperConnector.SkuUser, r.Sku));
        Assert.Equal("Ann", rows[0].FirstName);
    }

    [Fact]
    public async Task An_unknown_region_is_refused_before_any_request()
    {
        var handler = new RecordingHandler(_ => new HttpResponseMessage(HttpStatusCode.OK));
        var connector = ConnectorTestHost.Build(s => s.AddKeeperConnector(), handler);

        var ex = await Assert.ThrowsAsync<KeeperApiException>(() => connector.GetAssignmentsAsync(Connection(" XX ")));

        Assert.Contains("'xx' is not a Keeper region", ex.Message);
        Assert.Empty(handler.Requests);
    }

    [Fact]
    public async Task A_failed_listing_throws_with_the_scim_detail()
    {
        var handler = new RecordingHandler(_ => RecordingHandler.Json("""{"detail":"token expired"}""", HttpStatusCode.Unauthorized));
        var connector = ConnectorTestHost.Build(s => s.AddKeeperConnector(), handler);

        var ex = await Assert.ThrowsAsync<KeeperApiException>(() => connector.GetLicenseInventoryAsync(Connection()));

        Assert.Contains("token expired", ex.Message);
    }

    [Fact]
    public async Task Deleting_an_account_is_refused_without_a_request()
    {
        var handler = new RecordingHandler(_ => new HttpResponseMessage(HttpStatusCode.OK));
        var connector = ConnectorTestHost.Build(s => s.AddKeeperConnector(), handler);

        var result = await connector.DeprovisionUserAsync(Connection(), "ann@x.test", TalleRex.Connectors.Base.ConnectorAccountRemoval.DeleteAccount);

        Assert.False(result.Success);
        Assert.Empty(handler.Requests);
    }
}
