using System.Diagnostics;
using System.Runtime.Versioning;
using System.Security.Principal;
using Microsoft.Win32;
using TalleRex.Base.OS.Contracts;
using TalleRex.Base.Shell;

namespace TalleRex.Base.OS
{
    /// <summary>
    /// Windows as the local operating system: version from the kernel version and the installation
    /// type, identity from the registry and the machine account. Commands run in cmd; the log is
    /// the Windows event log.
    /// </summary>
    [SupportedOSPlatform("windows")]
    public class WindowsOperatingSystem : LocalOperatingSystem, ILocalWindowsOperatingSystem
    {
        private CmdShell cmd;
        private const string CurrentVersionKey = @"SOFTWARE\Microsoft\Windows NT\CurrentVersion";

        public override WindowsVersions WindowsVersion
        {
            get
            {
                using var key = Registry.LocalMachine.OpenSubKey(CurrentVersionKey);
                // "Server" and "Server Core" are server editions; "Client" the desktop ones.
                var isServer = (key?.GetValue("InstallationType") as string)?.StartsWith("Server", StringComparison.OrdinalIgnoreCase) ?? false;
                return ToWindowsVersion(Environment.OSVersion.Version, isServer);
            }
        }

        /// <summary>
        /// Maps a kernel version to the release: 6.2 is Windows 8 / Server 2012, 6.3 Windows 8.1 /
        /// Server 2012 R2; on 10.0 the build number tells the releases apart.
        /// </summary>
        public static WindowsVersions ToWindowsVersion(Version version, bool isServer)
        {
            if (version.Major == 6 && version.Minor == 2)
                return isServer ? WindowsVersions.Windows2012 : WindowsVersions.Windows8;
            if (version.Major == 6 && version.Minor == 3)
                return isServer ? WindowsVersions.Windows2012R2 : WindowsVersions.Windows81;
            if (version.Major < 10)
                return WindowsVersions.Unknown;

            if (!isServer)
                return version.Build >= 22000 ? WindowsVersions.Windows11 : WindowsVersions.Windows10;

            return version.Build switch
            {
                >= 26100 => WindowsVersions.Windows2025,
                >= 20348 => WindowsVersions.Windows2022,
                >= 17763 => WindowsVersions.Windows2019,
                _ => WindowsVersions.Windows2016
            };
        }

        /// <summary>The MachineGuid that Windows setup writes under the Cryptography key.</summary>
        public override Guid? GetMachineGuid()
        {
            using var key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64)
                .OpenSubKey(@"SOFTWARE\Microsoft\Cryptography");
            return Guid.TryParse(key?.GetValue("MachineGuid") as string, out var guid) ? guid : null;
        }

        /// <summary>The account domain SID of the machine: looking up the computer name gives it.</summary>
        public override string GetMachineSid()
        {
            try
            {
                return ((SecurityIdentifier)new NTAccount(Environment.MachineName)
                    .Translate(typeof(SecurityIdentifier))).Value;
            }
            catch (IdentityNotMappedException)
            {
                return null;
            }
        }

        public override CmdShell Cmd => cmd ??= new CmdShell();

        public override IOSShell DefaultShell => Cmd;

        public override TraceListener LogTraceListener(EventLog eventLog, string source = null) =>
            eventLog != null ? new EventLogTraceListener(eventLog) : new EventLogTraceListener(source);
    }
}
