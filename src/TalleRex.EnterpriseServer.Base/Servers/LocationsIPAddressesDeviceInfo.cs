namespace TalleRex.EnterpriseServer.Base.Servers;

/// <summary>
/// An external IP address of a location with its comment and the devices last seen behind it.
/// </summary>
public class LocationsIPAddressesDeviceInfo
{
    public int CommentId { get; set; }
    public string ExternalIP { get; set; }
    public string Comments { get; set; }
    public DateTime? LastHeartbeat { get; set; }
    public List<string> AssociatedDevices { get; set; }
    public bool IsDeleted { get; set; }
}
