using System.Diagnostics;
using TalleRex.Base.Installers.OSPackages;
using TalleRex.Base.Installers.Plugins;
using TalleRex.Base.Shell;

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
    }
}
