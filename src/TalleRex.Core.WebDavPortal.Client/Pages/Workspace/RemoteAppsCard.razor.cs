/*
 * Checks whether remote apps are available and, only if they are, fetches the app list and renders
 * it as a grid of launch tiles inside a shared Card. When apps are unavailable, or the
 * availability check fails, the component renders nothing at all. Otherwise the card header always
 * shows, followed by a spinner, an empty state, or one button per app. Clicking a tile passes that
 * app and the injected JS runtime to RemoteAppLauncher.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using TalleRex.Core.WebDavPortal.Client.Helpers;
using TalleRex.Core.WebDavPortal.Client.Shared.Ui;
using TalleRex.Core.WebDavPortal.Controllers;
using TalleRex.Core.WebDavPortal.Dto.Storage;
using TalleRex.Core.WebPortal.Components.FormControls;

namespace TalleRex.Core.WebDavPortal.Client.Pages.Workspace;

/// <summary>
/// Compact "Remote apps" card for the workspace — icon + name grid of the tenant's
/// published remote apps, clickable to launch. Hidden entirely when remote apps are
/// not available to the tenant; shows a "no apps" empty state when they are
/// available but the user has none.
/// </summary>
public class RemoteAppsCard : ComponentBase
{
    private const string CssScope = "b-na1t7nmo1z";

    [Inject] private IFeedAppsController FeedApps { get; set; } = default!;
    /// <summary>
    /// Used both for error toasts and for launching apps.
    /// </summary>
    [Inject] private IJSRuntime Js { get; set; } = default!;

    /// <summary>
    /// Null until GetFeedApps returns, and stays null if that call throws.
    /// </summary>
    private FeedAppDto[]? _apps;
    private bool _loading = true;
    // Whether remote apps are available to the tenant (drives card visibility).
    private bool _available;

    protected override async Task OnInitializedAsync()
    {
        try
        {
            // Until this completes, _available is false and any render outputs nothing.
            _available = await FeedApps.IsRemoteAppsAvailable();
            if (!_available) return;
            // Forces a render now that the card is known to be visible, so the header and spinner
            // appear while GetFeedApps is still running. Without it the card would stay hidden
            // until the apps arrived.
            StateHasChanged();

            _apps = await FeedApps.GetFeedApps();
        }
        catch (Exception ex)
        {
            // An error in either call is shown as a toast. A failed availability check keeps the
            // card hidden, while a failed app fetch leaves _apps null and shows the empty state.
            await ErrorHelper.ToastError(Js, ex);
        }
        finally { _loading = false; }
    }

    private Task LaunchAsync(FeedAppDto app) => RemoteAppLauncher.LaunchRemoteApp(Js, app);

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // When remote apps are unavailable, no markup is emitted at all, not even an empty card.
        if (!_available) return;

        builder.OpenComponent<Card>(0);
        builder.AddComponentParameter(1, "Class", "workspace-card remote-apps-card");
        builder.AddComponentParameter(2, "ChildContent", new RenderFragment(RenderCardBody));
        builder.CloseComponent();
    }

    private void RenderCardBody(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "header");
        builder.AddAttribute(1, "class", "workspace-card-header");
        builder.AddAttribute(2, CssScope);

        builder.OpenElement(3, "div");
        builder.AddAttribute(4, CssScope);
        builder.OpenElement(5, "h3");
        builder.AddAttribute(6, "class", "workspace-card-title");
        builder.AddAttribute(7, CssScope);
        builder.AddContent(8, "Remote apps");
        builder.CloseElement();
        builder.OpenElement(9, "p");
        builder.AddAttribute(10, "class", "workspace-card-sub");
        builder.AddAttribute(11, CssScope);
        builder.AddContent(12, "Streamed from Sytera Cloud · click to launch");
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(13, "a");
        builder.AddAttribute(14, "class", "workspace-card-link");
        builder.AddAttribute(15, "href", "/apps");
        builder.AddAttribute(16, CssScope);
        builder.AddContent(17, "All apps ");
        builder.OpenElement(18, "i");
        builder.AddAttribute(19, "class", "fal fa-chevron-right ml-1");
        builder.AddAttribute(20, CssScope);
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();

        if (_loading)
        {
            builder.OpenElement(21, "div");
            builder.AddAttribute(22, "class", "workspace-loading");
            builder.AddAttribute(23, CssScope);
            builder.OpenComponent<Spinner>(24);
            builder.CloseComponent();
            builder.AddContent(25, " ");
            builder.OpenElement(26, "span");
            builder.AddAttribute(27, CssScope);
            builder.AddContent(28, "Loading apps…");
            builder.CloseElement();
            builder.CloseElement();
            return;
        }

        // A null list and a zero-length list are treated the same.
        if (_apps == null || _apps.Length == 0)
        {
            builder.OpenComponent<EmptyState>(29);
            builder.AddComponentParameter(30, "Title", "No apps published");
            builder.AddComponentParameter(31, "Body", "Once your IT team publishes apps to you, they'll show up here.");
            builder.AddComponentParameter(32, "IconClass", "fal fa-external-link-alt");
            builder.CloseComponent();
            return;
        }

        builder.OpenElement(33, "div");
        builder.AddAttribute(34, "class", "app-grid");
        builder.AddAttribute(35, CssScope);
        // Each iteration reuses sequence numbers 36-47, so tiles are matched by position when
        // diffing.
        foreach (var app in _apps)
        {
            builder.OpenElement(36, "button");
            builder.AddAttribute(37, "type", "button");
            builder.AddAttribute(38, "class", "app-tile");
            // The callback is created with this component as receiver, so the card re-renders
            // after the launch task completes. The lambda captures this iteration's app, so each
            // tile launches its own entry.
            builder.AddAttribute(39, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => LaunchAsync(app)));
            builder.AddAttribute(40, CssScope);

            builder.OpenComponent<AppIcon>(41);
            builder.AddComponentParameter(42, "Name", app.Name);
            builder.AddComponentParameter(43, "IconBase64", app.IconBase64);
            builder.CloseComponent();

            builder.OpenElement(44, "span");
            builder.AddAttribute(45, "class", "app-tile-label");
            builder.AddAttribute(46, CssScope);
            builder.AddContent(47, app.Name);
            builder.CloseElement();

            builder.CloseElement();
        }
        builder.CloseElement();
    }
}
