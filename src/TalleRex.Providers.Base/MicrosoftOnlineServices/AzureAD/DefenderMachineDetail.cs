namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// A device of a Defender device package: what Defender for Endpoint knows of it, its OS build id, the
/// counts of pending updates per kind, and the ids of its exposed critical software and missing baseline
/// settings.
/// </summary>
public class DefenderMachineDetail
{
    public string Id { get; set; }
    public string AadDeviceId { get; set; }
    public string ComputerDnsName { get; set; }
    public string ExposureLevel { get; set; }
    public DateTime? FirstSeen { get; set; }
    public string HealthStatus { get; set; }
    public bool? IsAadJoined { get; set; }
    public string LastExternalIpAddress { get; set; }
    public string LastIpAddress { get; set; }
    public DateTime? LastSeen { get; set; }
    public long? OsBuildId { get; set; }
    public string OsPlatform { get; set; }
    public string OsProcessor { get; set; }
    public long? RbacGroupId { get; set; }
    public string RbacGroupName { get; set; }
    public string RiskScore { get; set; }
    public string[] MachineTags { get; set; }
    public DefenderMachineIpAddress[] IpAddresses { get; set; }
    public int? ExposedCriticalSoftwareUpdates { get; set; }
    public int? NewFeaturesUpdates { get; set; }
    public int? NoPatchUpdates { get; set; }
    public int? OtherUpdates { get; set; }
    public int? RegularSecurityIntelPlatformUpdates { get; set; }
    public int? RegularSecurityIntelligenceUpdates { get; set; }
    public int? ReliabilityUpdates { get; set; }
    public int? SecurityPatchesProviderUpdates { get; set; }
    public int? UpgradePackageUpdates { get; set; }
    public string[] ExposedCriticalSoftwareInfo { get; set; }
    public string[] SecurityBaselineMissingInfo { get; set; }

    /// <summary>
    /// The urgency a threat-intelligence collector gave the device (1 critically urgent, 2 urgent, null not
    /// urgent); set from the collector's report before <see cref="FillSeverity"/> runs.
    /// </summary>
    public int? CriticalLevel { get; set; }

    public DefenderMachineSeverity Severity { get; set; }

    /// <summary>
    /// Grades the device from what the read and the collector left on it, the worst finding deciding:
    /// a critical level of 1, then a level of 2 or exposed critical software, then an outdated OS, a
    /// missing baseline setting or a pending security update, then any other pending update.
    /// </summary>
    public void FillSeverity()
    {
        Severity = CriticalLevel == 1 ? DefenderMachineSeverity.Critical
            : CriticalLevel == 2 || (ExposedCriticalSoftwareInfo?.Length ?? 0) > 0 || (ExposedCriticalSoftwareUpdates ?? 0) > 0 ? DefenderMachineSeverity.High
            : (MachineTags ?? []).Contains(OutdatedOperatingSystemMachineTag, StringComparer.OrdinalIgnoreCase)
              || (SecurityBaselineMissingInfo?.Length ?? 0) > 0
              || Pending(SecurityPatchesProviderUpdates, RegularSecurityIntelligenceUpdates, RegularSecurityIntelPlatformUpdates) ? DefenderMachineSeverity.Medium
            : Pending(NewFeaturesUpdates, NoPatchUpdates, OtherUpdates, ReliabilityUpdates, UpgradePackageUpdates) ? DefenderMachineSeverity.Low
            : DefenderMachineSeverity.None;
    }

    /// <summary>The tag a device carries while its OS build is past the end of its servicing.</summary>
    public const string OutdatedOperatingSystemMachineTag = "OutdatedOperatingSystem";

    private static bool Pending(params int?[] counts) => counts.Any(c => c > 0);
}

/// <summary>How urgently a Defender device needs attention, from none to critical.</summary>
public enum DefenderMachineSeverity
{
    None,
    Low,
    Medium,
    High,
    Critical
}
