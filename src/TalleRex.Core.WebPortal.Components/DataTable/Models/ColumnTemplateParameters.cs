/*
 * Plain settings: two template strings, a load sequence number, component type name.
 */
using Microsoft.AspNetCore.Components;

namespace TalleRex.Core.WebPortal.Components.DataTable.Models;
public class ColumnTemplateParameters
{
    public string Template { get; set; }
    public string SpinTemplate { get; set; }

    public int LoadSequence { get; set; }

    public string ComponentType { get; set; }
}
