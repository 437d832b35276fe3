using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Dto.Documentation;
using TalleRex.Core.WebPortal.Dto.Documentation.Passwords;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;

namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.Passwords;

/// <summary>Represents a read-only page that shows versions of the specified documentation password.</summary>
[Authorize]
[Layout(typeof(MainLayout))]
[Route("/documentation/passwords/history")]
public partial class History : IAsyncDisposable
{
    #region Fields

    /// <summary>True if the primary document data request has not completed yet.</summary>
    private bool _isLoading = true;

    /// <summary>Modal dialog used to display the selected password version.</summary>
    private ModalDialog _modal;

    /// <summary>Selected historical password value returned only for a validated dialog request.</summary>
    private string _value;

    /// <summary>True if the selected password value has been copied to the clipboard.</summary>
    private bool _passwordCopied;

    /// <summary>True if the user has documentation-read access required by the page and all data operations.</summary>
    private bool _hasAccess;

    /// <summary>True while the history table reveal action waits for the server response or dialog opening.</summary>
    private bool _isShowingPassword;

    /// <summary>True while <see cref="_value"/> belongs to an opened password dialog requested from this page.</summary>
    private bool _isPasswordDialogOpen;

    /// <summary>Marks the page disposed so protected asynchronous continuations stop using component state.</summary>
    private bool _isDisposed;

    /// <summary>Route context for which the initial documentation data load has completed.</summary>
    private (int UserId, int PasswordId)? _loadedContext;

    /// <summary>Monotonic cancellation token substitute for asynchronous operations belonging to an older route context.</summary>
    private int _contextVersion;

    /// <summary>True if the current user may reveal password values.</summary>
    private bool _canShowPasswordValue;

    #endregion

    #region Services

    [Inject]
    private AuthStateProvider AuthStateProvider { get; set; }

    [Inject]
    private IJSRuntime Js { get; set; }

    [Inject]
    private IDocPasswordsController DocPasswords { get; set; }

    [Inject]
    private IDocAccessController DocAccess { get; set; }

    #endregion

    #region Parameters

    /// <summary>Identifier of the owning user from the route query string.</summary>
    [Parameter][SupplyParameterFromQuery(Name = "userId")]
    public int UserId { get; set; }

    /// <summary>Identifier of the documentation password whose history is displayed.</summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "passwordId")]
    public int PasswordId { get; set; }

    #endregion

    #region Initialization

    /// <summary>Initializes exact password reveal permission outside the simple-table operation.</summary>
    protected override async Task OnInitializedAsync()
    {
        // The reveal permission is read once per component instance and is not refreshed when the
        // query parameters change.
        _canShowPasswordValue = DocRevealPermissions.CanShowPasswordValue(await AuthStateProvider.GetCurrentUser());
    }

    /// <summary>Loads the history page after route parameter values have been assigned.</summary>
    protected override async Task OnParametersSetAsync()
    {
        if (_isDisposed)
        {
            return;
        }

        var context = (UserId, PasswordId);
        // Blazor calls this on every parameter set, so an unchanged user and password pair must
        // not reload access or close an open dialog.
        if (_loadedContext is var (loadedUserId, loadedPasswordId) && loadedUserId == context.UserId && loadedPasswordId == context.PasswordId)
        {
            return;
        }

        _loadedContext = context;
        // Bumping the version first makes every pending table load, reveal or copy from the
        // previous query drop its result, so a value fetched for one password never lands on
        // another.
        var contextVersion = ++_contextVersion;
        // Only a dialog this page actually opened is closed; capturing it before the reset keeps
        // the reference once the open flag is cleared.
        var modal = _isPasswordDialogOpen ? _modal : null;
        _isLoading = true;
        _hasAccess = false;
        _isShowingPassword = false;
        _isPasswordDialogOpen = false;
        _value = null;

        try
        {
            await ClosePasswordDialogAsync(modal);
            if (!IsCurrentContext(contextVersion))
            {
                return;
            }

            var hasAccess = await DocAccess.HasDocumentationAccess(DocItemType.Password, context.PasswordId);
            if (IsCurrentContext(contextVersion))
            {
                _hasAccess = hasAccess;
            }
        }
        catch (Exception ex)
        {
            // Errors from a superseded load are not shown, because they concern a page the user
            // has already left.
            if (IsCurrentContext(contextVersion))
            {
                await ErrorHelper.ToastError(Js, ex);
            }
        }
        finally
        {
            // Only the current load may end the spinner; an older load finishing late would
            // otherwise hide it over unfinished work.
            if (IsCurrentContext(contextVersion))
            {
                _isLoading = false;
            }
        }
    }

    #endregion

    #region Event handlers

    /// <summary>
    /// Requests and opens one historical password value.
    /// The table action column still supplies the displayed Version, but value retrieval is keyed by PasswordId and Version.
    /// </summary>
    private async Task ShowPassword(int passwordId, string version, int contextVersion)
    {
        // Keep the dialog captured before the asynchronous gap in case route state changes meanwhile.
        var modal = _modal;
        // A second click while a request is pending is ignored, so only one reveal runs at a time.
        if (!IsCurrentContext(contextVersion) || _isShowingPassword || !_hasAccess || modal is null)
        {
            return;
        }

        _isShowingPassword = true;
        // The copied marker and old value are cleared before the request so a failed reveal cannot
        // show or copy the previous version.
        _passwordCopied = false;
        _value = null;

        try
        {
            await using var spinner = await JsHelper.ShowSpinner(Js);

            if (IsCurrentContext(contextVersion))
            {
                var value = await DocPasswords.GetValueByVersion(passwordId, version);
                // Access is checked again because a route change during the request resets it to
                // false before the new check completes.
                if (IsCurrentContext(contextVersion) && _hasAccess)
                {
                    _value = value;
                    _isPasswordDialogOpen = true;
                    await modal.OpenDialog();
                    // The route can change while the dialog is opening; the reset then saw the
                    // dialog as closed, so it is shut here instead.
                    if (!IsCurrentContext(contextVersion))
                    {
                        // The value was cleared by the context reset, so closing is all that is
                        // left to do.
                        await ClosePasswordDialogAsync(modal);
                    }
                }
                else
                {
                    return;
                }
            }
            else
            {
                return;
            }
        }
        catch (Exception ex)
        {
            if (IsCurrentContext(contextVersion))
            {
                _value = null;
                await ErrorHelper.ToastError(Js, ex);
            }
        }
        finally
        {
            if (IsCurrentContext(contextVersion))
            {
                _isShowingPassword = false;
            }
        }
    }

    /// <summary>Copies the password value currently displayed in the modal dialog to the clipboard.</summary>
    private async Task CopyPassword(int contextVersion)
    {
        if (!IsCurrentContext(contextVersion) || !_hasAccess || !_isPasswordDialogOpen || string.IsNullOrEmpty(_value))
        {
            return;
        }

        await JsHelper.CopyToClipboard(Js, _value, false);
        // The dialog may have closed while the clipboard call ran; the copied state is then not
        // set.
        if (IsCurrentContext(contextVersion) && _isPasswordDialogOpen)
        {
            _passwordCopied = true;
            await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize(this, "PasswordCopied"));
        }
    }

    /// <summary>Discards the password value after the modal dialog has been closed.</summary>
    private void ClearPassword(int contextVersion)
    {
        // A close event from a dialog of an older context must not wipe state that belongs to the
        // current one.
        if (IsCurrentContext(contextVersion))
        {
            _value = null;
            _isPasswordDialogOpen = false;
            _passwordCopied = false;
        }
    }

    #endregion

    #region Methods

    /// <summary>Retrieves the selected historical password versions from the server.</summary>
    private async Task<DocPasswordHistory[]> GetHistoryAsync(int passwordId, int contextVersion)
    {
        // Returning an empty array without a server call keeps a table created for an older
        // context, or without access, from fetching history.
        if (!IsCurrentContext(contextVersion) || !_hasAccess)
        {
            return [];
        }

        try
        {
            var history = await DocPasswords.GetHistory(passwordId);
            // A stale result is discarded and the table shows an empty list instead.
            if (IsCurrentContext(contextVersion))
            {
                return history;
            }
        }
        catch (Exception ex)
        {
            if (IsCurrentContext(contextVersion))
            {
                await ErrorHelper.ToastError(Js, ex);
            }
        }

        return [];
    }

    /// <summary>Gets whether an asynchronous operation still belongs to the active page and route-query context.</summary>
    private bool IsCurrentContext(int contextVersion) => !_isDisposed && contextVersion == _contextVersion;

    /// <summary>Closes a dialog whose shutdown is independent of the component renderer.</summary>
    private static async Task ClosePasswordDialogAsync(ModalDialog modal)
    {
        if (modal is null)
        {
            return;
        }

        try
        {
            // A failing close here means the dialog or its script is already gone, which is the
            // wanted end state.
            await modal.Close();
        }
        catch (JSException)
        {
            // The dialog is already shut down or its browser module is being disposed.
        }
        catch (ObjectDisposedException)
        {
            // The dialog was disposed while this routed page was completing cleanup.
        }
    }

    /// <summary>Marks every future protected callback inactive and closes a page-owned dialog.</summary>
    public async ValueTask DisposeAsync()
    {
        // Setting the flag and bumping the version make every pending continuation see itself as
        // stale and leave state alone.
        _isDisposed = true;
        _contextVersion++;
        _value = null;
        _hasAccess = false;

        // The dialog is closed outside the renderer, so a value shown in it does not stay visible
        // after the page is gone.
        var modal = _isPasswordDialogOpen ? _modal : null;
        _isPasswordDialogOpen = false;
        await ClosePasswordDialogAsync(modal);
    }

    /// <summary>Displays an absent table value consistently.</summary>
    private static string DisplayValue(string value) => string.IsNullOrWhiteSpace(value) ? "—" : value;

    /// <summary>Formats nullable UTC values as local date and time for display only.</summary>
    private static string FormatDate(DateTime? value) => value is DateTime utcValue ? utcValue.ToLocalTime().ToString("G", System.Globalization.CultureInfo.CurrentCulture) : "—";

    #endregion
}
