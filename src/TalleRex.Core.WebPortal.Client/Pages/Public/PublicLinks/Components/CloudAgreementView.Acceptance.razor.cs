using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.HtmlSanitizers;
using TalleRex.Core.WebPortal.Controllers.Organizations.Azure.AzureSettings;
using TalleRex.Core.WebPortal.Dto.CloudAgreement;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Public.PublicLinks.Components;

/// <summary>
/// Display agreement for user, accept it and show success message
/// </summary>
[Layout(typeof(EmptyLayout))]
public partial class CloudAgreementView : ComponentBase, IAsyncDisposable
{
    /// <summary>
    /// Cloud Agreement Proxy
    /// </summary>
    [Inject]
    private ICustomerAgreementController CustomerAgreementProxy { get; set; } = default!;

    /// <summary>
    /// Js Runtime
    /// </summary>
    [Inject]
    private IJSRuntime Js { get; set; } = default!;
        
    /// <summary>
    /// Link of cloud agreement
    /// </summary>
    [Parameter] public string Link { get; set; } = string.Empty;

    // Agreement data
    private EditForm? _editForm;
    private CloudAgreementModelDto? _agreementModel;
    private readonly CloudAgreementAcceptanceDto _acceptanceModel = new();
    private string? _agreementMessage;
    private bool _showSuccessMessage;
    private bool _sendingCloudAgreement;

    // Inline Microsoft iframe + polling
    private const string PendingStatus = "Pending";
    private string? _msIframeUrl;
    private bool _finalizing;
    private CancellationTokenSource? _pollCts;
    private bool IsAccepted => _agreementModel?.Acceptance?.Accepted ?? false;

    /// <inheritdoc />
    protected override async Task OnInitializedAsync()
    {
        _agreementModel = await CustomerAgreementProxy.GetMSCloudAgreementByCode(Link);

        // Safe HTML
        var sanitizer = new DefaultHtmlSanitizer();
        // Sanitized once here because the razor view emits it as raw MarkupString.
        _agreementMessage = sanitizer.Sanitize(_agreementModel?.AgreementMessage);
    }

    /// <summary>
    /// Validate the contact-details form and POST it to the proxy; on success takes
    /// over the view and embeds the returned Microsoft iframe URL.
    /// </summary>
    private async Task ContinueToAgreement()
    {
        // Guards against double submission and against re-posting once an iframe URL exists;
        // validation runs last so it is skipped while a request is in flight.
        if (_sendingCloudAgreement || _msIframeUrl != null || !await _editForm!.Validate())
        {
            return;
        }

        _sendingCloudAgreement = true;
        try
        {
            // Carries the existing acceptance Id, which polling later uses to query status; it
            // stays null if the loaded agreement has no acceptance.
            _acceptanceModel.Id = _agreementModel?.Acceptance?.Id;
            var attestationId = await CustomerAgreementProxy.CreateEnhancedAttestation(_acceptanceModel);
            _msIframeUrl = "https://cdn.partner.microsoft.com/mca/"
                + "?attestationid=" + attestationId;

            // Deliberately not awaited: ContinueToAgreement returns at once so the button
            // re-enables and the iframe renders while polling runs in the background.
            _ = PollAttestationStatus();
        }
        catch (Exception ex)
        {
            await Js.ToastError(ex);
        }
        finally
        {
            _sendingCloudAgreement = false;
        }
    }

    /// <summary>
    /// Poll the Microsoft attestation status every 5s until it leaves "Pending",
    /// then finalize. Cancelled by <see cref="DisposeAsync"/> if the user navigates away.
    /// </summary>
    private async Task PollAttestationStatus()
    {
        // Created inside the poll so DisposeAsync cancels only an active loop; before any poll
        // starts, _pollCts is null and disposal does nothing.
        _pollCts = new CancellationTokenSource();
        var token = _pollCts.Token;
        try
        {
            while (!token.IsCancellationRequested)
            {
                // Waits before the first check, so the earliest status query is about 5 seconds
                // after the iframe appears.
                await Task.Delay(5000, token);

                var status = await CustomerAgreementProxy.GetEnhancedAttestationStatus(_acceptanceModel.Id);
                // Any status other than Pending, compared case-insensitively, ends polling and
                // finalizes, including an empty or null status.
                if (!string.Equals(status, PendingStatus, StringComparison.OrdinalIgnoreCase))
                {
                    await FinalizeAttestation();
                    return;
                }
            }
        }
        catch (TaskCanceledException) // shutdown — ignored
        {
        }
        catch (Exception ex)
        {
            // The poll runs off the render context after awaits, so UI calls are marshalled
            // through InvokeAsync.
            await InvokeAsync(() => Js.ToastError(ex));
        }
    }

    /// <summary>
    /// Replace the iframe with the plain spinner and show the Thank You message.
    /// </summary>
    private async Task FinalizeAttestation()
    {
        _finalizing = true;
        // Renders the finalizing label before the server call, which may take a while.
        await InvokeAsync(StateHasChanged);

        try
        {
            await CustomerAgreementProxy.FinalizeEnhancedAttestation(_acceptanceModel);
            _showSuccessMessage = true;
        }
        catch (Exception ex)
        {
            await InvokeAsync(() => Js.ToastError(ex));
        }
        finally
        {
            _finalizing = false;
            await InvokeAsync(StateHasChanged);
        }
    }

    /// <inheritdoc />
    public ValueTask DisposeAsync()
    {
        _pollCts?.Cancel();
        _pollCts?.Dispose();
        return ValueTask.CompletedTask;
    }
}
