/*
 * Edits a transport-rule condition made of a list of property parameters, which the parent binds
 * two-way through Properties and PropertiesChanged. Adding or deleting a row builds a new array
 * and assigns it to Properties. It then raises PropertiesChanged, calls NotifyFieldChanged and
 * reloads the table. The table reads its rows back from Properties through LoadPropertiesData.
 */
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.TransportRule.Editors.Conditions.Base;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.TransportRule.Modals;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.TransportRule;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.TransportRule.Editors.Conditions;

public partial class PropertyConditionEditor<T> : ConditionEditorBase<T>
{
    [Parameter][EditorRequired] public ExchangeOnlineTransportRulePropertyParameterUi[]? Properties { get; set; }
    [Parameter] public EventCallback<ExchangeOnlineTransportRulePropertyParameterUi[]?> PropertiesChanged { get; set; }

    private ExchangeOnlineTransportRulePropertyParameterUi _model = new();
    private PropertyAddModal _addModal;
    private SimpleTable<ExchangeOnlineTransportRulePropertyParameterUi>? _table;

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
    }

    /// <summary>
    /// The table pulls its rows from here, so it shows whatever array Properties holds when Reload
    /// runs.
    /// </summary>
    private async Task<ExchangeOnlineTransportRulePropertyParameterUi[]> LoadPropertiesData()
    {
        return await Task.FromResult(Properties);
    }

    private async Task PropertyDelete(ExchangeOnlineTransportRulePropertyParameterUi property)
    {
        // Rows are matched by Id, not by reference, so ids must stay unique for a delete to remove
        // only one row.
        Properties = Properties.Where(x => x.Id != property.Id).ToArray();
        await PropertiesChanged.InvokeAsync(Properties);
        NotifyFieldChanged();
        await ReloadData();
    }

    private async Task PropertyAdd(ExchangeOnlineTransportRulePropertyParameterUi property)
    {
        try
        {
            var list = Properties.ToList();
            // The new id is one above the current maximum, so gaps left by deletes are never
            // reused: ids 1 and 3 give 4, and an empty list starts at 1.
            property.Id = list.Count == 0 ? 1 : list.Max(x => x.Id) + 1;
            list.Add(property);
            Properties = list.ToArray();
            // The added row keeps the dialog's model, so the dialog gets a new one for the next
            // property; its reset on open would otherwise rewrite this row.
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
        // The reference is null until the table has rendered, so the reload is skipped then.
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
        // The list is emptied before ConditionDeleted is raised, so the parent already holds an
        // empty array when it removes the condition.
        Properties = [];

        await PropertiesChanged.InvokeAsync(Properties);
        NotifyFieldChanged();
        await ConditionDeleted.InvokeAsync();
    }
}
