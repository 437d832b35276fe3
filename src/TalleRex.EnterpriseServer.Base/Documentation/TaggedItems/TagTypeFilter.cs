namespace TalleRex.EnterpriseServer.Base.Documentation.TaggedItems;

/// <summary>
/// A tag an item must carry to pass a filter: the tag type and the id of the tagged thing.
/// </summary>
public class TagTypeFilter
{
    public int TagType { get; set; }
    public int TagTypeId { get; set; }
}
