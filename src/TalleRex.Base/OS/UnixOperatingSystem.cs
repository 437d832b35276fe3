using System.Diagnostics;
using TalleRex.Base.Shell;

namespace TalleRex.Base.OS
{
    /// <summary>
    /// Linux or another Unix as the local operating system: no Windows release and no SID; the
    /// machine identifier is the systemd/D-Bus machine id. Commands run in bash; the log is the
    /// process's STDERR (the journal, for a service).
    /// </summary>
    public class UnixOperatingSystem : LocalOperatingSystem
    {
        private BashShell bash;
        private static readonly string[] MachineIdFiles = ["/etc/machine-id", "/var/lib/dbus/machine-id"];

        public override WindowsVersions WindowsVersion => WindowsVersions.Unknown;

        /// <summary>The 32 hex digits of the first machine-id file present, read as a Guid.</summary>
        public override Guid? GetMachineGuid()
        {
            foreach (var file in MachineIdFiles)
            {
                if (File.Exists(file) && Guid.TryParseExact(File.ReadAllText(file).Trim(), "N", out var id))
                    return id;
            }
            return null;
        }

        public override string GetMachineSid() => null;

        public override BashShell Bash => bash ??= new BashShell();

        public override IOSShell DefaultShell => Bash;

        /// <summary>A listener writing to STDERR, named after the event log's source or <paramref name="source"/>.</summary>
        public override TraceListener LogTraceListener(EventLog eventLog, string source = null) =>
            new ConsoleTraceListener(true) { Name = eventLog?.Source ?? source ?? string.Empty };
    }
}
