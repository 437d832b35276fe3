/*
 * Holds a single Template string and nothing else.
 */
namespace TalleRex.Core.WebPortal.Components.DataTable.Models;

public class ColumnActionParameters
{
    public string Template { get; set; }
}
