namespace TalleRex.Core.WebPortal.Components.SimpleTable;

/// <summary>
/// Represents a collection of actions available for a specific data row.
/// This is used to provide context-aware actions to the UI, such as "Delete"
/// or "Edit" options, based on the current row's data.
/// </summary>
/// <typeparam name="T">The type of the data in the row.</typeparam>
public class RowDataActions<T>
{
    /// <summary>
    /// Gets the data associated with this row.
    /// </summary>
    public T Data { get; internal set; } = default!;

    /// <summary>
    /// A dictionary of asynchronous data actions.
    /// </summary>
    public Dictionary<string, Func<Task>> ActAsync { get; internal set; } = default!;

    /// <summary>
    /// A dictionary of synchronous data actions.
    /// </summary>
    public Dictionary<string, Action> Act { get; internal set; } = default!;
}
