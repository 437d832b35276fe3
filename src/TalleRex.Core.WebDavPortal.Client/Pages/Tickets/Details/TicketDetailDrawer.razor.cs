using TalleRex.Core.WebDavPortal.Dto.ConnectWise;
using TalleRex.Core.WebDavPortal.Client.Shared.Ui;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace TalleRex.Core.WebDavPortal.Client.Pages.Tickets.Details;

/// <summary>
/// Panel derecho para abrir un pedido desde listas (cliente). Delegado al componente reutilizable
/// Drawer. El contenido (TicketDetailContent) es el mismo que usa la vista detalle inline.
/// </summary>
public class TicketDetailDrawer : ComponentBase
{
    /// <summary>Pedido abierto; null = panel cerrado.</summary>
    [Parameter]
    public TicketUi? Ticket { get; set; }

    [Parameter]
    public EventCallback OnClose { get; set; }

    /// <summary>Notifica los cambios del pedido para refrescar la lista.</summary>
    [Parameter]
    public EventCallback<TicketUi> OnTicketChanged { get; set; }

    /// <summary>
    /// The drawer stays rendered and opens while Ticket is set; the content renders nothing when
    /// Ticket is null.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Drawer>(0);
        builder.AddComponentParameter(1, "IsOpen", Ticket is not null);
        builder.AddComponentParameter(2, "OnClose", EventCallback.Factory.Create(this, OnClose));
        // Width caps at 880px but never exceeds 96% of the viewport on narrow screens.
        builder.AddComponentParameter(3, "Width", "min(880px, 96vw)");
        builder.AddComponentParameter(4, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<TicketDetailContent>(5);
            content.AddComponentParameter(6, "Ticket", Ticket);
            // Both the drawer's own close and the content's close button raise the same OnClose,
            // so the parent handles closing in one place.
            content.AddComponentParameter(7, "OnClose", EventCallback.Factory.Create(this, OnClose));
            content.AddComponentParameter(8, "OnTicketChanged", EventCallback.Factory.Create<TicketUi>(this, OnTicketChanged));
            content.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
