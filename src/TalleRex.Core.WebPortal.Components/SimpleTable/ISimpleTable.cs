namespace TalleRex.Core.WebPortal.Components.SimpleTable;

/// <summary>
/// A table as its async areas see it.
/// </summary>
public interface ISimpleTable
{
    IEnumerable<ISimpleRow> Rows { get; }
}
