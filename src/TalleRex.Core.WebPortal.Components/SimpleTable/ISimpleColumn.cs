namespace TalleRex.Core.WebPortal.Components.SimpleTable;

/// <summary>
/// A table column as the toolbar sees it.
/// </summary>
public interface ISimpleColumn
{
    string Title { get; }
}
