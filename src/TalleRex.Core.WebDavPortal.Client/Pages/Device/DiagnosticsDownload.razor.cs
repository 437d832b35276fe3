/*
 * Drives a diagnostics bundle download page as a small state machine. It reads a token from the
 * route or the query string, asks the download controller for that token's status, and redeems an
 * entered pincode when one is demanded. Every controller response passes through Apply, which
 * moves Step to Ready, Pincode or Failed. Fail stores the message shown in the Failed state.
 * IsBusy and ErrorMessage drive the page while a redemption is pending.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using TalleRex.Core.WebDavPortal.Client.Shared;
using TalleRex.Core.WebDavPortal.Controllers;
using TalleRex.Core.WebDavPortal.Dto.Devices;
using TalleRex.Core.WebDavPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls;

namespace TalleRex.Core.WebDavPortal.Client.Pages.Device;

[Route("/device/diagnostics/download")]
[Route("/device/diagnostics/download/{TokenFromRoute}")]
[Layout(typeof(LoginLayout))]
public partial class DiagnosticsDownload : ComponentBase
{
    private const int MaxAttemptsBeforeWarning = 3;
    private const int OneKb = 1024;

    /// <summary>
    /// Set only by a successful Guid.TryParse in OnInitializedAsync, and reused by every later
    /// RedeemAsync call.
    /// </summary>
    private Guid _token;
    /// <summary>
    /// May be null, so RedeemAsync checks it before moving focus.
    /// </summary>
    private MfaEditor? _pincodeEditor;

    [Inject]
    private IDiagnosticBundleDownloadController DownloadController { get; set; } = null!;

    [Parameter]
    public string? TokenFromRoute { get; set; }
    [SupplyParameterFromQuery(Name = "token")]
    public string? TokenFromQuery { get; set; }

    private DownloadStep Step { get; set; } = DownloadStep.Validating;
    private bool IsBusy { get; set; }
    private string? ErrorMessage { get; set; }
    private string? Pincode { get; set; }
    private int? RemainingAttempts { get; set; }
    private string? DownloadUri { get; set; }
    private string? FileName { get; set; }
    private string? SizeText { get; set; }

    protected override async Task OnInitializedAsync()
    {
        // When both are present, the route segment wins over the ?token= query value.
        var tokenText = TokenFromRoute ?? TokenFromQuery;

        // A missing or non-GUID token fails at once, without calling the controller.
        if (string.IsNullOrEmpty(tokenText) || !Guid.TryParse(tokenText, out _token))
        {
            Fail(LocalizationHelper.Localize<DiagnosticsDownload>(this, "InvalidLink"));
            return;
        }

        try
        {
            Apply(await DownloadController.GetStatus(_token));
        }
        catch
        {
            Fail(LocalizationHelper.Localize<DiagnosticsDownload>(this, "TemporaryProblem"));
        }
    }

    private async Task RedeemAsync()
    {
        if (string.IsNullOrWhiteSpace(Pincode))
        {
            ErrorMessage = LocalizationHelper.Localize<DiagnosticsDownload>(this, "PincodeRequired");
            return;
        }

        IsBusy = true;
        ErrorMessage = null;
        StateHasChanged();

        try
        {
            // Whitespace-only input was rejected above, and surrounding whitespace is trimmed
            // before the code is sent.
            var result = await DownloadController.Redeem(_token, Pincode.Trim());

            if (result.PincodeRequired)
            {
                // Wrong pincode - the code entered is no longer valid, so clear the
                // editor and make the person type the next (or a new) one.
                ErrorMessage = LocalizationHelper.Localize<DiagnosticsDownload>(this, "IncorrectPincode");
                RemainingAttempts = result.RemainingAttempts;
                Pincode = null;
                if (_pincodeEditor != null)
                {
                    await _pincodeEditor.Focus();
                }
            }

            // Apply runs for every result. For a wrong pincode it keeps Step at Pincode and leaves
            // the IncorrectPincode message in place, because only the Granted branch clears
            // ErrorMessage.
            Apply(result);
        }
        catch
        {
            Fail(LocalizationHelper.Localize<DiagnosticsDownload>(this, "TemporaryProblem"));
        }
        finally
        {
            IsBusy = false;
        }
    }

    private void Apply(DiagnosticBundleDownloadDto result)
    {
        if (result == null)
        {
            Fail(LocalizationHelper.Localize<DiagnosticsDownload>(this, "InvalidLink"));
            return;
        }

        if (result.Granted)
        {
            DownloadUri = result.DownloadUri;
            FileName = result.FileName;
            SizeText = FormatSize(result.SizeBytes);
            ErrorMessage = null;
            Step = DownloadStep.Ready;
            return;
        }

        if (result.PincodeRequired)
        {
            RemainingAttempts = result.RemainingAttempts;
            Step = DownloadStep.Pincode;
            return;
        }

        // A result that is neither granted nor pincode-required shows the server's message, or
        // InvalidLink if there is none.
        Fail(result.ErrorMessage ?? LocalizationHelper.Localize<DiagnosticsDownload>(this, "InvalidLink"));
    }

    private void Fail(string message)
    {
        ErrorMessage = message;
        Step = DownloadStep.Failed;
    }

    /// <summary>
    /// Divides by 1024 until the value is below 1024 or the GB suffix is reached, then rounds to
    /// two decimals. For example, 1,572,864 bytes becomes 1536 KB and then 1.5 MB. Larger values
    /// stay in GB, so 5 TB shows as 5120 GB. Null, zero and negative sizes return null.
    /// </summary>
    private static string? FormatSize(long? sizeBytes)
    {
        if (!sizeBytes.HasValue || sizeBytes.Value <= 0)
        {
            return null;
        }

        string[] suffixes = ["Bytes", "KB", "MB", "GB"];
        double size = sizeBytes.Value;
        var i = 0;
        while (size >= OneKb && i < suffixes.Length - 1)
        {
            size /= OneKb;
            i++;
        }

        return $"{Math.Round(size, 2)} {suffixes[i]}";
    }

    private enum DownloadStep
    {
        Validating,
        Pincode,
        Ready,
        Failed
    }
}
