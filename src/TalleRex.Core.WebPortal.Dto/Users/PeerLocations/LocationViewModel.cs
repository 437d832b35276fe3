/*
 * Location groups with an AllLocations flag; Groups starts as an empty array.
 */
namespace TalleRex.Core.WebPortal.Dto.Users.PeerLocations;
public class LocationViewModel
{
    public bool AllLocations { get; set; }
    public LocationGroupUi[] Groups { get; set; } = [];
}
