/*
 * Drives a note editing form: the edit model and display options come in as parameters, and the
 * actual save is delegated to the parent through OnSave. SubmitAsync validates through the wrapped
 * form's EditContext, asks the user to confirm in a JS dialog, and only then invokes OnSave.
 * Because that dialog is awaited, Model and UserId are copied beforehand and compared afterwards,
 * and the _disposed flag set by Dispose is rechecked, so a replaced or discarded form does not
 * save or toast. GetRedirectPage supplies the page to return to, defaulting to the user's notes
 * index.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.JSInterop;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.HtmlSanitizers;
using TalleRex.Core.WebPortal.Client.Pages.Documentation.Components;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Documentation;
using TalleRex.Core.WebPortal.Dto.Documentation.Notes;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.Notes.Components;

public partial class NoteEditor : ComponentBase, IDisposable
{
    private readonly IHtmlSanitizer _noteSanitizer = new NoteSanitizer();

    [Parameter] public bool HasAssetsTags { get; set; } = true;
    [Parameter] public bool ShowUseInAIDecisionMaking { get; set; } = true;
    [Parameter] public bool ConstrainFields { get; set; } = false;

    [Parameter, EditorRequired] public DocNoteEditionModel Model { get; set; } = null!;
    [Parameter] public EventCallback<DocNoteEditionModel> OnSave { get; set; }
    [Parameter] public string RedirectPage { get; set; } = null!;

    [Parameter, EditorRequired] public int UserId { get; set; }
    [Parameter, EditorRequired] public bool IsCreation { get; set; }

    [Parameter] public RenderFragment? ChildContent { get; set; }
    [Parameter] public bool HideButtons { get; set; } = false;
    [Parameter] public bool HasDocumentsTags { get; set; } = false;

    [Parameter] public bool FullWidthTags { get; set; } = false;


    [Inject] private IJSRuntime Js { get; set; } = null!;
    [Inject] private IconsService Icons { get; set; } = null!;
    [Inject] private NavigationManager NavigationManager { get; set; } = null!;

    private bool _isSaving = false;
    private bool _disposed = false;
    private TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm? _form;

    #region Methods

    /// <summary>
    /// Yields false while the form reference or its EditContext is still null, so submitting before
    /// the form has rendered does nothing.
    /// </summary>
    public bool Validate()
        => _form?.EditContext?.Validate() ?? false;

    private Task HandleSubmit() => SubmitAsync();
    public async Task SubmitAsync()
    {
        // _isSaving blocks a second submit, such as a double click, while the confirm dialog or
        // save is still pending.
        if (_isSaving || _disposed || !Validate())
        {
            return;
        }

        _isSaving = true;

        // Copied before the await so the checks below can detect parameters the parent changed
        // while the dialog was open.
        var model = Model;
        var userId = UserId;
        try
        {
            var confirmed = await JsHelper.Confirm(Js,
                                                      LocalizationHelper.Localize<NoteEditor>(this, IsCreation ? "ConfirmCreate" : "ConfirmSave"),
                                                      Icons.Class(IsCreation ? IconUi.ObjectAdd : IconUi.ObjectEdit, IconSize.Large));
            // Example: if the parent passes another note or user while the dialog is open, the
            // reference or id no longer matches and OnSave is skipped even after confirmation.
            if (confirmed && !_disposed && //           allow to cancel it when form is replaced
                model == Model && userId == UserId)    // cancels saving if form was changed
            {
                await OnSave.InvokeAsync(model);
            }
        }
        catch (Exception ex)
        {
            // Unlike the save check, UserId is not compared here, so only a changed Model or
            // disposal suppresses the toast.
            if (!_disposed && //           allow to cancel it when form is replaced
                model == Model)    // cancels saving if form was changed
            {
                await ErrorHelper.ToastError(Js, ex);
            }
        }
        finally
        {
            // Reset in finally so a cancelled, skipped or failed save still allows a later submit.
            _isSaving = false;
        }
    }

    public void Dispose()
    {
        _disposed = true;
    }

    private string GetRedirectPage()
    {
        // Null or empty falls back to the notes index URL built for UserId.
        if (!string.IsNullOrEmpty(RedirectPage))
        {
            return RedirectPage;
        }
        return UrlInfo.BuildUrl(Control.DocumentationNotes_Index, UserId);
    }

    #endregion Methods
}
