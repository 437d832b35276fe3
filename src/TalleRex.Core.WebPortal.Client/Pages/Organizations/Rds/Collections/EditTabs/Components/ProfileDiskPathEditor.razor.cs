/*
 * Code-behind for a Blazor component that edits a collection of profile disk items held by its
 * parent. Removing an item changes the parent's collection in place and then reloads the table;
 * adding is handed off to a modal dialog. Both child references are null-checked, so calls made
 * before they are set do nothing.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.Rds.EditCollection;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Rds.Collections.EditTabs.Components;

public partial class ProfileDiskPathEditor : ComponentBase
{
    private ProfileDiskPathModalDialog? _addPathModal;
    private SimpleTable<ProfileDiskItemUi>? _table;
    
    [Inject] public IconsService IconsService { get; set; } = null!;
    [Parameter] public ICollection<ProfileDiskItemUi> TargetList { get; set; } = null!;
    
    private async Task RemovePath(ProfileDiskItemUi item)
    {
        TargetList.Remove(item);
        // The table is reloaded after each removal so that its rows match the changed collection.
        await RefreshTable();
    }
    
    private async Task OpenAddModal()
    {
        if (_addPathModal != null)
        {
            await _addPathModal.OpenDialog();
        }
    }

    private async Task RefreshTable()
    {
        if (_table != null)
        {
            await _table.Reload(true);
        }
    }
}
