using TalleRex.Core.WebPortal.Components.Attributes;

namespace TalleRex.Core.WebPortal.Components.SimpleTable;

/// <summary>
/// Alignment of a column's cells; the text is its CSS class.
/// </summary>
public enum ColumnAlign
{
    [Text("text-center")] Center,
    [Text("text-right")] Right,
    [Text("text-end")] End
}
