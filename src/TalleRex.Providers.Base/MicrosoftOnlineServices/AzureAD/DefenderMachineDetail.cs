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
}
