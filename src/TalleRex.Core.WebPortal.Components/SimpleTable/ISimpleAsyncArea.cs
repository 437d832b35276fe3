namespace TalleRex.Core.WebPortal.Components.SimpleTable;

/// <summary>
/// A part of a row that loads its data by itself.
/// </summary>
public interface ISimpleAsyncArea
{
    void Reset();

    Task<T> GetTask<T>();
}
