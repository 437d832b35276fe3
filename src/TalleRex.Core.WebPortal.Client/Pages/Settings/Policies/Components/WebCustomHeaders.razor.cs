/*
 * Edits a list of custom HTTP headers in place: adding or removing a row changes the caller's
 * Model list directly, then asks the table to reload so its rows match.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.WebPolicies;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Components;

public partial class WebCustomHeaders : ComponentBase
{
    [Inject] private IconsService Icons { get; set; } = null!;
    [Parameter] public List<HttpHeaderUi> Model { get; set; } = [];
    
    /// <summary>
    /// Null until a table is assigned to it; while null, AddNew and RemoveItem still change Model
    /// but skip the reload.
    /// </summary>
    private ISimpleTable? _table;

    private void AddNew()
    {
        Model.Add(new HttpHeaderUi());
        _table?.Reload(true);
    }
    
    private void RemoveItem(HttpHeaderUi item)
    {
        Model.Remove(item);
        _table?.Reload(true);
    }
}
