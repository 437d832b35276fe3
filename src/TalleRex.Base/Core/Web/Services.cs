/*
 * Answers, from static state, which transport bindings this process may use and whether SSL or
 * encryption is required. RequireSSL and RequireEncryption choose between the LAN and
 * public-network settings based on where the host is, and they cache their first answer. The
 * binding set is a fixed mask minus DisabledBindings, which combines client-level exclusions,
 * missing certificates, unconfigured URLs and encryption rules. The Can* and Allow* properties
 * test that set, and SetServerBindings passes a new binding choice to the OS layer.
 */
using System;
using System.Linq;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using TalleRex.Base.Configuration;
using TalleRex.Base.Extensions;
using TalleRex.Base.OS;
using TalleRex.Providers.Base.Core;
using ClientCertificateMode = TalleRex.Providers.Base.Core.Web.ClientCertificateMode;

namespace TalleRex.Base.Core.Web
{
    public class Services
    {
        /// <summary>
        /// Always yields "localhost", and NetTcpUrl, NetPipeUrl and the on-machine and LAN checks
        /// are all derived from it.
        /// </summary>
        public static string Host {
            get {
                try
                {
                    return "localhost";
                }
                catch (Exception)
                {
                    if (Server.IsTests)
                    {
                        return "localhost";
                    }

                    throw;
                }
            }
        }

        public static bool RequireSSLOnLAN { get => Settings.Security.RequireSSLOnLAN; }

        /// <summary>
        /// Cache for IsOnLAN, filled as a side effect of IsHostOnLAN; once it is set, IsOnLAN
        /// returns it without checking the host again.
        /// </summary>
        private static bool? isOnLAN;
        private static bool? requireEncryption;

        public static string NetTcpUrl { get => Settings.Server.NetTcpUrl?.Replace("*", Host); }
        public static string NetPipeUrl { get => Settings.Server.NetPipeUrl?.Replace("*", Host); }

        public static bool RequireEncryptionOnLAN { get => Settings.Security.RequireEncryptionOnLAN; }

        public static bool RequireEncrpytionOnPublicNetwork { get => Settings.Security.RequireEncryption; }

        public static bool IsOnLAN
        {
            get
            {
                if (isOnLAN.HasValue)
                {
                    return isOnLAN.Value;
                }

                try
                {
                    return IsHostOnLAN(Host);
                }
                catch
                {
                    return false;
                }
            }
        }

        public static bool RequireEncryption
        {
            // The first call decides the answer and stores it in requireEncryption, and later
            // calls return it even if settings change. With Host "localhost", IsOnMachine is true,
            // so Settings.Security.RequireEncryption is chosen; only a host that is on the LAN but
            // not on this machine uses RequireEncryptionOnLAN.
            get =>
                requireEncryption ??
                    (bool)(requireEncryption = requireEncryption ??
                        (!IsOnMachine && IsOnLAN ? RequireEncryptionOnLAN : RequireEncrpytionOnPublicNetwork));
        }

        public static bool HasContext
        {
            get
            {
                try
                {
                    return false;
                }
                catch
                {
                    return false;
                }
            }
        }

        public static string HttpsCertificate
        {
            get => Settings.Security.HttpsCertificate;
            set => Settings.Security.HttpsCertificate = value;
        }

        public static string TcpCertificate
        {
            get => Settings.Security.TcpCertificate;
            set => Settings.Security.TcpCertificate = value;
        }

        public static bool HasHttpsCertificate => !string.IsNullOrEmpty(HttpsCertificate);

        public static bool HasTcpCertificate => !string.IsNullOrEmpty(TcpCertificate);

        public const Bindings PermanentDisabledBindings = Bindings.Https | Bindings.Https2 | Bindings.WindowsAuthentication;

        /// <summary>
        /// Clears every bit that DisabledBindings sets from the fixed mask, so a binding is
        /// available only when it is in the mask and no rule turns it off.
        /// </summary>
        public static Bindings AvailableBindings => (Bindings)0x9FFFFD & ~DisabledBindings;

        /// <summary>
        /// Disables client-level exclusions, HTTPS without a certificate name, TCP messaging
        /// without a TCP certificate, the test HTTP binding outside combined servers, each scheme
        /// that is not allowed, and symmetric bindings when a context exists and encryption is
        /// required.
        /// </summary>
        public static Bindings DisabledBindings => DisabledClientBindings |
            (!HasHttpsCertificate ? (Bindings.Https | Bindings.Https2) : 0) |
            (!HasTcpCertificate ? (Bindings.Tcp_NetMessage) : 0) |
            (!Server.IsCombined ? Bindings.UseTestHttp : 0) |
            (!AllowHttp ? (Bindings.UnsafeHttpBinding | Bindings.Http | Bindings.Http2 | Bindings.SymmetricEncryptedBinding | Bindings.UnsafeWCFHttpBinding) : 0) |
            (!AllowHttps ? (Bindings.UnsafeHttpsBinding | Bindings.Https | Bindings.Https2 | Bindings.UnsafeWCFHttpsBinding) : 0) |
            (!AllowNetTcp ? (Bindings.Tcp_NetMessage | Bindings.Tcp_NetMessageSymmetricKeyEnforced) : 0) |
            (!AllowNetPipe ? (Bindings.Pipe_NetMessage | Bindings.Pipe_NetSymmetricKeyEncrypted) : 0) |
            (HasContext && RequireEncryption ? (Bindings.SymmetricEncryptedBinding | Bindings.WCFSymmetricBinding) : 0);

        /// <summary>
        /// Besides the permanent set, Mono drops Default, Https2 and DefaultWCF, Runtime.IsNet40
        /// drops Default, DefaultWCF, Https and Http, and other runtimes add nothing; any bit the
        /// server does not report, masked by 0xFFFFFF, is disabled as well.
        /// </summary>
        public static Bindings DisabledClientBindings => PermanentDisabledBindings |
            (Runtime.IsMono ? (Bindings.Default | Bindings.Https2 | Bindings.DefaultWCF) :
                (Runtime.IsNet40 ? (Bindings.Default | Bindings.DefaultWCF | Bindings.Https | Bindings.Http) : PermanentDisabledBindings)) |
            (Bindings)(~(int)Server.AvailableBindings & 0xFFFFFF);

        #region Bindings

        /// <summary>
        /// Each Can* property is true when at least one binding of its group survives in
        /// AvailableBindings.
        /// </summary>
        public static bool CanWCF => (AvailableBindings & Bindings.WcfBinding) != 0;

        public static bool CanHttp => (AvailableBindings & (Bindings.Http | Bindings.Http2 | Bindings.JsonBinding | Bindings.UnsafeHttpBinding)) != 0;

        public static bool CanHttps => (AvailableBindings & (Bindings.Https | Bindings.Https2 | Bindings.JsonBinding | Bindings.UnsafeHttpsBinding)) != 0;

        public static bool CanTcp => (AvailableBindings & (Bindings.Tcp_NetMessage | Bindings.Tcp_NetMessageSymmetricKeyEnforced)) != 0;

        public static bool CanPipe => (AvailableBindings & (Bindings.Pipe_NetMessage | Bindings.Pipe_NetSymmetricKeyEncrypted)) != 0;

        public static bool CanWSE => (AvailableBindings & Bindings.WSEncryptedBinding) != 0;

        public static bool CanAspNet => (AvailableBindings & (Bindings.AspNet | Bindings.SymmetricEncryptedBinding | Bindings.UnsafeAspNet | Bindings.UnsafeStreamBinding)) != 0;

        public static bool CanWebApi => (AvailableBindings & (Bindings.WebApi | Bindings.WebApi2)) != 0;

        public static bool RequireSSLOnPublicNetwork { get => Settings.Security.RequireSSL; }

        public static bool RequireSSL
        {
            // Works like RequireEncryption: the first result is cached in requireSSL, chosen
            // between RequireSSLOnLAN and the public-network setting by the same host test.
            get =>
                requireSSL ??
                    (bool)(requireSSL = requireSSL ??
                        (!IsOnMachine && IsOnLAN ? RequireSSLOnLAN : RequireSSLOnPublicNetwork));
        }

        /// <summary>
        /// &amp;&amp; binds tighter than ||, so this reads IsSecure || (!RequireSSL &amp;&amp;
        /// !RequireEncryption): a secure request is always allowed, and otherwise both requirements
        /// must be off.
        /// </summary>
        public static bool AllowInsecure => IsSecure || !RequireSSL && !RequireEncryption;

        /// <summary>
        /// A scheme is allowed when its URL is configured, when no URL is configured at all, or
        /// when the request uses that scheme; that last test depends on RequestUri, which returns
        /// null here, so it is false.
        /// </summary>
        public static bool AllowHttps { get => Settings.Server.HasHttpsUrl || !Settings.Server.HasAnyUrl || IsHttps; }
        public static bool AllowHttp { get => Settings.Server.HasHttpUrl || !Settings.Server.HasAnyUrl || IsHttp; }
        public static bool AllowNetTcp { get => Settings.Server.HasNetTcpUrl || !Settings.Server.HasAnyUrl || IsNetTcp; }
        public static bool AllowNetPipe { get => Settings.Server.HasNetPipeUrl || !Settings.Server.HasAnyUrl || IsNetPipe; }

        public static bool AllowREST => AllowHttps && CanWebApi;

        static bool? requireSSL;

        public static bool AllowUnsafeCertificates => false;

        public static bool IsSecondaryAppPool => Runtime.IsMono && Environment.GetEnvironmentVariable("IsSecondaryAppPool") == "true";

        static readonly bool? isOnMachine;
        public static bool IsOnMachine
        {
            get
            {
                if (isOnMachine.HasValue)
                {
                    return isOnMachine.Value;
                }

                try
                {
                    return IsHostOnMachine(Host);
                }
                catch
                {
                    return false;
                }
            }
        }

        public static bool IsHttps => RequestUri?.Scheme == "https";

        public static bool IsSSL => RequestUri?.Scheme == "https" || (RequestUri?.AbsolutePath.Contains("/ssl/") ?? false);

        /// <summary>
        /// Counts as secure when it is SSL, when the path contains "/aes/", or when the query
        /// without its leading '?' starts with "aes", as in ?aes=1; with a null RequestUri every
        /// test is false.
        /// </summary>
        public static bool IsSecure => IsSSL || (RequestUri?.AbsolutePath.Contains("/aes/") ?? false) || (RequestUri?.Query.TrimStart('?').StartsWith("aes") ?? false);

        public static bool IsHttp => RequestUri?.Scheme == "http";

        public static bool IsNetTcp => RequestUri?.Scheme == "net.tcp";

        public static bool IsNetPipe => RequestUri?.Scheme == "net.pipe";
            
        public static Uri RequestUri { get {
            try {
                return null;
            }
            catch  {
                return null;
            }
        } }

        public static bool IsAspNet => false;

        public static bool IsWCF => false;

        public static bool IsWSE => false;

        public static bool IsNet40 => Runtime.IsNet40;

        public static bool IsTests => Server.IsTests;

        public static bool CanAny(Bindings bindings) => (AvailableBindings & bindings) != 0;

        public static void SetServerBindings(Bindings? bindings, 
            int? HttpPort = null,
            int? HttpsPort = null,
            int? TcpNetPort = null,
            X509Certificate httpsCertificate = null,
            X509Certificate tcpCertificate = null,
            bool? allowUnsafeCertificates = null)
        {
            Runtime.OS.SetServerBindings(bindings, HttpPort, HttpsPort, TcpNetPort, httpsCertificate, tcpCertificate, allowUnsafeCertificates);
        }

#endregion

        public static bool IsHostOnMachine(string host) => host == "localhost" || host == "127.0.0.1" || (IPAddress.TryParse(host, out var ip) && ip.IsIPv6LinkLocal);

        public static bool IsHostOnLAN(string host) => (isOnLAN = IsHostOnMachine(host) || host.StartsWith("192.168.") || Enumerable.Range(16, 16).Any(i => host.StartsWith("172." + i + ".")) || host.StartsWith("10.")).Value;
    }
}
