/*
 * Renders the signed-in home page: a greeting hero followed by the tickets and workspace sections.
 * On init it subscribes to ticket-count events on the component bus and loads the user's profile
 * for the greeting. Each count event rewrites the hero subtitle and schedules a re-render, and
 * Dispose removes the subscription. After the first render it scrolls to the apps section when the
 * URL fragment asks for it.
 */
using BlazorComponentBus;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebDavPortal.Client.Events;
using TalleRex.Core.WebDavPortal.Client.Pages.Tickets;
using TalleRex.Core.WebDavPortal.Client.Pages.Workspace;
using TalleRex.Core.WebDavPortal.Client.Shared;
using TalleRex.Core.WebDavPortal.Controllers;

namespace TalleRex.Core.WebDavPortal.Client.Pages
{
    [Authorize]
    [Layout(typeof(PortalLayout))]
    [Route("/")]
    public class Index : ComponentBase, IDisposable
    {
        [Inject] private IJSRuntime Js { get; set; } = null!;
        [Inject] private NavigationManager Navigation { get; set; } = null!;
        [Inject] private ComponentBus Bus { get; set; } = null!;
        [Inject] private IUsersController Users { get; set; } = null!;

        /// <summary>
        /// Greeting fallback, kept when the profile call fails or yields no usable name.
        /// </summary>
        private string _firstName = "there";

        /// <summary>
        /// Holds HTML, not plain text: it is emitted as a MarkupString, so the entity and any tags
        /// render as markup.
        /// </summary>
        private string _heroSub = "Launch your apps, manage your devices, and reach your files &mdash; all in one place.";

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "hero");

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "hero-text");
            builder.AddMarkupContent(4, "<span class=\"eyebrow\">Welcome back</span>\n");

            builder.OpenElement(5, "h1");
            builder.AddAttribute(6, "class", "hero-title");
            builder.AddContent(7, $"Hi, {_firstName}.");
            builder.CloseElement();

            builder.OpenElement(8, "p");
            builder.AddAttribute(9, "class", "hero-sub");
            builder.AddContent(10, new MarkupString(_heroSub));
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();

            builder.OpenComponent<TicketsSection>(11);
            builder.CloseComponent();

            builder.OpenComponent<WorkspaceSection>(12);
            builder.CloseComponent();
        }

        protected override async Task OnInitializedAsync()
        {
            // Subscribed before the profile await, so count events published while the profile
            // loads still reach this page.
            Bus.Subscribe<TicketCountsChangedEvent>(OnTicketCounts);

            try
            {
                var profile = await Users.GetProfile();
                var name = profile?.FirstName?.Trim();
                if (string.IsNullOrEmpty(name))
                {
                    // Falls back to the first space-separated word of the display name, e.g. "Ana
                    // Ruiz" gives "Ana"; a display name starting with a space yields an empty
                    // first word, and the default greeting stays.
                    name = profile?.DisplayName?.Split(' ').FirstOrDefault();
                }
                if (!string.IsNullOrEmpty(name))
                {
                    _firstName = name;
                }
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("Greeting load failed: " + ex.Message);
            }
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            // Runs only on the first render and only when the fragment is exactly "#apps"
            // (Uri.Fragment includes the '#'), so later renders never scroll again.
            if (!firstRender || new Uri(Navigation.Uri).Fragment != "#apps")
            {
                return;
            }

            try
            {
                // Only JS errors are caught and logged; any other exception from this call
                // propagates.
                await Js.InvokeVoidAsync("scrollToSection", "apps");
            }
            catch (JSException ex)
            {
                Console.Error.WriteLine("Scroll to apps failed: " + ex.Message);
            }
        }

        private void OnTicketCounts(MessageArgs message)
        {
            var counts = message.GetMessage<TicketCountsChangedEvent>();
            if (counts == null)
            {
                return;
            }

            var noun = counts.Open == 1 ? "ticket" : "tickets";
            // Example: Open 3, Critical 2 gives "3 open tickets — 2 critical"; Open 1, Critical 0
            // gives "1 open ticket"; Open 0 shows the no-tickets text whatever Critical is.
            _heroSub = counts.Open == 0
                ? "You have no open tickets. Our team is on it."
                : counts.Critical > 0
                    ? $"You have <strong>{counts.Open} open {noun}</strong> &mdash; <span class=\"hero-critical\">{counts.Critical} critical</span>. Our team is on it."
                    : $"You have <strong>{counts.Open} open {noun}</strong>. Our team is on it.";

            // The bus handler can run outside the renderer's context, so the re-render is
            // dispatched through InvokeAsync.
            InvokeAsync(StateHasChanged);
        }

        public void Dispose()
        {
            // Removes the handler so the bus stops calling into a disposed component.
            Bus.UnSubscribe<TicketCountsChangedEvent>(OnTicketCounts);
        }
    }
}
