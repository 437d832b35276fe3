using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Documentation.Certificates.Components;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.MessageBox;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Dto.Documentation;
using TalleRex.Core.WebPortal.Shared.Consts;

namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.Certificates;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/documentation/certificates/logs")]
public partial class Logs()
{
    #region Parameters

    /// <summary>
    /// Identifier of the user related to the certificate logs.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "userId")]
    public int UserId { get; set; }

    /// <summary>
    /// Identifier of the certificate whose logs should be displayed.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "certificateId")]
    public int CertificateId { get; set; }

    /// <summary>
    /// Interop for showing errors.
    /// </summary>
    [Inject]
    private IJSRuntime Js { get; set; } = null!;

    /// <summary>
    /// API controller for certificate documentation.
    /// </summary>
    [Inject]
    private IDocCertificatesController DocCertificates { get; set; } = null!;

    /// <summary>
    /// API controller used for evaluating documentation permissions.
    /// </summary>
    [Inject]
    private IDocAccessController DocAccess { get; set; } = null!;

    /// <summary>
    /// Controls spinner visibility while the access information is loading.
    /// </summary>
    private bool _isLoading = true;

    /// <summary>
    /// Indicates whether the current user can access this certificate.
    /// </summary>
    private bool _hasAccess;
    #endregion

    #region Lifecycle methods

    /// <summary>
    /// Loads certificate-specific access information.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        try
        {
            // Set again here although the field starts as true, so the spinner shows for the whole
            // access check.
            _isLoading = true;
            // The check uses only CertificateId; UserId takes no part in it.
            _hasAccess = await DocAccess.HasDocumentationAccess(DocItemType.Certificate, CertificateId);
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            // Cleared in finally so the spinner always goes away; if the access check threw,
            // _hasAccess stays false and the no-access notice is shown.
            _isLoading = false;
        }

        // Runs after the access check whether or not it succeeded.
        await base.OnInitializedAsync();
    }
    #endregion

    #region Data methods

    /// <summary>
    /// Loads a server-side paged list of certificate logs.
    /// </summary>
    /// <param name="filter">The SimpleTable filter.</param>
    private async Task<SimpleTablePagedData<DocLog>> GetLogsAsync(SimpleTablePagedFilter filter)
    {
        try
        {
            // Called by SimpleTable for each page, sort or search change; the filter carries
            // paging, ordering and search terms, and the table starts newest first by CreatedDate.
            return await DocCertificates
                .GetLogs(CertificateId, filter.ToDto())
                .ForSimpleTable();
        }
        catch (Exception ex)
        {
            // Errors are reported here rather than rethrown, so a failed page load does not break
            // the table.
            await ErrorHelper.ToastError(Js, ex);
        }

        // Fallback when the call failed: an empty page, so the table shows no rows instead of
        // faulting; the error was already shown as a toast.
        return new SimpleTablePagedData<DocLog>
        {
            Data = []
        };
    }
    #endregion

    #region Formatting

    /// <summary>
    /// Converts empty strings to a placeholder.
    /// </summary>
    /// <param name="value">The string value.</param>
    private static string DisplayValue(string? value)
        => string.IsNullOrWhiteSpace(value)
            ? "—"
            : value;

    /// <summary>
    /// Formats a date-time value in local time.
    /// </summary>
    /// <param name="value">The UTC date-time coming from the server.</param>
    private static string FormatDate(DateTime? value)
        => value is DateTime dateTime
            ? dateTime.ToLocalTime().ToString("g", System.Globalization.CultureInfo.CurrentCulture)
            : "—";
    #endregion
}
