using Microsoft.AspNetCore.Components;

namespace TalleRex.Core.WebPortal.Components.DataTable;

/// <summary>
/// Helper Component to set columns in <see cref="CynedexDataTable{TInput}"/> table.
/// </summary>
[CascadingTypeParameter(nameof(TInput))]
public partial class CynedexTableColumns<TInput> : ComponentBase
{
    /// <summary>
    /// <see cref="CynedexDataTable{TInput}"/> cascading object
    /// </summary>
    [CascadingParameter]
    public CynedexDataTable<TInput>? CynedexDataTable { get; set; }

    /// <summary>
    /// Internal child content of this component.
    /// Its content shoul be <see cref="CynedexColumn{TInput}"/> elements.
    /// </summary>
    [Parameter]
    public RenderFragment? ChildContent { get; set; }


}
