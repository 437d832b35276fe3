/*
 * Renders a collapsible panel where a user's AI API key can be inspected, generated with an
 * optional expiry date, copied, and revoked. On initialization Reload fetches the key metadata
 * from IUsersController. Generating or revoking calls the controller and then reloads, so the
 * panel shows the metadata fetched after each action. A newly generated raw key lives only in
 * _rawKey and is shown in a modal dialog; GenerateKey opens that dialog through a reference
 * captured while rendering. Busy flags drive the spinner, the button loading states and the
 * disabled states.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.DateInput;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.User.Components;

public class AiApiKey : ComponentBase
{
	/// <summary>
	/// Added as a bare, valueless attribute to every rendered element so that styles keyed to this
	/// attribute apply inside this component.
	/// </summary>
	private const string CssScope = "b-umv9ywenwt";

	/// <summary>
	/// Null both before the first successful load and when the user has no key; the render logic
	/// treats these two cases the same way.
	/// </summary>
	private AiApiKeyMetadataUi _metadata;
	private bool _isLoading;
	private bool _isGenerating;
	private bool _isRevoking;
	/// <summary>
	/// Expiry chosen in the date input and passed to GenerateKey. It is cleared after a revoke but
	/// kept after a generate.
	/// </summary>
	private DateTime? _validToInput;
	/// <summary>
	/// The full key returned by the last generate call. Only the dialog and CopyKey read it.
	/// </summary>
	private string _rawKey;
	/// <summary>
	/// Assigned by the reference capture in BuildRenderTree, so it stays null until the first
	/// render has completed.
	/// </summary>
	private ModalDialog _showRawKeyModal;

	[Inject] public IJSRuntime Js { get; set; }
	[Inject] public IUsersController UsersController { get; set; }

	[Parameter] public int UserId { get; set; }
	[Parameter] public bool Disabled { get; set; }
	/// <summary>
	/// When false, the generate controls are hidden and load errors are not toasted, but an
	/// existing key can still be viewed and revoked.
	/// </summary>
	[Parameter] public bool CanGenerate { get; set; } = true;

	/// <summary>
	/// Blazor renders once when this method first yields, with _isLoading already true, and again
	/// when it completes, so the spinner shows during the initial fetch.
	/// </summary>
	protected override async Task OnInitializedAsync()
	{
		await base.OnInitializedAsync();
		await Reload();
	}

	/// <summary>
	/// Failures leave _metadata at its previous value. The error toast is suppressed when
	/// CanGenerate is false, so a user without generate rights gets no error popup.
	/// </summary>
	private async Task Reload()
	{
		try
		{
			_isLoading = true;
			_metadata = await UsersController.GetAiApiKeyMetadata(UserId);
		}
		catch (Exception e)
		{
			if (CanGenerate)
				await ErrorHelper.ToastError(Js, e);
		}
		finally
		{
			// Runs on success and on failure so the spinner never stays on after a failed fetch.
			_isLoading = false;
		}
	}

	private async Task GenerateKey()
	{
		try
		{
			_isGenerating = true;

			// A null _validToInput is passed through as is. The metadata then shows NeverExpires
			// if the stored ValidTo is also null.
			_rawKey = await UsersController.GenerateAiApiKey(UserId, _validToInput);
			// The dialog is opened before Reload. Because the modal sits outside the loading
			// branch of the render tree, it stays mounted while Reload swaps the body to the
			// spinner, so the dialog opened here remains visible.
			_showRawKeyModal?.OpenDialog();

			// Refreshes the prefix, dates and button labels. For example, "GenerateKey" becomes
			// "RegenerateKey" once metadata exists.
			await Reload();
		}
		catch (Exception e)
		{
			await ErrorHelper.ToastError(Js, e);
		}
		finally
		{
			_isGenerating = false;
		}
	}

	private async Task ConfirmRevokeKey()
	{
		// Asks the browser for confirmation with a localized body and the trash icon. Cancelling
		// returns without touching any state.
		var confirmed = await JsHelper.Confirm(Js, LocalizationHelper.Localize<AiApiKey>(this, "ConfirmRevokeBody"), "brilalin-trash");
		if (!confirmed)
			return;

		await RevokeKey();
	}

	private async Task RevokeKey()
	{
		try
		{
			_isRevoking = true;

			await UsersController.RevokeAiApiKey(UserId);
			// Resets the date input so that a later generation starts without the expiry from the
			// revoked key.
			_validToInput = null;

			await Reload();
			// Reload handles its own errors, so this success toast still follows when the refresh
			// itself fails.
			await JsHelper.ToastSuccess(Js);
		}
		catch (Exception e)
		{
			await ErrorHelper.ToastError(Js, e);
		}
		finally
		{
			_isRevoking = false;
		}
	}

	private async Task CopyKey()
	{
		// Nothing to copy until a key has been generated in this component's lifetime.
		if (string.IsNullOrEmpty(_rawKey))
			return;

		try
		{
			// Uses the browser Clipboard API through JS interop. A rejected write, for example
			// when permission is denied, surfaces as an exception and is toasted.
			await Js.InvokeVoidAsync("navigator.clipboard.writeText", _rawKey);
			await JsHelper.ToastSuccess(Js);
		}
		catch (Exception e)
		{
			await ErrorHelper.ToastError(Js, e);
		}
	}

	/// <summary>
	/// Returns an empty string for null. Otherwise it converts the value to local time; a value of
	/// Unspecified kind is treated as UTC. It then formats with the current culture's short date
	/// and short time pattern ("g").
	/// </summary>
	private static string FormatTime(DateTime? value) => value?.ToLocalTime().ToString("g") ?? string.Empty;

	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		// Sequence numbers must stay constant and unique per call site for Blazor's diffing, so
		// keep them unchanged when editing or moving blocks.
		builder.OpenComponent<CollapsedPanel>(0);
		// The panel is hidden only when the user cannot generate and has no key loaded.
		builder.AddComponentParameter(1, "Visible", CanGenerate || _metadata != null);
		builder.AddAttribute(2, "Header", (RenderFragment)(header =>
			header.AddContent(3, LocalizationHelper.Localize<AiApiKey>(this, "AiApiKey"))));
		builder.AddAttribute(4, "Body", (RenderFragment)(body =>
		{
			if (_isLoading)
			{
				body.OpenElement(5, "div");
				body.AddAttribute(6, "class", "ai-api-key__loading");
				body.AddAttribute(7, "role", "status");
				body.AddAttribute(8, "aria-live", "polite");
				body.AddAttribute(9, CssScope);
				body.OpenComponent<Spinner>(10);
				body.AddComponentParameter(11, "DisplayLabel", true);
				body.CloseComponent();
				body.CloseElement();
			}
			else
			{
				body.OpenElement(12, "div");
				body.AddAttribute(13, "class", "ai-api-key");
				body.AddAttribute(14, CssScope);

				body.OpenElement(15, "p");
				body.AddAttribute(16, "class", "ai-api-key__description");
				body.AddAttribute(17, CssScope);
				// Permission wins over key state. For example, with CanGenerate true and metadata
				// present the key is "HasKey"; with CanGenerate false it is "KeyNotAllowed" even
				// if a key exists.
				var descriptionKey = !CanGenerate ? "KeyNotAllowed" : _metadata == null ? "NoKey" : "HasKey";
				body.AddContent(18, LocalizationHelper.Localize<AiApiKey>(this, descriptionKey));
				body.CloseElement();

				// The metadata grid is rendered only when a key exists. Each row shows a label and
				// a value, with nulls for ValidTo and LastUsedAt replaced by localized text.
				if (_metadata != null)
				{
					body.OpenElement(19, "div");
					body.AddAttribute(20, "class", "ai-api-key__meta");
					body.AddAttribute(21, CssScope);

					body.OpenElement(22, "div");
					body.AddAttribute(23, "class", "ai-api-key__meta-item");
					body.AddAttribute(24, CssScope);
					body.OpenElement(25, "span");
					body.AddAttribute(26, "class", "ai-api-key__meta-label");
					body.AddAttribute(27, CssScope);
					body.AddContent(28, LocalizationHelper.Localize<AiApiKey>(this, "Prefix"));
					body.CloseElement();
					body.AddMarkupContent(29, "\r\n                            ");
					body.OpenElement(30, "span");
					body.AddAttribute(31, "class", "ai-api-key__meta-value");
					body.AddAttribute(32, CssScope);
					body.OpenElement(33, "code");
					body.AddAttribute(34, CssScope);
					body.AddContent(35, _metadata.Prefix);
					body.CloseElement();
					body.CloseElement();
					body.CloseElement();
					body.AddMarkupContent(36, "\r\n                        ");

					body.OpenElement(37, "div");
					body.AddAttribute(38, "class", "ai-api-key__meta-item");
					body.AddAttribute(39, CssScope);
					body.OpenElement(40, "span");
					body.AddAttribute(41, "class", "ai-api-key__meta-label");
					body.AddAttribute(42, CssScope);
					body.AddContent(43, LocalizationHelper.Localize<AiApiKey>(this, "CreatedAt"));
					body.CloseElement();
					body.AddMarkupContent(44, "\r\n                            ");
					body.OpenElement(45, "span");
					body.AddAttribute(46, "class", "ai-api-key__meta-value");
					body.AddAttribute(47, CssScope);
					body.AddContent(48, FormatTime(_metadata.CreatedAt));
					body.CloseElement();
					body.CloseElement();
					body.AddMarkupContent(49, "\r\n                        ");

					body.OpenElement(50, "div");
					body.AddAttribute(51, "class", "ai-api-key__meta-item");
					body.AddAttribute(52, CssScope);
					body.OpenElement(53, "span");
					body.AddAttribute(54, "class", "ai-api-key__meta-label");
					body.AddAttribute(55, CssScope);
					body.AddContent(56, LocalizationHelper.Localize<AiApiKey>(this, "ValidTo"));
					body.CloseElement();
					body.AddMarkupContent(57, "\r\n                            ");
					body.OpenElement(58, "span");
					body.AddAttribute(59, "class", "ai-api-key__meta-value");
					body.AddAttribute(60, CssScope);
					body.AddContent(61, _metadata.ValidTo.HasValue
						? FormatTime(_metadata.ValidTo)
						: LocalizationHelper.Localize<AiApiKey>(this, "NeverExpires"));
					body.CloseElement();
					body.CloseElement();
					body.AddMarkupContent(62, "\r\n                        ");

					body.OpenElement(63, "div");
					body.AddAttribute(64, "class", "ai-api-key__meta-item");
					body.AddAttribute(65, CssScope);
					body.OpenElement(66, "span");
					body.AddAttribute(67, "class", "ai-api-key__meta-label");
					body.AddAttribute(68, CssScope);
					body.AddContent(69, LocalizationHelper.Localize<AiApiKey>(this, "LastUsedAt"));
					body.CloseElement();
					body.AddMarkupContent(70, "\r\n                            ");
					body.OpenElement(71, "span");
					body.AddAttribute(72, "class", "ai-api-key__meta-value");
					body.AddAttribute(73, CssScope);
					body.AddContent(74, _metadata.LastUsedAt.HasValue
						? FormatTime(_metadata.LastUsedAt)
						: LocalizationHelper.Localize<AiApiKey>(this, "NeverUsed"));
					body.CloseElement();
					body.CloseElement();

					body.CloseElement();
				}

				body.OpenElement(75, "div");
				body.AddAttribute(76, "class", "ai-api-key__actions");
				body.AddAttribute(77, CssScope);

				// The expiry input appears only for users who may generate. Its changes write
				// straight into _validToInput, and the callback bound to this component triggers a
				// re-render.
				if (CanGenerate)
				{
					body.OpenElement(78, "div");
					body.AddAttribute(79, "class", "ai-api-key__field");
					body.AddAttribute(80, CssScope);
					body.OpenElement(81, "span");
					body.AddAttribute(82, "class", "ai-api-key__field-label");
					body.AddAttribute(83, CssScope);
					body.AddContent(84, LocalizationHelper.Localize<AiApiKey>(this, "OptionalExpiration"));
					body.CloseElement();
					body.AddMarkupContent(85, "\r\n                            ");
					body.OpenComponent<DateInput>(86);
					body.AddComponentParameter(87, "Disabled", _isLoading || Disabled);
					body.AddComponentParameter(88, "Value", _validToInput);
					body.AddComponentParameter(89, "ValueChanged",
						EventCallback.Factory.Create<DateTime?>(this, value => _validToInput = value));
					body.CloseComponent();
					body.CloseElement();
				}

				body.OpenElement(90, "div");
				body.AddAttribute(91, "class", "ai-api-key__buttons");
				body.AddAttribute(92, CssScope);

				// Buttons are disabled during loading or when the parent sets Disabled. During an
				// action, only the button's own IsLoading flag reflects the generate or revoke in
				// progress.
				if (CanGenerate)
				{
					body.OpenComponent<Button>(93);
					body.AddComponentParameter(94, "Style", ButtonStyle.Primary);
					body.AddComponentParameter(95, "IconClass", "fal fa-key");
					body.AddComponentParameter(96, "IsLoading", _isGenerating);
					body.AddComponentParameter(97, "Disabled", _isLoading || Disabled);
					body.AddComponentParameter(98, "OnClick", EventCallback.Factory.Create(this, GenerateKey));
					body.AddAttribute(99, "ChildContent", (RenderFragment)(content =>
						content.AddContent(100, _metadata == null
							? LocalizationHelper.Localize<AiApiKey>(this, "GenerateKey")
							: LocalizationHelper.Localize<AiApiKey>(this, "RegenerateKey"))));
					body.CloseComponent();
				}

				// The revoke button depends only on a key existing, not on CanGenerate.
				if (_metadata != null)
				{
					body.OpenComponent<Button>(101);
					body.AddComponentParameter(102, "Style", ButtonStyle.Danger);
					body.AddComponentParameter(103, "IconClass", "brilalin-trash");
					body.AddComponentParameter(104, "IsLoading", _isRevoking);
					body.AddComponentParameter(105, "Disabled", _isLoading || Disabled);
					body.AddComponentParameter(106, "OnClick", EventCallback.Factory.Create(this, ConfirmRevokeKey));
					body.AddAttribute(107, "ChildContent", (RenderFragment)(content =>
						content.AddContent(108, LocalizationHelper.Localize<AiApiKey>(this, "Revoke"))));
					body.CloseComponent();
				}

				// These calls close, in order, the buttons container, the actions container and
				// the root "ai-api-key" div.
				body.CloseElement();
				body.CloseElement();
				body.CloseElement();
			}

			// Rendered after the if/else so the dialog exists in both the loading and the loaded
			// state. This keeps the captured reference valid across reloads.
			body.OpenComponent<ModalDialog>(109);
			body.AddComponentParameter(110, "ShowOkButton", true);
			body.AddComponentParameter(111, "ShowCancelButton", false);
			body.AddComponentParameter(112, "OkButtonCaption", LocalizationHelper.Localize<AiApiKey>(this, "Close"));
			body.AddComponentParameter(113, "Title", LocalizationHelper.Localize<AiApiKey>(this, "RawKeyTitle"));
			body.AddAttribute(114, "ChildContent", (RenderFragment)(dialog =>
			{
				dialog.OpenElement(115, "div");
				dialog.AddAttribute(116, "class", "ai-api-key");
				dialog.AddAttribute(117, CssScope);

				dialog.OpenElement(118, "p");
				dialog.AddAttribute(119, "class", "ai-api-key__raw-warning");
				dialog.AddAttribute(120, CssScope);
				dialog.AddContent(121, LocalizationHelper.Localize<AiApiKey>(this, "RawKeyWarning"));
				dialog.CloseElement();
				dialog.AddMarkupContent(122, "\r\n                    ");

				dialog.OpenElement(123, "div");
				dialog.AddAttribute(124, "class", "ai-api-key__raw-value");
				dialog.AddAttribute(125, CssScope);
				dialog.OpenElement(126, "code");
				dialog.AddAttribute(127, CssScope);
				// Shows whatever key was generated last. The text is empty before any generation.
				dialog.AddContent(128, _rawKey);
				dialog.CloseElement();
				dialog.CloseElement();
				dialog.AddMarkupContent(129, "\r\n                    ");

				dialog.OpenElement(130, "div");
				dialog.AddAttribute(131, "class", "ai-api-key__buttons");
				dialog.AddAttribute(132, CssScope);
				dialog.OpenComponent<Button>(133);
				dialog.AddComponentParameter(134, "Style", ButtonStyle.Default);
				dialog.AddComponentParameter(135, "IconClass", "fal fa-copy");
				dialog.AddComponentParameter(136, "OnClick", EventCallback.Factory.Create(this, CopyKey));
				dialog.AddAttribute(137, "ChildContent", (RenderFragment)(content =>
					content.AddContent(138, LocalizationHelper.Localize<AiApiKey>(this, "Copy"))));
				dialog.CloseComponent();
				dialog.CloseElement();

				dialog.CloseElement();
			}));
			// Stores the dialog instance after each render so that GenerateKey can call OpenDialog
			// on it.
			body.AddComponentReferenceCapture(139, value => _showRawKeyModal = (ModalDialog)value);
			body.CloseComponent();
		}));
		builder.CloseComponent();
	}
}
