/*
 * Renders the detail view of one ticket by writing its render tree directly: a header with id,
 * status badge, escalation pill and action buttons, then title and meta, three tab buttons, the
 * body of the active tab, and the escalation modal. Every action (cancel, comment, clear schedule,
 * escalate) calls the tickets controller. It then passes the returned ticket up through
 * OnTicketChanged and shows a success toast, while failures are shown with ErrorHelper.ToastError.
 * Component state is held in _tab, _escalateOpen and _closing. OnParametersSet resets _tab to the
 * Activity tab whenever a non-null ticket arrives.
 */
using TalleRex.Core.WebDavPortal.Controllers;
using TalleRex.Core.WebDavPortal.Dto.ConnectWise;
using TalleRex.Core.WebDavPortal.Client.Helpers;
using TalleRex.Core.WebDavPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Components.Helpers;

namespace TalleRex.Core.WebDavPortal.Client.Pages.Tickets.Details;

/// <summary>
/// Contenido del detalle: cabecera, título, meta, acciones (Escalar / Cancelar pedido),
/// y tabs Actividad / Schedule / Detalles. Toda la lógica (confirm, comentar,
/// escalar, quitar la programación) vive aquí para que la reciba tanto el drawer como la página inline.
/// </summary>
public class TicketDetailContent : ComponentBase
{
    /// <summary>
    /// Added as a valueless attribute to every element built here and written into each raw markup
    /// string, so all rendered nodes carry the same isolation scope token for the component's
    /// scoped styles.
    /// </summary>
    private const string CssScope = "b-otin8jd16u";

    [Inject] private IJSRuntime Js { get; set; } = default!;
    [Inject] private IConnectWiseTicketsController Api { get; set; } = default!;

    [Parameter] public TicketUi? Ticket { get; set; }
    [Parameter] public EventCallback OnClose { get; set; }
    /// <summary>Llamado tras cambios en el pedido para refrescar la lista.</summary>
    [Parameter] public EventCallback<TicketUi> OnTicketChanged { get; set; }
    /// <summary>Si es false, oculta el botón X (cuando la página ya provee el suyo, no duplicar).</summary>
    [Parameter] public bool ShowCloseButton { get; set; } = true;

    /// <summary>
    /// Drives the IsOpen parameter of EscalateModal. OpenEscalate sets it, and it is cleared either
    /// by CloseEscalate or by a successful escalation.
    /// </summary>
    private bool _escalateOpen;
    /// <summary>
    /// True while a cancel request is in flight. It feeds the cancel button's IsLoading parameter,
    /// and OnCloseTicket checks it to ignore repeated clicks.
    /// </summary>
    private bool _closing;
    /// <summary>
    /// Holds "activity", "schedule" or "details". Any other value falls into the default switch
    /// branch and renders the Activity body.
    /// </summary>
    private string _tab = "activity";

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        var ticket = Ticket;
        // When Ticket is null nothing is rendered at all, including the escalation modal.
        if (ticket is null) return;

        // Both Closed and Resolved count as finished. A finished ticket hides both action buttons
        // and makes the schedule read-only.
        var isFinished = ticket.Status == TicketStatusUi.Closed || ticket.Status == TicketStatusUi.Resolved;

        // Sequence numbers are fixed literals, including inside conditional blocks, so Blazor's
        // diff can match nodes between renders. Any added node needs its own number that is not
        // reused elsewhere in this method.
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "detail-drawer");
        builder.AddAttribute(2, CssScope);

        // Cabecera
        builder.OpenElement(3, "header");
        builder.AddAttribute(4, "class", "detail-header");
        builder.AddAttribute(5, CssScope);

        builder.OpenElement(6, "div");
        builder.AddAttribute(7, "class", "detail-header-row");
        builder.AddAttribute(8, CssScope);

        builder.OpenElement(9, "div");
        builder.AddAttribute(10, "class", "detail-header-top");
        builder.AddAttribute(11, CssScope);
        builder.OpenElement(12, "span");
        builder.AddAttribute(13, "class", "mono text-faint");
        builder.AddAttribute(14, CssScope);
        builder.AddContent(15, "#");
        builder.AddContent(16, ticket.Id);
        builder.CloseElement();
        builder.AddMarkupContent(17, " ");
        builder.OpenComponent<TicketStatusBadge>(18);
        builder.AddComponentParameter(19, "Status", ticket.Status);
        builder.CloseComponent();
        if (ticket.Escalated)
        {
            builder.OpenElement(20, "span");
            builder.AddAttribute(21, "class", "pill-escalated");
            builder.AddAttribute(22, CssScope);
            builder.AddMarkupContent(23, $"<i class=\"fal fa-flag\" style=\"font-size:11px;\" {CssScope}></i> ");
            builder.AddContent(24, LocalizationHelper.Localize(this, "Escalated", null));
            builder.CloseElement();
        }
        builder.CloseElement();
        builder.AddMarkupContent(25, " ");

        // Acciones
        builder.OpenElement(26, "div");
        builder.AddAttribute(27, "class", "detail-header-actions");
        builder.AddAttribute(28, CssScope);
        // Escalation is offered only once: it is hidden after the ticket is escalated and on
        // finished tickets.
        if (!ticket.Escalated && !isFinished)
        {
            builder.OpenComponent<Button>(29);
            builder.AddComponentParameter(30, "Style", ButtonStyle.Ghost);
            builder.AddComponentParameter(31, "Size", ButtonSize.Small);
            builder.AddComponentParameter(32, "Class", "btn-danger-soft");
            builder.AddComponentParameter(33, "OnClick", EventCallback.Factory.Create(this, OpenEscalate));
            // Button text is the localized "EmergencyQuestion" text, a space, then "EscalateNow"
            // in bold.
            builder.AddComponentParameter(34, "ChildContent", (RenderFragment)(content =>
            {
                content.AddMarkupContent(35, $"<i class=\"fal fa-flag\" {CssScope}></i> ");
                content.AddContent(36, LocalizationHelper.Localize(this, "EmergencyQuestion", null));
                content.AddContent(37, " ");
                content.OpenElement(38, "strong");
                content.AddAttribute(39, CssScope);
                content.AddContent(40, LocalizationHelper.Localize(this, "EscalateNow", null));
                content.CloseElement();
            }));
            builder.CloseComponent();
        }
        if (!isFinished)
        {
            builder.OpenComponent<Button>(41);
            builder.AddComponentParameter(42, "Style", ButtonStyle.Ghost);
            builder.AddComponentParameter(43, "Size", ButtonSize.Small);
            // Because _closing is set before the API call, the button shows its loading state for
            // the whole cancel round-trip.
            builder.AddComponentParameter(44, "IsLoading", _closing);
            builder.AddComponentParameter(45, "OnClick", EventCallback.Factory.Create(this, OnCloseTicket));
            builder.AddComponentParameter(46, "ChildContent", (RenderFragment)(content =>
            {
                content.AddMarkupContent(47, $"<i class=\"fal fa-ban\" {CssScope}></i> ");
                content.AddContent(48, LocalizationHelper.Localize(this, "CancelRequest", null));
            }));
            builder.CloseComponent();
        }
        // Pages that supply their own close control set ShowCloseButton to false. The drawer keeps
        // the default of true.
        if (ShowCloseButton)
        {
            builder.OpenElement(49, "button");
            builder.AddAttribute(50, "type", "button");
            builder.AddAttribute(51, "class", "icon-btn");
            builder.AddAttribute(52, "title", "Close");
            builder.AddAttribute(53, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClose));
            builder.AddAttribute(54, CssScope);
            builder.AddMarkupContent(55, $"<i class=\"fal fa-times\" {CssScope}></i>");
            builder.CloseElement();
        }
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(56, " ");

        // Título y meta
        builder.OpenElement(57, "h2");
        builder.AddAttribute(58, "class", "detail-title");
        builder.AddAttribute(59, CssScope);
        builder.AddContent(60, ticket.Summary);
        builder.CloseElement();
        builder.AddMarkupContent(61, " ");
        builder.OpenElement(62, "div");
        builder.AddAttribute(63, "class", "detail-header-sub");
        builder.AddAttribute(64, CssScope);
        builder.OpenElement(65, "span");
        builder.AddAttribute(66, CssScope);
        builder.AddContent(67, ticket.Type);
        // Example: Type "Network" with an empty Subtype gives "Network", and with Subtype "VPN"
        // gives "Network · VPN".
        builder.AddContent(68, string.IsNullOrEmpty(ticket.Subtype) ? "" : " · " + ticket.Subtype);
        builder.CloseElement();
        builder.AddMarkupContent(69, " ");
        builder.AddMarkupContent(70, $"<span {CssScope}>·</span> ");
        builder.OpenElement(71, "span");
        builder.AddAttribute(72, CssScope);
        builder.AddContent(73, LocalizationHelper.Localize(this, "Opened", null));
        builder.AddContent(74, " ");
        // The value is converted to the local time of the running client before formatting as
        // abbreviated month, unpadded day and four-digit year in the current culture.
        builder.AddContent(75, ticket.CreatedAt.LocalDateTime.ToString("MMM d, yyyy"));
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(76, " ");

        // Tabs
        builder.OpenElement(77, "div");
        builder.AddAttribute(78, "class", "drawer-tabs");
        builder.AddAttribute(79, CssScope);

        builder.OpenElement(80, "button");
        builder.AddAttribute(81, "type", "button");
        builder.AddAttribute(82, "class", "drawer-tab " + (_tab == "activity" ? "is-active" : ""));
        // The lambda only sets _tab. The EventCallback created on this component then triggers a
        // re-render, which switches the body.
        builder.AddAttribute(83, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { _tab = "activity"; }));
        builder.AddAttribute(84, CssScope);
        builder.AddMarkupContent(85, $"<i class=\"fal fa-stream\" {CssScope}></i> ");
        builder.AddContent(86, LocalizationHelper.Localize(this, "TabActivity", null));
        // The count badge appears only when there is at least one activity item.
        if (ticket.Activity.Count > 0)
        {
            builder.OpenElement(87, "span");
            builder.AddAttribute(88, "class", "drawer-tab-count");
            builder.AddAttribute(89, CssScope);
            builder.AddContent(90, ticket.Activity.Count);
            builder.CloseElement();
        }
        builder.CloseElement();
        builder.AddMarkupContent(91, " ");

        builder.OpenElement(92, "button");
        builder.AddAttribute(93, "type", "button");
        builder.AddAttribute(94, "class", "drawer-tab " + (_tab == "schedule" ? "is-active" : ""));
        builder.AddAttribute(95, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { _tab = "schedule"; }));
        builder.AddAttribute(96, CssScope);
        builder.AddMarkupContent(97, $"<i class=\"fal fa-calendar-alt\" {CssScope}></i> ");
        builder.AddContent(98, LocalizationHelper.Localize(this, "TabSchedule", null));
        builder.CloseElement();
        builder.AddMarkupContent(99, " ");

        builder.OpenElement(100, "button");
        builder.AddAttribute(101, "type", "button");
        builder.AddAttribute(102, "class", "drawer-tab " + (_tab == "details" ? "is-active" : ""));
        builder.AddAttribute(103, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { _tab = "details"; }));
        builder.AddAttribute(104, CssScope);
        builder.AddMarkupContent(105, $"<i class=\"fal fa-info-circle\" {CssScope}></i> ");
        builder.AddContent(106, LocalizationHelper.Localize(this, "TabDetails", null));
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(107, " ");

        // Cuerpo
        builder.OpenElement(108, "div");
        builder.AddAttribute(109, "class", "detail-body");
        builder.AddAttribute(110, CssScope);
        switch (_tab)
        {
            case "schedule":
                builder.OpenComponent<ScheduleSection>(111);
                builder.AddComponentParameter(112, "Ticket", ticket);
                builder.AddComponentParameter(113, "ReadOnly", isFinished);
                builder.AddComponentParameter(114, "OnClear", EventCallback.Factory.Create(this, OnScheduleClear));
                builder.CloseComponent();
                break;
            case "details":
                builder.OpenComponent<DetailsSection>(115);
                builder.AddComponentParameter(116, "Ticket", ticket);
                builder.CloseComponent();
                break;
            default:
                builder.OpenComponent<ActivityFeed>(117);
                builder.AddComponentParameter(118, "Items", ticket.Activity);
                builder.CloseComponent();
                // Only Closed hides the composer and uploader, so a Resolved ticket can still
                // receive comments and attachments even though its action buttons are hidden.
                if (ticket.Status != TicketStatusUi.Closed)
                {
                    builder.OpenComponent<CommentComposer>(119);
                    builder.AddComponentParameter(120, "OnSubmit", EventCallback.Factory.Create<string>(this, OnComment));
                    builder.CloseComponent();
                    builder.AddMarkupContent(121, " ");
                    builder.OpenComponent<AttachmentUploader>(122);
                    builder.AddComponentParameter(123, "TicketId", ticket.Id);
                    builder.CloseComponent();
                }
                break;
        }
        builder.CloseElement();
        builder.CloseElement();

        // The modal is always part of the tree, and its visibility is controlled entirely by the
        // IsOpen parameter.
        builder.OpenComponent<EscalateModal>(124);
        builder.AddComponentParameter(125, "IsOpen", _escalateOpen);
        builder.AddComponentParameter(126, "OnClose", EventCallback.Factory.Create(this, CloseEscalate));
        builder.AddComponentParameter(127, "OnSubmit", EventCallback.Factory.Create<(string, string)>(this, OnEscalate));
        builder.CloseComponent();
    }

    /// <summary>
    /// Blazor calls this whenever the parent re-renders with parameters it cannot prove unchanged.
    /// An updated ticket passed back after an action can therefore also switch the view back to
    /// Activity, for example after clearing the schedule from the Schedule tab.
    /// </summary>
    protected override void OnParametersSet()
    {
        // Al recibir un pedido, vuelve a la pestaña Actividad.
        if (Ticket is not null) _tab = "activity";
    }

    private async Task OnCloseTicket()
    {
        // The _closing check drops a second click made while a cancel request is still running.
        if (Ticket is null || _closing) return;
        // The browser confirm dialog runs through JS interop, and declining returns without
        // touching _closing or calling the API.
        var ok = await JsHelper.Confirm(Js, LocalizationHelper.Localize(this, "ConfirmCancelRequest", null));
        if (!ok) return;

        _closing = true;
        try
        {
            var result = await Api.CloseTicket(Ticket.Id);
            // The parent is notified with the server's updated ticket before the toast and before
            // OnClose. The list is therefore refreshed even though the view is then closed.
            await OnTicketChanged.InvokeAsync(result);
            await JsHelper.ToastSuccess(Js);
            await OnClose.InvokeAsync();
        }
        catch (Exception ex)
        {
            // The finally block resets _closing whether the call succeeded or failed, so the
            // button leaves its loading state in both cases.
            await ErrorHelper.ToastError(Js, ex);
        }
        finally { _closing = false; }
    }

    /// <summary>
    /// Unlike the other handlers, this one rethrows after showing the error toast. The failure
    /// therefore propagates back to whoever awaited the OnSubmit callback.
    /// </summary>
    private async Task OnComment(string body)
    {
        if (Ticket is null) return;
        try
        {
            var result = await Api.AddComment(Ticket.Id, new AddCommentRequestUi { Body = body });
            await OnTicketChanged.InvokeAsync(result);
            await JsHelper.ToastSuccess(Js);
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
            throw; // el composer se queda rellenado
        }
    }

    private async Task OnScheduleClear()
    {
        // With no ticket loaded there is no id to act on, so the handler returns without calling
        // the API.
        if (Ticket is null) return;
        try
        {
            // The server returns the ticket without its schedule, and that updated object is what
            // reaches the parent.
            var result = await Api.RemoveSchedule(Ticket.Id);
            await OnTicketChanged.InvokeAsync(result);
            await JsHelper.ToastSuccess(Js);
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
    }

    /// <summary>
    /// This only toggles the flag. The modal opens on the re-render that follows the button's
    /// EventCallback.
    /// </summary>
    private void OpenEscalate() => _escalateOpen = true;
    private void CloseEscalate() => _escalateOpen = false;

    /// <summary>
    /// The modal supplies a (Reason, Urgency) tuple that is copied field by field into an
    /// EscalateRequestUi.
    /// </summary>
    private async Task OnEscalate((string Reason, string Urgency) e)
    {
        if (Ticket is null) return;
        try
        {
            var result = await Api.Escalate(Ticket.Id, new EscalateRequestUi
            {
                Reason = e.Reason,
                Urgency = e.Urgency
            });
            await OnTicketChanged.InvokeAsync(result);
            // The flag is cleared only after the API call and the parent notification succeed, so
            // when escalation fails the modal stays open.
            _escalateOpen = false;
            await JsHelper.ToastSuccess(Js);
        }
        catch (Exception ex)
        {
            // Failure is only toasted here, with no rethrow, so the modal's submit does not see an
            // exception.
            await ErrorHelper.ToastError(Js, ex);
        }
    }
}
