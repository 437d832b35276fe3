namespace TalleRex.Core.WebPortal.Components.SimpleTable;

/// <summary>
/// Represents the event arguments used when a row is rendered in a data table structure.
/// </summary>
/// <remarks>This class provides information about the specific row being rendered, as well as a collection of
/// attributes that can be used to customize rendering behavior or output. It is typically used within event handlers
/// that are triggered during row rendering operations.</remarks>
/// <typeparam name="T">The type of the data item that is rendered in the row.</typeparam>
public class RowRenderEventArgs<T>
{
    /// <summary>
    /// Gets the item associated with the event.
    /// </summary>
    public T Item { get; internal set; } = default!;

    /// <summary>
    /// Gets the the whole list of items associated with the event.
    /// </summary>
    public T[] Data { get; internal set; } = default!;

    /// <summary>
    /// Gets a collection of custom attributes applied to the row.
    /// </summary>
    /// <remarks>This property allows you to attach arbitrary metadata to a row for rendering or processing
    /// purposes. The attributes are stored as key-value pairs, where the key is a string identifier and the value can
    /// be any object.</remarks>
    public IDictionary<string, object> Attributes { get; private set; } = new Dictionary<string, object>();
}
