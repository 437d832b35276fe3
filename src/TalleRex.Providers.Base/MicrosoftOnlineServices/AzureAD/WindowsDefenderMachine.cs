namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// A device of the tenant as Defender for Endpoint knows it: identity, OS, addresses, health and
/// risk/exposure levels, its device group (RBAC) and tags.
/// </summary>
public class WindowsDefenderMachine
{
    public string Id { get; set; }
    public string AadDeviceId { get; set; }
    public string ComputerDnsName { get; set; }
    public string ExposureLevel { get; set; }
    public DateTime? FirstSeen { get; set; }
    public string HealthStatus { get; set; }
    public WindowsDefenderMachineIpAddress[] IpAddresses { get; set; }
    public bool IsAadJoined { get; set; }
    public string LastExternalIpAddress { get; set; }
    public string LastIpAddress { get; set; }
    public DateTime? LastSeen { get; set; }
    public string[] MachineTags { get; set; }
    public long? OsBuild { get; set; }
    public string OsPlatform { get; set; }
    public string OsProcessor { get; set; }
    public long? RbacGroupId { get; set; }
    public string RbacGroupName { get; set; }
    public string RiskScore { get; set; }
}
