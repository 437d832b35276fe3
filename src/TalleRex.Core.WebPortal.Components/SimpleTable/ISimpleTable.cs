namespace TalleRex.Core.WebPortal.Components.SimpleTable;

/// <summary>
/// A table as its async areas and the pages holding it see it.
/// </summary>
public interface ISimpleTable
{
    IEnumerable<ISimpleRow> Rows { get; }

    bool IsLoading { get; }

    /// <summary>
    /// Reloads the data; reloadFromZero goes back to the first page.
    /// </summary>
    Task Reload(bool reloadFromZero = false);

    Task Reset();

    Task ShowLoading(Func<Task> action);

    string[] GetVisibleColumnProperties();
}
