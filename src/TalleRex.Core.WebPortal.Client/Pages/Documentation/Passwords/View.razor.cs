/*
 * Blazor page that shows one documentation password entry chosen by the userId and passwordId
 * query values. When the parameters change, it checks access, then fetches the password mask and
 * the entry model. Each await is guarded by a context version, so results that arrive after a
 * newer request starts, or after disposal, are dropped. The reveal actions (password value, MFA
 * one-time code and copying the description) repeat the same version and access checks before and
 * after every await, and return empty text when the page has moved on. Reveal permissions are read
 * once from the current user during initialization.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using TalleRex.Core.WebPortal.Client.Pages.Documentation.Components;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Documentation.Passwords.Components;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls.MessageBox;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Dto.Documentation;
using TalleRex.Core.WebPortal.Dto.Documentation.Passwords;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.Passwords;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/documentation/passwords/view")]
public partial class View : IDisposable
{
    #region Fields and Properties

    public PageContainerExt? _container;
    private bool _isLoading = true;
    private DocPasswordEditionModel? _model;
    private bool _hasAccess;
    [Inject] private AuthStateProvider AuthStateProvider { get; set; } = null!;
    [Inject] private NavigationManager NavigationManager { get; set; } = null!;
    [Inject] private IJSRuntime Js { get; set; } = null!;
    [Inject] private IDocPasswordsController DocPasswords { get; set; } = null!;
    [Inject] private IDocController Doc { get; set; } = null!;
    [Inject] private IDocAccessController DocAccess { get; set; } = null!;
    private DocPasswordInput? _mfaOneTimeCodeInput;
    /// <summary>
    /// Holds the id pair that was last loaded, so re-renders with the same query values skip the
    /// reload; it is null until the first load.
    /// </summary>
    private (int UserId, int PasswordId)? _loadedContext;
    private string _passwordMask = string.Empty;
    /// <summary>
    /// Incremented by each new load and by Dispose; async work captures the value and applies its
    /// results only while it still matches.
    /// </summary>
    private int _contextVersion;
    private bool _isDisposed;
    private bool _descriptionCopied;
    private bool _canShowPasswordValue;
    private bool _canShowMfaCode;

    [Parameter, SupplyParameterFromQuery(Name = "userId")]
    public int UserId { get; set; }

    [Parameter, SupplyParameterFromQuery(Name = "passwordId")]
    public int PasswordId { get; set; }

    #endregion

    #region Methods

    protected override async Task OnInitializedAsync()
    {
        var currentUser = await AuthStateProvider.GetCurrentUser();
        _canShowPasswordValue = DocRevealPermissions.CanShowPasswordValue(currentUser);
        _canShowMfaCode = DocRevealPermissions.CanShowMfaCode(currentUser);
    }

    protected override async Task OnParametersSetAsync()
    {
        var requestContext = (UserId, PasswordId);
        if (_isDisposed || _loadedContext == requestContext)
        {
            return;
        }

        _loadedContext = requestContext;
        var contextVersion = ++_contextVersion;

        // State is cleared before any await, so the previous entry's data and copy flag are never
        // shown while the new entry loads.
        _isLoading = true;
        _hasAccess = false;
        _model = null;
        _descriptionCopied = false;
        _passwordMask = string.Empty;
        _mfaOneTimeCodeInput = null;

        try
        {
            var hasAccess = await DocAccess.HasDocumentationAccess(DocItemType.Password, requestContext.PasswordId);

            // If the parameters changed or the page was disposed during the await, the newer call
            // owns the state and this one stops without touching it.
            if (!IsCurrentContext(contextVersion))
            {
                return;
            }

            _hasAccess = hasAccess;

            if (!hasAccess)
            {
                return;
            }

            var passwordMask = await Doc.GetPasswordMask();

            if (!IsCurrentContext(contextVersion))
            {
                return;
            }

            // The mask and model are committed together and only if still current; when access is
            // denied, the model stays null and the mask stays empty.
            var model = await DocPasswords.Get(requestContext.PasswordId);

            if (IsCurrentContext(contextVersion))
            {
                _passwordMask = passwordMask;
                _model = model;
            }
        }
        catch (Exception ex)
        {
            // Errors from a superseded request are swallowed silently, so stale failures raise no
            // toast.
            if (IsCurrentContext(contextVersion))
            {
                await ErrorHelper.ToastError(Js, ex, timeoutMs: 5000);
            }
        }
        finally
        {
            // Only the current request clears the loading flag, which leaves a newer request's
            // spinner state intact.
            if (IsCurrentContext(contextVersion))
            {
                _isLoading = false;
            }
        }
    }

    /// <summary>
    /// Checks currency and access before showing the spinner, after it appears and after the fetch.
    /// For example, navigating to another passwordId mid-fetch bumps the version and yields an
    /// empty string. The spinner is disposed on return, and exceptions from the fetch reach the
    /// caller.
    /// </summary>
    private async Task<string> GetValueAsync(int passwordId, int contextVersion, PasswordRequestTypeUi passwordRequestType)
    {
        if (!IsCurrentContext(contextVersion) || !_hasAccess)
        {
            return string.Empty;
        }

        await using var spinner = await JsHelper.ShowSpinner(Js);

        if (!IsCurrentContext(contextVersion) || !_hasAccess)
        {
            return string.Empty;
        }

        var value = await DocPasswords.GetValue(passwordId, passwordRequestType);

        return IsCurrentContext(contextVersion) && _hasAccess ? value : string.Empty;
    }

    private string GetEditPage()
    {
        // The user id is passed as the URL's user argument and the password id as a query
        // parameter.
        return UrlInfo.BuildUrl(Control.DocumentationPasswords_Edit, UserId, queryParams: new QueryParams
        {
            { QueryParam.DocumentationPasswords_PasswordId, $"{PasswordId}" }
        });
    }

    private async Task<string> GetMfaOneTimeCode(int passwordId, int contextVersion, PasswordRequestTypeUi passwordRequestType)
    {
        if (!IsCurrentContext(contextVersion) || !_hasAccess)
        {
            return string.Empty;
        }

        // Captured before any await, because reloading and Dispose set the field to null.
        var input = _mfaOneTimeCodeInput;

        try
        {
            await using var spinner = await JsHelper.ShowSpinner(Js);

            if (!IsCurrentContext(contextVersion) || !_hasAccess)
            {
                return string.Empty;
            }

            var model = await DocPasswords.GetTotPassword(passwordId, passwordRequestType);

            if (!IsCurrentContext(contextVersion) || !_hasAccess)
            {
                return string.Empty;
            }

            // Converts seconds to milliseconds for the input's display timer, so 25 seconds
            // becomes 25000; zero or negative values leave the timer unchanged.
            if (model.RemainingSeconds > 0)
            {
                input?.SetDisplayMilliseconds(model.RemainingSeconds * 1000);
            }

            // A null code becomes an empty string.
            return model.Code ?? "";
        }
        catch (Exception ex)
        {
            // Any failure yields an empty code and, while the page is current, an error toast.
            if (IsCurrentContext(contextVersion))
            {
                await ErrorHelper.ToastError(Js, ex, timeoutMs: 5000);
            }

            return "";
        }
    }

    private async Task CopyDescription(string? description, int contextVersion)
    {
        if (!IsCurrentContext(contextVersion) || !_hasAccess)
        {
            return;
        }

        try
        {
            await JsHelper.CopyToClipboard(Js, description ?? string.Empty);

            if (IsCurrentContext(contextVersion))
            {
                // The flag is set only for non-blank text; copying blank text still succeeds and
                // still shows the success toast.
                _descriptionCopied = !string.IsNullOrWhiteSpace(description);
                await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize<View>(this, "CopiedToClipboard"), timeout: 5000);
            }
        }
        catch (Exception ex)
        {
            if (IsCurrentContext(contextVersion))
            {
                await ErrorHelper.ToastError(Js, ex, timeoutMs: 5000);
            }
        }
    }

    private bool IsCurrentContext(int contextVersion)
    {
        // A disposed page is never current, whatever version is passed.
        return !_isDisposed && contextVersion == _contextVersion;
    }

    public void Dispose()
    {
        _isDisposed = true;
        // Bumping the version makes every pending continuation see itself as stale and discard its
        // results.
        _contextVersion++;
        _hasAccess = false;
        _model = null;
        _passwordMask = string.Empty;
        _mfaOneTimeCodeInput = null;
    }

    private static bool HasVisibleTags(DocTag[]? tags)
    {
        // A tag counts when it has a non-blank name and a type other than Server or Connection; a
        // null or empty array gives false through the comparison with true.
        return tags?.Any(tag => !string.IsNullOrWhiteSpace(tag.Name)
            && tag.Type != DocTagType.Server
            && tag.Type != DocTagType.Connection) == true;
    }

    private static string DisplayValue(string? value)
    {
        // Null, empty and whitespace-only values are shown as a dash.
        return string.IsNullOrWhiteSpace(value) ? "—" : value;
    }

    private static string FormatDate(DateTime? value)
    {
        // Converts to local time and formats with the current culture's general pattern; a missing
        // date shows a dash.
        return value?.ToLocalTime().ToString("G", System.Globalization.CultureInfo.CurrentCulture) ?? "—";
    }

    #endregion
}
