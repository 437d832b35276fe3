/*
 * Collects a new ticket's summary, description, priority and optional file attachments inside a
 * drawer, then creates the ticket and uploads the attachments through the injected tickets API.
 * Files picked in FilesUpload are read fully into memory and kept in a staged list, and nothing is
 * sent until Submit runs. Submit first creates the ticket, then uploads the staged files one by
 * one against its id, updating each item's state and re-rendering between steps. The _busy flag
 * ties rendering to submission: it hides the picker and remove buttons and drives the Create
 * button's loading state. On success the form resets and OnCreated receives the created ticket.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using TalleRex.Core.WebDavPortal.Client.Helpers;
using TalleRex.Core.WebDavPortal.Client.Shared.Ui;
using TalleRex.Core.WebDavPortal.Controllers;
using TalleRex.Core.WebDavPortal.Dto.ConnectWise;
using TalleRex.Core.WebDavPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Components.FilesUpload;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.Helpers;

namespace TalleRex.Core.WebDavPortal.Client.Pages.Tickets.Create;

public class CreateTicketDrawer : ComponentBase
{
	[Parameter] public bool IsOpen { get; set; }
	[Parameter] public EventCallback OnClose { get; set; }
	[Parameter] public EventCallback<TicketUi> OnCreated { get; set; }

	[Inject] private IJSRuntime Js { get; set; } = null!;
	[Inject] private IConnectWiseTicketsController Api { get; set; } = null!;

	/// <summary>
	/// Starts as the blank request from NewRequest and is replaced with a new one, not edited back,
	/// after a successful submit.
	/// </summary>
	private CreateTicketRequestUi _req = NewRequest();
	private bool _busy;
	/// <summary>
	/// The Create button's Disabled state and the guard at the top of Submit both rely on this, and
	/// whitespace-only text counts as empty.
	/// </summary>
	private bool IsValid => !string.IsNullOrWhiteSpace(_req.Summary) && !string.IsNullOrWhiteSpace(_req.Description);

	/// <summary>
	/// Label holds a localization key, not display text, and the array order is the order in which
	/// the priority buttons are drawn.
	/// </summary>
	private static readonly (TicketPriorityUi P, string Label, string Icon, string Color)[] _priorities =
	[
		(TicketPriorityUi.Low,      "PriorityLow",      "fa-arrow-down", "var(--text-faint)"),
		(TicketPriorityUi.Medium,   "PriorityMedium",   "fa-minus",      "#f0a500"),
		(TicketPriorityUi.High,     "PriorityHigh",     "fa-arrow-up",   "#e06000"),
		(TicketPriorityUi.Critical, "PriorityCritical", "fa-exclamation","var(--danger)"),
	];

	/// <summary>
	/// Equals 25 MiB, or 26,214,400 bytes. It is used both as the picker's MaxFileSize and as the
	/// read limit when a staged file's stream is opened.
	/// </summary>
	private const long _maxBytes = 25 * 1024 * 1024;

	// scoped stylesheet attribute of this component
	private const string CssScope = "b-juh8sfjj0i";

	// staged uploads, kept in component state only
	private enum StagedState { Pending, Uploading, Uploaded, Error }

	/// <summary>
	/// Holds one picked file entirely in memory until submit. State moves from Pending to Uploading
	/// and then to Uploaded or Error, and it selects the row's icon and CSS class.
	/// </summary>
	private sealed class StagedItem
	{
		public required string Name { get; init; }
		public required string ContentType { get; init; }
		public required byte[] Bytes { get; init; }
		public StagedState State { get; set; } = StagedState.Pending;
	}

	private readonly List<StagedItem> _staged = [];
	/// <summary>
	/// Shows or hides the FilesUpload panel; it is set back to false after files are staged and
	/// after a successful submit.
	/// </summary>
	private bool _attachOpen;

	/// <summary>
	/// Hosts the drawer's content in the shared Drawer component, passing IsOpen through and
	/// forwarding its close request to this component's OnClose.
	/// </summary>
	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		builder.OpenComponent<Drawer>(0);
		builder.AddComponentParameter(1, "IsOpen", IsOpen);
		builder.AddComponentParameter(2, "OnClose", EventCallback.Factory.Create(this, OnClose));
		builder.AddComponentParameter(3, "Width", "min(680px, 96vw)");
		builder.AddAttribute(4, "ChildContent", (RenderFragment)BuildDrawerContent);
		builder.CloseComponent();
	}

	/// <summary>
	/// Sequence numbers are fixed per source position, and the ones inside loops repeat on every
	/// pass, which lets the renderer diff the repeated rows.
	/// </summary>
	private void BuildDrawerContent(RenderTreeBuilder b)
	{
		b.OpenElement(5, "div");
		b.AddAttribute(6, "class", "create-drawer");
		b.AddAttribute(7, CssScope);

		// header
		b.OpenElement(8, "header");
		b.AddAttribute(9, "class", "create-header");
		b.AddAttribute(10, CssScope);
		b.OpenElement(11, "div");
		b.AddAttribute(12, CssScope);
		b.OpenElement(13, "span");
		b.AddAttribute(14, "class", "eyebrow");
		b.AddAttribute(15, CssScope);
		b.AddContent(16, LocalizationHelper.Localize<CreateTicketDrawer>(this, "NewTicketEyebrow"));
		b.CloseElement();
		b.AddMarkupContent(17, "\r\n");
		b.OpenElement(18, "h2");
		b.AddAttribute(19, "class", "create-title");
		b.AddAttribute(20, CssScope);
		b.AddContent(21, LocalizationHelper.Localize<CreateTicketDrawer>(this, "CreateTitle"));
		b.CloseElement();
		b.CloseElement();
		b.AddMarkupContent(22, "\r\n");
		b.OpenElement(23, "button");
		b.AddAttribute(24, "type", "button");
		b.AddAttribute(25, "class", "icon-btn");
		b.AddAttribute(26, "title", LocalizationHelper.Localize<CreateTicketDrawer>(this, "Close"));
		b.AddAttribute(27, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClose));
		b.AddAttribute(28, CssScope);
		// The scope attribute is written inline in raw markup strings as well, since markup
		// content takes no separate attribute calls.
		b.AddMarkupContent(29, "<i class=\"fal fa-times\" b-juh8sfjj0i></i>");
		b.CloseElement();
		b.CloseElement();
		b.AddMarkupContent(30, "\r\n");

		// body
		b.OpenElement(31, "div");
		b.AddAttribute(32, "class", "create-body");
		b.AddAttribute(33, CssScope);

		// summary
		b.OpenElement(34, "label");
		b.AddAttribute(35, "class", "field-label");
		b.AddAttribute(36, CssScope);
		b.AddContent(37, LocalizationHelper.Localize<CreateTicketDrawer>(this, "SummaryLabel"));
		b.AddContent(38, " ");
		b.AddMarkupContent(39, "<span class=\"req\" b-juh8sfjj0i>*</span>\r\n");
		b.OpenElement(40, "input");
		b.AddAttribute(41, "class", "input");
		b.AddAttribute(42, "maxlength", "100");
		b.AddAttribute(43, "placeholder", LocalizationHelper.Localize<CreateTicketDrawer>(this, "SummaryPlaceholder"));
		b.AddAttribute(44, "value", BindConverter.FormatValue(_req.Summary));
		// The binder writes on every keystroke, because it is wired to oninput rather than
		// onchange, so the counter below and IsValid update while the user types.
		b.AddAttribute(45, "oninput", EventCallback.Factory.CreateBinder(this, value => { _req.Summary = value; }, _req.Summary));
		b.SetUpdatesAttributeName("value");
		b.AddAttribute(46, CssScope);
		b.CloseElement();
		b.AddMarkupContent(47, "\r\n");
		b.OpenElement(48, "span");
		b.AddAttribute(49, "class", "field-helper");
		b.AddAttribute(50, CssScope);
		// Shows a live count such as "42 / 100"; the browser's maxlength keeps this input at 100
		// characters or fewer.
		b.AddContent(51, _req.Summary.Length);
		b.AddContent(52, " / 100");
		b.CloseElement();
		b.CloseElement();
		b.AddMarkupContent(53, "\r\n");

		// priority
		b.OpenElement(54, "div");
		b.AddAttribute(55, "class", "field-label");
		b.AddAttribute(56, CssScope);
		b.AddContent(57, LocalizationHelper.Localize<CreateTicketDrawer>(this, "PriorityLabel"));
		b.AddMarkupContent(58, "\r\n");
		b.OpenElement(59, "div");
		b.AddAttribute(60, "class", "priority-select");
		b.AddAttribute(61, CssScope);
		foreach (var p in _priorities)
		{
			b.OpenElement(62, "button");
			b.AddAttribute(63, "type", "button");
			// Only the button whose value matches the current priority gets is-active, and Medium
			// is preselected by NewRequest.
			b.AddAttribute(64, "class", "priority-option " + (_req.Priority == p.P ? "is-active" : ""));
			// p is this pass's own copy of the tuple, so each button sets the priority it
			// displays.
			b.AddAttribute(65, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { _req.Priority = p.P; }));
			b.AddAttribute(66, CssScope);
			b.OpenElement(67, "i");
			b.AddAttribute(68, "class", "fal " + p.Icon);
			b.AddAttribute(69, "style", "color:" + p.Color + ";font-size:13px;");
			b.AddAttribute(70, CssScope);
			b.CloseElement();
			b.AddMarkupContent(71, "\r\n");
			b.AddContent(72, LocalizationHelper.Localize<CreateTicketDrawer>(this, p.Label));
			b.CloseElement();
		}
		b.CloseElement();
		b.CloseElement();
		b.AddMarkupContent(73, "\r\n");

		// description
		b.OpenElement(74, "label");
		b.AddAttribute(75, "class", "field-label");
		b.AddAttribute(76, CssScope);
		b.AddContent(77, LocalizationHelper.Localize<CreateTicketDrawer>(this, "WhatsHappening"));
		b.AddContent(78, " ");
		b.AddMarkupContent(79, "<span class=\"req\" b-juh8sfjj0i>*</span>\r\n");
		b.OpenElement(80, "textarea");
		b.AddAttribute(81, "class", "textarea");
		b.AddAttribute(82, "rows", "6");
		b.AddAttribute(83, "placeholder", LocalizationHelper.Localize<CreateTicketDrawer>(this, "DescriptionPlaceholder"));
		b.AddAttribute(84, "value", BindConverter.FormatValue(_req.Description));
		b.AddAttribute(85, "oninput", EventCallback.Factory.CreateBinder(this, value => { _req.Description = value; }, _req.Description));
		b.SetUpdatesAttributeName("value");
		b.AddAttribute(86, CssScope);
		b.CloseElement();
		b.CloseElement();
		b.AddMarkupContent(87, "\r\n");

		// attachments
		b.OpenElement(88, "div");
		b.AddAttribute(89, "class", "attach-section");
		b.AddAttribute(90, CssScope);
		if (_staged.Count > 0)
		{
			b.OpenElement(91, "div");
			b.AddAttribute(92, "class", "attach-list");
			b.AddAttribute(93, CssScope);
			foreach (var item in _staged)
			{
				b.OpenElement(94, "div");
				b.AddAttribute(95, "class", "attach-item-row " + StagedCss(item.State));
				b.AddAttribute(96, CssScope);
				b.OpenElement(97, "i");
				b.AddAttribute(98, "class", "fal " + StagedIcon(item.State) + " attach-icon");
				b.AddAttribute(99, CssScope);
				b.CloseElement();
				b.AddMarkupContent(100, "\r\n");
				b.OpenElement(101, "span");
				b.AddAttribute(102, "class", "attach-name");
				b.AddAttribute(103, CssScope);
				b.AddContent(104, item.Name);
				b.CloseElement();
				// Remove is offered only for Pending items and only while not submitting. Submit
				// walks _staged with foreach, and removing an entry during that walk would make
				// the enumeration throw.
				if (item.State == StagedState.Pending && !_busy)
				{
					b.OpenElement(105, "button");
					b.AddAttribute(106, "type", "button");
					b.AddAttribute(107, "class", "attach-remove");
					b.AddAttribute(108, "title", LocalizationHelper.Localize<CreateTicketDrawer>(this, "Remove"));
					b.AddAttribute(109, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { _staged.Remove(item); }));
					b.AddAttribute(110, CssScope);
					b.AddMarkupContent(111, "<i class=\"fal fa-times\" b-juh8sfjj0i></i>");
					b.CloseElement();
				}
				b.CloseElement();
			}
			b.CloseElement();
		}
		// The picker is hidden during submission so that no new files join _staged while it is
		// being uploaded.
		if (_attachOpen && !_busy)
		{
			b.OpenElement(112, "div");
			b.AddAttribute(113, "class", "attach-panel");
			b.AddAttribute(114, CssScope);
			b.OpenComponent<FilesUpload>(115);
			b.AddComponentParameter(116, "MaxFileSize", _maxBytes);
			b.AddComponentParameter(117, "OnFilesSelected", EventCallback.Factory.Create<IReadOnlyList<FileUpload>>(this, OnFilesStaged));
			b.CloseComponent();
			b.CloseElement();
		}
		b.OpenElement(118, "button");
		b.AddAttribute(119, "type", "button");
		b.AddAttribute(120, "class", "attach-trigger");
		b.AddAttribute(121, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { _attachOpen = !_attachOpen; }));
		b.AddAttribute(122, CssScope);
		b.AddMarkupContent(123, "<i class=\"fal fa-paperclip\" b-juh8sfjj0i></i>\r\n");
		// The same button opens and closes the picker, so its label switches to Cancel while the
		// panel is shown.
		b.AddContent(124, _attachOpen
			? LocalizationHelper.Localize<CreateTicketDrawer>(this, "Cancel")
			: LocalizationHelper.Localize<CreateTicketDrawer>(this, "AttachFile"));
		b.CloseElement();
		b.CloseElement();
		b.CloseElement();
		b.AddMarkupContent(125, "\r\n");

		// footer
		b.OpenElement(126, "footer");
		b.AddAttribute(127, "class", "create-footer");
		b.AddAttribute(128, CssScope);
		b.OpenComponent<Button>(129);
		b.AddComponentParameter(130, "Style", ButtonStyle.Ghost);
		b.AddComponentParameter(131, "Size", ButtonSize.Small);
		b.AddComponentParameter(132, "OnClick", EventCallback.Factory.Create(this, OnClose));
		b.AddAttribute(133, "ChildContent", (RenderFragment)(c => c.AddContent(134, LocalizationHelper.Localize<CreateTicketDrawer>(this, "Cancel"))));
		b.CloseComponent();
		b.AddMarkupContent(135, "\r\n");
		b.OpenComponent<Button>(136);
		b.AddComponentParameter(137, "Style", ButtonStyle.Primary);
		b.AddComponentParameter(138, "IsLoading", _busy);
		b.AddComponentParameter(139, "Disabled", !IsValid);
		// Disabled reflects only IsValid; a second click while a submit is running is stopped by
		// the _busy check inside Submit.
		b.AddComponentParameter(140, "OnClick", EventCallback.Factory.Create(this, Submit));
		b.AddAttribute(141, "ChildContent", (RenderFragment)(c => c.AddContent(142, LocalizationHelper.Localize<CreateTicketDrawer>(this, "CreateTicket"))));
		b.CloseComponent();
		b.CloseElement();

		b.CloseElement();
	}

	/// <summary>
	/// Reads each picked file into a byte array sized from its reported Size. The loop repeats
	/// because ReadAsync may return fewer bytes than requested, and a zero-byte read ends it early.
	/// Every file in the batch is appended to _staged, repeats included, and the picker is then
	/// closed.
	/// </summary>
	private async Task OnFilesStaged(IReadOnlyList<FileUpload> files)
	{
		foreach (var f in files)
		{
			// A stream opened with this limit refuses files larger than 25 MiB.
			using var s = f.FileData.OpenReadStream(_maxBytes);
			var bytes = new byte[f.FileData.Size];
			var read = 0;
			while (read < bytes.Length)
			{
				var n = await s.ReadAsync(bytes, read, bytes.Length - read);
				if (n == 0) break;
				read += n;
			}
			_staged.Add(new StagedItem { Name = f.FileData.Name, ContentType = f.FileData.ContentType, Bytes = bytes });
		}
		_attachOpen = false;
	}

	/// <summary>
	/// Pending, and any state not listed, falls through to the paperclip icon.
	/// </summary>
	private static string StagedIcon(StagedState s) => s switch
	{
		StagedState.Uploading => "fa-spinner fa-spin",
		StagedState.Uploaded => "fa-check",
		StagedState.Error => "fa-exclamation-circle",
		_ => "fa-paperclip"
	};

	/// <summary>
	/// Pending and Uploading rows get no extra class.
	/// </summary>
	private static string StagedCss(StagedState s) => s switch
	{
		StagedState.Uploaded => "is-uploaded",
		StagedState.Error => "is-error",
		_ => ""
	};

	/// <summary>
	/// Submits in two stages, because the attachment uploads need the id returned when the ticket
	/// is created. A failed create therefore stops everything and leaves the form and staged files
	/// in place for another try. Upload failures are caught per file and reported, and they never
	/// undo the created ticket.
	/// </summary>
	private async Task Submit()
	{
		// Guards against an invalid form and against re-entry while an earlier submit is still
		// running.
		if (!IsValid || _busy) return;
		_busy = true;
		try
		{
			// 1. Create the ticket first
			var created = await Api.CreateTicket(_req);

			// 2. Chain attachment uploads sequentially
			var failed = new List<string>();
			foreach (var item in _staged)
			{
				item.State = StagedState.Uploading;
				// Re-rendering before and after each upload lets the row show its spinner, then
				// its check or error icon, while the loop is still running.
				StateHasChanged();
				try
				{
					// Bytes are sent Base64-encoded, so each request carries four thirds of the
					// file's size; a 3 MiB file becomes 4 MiB of text.
					await Api.UploadAttachment(created.Id, new TicketAttachmentRequestUi
					{
						FileName = item.Name,
						ContentType = item.ContentType,
						Base64Bytes = Convert.ToBase64String(item.Bytes)
					});
					item.State = StagedState.Uploaded;
				}
				catch
				{
					item.State = StagedState.Error;
					failed.Add(item.Name);
				}
				StateHasChanged();
			}

			// 3. Surface the result
			if (failed.Count == 0)
			{
				// No failures covers both the case where every file uploaded and a ticket created
				// with no attachments at all.
				await JsHelper.ToastSuccess(Js, timeout: 5000);
			}
			else if (failed.Count == _staged.Count)
			{
				// Equal counts here mean at least one file was staged and every one of them
				// failed, for example 2 of 2, because the zero case was already taken by the
				// branch above.
				await JsHelper.ToastWarning(Js,
					LocalizationHelper.Localize<CreateTicketDrawer>(this, "NoAttachmentsUploaded"),
					LocalizationHelper.Localize<CreateTicketDrawer>(this, "PartialSuccessTitle"), 5000);
			}
			else
			{
				// Some but not all uploads failed. With three staged files of which only b.pdf
				// failed, the message is formatted with "b.pdf"; several failed names are joined
				// with ", ".
				await JsHelper.ToastWarning(Js,
					LocalizationHelper.LocalizeFormat<CreateTicketDrawer>(this, "CouldNotAttach", string.Join(", ", failed)),
					LocalizationHelper.Localize<CreateTicketDrawer>(this, "PartialSuccessTitle"), 5000);
			}

			// The reset happens after the toasts and before OnCreated, so the parent's handler
			// runs against an already cleared drawer.
			_req = NewRequest();
			_staged.Clear();
			_attachOpen = false;
			await OnCreated.InvokeAsync(created);
		}
		catch (Exception ex)
		{
			// Reached by a failed create, a failing toast or a throwing OnCreated handler; only in
			// the first two cases does the form keep its entered data.
			await ErrorHelper.ToastError(Js, ex);
		}
		finally
		{
			// Runs on every path, so the Create button stops loading and the remove buttons and
			// picker become available again.
			_busy = false;
		}
	}

	/// <summary>
	/// Fields start as empty strings, not null, so the Summary.Length counter and the whitespace
	/// checks in IsValid work before any typing.
	/// </summary>
	private static CreateTicketRequestUi NewRequest() => new() { Summary = "", Description = "", Priority = TicketPriorityUi.Medium };
}
