namespace TalleRex.Core.WebPortal.Dto.Users.PeerLocations;

/// <summary>
/// One location of a group, ticked when the peer has it.
/// </summary>
public class LocationUi
{
    public int Id { get; set; }
    public string Name { get; set; } = string.Empty;
    public bool Checked { get; set; }
}
