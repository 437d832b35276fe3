/*
 * Shows one ticket by its route id, fetching it through the injected tickets controller whenever
 * the parameter changes and drawing one of three states by hand in BuildRenderTree.
 * OnParametersSetAsync sets the loading, not-found and ticket fields, and the render method picks
 * a branch from them in that order of priority. A version counter makes sure only the newest fetch
 * may write those fields. Edits made inside the detail component flow back through OnTicketChanged
 * and replace the held ticket.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebDavPortal.Client.Helpers;
using TalleRex.Core.WebDavPortal.Client.Pages.Tickets.Details;
using TalleRex.Core.WebDavPortal.Client.Shared;
using TalleRex.Core.WebDavPortal.Client.Shared.Ui;
using TalleRex.Core.WebDavPortal.Controllers;
using TalleRex.Core.WebDavPortal.Dto.ConnectWise;
using TalleRex.Core.WebDavPortal.Shared.Exceptions;
using TalleRex.Core.WebDavPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls;

namespace TalleRex.Core.WebDavPortal.Client.Pages.Tickets;

/// <summary>
/// Full detail page at /tickets/{Id}, showing the ticket detail content without a
/// close button. An API "not found" error is rendered as a friendly not-found state.
/// </summary>
[Authorize]
[Route("/tickets/{Id:int}")]
[Layout(typeof(PortalLayout))]
public class TicketDetailPage : ComponentBase
{
    /// <summary>
    /// Added as a valueless attribute on every element this class emits so that the component's
    /// scoped CSS selectors match them.
    /// </summary>
    private const string CssScope = "b-y2veyxww55";

    [Inject] private IJSRuntime Js { get; set; } = default!;
    [Inject] private IConnectWiseTicketsController Tickets { get; set; } = default!;

    [Parameter] public int Id { get; set; }

    private TicketUi? _ticket;
    private bool _loading = true;
    private bool _notFound;
    /// <summary>
    /// Incremented once per fetch; each fetch keeps its own number and writes results only if it is
    /// still the latest.
    /// </summary>
    private int _loadVersion;

    /// <summary>
    /// Runs on every parameter change, so moving between tickets resets all three fields and drops
    /// the previous ticket before the new fetch.
    /// </summary>
    protected override async Task OnParametersSetAsync()
    {
        // For example, navigating from ticket 5 to ticket 7 gives versions 1 and 2; if ticket 5's
        // response arrives late, 1 differs from 2 and it is discarded.
        var version = ++_loadVersion;
        _loading = true;
        _notFound = false;
        _ticket = null;
        try
        {
            var ticket = await Tickets.GetTicket(Id);
            if (version == _loadVersion) _ticket = ticket;
        }
        catch (ApiException apiEx) when (apiEx.Errors.Any(e =>
            e.Message?.Contains("not found", StringComparison.OrdinalIgnoreCase) ?? false))
        {
            // Reached when any error message contains "not found" in any casing; errors whose
            // message is null do not count as a match.
            if (version == _loadVersion) _notFound = true;
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
            // Other errors show a toast and also fall back to the not-found state, so the page
            // never stays blank after a failure.
            if (version == _loadVersion) _notFound = true;
        }
        finally { if (version == _loadVersion) _loading = false; }
    }

    /// <summary>
    /// Loading wins over not-found, which wins over a ticket; if the fetch returned null without
    /// throwing, only the empty outer div is drawn.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Sequence numbers are fixed literals, one per call site, so the renderer's diff can match
        // frames between renders.
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "ticket-page");
        builder.AddAttribute(2, CssScope);

        if (_loading)
        {
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "workspace-loading");
            builder.AddAttribute(5, CssScope);
            builder.OpenComponent<Spinner>(6);
            builder.CloseComponent();
            builder.AddContent(7, " ");
            builder.OpenElement(8, "span");
            builder.AddAttribute(9, CssScope);
            builder.AddContent(10, LocalizationHelper.Localize(this, "LoadingTicket"));
            builder.CloseElement();
            builder.CloseElement();
        }
        else if (_notFound)
        {
            builder.OpenComponent<EmptyState>(11);
            builder.AddComponentParameter(12, "Title", LocalizationHelper.Localize(this, "NotFoundTitle"));
            builder.AddComponentParameter(13, "Body", LocalizationHelper.Localize(this, "NotFoundBody"));
            builder.AddComponentParameter(14, "IconClass", "fal fa-ticket-alt");
            // The not-found state reuses RenderBackToTickets as its action area, giving the user a
            // link back to the ticket list.
            builder.AddComponentParameter(15, "ActionContent", new RenderFragment(RenderBackToTickets));
            builder.CloseComponent();
        }
        else if (_ticket is { } ticket)
        {
            builder.OpenElement(16, "a");
            builder.AddAttribute(17, "href", "/");
            builder.AddAttribute(18, "class", "ticket-page-back-link");
            builder.AddAttribute(19, CssScope);
            builder.OpenElement(20, "i");
            builder.AddAttribute(21, "class", "fal fa-arrow-left");
            builder.AddAttribute(22, CssScope);
            builder.CloseElement();
            builder.AddContent(23, " ");
            builder.AddContent(24, LocalizationHelper.Localize(this, "BackToList"));
            builder.CloseElement();

            builder.OpenComponent<TicketDetailContent>(25);
            builder.AddComponentParameter(26, "Ticket", ticket);
            builder.AddComponentParameter(27, "ShowCloseButton", false);
            // A no-op close callback, because the page hides the close button and has nowhere to
            // close to.
            builder.AddComponentParameter(28, "OnClose", EventCallback.Factory.Create(this, () => { }));
            // Replaces the held ticket with the edited one; because the callback's receiver is
            // this page, Blazor re-renders it afterwards.
            builder.AddComponentParameter(29, "OnTicketChanged",
                EventCallback.Factory.Create<TicketUi>(this, updated => { _ticket = updated; }));
            builder.CloseComponent();
        }

        builder.CloseElement();
    }

    /// <summary>
    /// Its sequence numbers restart at 0 because a render fragment only needs numbers that are
    /// unique within its own code.
    /// </summary>
    private void RenderBackToTickets(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "a");
        builder.AddAttribute(1, "href", "/");
        builder.AddAttribute(2, "class", "btn btn-primary");
        builder.AddAttribute(3, CssScope);
        builder.AddContent(4, LocalizationHelper.Localize(this, "BackToYourTickets"));
        builder.CloseElement();
    }
}
