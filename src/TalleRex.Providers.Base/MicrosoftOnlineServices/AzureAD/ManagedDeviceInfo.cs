namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// An Entra ID device with its owner, groups and Autopilot serial number.
/// </summary>
public class ManagedDeviceInfo
{
    public DateTimeOffset? Activity { get; set; }
    public string DeviceId { get; set; }
    public string ObjectId { get; set; }
    public string ManagementAgent { get; set; }
    public bool Enabled { get; set; }
    public string JoinType { get; set; }
    public string OperatingSystem { get; set; }
    public DateTimeOffset? Registered { get; set; }
    public string Version { get; set; }
    public string DisplayName { get; set; }
    public string Ownership { get; set; }
    public bool? IsCompliant { get; set; }
    public string SerialNumber { get; set; }
    public string Owner { get; set; }
    public string UserPrincipalName { get; set; }
    public string Groups { get; set; }
}
