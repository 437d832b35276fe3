namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: device info lite.
/// </summary>
public class DeviceInfoLite
{
    public int Id { get; set; }
    public Guid Guid { get; set; }
    public int ItemId { get; set; }
    public string Name { get; set; }
    public bool IsRemoteAd { get; set; }
    /// <summary>
    /// Whether an API key has been issued to the device yet (a userless registration gets one on its first heartbeat).
    /// </summary>
    public bool IsApiKeySet { get; set; }
    public int OrganizationLocationId { get; set; }
    public bool DisableIpBasedLocation { get; set; }
}
