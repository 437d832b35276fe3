/*
 * Shows a table of the notes linked to one item, identified by user, item id and item type, and
 * lets the user link existing notes to it, unlink or delete them, or create a new one. Every async
 * path captures `_contextVersion`, and option loads also capture `_optionsVersion`; after each
 * await, `IsCurrent` and the option counter decide whether the result may still touch component
 * state. Link, unlink and delete all run through `Mutate`, which asks for confirmation, shows a
 * spinner, runs the call, shows a success toast and reloads the table. Note labels are turned into
 * plain text by parsing the note HTML with AngleSharp.
 */
using AngleSharp;
using AngleSharp.Dom;
using AngleSharp.Html.Parser;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Pages.Documentation.Components;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Documentation;
using TalleRex.Core.WebPortal.Dto.Documentation.Notes;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using Microsoft.JSInterop;
using System.Globalization;

namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.Notes.Components;

[Layout(typeof(MainLayout))]
public partial class LinkedNotes : ComponentBase, IDisposable
{
    [Parameter]
    [SupplyParameterFromQuery(Name = "userId")]
    public int UserId { get; set; }

    [Parameter, EditorRequired]
    public int LinkedItemId { get; set; }

    [Parameter, EditorRequired]
    public DocTagType LinkedItemType { get; set; }

    [Parameter, EditorRequired]
    public string Title { get; set; }

    [Parameter, EditorRequired]
    public string IconClass { get; set; }

    [Parameter]
    public bool ShowInPanel { get; set; } = true;

    [Parameter]
    public string EditPage { get; set; }

    [Parameter]
    public string ViewPage { get; set; }

    [Parameter]
    public EventCallback<int> OnNoteCreated { get; set; }

    [Parameter]
    public EventCallback<int> OnNoteDeleted { get; set; }

    private ModalDialog? _linkNotesModal;
    private LinkedNoteCreationModal? _createNodeModal;
    private SimpleTable<DocNoteRow>? _table;
    /// <summary>
    /// Holds the parameter triple that state was last reset for. It stays null until the first
    /// parameter set, so the first call to `OnParametersSetAsync` always resets.
    /// </summary>
    private (int UserId, int LinkedItemId, DocTagType LinkedItemType)? _loadedContext;
    /// <summary>
    /// Incremented on each context change and in `Dispose`. An async method captures it before
    /// awaiting and drops its result if the value has changed.
    /// </summary>
    private int _contextVersion;
    /// <summary>
    /// A separate counter for dropdown option loads. It is bumped by each new load, by closing the
    /// dialog, by a context change and by `Dispose`, so a stale load neither fills the options nor
    /// clears the loading flag.
    /// </summary>
    private int _optionsVersion;
    private bool _disposed;
    /// <summary>
    /// Allows one mutation at a time. It also blocks opening the link dialog and creating a note.
    /// </summary>
    private bool _isMutating;
    private bool _loadFailed;
    private bool _linkDialogOpen;
    private bool _isLoadingOptions;
    private bool _optionsLoadFailed;
    private IReadOnlyList<int> _selectedNoteIds = Array.Empty<int>();
    private List<DropdownSelectorItem<int>> _noteOptions = new();

    private (int UserId, int LinkedItemId, DocTagType LinkedItemType) ContextKey =>
        (UserId, LinkedItemId, LinkedItemType);

    protected override async Task OnParametersSetAsync()
    {
        // Blazor calls this on every parent render. Tuple equality skips the reset when only
        // `Title`, `IconClass` or similar parameters changed.
        if (_loadedContext == ContextKey)
            return;

        _loadedContext = ContextKey;
        // The pre-increment makes the captured value the new one, e.g. the first load moves the
        // counter from 0 to 1.
        var version = ++_contextVersion;
        _optionsVersion++;
        // Clears the flag directly, because a mutation still running for the old context skips its
        // own reset in `finally` once its version is stale.
        _isMutating = false;
        _loadFailed = false;
        _linkDialogOpen = false;
        _isLoadingOptions = false;
        _optionsLoadFailed = false;
        _selectedNoteIds = Array.Empty<int>();
        _noteOptions = new();

        try
        {
            // The availability result only produces a toast when unavailable and a message exists.
            // It does not stop the component from rendering.
            AvailabilityStatus status = await docNotes.GetAvailabilityStatus(UserId);
            if (IsCurrent(version) && !status.IsAvailable && !string.IsNullOrWhiteSpace(status.Message))
            {
                await JsHelper.ToastError(js, status.Message, null, 5000);
            }
        }
        catch (Exception ex)
        {
            if (IsCurrent(version))
            {
                await ErrorHelper.ToastError(js, ex, null, 5000);
            }
        }
    }

    private bool IsCurrent(int version) => !_disposed && version == _contextVersion;

    /// <summary>
    /// Null yields an empty string; otherwise the value is converted to local time and formatted
    /// with the general "G" pattern of the current culture.
    /// </summary>
    private static string FormatDate(DateTime? value)
        => value?.ToLocalTime().ToString("G", CultureInfo.CurrentCulture) ?? string.Empty;

    private Task Unlink(int noteId)
    {
        // Captures the context when the user clicks, so the unlink targets the item that was on
        // screen then.
        var (userId, linkedItemId, linkedItemType) = ContextKey;
        return Mutate(
            LocalizationHelper.Localize<LinkedNotes>(this, "UnlinkConfirm"),
            "fal fa-unlink",
            () => docLinkedNotes.UnlinkNote(userId, linkedItemId, linkedItemType, noteId));
    }

    private Task Delete(int noteId, string title)
    {
        return Mutate(
            string.Format(CultureInfo.CurrentCulture, LocalizationHelper.Localize<LinkedNotes>(this, "ConfirmDelete"), GetNoteLabel(title)),
            "brilalin-trash",
            async () =>
            {
                // The parent callback runs before the delete call. If it throws, the delete is not
                // attempted and `Mutate` shows the error.
                await OnNoteDeleted.InvokeAsync(noteId);
                await docNotes.Delete(noteId);
            });
    }

    private async Task Mutate(string confirmation, string iconClass, Func<Task> action, bool closeLinkDialog = false)
    {
        if (_isMutating || _disposed)
            return;

        var version = _contextVersion;
        _isMutating = true;
        try
        {
            // A declined confirmation returns early, and `finally` still clears `_isMutating`.
            if (!await JsHelper.Confirm(js, confirmation, iconClass) || !IsCurrent(version))
                return;

            // The spinner is disposed when the try block exits, including early returns and
            // exceptions.
            await using GlobalSpinner spinner = await JsHelper.ShowSpinner(js);
            if (!IsCurrent(version))
                return;

            await action.Invoke();
            if (!IsCurrent(version))
                return;

            // The link dialog closes only after the action succeeded.
            if (closeLinkDialog)
                await _linkNotesModal!.Close();

            await JsHelper.ToastSuccess(js, null, null, 5000);
            await Reload();
        }
        catch (Exception ex)
        {
            if (IsCurrent(version))
                await ErrorHelper.ToastError(js, ex, null, 5000);
        }
        finally
        {
            // Skipped when stale. After a context change `OnParametersSetAsync` has already
            // cleared the flag; after disposal it no longer matters.
            if (IsCurrent(version))
                _isMutating = false;
        }
    }

    private async Task OpenLinkNotes()
    {
        if (_isMutating || _disposed || _linkDialogOpen)
            return;

        var version = _contextVersion;
        _selectedNoteIds = Array.Empty<int>();
        _noteOptions = new();
        _optionsLoadFailed = false;
        _isLoadingOptions = true;
        _linkDialogOpen = true;
        // Renders the empty, loading state before the dialog opens.
        StateHasChanged();

        await _linkNotesModal!.OpenDialog();
        // The dialog may have been closed while it was opening, because `OnLinkDialogClosed`
        // clears `_linkDialogOpen`.
        if (!IsCurrent(version) || !_linkDialogOpen)
            return;

        await LoadNoteOptions();
    }

    private async Task LoadNoteOptions()
    {
        if (!_linkDialogOpen || _disposed)
            return;

        var version = _contextVersion;
        // Taking a new number invalidates any option load still in flight.
        var optionsVersion = ++_optionsVersion;
        _isLoadingOptions = true;
        _optionsLoadFailed = false;
        StateHasChanged();

        try
        {
            // Requests one page of up to 999 notes, so only that page can be offered for linking.
            var notes = await docNotes.GetNotes(new DocNoteTablePagedFilter
            {
                UserId = UserId,
                PageIndex = 0,
                PageSize = 999,
            });

            if (!IsCurrent(version) || optionsVersion != _optionsVersion || !_linkDialogOpen)
                return;

            // Only notes the user has access to are listed, each with its plain-text label.
            _noteOptions = notes.Data
                .Where(note => note.Access == DocRowAccessType.HasAccess)
                .Select(note => new DropdownSelectorItem<int>(note.Id, GetNoteLabel(note.Note)))
                .ToList();
        }
        catch (Exception ex)
        {
            if (IsCurrent(version) && optionsVersion == _optionsVersion && _linkDialogOpen)
            {
                _optionsLoadFailed = true;
                await ErrorHelper.ToastError(js, ex, null, 5000);
            }
        }
        finally
        {
            if (IsCurrent(version) && optionsVersion == _optionsVersion)
            {
                _isLoadingOptions = false;
                StateHasChanged();
            }
        }
    }

    private Task LinkNotes()
    {
        // Linking needs loaded options, no load failure, at least one selection and an open
        // dialog.
        if (_isLoadingOptions || _optionsLoadFailed || _selectedNoteIds.Count == 0 || !_linkDialogOpen)
            return Task.CompletedTask;

        var (userId, linkedItemId, linkedItemType) = ContextKey;
        // Tags are built from the current options, so a selected id missing from them is dropped.
        // The label becomes the tag name.
        var tags = _noteOptions
            .Where(note => _selectedNoteIds.Contains(note.Key))
            .Select(note => new DocTag { Id = note.Key, Name = note.Label, Type = DocTagType.Note })
            .ToArray();
        if (tags.Length == 0)
            return Task.CompletedTask;

        return Mutate(
            LocalizationHelper.Localize<LinkedNotes>(this, "LinkConfirm"),
            "fal fa-link",
            () => docLinkedNotes.LinkNotes(userId, linkedItemId, linkedItemType, tags),
            closeLinkDialog: true);
    }

    private void OnLinkDialogClosed()
    {
        _linkDialogOpen = false;
        // Invalidates a pending load so it cannot repopulate the closed dialog.
        _optionsVersion++;
        _isLoadingOptions = false;
        _optionsLoadFailed = false;
        _noteOptions = new();
        _selectedNoteIds = Array.Empty<int>();
    }

    private static string GetNoteLabel(string note)
    {
        using IDocument document = new HtmlParser().ParseDocument(note ?? string.Empty);
        // `ToArray` takes a snapshot, so removing nodes does not disturb the live query result.
        foreach (var unsupportedNode in document.QuerySelectorAll("script, style, template, noscript").ToArray())
        {
            unsupportedNode.Remove();
        }

        // Pads block elements with spaces so text from neighboring blocks does not run together,
        // e.g. "<p>a</p><p>b</p>" gives "a b" instead of "ab".
        foreach (var block in document.QuerySelectorAll("p, div, br, li, h1, h2, h3, h4, h5, h6, tr, td, th, blockquote, pre, hr, section, article").ToArray())
        {
            block.Parent?.InsertBefore(document.CreateTextNode(" "), block);
            // When `NextSibling` is null, DOM `insertBefore` appends at the end of the parent.
            block.Parent?.InsertBefore(document.CreateTextNode(" "), block.NextSibling);
        }

        var text = document.Body?.TextContent ?? string.Empty;
        // A null separator array splits on any whitespace. Removing empty entries and joining with
        // single spaces collapses runs, e.g. " a \n  b " becomes "a b".
        return string.Join(" ", text.Split((char[]?)null, StringSplitOptions.RemoveEmptyEntries));
    }

    private Task CreateNote()
    {
        if (_isMutating)
            return Task.CompletedTask;

        // The modal reports its outcome through `OnCreationSuccess` or `OnCreationError`.
        return _createNodeModal!.OpenDialog();
    }

    private Task Reload()
    {
        if (_disposed || _table is null)
            return Task.CompletedTask;

        return _table.Reload(true);
    }

    private async Task OnCreationSuccess(int noteId)
    {
        if (_disposed)
            return;

        await JsHelper.ToastSuccess(js);
        await OnNoteCreated.InvokeAsync(noteId);
        // The new note is shown only after the parent has handled the creation callback and the
        // table reloads.
        await Reload();
    }

    private Task OnCreationError(Exception ex)
        => _disposed ? Task.CompletedTask : ErrorHelper.ToastError(js, ex, null, 5000);

    private string GetEditPage(int id)
    {
        // `EditPage` is used as a composite format string, with `{0}` replaced by the note id in
        // invariant culture.
        if (!string.IsNullOrEmpty(EditPage))
            return string.Format(CultureInfo.InvariantCulture, EditPage, id);

        var queryParams = new QueryParams
        {
            { QueryParam.DocumentationNotes_NoteId, $"{id}" },
        };
        // Without `EditPage`, falls back to the notes edit control URL for the current user, with
        // the note id as a query parameter.
        return UrlInfo.BuildUrl(Control.DocumentationNotes_Edit, UserId, queryParams: queryParams);
    }

    private async Task<SimpleTablePagedData<DocNoteRow>> GetNotesAsync(SimpleTablePagedFilter filter)
    {
        var version = _contextVersion;
        // The context is captured before the await, so the request and the staleness check refer
        // to the same item.
        var context = ContextKey;
        // Reset on every fetch, so a successful reload clears an earlier failure.
        _loadFailed = false;

        try
        {
            var data = await TableDataHelper.ForSimpleTable(docLinkedNotes.GetNotes(context.UserId, context.LinkedItemId, context.LinkedItemType, TableDataHelper.ToDto(filter)));
            if (IsCurrent(version))
                return data;
        }
        catch (Exception ex)
        {
            if (IsCurrent(version))
            {
                _loadFailed = true;
                await ErrorHelper.ToastError(js, ex, null, 5000);
            }
        }

        // Reached on failure or when the result is stale. The table gets an empty page instead of
        // another item's notes.
        return new SimpleTablePagedData<DocNoteRow> { Data = Array.Empty<DocNoteRow>() };
    }

    public void Dispose()
    {
        // Bumping both counters makes every pending continuation see itself as stale, so none of
        // them touches state after disposal.
        _disposed = true;
        _contextVersion++;
        _optionsVersion++;
    }
}
