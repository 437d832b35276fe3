using TalleRex.Core.WebDavPortal.Client.Helpers;
using TalleRex.Core.WebDavPortal.Controllers;
using TalleRex.Core.WebDavPortal.Dto.Account;
using TalleRex.Core.WebDavPortal.Shared;
using TalleRex.Core.WebDavPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.Helpers;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using System.Timers;
using Timer = System.Timers.Timer;

namespace TalleRex.Core.WebDavPortal.Client.Pages.Account.Components;

/// <summary>
/// Shows the user's Verified ID state and drives setup, status polling and reset; renders nothing
/// when the feature is unavailable.
/// </summary>
public class VerifiedId : ComponentBase, IDisposable
{
    #region Injects

    [Inject]
    public IJSRuntime Js { get; set; }

    [Inject]
    public IUsersController UsersController { get; set; }

    #endregion

    #region Poll timer

    /// <summary>
    /// Poll cadence while the Verified ID request is pending.
    /// </summary>
    private const int PollIntervalMs = 5000;

    /// <summary>
    /// Whether the Verified ID feature is configured server-side. When false,
    /// the whole section is hidden.
    /// </summary>
    private bool _available;

    /// <summary>
    /// Set while a setup or reset call runs and passed to the action buttons as their loading
    /// state.
    /// </summary>
    private bool _loading;
    /// <summary>
    /// Created lazily on the first pending status and kept for reuse; null until polling is first
    /// needed.
    /// </summary>
    private Timer? _pollTimer;

    #endregion

    #region Model

    /// <summary>
    /// Stays null when the feature is unavailable or before the first status arrives; the body
    /// shows a spinner while its status is null.
    /// </summary>
    public VerifiedIdModel? Model { get; set; }

    #endregion

    #region Lifecycle

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        // Checked first so that an unavailable feature makes no status request and starts no
        // timer.
        _available = await UsersController.IsVerifiedIdAvailable();
        if (!_available)
        {
            return;
        }

        Model = new VerifiedIdModel
        {
            Status = await UsersController.GetVerifiedIdStatus()
        };

        // A page opened mid-issuance resumes polling without the user pressing setup again.
        if (IsPending(Model.Status.Status))
        {
            StartPolling();
        }
    }

    #endregion

    #region Actions

    /// <summary>
    /// Creates a Verified ID issuance request.
    /// The user then scans the displayed QR code to accept.
    /// </summary>
    private async Task SetupDigitalId()
    {
        try
        {
            _loading = true;

            // Replaces the whole status object, so the QR URL and PIN from the new request are
            // what gets rendered.
            Model!.Status = await UsersController.CreateVerifiedIdIssuanceRequest();

            if (IsPending(Model.Status.Status))
            {
                StartPolling();
            }
        }
        catch (Exception ex)
        {
            await Js.ToastError(ex);
        }
        finally
        {
            _loading = false;
        }
    }

    /// <summary>
    /// After confirmation, resets the Verified ID on the server so the setup flow is shown again.
    /// </summary>
    private async Task ResetDigitalId()
    {
        if (!await JsHelper.Confirm(Js, LocalizationHelper.Localize(this, "ConfirmReset")))
        {
            return;
        }

        try
        {
            _loading = true;
            await UsersController.ResetVerifiedId();
            // Stops polling before the local status is reset, so a tick that is still due cannot
            // put back a pending status over the cleared one.
            StopPolling();
            Model!.Status = new VerifiedIdStatusUi { Status = VerifiedIdCredentialStatusUi.NoCredentialData };
        }
        catch (Exception ex)
        {
            await Js.ToastError(ex);
        }
        finally
        {
            _loading = false;
        }
    }

    /// <summary>
    /// Returns whether the request is still awaiting a scan/issuance, for which polling applies.
    /// </summary>
    private static bool IsPending(VerifiedIdCredentialStatusUi status) =>
        status is VerifiedIdCredentialStatusUi.ScanRequired or VerifiedIdCredentialStatusUi.Loading;

    /// <summary>
    /// Creates and starts the <see cref="Timer"/> that polls the server for the request status,
    /// reusing the existing instance across restarts instead of allocating a new one each time.
    /// </summary>
    private void StartPolling()
    {
        if (_pollTimer is null)
        {
            // System.Timers.Timer repeats by default, so ticks keep coming every five seconds
            // until StopPolling is called.
            _pollTimer = new Timer(PollIntervalMs);
            // The handler is detached again in Dispose, so the timer keeps no reference to a
            // disposed component.
            _pollTimer.Elapsed += OnPollTimerElapsed!;
        }

        _pollTimer.Start();
    }

    /// <summary>
    /// Stops the <see cref="Timer"/>, if any, so polling ends while leaving the instance reusable.
    /// </summary>
    private void StopPolling()
    {
        _pollTimer?.Stop();
    }

    /// <summary>
    /// Called on each <see cref="PollIntervalMs"/> tick, fetches the current request status and stops polling once it leaves the pending states.
    /// </summary>
    /// <param name="sender">The timer.</param>
    /// <param name="elapsedEventArgs">The elapsed event arguments.</param>
    private async void OnPollTimerElapsed(object sender, ElapsedEventArgs elapsedEventArgs)
    {
        // Declared outside the try so that a failed fetch simply skips this tick.
        VerifiedIdStatusUi status;
        try
        {
            status = await UsersController.GetVerifiedIdStatus();

            // Timer ticks run outside the renderer's sync context, so the model update and
            // StateHasChanged must be marshalled through InvokeAsync.
            await InvokeAsync(() =>
            {
                if (Model!.Status is not null)
                {
                    // Only the state and issue date are copied, which keeps the URL and PIN from
                    // the issuance request on the existing object.
                    Model.Status.Status = status.Status;
                    Model.Status.IssuedOn = status.IssuedOn;
                }
                else
                {
                    Model.Status = status;
                }

                if (!IsPending(status.Status))
                {
                    // Polling ends at the first non-pending state, e.g. Confirmed or Expired;
                    // errors never stop it.
                    StopPolling();
                }

                StateHasChanged();
            });
        }
        catch
        {
            // Transient failure — next tick will retry.
        }
    }

    #endregion

    #region Render

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (!_available)
        {
            return;
        }

        builder.OpenComponent<CollapsedPanel>(0);
        builder.AddAttribute(1, "Header", (RenderFragment)(header => header.AddContent(0, LocalizationHelper.Localize(this, "Header"))));
        builder.AddAttribute(2, "Body", (RenderFragment)RenderBody);
        builder.CloseComponent();
    }

    /// <summary>
    /// Renders the panel body for the current credential status.
    /// </summary>
    private void RenderBody(RenderTreeBuilder builder)
    {
        // Null status means the initial fetch has not produced a result yet.
        if (Model?.Status is null)
        {
            builder.OpenComponent<Spinner>(0);
            builder.CloseComponent();
            return;
        }

        switch (Model.Status.Status)
        {
            case VerifiedIdCredentialStatusUi.NoCredentialData:
            // An expired credential offers the same setup action as having none.
            case VerifiedIdCredentialStatusUi.Expired:
                RenderButton(builder, ButtonStyle.Primary, SetupDigitalId, "Setup");
                break;

            case VerifiedIdCredentialStatusUi.ScanRequired:
            case VerifiedIdCredentialStatusUi.Loading:
                builder.OpenComponent<FormGroup>(10);
                builder.AddComponentParameter(11, "Class", "mb-1");
                builder.AddAttribute(12, "ChildContent", (RenderFragment)RenderScan);
                builder.CloseComponent();
                break;

            case VerifiedIdCredentialStatusUi.Confirmed:
                builder.OpenElement(20, "label");
                builder.AddAttribute(21, "class", "mt-2 mr-3");
                builder.AddMarkupContent(22, "<i class=\"fas fa-check mr-1\"></i>");
                builder.AddContent(23, LocalizationHelper.Localize(this, "Confirmed"));
                builder.CloseElement();
                RenderButton(builder, ButtonStyle.Default, ResetDigitalId, "Reset");
                break;
        }
    }

    /// <summary>
    /// Renders the QR code to scan and, when present, the PIN code.
    /// </summary>
    private void RenderScan(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "label");
        builder.AddAttribute(1, "class", "d-block");
        builder.AddContent(2, LocalizationHelper.Localize(this, "ScanText"));
        builder.CloseElement();

        builder.OpenComponent<QrCode>(3);
        // In this branch Status is non-null, because RenderBody checks it before calling this
        // method.
        builder.AddComponentParameter(4, "Value", Model!.Status!.Url);
        builder.CloseComponent();

        if (!string.IsNullOrEmpty(Model.Status.PinCode))
        {
            builder.OpenElement(5, "label");
            builder.AddAttribute(6, "class", "mt-1 ml-3");
            builder.AddContent(7, LocalizationHelper.Localize(this, "PinLabel"));
            builder.AddContent(8, ": ");
            builder.AddContent(9, Model.Status.PinCode);
            builder.CloseElement();
        }
    }

    /// <summary>
    /// Renders an action button with a localized caption.
    /// </summary>
    private void RenderButton(RenderTreeBuilder builder, ButtonStyle style, Func<Task> onClick, string textKey)
    {
        builder.OpenComponent<Button>(30);
        builder.AddComponentParameter(31, "Style", style);
        builder.AddComponentParameter(32, "OnClick", EventCallback.Factory.Create(this, onClick));
        builder.AddComponentParameter(33, "IsLoading", _loading);
        builder.AddAttribute(34, "ChildContent", (RenderFragment)(content => content.AddContent(35, LocalizationHelper.Localize(this, textKey))));
        builder.CloseComponent();
    }

    #endregion

    #region Dispose

    /// <summary>
    /// Safe when polling never started, since the timer is only created by StartPolling.
    /// </summary>
    public void Dispose()
    {
        if (_pollTimer is not null)
        {
            _pollTimer.Elapsed -= OnPollTimerElapsed!;
            _pollTimer.Dispose();
        }
    }

    #endregion
}
