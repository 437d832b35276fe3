/*
 * Code-behind for a Blazor component that lists the passwords linked to one documentation item and
 * lets the user link existing passwords, unlink, delete or create them. When the user, item or
 * item type parameters change, it resets all state and checks availability; the table pulls rows
 * through GetPasswordsAsync. Every change goes through Mutate, which asks for confirmation, shows
 * a spinner, shows a success toast and reloads the table. Each async method captures
 * _contextVersion and, after every await, stops if the context changed or the component was
 * disposed. _optionsVersion does the same for loading options in the link dialog.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Documentation;
using TalleRex.Core.WebPortal.Dto.Documentation.Passwords;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using Microsoft.JSInterop;
using Consts = TalleRex.Core.WebPortal.Shared.Consts;

namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.Passwords.Components;

/// <summary>
/// Displays passwords linked to a documentation item and provides shared password actions.
/// </summary>
public partial class LinkedPasswords : IDisposable
{
    [Inject]
    private IconsService Icons { get; set; } = null!;

    [Inject]
    private IJSRuntime Js { get; set; } = null!;

    [Inject]
    private IDocPasswordsController DocPasswords { get; set; } = null!;

    [Inject]
    private IDocLinkedPasswordsController DocLinkedPasswords { get; set; } = null!;

    /// <summary>
    /// Gets or sets the authorized user ID.
    /// </summary>
    [Parameter, EditorRequired]
    public int UserId { get; set; }

    /// <summary>
    /// Gets or sets the linked item ID.
    /// </summary>
    [Parameter, EditorRequired]
    public int LinkedItemId { get; set; }

    /// <summary>
    /// Gets or sets the linked item type.
    /// </summary>
    [Parameter, EditorRequired]
    public DocTagType LinkedItemType { get; set; }

    /// <summary>
    /// Gets or sets the panel title.
    /// </summary>
    [Parameter, EditorRequired]
    public string Title { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the panel icon class.
    /// </summary>
    [Parameter, EditorRequired]
    public string IconClass { get; set; } = null!;

    /// <summary>
    /// Gets or sets whether to show the content in a panel.
    /// </summary>
    [Parameter]
    public bool ShowInPanel { get; set; } = true;

    /// <summary>
    /// Gets or sets the optional content rendered in the panel header.
    /// </summary>
    [Parameter]
    public RenderFragment? HeaderContent { get; set; }

    /// <summary>
    /// Context for which state was last reset; null until the first parameter set, so the first
    /// call always runs the availability check.
    /// </summary>
    private (int UserId, int ItemId, DocTagType ItemType)? _loadedContext;
    /// <summary>
    /// Incremented on each context change and on Dispose; pending work compares its captured value
    /// through IsCurrent.
    /// </summary>
    private int _contextVersion;
    /// <summary>
    /// Bumped by each options load, dialog close, context change and Dispose, so only the newest
    /// options load may write its result.
    /// </summary>
    private int _optionsVersion;
    private IReadOnlyList<int> _passwordsToLink = Array.Empty<int>();
    /// <summary>
    /// Options for the link dialog: passwords the user can access that are not yet linked to this
    /// item.
    /// </summary>
    private List<DropdownSelectorItem<int>> _passwordOptions = new();
    private bool _disposed;
    private bool _isCheckingAvailability;
    private bool _isAvailable;
    /// <summary>
    /// Blocks a second mutation and the opening of the link and create dialogs while one is
    /// running.
    /// </summary>
    private bool _isMutating;
    private bool _loadFailed;

    private bool _linkDialogOpen;
    private bool _isLoadingOptions;
    private bool _optionsLoadFailed;

    private SimpleTable<DocPasswordRow>? _table;
    private ModalDialog _linkPasswordsModal = null!;
    private LinkedPasswordCreationModal _createPasswordModal = null!;

    private (int UserId, int ItemId, DocTagType ItemType) ContextKey =>
        (UserId, LinkedItemId, LinkedItemType);

    /// <summary>
    /// False once the component is disposed or the context has changed since the version was
    /// captured.
    /// </summary>
    private bool IsCurrent(int version) => !_disposed && version == _contextVersion;

    /// <summary>
    /// Checks access and environment availability when link context changes.
    /// </summary>
    protected override async Task OnParametersSetAsync()
    {
        // Blazor calls this on every parameter set, including parent re-renders with the same
        // values; skipping unchanged tuples keeps an open dialog and its selections intact.
        if (_loadedContext.HasValue && _loadedContext.Value == ContextKey) return;

        _loadedContext = ContextKey;
        // Capturing the incremented version makes every continuation started under the previous
        // context stale.
        var version = ++_contextVersion;
        _optionsVersion++;
        _isCheckingAvailability = true;
        // Link and create stay disabled while the check runs and after it fails, because only a
        // successful check sets this to true.
        _isAvailable = false;
        _isMutating = false;
        _loadFailed = false;
        _linkDialogOpen = false;
        _isLoadingOptions = false;
        _optionsLoadFailed = false;
        _passwordsToLink = Array.Empty<int>();
        _passwordOptions = new List<DropdownSelectorItem<int>>();
        try
        {
            var availability = await DocPasswords.GetAvailabilityStatus(UserId);
            // The result belongs to an older context if parameters changed during the await, so it
            // is dropped.
            if (!IsCurrent(version)) return;

            _isAvailable = availability.IsAvailable;
            if (!availability.IsAvailable && !string.IsNullOrWhiteSpace(availability.Message))
                await JsHelper.ToastError(Js, availability.Message);
        }
        catch (Exception ex)
        {
            if (IsCurrent(version)) await ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            // A newer run has set its own flag, so only the run that is still current clears it.
            if (IsCurrent(version)) _isCheckingAvailability = false;
        }
    }

    /// <summary>
    /// True only after a successful load that returned zero options, which separates "nothing to
    /// link" from loading or failure.
    /// </summary>
    private bool NoAvailableOptions => _linkDialogOpen && !_isLoadingOptions &&
        !_optionsLoadFailed && _passwordOptions.Count == 0;

    /// <summary>
    /// Converts to local time and formats with the current culture's general pattern, short date
    /// plus long time.
    /// </summary>
    private static string FormatDate(DateTime value) => value.ToLocalTime().ToString("G",
        System.Globalization.CultureInfo.CurrentCulture);

    private string BuildViewUrl(int id) => UrlInfo.BuildUrl(Consts.Control.DocumentationPasswords_View,
        UserId, queryParams: new Consts.QueryParams {
            { Consts.QueryParam.DocumentationPasswords_PasswordId, $"{id}" }
        });

    private string BuildEditUrl(int id) => UrlInfo.BuildUrl(
        Consts.Control.DocumentationPasswords_Edit, UserId,
        queryParams: new Consts.QueryParams {
            { Consts.QueryParam.DocumentationPasswords_PasswordId, $"{id}" }
        });

    private Task Unlink(int passwordId, string title)
    {
        // The context is captured before the confirmation await, so the unlink targets the item
        // that was shown when the user clicked.
        var context = ContextKey;
        return Mutate(string.Format(
            System.Globalization.CultureInfo.CurrentCulture,
            LocalizationHelper.Localize<LinkedPasswords>(this, "UnlinkConfirm"), title),
            IconUi.Unlink,
            () => DocLinkedPasswords.UnlinkPassword(context.UserId, context.ItemId,
                context.ItemType, passwordId));
    }

    private Task Delete(int id, string title) => Mutate(string.Format(
        System.Globalization.CultureInfo.CurrentCulture,
        LocalizationHelper.Localize<LinkedPasswords>(this, "ConfirmDelete"), title),
        IconUi.TrashAlt, () => DocPasswords.Delete(id));

    /// <summary>
    /// Each await is followed by a staleness check. On success it can close the link dialog, then
    /// shows a toast and reloads the table. Calls are ignored while another mutation runs. If the
    /// run goes stale, the flag is left alone, because OnParametersSetAsync has already cleared it.
    /// </summary>
    private async Task Mutate(string confirmation, IconUi icon, Func<Task> action,
        bool closeLinkDialog = false)
    {
        if (_isMutating || _disposed) return;

        var version = _contextVersion;
        _isMutating = true;
        try
        {
            if (!await JsHelper.ConfirmYesNo(Js, confirmation,
                    Icons.Class(icon, IconSize._3x).Trim()) || !IsCurrent(version)) return;

            // The spinner is disposed when the try block exits, including when the action throws.
            await using var spinner = await JsHelper.ShowSpinner(Js);
            if (!IsCurrent(version)) return;

            await action();
            if (!IsCurrent(version)) return;

            // Only LinkPasswords passes true here.
            if (closeLinkDialog) await _linkPasswordsModal.Close();
            await JsHelper.ToastSuccess(Js);
            await Reload();
        }
        catch (Exception ex)
        {
            if (IsCurrent(version)) await ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            if (IsCurrent(version)) _isMutating = false;
        }
    }

    private async Task OpenLinkPasswords()
    {
        // Does nothing while a mutation runs, when the check has not succeeded, after disposal or
        // when the dialog is already open.
        if (_isMutating || !_isAvailable || _disposed || _linkDialogOpen) return;

        var version = _contextVersion;
        _passwordsToLink = Array.Empty<int>();
        _passwordOptions = new List<DropdownSelectorItem<int>>();
        _optionsLoadFailed = false;
        _isLoadingOptions = true;
        _linkDialogOpen = true;
        // Renders the dialog in its loading state before the await on the open call.
        StateHasChanged();

        await _linkPasswordsModal.OpenDialog();
        // If OnLinkDialogClosed ran during the open, no options are loaded.
        if (!IsCurrent(version) || !_linkDialogOpen) return;

        await LoadPasswordOptions();
    }

    private async Task LoadPasswordOptions()
    {
        if (!_linkDialogOpen || _disposed) return;

        var version = _contextVersion;
        // Pre-incrementing makes any earlier load's continuation fail its options-version check.
        var optionsVersion = ++_optionsVersion;
        _isLoadingOptions = true;
        _optionsLoadFailed = false;
        StateHasChanged();

        try
        {
            var context = ContextKey;
            // One page of up to 999 passwords; only those are considered as options.
            var result = await DocPasswords.GetPasswords(new DocPasswordTablePagedFilter
            {
                UserId = UserId,
                PageIndex = 0,
                PageSize = 999
            });
            // Passwords already linked to this context, also up to 999, used only to exclude them
            // from the options.
            var linked = await DocLinkedPasswords.GetPasswords(
                context.UserId, context.ItemId, context.ItemType,
                new TableSearchPagedFilter { PageIndex = 0, PageSize = 999 });
            // The result is discarded if the context changed, a newer load started or the dialog
            // closed meanwhile.
            if (!IsCurrent(version) || optionsVersion != _optionsVersion || !_linkDialogOpen)
                return;

            var linkedIds = linked.Data.Select(item => item.Id).ToHashSet();
            // Example: passwords 1, 2 and 3 with access, password 4 without access, and 2 already
            // linked give options 1 and 3.
            _passwordOptions = result.Data.Where(item =>
                item.Access == DocRowAccessType.HasAccess && !linkedIds.Contains(item.Id))
                .Select(item => new DropdownSelectorItem<int>(item.Id, item.Description))
                .ToList();
        }
        catch (Exception ex)
        {
            // Errors from stale loads or loads for a closed dialog are not shown.
            if (IsCurrent(version) && optionsVersion == _optionsVersion && _linkDialogOpen)
            {
                _optionsLoadFailed = true;
                await ErrorHelper.ToastError(Js, ex);
            }
        }
        finally
        {
            // The loading flag is cleared even if the dialog closed, but only by the newest load.
            if (IsCurrent(version) && optionsVersion == _optionsVersion)
            {
                _isLoadingOptions = false;
                StateHasChanged();
            }
        }
    }

    private Task LinkPasswords()
    {
        // Linking needs an open dialog, a finished and successful options load, and at least one
        // selected id.
        if (_isLoadingOptions || _optionsLoadFailed || _passwordsToLink.Count == 0
            || !_linkDialogOpen) return Task.CompletedTask;

        var context = ContextKey;
        // Only selected ids still present in the options become tags, each named by its option
        // label; if none remain, nothing is sent.
        var tags = _passwordOptions.Where(item => _passwordsToLink.Contains(item.Key))
            .Select(item => new DocTag { Id = item.Key, Name = item.Label, Type = DocTagType.Password })
            .ToArray();
        if (tags.Length == 0) return Task.CompletedTask;

        // Passing true closes the link dialog once linking succeeds.
        return Mutate(LocalizationHelper.Localize<LinkedPasswords>(this, "LinkConfirm"),
            IconUi.Link, () => DocLinkedPasswords.LinkPasswords(context.UserId,
            context.ItemId, context.ItemType, tags), true);
    }

    /// <summary>
    /// Bumping the options version discards any load still in flight, and the reset values leave
    /// the next open clean.
    /// </summary>
    private void OnLinkDialogClosed()
    {
        _linkDialogOpen = false;
        _optionsVersion++;
        _isLoadingOptions = false;
        _optionsLoadFailed = false;
        _passwordOptions = new List<DropdownSelectorItem<int>>();
        _passwordsToLink = Array.Empty<int>();
    }

    /// <summary>
    /// The create modal opens only after a successful availability check and when no mutation runs.
    /// </summary>
    private Task CreatePassword() => _isMutating || !_isAvailable
        ? Task.CompletedTask : _createPasswordModal.OpenDialog();

    /// <summary>
    /// Does nothing before the table reference is set or after disposal.
    /// </summary>
    private Task Reload() => _disposed || _table is null ? Task.CompletedTask : _table.Reload(true);

    private async Task OnCreationSuccess()
    {
        if (_disposed) return;
        await JsHelper.ToastSuccess(Js);
        await Reload();
    }

    private Task OnCreationError(Exception ex) => _disposed
        ? Task.CompletedTask : ErrorHelper.ToastError(Js, ex);

    /// <summary>
    /// Table data callback. The context is captured at call time. On failure or staleness it
    /// returns an empty page, so the table shows no rows. An error toast appears only when the call
    /// is still current.
    /// </summary>
    private async Task<SimpleTablePagedData<DocPasswordRow>> GetPasswordsAsync(
        SimpleTablePagedFilter filter)
    {
        var version = _contextVersion;
        var context = ContextKey;
        // Cleared at the start of each load, so it reflects only the latest fetch.
        _loadFailed = false;
        try
        {
            var result = await TableDataHelper.ForSimpleTable(DocLinkedPasswords.GetPasswords(
                context.UserId, context.ItemId, context.ItemType,
                TableDataHelper.ToDto(filter)));
            if (IsCurrent(version)) return result;
        }
        catch (Exception ex)
        {
            if (IsCurrent(version))
            {
                _loadFailed = true;
                await ErrorHelper.ToastError(Js, ex);
            }
        }
        return new SimpleTablePagedData<DocPasswordRow> { Data = Array.Empty<DocPasswordRow>() };
    }

    /// <summary>
    /// Prevents stale async calls from updating a disposed component.
    /// </summary>
    public void Dispose()
    {
        // Bumping both versions makes every pending continuation fail its checks, so none touches
        // state after disposal.
        _disposed = true;
        _contextVersion++;
        _optionsVersion++;
    }
}
