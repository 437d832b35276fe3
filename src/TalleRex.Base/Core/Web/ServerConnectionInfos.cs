using System;
using System.Collections.Concurrent;
using System.Runtime.InteropServices;
using TalleRex.Base.Configuration;
using TalleRex.Base.OS;
using TalleRex.Providers.Base.OS;

namespace TalleRex.Base.Core.Web
{
    /// <summary>
    /// The connection details of the servers this process talks to, one instance per Url, and those of
    /// this server itself.
    /// </summary>
    public static class ServerConnectionInfos
    {
        private static readonly ConcurrentDictionary<string, ServerConnectionInfoInstance> infos = new();

        /// <summary>
        /// The details kept for <paramref name="url"/>; the first call for a Url makes a new instance that
        /// knows only the Url and the transport address it gives.
        /// </summary>
        public static ServerConnectionInfoInstance Of(string url) => infos.GetOrAdd(url, u =>
        {
            var info = new ServerConnectionInfoInstance { Url = u };
            info.UpdateNetInfo();
            return info;
        });

        /// <summary>
        /// This server as its callers see it, read afresh on each use: its configured addresses (a "*"
        /// standing for the host name), version, runtime, operating system and the bindings it offers.
        /// </summary>
        public static ServerConnectionInfoInstance LocalServer => new()
        {
            HttpUrl = Settings.Server.HttpUrl?.Replace("*", Services.Host),
            HttpsUrl = Settings.Server.HttpsUrl?.Replace("*", Services.Host),
            NetTcpUrl = Services.NetTcpUrl,
            NetPipeUrl = Services.NetPipeUrl,
            Version = Runtime.AppVersion,
            AvailableBindings = Services.AvailableBindings,
            HttpVersion = Server.HttpVersion,
            CLRVersion = Environment.Version,
            CLR = Runtime.IsNetFX ? Runtimes.NetFX : Runtime.IsMono ? Runtimes.Mono : Runtimes.NetCore,
            CLRName = RuntimeInformation.FrameworkDescription,
            OSName = RuntimeInformation.OSDescription,
            Platform = OperatingSystem.IsWindows() ? Platforms.Windows :
                OperatingSystem.IsLinux() ? Platforms.Linux :
                OperatingSystem.IsMacOS() ? Platforms.Mac : Platforms.Unknown,
            RequireEncryption = Services.RequireEncryption,
            ServerName = Environment.MachineName,
            ServerType = Server.Type,
            ValidCertificate = Services.HasHttpsCertificate
        };
    }
}
