/*
 * A user id with an AllLocations flag and a list of location ids, which starts as an empty array.
 */
namespace TalleRex.Core.WebPortal.Dto.Users.PeerLocations;
public class LocationSubmitModel
{
    public int UserId { get; set; }
    public bool AllLocations { get; set; }
    public int[] LocationIds { get; set; } = [];
}
