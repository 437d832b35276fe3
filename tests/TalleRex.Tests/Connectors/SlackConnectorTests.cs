using TalleRex.Connectors.Base.Models;
using TalleRex.Connectors.Slack;
using TalleRex.Connectors.Slack.Extensions;

namespace TalleRex.Tests.Connectors;

public class SlackConnectorTests
{
    private static readonly ConnectorConnection Connection = new()
    {
        Secrets = new Dictionary<string, string> { ["token"] = "xoxp-123" },
    };

    private static HttpResponseMessage Workspace(HttpRequestMessage r) => r.RequestUri!.AbsolutePath switch
    {
        "/api/auth.test" => RecordingHandler.Json("""{"ok":true,"team_id":"T1","team":"Acme"}"""),
        "/api/users.list" => RecordingHandler.Json("""
            {"ok":true,"members":[
              {"id":"U1","profile":{"email":"ann@x.test","first_name":"Ann"}},
              {"id":"U2","is_restricted":true,"profile":{"email":"gus@x.test"}},
              {"id":"U3","is_ultra_restricted":true,"is_restricted":true,"profile":{"email":"sam@x.test"}},
              {"id":"U4","deleted":true,"profile":{"email":"old@x.test"}},
              {"id":"B1","is_bot":true},
              {"id":"U5","is_invited_user":true,"profile":{"email":"new@x.test"}}]}
            """),
        "/api/team.billableInfo" => RecordingHandler.Json("""{"ok":true,"billable_info":{"U1":{"billing_active":true},"U5":{"billing_active":false}}}"""),
        _ => RecordingHandler.Json("""{"ok":false,"error":"unknown_method"}"""),
    };

    [Fact]
    public async Task GetAssignmentsAsync_maps_members_guests_and_billing_to_skus()
    {
        var handler = new RecordingHandler(Workspace);
        var connector = ConnectorTestHost.Build(s => s.AddSlackConnector(), handler);

        var rows = await connector.GetAssignmentsAsync(Connection);

        Assert.All(handler.Requests, r => Assert.Equal("Bearer xoxp-123", r.Request.Headers.Authorization!.ToString()));
        Assert.Equal(
            [("U1", SlackConnector.SkuMember), ("U2", SlackConnector.SkuMultiChannelGuest),
             ("U3", SlackConnector.SkuSingleChannelGuest), ("U5", SlackConnector.SkuNotBilled)],
            rows.Select(r => (r.ExternalUserId, r.Sku)));
        Assert.Equal("invited", rows.Single(r => r.ExternalUserId == "U5").Status);
    }

    [Fact]
    public async Task A_method_error_at_http_200_throws_with_slacks_error_code()
    {
        var handler = new RecordingHandler(_ => RecordingHandler.Json("""{"ok":false,"error":"invalid_auth"}"""));
        var connector = ConnectorTestHost.Build(s => s.AddSlackConnector(), handler);

        var ex = await Assert.ThrowsAsync<SlackApiException>(() => connector.GetAssignmentsAsync(Connection));

        Assert.Equal("invalid_auth", ex.ErrorCode);
    }

    [Fact]
    public async Task A_connection_without_a_token_is_refused_before_any_request()
    {
        var handler = new RecordingHandler(Workspace);
        var connector = ConnectorTestHost.Build(s => s.AddSlackConnector(), handler);

        await Assert.ThrowsAsync<SlackApiException>(() => connector.GetLicenseInventoryAsync(new ConnectorConnection()));

        Assert.Empty(handler.Requests);
    }
}
