using TalleRex.Base.OS.Contracts;

namespace TalleRex.Base.OS
{
    /// <summary>
    /// Linux or another Unix as the local operating system: no Windows release and no SID; the
    /// machine identifier is the systemd/D-Bus machine id.
    /// </summary>
    public class UnixOperatingSystem : ILocalOperatingSystem
    {
        private static readonly string[] MachineIdFiles = ["/etc/machine-id", "/var/lib/dbus/machine-id"];

        public WindowsVersions WindowsVersion => WindowsVersions.Unknown;

        /// <summary>The 32 hex digits of the first machine-id file present, read as a Guid.</summary>
        public Guid? GetMachineGuid()
        {
            foreach (var file in MachineIdFiles)
            {
                if (File.Exists(file) && Guid.TryParseExact(File.ReadAllText(file).Trim(), "N", out var id))
                    return id;
            }
            return null;
        }

        public string GetMachineSid() => null;
    }
}
