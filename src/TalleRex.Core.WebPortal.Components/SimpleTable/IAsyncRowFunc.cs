namespace TalleRex.Core.WebPortal.Components.SimpleTable;

/// <summary>
/// Loads one kind of extra data (ResultType) for a row.
/// </summary>
public interface IAsyncRowFunc<TData>
{
    Type ResultType { get; }

    Task Invoke(TData data, CancellationToken cancellationToken);
}
