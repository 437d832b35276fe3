/*
 * Lays out the portal shell inside a cascading ViewMode value. The shell holds the page title, a
 * topbar with the logo, nav links shown off the home page, an optional New Ticket button and a
 * user menu, then the routed page body. Initialization loads the current user and subscribes to
 * ticket-feature messages on the component bus. It then queries the tickets flag and cloud-folder
 * access concurrently, and a failed query leaves its feature hidden. The user menu is driven by
 * one local bool. Dispose removes the bus subscription that OnInitializedAsync adds.
 */
using System;
using System.Threading.Tasks;
using BlazorComponentBus;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using TalleRex.Core.WebDavPortal.Client.Events;
using TalleRex.Core.WebDavPortal.Client.Helpers;
using TalleRex.Core.WebDavPortal.Client.Services;
using TalleRex.Core.WebDavPortal.Client.Shared.Ui;
using TalleRex.Core.WebDavPortal.Controllers;
using TalleRex.Core.WebDavPortal.Dto.Auth;
using TalleRex.Core.WebDavPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Components;

namespace TalleRex.Core.WebDavPortal.Client.Shared;

public class PortalLayout : LayoutComponentBase, IDisposable
{
    /// <summary>
    /// Stays null until GetCurrentUser completes, and Blazor can render while that await is
    /// pending, so every read uses the null-conditional operator.
    /// </summary>
    private AuthorizedUser _user;
    private bool _menuOpen;
    /// <summary>
    /// Starts false, so the New Ticket button stays hidden until the server check or a bus message
    /// turns it on.
    /// </summary>
    private bool _ticketsEnabled;
    /// <summary>
    /// Starts false, so the Storage menu entry only appears after HasCloudFolderAccess returns
    /// true.
    /// </summary>
    private bool _storageEnabled;

    [Inject] private IJSRuntime Js { get; set; }
    [Inject] private IConnectWiseTicketsController Tickets { get; set; }
    [Inject] private IFileSystemController FileSystem { get; set; }
    [Inject] private ComponentBus Bus { get; set; }
    [Inject] private NavigationManager Navigation { get; set; }
    [Inject] private AuthStateProvider AuthStateProvider { get; set; }
    [Inject] private CommonVariables Common { get; set; }

    private bool IsHomePage => new Uri(Navigation.Uri).AbsolutePath == "/";

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<CascadingValue<ViewMode>>(0);
        // Every descendant, including Body, receives ViewModeDefault.ViewMode as a cascading
        // parameter.
        builder.AddComponentParameter(1, "Value", ViewModeDefault.ViewMode);
        builder.AddComponentParameter(2, "ChildContent", (RenderFragment)RenderShell);
        builder.CloseComponent();
    }

    private void RenderShell(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageTitle>(0);
        builder.AddComponentParameter(1, "ChildContent", (RenderFragment)(title =>
            title.AddContent(0, LocalizationHelper.LocalizeFormat<PortalLayout>(this, "PageTitleFormat", Common.BrandingPolicy?.CompanyName).Trim())));
        builder.CloseComponent();

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "vw-portal portal-shell");

        // Each region gives the helper its own sequence-number space starting at 0, so the
        // helper's numbers cannot clash with the caller's. RenderNavLink and RenderMenuLink open
        // regions for the same reason.
        builder.OpenRegion(4);
        RenderTopbar(builder);
        builder.CloseRegion();

        builder.OpenElement(5, "main");
        builder.AddAttribute(6, "class", "portal-content");
        builder.OpenElement(7, "div");
        builder.AddAttribute(8, "class", "portal-container");
        builder.AddContent(9, Body);
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();
    }

    private void RenderTopbar(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "header");
        builder.AddAttribute(1, "class", "topbar");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "topbar-inner");

        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "topbar-brand");
        builder.OpenComponent<Logo>(6);
        builder.AddComponentParameter(7, "aria-roledescription", "logo");
        builder.CloseComponent();
        // The Dashboard and My Apps links are omitted on the home page itself.
        if (!IsHomePage)
        {
            builder.OpenElement(8, "nav");
            builder.AddAttribute(9, "class", "topbar-nav");
            RenderNavLink(builder, 10, "/", "fal fa-home", "Nav_Dashboard");
            RenderNavLink(builder, 11, "/#apps", "fal fa-th", "Nav_MyApps");
            builder.CloseElement();
        }
        builder.CloseElement();

        builder.OpenElement(12, "div");
        builder.AddAttribute(13, "class", "topbar-actions");
        if (_ticketsEnabled)
        {
            builder.OpenElement(14, "button");
            builder.AddAttribute(15, "type", "button");
            builder.AddAttribute(16, "class", "btn btn-primary btn-sm");
            // Creating the callback with this as receiver makes Blazor re-render the layout after
            // the handler completes.
            builder.AddAttribute(17, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnNewTicketAsync));
            builder.AddMarkupContent(18, "<i class=\"fal fa-plus\"></i> <span class=\"topbar-new-ticket-label\">New Ticket</span>");
            builder.CloseElement();
            builder.AddMarkupContent(19, "<span class=\"topbar-divider\"></span>");
        }
        builder.OpenRegion(20);
        RenderUserMenu(builder);
        builder.CloseRegion();
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
    }

    private void RenderNavLink(RenderTreeBuilder builder, int sequence, string href, string iconClass, string labelKey)
    {
        // Labels are looked up by resource key with no format arguments. The same text feeds both
        // the visible span and aria-label.
        var label = LocalizationHelper.Localize<PortalLayout>(this, labelKey, null);

        builder.OpenRegion(sequence);
        builder.OpenElement(0, "a");
        builder.AddAttribute(1, "class", "btn btn-ghost btn-sm");
        builder.AddAttribute(2, "href", href);
        builder.AddAttribute(3, "aria-label", label);
        builder.AddMarkupContent(4, $"<i class=\"{iconClass}\"></i> ");
        builder.OpenElement(5, "span");
        builder.AddAttribute(6, "class", "topbar-nav-label");
        builder.AddContent(7, label);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseRegion();
    }

    private void RenderUserMenu(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "user-menu");

        builder.OpenElement(2, "button");
        builder.AddAttribute(3, "type", "button");
        builder.AddAttribute(4, "class", "user-menu-trigger");
        builder.AddAttribute(5, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ToggleMenu));
        builder.OpenComponent<Avatar>(6);
        // A missing user gives an empty name, which Avatar renders as "?".
        builder.AddComponentParameter(7, nameof(Avatar.Name), _user?.UserName ?? "");
        builder.AddComponentParameter(8, nameof(Avatar.Role), Avatar.AvatarRole.Customer);
        builder.AddComponentParameter(9, nameof(Avatar.Size), 32);
        builder.CloseComponent();
        builder.OpenElement(10, "span");
        builder.AddAttribute(11, "class", "user-meta");
        builder.OpenElement(12, "span");
        builder.AddAttribute(13, "class", "user-meta-name");
        builder.AddContent(14, _user?.UserName);
        builder.CloseElement();
        builder.OpenElement(15, "span");
        builder.AddAttribute(16, "class", "user-meta-role");
        builder.AddContent(17, _user?.Email);
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(18, "<i class=\"fal fa-chevron-down\"></i>");
        builder.CloseElement();

        // The backdrop and panel exist only while the menu is open. Clicking the backdrop closes
        // the menu.
        if (_menuOpen)
        {
            builder.OpenElement(19, "div");
            builder.AddAttribute(20, "class", "user-menu-backdrop");
            builder.AddAttribute(21, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CloseMenu));
            builder.CloseElement();

            builder.OpenElement(22, "div");
            builder.AddAttribute(23, "class", "user-menu-panel");
            // Each menu link also calls CloseMenu on click, so the panel is already shut when the
            // new page shows.
            RenderMenuLink(builder, 24, "/account/edit", "fal fa-user", "Edit profile");
            RenderMenuLink(builder, 25, "/account/change-password", "fal fa-lock", "Change password");
            if (_storageEnabled)
            {
                RenderMenuLink(builder, 26, "/storage", "fal fa-layer-group", "Storage");
            }
            builder.AddMarkupContent(27, "<div class=\"user-menu-divider\"></div>");
            builder.OpenElement(28, "button");
            builder.AddAttribute(29, "type", "button");
            builder.AddAttribute(30, "class", "user-menu-item");
            builder.AddAttribute(31, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnLogout));
            builder.AddMarkupContent(32, "<i class=\"fal fa-sign-out-alt mr-2\"></i> Logout");
            builder.CloseElement();
            builder.CloseElement();
        }

        builder.CloseElement();
    }

    private void RenderMenuLink(RenderTreeBuilder builder, int sequence, string href, string iconClass, string text)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "a");
        builder.AddAttribute(1, "class", "user-menu-item");
        builder.AddAttribute(2, "href", href);
        builder.AddAttribute(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CloseMenu));
        builder.AddMarkupContent(4, $"<i class=\"{iconClass} mr-2\"></i> {text}");
        builder.CloseElement();
        builder.CloseRegion();
    }

    protected override async Task OnInitializedAsync()
    {
        // The user loads before the bus subscription, so the subscription is only registered after
        // this await completes.
        _user = await AuthStateProvider.GetCurrentUser();
        Bus.Subscribe<TicketsFeatureChangedEvent>(OnTicketsFeatureChanged);
        // The two loads run concurrently. Each catches its own exceptions, so WhenAll does not
        // fault over a failed flag. Blazor re-renders once OnInitializedAsync finishes, which
        // reveals whichever features came back enabled.
        await Task.WhenAll(LoadStorageMenuVisibility(), LoadTicketsEnabled());
    }

    private async Task LoadTicketsEnabled()
    {
        try
        {
            _ticketsEnabled = await Tickets.GetTicketsEnabled();
        }
        catch (Exception ex)
        {
            // Non-fatal: the button just stays hidden. Never break layout load over a feature flag.
            Console.Error.WriteLine($"Tickets feature check failed: {ex.Message}");
        }
    }

    private async Task LoadStorageMenuVisibility()
    {
        try
        {
            // Unlike the tickets check, a failure here is shown to the user as a toast rather than
            // only logged.
            _storageEnabled = await FileSystem.HasCloudFolderAccess();
        }
        catch (Exception ex)
        {
            // Server error just hides the optional nav item; never break layout load over it.
            await ErrorHelper.ToastError(Js, ex);
        }
    }

    /// <summary>
    /// Bus messages can arrive outside the renderer's context, which is why the re-render goes
    /// through InvokeAsync. A null message payload is ignored.
    /// </summary>
    private void OnTicketsFeatureChanged(MessageArgs message)
    {
        var evt = message.GetMessage<TicketsFeatureChangedEvent>();
        if (evt == null)
        {
            return;
        }
        _ticketsEnabled = evt.Enabled;
        InvokeAsync(StateHasChanged);
    }

    private async Task OnNewTicketAsync()
    {
        // On the home page the request is published as a bus message without navigating. Elsewhere
        // it navigates to the root with newTicket=1 in the query string.
        if (IsHomePage)
        {
            await Bus.Publish(new NewTicketRequestedEvent());
        }
        else
        {
            Navigation.NavigateTo("/?newTicket=1");
        }
    }

    private void ToggleMenu() => _menuOpen = !_menuOpen;

    private void CloseMenu() => _menuOpen = false;

    private async Task OnLogout()
    {
        await AuthStateProvider.Logout();
        // forceLoad true makes a full page load of the login route and drops the client's
        // in-memory state.
        Navigation.NavigateTo("/auth/login", true);
    }

    public void Dispose()
    {
        // Without this, the bus would keep a reference to the disposed layout and keep invoking
        // its handler.
        Bus.UnSubscribe<TicketsFeatureChangedEvent>(OnTicketsFeatureChanged);
    }
}
