using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using Microsoft.Extensions.Logging.Abstractions;
using Microsoft.Extensions.Options;
using TalleRex.Connectors.Base.Models;
using TalleRex.Connectors.DocuSign.Api;
using TalleRex.Connectors.DocuSign.Configuration;
using TalleRex.Connectors.DocuSign.Services;

namespace TalleRex.Tests.Connectors;

public class DocuSignApiClientTests
{
    private const string UserId = "a1b2c3d4-5e6f-7890-abcd-ef1234567890";

    private static DocuSignApiClient Client(HttpMessageHandler handler)
    {
        var options = Options.Create(new DocuSignOptions());
        return new DocuSignApiClient(
            new HttpClient(handler),
            new DocuSignTokenService(new HttpClient(handler), options, NullLogger<DocuSignTokenService>.Instance),
            new DocuSignAccountContextService(new HttpClient(handler), options),
            options);
    }

    private static ConnectorConnection Connection(RSA key, string userId = UserId) => new()
    {
        Secrets = new Dictionary<string, string>
        {
            ["integrationKey"] = "ik-1", ["userId"] = userId, ["privateKey"] = key.ExportRSAPrivateKeyPem(),
        },
        Settings = new Dictionary<string, string> { ["environment"] = "demo" },
    };

    [Fact]
    public async Task PingAsync_presents_a_signed_jwt_grant_and_reports_missing_consent()
    {
        using var key = RSA.Create(2048);
        var handler = new RecordingHandler(_ => RecordingHandler.Json("""{"error":"consent_required"}""", HttpStatusCode.BadRequest));

        var result = await Client(handler).PingAsync(Connection(key));

        var (request, body) = Assert.Single(handler.Requests);
        Assert.Equal("https://account-d.docusign.com/oauth/token", request.RequestUri!.ToString());
        var form = body!.Split('&').Select(p => p.Split('=')).ToDictionary(p => p[0], p => Uri.UnescapeDataString(p[1]));
        Assert.Equal("urn:ietf:params:oauth:grant-type:jwt-bearer", form["grant_type"]);
        var jwt = form["assertion"].Split('.');
        Assert.True(key.VerifyData(Encoding.ASCII.GetBytes(jwt[0] + "." + jwt[1]), FromBase64Url(jwt[2]),
            HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1));
        using var claims = JsonDocument.Parse(FromBase64Url(jwt[1]));
        Assert.Equal("ik-1", claims.RootElement.GetProperty("iss").GetString());
        Assert.Equal(UserId, claims.RootElement.GetProperty("sub").GetString());

        Assert.False(result.Success);
        Assert.Contains("has not been granted permission", result.Message);
    }

    [Fact]
    public async Task A_user_id_that_is_not_a_guid_is_refused_before_any_request()
    {
        using var key = RSA.Create(2048);
        var handler = new RecordingHandler(_ => new HttpResponseMessage(HttpStatusCode.OK));

        var result = await Client(handler).PingAsync(Connection(key, "admin@x.test"));

        Assert.False(result.Success);
        Assert.Contains("is not a GUID", result.Message);
        Assert.Empty(handler.Requests);
    }

    private static byte[] FromBase64Url(string s) =>
        Convert.FromBase64String(s.Replace('-', '+').Replace('_', '/').PadRight(s.Length + (4 - s.Length % 4) % 4, '='));
}
