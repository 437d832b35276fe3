/*
 * Keeps a list of sensitive-information rows for a transport rule condition and reports every
 * change to the parent through PropertiesChanged. Adding goes through the add dialog into
 * PropertyAdd, and deleting goes through PropertyDelete. Each change replaces the Properties
 * array, raises PropertiesChanged, calls NotifyFieldChanged and then reloads the table. The table
 * and dialog references stay null until they are rendered, so the code checks for null before
 * using them.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.TransportRule.Editors.Conditions.Base;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.TransportRule.Modals;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.TransportRule;
using Task = System.Threading.Tasks.Task;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.TransportRule.Editors.Conditions;

public partial class SensitivePropertyConditionEditor<T> : ConditionEditorBase<T>
{
    /// <summary>
    /// Set only after rendering; OpenAddModal does nothing while this is null.
    /// </summary>
    private SensitivePropertyAddModal? _addModal;
    private SimpleTable<ExchangeOnlineTransportSensitiveInfoParameterUi>? _table;
    private ExchangeOnlineTransportSensitiveInfoParameterUi _model = new();

    /// <summary>
    /// Can be set by the parent component or read from the "orgItemId" query string value.
    /// </summary>
    [Parameter]
    [EditorRequired]
    [SupplyParameterFromQuery(Name = "orgItemId")]
    public int OrgItemId { get; set; }

    [Parameter]
    [EditorRequired]
    public ExchangeOnlineTransportSensitiveInfoParameterUi[] Properties { get; set; } = default!;

    [Parameter]
    public EventCallback<ExchangeOnlineTransportSensitiveInfoParameterUi[]> PropertiesChanged { get; set; }

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
    }

    /// <summary>
    /// Returns the current array as an already finished task without fetching anything, so a reload
    /// shows whichever array Properties was last set to.
    /// </summary>
    private async Task<ExchangeOnlineTransportSensitiveInfoParameterUi[]> LoadPropertiesData()
    {
        return await Task.FromResult(Properties);
    }

    private async Task PropertyDelete(ExchangeOnlineTransportSensitiveInfoParameterUi property)
    {
        // Keeps only rows whose Identity differs, so every row sharing that Identity goes; if two
        // rows both have Identity 5, deleting either one removes both.
        Properties = Properties.Where(x => x.Identity != property.Identity).ToArray();
        await PropertiesChanged.InvokeAsync(Properties);
        NotifyFieldChanged();

        await ReloadData();
    }

    private async Task PropertyAdd(ExchangeOnlineTransportSensitiveInfoParameterUi property)
    {
        try
        {
            // Builds a new array so the parent receives a new reference instead of the array it
            // passed in.
            var items = Properties.ToList();
            items.Add(property);
            Properties = items.ToArray();
            // The added row keeps the dialog's model, so the dialog gets a new one for the next
            // entry; its blanking on open would otherwise rewrite this row.
            _model = new();
            await PropertiesChanged.InvokeAsync(Properties);
            NotifyFieldChanged();

            await ReloadData();
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(JS, e);
        }
    }

    private async Task ReloadData()
    {
        if (_table is not null)
            await _table.Reload();
    }

    private async Task OpenAddModal()
    {
        if (_addModal is not null)
            await _addModal.OpenDialog();
    }

    protected override async Task DeleteConditionAsync()
    {
        // Sets an empty array, not null, so the Where and ToList calls in the other methods still
        // work if the editor is used again.
        Properties = [];
        await PropertiesChanged.InvokeAsync(Properties);
        NotifyFieldChanged();

        // Raised only after the parent has received the cleared list.
        await ConditionDeleted.InvokeAsync();
    }
}
