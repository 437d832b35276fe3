namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// One device with its exposed critical software and the baseline issues it misses; the flags say whether
/// any of them (with a real id) was found and whether the device has an alert not resolved yet.
/// </summary>
public class DefenderDevicePackage
{
    public DefenderMachineDetail MachineDetails { get; set; }
    public List<DefenderExposedSoftware> ExposedCriticalSoftware { get; set; } = new();
    public bool SecurityCriticalUpdateAvailable { get; set; }
    public List<DefenderKnownIssue> SecurityBaselineMissingDevice { get; set; } = new();
    public bool SecurityBaselineMissing { get; set; }
    public bool HasActiveAlerts { get; set; }

    /// <summary>
    /// The package of a device that only an outside collector reports (Defender for Endpoint has none of its
    /// software or baseline findings). The collector's outdated-OS tag is not carried over: only the version
    /// table judges a build outdated.
    /// </summary>
    public static DefenderDevicePackage FromExternalMachine(ExternalMdeMachine machine)
    {
        var package = new DefenderDevicePackage
        {
            MachineDetails = new DefenderMachineDetail
            {
                Id = machine.Id,
                AadDeviceId = machine.AadDeviceId,
                ComputerDnsName = machine.ComputerDnsName,
                LastIpAddress = machine.LastIpAddress,
                LastSeen = machine.LastSeen,
                OsPlatform = machine.OsPlatform,
                OsBuildId = machine.OsBuildId,
                CriticalLevel = machine.CriticalLevel,
                MachineTags = (machine.MachineTags ?? [])
                    .Where(t => !string.Equals(t, DefenderMachineDetail.OutdatedOperatingSystemMachineTag, StringComparison.OrdinalIgnoreCase))
                    .ToArray(),
                IpAddresses = [],
                ExposedCriticalSoftwareInfo = [],
                SecurityBaselineMissingInfo = []
            }
        };
        package.MachineDetails.FillSeverity();
        return package;
    }
}
