using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.VerifiedId;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using System.Timers;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;

/// <summary>
/// Verified ID (digital ID) subsection for an account. Renders an availability-aware state machine
/// (not available → hide; not registered → setup; pending → QR code + pin with polling;
/// confirmed → badge + reset).
/// </summary>
/// <remarks>
/// Polling stops once the status is no longer pending; the timer is disposed with the component.
/// </remarks>
public partial class VerifiedIdSection : ComponentBase, IDisposable
{
    private const int PollIntervalMs = 5000;

    [Inject] public IVerifiedIdController Controller { get; set; }
    [Inject] public IJSRuntime Js { get; set; }

    /// <summary>The parent organization Id.</summary>
    [Parameter][EditorRequired] public int OrgItemId { get; set; }

    /// <summary>The owning account Id.</summary>
    [Parameter][EditorRequired] public int AccountId { get; set; }

    /// <summary>
    /// When false, OnInitializedAsync returns before _status is fetched, so it stays null and the
    /// markup renders nothing.
    /// </summary>
    private bool _available;
    private bool _loading;
    private VerifiedIdStatusUi _status;
    private System.Timers.Timer _pollTimer;

    /// <inheritdoc />
    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();

        // Not available → the whole subsection stays hidden, so gate BEFORE fetching any status.
        _available = await Controller.IsVerifiedIdAvailable(OrgItemId);
        if (!_available) return;

        _status = await Controller.GetVerifiedIdStatus(OrgItemId, AccountId);
        if (IsPending(_status.Status))
        {
            StartPolling();
        }
    }

    /// <summary>
    /// Requests a new digital ID issuance and starts polling while the request is pending.
    /// </summary>
    private async Task SetupDigitalId()
    {
        try
        {
            _loading = true;
            _status = await Controller.CreateVerifiedIdIssuanceRequest(OrgItemId, AccountId);
            if (IsPending(_status.Status))
            {
                StartPolling();
            }
        }
        catch (Exception ex)
        {
            // Failures surface as a toast; _status keeps its previous value, so the setup button
            // stays available for another try.
            await ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            _loading = false;
        }
    }

    /// <summary>
    /// Resets the digital ID after a confirmation prompt; the subsection returns to the not-registered state.
    /// </summary>
    private async Task ResetDigitalId()
    {
        var confirmed = await JsHelper.Confirm(Js, this.Localize("VerifiedId_ConfirmReset"));
        if (!confirmed) return;

        try
        {
            _loading = true;
            await Controller.ResetVerifiedId(OrgItemId, AccountId);
            // Stops a poll that could still be running, so a late tick cannot overwrite the
            // NotRegistered state set next.
            StopPolling();
            // Set locally rather than re-fetched, which puts the setup button back without another
            // status call.
            _status = new VerifiedIdStatusUi { Status = VerifiedIdCredentialStatusUi.NotRegistered };
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            _loading = false;
        }
    }

    /// <summary>Whether the status is a transient (still progressing) one that warrants polling.</summary>
    private static bool IsPending(VerifiedIdCredentialStatusUi status)
        => status is VerifiedIdCredentialStatusUi.AddRequestSent
            or VerifiedIdCredentialStatusUi.AddRequestRetrieved;

    /// <summary>Starts (or restarts) the refresh poll.</summary>
    private void StartPolling()
    {
        if (_pollTimer is null)
        {
            // Created once and reused, so a second setup after a reset restarts the same timer
            // instead of attaching another Elapsed handler.
            _pollTimer = new(PollIntervalMs);
            _pollTimer.Elapsed += OnPollTimerElapsed;
        }
        // System.Timers.Timer repeats by default, so this polls every 5000 ms until StopPolling
        // runs.
        _pollTimer.Start();
    }

    /// <summary>Stops the refresh poll.</summary>
    private void StopPolling() => _pollTimer?.Stop();

    /// <summary>
    /// Poll tick: refreshes the status; stops once it is no longer pending. Runs on a
    /// threadpool thread, so the render happens through the synchronization context.
    /// </summary>
    private async void OnPollTimerElapsed(object sender, ElapsedEventArgs e)
    {
        VerifiedIdStatusUi status;
        // An exception escaping an async void handler is not observed by any caller, so every
        // failure is swallowed here and the next tick simply tries again.
        try
        {
            // Fetched on the timer thread; only the assignment and render below run through
            // InvokeAsync on the renderer's context.
            status = await Controller.GetVerifiedIdStatus(OrgItemId, AccountId);

            await InvokeAsync(() =>
            {
                // Only Status and IssuedOn are copied into the existing object, so the Url and
                // PinCode shown with the QR code stay as they were.
                if (_status is not null)
                {
                    _status.Status = status.Status;
                    _status.IssuedOn = status.IssuedOn;
                }
                else
                {
                    _status = status;
                }

                // Uses the fetched status, so polling stops on the first confirmed or failed
                // answer.
                if (!IsPending(status.Status)) StopPolling();
                StateHasChanged();
            });
        }
        catch
        {
        }
    }

    /// <inheritdoc />
    public void Dispose()
    {
        if (_pollTimer is not null)
        {
            // Detaching the handler first keeps an already queued tick from reaching a disposed
            // component.
            _pollTimer.Elapsed -= OnPollTimerElapsed;
            _pollTimer.Dispose();
        }
    }
}
