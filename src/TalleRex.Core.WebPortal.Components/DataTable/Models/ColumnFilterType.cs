namespace TalleRex.Core.WebPortal.Components.DataTable.Models;
/// <summary>
/// Enum for driving of the using <see cref="ColumnParameters.SortType"/> and <see cref="ColumnParameters.FilterType"/>
/// </summary>
public enum ColumnFilterType
{
    /// <summary>
    /// NotFiltering is the default value, at 0.
    /// </summary>
    NotFiltering,
    Text,
    Enum,
    List
}
