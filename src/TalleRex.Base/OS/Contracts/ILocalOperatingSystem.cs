using System.Diagnostics;
using TalleRex.Base.Installers.OSPackages;
using TalleRex.Base.Installers.Plugins;
using TalleRex.Base.Shell;
using System.Configuration;
using System.Security.Cryptography.X509Certificates;
using TalleRex.Base.Configuration;
using TalleRex.Providers.Base.Core;

namespace TalleRex.Base.OS.Contracts
{
    /// <summary>
    /// The operating system the process runs on (<see cref="Runtime.OS"/>).
    /// </summary>
    public interface ILocalOperatingSystem
    {
        /// <summary>The Windows release, or <see cref="WindowsVersions.Unknown"/> on other systems.</summary>
        WindowsVersions WindowsVersion { get; }

        /// <summary>The machine's stable identifier, or null when the system does not keep one.</summary>
        Guid? GetMachineGuid();

        /// <summary>The machine's security identifier (S-1-5-21-...), or null where there is none.</summary>
        string GetMachineSid();

        /// <summary>The system's own command shell (cmd on Windows, bash elsewhere).</summary>
        IOSShell DefaultShell { get; }

        /// <summary>PowerShell, in process.</summary>
        PowerShell PowerShell { get; }

        /// <summary>The Windows command interpreter, or null where there is none.</summary>
        CmdShell Cmd { get; }

        /// <summary>bash, or null where there is none.</summary>
        BashShell Bash { get; }

        /// <summary>
        /// The system's log as a trace listener: the given event log, or else the one of
        /// <paramref name="source"/>.
        /// </summary>
        TraceListener LogTraceListener(EventLog eventLog, string source = null);

        /// <summary>The system's package installer.</summary>
        IPackageInstaller Installer { get; }

        ChocolateyInstaller Chocolatey { get; }

        /// <summary>The setup of TalleRex's components, or null when no loaded assembly offers one.</summary>
        ITalleRexInstaller Setup { get; }

        PluginInstaller PluginInstaller { get; }

        /// <summary>
        /// Writes the server's bindings into the application's configuration file: the offered bindings,
        /// the addresses of the given ports (on every host name, "*"), the thumbprints of the given
        /// certificates and whether unsafe certificates are allowed. A null argument leaves its setting as
        /// it is. <see cref="Settings"/> reads the saved file afterwards.
        /// </summary>
        void SetServerBindings(Bindings? bindings, int? httpPort, int? httpsPort, int? tcpNetPort,
            X509Certificate httpsCertificate, X509Certificate tcpCertificate, bool? allowUnsafeCertificates)
        {
            var config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            if (config.GetSection("tallerex.server") is not ServerElement server)
            {
                server = new ServerElement();
                config.Sections.Add("tallerex.server", server);
            }
            if (config.GetSection("tallerex") is not TalleRexSection tallerex)
            {
                tallerex = new TalleRexSection();
                config.Sections.Add("tallerex", tallerex);
            }

            if (bindings.HasValue) server.AvailableBindings = bindings.Value;
            if (httpPort.HasValue) server.HttpUrl = $"http://*:{httpPort}";
            if (httpsPort.HasValue) server.HttpsUrl = $"https://*:{httpsPort}";
            if (tcpNetPort.HasValue) server.NetTcpUrl = $"net.tcp://*:{tcpNetPort}";
            if (httpsCertificate != null) tallerex.Security.HttpsCertificate = httpsCertificate.GetCertHashString();
            if (tcpCertificate != null) tallerex.Security.TcpCertificate = tcpCertificate.GetCertHashString();
            if (allowUnsafeCertificates.HasValue) tallerex.Security.AllowUnsafeCertificates = allowUnsafeCertificates.Value;

            config.Save(ConfigurationSaveMode.Modified);
            Settings.Reset();
        }
    }
}
