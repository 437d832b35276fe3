using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Microsoft.Web.Administration;
using TalleRex.Core.Providers.Web.IIs.WebObjects;
using TalleRex.Providers.Base.ResultObjects;
using TalleRex.Providers.Base.Web;

namespace TalleRex.Core.Providers.Web.IIs
{
    /// <summary>
    /// Certificates of the sites: requests whose keys wait in the REQUEST store (as IIS keeps them), issued or PFX
    /// certificates in the server's "My" store, bound to the site's https bindings of the host names they cover.
    /// </summary>
    public partial class IIs10
    {
        internal const string CertificateStoreName = "My";
        private const string RequestStoreName = "REQUEST";

        private readonly UrlRewriteModuleService _urlRewriteSvc = new UrlRewriteModuleService();

        /// <summary>The machine's store where IIS runs; elsewhere, where no machine store may be written, the user's.</summary>
        internal static X509Store OpenCertificateStore(OpenFlags flags, string storeName = CertificateStoreName)
        {
            var store = new X509Store(storeName, OperatingSystem.IsWindows() ? StoreLocation.LocalMachine : StoreLocation.CurrentUser);
            store.Open(flags);
            return store;
        }

        /// <summary>The flags of new https bindings: SNI where the service's SslUseSni setting is on.</summary>
        protected SslFlags SSLFlags => bool.TryParse(ProviderSettings["SslUseSni"], out var sni) && sni ? SslFlags.Sni : SslFlags.None;

        /// <summary>The element of the tag whose attributes hold the given name/value pairs (names at even places), or null.</summary>
        protected static ConfigurationElement FindElement(ConfigurationElementCollection collection, string elementTagName, params string[] keyValues)
        {
            return collection.FirstOrDefault(e => e.ElementTagName == elementTagName &&
                Enumerable.Range(0, keyValues.Length / 2).All(i => string.Equals(e[keyValues[2 * i]]?.ToString(), keyValues[2 * i + 1], StringComparison.OrdinalIgnoreCase)));
        }

        private static string SiteName(WebSite website) => string.IsNullOrEmpty(website.SiteId) ? website.Name : website.SiteId;

        private static SSLCertificate ToSSLCertificate(X509Certificate2 cert, string hostname) => new SSLCertificate
        {
            Hostname = string.IsNullOrEmpty(hostname) ? cert.GetNameInfo(X509NameType.DnsName, false) : hostname,
            FriendlyName = cert.FriendlyName,
            DistinguishedName = cert.Subject,
            SerialNumber = cert.SerialNumber,
            ValidFrom = cert.NotBefore,
            ExpiryDate = cert.NotAfter,
            Hash = cert.GetCertHash(),
            Certificate = cert.ExportCertificatePem(),
            SAN = string.Join(",", DnsNames(cert)),
            Installed = true,
            Success = true
        };

        private static IEnumerable<string> DnsNames(X509Certificate2 cert) =>
            cert.Extensions.OfType<X509SubjectAlternativeNameExtension>().SelectMany(e => e.EnumerateDnsNames());

        public SSLCertificate GenerateCSR(SSLCertificate certificate)
        {
            // The builder encodes the names last added first: the country ends up first, as in any certificate.
            var name = new X500DistinguishedNameBuilder();
            name.AddCommonName(certificate.Hostname);
            if (!string.IsNullOrEmpty(certificate.OrganisationUnit)) name.AddOrganizationalUnitName(certificate.OrganisationUnit);
            if (!string.IsNullOrEmpty(certificate.Organisation)) name.AddOrganizationName(certificate.Organisation);
            if (!string.IsNullOrEmpty(certificate.City)) name.AddLocalityName(certificate.City);
            if (!string.IsNullOrEmpty(certificate.State)) name.AddStateOrProvinceName(certificate.State);
            if (!string.IsNullOrEmpty(certificate.Country)) name.AddCountryOrRegion(certificate.Country);
            var sans = (certificate.SAN ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
            return Request(certificate, name.Build(), new[] { certificate.Hostname }.Concat(sans));
        }

        /// <summary>A request for a new key with the subject and names of the installed certificate of that serial number.</summary>
        public SSLCertificate GenerateRenewalCSR(SSLCertificate certificate)
        {
            using var store = OpenCertificateStore(OpenFlags.ReadOnly);
            var current = store.Certificates.Find(X509FindType.FindBySerialNumber, certificate.SerialNumber ?? "", false).FirstOrDefault();
            if (current is null)
                return GenerateCSR(certificate);
            certificate.IsRenewal = true;
            certificate.Hostname ??= current.GetNameInfo(X509NameType.DnsName, false);
            var names = DnsNames(current).ToList();
            certificate.SAN = string.Join(",", names);
            return Request(certificate, current.SubjectName, names.Count > 0 ? names : new[] { certificate.Hostname });
        }

        /// <summary>Makes the key and the PEM request; the key waits in the REQUEST store on a self-signed stand-in until the issued certificate comes.</summary>
        private static SSLCertificate Request(SSLCertificate certificate, X500DistinguishedName subject, IEnumerable<string> names)
        {
            int bits = certificate.CSRLength > 0 ? certificate.CSRLength : 2048;
            using var rsa = RSA.Create(bits);
            var request = new CertificateRequest(subject, rsa, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            var san = new SubjectAlternativeNameBuilder();
            foreach (var dns in names.Where(n => !string.IsNullOrEmpty(n)).Distinct(StringComparer.OrdinalIgnoreCase))
                san.AddDnsName(dns);
            request.CertificateExtensions.Add(san.Build());
            request.CertificateExtensions.Add(new X509KeyUsageExtension(X509KeyUsageFlags.DigitalSignature | X509KeyUsageFlags.KeyEncipherment, true));
            request.CertificateExtensions.Add(new X509EnhancedKeyUsageExtension(new OidCollection { new Oid("1.3.6.1.5.5.7.3.1") }, false));

            using (var pending = request.CreateSelfSigned(DateTimeOffset.UtcNow, DateTimeOffset.UtcNow.AddYears(1)))
            using (var persisted = Persist(pending))
            using (var store = OpenCertificateStore(OpenFlags.ReadWrite, RequestStoreName))
                store.Add(persisted);

            certificate.CSR = request.CreateSigningRequestPem();
            certificate.CSRLength = bits;
            certificate.DistinguishedName = subject.Name;
            certificate.Installed = false;
            certificate.Success = true;
            return certificate;
        }

        /// <summary>The certificate with its key kept by the store (a key made in memory is lost when the store takes it on Windows).</summary>
        private static X509Certificate2 Persist(X509Certificate2 withKey) =>
            X509CertificateLoader.LoadPkcs12(withKey.Export(X509ContentType.Pkcs12, string.Empty), string.Empty,
                X509KeyStorageFlags.Exportable | X509KeyStorageFlags.PersistKeySet | (OperatingSystem.IsWindows() ? X509KeyStorageFlags.MachineKeySet : 0));

        public SSLCertificate GetCertificate(WebSite site)
        {
            using var srvman = webObjectsSvc.GetServerManager();
            var binding = srvman.Sites[SiteName(site)]?.Bindings.FirstOrDefault(b => b.Protocol == "https" && b.CertificateHash != null);
            if (binding is null)
                return null;
            using var store = OpenCertificateStore(OpenFlags.ReadOnly, string.IsNullOrEmpty(binding.CertificateStoreName) ? CertificateStoreName : binding.CertificateStoreName);
            var cert = store.Certificates.Find(X509FindType.FindByThumbprint, Convert.ToHexString(binding.CertificateHash), false).FirstOrDefault();
            return cert is null ? null : ToSSLCertificate(cert, binding.Host);
        }

        /// <summary>Joins the issued certificate (PEM, or Base64 DER) to the key of its request and binds it to the site.</summary>
        public SSLCertificate InstallCertificate(SSLCertificate certificate, WebSite website)
        {
            certificate.Success = false;
            var issued = new X509Certificate2Collection();
            if ((certificate.Certificate ?? "").Contains("-----BEGIN"))
                issued.ImportFromPem(certificate.Certificate);
            else if (!string.IsNullOrEmpty(certificate.Certificate))
                issued.Add(X509CertificateLoader.LoadCertificate(Convert.FromBase64String(certificate.Certificate)));
            var leaf = issued.FirstOrDefault();
            if (leaf is null || !SiteExists(website))
                return certificate;

            using var requests = OpenCertificateStore(OpenFlags.ReadWrite, RequestStoreName);
            var pending = requests.Certificates.FirstOrDefault(r => r.HasPrivateKey &&
                r.PublicKey.EncodedKeyValue.RawData.AsSpan().SequenceEqual(leaf.PublicKey.EncodedKeyValue.RawData));
            if (pending is null)
                return certificate;
            using var key = pending.GetRSAPrivateKey();
            using var joined = leaf.CopyWithPrivateKey(key);
            var installed = Install(Persist(joined), website);
            requests.Remove(pending);
            installed.id = certificate.id;
            installed.SiteID = certificate.SiteID;
            return installed;
        }

        public SSLCertificate InstallPFX(byte[] certificate, string password, WebSite website)
        {
            if (!SiteExists(website))
                return null;
            return Install(X509CertificateLoader.LoadPkcs12(certificate, password,
                X509KeyStorageFlags.Exportable | X509KeyStorageFlags.PersistKeySet | (OperatingSystem.IsWindows() ? X509KeyStorageFlags.MachineKeySet : 0)), website);
        }

        private bool SiteExists(WebSite website) => SiteExists(SiteName(website));

        /// <summary>
        /// Stores the certificate and binds it on port 443 (the site's own address where it has one) for each host name
        /// of the site's http bindings that it covers, else for its own DNS name, replacing those names' https bindings.
        /// </summary>
        private SSLCertificate Install(X509Certificate2 cert, WebSite website)
        {
            using (cert)
            {
                using (var store = OpenCertificateStore(OpenFlags.ReadWrite))
                    store.Add(cert);
                using var srvman = webObjectsSvc.GetServerManager();
                var site = srvman.Sites[SiteName(website)];
                var hosts = site.Bindings.Where(b => b.Protocol == "http" && b.Host.Length > 0 && cert.MatchesHostname(b.Host))
                    .Select(b => b.Host).Distinct(StringComparer.OrdinalIgnoreCase).ToList();
                if (hosts.Count == 0)
                    hosts.Add(cert.GetNameInfo(X509NameType.DnsName, false));
                foreach (var old in site.Bindings.Where(b => b.Protocol == "https" && hosts.Contains(b.Host, StringComparer.OrdinalIgnoreCase)).ToList())
                    site.Bindings.Remove(old);
                string ip = website.IsDedicatedIP && !string.IsNullOrEmpty(website.SiteIPAddress) ? website.SiteIPAddress : "*";
                foreach (var host in hosts)
                    AddSiteBinding(site, $"{ip}:443:{host}", host, cert.GetCertHash(), CertificateStoreName, SSLFlags);
                srvman.CommitChanges();
                return ToSSLCertificate(cert, hosts[0]);
            }
        }

        public byte[] ExportCertificate(string serialNumber, string password)
        {
            using var store = OpenCertificateStore(OpenFlags.ReadOnly);
            return store.Certificates.Find(X509FindType.FindBySerialNumber, serialNumber ?? "", false).FirstOrDefault()?.Export(X509ContentType.Pkcs12, password);
        }

        /// <summary>The certificates of the store that have their private key (those a site can be bound to).</summary>
        public SSLCertificate[] GetServerCertificates()
        {
            using var store = OpenCertificateStore(OpenFlags.ReadOnly);
            return store.Certificates.Where(c => c.HasPrivateKey).Select(c => ToSSLCertificate(c, null)).ToArray();
        }

        /// <summary>Takes the certificate off the site's https bindings, and out of the store when no other site is bound to it.</summary>
        public ResultObject DeleteCertificate(SSLCertificate certificate, WebSite website)
        {
            var result = new ResultObject { IsSuccess = true };
            using var store = OpenCertificateStore(OpenFlags.ReadWrite);
            var cert = store.Certificates.Find(X509FindType.FindBySerialNumber, certificate.SerialNumber ?? "", false).FirstOrDefault();
            using var srvman = webObjectsSvc.GetServerManager();
            var site = srvman.Sites[SiteName(website)];
            if (site is null)
            {
                result.AddError($"IIS site '{SiteName(website)}' not found on this server.");
                return result;
            }
            if (cert is null)
            {
                result.AddError($"Certificate {certificate.SerialNumber} not found on this server.");
                return result;
            }
            var hash = cert.GetCertHash();
            foreach (var binding in site.Bindings.Where(b => b.Protocol == "https" && b.CertificateHash != null && b.CertificateHash.AsSpan().SequenceEqual(hash)).ToList())
                site.Bindings.Remove(binding);
            srvman.CommitChanges();
            if (!srvman.Sites.SelectMany(s => s.Bindings).Any(b => b.CertificateHash != null && b.CertificateHash.AsSpan().SequenceEqual(hash)))
                store.Remove(cert);
            return result;
        }

        /// <summary>The certificate that the site is bound to on the server, for the site's list.</summary>
        public SSLCertificate ImportCertificate(WebSite website) => GetCertificate(website);

        /// <summary>Whether the site is bound to a certificate of the store that is valid now.</summary>
        public bool CheckCertificate(WebSite webSite)
        {
            var cert = GetCertificate(webSite);
            return cert != null && cert.ValidFrom <= DateTime.Now && DateTime.Now <= cert.ExpiryDate;
        }
    }
}
