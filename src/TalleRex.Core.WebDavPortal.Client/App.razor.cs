/*
 * Sets up the app's root render tree: authentication state cascades to everything below, and the
 * router resolves pages from this assembly. Matched routes go through an authorization check that
 * uses EmptyLayout unless the page names a layout. Unauthenticated visitors are redirected to
 * login, and unknown paths get a localized not-found page. Favicons, NavigationTracker and
 * ChatBeacon are siblings of the Router, so a route change does not recreate them.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using TalleRex.Core.WebDavPortal.Client.Services;
using TalleRex.Core.WebDavPortal.Client.Shared;
using TalleRex.Core.WebDavPortal.Shared.Helpers;

namespace TalleRex.Core.WebDavPortal.Client;

public class App : ComponentBase
{
	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		// Wrapping the whole tree lets AuthorizeRouteView and any page read the current
		// AuthenticationState without asking the provider themselves.
		builder.OpenComponent<CascadingAuthenticationState>(0);
		builder.AddAttribute(1, "ChildContent", (RenderFragment)BuildAppContent);
		builder.CloseComponent();
	}

	private void BuildAppContent(RenderTreeBuilder builder)
	{
		builder.OpenComponent<Favicons>(0);
		builder.CloseComponent();
		builder.OpenComponent<Router>(1);
		builder.AddComponentParameter(2, "AppAssembly", typeof(App).Assembly);
		// The outer lambda takes the route data and returns a RenderFragment, which Blazor calls
		// later with its own builder.
		builder.AddAttribute(3, "Found", (RenderFragment<RouteData>)(routeData => found => BuildFound(found, routeData)));
		builder.AddAttribute(4, "NotFound", (RenderFragment)BuildNotFound);
		builder.CloseComponent();
		builder.OpenComponent<NavigationTracker>(5);
		builder.CloseComponent();
		builder.OpenComponent<ChatBeacon>(6);
		builder.CloseComponent();
	}

	private void BuildFound(RenderTreeBuilder builder, RouteData routeData)
	{
		builder.OpenComponent<AuthorizeRouteView>(0);
		builder.AddComponentParameter(1, "RouteData", routeData);
		builder.AddComponentParameter(2, "DefaultLayout", typeof(EmptyLayout));
		builder.AddAttribute(3, "Authorizing", (RenderFragment)BuildAuthorizing);
		builder.AddAttribute(4, "NotAuthorized", (RenderFragment<AuthenticationState>)(context => notAuthorized => BuildNotAuthorized(notAuthorized, context)));
		builder.CloseComponent();
		builder.OpenComponent<FocusOnNavigate>(5);
		builder.AddComponentParameter(6, "RouteData", routeData);
		// After each navigation, focus moves to the first h1 on the new page.
		builder.AddComponentParameter(7, "Selector", "h1");
		builder.CloseComponent();
	}

	private void BuildAuthorizing(RenderTreeBuilder builder)
	{
		builder.OpenElement(0, "div");
		builder.AddAttribute(1, "style", "height: 100vh;");
		builder.AddContent(2, LocalizationHelper.Localize(this, "Authorizing...", null));
		builder.CloseElement();
	}

	private void BuildNotAuthorized(RenderTreeBuilder builder, AuthenticationState context)
	{
		// A null Identity also counts as not authenticated here. Only signed-in users who fail a
		// policy see the alert; everyone else is sent to login.
		if (context.User.Identity?.IsAuthenticated != true)
		{
			builder.OpenComponent<RedirectToLogin>(0);
			builder.CloseComponent();
			return;
		}

		builder.OpenElement(1, "p");
		builder.AddAttribute(2, "role", "alert");
		builder.AddContent(3, LocalizationHelper.Localize(this, "NotAuthorized", null));
		builder.CloseElement();
	}

	private void BuildNotFound(RenderTreeBuilder builder)
	{
		builder.OpenComponent<PageTitle>(0);
		builder.AddAttribute(1, "ChildContent", (RenderFragment)(title => title.AddContent(0, LocalizationHelper.Localize(this, "NotFound", null))));
		builder.CloseComponent();
		builder.OpenComponent<LayoutView>(2);
		builder.AddComponentParameter(3, "Layout", typeof(EmptyLayout));
		builder.AddAttribute(4, "ChildContent", (RenderFragment)(content =>
		{
			content.OpenElement(0, "p");
			content.AddAttribute(1, "role", "alert");
			content.AddContent(2, LocalizationHelper.Localize(this, "PageNotFound", null));
			content.CloseElement();
		}));
		builder.CloseComponent();
	}
}
