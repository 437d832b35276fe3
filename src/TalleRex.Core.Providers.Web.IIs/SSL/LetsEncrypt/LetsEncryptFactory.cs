using System.Net.Http.Headers;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.Web.Administration;
using TalleRex.Base.Log;
using TalleRex.Providers.Base.ResultObjects;

namespace TalleRex.Core.Providers.Web.IIs.SSL.LetsEncrypt;

/// <summary>
/// Opens the ACME vault of a user (or of a named portal site): a folder under the vault profiles root that keeps
/// the ACME account's key and URL. The vault's ACME server is the directory URL given, else Let's Encrypt's.
/// </summary>
public static class LetsEncryptFactory
{
    public const string LetsEncryptDirectoryUrl = "https://acme-v02.api.letsencrypt.org/directory";

    public static LetsEncryptClient Create(string userName, string vaultRootPath, bool bypassEFS, string directoryUrl = null)
    {
        var root = string.IsNullOrEmpty(vaultRootPath)
            ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "TalleRex", "ACMESharp")
            : Environment.ExpandEnvironmentVariables(vaultRootPath);
        var vault = Path.Combine(root, string.Concat((userName ?? "default").Select(c => Path.GetInvalidFileNameChars().Contains(c) ? '_' : c)));
        Directory.CreateDirectory(vault);
        return new LetsEncryptClient(vault, bypassEFS, string.IsNullOrEmpty(directoryUrl) ? LetsEncryptDirectoryUrl : directoryUrl);
    }
}

/// <summary>
/// An ACME (RFC 8555) client: ES256-signed requests, an order for the host names, http-01 challenges answered
/// from the IIS site's folder, finalized with a CSR of a new RSA key; the chain it downloads is put in the
/// server's certificate store, bound to the site's https bindings of the names, and returned as a PFX with an
/// empty password.
/// </summary>
public sealed class LetsEncryptClient : IDisposable
{
    private readonly string _vault;
    private readonly bool _bypassEfs;
    private readonly string _directoryUrl;
    private readonly HttpClient _http = new() { Timeout = TimeSpan.FromSeconds(30) };
    private readonly ECDsa _key = ECDsa.Create(ECCurve.NamedCurves.nistP256);
    private JsonObject _directory;
    private string _nonce;
    private string _accountUrl;

    internal LetsEncryptClient(string vault, bool bypassEfs, string directoryUrl)
    {
        _vault = vault;
        _bypassEfs = bypassEfs;
        _directoryUrl = directoryUrl;
    }

    private string AccountFile => Path.Combine(_vault, "account.json");

    /// <summary>
    /// Issues a certificate for hostName and the SANs on the IIS site of that name (or of that IIS id).
    /// Failures come back as an unsuccessful result.
    /// </summary>
    public LetsEncryptResult CreateCertificate(string email, string hostName, string[] SANs, string siteName, long iisSiteId)
    {
        var result = new LetsEncryptResult { IsSuccess = false };
        try
        {
            var names = new[] { hostName }.Concat(SANs ?? []).Where(n => !string.IsNullOrWhiteSpace(n))
                .Select(n => n.Trim().ToLowerInvariant()).Distinct().ToArray();
            if (names.Length == 0)
            {
                result.AddError("No host name to certify.");
                return result;
            }
            string webRoot;
            using (var srvman = new ServerManager())
            {
                var site = srvman.Sites[siteName] ?? srvman.Sites.FirstOrDefault(s => s.Id == iisSiteId);
                if (site is null)
                {
                    result.AddError($"IIS site '{siteName}' not found on this server.");
                    return result;
                }
                siteName = site.Name;
                webRoot = Environment.ExpandEnvironmentVariables(site.Applications["/"].VirtualDirectories["/"].PhysicalPath);
            }

            var pfx = Issue(email, names, webRoot);
            Install(pfx, siteName, names);
            result.Certificate = pfx;
            result.IsSuccess = true;
        }
        catch (Exception ex)
        {
            Log.WriteError("LetsEncrypt CreateCertificate", ex);
            result.AddError("Unable to create Lets Encrypt Certificate", ex);
            result.ErrorDescription = ex.Message;
        }
        return result;
    }

    private byte[] Issue(string email, string[] names, string webRoot)
    {
        _directory = JsonNode.Parse(_http.GetStringAsync(_directoryUrl).GetAwaiter().GetResult())!.AsObject();
        OpenAccount(email);

        var identifiers = new JsonArray(names.Select(n => (JsonNode)new JsonObject { ["type"] = "dns", ["value"] = n }).ToArray());
        var (order, orderUrl) = Post((string)_directory["newOrder"]!, new JsonObject { ["identifiers"] = identifiers });

        var challengeFolder = Path.Combine(webRoot, ".well-known", "acme-challenge");
        Directory.CreateDirectory(challengeFolder);
        // IIS serves no extensionless file without a MIME type for it.
        File.WriteAllText(Path.Combine(challengeFolder, "web.config"),
            "<?xml version=\"1.0\" encoding=\"UTF-8\"?><configuration><system.webServer><staticContent>" +
            "<mimeMap fileExtension=\".\" mimeType=\"text/plain\" /></staticContent></system.webServer></configuration>");
        var tokens = new List<string>();
        try
        {
            foreach (var authUrl in order["authorizations"]!.AsArray().Select(a => (string)a!))
            {
                var (auth, _) = Post(authUrl, null);
                if ((string)auth["status"]! == "valid")
                    continue;
                var challenge = auth["challenges"]!.AsArray().FirstOrDefault(c => (string)c!["type"]! == "http-01")
                    ?? throw new InvalidOperationException($"The ACME server offers no http-01 challenge for {auth["identifier"]?["value"]}.");
                var token = (string)challenge["token"]!;
                tokens.Add(token);
                File.WriteAllText(Path.Combine(challengeFolder, token), token + "." + Thumbprint());
                Post((string)challenge["url"]!, new JsonObject());
                Poll(authUrl, "pending", $"authorization of {auth["identifier"]?["value"]}");
            }

            using var rsa = RSA.Create(2048);
            var request = new CertificateRequest("CN=" + names[0], rsa, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            var san = new SubjectAlternativeNameBuilder();
            foreach (var name in names)
                san.AddDnsName(name);
            request.CertificateExtensions.Add(san.Build());
            Post((string)order["finalize"]!, new JsonObject { ["csr"] = Base64Url(request.CreateSigningRequest()) });
            order = Poll(orderUrl, "processing", "order");

            var chainPem = Encoding.UTF8.GetString(PostAsGetBytes((string)order["certificate"]!));
            var chain = new X509Certificate2Collection();
            chain.ImportFromPem(chainPem);
            using var leaf = chain[0].CopyWithPrivateKey(rsa);
            var export = new X509Certificate2Collection(leaf);
            for (int i = 1; i < chain.Count; i++)
                export.Add(chain[i]);
            return export.Export(X509ContentType.Pkcs12, string.Empty)!;
        }
        finally
        {
            foreach (var token in tokens)
                File.Delete(Path.Combine(challengeFolder, token));
        }
    }

    /// <summary>Puts the certificate in the server's store and binds it on port 443 for each name, replacing the names' https bindings.</summary>
    private static void Install(byte[] pfx, string siteName, string[] names)
    {
        using var cert = X509CertificateLoader.LoadPkcs12(pfx, string.Empty, X509KeyStorageFlags.Exportable | X509KeyStorageFlags.PersistKeySet);
        using (var store = IIs10.OpenCertificateStore(OpenFlags.ReadWrite))
            store.Add(cert);
        using var srvman = new ServerManager();
        var site = srvman.Sites[siteName]!;
        foreach (var old in site.Bindings.Where(b => b.Protocol == "https" && names.Contains(b.Host, StringComparer.OrdinalIgnoreCase)).ToList())
            site.Bindings.Remove(old);
        foreach (var name in names)
            site.Bindings.Add($"*:443:{name}", cert.GetCertHash(), IIs10.CertificateStoreName, SslFlags.Sni);
        srvman.CommitChanges();
    }

    /// <summary>Reuses the vault's account, else registers the key (kept in the vault) with the e-mail address as contact.</summary>
    private void OpenAccount(string email)
    {
        if (File.Exists(AccountFile))
        {
            var saved = JsonNode.Parse(File.ReadAllText(AccountFile))!;
            if ((string)saved["directory"]! == _directoryUrl)
            {
                _key.ImportPkcs8PrivateKey(Convert.FromBase64String((string)saved["key"]!), out _);
                _accountUrl = (string)saved["url"]!;
                return;
            }
        }
        var payload = new JsonObject { ["termsOfServiceAgreed"] = true };
        if (!string.IsNullOrEmpty(email))
            payload["contact"] = new JsonArray("mailto:" + email);
        var (_, url) = Post((string)_directory["newAccount"]!, payload);
        _accountUrl = url;
        File.WriteAllText(AccountFile, new JsonObject
        {
            ["directory"] = _directoryUrl,
            ["url"] = url,
            ["key"] = Convert.ToBase64String(_key.ExportPkcs8PrivateKey()),
        }.ToJsonString());
        if (OperatingSystem.IsWindows() && !_bypassEfs)
            File.Encrypt(AccountFile);
    }

    /// <summary>Re-reads the resource until its status leaves the waiting one; anything but "valid" fails.</summary>
    private JsonObject Poll(string url, string waiting, string what)
    {
        for (int attempt = 0; attempt < 30; attempt++)
        {
            var (node, _) = Post(url, null);
            var status = (string)node["status"]!;
            if (status == "valid")
                return node;
            if (status != waiting && status != "pending" && status != "processing")
                throw new InvalidOperationException($"ACME {what} is {status}: {node["error"]?["detail"] ?? node["challenges"]?.ToJsonString()}");
            Thread.Sleep(TimeSpan.FromSeconds(2));
        }
        throw new TimeoutException($"ACME {what} was not valid within a minute.");
    }

    private (JsonObject Body, string Location) Post(string url, JsonObject payload)
    {
        using var response = Send(url, payload is null ? string.Empty : payload.ToJsonString());
        var text = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
        return (text.Length == 0 ? new JsonObject() : JsonNode.Parse(text)!.AsObject(), response.Headers.Location?.ToString());
    }

    private byte[] PostAsGetBytes(string url)
    {
        using var response = Send(url, string.Empty);
        return response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
    }

    /// <summary>A JWS-signed POST (an empty payload is POST-as-GET); a badNonce answer is retried once with the new nonce.</summary>
    private HttpResponseMessage Send(string url, string payload, bool retry = true)
    {
        if (_nonce is null)
        {
            using var head = _http.Send(new HttpRequestMessage(HttpMethod.Head, (string)_directory["newNonce"]!));
            _nonce = head.Headers.GetValues("Replay-Nonce").First();
        }
        var header = new JsonObject { ["alg"] = "ES256", ["nonce"] = _nonce, ["url"] = url };
        if (_accountUrl is null)
            header["jwk"] = Jwk();
        else
            header["kid"] = _accountUrl;
        var protectedPart = Base64Url(Encoding.UTF8.GetBytes(header.ToJsonString()));
        var payloadPart = Base64Url(Encoding.UTF8.GetBytes(payload));
        var signature = _key.SignData(Encoding.ASCII.GetBytes(protectedPart + "." + payloadPart), HashAlgorithmName.SHA256, DSASignatureFormat.IeeeP1363FixedFieldConcatenation);
        var body = new JsonObject { ["protected"] = protectedPart, ["payload"] = payloadPart, ["signature"] = Base64Url(signature) }.ToJsonString();
        var content = new StringContent(body);
        content.Headers.ContentType = new MediaTypeHeaderValue("application/jose+json");
        var response = _http.Send(new HttpRequestMessage(HttpMethod.Post, url) { Content = content });
        _nonce = response.Headers.TryGetValues("Replay-Nonce", out var nonces) ? nonces.First() : null;
        if (response.IsSuccessStatusCode)
            return response;
        var problem = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
        response.Dispose();
        if (retry && problem.Contains("urn:ietf:params:acme:error:badNonce"))
            return Send(url, payload, false);
        throw new HttpRequestException($"ACME server answered {(int)response.StatusCode} to {url}: {problem}");
    }

    private JsonObject Jwk()
    {
        var p = _key.ExportParameters(false);
        return new JsonObject { ["crv"] = "P-256", ["kty"] = "EC", ["x"] = Base64Url(p.Q.X!), ["y"] = Base64Url(p.Q.Y!) };
    }

    /// <summary>The account key's JWK thumbprint (RFC 7638: its members in lexical order).</summary>
    private string Thumbprint() => Base64Url(SHA256.HashData(Encoding.UTF8.GetBytes(Jwk().ToJsonString())));

    private static string Base64Url(byte[] data) => Convert.ToBase64String(data).TrimEnd('=').Replace('+', '-').Replace('/', '_');

    public void Dispose()
    {
        _http.Dispose();
        _key.Dispose();
    }
}
