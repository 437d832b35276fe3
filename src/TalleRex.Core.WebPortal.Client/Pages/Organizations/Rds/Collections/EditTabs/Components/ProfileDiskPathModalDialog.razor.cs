/*
 * Code-behind for a modal dialog that collects one profile disk path into a new item and appends
 * it to the parent's collection. OpenDialog resets the form before it shows the dialog. Saving
 * with a blank path adds nothing, but the dialog still closes.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Dto.Organizations.Rds.EditCollection;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Rds.Collections.EditTabs.Components;

public partial class ProfileDiskPathModalDialog : ComponentBase
{
    private ModalDialog? _modal;
    
    [Parameter] public ICollection<ProfileDiskItemUi> TargetList { get; set; } = null!;
    [Parameter] public EventCallback OnModalClose { get; set; }
    
    private ProfileDiskItemUi Model { get; set; } = new();

    public async Task OpenDialog()
    {
        if (_modal != null)
        {
            // A fresh instance is needed because the previous Model was added to TargetList by
            // reference, so reusing it would let the next edit change that stored item.
            Model = new ProfileDiskItemUi();
            StateHasChanged();
            await _modal.OpenDialog();
        }
    }
    
    private async Task AddPath()
    {
        if (!string.IsNullOrWhiteSpace(Model.Path))
        {
            TargetList.Add(Model);
        }
        
        await CloseDialog();
    }
    
    private async Task CloseDialog()
    {
        if (_modal != null)
        {
            await _modal.Close();
        }
    }
}
