/*
 * Blazor code-behind for a policy form that keeps a list of MCP server entries. On init it loads
 * the model from PoliciesController. The user adds or edits one entry at a time in a modal dialog
 * and can remove the rows selected in the table. These changes only touch Model in memory until
 * HandleSubmit sends the whole model back.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormGroups.CheckBoxList;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.Telrivan;

public partial class McpServerPolicy : ControlBase<McpServerPolicyUi>
{
    private ISimpleTable _table = null!;
    private ModalDialog? _modal;
    /// <summary>
    /// Entry shown in the modal; when editing an existing row it is a clone, so closing without
    /// saving leaves the row in Model unchanged.
    /// </summary>
    private McpServerItemUi? _editServer;
    private bool _isNewServer;

    [Inject] protected ITalleRexPoliciesController PoliciesController { get; set; } = null!;

    private readonly static CheckBoxListItem<string>[] AgentCheckboxItems =
    [
        new() { Label = "Conversational", Value = "conversational" },
        new() { Label = "Background",     Value = "background" },
        new() { Label = "Security",       Value = "security" }
    ];

    protected override async Task OnInitializedAsync()
    {
        IsLoading = true;
        try
        {
            Model = await PoliciesController.GetMcpServerPolicySettings(UserId);
            await base.OnInitializedAsync();
        }
        finally
        {
            // Runs in finally so the loading state clears even when the load throws.
            IsLoading = false;
        }
    }

    protected override async Task HandleSubmit()
    {
        // Model is replaced by the returned settings rather than kept as sent.
        Model = await PoliciesController.SaveMcpServerPolicySettings(UserId, Model);
    }

    /// <summary>
    /// Filled by the table's selection callback and emptied after each removal.
    /// </summary>
    private McpServerItemUi[] _toBeRemoved = Array.Empty<McpServerItemUi>();

    private void OnTableSelectionChanged(McpServerItemUi[] selectedItems)
        => _toBeRemoved = selectedItems;

    private async Task OpenAddServer()
    {
        _isNewServer = true;
        _editServer = new McpServerItemUi
        {
            UseExistingServiceApiKey = false,
            IndicatorOnlyActions      = McpServerItemUi.DefaultIndicatorOnlyActions.ToList()
        };
        if (_modal is not null) await _modal.OpenDialog();
    }

    private async Task OpenEditServer(McpServerItemUi row)
    {
        _isNewServer = false;
        _editServer = Clone(row);
        if (_modal is not null) await _modal.OpenDialog();
    }

    private async Task SaveServer()
    {
        if (_editServer is null) return;

        if (_isNewServer)
        {
            Model.Servers.Add(_editServer);
        }
        else
        {
            // Rows are matched by RowId; if the original row is gone, the edited entry is appended
            // instead of dropped.
            int index = Model.Servers.FindIndex(s => s.RowId == _editServer.RowId);
            if (index >= 0)
                Model.Servers[index] = _editServer;
            else
                Model.Servers.Add(_editServer);
        }

        _table?.Reload(true);
        await CloseModal();
    }

    private async Task CloseModal()
    {
        if (_modal is not null) await _modal.Close();
        _editServer = null;
    }

    private void RemoveSelection()
    {
        // Builds a new list that drops every server whose RowId matches any selected item,
        // including several rows sharing one RowId.
        Model.Servers = Model.Servers
            .Where(s => !_toBeRemoved.Any(r => r.RowId == s.RowId))
            .ToList();
        _toBeRemoved = Array.Empty<McpServerItemUi>();
        _table?.Reload(true);
    }

    /// <summary>
    /// Each list is copied with ToList, so editing the copy's lists leaves the source row's lists
    /// untouched.
    /// </summary>
    private static McpServerItemUi Clone(McpServerItemUi src) => new()
    {
        RowId                    = src.RowId,
        Id                       = src.Id,
        Name                     = src.Name,
        Transport                = src.Transport,
        Endpoint                 = src.Endpoint,
        Enabled                  = src.Enabled,
        PerUserIdentity          = src.PerUserIdentity,
        ServiceApiKey            = src.ServiceApiKey,
        UseExistingServiceApiKey = src.UseExistingServiceApiKey,
        Agents                   = src.Agents.ToList(),
        AllowedTools             = src.AllowedTools.ToList(),
        ReadOnlyTools            = src.ReadOnlyTools.ToList(),
        AllReadOnly              = src.AllReadOnly,
        IndicatorOnlyActions     = src.IndicatorOnlyActions.ToList()
    };
}
