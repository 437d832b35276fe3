/*
 * Shows a modal dialog that holds a note editor for creating a note tagged to one linked item.
 * OpenDialog looks up the tag name, builds a new model carrying that tag, renders the editor and
 * then opens the modal. The modal's OK button calls Submit, which asks the editor to submit, and
 * the editor's OnSave reaches OkClick, which validates, creates the note and closes the dialog.
 * The _isOpening and _saving flags stop opens and saves from overlapping, and results go to
 * OnSuccess or OnError.
 */
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Dto.Documentation;
using TalleRex.Core.WebPortal.Dto.Documentation.Notes;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using System.Linq;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.Notes.Components
{
  public class LinkedNoteCreationModal : ComponentBase
  {
    private ModalDialog? _modal;
    private NoteEditor? _noteEditor;
    private DocNoteEditionModel? _model;
    private bool _shown;
    private bool _saving;
    private bool _isOpening;
    private string ModalTitle => LocalizationHelper.Localize(this, "ModalTitle", null);

    [Inject] private IJSRuntime js { get; set; } = default!;
    [Inject] private IActiveUserEditController activeUserEdit { get; set; } = default!;
    [Inject] private IDocController doc { get; set; } = default!;
    [Inject] private IDocNotesController docNotes { get; set; } = default!;

    [Parameter, EditorRequired] public int LinkedItemId { get; set; }
    [Parameter, EditorRequired] public DocTagType LinkedItemType { get; set; }
    [Parameter, EditorRequired] public int UserId { get; set; }
    [Parameter] public int? OrgItemId { get; set; }
    [Parameter] public bool CompactLayout { get; set; }
    [Parameter] public EventCallback<int> OnSuccess { get; set; }
    [Parameter] public EventCallback<System.Exception> OnError { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
      builder.OpenElement(0, "div");
      // When CompactLayout is false, appending null leaves only the base class followed by a
      // trailing space.
      builder.AddAttribute(1, "class", "linked-note-creation-modal " + (CompactLayout ? "linked-note-creation-modal--compact" : null));
      builder.OpenComponent<ModalDialog>(2);
      builder.AddComponentParameter(3, "Title", ModalTitle);
      builder.AddComponentParameter(4, "OnClosed", EventCallback.Factory.Create(this, OnClosed));
      builder.AddComponentParameter(5, "OnOkButtonClick", EventCallback.Factory.Create(this, Submit));
      // The modal stays open after OK so that a failed save keeps the user's input; OkClick closes
      // it only after a successful save.
      builder.AddComponentParameter(6, "CloseOnOk", false);
      builder.AddComponentParameter(7, "Scrollable", true);
      builder.AddComponentParameter(8, "SaveAccess", (AuthAccessType?)AuthAccessType.Edit);
      builder.AddComponentParameter(9, "CancelAccess", (AuthAccessType?)AuthAccessType.View);
      // While a save runs, cancel is disabled and the close button is hidden, and backdrop and
      // Escape never close the dialog.
      builder.AddComponentParameter(10, "CancelButtonDisabled", _saving);
      builder.AddComponentParameter(11, "ShowCloseButton", !_saving);
      builder.AddComponentParameter(12, "CloseOnBackdropClick", false);
      builder.AddComponentParameter(13, "CloseOnEscape", false);
      builder.AddAttribute(14, "ChildContent", (RenderFragment)(childBuilder =>
      {
        // The editor exists only while _shown is true, so each opening gets a new editor bound to
        // a new model.
        if (_shown)
        {
          childBuilder.OpenComponent<NoteEditor>(15);
          childBuilder.AddComponentParameter(16, "Model", _model);
          childBuilder.AddComponentParameter(17, "IsCreation", true);
          childBuilder.AddComponentParameter(18, "OnSave", EventCallback.Factory.Create<DocNoteEditionModel>(this, OkClick));
          childBuilder.AddComponentParameter(19, "UserId", UserId);
          // The editor's own buttons are hidden because saving goes through the modal's OK button.
          childBuilder.AddComponentParameter(20, "HideButtons", true);
          childBuilder.AddComponentParameter(21, "HasAssetsTags", false);
          childBuilder.AddComponentParameter(22, "ShowUseInAIDecisionMaking", false);
          childBuilder.AddComponentParameter(23, "FullWidthTags", true);
          childBuilder.AddComponentReferenceCapture(24, value => _noteEditor = (NoteEditor)value);
          childBuilder.CloseComponent();
        }
      }));
      builder.AddComponentReferenceCapture(25, value => _modal = (ModalDialog)value);
      builder.CloseComponent();
      builder.CloseElement();
    }

    /// <summary>
    /// Clearing the state here makes the next opening start from an empty model.
    /// </summary>
    private void OnClosed()
    {
      _shown = false;
      _model = null;
      StateHasChanged();
    }

    public async Task OpenDialog()
    {
      if (_saving || _isOpening)
        return;

      // These values are copied before the await. If the parent changes any of them during the tag
      // lookup, the name belongs to another item and the dialog does not open.
      var expectedUserId = UserId;
      var expectedLinkedItemId = LinkedItemId;
      var expectedLinkedItemType = LinkedItemType;
      var expectedOrgItemId = OrgItemId;
      _isOpening = true;
      try
      {
        var tagName = await GetTagName();
        if (expectedUserId != UserId
          || expectedLinkedItemId != LinkedItemId
          || expectedLinkedItemType != LinkedItemType
          || expectedOrgItemId != OrgItemId)
        {
          return;
        }

        _model = new DocNoteEditionModel();
        //tags, always contains a tag, to the current element which we are
        //using to call doc notes
        DocTag newTag = new()
        {
          Id = LinkedItemId,
          Type = LinkedItemType,
          Name = tagName
        };
        _model.UserId = UserId;
        // Union keeps any existing tags and adds the linked item's tag unless an equal tag is
        // already present.
        _model.Tags = [.. _model.Tags.Union([
          newTag
          ])];
        // The editor must be rendered before the modal opens, so the re-render comes first.
        _shown = true;
        StateHasChanged();
        await _modal!.OpenDialog();
      }
      catch (System.Exception ex)
      {
        // Lookup or opening failures go to the parent and are not rethrown; finally always clears
        // _isOpening.
        await OnError.InvokeAsync(ex);
      }
      finally
      {
        _isOpening = false;
      }
    }

    private async Task<bool> Save(DocNoteEditionModel model)
    {
      try
      {
        // The spinner is disposed when the try block exits, on success or failure.
        await using GlobalSpinner spinner = await JsHelper.ShowSpinner(js, null, false);
        var id = await docNotes.Create(model);
        await OnSuccess.InvokeAsync(id);
        return true;
      }
      catch (System.Exception ex)
      {
        // Returning false leaves the dialog open with its model, so the user can try again.
        await OnError.InvokeAsync(ex);
        return false;
      }
    }

    private async Task OkClick()
    {
      // A null editor makes Validate() != true true, so nothing is saved before the editor is
      // rendered.
      if (_saving || _noteEditor?.Validate() != true || _model is null)
        return;

      _saving = true;
      _modal!.SetInProcess(true);
      try
      {
        var saved = await Save(_model);
        if (!saved)
          return;

        _shown = false;
        _model = null;
        // The model is cleared before closing, and OnClosed then clears it again.
        await _modal.Close();
      }
      finally
      {
        _saving = false;
        _modal!.SetInProcess(false);
      }
    }

    private Task Submit()
    {
      // If the editor is not rendered, OK does nothing.
      return _noteEditor?.SubmitAsync() ?? Task.CompletedTask;
    }

    private async Task<string> GetTagName()
    {
      // Only an OrgUser link with a positive OrgItemId uses the active user's display name. An
      // OrgItemId of null or 0 falls through to the general lookup.
      if (LinkedItemType == DocTagType.OrgUser && OrgItemId is int orgItemId && orgItemId > 0)
        return await GetActiveUserTagName(orgItemId, LinkedItemId);

      return await doc.GetTagName(UserId, LinkedItemType, LinkedItemId);
    }

    private async Task<string> GetActiveUserTagName(int orgItemId, int accountId)
    {
      try
      {
        return await activeUserEdit.GetActiveUserDisplayName(orgItemId, accountId);
      }
      catch
      {
        // Any exception gives a fallback name, for example accountId 42 gives "User #42", so a
        // failed name lookup never stops the dialog from opening.
        return $"User #{accountId}";
      }
    }
  }
}
