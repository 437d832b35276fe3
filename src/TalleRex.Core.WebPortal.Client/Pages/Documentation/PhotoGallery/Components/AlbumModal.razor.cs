/*
 * A dialog component that creates a new gallery album or edits an existing one. OpenDialog builds
 * a fresh edition model, either from the component's parameters for a new album or from the album
 * passed in, and then opens the modal. HandleSubmit validates that model, sends it to AddAlbum or
 * UpdateAlbum on the injected gallery controller, and reports the album id to OnSuccess or any
 * exception to OnException. OpenDialog must run before a submit, because it sets both _model and
 * _isCreation.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Dto.Documentation;
using TalleRex.Core.WebPortal.Dto.Documentation.Gallery;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.PhotoGallery.Components;

public partial class AlbumModal
{
    [Inject] private IDocGalleryController docGallery { get; set; }

    [Parameter, EditorRequired] public int UserId { get; set; }
    [Parameter] public DocTagType? LinkedItemType { get; set; }
    [Parameter] public int? LinkedItemId { get; set; }
    
    [Parameter, EditorRequired] public EventCallback<Exception> OnException { get; set; }
    [Parameter, EditorRequired] public EventCallback<long> OnSuccess { get; set; }

    private ModalDialog _modal;
    private DocGalleryAlbumEditionModel _model;
    private EditForm _form;
    private bool _isCreation;
    
    private string ModalTitle => LocalizationHelper.Localize(this, _isCreation ? "Title.Create" : "Title.Edit");

    public async Task OpenDialog(DocGalleryAlbum model)
    {
        // A null album means creation; this flag also picks the title and which controller call
        // HandleSubmit makes.
        _isCreation = model == null;

        if (_isCreation)
        {
            _model = new DocGalleryAlbumEditionModel
            {
                UserId = UserId,
                LinkedItemType = LinkedItemType,
                LinkedItemId = LinkedItemId,
            };
        }
        else
        {
            // The edit branch copies id, privacy, access items and name, but not the linked item,
            // which only new albums take from parameters.
            _model = new DocGalleryAlbumEditionModel
            {
                UserId = UserId,
                Id = model.Id,
                IsPrivate = model.IsAuthorizationRequired,
                AccessItems = model.AccessItems,
                Name = model.Name,
            };
        }

        // Re-render first so the form is bound to the new model before the dialog appears.
        await InvokeAsync(StateHasChanged);

        await _modal.OpenDialog();
    }
    
    private async Task HandleSubmit()
    {
        // An invalid form returns here, before the busy state is ever set.
        var isValid = _form.EditContext.Validate();

        if (!isValid)
        {
            return;
        }

        _modal.SetInProcess(true);

        try
        {
            _model.UserId = UserId;

            // For edits, the existing id is what gets reported; for creation it is replaced by the
            // id AddAlbum returns.
            var albumId = _model.Id;

            if (_isCreation)
            {
                // 1 - Create the new album

                albumId = await docGallery.AddAlbum(_model);
            }
            else
            {
                // 2 - Update the album

                await docGallery.UpdateAlbum(_model);
            }

            _modal.SetInProcess(false);

            // The success callback fires only after the dialog has closed.
            await _modal.Close();

            await OnSuccess.InvokeAsync(albumId);
        }
        catch (Exception ex)
        {
            // On failure, the dialog stays open with its busy state cleared, and the parent
            // handles the exception.
            _modal.SetInProcess(false);

            await OnException.InvokeAsync(ex);
        }
    }
}
