namespace TalleRex.EnterpriseServer.Base.Documentation.Tags;

/// <summary>
/// A tag chosen for a documentation item.
/// </summary>
public class TagItemModel
{
    public int Id { get; set; }
    public string Text { get; set; }
    public TagType TagType { get; set; }
    public int TagTypeInt { get; set; }
    public string GroupValue { get; set; }
    public string OwnerName { get; set; }
}
