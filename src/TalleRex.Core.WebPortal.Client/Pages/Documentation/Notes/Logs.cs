/*
 * Shows the change log of one documentation note as a paged, sortable and searchable table, after
 * checking that the current user may read documentation for that note. The note and user come from
 * the query string. OnParametersSetAsync runs the access check once for each new (UserId, NoteId)
 * pair and bumps a version counter. BuildRenderTree then shows a spinner, a no-access panel or the
 * table. The table pulls pages through GetLogsAsync, and every async result is checked against the
 * counter so that answers for an earlier note, or arriving after Dispose, are dropped.
 */
namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.Notes;
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.MessageBox;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Shared.Consts;
using Controllers.Documentation;
using Dto.Auth;
using Dto.Common;
using Dto.Documentation;
using Dto.Documentation.Notes;
using Helpers;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Base.Access;
using Services;
using Shared;
using Shared.FormGroups;
using TalleRex.Core.WebPortal.Shared.Helpers;
using static Helpers.TableDataHelper;

[Authorize]
[Route("/documentation/notes/logs")]
[Layout(typeof(global::TalleRex.Core.WebPortal.Client.Shared.MainLayout))]
public class Logs : ComponentBase, IDisposable
{
    [Inject] private IconsService Icons { get; set; } = null!;
    [Inject] private IJSRuntime Js { get; set; } = null!;
    [Inject] private IDocNotesController DocNotes { get; set; } = null!;
    [Inject] private IDocAccessController DocAccess { get; set; } = null!;

    /// <summary>
    /// Starts true so the first render shows the spinner instead of the no-access panel while the
    /// access check is still running.
    /// </summary>
    private bool _isLoading = true;
    private bool _hasAccess;
    /// <summary>
    /// Chooses the empty-table text: a load failure shows the failure hint and a retry button
    /// instead of the plain no-records message.
    /// </summary>
    private bool _loadFailed;
    /// <summary>
    /// Set by the reference capture once the table is rendered; Reload needs it and does nothing
    /// while it is null.
    /// </summary>
    private ISimpleTable? _table;

    private bool _isDisposed;
    /// <summary>
    /// The last (UserId, NoteId) pair whose access check was started; null before the first
    /// parameter set, so the first call always loads.
    /// </summary>
    private (int UserId, int NoteId)? _loadedContext;
    /// <summary>
    /// Generation counter, raised for each new context and on Dispose; async work captures its
    /// value and acts only if it still matches.
    /// </summary>
    private int _contextVersion;

    /// <summary>
    /// Passed to the tabs and part of the context key, but neither the access check nor the log
    /// query uses it.
    /// </summary>
    [Parameter, SupplyParameterFromQuery(Name = "userId")]
    public int UserId { get; set; }

    [Parameter, SupplyParameterFromQuery(Name = "noteId")]
    public int NoteId { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Snapshots taken per render, so the PagedData delegate built here keeps asking for the
        // note and generation it was rendered for, even if the fields change before the table
        // calls it.
        var contextVersion = _contextVersion;
        var noteId = NoteId;

        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "note-logs-page");
        builder.OpenComponent<Shared.Authorize>(2);
        builder.AddComponentParameter(3, "Control", Control.DocumentationNotes_Logs);
        builder.AddComponentParameter(4, "Access", (AuthAccessType?)AuthAccessType.Read);
        builder.AddAttribute(5, "ChildContent", (RenderFragment<RoleAccessTypeUi>)(permission => authBuilder =>
        {
            authBuilder.OpenComponent<PageContainerExt>(6);
            authBuilder.AddComponentParameter(7, "Control", Control.DocumentationNotes_Logs);
            authBuilder.AddComponentParameter(8, "AccessControl", Control.DocumentationNotes_Logs);
            authBuilder.AddComponentParameter(9, "Access", (AuthAccessType?)AuthAccessType.Read);
            authBuilder.AddComponentParameter(10, "CustomIconClass", Icons.Class(IconUi.TimeHistory, IconSize.Large));
            authBuilder.AddComponentParameter(11, "ContainerClass", "");
            authBuilder.AddAttribute(12, "ChildContent", (RenderFragment)(pageBuilder =>
            {
                pageBuilder.OpenComponent<Components.NoteViewTabs>(13);
                pageBuilder.AddComponentParameter(14, "ActiveTab", NoteViewTab.Logs);
                pageBuilder.AddComponentParameter(15, "UserId", UserId);
                pageBuilder.AddComponentParameter(16, "NoteId", NoteId);
                pageBuilder.CloseComponent();

                // The table appears only when the check has finished and granted access; a failed
                // check leaves _hasAccess false, so it also ends in the no-access panel.
                if (!_isLoading && _hasAccess)
                {
                    pageBuilder.OpenComponent<SimpleTable<DocLog>>(17);
                    pageBuilder.AddComponentParameter(18, "ShowInPanel", false);
                    pageBuilder.AddComponentParameter(19, "Title", Control.DocumentationNotes_Logs.Title);
                    pageBuilder.AddComponentParameter(20, "IconClass", Icons.Class(IconUi.TimeHistory, IconSize.Large));
                    pageBuilder.AddComponentParameter(21, "PagedData",
                        new Func<SimpleTablePagedFilter, Task<SimpleTablePagedData<DocLog>>>(filter => GetLogsAsync(noteId, contextVersion, filter)));
                    // Without a user sort the log is listed newest first.
                    pageBuilder.AddComponentParameter(22, "DefaultOrderByDesc", (Expression<Func<DocLog, object>>)(x => x.CreatedDate));
                    pageBuilder.AddComponentParameter(23, "SeparateResponsiveControl", true);
                    pageBuilder.AddAttribute(24, "Columns", (RenderFragment)(columns =>
                    {
                        columns.OpenComponent<SimpleColumn<DocLog>>(25);
                        columns.AddComponentParameter(26, "Field", (Expression<Func<DocLog, object>>)(x => x.UserName));
                        columns.AddComponentParameter(27, "Sortable", true);
                        columns.AddComponentParameter(28, "Searchable", true);
                        columns.AddComponentParameter(29, "Width", (int?)210);
                        columns.AddAttribute(30, "Template", (RenderFragment<DocLog>)(log => cell =>
                        {
                            cell.OpenElement(31, "span");
                            cell.AddAttribute(32, "class", "note-logs-user");
                            cell.AddContent(33, DisplayValue(log.UserName));
                            cell.CloseElement();
                        }));
                        columns.CloseComponent();

                        columns.OpenComponent<SimpleColumn<DocLog>>(34);
                        columns.AddComponentParameter(35, "Field", (Expression<Func<DocLog, object>>)(x => x.CreatedDate));
                        columns.AddComponentParameter(36, "Sortable", true);
                        columns.AddComponentParameter(37, "Width", (int?)180);
                        columns.AddAttribute(38, "Template", (RenderFragment<DocLog>)(log => cell =>
                        {
                            cell.OpenElement(39, "span");
                            cell.AddAttribute(40, "class", "note-logs-date");
                            cell.AddContent(41, FormatDate(log.CreatedDate));
                            cell.CloseElement();

                            // The time line is added only for dated entries; for a missing date
                            // FormatDate already shows a dash.
                            if (log.CreatedDate.HasValue)
                            {
                                cell.OpenElement(42, "span");
                                cell.AddAttribute(43, "class", "note-logs-time");
                                cell.AddContent(44, FormatTime(log.CreatedDate.Value));
                                cell.CloseElement();
                            }
                        }));
                        columns.CloseComponent();

                        columns.OpenComponent<SimpleColumn<DocLog>>(45);
                        columns.AddComponentParameter(46, "Field", (Expression<Func<DocLog, object>>)(x => x.Comment));
                        columns.AddComponentParameter(47, "Sortable", true);
                        columns.AddComponentParameter(48, "Searchable", true);
                        columns.AddComponentParameter(49, "Width", (int?)260);
                        columns.AddAttribute(50, "Template", (RenderFragment<DocLog>)(log => cell =>
                        {
                            cell.OpenElement(51, "span");
                            cell.AddAttribute(52, "class", "note-logs-comment");
                            cell.AddContent(53, DisplayValue(log.Comment));
                            cell.CloseElement();
                        }));
                        columns.CloseComponent();
                    }));
                    pageBuilder.AddAttribute(54, "EmptyTemplate", (RenderFragment)(empty =>
                    {
                        empty.OpenElement(55, "div");
                        empty.AddAttribute(56, "class", "note-logs-empty");
                        empty.AddMarkupContent(57, "<img src=\"img/ufo-empty-state.svg\" alt>");
                        empty.OpenElement(58, "h3");
                        empty.AddContent(59, LocalizationHelper.Localize(this, _loadFailed ? "LoadFailed" : "NoRecords"));
                        empty.CloseElement();
                        empty.OpenElement(60, "p");
                        empty.AddContent(61, LocalizationHelper.Localize(this, _loadFailed ? "LoadFailedHint" : "NoRecordsHint"));
                        empty.CloseElement();

                        // The retry button exists only after a failed page load, and its click
                        // calls Reload on the captured table.
                        if (_loadFailed)
                        {
                            empty.OpenComponent<Button>(62);
                            empty.AddComponentParameter(63, "Access", (AuthAccessType?)AuthAccessType.Read);
                            empty.AddComponentParameter(64, "Style", ButtonStyle.Secondary);
                            empty.AddComponentParameter(65, "IconClass", Icons.Class(IconUi.Refresh, IconSize.Large));
                            empty.AddComponentParameter(66, "OnClick", EventCallback.Factory.Create(this, Reload));
                            empty.AddAttribute(67, "ChildContent", (RenderFragment)(button =>
                            {
                                button.AddContent(68, LocalizationHelper.Localize(this, "Retry"));
                            }));
                            empty.CloseComponent();
                        }

                        empty.CloseElement();
                    }));
                    // Keying by generation makes Blazor replace the table component when the note
                    // changes, instead of reusing the old instance with its old pages and
                    // delegate.
                    pageBuilder.SetKey(contextVersion);
                    pageBuilder.AddComponentReferenceCapture(69, value => _table = (ISimpleTable)value);
                    pageBuilder.CloseComponent();
                }
                else
                {
                    pageBuilder.OpenElement(70, "div");
                    pageBuilder.AddAttribute(71, "class", "note-logs-state");

                    if (_isLoading)
                    {
                        pageBuilder.OpenComponent<Spinner>(72);
                        pageBuilder.AddComponentParameter(73, "DisplayLabel", true);
                        pageBuilder.CloseComponent();
                    }
                    else
                    {
                        pageBuilder.OpenComponent<HasNoAccess>(74);
                        pageBuilder.CloseComponent();
                    }

                    pageBuilder.CloseElement();
                }
            }));
            authBuilder.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseElement();
    }

    protected override async Task OnParametersSetAsync()
    {
        var context = (UserId, NoteId);

        // Blazor calls this on every parameter update, including parent re-renders; the check
        // stops work after disposal and skips a repeat access check for the pair already loaded.
        if (_isDisposed || (_loadedContext.HasValue &&
            _loadedContext.Value.UserId == context.UserId &&
            _loadedContext.Value.NoteId == context.NoteId))
        {
            return;
        }

        // Recorded before the first await, so a parameter update arriving during the check with
        // the same pair is skipped.
        _loadedContext = context;
        // For example, the first note gets generation 1; switching to another note makes it 2, and
        // a late answer from the first check compares 1 with 2 and is ignored.
        var contextVersion = ++_contextVersion;

        // Reset before awaiting, so the render during the check shows the spinner and hides any
        // table of the previous note.
        _isLoading = true;
        _hasAccess = false;
        _loadFailed = false;

        try
        {
            var hasAccess = await DocAccess.HasDocumentationAccess(DocItemType.Note, context.NoteId);
            if (IsCurrentContext(contextVersion))
                _hasAccess = hasAccess;
        }
        catch (Exception ex)
        {
            // A failed check is reported only for the current context; access stays false, so the
            // page shows the no-access panel.
            if (IsCurrentContext(contextVersion))
                await ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            // A stale call must not clear the loading flag that a newer call has set.
            if (IsCurrentContext(contextVersion))
                _isLoading = false;
        }
    }

    /// <summary>
    /// Table data source: returns an empty page when the context is stale or access was not
    /// granted, otherwise queries the note's logs with the table's filter converted to the DTO
    /// form.
    /// </summary>
    private async Task<SimpleTablePagedData<DocLog>> GetLogsAsync(int noteId, int contextVersion, SimpleTablePagedFilter filter)
    {
        if (!IsCurrentContext(contextVersion) || !_hasAccess)
            return new SimpleTablePagedData<DocLog> { Data = Array.Empty<DocLog>() };

        try
        {
            // Cleared before each fetch so that a successful retry switches the empty template
            // back from the failure message.
            _loadFailed = false;

            var result = await DocNotes
                .GetLogs(noteId, filter.ToDto())
                .ForSimpleTable();

            // A result for an older generation is dropped and the method falls through to an empty
            // page.
            if (IsCurrentContext(contextVersion))
                return result;
        }
        catch (Exception ex)
        {
            // Only failures of the current context mark the load as failed and toast, so an error
            // from an abandoned note changes nothing on screen.
            if (IsCurrentContext(contextVersion))
            {
                _loadFailed = true;
                await ErrorHelper.ToastError(Js, ex);
            }
        }

        return new SimpleTablePagedData<DocLog> { Data = Array.Empty<DocLog>() };
    }

    /// <summary>
    /// True only while the component is live and the captured generation is still the newest.
    /// </summary>
    private bool IsCurrentContext(int contextVersion) => !_isDisposed && contextVersion == _contextVersion;

    private Task Reload()
    {
        // Does nothing after disposal, without access or before the table has been rendered and
        // captured.
        if (_isDisposed || !_hasAccess || _table is null)
            return Task.CompletedTask;

        return _table.Reload(false);
    }

    public void Dispose()
    {
        _isDisposed = true;
        // Raising the generation makes every pending callback fail IsCurrentContext, and clearing
        // access makes any later GetLogsAsync call return an empty page.
        _contextVersion++;
        _hasAccess = false;
    }

    /// <summary>
    /// Null, empty and whitespace-only values all show as a dash, so blank cells stay visible.
    /// </summary>
    private static string DisplayValue(string? value) =>
        string.IsNullOrWhiteSpace(value) ? "—" : value;

    private static string FormatDate(DateTime? value)
    {
        if (!value.HasValue)
            return "—";

        var localValue = value.Value;

        // ToLocalTime leaves a value of Local kind as it is and treats Utc or Unspecified values
        // as UTC when converting.
        localValue = localValue.ToLocalTime();

        // The "d" format is the current culture's short date pattern.
        return localValue.ToString("d", System.Globalization.CultureInfo.CurrentCulture);
    }

    /// <summary>
    /// Called only with dated entries; "T" is the current culture's long time pattern, applied
    /// after the same local-time conversion as the date.
    /// </summary>
    private static string FormatTime(DateTime value) =>
        value.ToLocalTime().ToString("T", System.Globalization.CultureInfo.CurrentCulture);
}
