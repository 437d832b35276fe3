/*
 * Shows the change history of one certificate for the user and certificate given in the query
 * string, after checking documentation access. OnParametersSetAsync reloads only when the (UserId,
 * CertificateId) pair changes, and each reload bumps a version counter. Every asynchronous step
 * carries the version it started under and drops its result, error toast or flag change once
 * IsCurrentContext reports a newer load or disposal. GetHistoryAsync and ShowCertificate take that
 * version too, so a late response cannot overwrite state for a newer certificate or touch a
 * disposed page.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Dto.Documentation;
using TalleRex.Core.WebPortal.Dto.Documentation.Certificates;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.Certificates;

/// <summary>
/// Certificate change history page
/// </summary>
[Authorize]
[Layout(typeof(MainLayout))]
[Route("/documentation/certificates/history")]
public partial class History : ComponentBase, IAsyncDisposable
{
    #region [ Fields ]

    private bool _hasAccess;
    private bool _loadFailed;
    private bool _isDisposed;
    /// <summary>
    /// Null until the first parameter set; compared on each call so that unchanged parameters do
    /// not trigger another access check.
    /// </summary>
    private (int UserId, int CertificateId)? _loadedContext;
    /// <summary>
    /// Only ever incremented; a version captured by a load stays current until the next context
    /// change or disposal.
    /// </summary>
    private int _contextVersion;
    /// <summary>
    /// Starts true so the page is in its loading state before the first access check finishes.
    /// </summary>
    private bool _isLoading = true;

    #endregion

    #region [ Lifecycle ]

    /// <inheritdoc />
    protected override async Task OnParametersSetAsync()
    {
        var context = (UserId, CertificateId);
        if (_loadedContext.HasValue
            && _loadedContext.Value.UserId == context.UserId
            && _loadedContext.Value.CertificateId == context.CertificateId)
        {
            // Same pair as the last load keeps the current state; for example, parameters set
            // again with userId=5 and certificateId=12 do nothing.
            return;
        }

        _loadedContext = context;
        // Captured before any await, so later comparisons tell whether this load is still the
        // latest.
        var contextVersion = ++_contextVersion;
        _isLoading = true;
        // Cleared before awaiting so the previous certificate's access or failure state is not
        // shown during the new load.
        _hasAccess = false;
        _loadFailed = false;

        try
        {
            var hasAccess = await DocAccess.HasDocumentationAccess(DocItemType.Certificate, context.CertificateId);
            if (IsCurrentContext(contextVersion))
            {
                _hasAccess = hasAccess;
            }
        }
        catch (Exception error)
        {
            if (IsCurrentContext(contextVersion))
            {
                // On failure _hasAccess stays false, so the page treats an error as no access.
                await ErrorHelper.ToastError(Js, error);
            }
        }
        finally
        {
            if (IsCurrentContext(contextVersion))
            {
                // Only the latest load clears the loading flag; a stale load finishing late leaves
                // the newer load's flag alone.
                _isLoading = false;
            }
        }
    }

    /// <summary>
    /// The disposal check stops any state change or toast after DisposeAsync.
    /// </summary>
    private bool IsCurrentContext(int contextVersion) => !_isDisposed && contextVersion == _contextVersion;

    #endregion

    #region [ Private methods ]

    /// <summary>
    /// Download selected certificate version
    /// </summary>
    private async Task ShowCertificate(int certificateId, string version, int contextVersion)
    {
        try
        {
            // The spinner is disposed when the try block exits, on both success and exception.
            await using var spinner = await JsHelper.ShowSpinner(Js);

            var content = await DocCertificates.GetValueByVersion(certificateId, version);
            // Content fetched for an older context is discarded and no file is saved.
            if (!IsCurrentContext(contextVersion))
            {
                return;
            }

            await CommonJs.SaveAs(CertHelper.GetFileName(certificateId), content);
        }
        catch (Exception e)
        {
            if (IsCurrentContext(contextVersion))
            {
                await ErrorHelper.ToastError(Js, e);
            }
        }
    }

    #endregion

    #region [ Helpers ]

    private async Task<DocCertificateHistory[]> GetHistoryAsync(int certificateId, int contextVersion)
    {
        // A stale version returns at once without a request.
        if (!IsCurrentContext(contextVersion))
        {
            return Array.Empty<DocCertificateHistory>();
        }

        try
        {
            var history = await DocCertificates.GetHistory(certificateId);
            if (IsCurrentContext(contextVersion))
            {
                _loadFailed = false;
                return history;
            }
        }
        catch (Exception error)
        {
            if (IsCurrentContext(contextVersion))
            {
                _loadFailed = true;
                await ErrorHelper.ToastError(Js, error);
            }
        }

        // Reached after a stale success, any failure, or a stale failure, and always gives an
        // empty array rather than null.
        return Array.Empty<DocCertificateHistory>();
    }

    private static string DisplayValue(string? value)
    {
        // Null, empty and whitespace-only values all show a dash.
        return string.IsNullOrWhiteSpace(value) ? "—" : value;
    }

    private static string FormatDate(DateTime? value)
    {
        if (!value.HasValue)
        {
            return "—";
        }

        // ToLocalTime treats an Unspecified kind as UTC; "g" gives short date plus short time in
        // the current culture.
        return value.Value.ToLocalTime().ToString("g", System.Globalization.CultureInfo.CurrentCulture);
    }

    /// <inheritdoc />
    public ValueTask DisposeAsync()
    {
        _isDisposed = true;
        // Bumping the version invalidates every captured version, so in-flight calls discard their
        // results.
        _contextVersion++;
        return ValueTask.CompletedTask;
    }

    #endregion

    #region [ Properties ]

    /// <summary>
    /// Selected user ID
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "userId")]
    public int UserId { get; set; }

    /// <summary>
    /// Selected certificate ID
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "certificateId")]
    public int CertificateId { get; set; }

    /// <summary>
    /// JS
    /// </summary>
    [Inject]
    private IJSRuntime Js { get; set; } = default!;

    /// <summary>
    /// Certificates controller API
    /// </summary>
    [Inject]
    private IDocCertificatesController DocCertificates { get; set; } = default!;

    /// <summary>
    /// Access controller API
    /// </summary>
    [Inject]
    private IDocAccessController DocAccess { get; set; } = default!;

    /// <summary>
    /// Client common JS
    /// </summary>
    [Inject]
    private CommonJS CommonJs { get; set; } = default!;

    #endregion
}
