namespace TalleRex.EnterpriseServer.Base.AssetManager;

/// <summary>
/// A renamed choice of a property: the value before and after, and its place in the list.
/// </summary>
public class RenamePropertyMetaData
{
    public int PropertyId { get; set; }
    public string NewValue { get; set; }
    public string OldValue { get; set; }
    public int Order { get; set; }
}
