/*
 * Shows the audit log of one documentation password in a paged, sortable table, after checking
 * that the user may see that password. OnParametersSetAsync starts an access check whenever the
 * (UserId, PasswordId) pair changes and raises a version counter. BuildRenderTree captures that
 * version and the password id into the table's data callback, and GetLogsAsync fetches rows only
 * while that version is still current. Dispose also raises the version, so replies that arrive
 * after teardown are dropped without updating state or showing a toast. The body shows a spinner
 * while loading, a no-access panel when access is denied, and the table otherwise.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Documentation.Passwords.Components;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components.FormControls.MessageBox;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Dto.Documentation;
using TalleRex.Core.WebPortal.Dto.Documentation.Passwords;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Spinner = TalleRex.Core.WebPortal.Components.FormControls.Spinner;

namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.Passwords;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/documentation/passwords/logs")]
public class Logs : ComponentBase, IDisposable
{
    #region Constants

    /// <summary>
    /// Added as a bare attribute to the HTML elements this class emits, so the page's scoped styles
    /// match them.
    /// </summary>
    private const string CssScope = "b-m4ply0uwsv";

    #endregion Constants

    #region Fields

    private bool _hasAccess;
    private bool _isDisposed;
    private bool _isLoading = true;
    /// <summary>
    /// The pair whose load last started. It is null until the first parameter set, and it lets
    /// repeated parameter sets with the same ids skip reloading.
    /// </summary>
    private (int UserId, int PasswordId)? _loadedContext;
    /// <summary>
    /// Raised for each new context and on Dispose, and async continuations compare their captured
    /// copy with it. For example, loading password A takes version 1 and switching to B takes
    /// version 2; when A's reply arrives, 1 != 2, so it is ignored.
    /// </summary>
    private int _contextVersion;

    #endregion Fields

    #region Properties & Indexers

    [Inject] private IJSRuntime Js { get; set; }
    [Inject] private IDocPasswordsController DocPasswords { get; set; }
    [Inject] private IDocAccessController DocAccess { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "userId")]
    public int UserId { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "passwordId")]
    public int PasswordId { get; set; }

    #endregion Properties & Indexers

    #region Methods

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Captured per render so the table callback stays tied to the password and version current
        // when the table was built, not to later field values.
        var contextVersion = _contextVersion;
        var passwordId = PasswordId;

        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "password-logs-page");
        builder.AddAttribute(2, CssScope);
        builder.OpenComponent<PageContainerExt>(3);
        builder.AddComponentParameter(4, "Control", Control.DocumentationPasswords_Logs);
        builder.AddComponentParameter(5, "CustomIconClass", "brilalin-lock-s");
        builder.AddComponentParameter(6, "ShowSpinner", _isLoading);
        builder.AddComponentParameter(7, "ContainerClass", string.Empty);
        builder.AddComponentParameter(8, "Class", "password-logs-panel");
        builder.AddComponentParameter(9, "BodyClass", "password-logs-body");
        builder.AddAttribute(10, "ChildContent", (RenderFragment)(content => RenderPageContent(content, passwordId, contextVersion)));
        builder.CloseComponent();
        builder.CloseElement();
    }

    private void RenderPageContent(RenderTreeBuilder builder, int passwordId, int contextVersion)
    {
        builder.OpenComponent<PasswordViewTabs>(0);
        builder.AddComponentParameter(1, "ActiveTab", PasswordViewTab.Logs);
        builder.AddComponentParameter(2, "UserId", UserId);
        builder.AddComponentParameter(3, "PasswordId", PasswordId);
        builder.CloseComponent();

        // Loading is checked before access because _hasAccess is reset to false when a load
        // starts; without this order, the no-access panel would flash during every check.
        if (_isLoading)
        {
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "password-logs-loading");
            builder.AddAttribute(6, CssScope);
            builder.OpenComponent<Spinner>(7);
            builder.AddComponentParameter(8, "DisplayLabel", true);
            builder.CloseComponent();
            builder.CloseElement();
            return;
        }

        if (!_hasAccess)
        {
            builder.OpenComponent<HasNoAccess>(9);
            builder.CloseComponent();
            return;
        }

        builder.OpenComponent<SimpleTable<DocLog>>(10);
        builder.AddComponentParameter(11, "ShowInPanel", false);
        // The table calls this for each page, sort or search, always with the password id and
        // version captured in this render.
        builder.AddComponentParameter(12, "PagedData", new Func<SimpleTablePagedFilter, Task<SimpleTablePagedData<DocLog>>>(filter => GetLogsAsync(passwordId, contextVersion, filter)));
        // Newest entries first unless the user picks another sort.
        builder.AddComponentParameter(13, "DefaultOrderByDesc", (Expression<Func<DocLog, object>>)(x => x.CreatedDate));
        builder.AddAttribute(14, "Columns", (RenderFragment)RenderColumns);
        builder.AddAttribute(15, "EmptyTemplate", (RenderFragment)RenderEmptyState);
        // Keying on the version makes a context change dispose the table and build a new one with
        // the new callback, instead of keeping paging state from the previous password.
        builder.SetKey(contextVersion);
        builder.CloseComponent();
    }

    private void RenderColumns(RenderTreeBuilder builder)
    {
        // Column sequences are spaced by 10 because AddColumn uses six numbers each (sequence
        // through sequence+5).
        AddColumn(builder, 0, x => x.UserName, true, true, 210, log => cell =>
        {
            cell.OpenElement(0, "span");
            cell.AddAttribute(1, "class", "password-logs-user");
            cell.AddAttribute(2, "title", log.UserName);
            cell.AddAttribute(3, CssScope);
            cell.AddContent(4, DisplayValue(log.UserName));
            cell.CloseElement();
        });

        AddColumn(builder, 10, x => x.CreatedDate, false, true, 180, log => cell =>
        {
            cell.OpenElement(0, "span");
            cell.AddAttribute(1, "class", "password-logs-date");
            cell.AddAttribute(2, CssScope);
            cell.AddContent(3, FormatDate(log.CreatedDate));
            cell.CloseElement();
            // When the date is null, only the dash from FormatDate appears and no time span is
            // emitted.
            if (log.CreatedDate.HasValue)
            {
                cell.OpenElement(4, "span");
                cell.AddAttribute(5, "class", "password-logs-time");
                cell.AddAttribute(6, CssScope);
                cell.AddContent(7, FormatTime(log.CreatedDate.Value));
                cell.CloseElement();
            }
        });

        AddColumn(builder, 20, x => x.Comment, true, true, 260, log => cell =>
        {
            cell.OpenElement(0, "span");
            cell.AddAttribute(1, "class", "password-logs-comment");
            cell.AddAttribute(2, CssScope);
            cell.AddContent(3, DisplayValue(log.Comment));
            cell.CloseElement();
        });
    }

    /// <summary>
    /// Emits one SimpleColumn using sequence numbers sequence to sequence+5, so consecutive calls
    /// must be at least 6 apart to keep sequence numbers unique.
    /// </summary>
    private static void AddColumn(RenderTreeBuilder builder, int sequence, Expression<Func<DocLog, object>> field, bool searchable, bool sortable, int width, RenderFragment<DocLog> content)
    {
        builder.OpenComponent<SimpleColumn<DocLog>>(sequence);
        builder.AddComponentParameter(sequence + 1, "Field", field);
        builder.AddComponentParameter(sequence + 2, "Searchable", searchable);
        builder.AddComponentParameter(sequence + 3, "Sortable", sortable);
        builder.AddComponentParameter(sequence + 4, "Width", (int?)width);
        builder.AddComponentParameter(sequence + 5, "ChildContent", content);
        builder.CloseComponent();
    }

    private void RenderEmptyState(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "password-logs-empty");
        builder.AddAttribute(2, CssScope);
        builder.OpenElement(3, "img");
        builder.AddAttribute(4, "src", "img/ufo-empty-state.svg");
        // Empty alt text marks the illustration as decorative for screen readers.
        builder.AddAttribute(5, "alt", string.Empty);
        builder.AddAttribute(6, CssScope);
        builder.CloseElement();
        builder.OpenElement(7, "h3");
        builder.AddAttribute(8, CssScope);
        builder.AddContent(9, LocalizationHelper.Localize<Logs>(this, "NoRecords", null));
        builder.CloseElement();
        builder.OpenElement(10, "p");
        builder.AddAttribute(11, CssScope);
        builder.AddContent(12, LocalizationHelper.Localize<Logs>(this, "NoRecordsHint", null));
        builder.CloseElement();
        builder.CloseElement();
    }

    protected override async Task OnParametersSetAsync()
    {
        var context = (UserId, PasswordId);
        // && binds tighter than ||, so this skips when the page is disposed, or when a load has
        // already started for the same UserId and PasswordId.
        if (_isDisposed || _loadedContext.HasValue && _loadedContext.Value.UserId == context.UserId && _loadedContext.Value.PasswordId == context.PasswordId)
        {
            return;
        }

        _loadedContext = context;
        // The new version is taken before any await, so a slower earlier check finds itself stale
        // when it resumes.
        var contextVersion = ++_contextVersion;

        _isLoading = true;
        // Cleared up front so renders during the await never show access granted for the previous
        // password.
        _hasAccess = false;
        try
        {
            var hasAccess = await DocAccess.HasDocumentationAccess(DocItemType.Password, context.PasswordId);
            if (IsCurrentContext(contextVersion))
            {
                _hasAccess = hasAccess;
            }
        }
        catch (Exception ex)
        {
            if (IsCurrentContext(contextVersion))
            {
                // Only errors from the latest context are shown. _hasAccess stays false, so once
                // loading ends the no-access panel appears.
                await ErrorHelper.ToastError(Js, ex);
            }
        }
        finally
        {
            // An older load that finishes late must not hide the spinner of a newer one still
            // running.
            if (IsCurrentContext(contextVersion))
            {
                _isLoading = false;
            }
        }
    }

    private async Task<SimpleTablePagedData<DocLog>> GetLogsAsync(int passwordId, int contextVersion, SimpleTablePagedFilter filter)
    {
        // Returns an empty page without calling the server when the context has changed, the page
        // is disposed or access was not granted.
        if (!IsCurrentContext(contextVersion) || !_hasAccess)
        {
            return new SimpleTablePagedData<DocLog> { Data = [] };
        }

        try
        {
            // The table filter is converted to the server DTO, and the server response is wrapped
            // in the table's paged shape.
            var result = await TableDataHelper.ForSimpleTable(DocPasswords.GetLogs(passwordId, TableDataHelper.ToDto(filter)));
            // If the context changed during the await, the result is discarded and the empty page
            // below is returned.
            if (IsCurrentContext(contextVersion))
            {
                return result;
            }
        }
        catch (Exception ex)
        {
            if (IsCurrentContext(contextVersion))
            {
                await ErrorHelper.ToastError(Js, ex);
            }
        }

        return new SimpleTablePagedData<DocLog> { Data = [] };
    }

    /// <summary>
    /// Always false after Dispose, whatever version is passed.
    /// </summary>
    private bool IsCurrentContext(int contextVersion) => !_isDisposed && contextVersion == _contextVersion;

    public void Dispose()
    {
        // Raising the version as well makes every captured version stale, so pending access checks
        // and log fetches drop their results.
        _isDisposed = true;
        _contextVersion++;
        _hasAccess = false;
    }

    /// <summary>
    /// Null, empty or whitespace-only text shows as an em dash.
    /// </summary>
    private static string DisplayValue(string value) => string.IsNullOrWhiteSpace(value) ? "—" : value;

    /// <summary>
    /// ToLocalTime treats an Unspecified-kind value as UTC. "d" gives the short date pattern of the
    /// current culture.
    /// </summary>
    private static string FormatDate(DateTime? value) => value is null ? "—" : value.Value.ToLocalTime().ToString("d", System.Globalization.CultureInfo.CurrentCulture);

    /// <summary>
    /// "T" gives the long time pattern, with seconds in most cultures. The value is converted to
    /// local time in the same way as the date.
    /// </summary>
    private static string FormatTime(DateTime value) => value.ToLocalTime().ToString("T", System.Globalization.CultureInfo.CurrentCulture);

    #endregion Methods
}
