using System.Net;
using System.Security.Cryptography;
using Microsoft.Extensions.Logging.Abstractions;
using Microsoft.Extensions.Options;
using TalleRex.Connectors.Google;
using TalleRex.Connectors.Google.Configuration;
using TalleRex.Connectors.Google.Services;

namespace TalleRex.Tests.Connectors;

public class GoogleTokenServiceTests
{
    private static GoogleTokenService Service(HttpMessageHandler handler) =>
        new(new HttpClient(handler), Options.Create(new GoogleOptions()), NullLogger<GoogleTokenService>.Instance);

    [Fact]
    public async Task GetAccessTokenAsync_posts_a_jwt_grant_once_then_serves_from_cache()
    {
        using var key = RSA.Create(2048);
        var handler = new RecordingHandler(_ => RecordingHandler.Json("""{"access_token":"ya29","expires_in":3600}"""));
        var service = Service(handler);
        string[] scopes = ["https://www.googleapis.com/auth/admin.directory.user"];

        var first = await service.GetAccessTokenAsync("sa@p.iam.test", key.ExportRSAPrivateKeyPem(), "admin@x.test", scopes);
        var second = await service.GetAccessTokenAsync("sa@p.iam.test", key.ExportRSAPrivateKeyPem(), "admin@x.test", scopes);

        var (request, body) = Assert.Single(handler.Requests);
        Assert.Equal("https://oauth2.googleapis.com/token", request.RequestUri!.ToString());
        Assert.Contains("grant_type=urn%3Aietf%3Aparams%3Aoauth%3Agrant-type%3Ajwt-bearer", body);
        Assert.Equal(("ya29", false, true), (first.AccessToken, first.FromCache, second.FromCache));
    }

    [Fact]
    public async Task A_refused_delegation_throws_with_the_scopes_to_grant()
    {
        using var key = RSA.Create(2048);
        var handler = new RecordingHandler(_ => RecordingHandler.Json("""{"error":"unauthorized_client"}""", HttpStatusCode.Unauthorized));

        var ex = await Assert.ThrowsAsync<GoogleApiException>(() => Service(handler).GetAccessTokenAsync(
            "sa@p.iam.test", key.ExportRSAPrivateKeyPem(), "admin@x.test", ["s1", "s2"]));

        Assert.Contains("set the scope list to: s1,s2", ex.Message);
    }
}
