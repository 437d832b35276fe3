using TalleRex.Base.Installers.OSPackages;
using TalleRex.Base.OS.Contracts;
using TalleRex.Base.OS.Runtime;
using TalleRex.Base.WebServices;
using TalleRex.Providers.Base.Core;
using System.Management.Automation.Runspaces;

namespace TalleRex.Base.Shell
{
    /// <summary>
    /// Gives static access to server checks through an implementation loaded by type name at first
    /// use, plus factories for remote shells.
    /// </summary>
    public class Remote
    {
        /// <summary>
        /// Loaded by name when this class is first used; a failure in that load shows up at the
        /// first static call.
        /// </summary>
        private static readonly IRemoteServerUtils RemoteServer = Types.New<IRemoteServerUtils>(
            "TalleRex.Core.Web.RemoteServer, TalleRex.Core.Web");

        /// <inheritdoc cref="RemoteServerUtils.GetInfo(string, int?)"/>
        public static ServerConnectionInfo GetInfo(string url) => RemoteServer.GetInfo(url);

        /// <inheritdoc cref="RemoteServerUtils.IsOnline(string, int?)"/>
        public static bool IsOnline(string url) => RemoteServer.IsOnline(url);

        /// <inheritdoc cref="RemoteServerUtils.IsWorking(string, int?)"/>
        public static bool IsWorking(string url) => RemoteServer.IsWorking(url);

        /// <inheritdoc cref="RemoteServerUtils.IsEchoWorking(string, int?)"/>
        public static bool IsEchoWorking(string url) => RemoteServer.IsEchoWorking(url);

        /// <inheritdoc cref="RemoteServerUtils.IsSecureEchoWorking(string, int?)"/>
        public static bool IsSecureEchoWorking(string url) => RemoteServer.IsSecureEchoWorking(url);
        
        /// <inheritdoc cref="RemoteServerUtils.Start(string)"/>
        public static void Start(string url) => RemoteServer.Start(url);

        /// <inheritdoc cref="RemoteServerUtils.TraceRoute(string, int, int)"/>
        public static TraceRouteResult TraceRoute(string url) => RemoteServer.TraceRoute(url);
	    
        /// <inheritdoc cref="RemoteServerUtils.GetHealth(string)"/>
        public static ServerHealth GetHealth(string url) => RemoteServer.GetHealth(url);

        /// <summary>
        /// Loaded by name on each call; the four arguments go to that type's constructor.
        /// </summary>
        public IRemoteShell SshShell(string url, string user, string password = null, string keyFile = null)
                => Types.New<IRemoteShell>("TalleRex.Core.SshShell, TalleRex.Core.Ssh", url, user, password, keyFile);

        /// <summary>This feature is currently not supported on this platform.</summary>
        public PowerShell PowerShell(string url, string user, string password = null, string keyFile = null)
            => throw new System.NotSupportedException();

        /// <summary>This feature is currently not supported on this platform.</summary>
        public IRemoteShell Shell(string url, string user, string password = null, string keyFile = null)
            => throw new System.NotSupportedException();

        /// <summary>This feature is currently not supported on this platform.</summary>
        public ILocalOperatingSystem OS(string url, string user, string password = null, string keyFile = null)
            => throw new System.NotSupportedException();

        /// <summary>This feature is currently not supported on this platform.</summary>
        public PackageInstaller Installer(string url, string user, string password = null, string keyFile = null)
            => throw new System.NotSupportedException();

        /// <summary>This feature is currently not supported on this platform.</summary>
        public ChocolateyInstaller Chocolatey(string url, string user, string password = null, string keyFile = null)
            => throw new System.NotSupportedException();

        /// <summary>This feature is currently not supported on this platform.</summary>
        public ChocolateyInstaller Setup(string url, string user, string password = null, string keyFile = null)
            => throw new System.NotSupportedException();
    }
}
