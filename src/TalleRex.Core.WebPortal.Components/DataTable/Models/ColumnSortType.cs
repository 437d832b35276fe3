/*
 * Two sort kinds; Text is zero, the default value.
 */
namespace TalleRex.Core.WebPortal.Components.DataTable.Models;
public enum ColumnSortType
{
    Text,
    Enum
}
