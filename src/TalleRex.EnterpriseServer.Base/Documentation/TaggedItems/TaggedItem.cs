using TalleRex.EnterpriseServer.Base.Documentation.Tags;

namespace TalleRex.EnterpriseServer.Base.Documentation.TaggedItems;

/// <summary>
/// A tag to filter documentation items by.
/// </summary>
public class TaggedItem
{
    public TagType TagType { get; set; }
    public int TagTypeId { get; set; }
}
