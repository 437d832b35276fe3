/*
 * Renders the public page for an eDiscovery download link. On initialization it requests a
 * download URI for Link from the injected controller, and the _loading flag and _downloadUri field
 * hand the outcome to BuildRenderTree. A labelled spinner shows until the request settles. After
 * that it shows either a card with a failure icon and localized unavailable text, when the call
 * throws or yields null, or a card with localized title and ready text and a button linking to the
 * URI.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Shared.Helpers;
using System;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.Pages.Public.PublicLinks.Components;

public class EDiscoveryDownloadView : ComponentBase
{
    /// <summary>
    /// Empty full-width heading that pads the page above the card in both finished states.
    /// </summary>
    private const string SpacerMarkup =
        "<div class=\"col-xl-12\"><h2 class=\"fs-xxl fw-500 text-white text-center\">&nbsp;</h2></div>\r\n        ";

    [Parameter]
    public string Link { get; set; } = string.Empty;

    /// <summary>
    /// True until the request settles, so the render that occurs before the await completes shows
    /// the spinner.
    /// </summary>
    private bool _loading = true;
    private Uri? _downloadUri;

    [Inject]
    protected IEDiscoverySearchPublicController Controller { get; set; } = default!;

    protected override async Task OnInitializedAsync()
    {
        try
        {
            _downloadUri = await Controller.GetDownloadUri(Link);
        }
        catch
        {
            // Any exception from the controller is handled the same as a null result and leads to
            // the unavailable card.
            _downloadUri = null;
        }
        finally
        {
            // Set whether or not the call succeeded; ComponentBase re-renders after
            // OnInitializedAsync completes, which swaps the spinner for a card.
            _loading = false;
        }
    }

    /// <summary>
    /// Resolves a localized string by key for this component type; every visible text in the cards
    /// comes from here.
    /// </summary>
    private string Text(string key) =>
        LocalizationHelper.Localize<EDiscoveryDownloadView>(this, key, null);

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Each branch keeps its own sequence range (1–2, 3–11, 12–32) so the diff can tell the
        // three states apart; keep the numbers constant and increasing when editing.
        builder.OpenElement(0, "div");

        if (_loading)
        {
            builder.OpenComponent<Spinner>(1);
            builder.AddComponentParameter(2, "DisplayLabel", true);
            builder.CloseComponent();
        }
        else if (_downloadUri is null)
        {
            builder.AddMarkupContent(3, SpacerMarkup);
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "col-xl-6 ml-auto mr-auto");
            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "card p-4 rounded-plus bg-faded");
            builder.AddMarkupContent(8,
                "<h1 class=\"text-center mt-5\"><i class=\"fal fa-times-circle fa-2x\" style=\"color: #ff8040;\"></i></h1>\r\n                ");
            builder.OpenElement(9, "p");
            builder.AddAttribute(10, "class", "text-center mt-2 mb-5 paragraph-style");
            builder.AddContent(11, Text("DownloadUnavailable"));
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }
        else
        {
            builder.AddMarkupContent(12, SpacerMarkup);
            builder.OpenElement(13, "div");
            builder.AddAttribute(14, "class", "col-xl-6 ml-auto mr-auto");
            builder.OpenElement(15, "div");
            builder.AddAttribute(16, "class", "card p-4 rounded-plus bg-faded");

            builder.OpenElement(17, "h1");
            builder.AddAttribute(18, "class", "text-center mt-3 display-5");
            builder.AddContent(19, Text("Title"));
            builder.CloseElement();
            builder.AddMarkupContent(20, "\r\n                ");

            builder.OpenElement(21, "p");
            builder.AddAttribute(22, "class", "text-center mt-2 mb-4 paragraph-style");
            builder.AddContent(23, Text("Ready"));
            builder.CloseElement();
            builder.AddMarkupContent(24, "\r\n                ");

            builder.OpenElement(25, "div");
            builder.AddAttribute(26, "class", "text-center mb-3");
            builder.OpenElement(27, "a");
            builder.AddAttribute(28, "class", "btn btn-primary");
            // The cast selects the object overload of AddAttribute, since none takes a Uri; target
            // and rel open the file in a new tab without giving it window.opener access.
            builder.AddAttribute(29, "href", (object)_downloadUri);
            builder.AddAttribute(30, "target", "_blank");
            builder.AddAttribute(31, "rel", "noopener");
            builder.AddContent(32, Text("btnDownload.Text"));
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
        }

        builder.CloseElement();
    }
}
