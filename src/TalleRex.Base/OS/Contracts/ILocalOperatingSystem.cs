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
    }
}
