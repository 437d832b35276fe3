namespace TalleRex.Core.WebPortal.Components.SimpleTable;

/// <summary>
/// A table row as its async areas see it: it keeps them in order and loads the row's async data.
/// </summary>
public interface ISimpleRow
{
    ISimpleRow? Parent { get; }

    void AddAsyncArea(ISimpleAsyncArea cell);

    void RemoveAsyncArea(ISimpleAsyncArea cell);

    ISimpleAsyncArea? GetAsyncArea(int index);

    int? GetAsyncAreaIndex(ISimpleAsyncArea cell);

    Task<T> GetAsyncData<T>(CancellationToken cancellationToken);
}
