namespace TalleRex.Core.WebPortal.Components.SimpleTable;

/// <summary>
/// Gives the page size that tables start with.
/// </summary>
public interface IPageSizeProvider
{
    Task<SimpleTablePageSize> GetPageSize();
}
