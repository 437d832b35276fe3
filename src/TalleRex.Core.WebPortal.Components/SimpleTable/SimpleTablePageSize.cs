namespace TalleRex.Core.WebPortal.Components.SimpleTable;

/// <summary>
/// Rows per page that a table offers; the value is the number of rows.
/// </summary>
public enum SimpleTablePageSize
{
    Size10 = 10,
    Size25 = 25,
    Size50 = 50,
    Size100 = 100,
    // The user roles page's name for 25 rows.
    _25 = Size25,
    // The organization's domain names page's name for 10 rows.
    Parse10 = Size10
}
