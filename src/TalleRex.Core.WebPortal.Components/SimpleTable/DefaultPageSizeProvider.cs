namespace TalleRex.Core.WebPortal.Components.SimpleTable;

/// <summary>
/// Returns <see cref="SimpleTablePageSize.Size10"/> synchronously. Used by
/// <see cref="SimpleTable{TData}"/> when no caller-supplied provider is
/// registered, which keeps the table renderable in samples and demos
/// without requiring a host to wire one up.
/// </summary>
public class DefaultPageSizeProvider : IPageSizeProvider
{
    /// <inheritdoc />
    public Task<SimpleTablePageSize> GetPageSize() =>
        Task.FromResult(SimpleTablePageSize.Size10);
}
