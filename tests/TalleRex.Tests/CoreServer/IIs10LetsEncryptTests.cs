using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.Json.Nodes;
using System.Xml.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Web.Administration;
using TalleRex.Core.Providers.Web.IIs;
using TalleRex.Providers.Base.Web;

namespace TalleRex.Tests.CoreServer;

// IIs10's Let's Encrypt install against a small ACME CA on loopback that checks each request's ES256 signature and
// nonce, and takes the http-01 answer from the file the client writes in the site's folder.
[Collection("IIs applicationHost")]
public class IIs10LetsEncryptTests : IAsyncLifetime
{
    private const string Host = "le.iis10-test.example";
    private readonly string _dir = Directory.CreateTempSubdirectory("iis10-le-").FullName;
    private string Root => Path.Combine(_dir, "site1");
    private WebApplication _ca = null!;
    private readonly RSA _caKey = RSA.Create(2048);
    private X509Certificate2 _caCert = null!;
    private readonly HashSet<string> _nonces = [];
    private JsonObject _accountJwk = null!;
    private string _orderStatus = "pending", _authzStatus = "pending", _certificatePem = null!;
    private readonly List<string> _refused = [];

    public async Task InitializeAsync()
    {
        Environment.SetEnvironmentVariable(ServerManager.ConfigPathSetting, Path.Combine(_dir, "applicationHost.config"));
        Directory.CreateDirectory(Root);
        File.WriteAllText(Path.Combine(_dir, "applicationHost.config"), "<configuration><system.applicationHost><sites>" +
            $"<site name=\"site1\" id=\"1\"><application path=\"/\"><virtualDirectory path=\"/\" physicalPath=\"{Root}\" /></application>" +
            $"<bindings><binding protocol=\"http\" bindingInformation=\"*:80:{Host}\" /></bindings></site></sites></system.applicationHost></configuration>");
        var caRequest = new CertificateRequest("CN=ACME CA iis10-test", _caKey, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        caRequest.CertificateExtensions.Add(new X509BasicConstraintsExtension(true, false, 0, true));
        _caCert = caRequest.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddYears(1));

        var builder = WebApplication.CreateSlimBuilder();
        builder.WebHost.UseUrls("http://127.0.0.1:0");
        _ca = builder.Build();
        string Url(HttpContext c, string path) => $"{c.Request.Scheme}://{c.Request.Host}/{path}";
        _ca.MapGet("/directory", c => c.Response.WriteAsync(new JsonObject
        {
            ["newNonce"] = Url(c, "nonce"), ["newAccount"] = Url(c, "account"), ["newOrder"] = Url(c, "order"),
        }.ToJsonString()));
        _ca.MapMethods("/nonce", ["HEAD"], c => { Nonce(c); return Task.CompletedTask; });
        _ca.MapPost("/{**path}", async c =>
        {
            var path = (string)c.Request.RouteValues["path"]!;
            var payload = await Verify(c);
            Nonce(c);
            if (payload is null)
            {
                c.Response.StatusCode = 400;
                return;
            }
            JsonObject answer = path switch
            {
                "account" => Created(c, Url(c, "account/1"), new JsonObject { ["status"] = "valid" }),
                "order" => Created(c, Url(c, "order/1"), Order(c)),
                "order/1" => Order(c),
                "authz/1" => new JsonObject
                {
                    ["status"] = _authzStatus, ["identifier"] = new JsonObject { ["type"] = "dns", ["value"] = Host },
                    ["challenges"] = new JsonArray(new JsonObject { ["type"] = "http-01", ["url"] = Url(c, "challenge/1"), ["token"] = "token1" }),
                },
                "challenge/1" => Challenge(),
                "finalize/1" => Finalize(payload, c),
                _ => new JsonObject(),
            };
            if (path == "cert/1")
                await c.Response.WriteAsync(_certificatePem);
            else
                await c.Response.WriteAsync(answer.ToJsonString());
        });
        await _ca.StartAsync();
    }

    public async Task DisposeAsync()
    {
        await _ca.DisposeAsync();
        using (var store = new X509Store("My", StoreLocation.CurrentUser))
        {
            store.Open(OpenFlags.ReadWrite);
            foreach (var cert in store.Certificates.Where(c => c.Subject.Contains("iis10-test")).ToList())
                store.Remove(cert);
        }
        Environment.SetEnvironmentVariable(ServerManager.ConfigPathSetting, null);
        Directory.Delete(_dir, true);
    }

    private void Nonce(HttpContext c)
    {
        var nonce = Guid.NewGuid().ToString("N");
        _nonces.Add(nonce);
        c.Response.Headers["Replay-Nonce"] = nonce;
    }

    private static JsonObject Created(HttpContext c, string location, JsonObject body)
    {
        c.Response.StatusCode = 201;
        c.Response.Headers.Location = location;
        return body;
    }

    private JsonObject Order(HttpContext c) => new()
    {
        ["status"] = _orderStatus,
        ["authorizations"] = new JsonArray($"{c.Request.Scheme}://{c.Request.Host}/authz/1"),
        ["finalize"] = $"{c.Request.Scheme}://{c.Request.Host}/finalize/1",
        ["certificate"] = $"{c.Request.Scheme}://{c.Request.Host}/cert/1",
    };

    /// <summary>The http-01 answer must be the token and the account key's thumbprint, in the site's challenge folder.</summary>
    private JsonObject Challenge()
    {
        var thumbprint = B64(SHA256.HashData(Encoding.UTF8.GetBytes(new JsonObject
        {
            ["crv"] = "P-256", ["kty"] = "EC", ["x"] = (string)_accountJwk["x"]!, ["y"] = (string)_accountJwk["y"]!,
        }.ToJsonString())));
        var file = Path.Combine(Root, ".well-known", "acme-challenge", "token1");
        _authzStatus = File.Exists(file) && File.ReadAllText(file) == "token1." + thumbprint ? "valid" : "invalid";
        return new JsonObject { ["status"] = _authzStatus };
    }

    private JsonObject Finalize(JsonObject payload, HttpContext c)
    {
        var csr = Convert.FromBase64String(((string)payload["csr"]!).Replace('-', '+').Replace('_', '/').PadRight(((string)payload["csr"]!).Length + 3 & ~3, '='));
        var request = CertificateRequest.LoadSigningRequest(csr, HashAlgorithmName.SHA256, CertificateRequestLoadOptions.UnsafeLoadCertificateExtensions, RSASignaturePadding.Pkcs1);
        using var issued = request.Create(_caCert, DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddDays(90), new byte[] { 9, 8, 7 });
        _certificatePem = issued.ExportCertificatePem() + "\n" + _caCert.ExportCertificatePem();
        _orderStatus = _authzStatus == "valid" ? "valid" : "invalid";
        return Order(c);
    }

    /// <summary>The JWS payload when its nonce was given out and its ES256 signature is the account key's; else null.</summary>
    private async Task<JsonObject?> Verify(HttpContext c)
    {
        var jws = JsonNode.Parse(await new StreamReader(c.Request.Body).ReadToEndAsync())!;
        var header = JsonNode.Parse(Encoding.UTF8.GetString(Unb64((string)jws["protected"]!)))!;
        _accountJwk ??= header["jwk"]?.AsObject()!;
        using var key = ECDsa.Create(new ECParameters
        {
            Curve = ECCurve.NamedCurves.nistP256,
            Q = new ECPoint { X = Unb64((string)_accountJwk["x"]!), Y = Unb64((string)_accountJwk["y"]!) },
        });
        bool ok = _nonces.Remove((string)header["nonce"]!) && (string)header["alg"]! == "ES256" &&
            (string)header["url"]! == $"{c.Request.Scheme}://{c.Request.Host}{c.Request.Path}" &&
            key.VerifyData(Encoding.ASCII.GetBytes((string)jws["protected"]! + "." + (string)jws["payload"]!), Unb64((string)jws["signature"]!),
                HashAlgorithmName.SHA256, DSASignatureFormat.IeeeP1363FixedFieldConcatenation);
        if (!ok)
        {
            _refused.Add(c.Request.Path);
            return null;
        }
        var payload = Encoding.UTF8.GetString(Unb64((string)jws["payload"]!));
        return payload.Length == 0 ? new JsonObject() : JsonNode.Parse(payload)!.AsObject();
    }

    private static string B64(byte[] data) => Convert.ToBase64String(data).TrimEnd('=').Replace('+', '-').Replace('/', '_');

    private static byte[] Unb64(string text)
    {
        var s = text.Replace('-', '+').Replace('_', '/');
        return Convert.FromBase64String(s.PadRight(s.Length + 3 & ~3, '='));
    }

    [Fact]
    public void A_lets_encrypt_certificate_is_issued_over_acme_and_bound_to_the_site()
    {
        var provider = new IIs10();
        provider.SetSettings([$"LetsEncryptDirectoryUrl={_ca.Urls.First()}/directory", "ACMESharpVaultProfilesRootPath=" + Path.Combine(_dir, "vault"), "BypassEFS=true"]);

        var result = provider.InstallLetsEncryptCertificate(new WebSite { SiteId = "site1", IisId = 1 }, Host, [], "user1", "owner@iis10-test.example");

        Assert.True(result.IsSuccess, string.Join("; ", result.ErrorCodes));
        Assert.Empty(_refused);
        using var pfx = X509CertificateLoader.LoadPkcs12(result.Certificate, string.Empty);
        Assert.True(pfx.HasPrivateKey);
        Assert.Equal(("090807", _caCert.Subject), (pfx.SerialNumber, pfx.Issuer));
        var binding = XDocument.Load(Path.Combine(_dir, "applicationHost.config")).Descendants("binding").Single(b => (string)b.Attribute("protocol")! == "https");
        Assert.Equal(($"*:443:{Host}", pfx.Thumbprint), ((string)binding.Attribute("bindingInformation")!, (string)binding.Attribute("certificateHash")!));
        Assert.False(File.Exists(Path.Combine(Root, ".well-known", "acme-challenge", "token1")));
        Assert.True(File.Exists(Path.Combine(_dir, "vault", "user1", "account.json")));
    }
}
