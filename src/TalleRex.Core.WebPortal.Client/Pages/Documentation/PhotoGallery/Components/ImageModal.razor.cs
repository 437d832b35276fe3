/*
 * Shows a modal form for editing one gallery image's album, title, description, main-image flag
 * and tags, and saves the result through the gallery controller. A parent calls OpenDialog with an
 * existing image. The modal opens with a spinner, loads the user's albums into the dropdown items,
 * then copies the image into a new edition model; once that model exists, the body switches from
 * spinner to form. The OK button runs HandleSubmit, which validates through the captured EditForm,
 * fills UserId and the album name, calls UpdateImage, raises OnSuccess and closes. Save failures
 * are passed to OnException.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Pages.Documentation.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Dto.Documentation;
using TalleRex.Core.WebPortal.Dto.Documentation.Gallery;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.PhotoGallery.Components;

public class ImageModal : ComponentBase
{
    /// <summary>
    /// Rebuilt on each OpenDialog call; HandleSubmit also looks up the chosen album's label here.
    /// </summary>
    private DropdownSelectorItem<long>[] _albumItems = [];

    /// <summary>
    /// These two references are assigned by the capture callbacks during rendering and stay null
    /// until then. OpenDialog uses _modal, and HandleSubmit uses both.
    /// </summary>
    private EditForm _form = null!;
    private ModalDialog _modal = null!;
    /// <summary>
    /// Null means the image is still loading, and BuildDialogContent shows a spinner instead of the
    /// form.
    /// </summary>
    private DocGalleryImageEditionModel? _model;

    [Inject] private IDocGalleryController docGallery { get; set; } = null!;

    [Parameter, EditorRequired]
    public int UserId { get; set; }
    
    [Parameter, EditorRequired]
    public EventCallback<Exception> OnException { get; set; }
    
    [Parameter, EditorRequired]
    public EventCallback OnSuccess { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<ModalDialog>(0);
        builder.AddComponentParameter(1, "Title", LocalizationHelper.Localize(this, "Title", null));
        builder.AddComponentParameter(2, "OnOkButtonClick", EventCallback.Factory.Create(this, HandleSubmit));
        // The modal stays open on OK so validation and the save can run first; HandleSubmit closes
        // it only after a successful update.
        builder.AddComponentParameter(3, "CloseOnOk", false);
        builder.AddAttribute(4, "ChildContent", (RenderFragment)BuildDialogContent);
        builder.AddComponentReferenceCapture(47, value => _modal = (ModalDialog)value);
        builder.CloseComponent();
    }

    private void BuildDialogContent(RenderTreeBuilder builder)
    {
        // The EditForm is not built while _model is null, so _form is only assigned once the model
        // exists.
        if (_model == null)
        {
            builder.OpenComponent<Spinner>(5);
            builder.AddComponentParameter(6, "DisplayLabel", true);
            builder.CloseComponent();
            return;
        }

        builder.OpenComponent<EditForm>(7);
        builder.AddComponentParameter(8, "Model", _model);
        builder.AddAttribute(9, "ChildContent", (RenderFragment<Microsoft.AspNetCore.Components.Forms.EditContext>)(context => BuildFormContent));
        builder.AddComponentReferenceCapture(46, value => _form = (EditForm)value);
        builder.CloseComponent();
    }

    private void BuildFormContent(RenderTreeBuilder builder)
    {
        builder.OpenElement(10, "div");
        builder.AddAttribute(11, "class", "image-modal-form");

        builder.OpenComponent<EditorWithLabelFor<long>>(12);
        // Each field pairs a For expression naming a model property with an input whose change
        // callback writes straight into _model, the same object later sent to UpdateImage.
        builder.AddComponentParameter(13, "For", (Expression<Func<long>>)(() => _model.AlbumId));
        builder.AddAttribute(14, "ChildContent", (RenderFragment)(albumBuilder =>
        {
            albumBuilder.OpenComponent<DropdownSelector<long>>(15);
            albumBuilder.AddComponentParameter(16, "Items", _albumItems);
            albumBuilder.AddComponentParameter(17, "Class", "styled-as-input");
            albumBuilder.AddComponentParameter(18, "SelectedValue", _model.AlbumId);
            albumBuilder.AddComponentParameter(19, "SelectedValueChanged", EventCallback.Factory.Create<long>(this, value => _model.AlbumId = value));
            albumBuilder.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<EditorWithLabelFor<string>>(21);
        builder.AddComponentParameter(22, "For", (Expression<Func<string>>)(() => _model.Title));
        builder.AddAttribute(23, "ChildContent", (RenderFragment)(titleBuilder =>
        {
            titleBuilder.OpenComponent<TextInput<string>>(24);
            titleBuilder.AddComponentParameter(25, "Value", _model.Title);
            titleBuilder.AddComponentParameter(26, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _model.Title = value));
            titleBuilder.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<EditorWithLabelFor<string>>(28);
        builder.AddComponentParameter(29, "For", (Expression<Func<string>>)(() => _model.Description));
        builder.AddAttribute(30, "ChildContent", (RenderFragment)(descriptionBuilder =>
        {
            descriptionBuilder.OpenComponent<TextAreaInput>(31);
            descriptionBuilder.AddComponentParameter(32, "Value", _model.Description);
            descriptionBuilder.AddComponentParameter(33, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _model.Description = value));
            descriptionBuilder.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<EditorWithLabelFor<bool>>(35);
        builder.AddComponentParameter(36, "For", (Expression<Func<bool>>)(() => _model.IsMainImage));
        builder.AddAttribute(37, "ChildContent", (RenderFragment)(mainImageBuilder =>
        {
            mainImageBuilder.OpenComponent<CheckBox>(38);
            mainImageBuilder.AddComponentParameter(39, "Checked", _model.IsMainImage);
            mainImageBuilder.AddComponentParameter(40, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => _model.IsMainImage = value));
            mainImageBuilder.CloseComponent();
        }));
        builder.CloseComponent();

        // Tag edits replace the whole _model.Tags array with the value from the tags input.
        builder.OpenComponent<DocTagsInput>(42);
        builder.AddComponentParameter(43, "UserId", UserId);
        builder.AddComponentParameter(44, "Tags", _model.Tags);
        builder.AddComponentParameter(45, "TagsChanged", EventCallback.Factory.Create<DocTag[]>(this, value => _model.Tags = value));
        builder.CloseComponent();

        builder.CloseElement();
    }

    /// <summary>
    /// Opens the dialog for an existing image and fills the form from it.
    /// </summary>
    public async Task OpenDialog(DocGalleryImage model)
    {
        // Resetting to null shows the spinner rather than the previous image's values while albums
        // load.
        _model = null;
        
        _modal.SetInProcess(true);

        await _modal.OpenDialog();

        try
        {
            var albums = await docGallery.GetAlbums(UserId, null, null);

            // Albums without a name are listed as "-".
            _albumItems = albums.Select(album => new DropdownSelectorItem<long>(album.Id, album.Name ?? "-")).ToArray();

            // A separate edition model is built, so form edits do not touch the DocGalleryImage
            // passed in. The description field is seeded from the image's Hashtags value.
            _model = new DocGalleryImageEditionModel
            {
                UserId = UserId,
                Id = model.Id,
                AlbumId = model.AlbumId,
                Description = model.Hashtags,
                Title = model.Title,
                Tags = model.Tags,
                IsMainImage = model.IsMainImage
            };
        }
        finally
        {
            // There is no catch here, so a failed album load propagates to the caller of
            // OpenDialog, but the in-process state is still cleared.
            _modal.SetInProcess(false);
        }
    }

    /// <summary>
    /// Handles the OK button: validate, save, notify, then close.
    /// </summary>
    private async Task HandleSubmit()
    {
        try
        {
            // On failed validation the method returns with the modal still open; the finally block
            // still clears the in-process state.
            if (!_form.EditContext.Validate())
            {
                return;
            }

            _modal.SetInProcess(true);

            // UserId is rewritten from the current parameter value before saving.
            _model.UserId = UserId;
            // First throws when no dropdown item has the model's AlbumId. The catch then forwards
            // that exception to OnException, and UpdateImage is not called.
            _model.AlbumName = _albumItems.First(o => o.Key == _model.AlbumId).Label;
            
            await docGallery.UpdateImage(_model);

            // OnSuccess is raised before the modal closes. If the update throws, neither runs and
            // the dialog stays open.
            await OnSuccess.InvokeAsync();

            await _modal.Close();
        }
        catch (Exception e)
        {
            await OnException.InvokeAsync(e);
        }
        finally
        {
            _modal.SetInProcess(false);
        }
    }
}
