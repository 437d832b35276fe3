namespace TalleRex.EnterpriseServer.Base.Documentation.Gallery.Models;

/// <summary>
/// An item an image is tagged with: its id, name and the tag type by name (e.g. "Device").
/// </summary>
public class ImageTagViewModel
{
    public long ItemId { get; set; }
    public string ItemName { get; set; }
    public string TagType { get; set; }
}
