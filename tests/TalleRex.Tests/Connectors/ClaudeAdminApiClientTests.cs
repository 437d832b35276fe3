using Microsoft.Extensions.Options;
using TalleRex.Connectors.Base.Models;
using TalleRex.Connectors.Claude.Api;
using TalleRex.Connectors.Claude.Configuration;
using TalleRex.Connectors.Claude.Services;

namespace TalleRex.Tests.Connectors;

public class ClaudeAdminApiClientTests
{
    private static HttpResponseMessage Anthropic(HttpRequestMessage r)
    {
        var path = r.RequestUri!.AbsolutePath;
        return path switch
        {
            "/v1/organizations/me" => RecordingHandler.Json("""{"id":"org-1","type":"organization","name":"Acme"}"""),
            "/v1/organizations/users" => RecordingHandler.Json("""{"data":[{"id":"user_1","email":"ann@x.test","role":"owner"},{"id":"user_2","email":"bob@x.test","role":"user"}],"has_more":false}"""),
            "/v1/organizations/invites" => RecordingHandler.Json("""{"data":[],"has_more":false}"""),
            _ => RecordingHandler.Json("""{"data":[]}"""),
        };
    }

    [Fact]
    public async Task PingAsync_resolves_the_organization_with_the_admin_key_and_reads_members()
    {
        var handler = new RecordingHandler(Anthropic);
        var options = Options.Create(new ClaudeOptions());
        var client = new ClaudeAdminApiClient(new HttpClient(handler),
            new ClaudeOrganizationContextService(new HttpClient(handler), options), options);
        var connection = new ConnectorConnection { Secrets = new Dictionary<string, string> { ["adminKey"] = " key-1 " } };

        var result = await client.PingAsync(connection);

        var first = handler.Requests[0].Request;
        Assert.Equal("https://api.anthropic.com/v1/organizations/me", first.RequestUri!.ToString());
        Assert.All(handler.Requests, r => Assert.Equal("key-1", r.Request.Headers.GetValues("x-api-key").Single()));
        Assert.True(result.Success, result.Message);
        Assert.Contains("organization 'Acme' (org-1)", result.Message);
        Assert.Contains("2 member(s) readable.", result.Message);
        Assert.Contains("could not tell whether this is a Claude Console or a Claude Enterprise", result.Message);
    }
}
