/*
 * Keeps an editable working copy of the server-variable array passed in as a parameter and shows
 * it through a simple table. Add, delete and move actions change that copy and then reload the
 * table. When the parent passes a different array instance, the copy is rebuilt from it, and the
 * parent reads the edited rows back through GetChangedServerVariables.
 */
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Dto.Web;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.AspNetCore.Components;

namespace TalleRex.Core.WebPortal.Client.Pages.Web.Websites.Edit.Tabs.UrlRewrite;

public partial class UrlRewriteRuleServerVariables : ComponentBase
{
    private ISimpleTable _table;
    private List<UrlRewriteServerVariableUi> _serverVariables;
    [Parameter] public UrlRewriteServerVariableUi[] ServerVariables { get; set; }
    [Parameter] public bool ModernLayout { get; set; }
    /// <summary>
    /// Compared by reference in OnParametersSet, so only a new array instance resets the working
    /// copy; edits inside the same array do not.
    /// </summary>
    private UrlRewriteServerVariableUi[] _prevServerVariables;

    protected override void OnInitialized()
    {
        _prevServerVariables = ServerVariables;

        _serverVariables = ServerVariables?.ToList() ?? [];

        base.OnInitialized();
    }

    protected override void OnParametersSet()
    {
        if (ServerVariables != _prevServerVariables)
        {
            _prevServerVariables = ServerVariables;

            _serverVariables = ServerVariables?.ToList() ?? [];
            if (_table is not null)
            {
                // Not awaited, so OnParametersSet returns before the table reloads; skipped while
                // _table is still null.
                InvokeAsync(() => _table.Reload());
            }
        }

        base.OnParametersSet();
    }

    private async Task AddRow()
    {
        if (_serverVariables is null)
        {
            return;
        }

        // Each new row starts with ReplaceExistingValue set to true.
        _serverVariables.Add(new() { ReplaceExistingValue = true}); 

        await _table.Reload();
    }

    private async Task DeleteRow(UrlRewriteServerVariableUi serverVariable)
    {
        if (_serverVariables is null)
        {
            return;
        }

        _serverVariables.Remove(serverVariable);

        await _table.Reload();
    }

    private async Task MoveRowUp(UrlRewriteServerVariableUi serverVariable)
    {
        if (_serverVariables is null)
        {
            return;
        }

        // Precondition: the row is in the list and not first. For index 2, the rows at 2 and 1
        // trade places.
        var index = _serverVariables.IndexOf(serverVariable);
        var temp = _serverVariables[index];
        _serverVariables[index] = _serverVariables[index - 1];
        _serverVariables[index - 1] = temp;

        await _table.Reload();
    }

    private async Task MoveRowDown(UrlRewriteServerVariableUi serverVariable)
    {
        if (_serverVariables is null)
        {
            return;
        }

        // Precondition: the row is in the list and not last, since index + 1 must exist.
        var index = _serverVariables.IndexOf(serverVariable);
        var temp = _serverVariables[index];
        _serverVariables[index] = _serverVariables[index + 1];
        _serverVariables[index + 1] = temp;

        await _table.Reload();
    }

    public UrlRewriteServerVariableUi[] GetChangedServerVariables()
    {
        // Rows with a null or empty Name, such as added rows never filled in, are left out.
        return _serverVariables?.Where(v => !string.IsNullOrEmpty(v.Name)).ToArray()
            ?? [];
    }
}
