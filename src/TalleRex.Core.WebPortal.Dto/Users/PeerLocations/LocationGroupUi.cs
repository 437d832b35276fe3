/*
 * A named item with its locations; AllChecked is stored apart from them, and Locations starts as
 * an empty array.
 */
namespace TalleRex.Core.WebPortal.Dto.Users.PeerLocations;
public class LocationGroupUi
{
    public int ItemId { get; set; }
    public string ItemName { get; set; } = string.Empty;
    public bool AllChecked { get; set; }
    public LocationUi[] Locations { get; set; } = [];
}
