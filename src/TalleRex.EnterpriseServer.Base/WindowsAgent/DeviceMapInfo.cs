using System;

namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: device map info. One device's marker on the devices map: where it is (its coordinates, else its
/// organization location, else its own "lat,lon" location text) and what the marker links to and shows.
/// </summary>
public class DeviceMapInfo
{
    public decimal? Latitude { get; set; }
    public decimal? Longitude { get; set; }
    public int Id { get; set; }
    public Guid Guid { get; set; }
    public string Name { get; set; }
    public string Status { get; set; }
    public DateTime LastHeartbeat { get; set; }
    public string CurrentUser { get; set; }
    public int UserId { get; set; }
    public int PackageId { get; set; }
    public int OrgItemId { get; set; }
    public string OrganizationName { get; set; }
    public int? OrganizationLocationId { get; set; }
    public string LocationInfo { get; set; }
}
