/*
 * Shows a modal that collects a folder name. The caller opens it with a name model. A valid submit
 * passes the entered name to OnCreateNewFolder while _inProcess is set, and the flag is cleared
 * and a re-render requested afterwards, even if the callback throws.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Dto.Documentation.Documents;

namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.Documents.Components;

public partial class CreateNewFolderModalDialog : ComponentBase
{
    [Inject]
    private IStringLocalizer<CreateNewFolderModalDialog> Loc { get; set; }

    protected ModalDialog Modal;

    private bool _inProcess;
    private EditForm _editForm;

    [Parameter]
    public EventCallback<string> OnCreateNewFolder { get; set; }

    public DriveItemNameModel NameModel { get; set; } = new();

    /// <summary>
    /// The finally block resets the busy flag and re-renders through InvokeAsync, so an exception
    /// from the parent's handler cannot leave the form stuck in its busy state.
    /// </summary>
    private async Task HandleValidSubmit()
    {
        _inProcess = true;
        try
        {
            await OnCreateNewFolder.InvokeAsync(NameModel.Name);
        }
        finally
        {
            _inProcess = false;
            await InvokeAsync(StateHasChanged);
        }
    }

    /// <summary>
    /// Binds the caller's model instance itself, so edits land in that object. If the modal
    /// reference is not set yet, only the state is reset.
    /// </summary>
    public async Task OpenDialog(DriveItemNameModel nameModel)
    {
        NameModel = nameModel;
        _inProcess = false;

        if (Modal != null)
            await Modal.OpenDialog();
    }

    public async Task CloseDialog()
    {
        if (Modal != null)
            await Modal.Close();
    }

    /// <summary>
    /// _editForm must already be assigned, otherwise this throws NullReferenceException.
    /// </summary>
    public bool Validate()
    {
        return _editForm.EditContext.Validate();
    }
}
