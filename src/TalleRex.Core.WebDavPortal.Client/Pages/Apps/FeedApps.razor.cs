/*
 * Authorized page at /apps inside the portal layout that loads the user's feed applications once
 * on initialization and shows them as a grid of cards, each with a launch button.
 * OnInitializedAsync sets _isLoading around the controller call, and rendering then picks one of
 * three states: a spinner, an info message when nothing was loaded, or the card grid. The render
 * tree is built by hand. RenderCardContent runs as the Card's child content and calls
 * RenderAppCard for each app, and a card's button passes that app and the JS runtime to
 * RemoteAppLauncher.
 */
namespace TalleRex.Core.WebDavPortal.Client.Pages.Apps;

using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebDavPortal.Client.Helpers;
using TalleRex.Core.WebDavPortal.Client.Shared;
using TalleRex.Core.WebDavPortal.Client.Shared.Ui;
using TalleRex.Core.WebDavPortal.Controllers;
using TalleRex.Core.WebDavPortal.Dto.Storage;
using TalleRex.Core.WebDavPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;

[Authorize]
[Layout(typeof(PortalLayout))]
[Route("/apps")]
public class FeedApps : ComponentBase
{
    [Inject] private IFeedAppsController FeedAppsController { get; set; } = null!;
    [Inject] private IJSRuntime Js { get; set; } = null!;

    /// <summary>
    /// Null until a load succeeds, and it stays null if the request throws, which renders the same
    /// info message as an empty list.
    /// </summary>
    private FeedAppDto[]? _apps;
    private bool _isLoading;

    protected override async Task OnInitializedAsync()
    {
        _isLoading = true;
        // Requests a render so the spinner shows while the request is pending.
        StateHasChanged();

        try
        {
            _apps = await FeedAppsController.GetFeedApps();
        }
        catch (Exception ex)
        {
            // A failure is shown as a toast and not rethrown, so the page still renders its empty
            // state.
            await ErrorHelper.ToastError(Js, ex: ex);
        }
        finally
        {
            // Sits in finally so the spinner clears after both success and failure.
            _isLoading = false;
            StateHasChanged();
        }
    }

    /// <summary>
    /// Returns the launcher's task so the button's EventCallback awaits it before re-rendering.
    /// </summary>
    private Task LaunchApp(FeedAppDto app)
    {
        return RemoteAppLauncher.LaunchRemoteApp(Js, app);
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Sequence numbers are fixed literals tied to each source position so the renderer can
        // diff renders consistently; keep them constant per position when editing this method or
        // its child fragments.
        builder.OpenComponent<Card>(0);
        builder.AddComponentParameter(1, "Padded", true);
        builder.AddComponentParameter(2, "Class", "w-100");
        // The cast turns the method group into the Card's child content, so RenderCardContent runs
        // with its own builder whenever the Card renders.
        builder.AddAttribute(3, "ChildContent", (RenderFragment)RenderCardContent);
        builder.CloseComponent();
    }

    private void RenderCardContent(RenderTreeBuilder builder)
    {
        builder.OpenElement(4, "h1");
        builder.AddAttribute(5, "class", "h1 mb-4");
        builder.AddContent(6, LocalizationHelper.Localize<FeedApps>(this, "RemoteApps"));
        builder.CloseElement();

        if (_isLoading)
        {
            builder.OpenComponent<Spinner>(7);
            builder.AddComponentParameter(8, "DisplayLabel", true);
            builder.CloseComponent();
            return;
        }

        // Null (not loaded, or the load failed) and an empty array both show the no-apps alert.
        if (_apps == null || _apps.Length == 0)
        {
            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", "alert alert-info");
            builder.AddMarkupContent(11, "<i class=\"fal fa-info-circle\"></i> ");
            builder.AddContent(12, LocalizationHelper.Localize<FeedApps>(this, "NoAppsAvailable"));
            builder.CloseElement();
            return;
        }

        builder.OpenElement(13, "div");
        builder.AddAttribute(14, "class", "row");
        // Every card reuses sequences 15 to 54 and has no key, so cards are matched by position;
        // an app inserted at the front makes each following card re-render.
        foreach (FeedAppDto app in _apps)
        {
            RenderAppCard(builder, app);
        }
        builder.CloseElement();
    }

    private void RenderAppCard(RenderTreeBuilder builder, FeedAppDto app)
    {
        builder.OpenElement(15, "div");
        builder.AddAttribute(16, "class", "col-xl-3 col-lg-4 col-md-6 col-sm-12 mb-4");
        builder.OpenElement(17, "div");
        builder.AddAttribute(18, "class", "card h-100 shadow-sm");
        builder.AddAttribute(19, "style", "border-radius: 10px;");
        builder.OpenElement(20, "div");
        builder.AddAttribute(21, "class", "card-body d-flex flex-column");

        builder.OpenElement(22, "div");
        builder.AddAttribute(23, "class", "d-flex align-items-center mb-3");
        builder.OpenElement(24, "div");
        builder.AddAttribute(25, "style", "width: 48px; height: 48px; background-color: #e8e8ff; border-radius: 10px; display: flex; align-items: center; justify-content: center; flex-shrink: 0; overflow: hidden;");
        // IconBase64 goes into src unchanged, so it must already be a complete image source such
        // as a data URI; null or empty falls back to the desktop icon.
        if (!string.IsNullOrEmpty(app.IconBase64))
        {
            builder.OpenElement(26, "img");
            builder.AddAttribute(27, "src", app.IconBase64);
            builder.AddAttribute(28, "alt", app.Name);
            builder.AddAttribute(29, "style", "width: 32px; height: 32px; object-fit: contain;");
            builder.CloseElement();
        }
        else
        {
            builder.AddMarkupContent(30, "<i class=\"fal fa-desktop fa-lg\" style=\"color: #5a5adb;\"></i>");
        }
        builder.CloseElement();
        builder.AddMarkupContent(31, "\r\n                                ");
        builder.OpenElement(32, "div");
        builder.AddAttribute(33, "class", "ml-3");
        // min-width 0 lets this flex child shrink below its content width so text-truncate can cut
        // the name, and the title attribute keeps the full name readable on hover.
        builder.AddAttribute(34, "style", "min-width: 0;");
        builder.OpenElement(35, "h5");
        builder.AddAttribute(36, "class", "card-title mb-0 text-truncate");
        builder.AddAttribute(37, "title", app.Name);
        builder.AddContent(38, app.Name);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.AddMarkupContent(39, "\r\n                            ");
        builder.OpenElement(40, "p");
        builder.AddAttribute(41, "class", "card-text text-muted mb-3 text-truncate");
        builder.AddAttribute(42, "title", app.CollectionName);
        builder.AddMarkupContent(43, "<i class=\"fal fa-server mr-1\"></i> ");
        builder.AddContent(44, app.CollectionName);
        builder.CloseElement();

        builder.AddMarkupContent(45, "\r\n                            ");
        builder.OpenElement(46, "div");
        // mt-auto pushes the button to the bottom of the flex column, so buttons line up across
        // cards of unequal height.
        builder.AddAttribute(47, "class", "mt-auto");
        builder.OpenComponent<Button>(48);
        builder.AddComponentParameter(49, "Style", ButtonStyle.Primary);
        builder.AddComponentParameter(50, "Class", "btn-block");
        // The lambda captures this iteration's app, so each button launches its own entry.
        builder.AddComponentParameter(51, "OnClick", EventCallback.Factory.Create(this, () => LaunchApp(app)));
        builder.AddAttribute(52, "ChildContent", (RenderFragment)(content =>
        {
            content.AddMarkupContent(53, "<i class=\"fal fa-play mr-1\"></i> ");
            content.AddContent(54, LocalizationHelper.Localize<FeedApps>(this, "Launch"));
        }));
        builder.CloseComponent();
        builder.CloseElement();

        // Closes card-body, card and grid column, in that order.
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }
}
