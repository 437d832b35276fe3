/*
 * Installs a Let's Encrypt certificate on a named IIS site, runs that work on a background thread
 * whose status can be polled, and reads or writes a site's HSTS settings. The installer first
 * prepares port-80 access and URL Rewrite rules for the ACME challenge. It then gets the
 * certificate from a factory-built client whose vault is keyed by the site name, imports it into
 * the LocalMachine WebHosting store, and replaces the site's HTTPS bindings with ones that use its
 * hash. StartInstallLetsEncryptForNamedSite and GetInstallLetsEncryptStatus share
 * _namedSiteInstallStatus, keyed by site name, which moves from Queued to Running to Success or
 * Failed.
 */
using TalleRex.Base.Log;
using TalleRex.Core.Providers.Web.IIs.SSL.LetsEncrypt;
using TalleRex.Providers.Base.ResultObjects;
using TalleRex.Providers.Base.Web;
using System.Collections.Concurrent;
using System.Linq;
using System.Runtime.Versioning;
using System.Security.Cryptography.X509Certificates;

namespace TalleRex.Core.Providers.Web.IIs
{
    [SupportedOSPlatform("windows")]
    public partial class IIs10
    {
        /// <summary>
        /// Failures come back as a result, not as an exception: any exception is logged and
        /// replaced by a new failed result that carries it, so a partly filled result from
        /// certificate creation is not returned.
        /// </summary>
        public LetsEncryptResult InstallLetsEncryptCertificateForNamedSite(
            string iisSiteName, string primaryHost, string[]? sans, string email, int httpsPort)
        {
            var result = new LetsEncryptResult { IsSuccess = false };

            try
            {
                using var portalMgr = webObjectsSvc.GetServerManager();
                // This first manager handles only the port-80 binding and is committed before the
                // ACME request, so the challenge can reach the site.
                var portalSite = portalMgr.Sites[iisSiteName];
                if (portalSite is null)
                {
                    result.AddError($"IIS site '{iisSiteName}' not found on this server.");
                    return result;
                }

                // Step 1: stop blocking sites and add a port-80 binding so the portal's
                // HTTP binding owns the ACME challenge path.
                if (!portalSite.Bindings.Any(b =>
                        b.Protocol.Equals("http", global::System.StringComparison.OrdinalIgnoreCase) &&
                        b.EndPoint?.Port == 80))
                {
                    // Only other sites holding a catch-all or same-host port-80 HTTP binding are
                    // stopped, and none is restarted by this method.
                    foreach (var blocking in portalMgr.Sites.Where(s => s.Name != iisSiteName && s.Bindings.Any(b =>
                                 b.Protocol.Equals("http", global::System.StringComparison.OrdinalIgnoreCase) &&
                                 b.EndPoint?.Port == HttpPort &&
                                 (string.IsNullOrEmpty(b.Host) || b.Host.Equals(primaryHost, global::System.StringComparison.OrdinalIgnoreCase)))))
                    {
                        blocking.Stop();
                        Log.WriteInfo(
                            $"InstallLetsEncryptCertificateForNamedSite: stopped '{blocking.Name}' (catch-all port-80 binding intercepted portal ACME challenges)");
                    }
                    // An empty primaryHost gives the catch-all *:80:; otherwise the binding is
                    // limited to that host header.
                    string httpBindInfo = string.IsNullOrEmpty(primaryHost) ? "*:80:" : $"*:80:{primaryHost}";
                    portalSite.Bindings.Add(httpBindInfo, "http");
                    portalMgr.CommitChanges();
                    Log.WriteInfo(
                        $"InstallLetsEncryptCertificateForNamedSite: added {httpBindInfo} HTTP binding to '{iisSiteName}'");
                }

                // Step 2: write acme-challenge passthrough + HTTP→HTTPS redirect rules.
                string httpsPortSuffix = httpsPort == 443 ? string.Empty : $":{httpsPort}";
                var urlRules = new[]
                {
                    new UrlRewriteRule
                    {
                        Name           = "ACME-Challenge-Passthrough",
                        Pattern        = "^\\.well-known/acme-challenge",
                        IgnoreCase     = true,
                        MatchThePatternType = UrlRewritePatternTypes.Pattern,
                        ActionType     = UrlRewriteActionTypes.None,
                        StopProcessing = true,
                        Conditions     = global::System.Array.Empty<UrlRewriteCondition>(),
                        ServerVariables= global::System.Array.Empty<UrlRewriteServerVariable>(),
                    },
                    new UrlRewriteRule
                    {
                        Name         = "HTTP-to-HTTPS-Redirect",
                        Pattern      = "(.*)",
                        IgnoreCase   = true,
                        MatchThePatternType = UrlRewritePatternTypes.Pattern,
                        ActionType   = UrlRewriteActionTypes.Redirect,
                        ActionUrl    = $"https://{{SERVER_NAME}}{httpsPortSuffix}/{{R:1}}",
                        AppendQueryString = true,
                        RedirectType = UrlRewriteRedirectTypes.Permanent,
                        StopProcessing = true,
                        Conditions   = new[]
                        {
                            new UrlRewriteCondition { Input = "{HTTPS}", MatchType = UrlRewriteConditionMatchTypes.Pattern, Pattern = "^OFF$", IgnoreCase = true },
                            new UrlRewriteCondition { Input = "{SERVER_PORT}", MatchType = UrlRewriteConditionMatchTypes.Pattern, Pattern = "^80$",  IgnoreCase = false },
                        },
                        ConditionGroupingType = UrlRewriteConditionGroupingTypes.And,
                        ServerVariables       = global::System.Array.Empty<UrlRewriteServerVariable>(),
                    },
                };
                _urlRewriteSvc.SetCommonUrlRewriteRulesForSite(iisSiteName, urlRules);

                // Step 3: get LE certificate via named-site vault bucket.
                using var leCert = LetsEncryptFactory.Create(
                    iisSiteName,
                    ProviderSettings["ACMESharpVaultProfilesRootPath"],
                    global::System.Convert.ToBoolean(ProviderSettings["BypassEFS"]),
                    ProviderSettings["LetsEncryptDirectoryUrl"]);

                // The client's result replaces the local one. On failure it is returned as it is,
                // and the port-80 binding committed earlier stays in place.
                result = leCert.CreateCertificate(email, primaryHost, sans, iisSiteName, portalSite.Id);

                if (!result.IsSuccess)
                    return result;

                // Step 4: install cert and bind HTTPS (portal-specific port).
                var cert = global::System.Security.Cryptography.X509Certificates.X509CertificateLoader.LoadPkcs12(
                    result.Certificate, string.Empty,
                    global::System.Security.Cryptography.X509Certificates.X509KeyStorageFlags.MachineKeySet |
                    global::System.Security.Cryptography.X509Certificates.X509KeyStorageFlags.Exportable |
                    global::System.Security.Cryptography.X509Certificates.X509KeyStorageFlags.PersistKeySet);
                // result.Certificate is read as PKCS#12 with an empty password. MachineKeySet with
                // PersistKeySet keeps the private key in the machine store after the certificate
                // object is disposed, and the hash taken here is what the HTTPS bindings refer to.
                var hash = cert.GetCertHash();

                var store = new X509Store("WebHosting", StoreLocation.LocalMachine);
                try { store.Open(OpenFlags.ReadWrite); store.Add(cert); }
                finally { store.Close(); cert.Dispose(); }

                // A second ServerManager is opened for the HTTPS bindings, starting from the
                // configuration committed in step 1, and the site is looked up again and checked
                // for null.
                using var httpsMgr = webObjectsSvc.GetServerManager();
                var site = httpsMgr.Sites[iisSiteName];
                if (site is null)
                {
                    result.IsSuccess = false;
                    result.AddError($"IIS site '{iisSiteName}' not found after certificate creation.");
                    return result;
                }

                // Every existing HTTPS binding is removed, whatever its port or host. ToList
                // copies them first because the collection cannot be changed while it is being
                // enumerated.
                foreach (Microsoft.Web.Administration.Binding existingBinding in site.Bindings.Where(b =>
                             b.Protocol.Equals("https", global::System.StringComparison.OrdinalIgnoreCase)).ToList())
                    site.Bindings.Remove(existingBinding);

                string bindingInfo = string.IsNullOrEmpty(primaryHost)
                    ? $"*:{httpsPort}:"
                    : $"*:{httpsPort}:{primaryHost}";
                // SNI is set only when there is a host, because a binding without a host header
                // cannot use it.
                var newBinding = site.Bindings.Add(bindingInfo, hash, "WebHosting");
                if (!string.IsNullOrEmpty(primaryHost))
                    newBinding.SslFlags = Microsoft.Web.Administration.SslFlags.Sni;

                // Each SAN gets its own SNI binding on the same port and certificate. Null sans,
                // empty entries and a repeat of primaryHost are skipped. Example: primaryHost a
                // with sans [a, b, ""] adds a single extra binding, for b.
                foreach (string san in (sans ?? global::System.Array.Empty<string>()).Where(x =>
                             !string.IsNullOrEmpty(x) && !x.Equals(primaryHost, global::System.StringComparison.OrdinalIgnoreCase)))
                    site.Bindings.Add($"*:{httpsPort}:{san}", hash, "WebHosting").SslFlags = Microsoft.Web.Administration.SslFlags.Sni;

                httpsMgr.CommitChanges();
                Log.WriteInfo($"InstallLetsEncryptCertificateForNamedSite: cert bound to '{iisSiteName}' on port {httpsPort}");
            }
            catch (global::System.Exception ex)
            {
                result = new LetsEncryptResult { IsSuccess = false };
                result.AddError($"Unable to install Let's Encrypt certificate for portal site '{iisSiteName}'", ex);
                Log.WriteError(nameof(InstallLetsEncryptCertificateForNamedSite), ex);
            }

            return result;
        }

        /// <summary>
        /// Returns at once, and the caller polls GetInstallLetsEncryptStatus with the same site
        /// name. The Queued entry replaces any earlier status for that site.
        /// </summary>
        public void StartInstallLetsEncryptForNamedSite(
            string iisSiteName, string primaryHost, string[]? sans, string email, int httpsPort)
        {
            _namedSiteInstallStatus[iisSiteName] = new PortalLetsEncryptInstallStatus
            {
                State = PortalLetsEncryptInstallState.Queued
            };

            var captured_iisSiteName  = iisSiteName;
            var captured_primaryHost  = primaryHost;
            var captured_sans         = sans;
            var captured_email        = email;
            var captured_httpsPort    = httpsPort;

            var thread = new global::System.Threading.Thread(() =>
            {
                _namedSiteInstallStatus[captured_iisSiteName] = new PortalLetsEncryptInstallStatus
                {
                    State = PortalLetsEncryptInstallState.Running
                };
                try
                {
                    var r = InstallLetsEncryptCertificateForNamedSite(
                        captured_iisSiteName, captured_primaryHost, captured_sans, captured_email, captured_httpsPort);

                    // A null ErrorCodes list is replaced by an empty one, so status readers need
                    // no null check.
                    _namedSiteInstallStatus[captured_iisSiteName] = new PortalLetsEncryptInstallStatus
                    {
                        State            = r.IsSuccess ? PortalLetsEncryptInstallState.Success : PortalLetsEncryptInstallState.Failed,
                        ErrorDescription = r.ErrorDescription,
                        ErrorCodes       = r.ErrorCodes ?? new global::System.Collections.Generic.List<string>()
                    };
                }
                catch (global::System.Exception ex)
                {
                    // Any exception that reaches this point still ends in Failed with its message,
                    // so a poller does not keep seeing Running after an error.
                    Log.WriteError(nameof(StartInstallLetsEncryptForNamedSite), ex);
                    _namedSiteInstallStatus[captured_iisSiteName] = new PortalLetsEncryptInstallStatus
                    {
                        State            = PortalLetsEncryptInstallState.Failed,
                        ErrorDescription = ex.Message
                    };
                }
            })
            {
                // A background thread does not keep the process alive, so an install still running
                // when the process ends is abandoned.
                IsBackground = true
            };
            thread.Start();
        }

        public PortalLetsEncryptInstallStatus GetInstallLetsEncryptStatus(string iisSiteName)
        {
            // Sites never queued in this process report Unknown rather than an error.
            if (_namedSiteInstallStatus.TryGetValue(iisSiteName, out var s))
                return s;
            return new PortalLetsEncryptInstallStatus { State = PortalLetsEncryptInstallState.Unknown };
        }

        private void AddSiteBinding(Microsoft.Web.Administration.Site site, string bindingInformation, string host, byte[] certHash, string certStoreName, Microsoft.Web.Administration.SslFlags inputFlag)
        {
            Log.WriteInfo($"AddSiteBinding(site:{site.Name}, info:{bindingInformation}, host:{host}, flag:{inputFlag})");
            // The flags come from the SSLFlags property, and SNI is cleared when host is empty.
            // Example: SSLFlags Sni with an empty host gives None, while with host h it stays Sni.
            Microsoft.Web.Administration.SslFlags flags = SSLFlags;
            if ((flags & Microsoft.Web.Administration.SslFlags.Sni) == Microsoft.Web.Administration.SslFlags.Sni && string.IsNullOrEmpty(host))
            {
                flags &= ~Microsoft.Web.Administration.SslFlags.Sni;
            }
            site.Bindings.Add(bindingInformation, certHash, certStoreName, flags);
        }

        public WebSiteHSTSSetting GetHSTSSettings(string siteId)
        {
            WebSiteHSTSSetting settings = new WebSiteHSTSSetting();
            using (var srvman = webObjectsSvc.GetServerManager())
            {
                var collection = srvman.GetApplicationHostConfiguration().GetSection("system.applicationHost/sites").GetCollection();
                // The site entry is looked up by its name attribute using siteId; when none is
                // returned, an InvalidOperationException is thrown.
                var els = FindElement(collection, "site", new[] { "name", siteId }) ?? throw new global::System.InvalidOperationException("Element not found!");
                var el = els.GetChildElement("hsts");
                // The values are cast directly, so the flag attributes must hold bool values and
                // max-age a number convertible to int.
                settings.Enabled = (bool)el["enabled"];
                settings.MaxAge = global::System.Convert.ToInt32(el["max-age"]);
                settings.IncludeSubDomains = (bool)el["includeSubDomains"];
                settings.RedirectHttpToHttps = (bool)el["redirectHttpToHttps"];
                settings.Preload = (bool)el["preload"];
                return settings;
            }
        }

        public void SetHSTSSettings(string siteId, WebSiteHSTSSetting settings)
        {
            using (var srvman = webObjectsSvc.GetServerManager())
            {
                var collection = srvman.GetApplicationHostConfiguration().GetSection("system.applicationHost/sites").GetCollection();
                var els = FindElement(collection, "site", new[] { "name", siteId }) ?? throw new global::System.InvalidOperationException("Element not found!");
                var el = els.GetChildElement("hsts");
                el["enabled"] = settings.Enabled;
                // max-age is capped at 31536000: 40000000 is stored as 31536000, while 600 is kept
                // as it is.
                el["max-age"] = settings.MaxAge > 31536000? 31536000 : settings.MaxAge;
                el["includeSubDomains"] = settings.IncludeSubDomains;
                el["redirectHttpToHttps"] = settings.RedirectHttpToHttps;
                el["preload"] = settings.Preload;
                srvman.CommitChanges();
            }
        }
    }
}
