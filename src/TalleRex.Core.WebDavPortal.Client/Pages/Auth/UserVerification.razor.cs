/*
 * Drives a multi-step identity check page opened from a link that carries a GUID token, taken from
 * either the route or the query string. Initialization checks the token with the injected
 * verification controller and loads which methods are allowed. The user then picks an SMS code,
 * authenticator approval or a QR-based ID check, and each handler updates shared page state (Step,
 * IsLoading, messages, selected method) before and after its server call. The Step value selects
 * what BuildRenderTree draws: 0 for loading or error, 1 for method choice, 2 for PIN entry, 3 for
 * the final result and 4 for the ID check. The ID check polls its status on a timer until it
 * leaves the pending states, and Dispose releases that timer.
 */
using System;
using System.Threading.Tasks;
using System.Timers;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using TalleRex.Core.WebDavPortal.Client.Shared;
using TalleRex.Core.WebDavPortal.Controllers;
using TalleRex.Core.WebDavPortal.Dto.Auth;
using TalleRex.Core.WebDavPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;

namespace TalleRex.Core.WebDavPortal.Client.Pages.Auth;

[Layout(typeof(LoginLayout))]
[Route("/account/user-verification")]
[Route("/account/user-verification/{TokenFromRoute}")]
public class UserVerification : ComponentBase, IDisposable
{
	/// <summary>
	/// Interval for the status timer in milliseconds; the timer repeats, so the status is queried
	/// every 5 seconds until StopPolling runs.
	/// </summary>
	private const int PollIntervalMs = 5000;

	/// <summary>
	/// Shared inline style for the full-width buttons in the method, PIN and retry views.
	/// </summary>
	private const string ButtonStyle = "font-size: 0.95rem; padding: 0.75rem; border-radius: 8px;";
	/// <summary>
	/// These markup constants are written with AddMarkupContent, so they are inserted as HTML
	/// rather than as escaped text.
	/// </summary>
	private const string SpinnerMarkup = "<span class=\"spinner-border spinner-border-sm mr-2\" role=\"status\"></span>";
	private const string SuccessIconMarkup = "<div style=\"width: 64px; height: 64px; border-radius: 50%; background: rgba(40, 167, 69, 0.1); display: inline-flex; align-items: center; justify-content: center; margin-bottom: 1rem;\"><i class=\"fal fa-check fa-2x\" style=\"color: #28a745;\"></i></div>";
	private const string FailureIconMarkup = "<div style=\"width: 64px; height: 64px; border-radius: 50%; background: rgba(220, 53, 69, 0.1); display: inline-flex; align-items: center; justify-content: center; margin-bottom: 1rem;\"><i class=\"fal fa-times fa-2x\" style=\"color: #dc3545;\"></i></div>";

	/// <summary>
	/// Set only by the reference capture in BuildPinStep, so it stays null until the PIN step has
	/// rendered; VerifyPin checks for that before focusing.
	/// </summary>
	private MfaEditor _mfaEditor = null!;
	/// <summary>
	/// Created by the first StartPolling and then reused across stops and restarts; null means no
	/// ID check has polled on this page.
	/// </summary>
	private System.Timers.Timer? _pollTimer;

	[Inject]
	private IUserVerificationController VerificationController { get; set; } = null!;

	[Inject]
	private NavigationManager Navigation { get; set; } = null!;

	[Parameter]
	public string? TokenFromRoute { get; set; }

	[SupplyParameterFromQuery(Name = "token")]
	public string? TokenFromQuery { get; set; }

	/// <summary>
	/// The route segment wins over the query string: with /account/user-verification/{a}?token={b},
	/// the value {a} is used.
	/// </summary>
	private string? Token => TokenFromRoute ?? TokenFromQuery;
	/// <summary>
	/// Step 0 serves both as the initial validating state and as the terminal state for a bad link.
	/// </summary>
	private int Step { get; set; } = 0;
	private bool IsLoading { get; set; }
	private string? ErrorMessage { get; set; }
	private string? SuccessMessage { get; set; }
	private string? PinCode { get; set; }
	private bool IsVerificationSuccessful { get; set; }
	private UserVerificationMethodUi? SelectedMethod { get; set; }

	private UserVerificationDto? VerificationInfo { get; set; }
	private VerifiedIdPresentationDto? VerifiedIdInfo { get; set; }

	protected override async Task OnInitializedAsync()
	{
		// A missing, empty or non-GUID token never reaches the server; Step stays 0 and, with
		// IsLoading false, only the header and error alert render.
		if (string.IsNullOrEmpty(Token) || !Guid.TryParse(Token, out var tokenGuid))
		{
			ErrorMessage = LocalizationHelper.Localize<UserVerification>(this, "InvalidLink");
			return;
		}

		// Rendering before the await shows the step 0 spinner while the token is checked.
		IsLoading = true;
		StateHasChanged();

		try
		{
			VerificationInfo = await VerificationController.GetVerificationMethods(tokenGuid);
			if (VerificationInfo == null || !VerificationInfo.IsTokenValid)
			{
				// The server's own message is preferred; a null response falls back to the generic
				// expired-link text.
				ErrorMessage = VerificationInfo?.ErrorMessage ?? LocalizationHelper.Localize<UserVerification>(this, "InvalidOrExpiredLink");
				Step = 0;
			}
			else
			{
				Step = 1;
			}
		}
		catch (Exception ex)
		{
			// An exception also leaves Step at 0, so the page shows only the formatted error with
			// no way forward.
			ErrorMessage = LocalizationHelper.LocalizeFormat<UserVerification>(this, "FailedToValidateLink", ex.Message);
		}
		finally
		{
			IsLoading = false;
			StateHasChanged();
		}
	}

	private async Task SendSms()
	{
		// Recording the method before rendering lets BuildMethodButton put the spinner on this
		// button only.
		SelectedMethod = UserVerificationMethodUi.Sms;
		IsLoading = true;
		ErrorMessage = null;
		SuccessMessage = null;
		StateHasChanged();

		try
		{
			// The token parses here because method buttons appear only after OnInitializedAsync
			// has accepted it as a GUID.
			var result = await VerificationController.SendVerificationSms(Guid.Parse(Token!));
			if (result.Success)
			{
				SuccessMessage = LocalizationHelper.Localize<UserVerification>(this, "CodeSentToPhone");
				// Moving to step 2 shows the PIN editor; on failure Step is not touched, so a
				// resend from step 2 stays on step 2.
				Step = 2;
			}
			else
			{
				ErrorMessage = result.ErrorMessage ?? LocalizationHelper.Localize<UserVerification>(this, "FailedToSendSms");
			}
		}
		catch (Exception ex)
		{
			ErrorMessage = ex.Message;
		}
		finally
		{
			IsLoading = false;
			StateHasChanged();
		}
	}

	private async Task BeginAuthenticator()
	{
		SelectedMethod = UserVerificationMethodUi.Authenticator;
		IsLoading = true;
		ErrorMessage = null;
		SuccessMessage = null;
		StateHasChanged();

		try
		{
			var result = await VerificationController.BeginAuthenticatorVerification(Guid.Parse(Token!));
			// Success alone is not enough; the result must also be complete, otherwise it is
			// treated as not approved and the user stays on the method list.
			if (result.Success && result.IsComplete)
			{
				IsVerificationSuccessful = true;
				SuccessMessage = LocalizationHelper.Localize<UserVerification>(this, "VerifiedViaAuthenticator");
				Step = 3;
			}
			else
			{
				ErrorMessage = result.ErrorMessage ?? LocalizationHelper.Localize<UserVerification>(this, "AuthenticatorNotApproved");
			}
		}
		catch (Exception ex)
		{
			ErrorMessage = ex.Message;
		}
		finally
		{
			IsLoading = false;
			StateHasChanged();
		}
	}

	private async Task VerifyPin()
	{
		// A PIN shorter than four characters is never sent: for "123" the editor just regains
		// focus, and no message or state changes.
		if (string.IsNullOrEmpty(PinCode) || PinCode.Length < 4)
		{
			if (_mfaEditor != null)
			{
				await _mfaEditor.Focus();
			}
			return;
		}

		IsLoading = true;
		ErrorMessage = null;
		SuccessMessage = null;
		StateHasChanged();

		try
		{
			var result = await VerificationController.VerifyPinCode(Guid.Parse(Token!), PinCode);

			// There are three outcomes. A correct PIN ends on step 3 as a success. A rejection the
			// server marks complete ends on step 3 as a failure with no retry. Any other rejection
			// stays on step 2 for another attempt.
			if (result.Success)
			{
				IsVerificationSuccessful = true;
				SuccessMessage = LocalizationHelper.Localize<UserVerification>(this, "VerifiedSuccessfullyShort");
				Step = 3;
			}
			else if (result.IsComplete)
			{
				IsVerificationSuccessful = false;
				ErrorMessage = result.ErrorMessage;
				Step = 3;
			}
			else
			{
				ErrorMessage = result.ErrorMessage ?? LocalizationHelper.Localize<UserVerification>(this, "IncorrectPin");
				if (result.RemainingAttempts > 0)
				{
					// Example: RemainingAttempts of 2 appends " (2 attempts remaining)", 1 appends
					// " (1 attempt remaining)", and 0 or less appends nothing.
					ErrorMessage += $" ({result.RemainingAttempts} attempt{(result.RemainingAttempts == 1 ? "" : "s")} remaining)";
				}
				// Clearing the PIN empties the bound editor, so the next attempt starts fresh.
				PinCode = null;
			}
		}
		catch (Exception ex)
		{
			ErrorMessage = ex.Message;
		}
		finally
		{
			IsLoading = false;
			StateHasChanged();
		}
	}

	private async Task ResendSms()
	{
		// Clearing first removes the stale code from the editor; SendSms then resets both messages
		// and, on success, sets Step to 2 again.
		PinCode = null;
		ErrorMessage = null;
		await SendSms();
		// SendSms sets ErrorMessage only on failure, so the "new code" message replaces the default
		// one only when the resend worked.
		if (ErrorMessage == null)
		{
			SuccessMessage = LocalizationHelper.Localize<UserVerification>(this, "NewCodeSent");
		}
	}

	private async Task BeginVerifiedId()
	{
		SelectedMethod = UserVerificationMethodUi.VerifiedId;
		IsLoading = true;
		ErrorMessage = null;
		SuccessMessage = null;
		StateHasChanged();

		try
		{
			VerifiedIdInfo = await VerificationController.BeginVerifiedIdVerification(Guid.Parse(Token!));
			// Step 4 is set as soon as the response arrives, so the QR code, the failure view or
			// only the back button shows, depending on the returned status.
			Step = 4;

			// Polling starts only while the presentation is Requested or ProofGenerated; a status
			// that is already settled is just rendered.
			if (IsVerifiedIdPending(VerifiedIdInfo.Status))
			{
				StartPolling();
			}
		}
		catch (Exception ex)
		{
			ErrorMessage = ex.Message;
		}
		finally
		{
			IsLoading = false;
			StateHasChanged();
		}
	}

	/// <summary>
	/// Requested and ProofGenerated are the states in which the page keeps waiting and shows the QR
	/// code.
	/// </summary>
	private static bool IsVerifiedIdPending(VerifiedIdPresentationStatusUi status)
	{
		return status == VerifiedIdPresentationStatusUi.Requested ||
		       status == VerifiedIdPresentationStatusUi.ProofGenerated;
	}

	/// <summary>
	/// Failed and Expired both lead to the failure view with a retry button; a status that is
	/// neither pending nor failed shows only the back button in step 4.
	/// </summary>
	private static bool IsVerifiedIdFailed(VerifiedIdPresentationStatusUi status)
	{
		return status == VerifiedIdPresentationStatusUi.Failed ||
		       status == VerifiedIdPresentationStatusUi.Expired;
	}

	private void StartPolling()
	{
		// The timer is built once and reused, so a retry or a second ID check restarts the same
		// instance instead of attaching the handler again.
		if (_pollTimer == null)
		{
			// System.Timers.Timer repeats by default, so Elapsed keeps firing every interval until
			// Stop is called.
			_pollTimer = new System.Timers.Timer(PollIntervalMs);
			_pollTimer.Elapsed += OnPollTimerElapsed;
		}
		_pollTimer.Start();
	}

	private void StopPolling()
	{
		_pollTimer?.Stop();
	}

	/// <summary>
	/// This is async void because it is a timer event handler; the catch keeps a failed status call
	/// or render from escaping onto the timer thread, and the next tick simply tries again.
	/// </summary>
	private async void OnPollTimerElapsed(object? sender, ElapsedEventArgs elapsedEventArgs)
	{
		try
		{
			// The status is fetched on the timer thread; only the state changes below are
			// marshalled to the renderer through InvokeAsync.
			var status = await VerificationController.GetVerifiedIdVerificationStatus(Guid.Parse(Token!));

			await InvokeAsync(() =>
			{
				if (VerifiedIdInfo != null)
				{
					// The status is updated in place on the existing presentation, which keeps its
					// Url for the QR code.
					VerifiedIdInfo.Status = status.Status;
				}

				// Any non-pending status ends polling. Only Presented moves to the success result;
				// Failed or Expired stays on step 4, where BuildVerifiedIdStep shows the retry
				// view.
				if (!IsVerifiedIdPending(status.Status))
				{
					StopPolling();
					if (status.Status == VerifiedIdPresentationStatusUi.Presented)
					{
						IsVerificationSuccessful = true;
						SuccessMessage = LocalizationHelper.Localize<UserVerification>(this, "VerifiedViaIdAndFaceCheck");
						Step = 3;
					}
				}

				StateHasChanged();
			});
		}
		catch (Exception)
		{
			// Ignore polling errors
		}
	}

	private void BackToMethodSelection()
	{
		// Stopping the timer means no further status checks are started while the user is on the
		// method list; the instance is kept for a later StartPolling.
		StopPolling();
		PinCode = null;
		ErrorMessage = null;
		SuccessMessage = null;
		Step = 1;
		StateHasChanged();
	}

	/// <summary>
	/// Releases the timer when the component is removed, unsubscribing first so the timer no longer
	/// references the handler. Nothing happens if no ID check ever polled.
	/// </summary>
	public void Dispose()
	{
		if (_pollTimer != null)
		{
			_pollTimer.Elapsed -= OnPollTimerElapsed;
			_pollTimer.Dispose();
		}
	}

	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		// Sequence numbers are fixed literals, so the renderer can match elements between renders;
		// each helper opens a region under its own sequence, and numbers inside a region start
		// again at 0.
		builder.OpenElement(0, "div");
		builder.AddAttribute(1, "class", "col-xl-5 col-lg-6 col-md-7 ml-auto mr-auto");
		builder.OpenElement(2, "div");
		builder.AddAttribute(3, "class", "card rounded-plus bg-faded shadow-sm");
		builder.AddAttribute(4, "style", "padding: 2.5rem 2rem;");
		builder.OpenElement(5, "div");

		BuildHeader(builder, 6);
		// Both alerts render above the active step, so a message set by one handler stays visible
		// in the next step until another handler clears it.
		BuildAlert(builder, 7, "alert alert-danger text-danger", ErrorMessage);
		BuildAlert(builder, 8, "alert alert-success text-success", SuccessMessage);

		switch (Step)
		{
			case 0:
				BuildLoadingStep(builder, 9);
				break;
			case 1:
				BuildMethodSelectionStep(builder, 10);
				break;
			case 2:
				BuildPinStep(builder, 11);
				break;
			case 3:
				BuildResultStep(builder, 12);
				break;
			case 4:
				BuildVerifiedIdStep(builder, 13);
				break;
		}

		builder.CloseElement();
		builder.CloseElement();
		builder.CloseElement();
	}

	private void BuildHeader(RenderTreeBuilder builder, int sequence)
	{
		builder.OpenRegion(sequence);
		builder.OpenElement(0, "div");
		builder.AddAttribute(1, "class", "text-center mb-3");
		builder.AddMarkupContent(2, "<div style=\"width: 56px; height: 56px; border-radius: 50%; background: rgba(var(--theme-rgb-primary), 0.1); display: inline-flex; align-items: center; justify-content: center; margin-bottom: 1rem;\"><i class=\"fal fa-user-check fa-lg color-primary\"></i></div>");
		builder.OpenElement(3, "h4");
		builder.AddAttribute(4, "class", "fw-500 mb-2 color-primary");
		builder.AddAttribute(5, "style", "font-size: 1.5rem; letter-spacing: -0.01em;");
		builder.AddContent(6, LocalizationHelper.Localize<UserVerification>(this, "IdentityVerification"));
		builder.CloseElement();

		// Steps 3 and 4 have no subtitle, and step 0 shows "ValidatingLink" only while no error
		// has been set.
		var subtitleKey = Step switch
		{
			0 when ErrorMessage == null => "ValidatingLink",
			1 => "SelectMethod",
			2 => "EnterCodeFromPhone",
			_ => null
		};
		if (subtitleKey != null)
		{
			builder.OpenElement(7, "p");
			builder.AddAttribute(8, "class", "text-muted");
			builder.AddAttribute(9, "style", "font-size: 0.9rem; line-height: 1.6;");
			builder.AddContent(10, LocalizationHelper.Localize<UserVerification>(this, subtitleKey));
			builder.CloseElement();
		}

		builder.CloseElement();
		builder.CloseRegion();
	}

	private static void BuildAlert(RenderTreeBuilder builder, int sequence, string cssClass, string? message)
	{
		// A null or empty message adds nothing to the render tree.
		if (string.IsNullOrEmpty(message))
		{
			return;
		}

		builder.OpenRegion(sequence);
		builder.OpenElement(0, "div");
		builder.AddAttribute(1, "class", cssClass);
		builder.AddAttribute(2, "style", "font-size: 0.88rem; border-radius: 8px;");
		builder.AddContent(3, message);
		builder.CloseElement();
		builder.CloseRegion();
	}

	private void BuildLoadingStep(RenderTreeBuilder builder, int sequence)
	{
		// The spinner appears only while loading; after a failed token check, step 0 is left with
		// just the header and the error alert.
		if (!IsLoading)
		{
			return;
		}

		builder.OpenRegion(sequence);
		builder.OpenElement(0, "div");
		builder.AddAttribute(1, "class", "text-center mt-4");
		builder.OpenElement(2, "div");
		builder.AddAttribute(3, "class", "spinner-border text-primary");
		builder.AddAttribute(4, "role", "status");
		builder.OpenElement(5, "span");
		builder.AddAttribute(6, "class", "sr-only");
		builder.AddContent(7, LocalizationHelper.Localize<UserVerification>(this, "Loading"));
		builder.CloseElement();
		builder.CloseElement();
		builder.CloseElement();
		builder.CloseRegion();
	}

	private void BuildMethodSelectionStep(RenderTreeBuilder builder, int sequence)
	{
		builder.OpenRegion(sequence);

		// Each method appears only when the server allowed it, and with no verification info no
		// button renders. A missing masked phone falls back to the literal word "phone".
		if (VerificationInfo?.AllowSms ?? false)
		{
			BuildMethodButton(builder, 0, "form-group mt-3", SendSms, UserVerificationMethodUi.Sms, "fal fa-mobile-alt",
				LocalizationHelper.Localize<UserVerification>(this, "SendSmsTo") + " " + (VerificationInfo.MaskedPhone ?? "phone"));
		}

		if (VerificationInfo?.AllowAuthenticator ?? false)
		{
			BuildMethodButton(builder, 1, "form-group", BeginAuthenticator, UserVerificationMethodUi.Authenticator, "fal fa-shield-check",
				LocalizationHelper.Localize<UserVerification>(this, "MicrosoftAuthenticator"));
		}

		if (VerificationInfo?.AllowVerifiedId ?? false)
		{
			BuildMethodButton(builder, 2, "form-group", BeginVerifiedId, UserVerificationMethodUi.VerifiedId, "fal fa-id-card",
				LocalizationHelper.Localize<UserVerification>(this, "VerifyWithIdAndFaceCheck"));
		}

		builder.CloseRegion();
	}

	private void BuildMethodButton(RenderTreeBuilder builder, int sequence, string groupClass, Func<Task> onClick,
		UserVerificationMethodUi method, string iconClass, string text)
	{
		builder.OpenRegion(sequence);
		builder.OpenElement(0, "div");
		builder.AddAttribute(1, "class", groupClass);
		builder.OpenElement(2, "button");
		builder.AddAttribute(3, "class", "btn btn-outline-primary btn-lg w-100");
		builder.AddAttribute(4, "style", ButtonStyle);
		builder.AddAttribute(5, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, onClick));
		// Every button is disabled while any request runs, but the spinner is drawn only on the
		// chosen method. Clicking SMS sets SelectedMethod to Sms and IsLoading to true, so the SMS
		// button spins and the other two are only disabled.
		builder.AddAttribute(6, "disabled", IsLoading);
		if (IsLoading && SelectedMethod == method)
		{
			builder.AddMarkupContent(7, SpinnerMarkup);
		}
		// The icon class is placed into raw markup; every caller in this page passes a constant
		// class.
		builder.AddMarkupContent(8, $"<i class=\"{iconClass} mr-2\"></i>");
		builder.AddContent(9, text);
		builder.CloseElement();
		builder.CloseElement();
		builder.CloseRegion();
	}

	private void BuildPinStep(RenderTreeBuilder builder, int sequence)
	{
		builder.OpenRegion(sequence);

		builder.OpenElement(0, "div");
		builder.AddAttribute(1, "class", "form-group text-center mt-3");
		builder.OpenComponent<MfaEditor>(2);
		builder.AddComponentParameter(3, "Disabled", IsLoading);
		builder.AddComponentParameter(4, "Value", PinCode);
		// Value and ValueChanged bind the editor two-way to PinCode, so clearing PinCode in a
		// handler empties the editor on the next render.
		builder.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.Create<string>(this, value => PinCode = value));
		// Captures the editor instance so VerifyPin can return focus to it when the code is too
		// short.
		builder.AddComponentReferenceCapture(6, component => _mfaEditor = (MfaEditor)component);
		builder.CloseComponent();
		builder.CloseElement();

		builder.OpenElement(7, "div");
		builder.AddAttribute(8, "class", "form-group");
		builder.OpenElement(9, "button");
		builder.AddAttribute(10, "class", "btn btn-primary btn-lg w-100");
		builder.AddAttribute(11, "style", ButtonStyle);
		builder.AddAttribute(12, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, VerifyPin));
		builder.AddAttribute(13, "disabled", IsLoading);
		if (IsLoading)
		{
			builder.AddMarkupContent(14, SpinnerMarkup);
		}
		builder.AddContent(15, LocalizationHelper.Localize<UserVerification>(this, "Verify"));
		builder.CloseElement();
		builder.CloseElement();

		builder.OpenElement(16, "div");
		builder.AddAttribute(17, "class", "form-group");
		builder.OpenElement(18, "button");
		builder.AddAttribute(19, "class", "btn btn-outline-secondary btn-lg w-100");
		builder.AddAttribute(20, "style", ButtonStyle);
		// Resend shares the loading flag with Verify, but only the Verify button shows a spinner.
		builder.AddAttribute(21, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ResendSms));
		builder.AddAttribute(22, "disabled", IsLoading);
		builder.AddContent(23, LocalizationHelper.Localize<UserVerification>(this, "ResendCode"));
		builder.CloseElement();
		builder.CloseElement();

		BuildBackButton(builder, 24);

		builder.CloseRegion();
	}

	private void BuildResultStep(RenderTreeBuilder builder, int sequence)
	{
		builder.OpenRegion(sequence);
		builder.OpenElement(0, "div");
		builder.AddAttribute(1, "class", "text-center mt-4");
		// The icon and headline depend only on IsVerificationSuccessful; the detailed message
		// comes from the alerts drawn above.
		builder.AddMarkupContent(2, IsVerificationSuccessful ? SuccessIconMarkup : FailureIconMarkup);
		builder.OpenElement(3, "p");
		builder.AddAttribute(4, "class", "mt-2");
		builder.AddAttribute(5, "style", "font-size: 0.95rem;");
		builder.AddContent(6, LocalizationHelper.Localize<UserVerification>(this,
			IsVerificationSuccessful ? "VerifiedSuccessfully" : "VerificationFailed"));
		builder.CloseElement();
		builder.CloseElement();
		builder.CloseRegion();
	}

	private void BuildVerifiedIdStep(RenderTreeBuilder builder, int sequence)
	{
		builder.OpenRegion(sequence);
		builder.OpenElement(0, "div");
		builder.AddAttribute(1, "class", "text-center mt-3");

		// A null presentation gives a null status, so neither view renders and only the back
		// button remains.
		var status = VerifiedIdInfo?.Status;
		if (status.HasValue && IsVerifiedIdPending(status.Value))
		{
			builder.OpenElement(2, "p");
			builder.AddAttribute(3, "class", "text-muted");
			builder.AddAttribute(4, "style", "font-size: 0.9rem; line-height: 1.6;");
			builder.AddContent(5, LocalizationHelper.Localize<UserVerification>(this, "ScanQrWithAuthenticator"));
			builder.CloseElement();
			builder.OpenElement(6, "div");
			builder.AddAttribute(7, "class", "form-group d-flex justify-content-center");
			builder.OpenComponent<QrCode>(8);
			// The null-forgiving operator is backed by the status check above, which can only be
			// true when VerifiedIdInfo exists.
			builder.AddComponentParameter(9, "Value", VerifiedIdInfo!.Url);
			builder.CloseComponent();
			builder.CloseElement();
		}
		else if (status.HasValue && IsVerifiedIdFailed(status.Value))
		{
			builder.AddMarkupContent(10, FailureIconMarkup);
			builder.OpenElement(11, "p");
			builder.AddAttribute(12, "class", "mt-2");
			builder.AddAttribute(13, "style", "font-size: 0.95rem;");
			builder.AddContent(14, LocalizationHelper.Localize<UserVerification>(this, "VerifiedIdVerificationFailed"));
			builder.CloseElement();
			builder.OpenElement(15, "div");
			builder.AddAttribute(16, "class", "form-group");
			builder.OpenElement(17, "button");
			builder.AddAttribute(18, "class", "btn btn-outline-primary btn-lg w-100");
			builder.AddAttribute(19, "style", ButtonStyle);
			// Try again calls BeginVerifiedId afresh, which requests a new presentation and
			// restarts polling if that presentation is pending.
			builder.AddAttribute(20, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, BeginVerifiedId));
			builder.AddAttribute(21, "disabled", IsLoading);
			builder.AddContent(22, LocalizationHelper.Localize<UserVerification>(this, "TryAgain"));
			builder.CloseElement();
			builder.CloseElement();
		}

		BuildBackButton(builder, 23);

		builder.CloseElement();
		builder.CloseRegion();
	}

	private void BuildBackButton(RenderTreeBuilder builder, int sequence)
	{
		builder.OpenRegion(sequence);
		builder.OpenElement(0, "div");
		builder.AddAttribute(1, "class", "form-group text-center");
		builder.OpenElement(2, "button");
		builder.AddAttribute(3, "class", "btn btn-link");
		// Back stops polling and clears the PIN and both messages before returning to step 1.
		builder.AddAttribute(4, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, BackToMethodSelection));
		builder.AddAttribute(5, "disabled", IsLoading);
		builder.AddContent(6, LocalizationHelper.Localize<UserVerification>(this, "Back"));
		builder.CloseElement();
		builder.CloseElement();
		builder.CloseRegion();
	}
}
