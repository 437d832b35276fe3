using Microsoft.AspNetCore.Components;

namespace TalleRex.Core.WebPortal.Components.DataTable;

/// <summary>
/// Template of the Actions Panel of <see cref="CynedexDataTable{TInput}"/> .
/// </summary>
/// <typeparam name="TInput">TInput of the model, mock data or collection that will be shown in data table.</typeparam>
[CascadingTypeParameter(nameof(TInput))]
public partial class CynedexTableActionsPanel<TInput> : ComponentBase
{
    /// <summary>
    /// The span that holds the child content; it is moved into the table's tools area once the
    /// table exists.
    /// </summary>
    private ElementReference _actionsPanel;

    /// <summary>
    /// <see cref="CynedexDataTable{TInput}"/> cascading object
    /// </summary>
    [CascadingParameter]
    public CynedexDataTable<TInput>? CynedexDataTable { get; set; }

    /// <summary>
    /// Internal child content of this component.
    /// </summary>
    [Parameter]
    public RenderFragment? ChildContent { get; set; }

    /// <inheritdoc />
    protected override async Task OnInitializedAsync()
    {
        // Registers a callback on the parent that the table runs after it is created, since the
        // table element does not exist yet at this point.
        if (CynedexDataTable is not null && ChildContent is not null)
            CynedexDataTable!.ActionsPanelInit = EventCallback.Factory.Create(CynedexDataTable, AddActionsPanel);

        await base.OnInitializedAsync();
    }

    /// <summary>
    /// Add actions panel to data table.
    /// </summary>
    private async Task AddActionsPanel()
    {
        if (CynedexDataTable is not null)
            await CynedexDataTable!.AddActionElementAsync(_actionsPanel);
    }
}
