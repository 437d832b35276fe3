/*
 * Shows a modal dialog for creating a note. OpenDialog makes a fresh edition model and renders it
 * so the editor appears in the dialog, then opens the dialog. The dialog's OK button calls Submit,
 * which asks the editor to submit. The editor's OnSave then reaches Save, which validates, creates
 * the note, closes the dialog and raises OnSuccess with the new id. The _saving, _shown and
 * _disposed flags block re-entry and stop UI work after disposal. OnClosed clears the per-open
 * state.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Dto.Documentation.Notes;
using TalleRex.Core.WebPortal.Client.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.Notes.Components;

public class NoteCreationModal : ComponentBase, IDisposable
{
    [Parameter] [EditorRequired] public required int UserId { get; set; }
    [Parameter] public EventCallback<int> OnSuccess { get; set; }

    [Inject] private IStringLocalizer<LinkedNoteCreationModal> Loc { get; set; } = null!;
    [Inject] private IJSRuntime Js { get; set; } = null!;
    [Inject] private IDocNotesController DocNotes { get; set; } = null!;

    /// <summary>
    /// _modal and _editor are filled by reference capture during rendering. _editor exists only
    /// while _model is non-null.
    /// </summary>
    private ModalDialog? _modal;
    private NoteEditor? _editor;
    private DocNoteEditionModel? _model;
    /// <summary>
    /// True while the create request is in flight. Each render reads it to hide the close button
    /// and disable cancel.
    /// </summary>
    private bool _saving;
    private bool _shown;
    /// <summary>
    /// Set by Dispose and checked after every await, so nothing touches the dialog or raises events
    /// once the component is gone.
    /// </summary>
    private bool _disposed;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "note-creation-modal");
        builder.OpenComponent<ModalDialog>(2);
        builder.AddComponentParameter(3, "Title", (string)Loc["ModalTitle"]);
        builder.AddComponentParameter(4, "OnClosed", EventCallback.Factory.Create(this, OnClosed));
        builder.AddComponentParameter(5, "OnOkButtonClick", EventCallback.Factory.Create(this, Submit));
        // OK does not close the dialog by itself, so a failed validation or request leaves it open
        // with the input intact.
        builder.AddComponentParameter(6, "CloseOnOk", false);
        builder.AddComponentParameter(7, "Centered", true);
        builder.AddComponentParameter(8, "Scrollable", true);
        // Neither a backdrop click nor Escape dismisses the dialog. Only its own buttons can close
        // it.
        builder.AddComponentParameter(9, "CloseOnBackdropClick", false);
        builder.AddComponentParameter(10, "CloseOnEscape", false);
        builder.AddComponentParameter(11, "ShowCloseButton", !_saving);
        builder.AddComponentParameter(12, "CancelButtonDisabled", _saving);
        builder.AddComponentParameter(13, "SaveAccess", (AuthAccessType?)AuthAccessType.Create);
        builder.AddComponentParameter(14, "CancelAccess", (AuthAccessType?)AuthAccessType.View);
        builder.AddAttribute(15, "ChildContent", (RenderFragment)(content =>
        {
            // The editor is rendered only while a model exists, so closing removes it and the next
            // open starts clean.
            if (_model != null)
            {
                content.OpenComponent<NoteEditor>(16);
                content.AddComponentParameter(17, "Model", _model);
                content.AddComponentParameter(18, "UserId", UserId);
                content.AddComponentParameter(19, "IsCreation", true);
                content.AddComponentParameter(20, "FullWidthTags", true);
                // The editor's own buttons are hidden, so the dialog's OK button drives submission
                // through Submit.
                content.AddComponentParameter(21, "HideButtons", true);
                content.AddComponentParameter(22, "OnSave", EventCallback.Factory.Create<DocNoteEditionModel>(this, Save));
                content.AddComponentReferenceCapture(23, value => _editor = (NoteEditor)value);
                content.CloseComponent();
            }
        }));
        builder.AddComponentReferenceCapture(24, value => _modal = (ModalDialog)value);
        builder.CloseComponent();
        builder.CloseElement();
    }

    public async Task OpenDialog()
    {
        // Calls are ignored while saving, while already shown, or after disposal, so a repeated
        // call never replaces a model being edited.
        if (_saving || _shown || _disposed)
            return;

        _model = new DocNoteEditionModel
        {
            UserId = UserId
        };
        _shown = true;
        // Requests a render so ChildContent includes the editor for the new model. _modal must
        // already have been captured by an earlier render.
        StateHasChanged();
        await _modal!.OpenDialog();
    }

    private void OnClosed()
    {
        _shown = false;
        _model = null;
        _editor = null;
    }

    private async Task Save()
    {
        // A missing editor or a failed validation both stop the save.
        if (_saving || _disposed || _model == null || _editor?.Validate() != true)
            return;

        _saving = true;
        // A local copy is kept because OnClosed can set _model to null while the request is
        // awaited.
        var model = _model;
        _modal!.SetInProcess(true);
        try
        {
            var noteId = await DocNotes.Create(model);
            if (!_disposed)
            {
                _model = null;
                await _modal!.Close();
                await OnSuccess.InvokeAsync(noteId);
            }
        }
        catch (Exception ex)
        {
            // On failure a toast is shown for 5000 ms and the dialog stays open for a retry.
            if (!_disposed)
                await ErrorHelper.ToastError(Js, ex, timeoutMs: 5000);
        }
        finally
        {
            // Reset in finally so a later save can run, whether or not this one succeeded.
            _saving = false;
            if (!_disposed)
                _modal!.SetInProcess(false);
        }
    }

    /// <summary>
    /// With no editor captured, the OK click does nothing.
    /// </summary>
    private Task Submit()
        => _editor?.SubmitAsync() ?? Task.CompletedTask;

    public void Dispose()
    {
        _disposed = true;
    }
}
