using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Xml.Linq;
using Microsoft.Web.Administration;
using TalleRex.Core.Providers.Web.IIs;
using TalleRex.Providers.Base.Web;

namespace TalleRex.Tests.CoreServer;

// IIs10's certificates, web management, HSTS and Let's Encrypt over a temporary applicationHost.config (the
// Microsoft.Web.Administration stand-in) and the user's certificate store.
[Collection("IIs applicationHost")]
public class IIs10CertificateTests : IDisposable
{
    private const string Host = "www.iis10-test.example";
    private readonly string _dir = Directory.CreateTempSubdirectory("iis10-ssl-").FullName;
    private string Config => Path.Combine(_dir, "applicationHost.config");
    private readonly WebSite _site = new() { Name = "site1", SiteId = "site1" };

    public IIs10CertificateTests()
    {
        Environment.SetEnvironmentVariable(ServerManager.ConfigPathSetting, Config);
        Directory.CreateDirectory(Path.Combine(_dir, "site1"));
        File.WriteAllText(Config, "<configuration><system.applicationHost><sites>" +
            $"<site name=\"site1\" id=\"1\"><application path=\"/\"><virtualDirectory path=\"/\" physicalPath=\"{Path.Combine(_dir, "site1")}\" /></application>" +
            $"<bindings><binding protocol=\"http\" bindingInformation=\"*:80:{Host}\" /></bindings></site>" +
            "<site name=\"other\" id=\"2\"><bindings><binding protocol=\"http\" bindingInformation=\"*:80:\" /></bindings></site>" +
            $"<site name=\"portal\" id=\"3\"><application path=\"/\"><virtualDirectory path=\"/\" physicalPath=\"{Path.Combine(_dir, "site1")}\" /></application><bindings><binding protocol=\"http\" bindingInformation=\"*:8080:\" /></bindings></site>" +
            "</sites></system.applicationHost><system.webServer><globalModules><add name=\"RewriteModule\" /></globalModules></system.webServer></configuration>");
    }

    public void Dispose()
    {
        foreach (var name in new[] { "My", "REQUEST" })
        {
            using var store = new X509Store(name, StoreLocation.CurrentUser);
            store.Open(OpenFlags.ReadWrite);
            foreach (var cert in store.Certificates.Where(c => c.Subject.Contains("iis10-test")).ToList())
                store.Remove(cert);
        }
        Environment.SetEnvironmentVariable(ServerManager.ConfigPathSetting, null);
        Directory.Delete(_dir, true);
    }

    private static IIs10 Provider(params string[] settings)
    {
        var provider = new IIs10();
        provider.SetSettings(settings);
        return provider;
    }

    private XElement[] HttpsBindings(string site = "site1") => XDocument.Load(Config).Descendants("site")
        .First(s => (string)s.Attribute("name")! == site).Descendants("binding").Where(b => (string)b.Attribute("protocol")! == "https").ToArray();

    [Fact]
    public void A_generated_csr_signed_by_a_ca_is_installed_on_the_site_and_read_back()
    {
        var provider = Provider("SslUseSni=true");
        var csr = provider.GenerateCSR(new SSLCertificate { Hostname = Host, Organisation = "Test Org", Country = "NL", CSRLength = 2048 });

        var request = CertificateRequest.LoadSigningRequestPem(csr.CSR, HashAlgorithmName.SHA256, CertificateRequestLoadOptions.UnsafeLoadCertificateExtensions, RSASignaturePadding.Pkcs1);
        Assert.Equal($"CN={Host}, O=Test Org, C=NL", request.SubjectName.Name);
        using var caKey = RSA.Create(2048);
        var caRequest = new CertificateRequest("CN=CA iis10-test", caKey, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        caRequest.CertificateExtensions.Add(new X509BasicConstraintsExtension(true, false, 0, true));
        using var ca = caRequest.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddYears(1));
        using var issued = request.Create(ca, DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddDays(90), new byte[] { 1, 2, 3, 4 });

        var installed = provider.InstallCertificate(new SSLCertificate { id = 7, Certificate = issued.ExportCertificatePem() }, _site);

        Assert.True(installed.Success);
        Assert.Equal((7, "01020304"), (installed.id, installed.SerialNumber));
        var binding = Assert.Single(HttpsBindings());
        Assert.Equal(($"*:443:{Host}", "1"), ((string)binding.Attribute("bindingInformation")!, (string)binding.Attribute("sslFlags")!));
        Assert.Equal("01020304", provider.GetCertificate(_site).SerialNumber);
        Assert.True(provider.CheckCertificate(_site));
    }

    [Fact]
    public void A_pfx_is_bound_to_the_site_exported_and_deleted()
    {
        var provider = Provider();
        using var key = RSA.Create(2048);
        var request = new CertificateRequest($"CN={Host}", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        using var cert = request.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddDays(30));

        var installed = provider.InstallPFX(cert.Export(X509ContentType.Pkcs12, "pfx-pass"), "pfx-pass", _site);

        Assert.Equal((Host, cert.SerialNumber), (installed.Hostname, provider.GetCertificate(_site).SerialNumber));
        Assert.Equal(cert.Thumbprint, (string)Assert.Single(HttpsBindings()).Attribute("certificateHash")!);
        Assert.Contains(provider.GetServerCertificates(), c => c.SerialNumber == cert.SerialNumber);
        using var exported = X509CertificateLoader.LoadPkcs12(provider.ExportCertificate(cert.SerialNumber, "export-pass"), "export-pass");
        Assert.True(exported.HasPrivateKey);

        Assert.True(provider.DeleteCertificate(installed, _site).IsSuccess);

        Assert.Empty(HttpsBindings());
        Assert.Null(provider.GetCertificate(_site));
        Assert.False(provider.CheckCertificate(_site));
        Assert.Null(provider.ExportCertificate(cert.SerialNumber, "x"));
    }

    [Fact]
    public void Certificates_of_unknown_sites_or_without_a_request_are_refused()
    {
        var provider = Provider();
        var unknown = new WebSite { Name = "none", SiteId = "none" };
        using var key = RSA.Create(2048);
        using var cert = new CertificateRequest($"CN={Host}", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1)
            .CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddDays(30));

        Assert.Null(provider.InstallPFX(cert.Export(X509ContentType.Pkcs12, "p"), "p", unknown));
        Assert.False(provider.DeleteCertificate(new SSLCertificate { SerialNumber = cert.SerialNumber }, unknown).IsSuccess);
        Assert.False(provider.DeleteCertificate(new SSLCertificate { SerialNumber = "0BAD" }, _site).IsSuccess);
        Assert.False(provider.InstallCertificate(new SSLCertificate { Certificate = cert.ExportCertificatePem() }, _site).Success);
        Assert.Empty(HttpsBindings());
    }

    [Fact]
    public void Web_management_access_is_granted_and_revoked()
    {
        var provider = Provider();
        Assert.False(provider.CheckWebManagementPasswordComplexity("short").IsSuccess);
        Assert.False(provider.CheckWebManagementPasswordComplexity("alllowercaseletters").IsSuccess);
        Assert.True(provider.CheckWebManagementPasswordComplexity("Str0ng!pass").IsSuccess);

        provider.GrantWebManagementAccess("site1", "wmuser", "Str0ng!pass");

        Assert.True(provider.CheckWebManagementAccountExists("wmuser"));
        var admin = XDocument.Load(Path.Combine(_dir, "administration.config"));
        Assert.Equal("wmuser", (string)admin.Descendants("scope").Single(s => (string)s.Attribute("path")! == "/site1").Element("add")!.Attribute("name")!);

        provider.RevokeWebManagementAccess("site1", "wmuser");

        Assert.False(provider.CheckWebManagementAccountExists("wmuser"));
    }

    [Fact]
    public void Hsts_settings_are_kept_on_the_site_with_max_age_capped()
    {
        var provider = Provider();
        provider.SetHSTSSettings("site1", new WebSiteHSTSSetting { Enabled = true, MaxAge = 99999999, IncludeSubDomains = true });

        var hsts = provider.GetHSTSSettings("site1");

        Assert.Equal((true, 31536000, true, false), (hsts.Enabled, hsts.MaxAge, hsts.IncludeSubDomains, hsts.Preload));
    }

    [Fact]
    public void Lets_encrypt_fails_in_its_result_for_an_unknown_site_or_an_unreachable_ca()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        var provider = Provider($"LetsEncryptDirectoryUrl=http://127.0.0.1:{port}/directory", "ACMESharpVaultProfilesRootPath=" + Path.Combine(_dir, "vault"), "BypassEFS=true");

        var unknown = provider.InstallLetsEncryptCertificate(new WebSite { SiteId = "none", IisId = 99 }, Host, [], "user1", "a@b.example");
        var unreachable = provider.InstallLetsEncryptCertificate(new WebSite { SiteId = "site1", IisId = 1 }, Host, [], "user1", "a@b.example");
        var named = provider.InstallLetsEncryptCertificateForNamedSite("portal", "portal.iis10-test.example", null, "a@b.example", 443);

        Assert.False(unknown.IsSuccess);
        Assert.Contains("not found", unknown.ErrorCodes.Single());
        Assert.False(unreachable.IsSuccess);
        Assert.False(named.IsSuccess);
        Assert.False(provider.InstallLetsEncryptCertificateForNamedSite("none", Host, null, "a@b.example", 443).IsSuccess);
        // The portal's install stopped the site on its port 80, left the site bound to another host running and bound the portal's host on port 80 for the challenge.
        var sites = XDocument.Load(Config).Descendants("site").ToList();
        Assert.Equal("Stopped", (string)sites.Single(s => (string)s.Attribute("name")! == "other").Attribute("state")!);
        Assert.NotEqual("Stopped", (string?)sites.Single(s => (string)s.Attribute("name")! == "site1").Attribute("state"));
        Assert.Contains(sites.Single(s => (string)s.Attribute("name")! == "portal").Descendants("binding"),
            b => (string)b.Attribute("bindingInformation")! == "*:80:portal.iis10-test.example");
        Assert.Empty(HttpsBindings("portal"));
        Assert.Equal(["ACME-Challenge-Passthrough", "HTTP-to-HTTPS-Redirect"], XDocument.Load(Config).Descendants("location")
            .Single(l => (string)l.Attribute("path")! == "portal").Descendants("rule").Select(r => (string)r.Attribute("name")!));
    }
}
