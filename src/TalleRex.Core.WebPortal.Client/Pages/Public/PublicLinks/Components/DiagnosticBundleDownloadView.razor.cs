/*
 * Renders the public page for a diagnostic bundle download link. On initialization it asks the
 * injected controller for download details for Link, and the _loading and _download fields carry
 * the outcome to BuildRenderTree, which ComponentBase calls again once initialization finishes. A
 * labelled spinner shows until the request settles. If the call throws, returns null, or returns
 * details without a download URI, a card with a failure icon and localized unavailable text
 * appears. Otherwise the card shows the title, ready text, an optional file name and size, and a
 * download button.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.FilesUpload;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Controllers.Shared;
using TalleRex.Core.WebPortal.Dto.PublicLinks;
using TalleRex.Core.WebPortal.Shared.Helpers;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.Pages.Public.PublicLinks.Components;

public class DiagnosticBundleDownloadView : ComponentBase
{
    /// <summary>
    /// Empty full-width heading used as vertical space above the card in both the unavailable and
    /// ready states.
    /// </summary>
    private const string SpacerMarkup =
        "<div class=\"col-xl-12\"><h2 class=\"fs-xxl fw-500 text-white text-center\">&nbsp;</h2></div>\r\n        ";

    /// <summary>
    /// Starts true so the first render, which happens before the awaited call returns, shows the
    /// spinner.
    /// </summary>
    private bool _loading = true;
    /// <summary>
    /// Null after a failed call or when the controller returns null; either way the unavailable
    /// card is rendered.
    /// </summary>
    private DiagnosticBundlePublicDownloadUi? _download;

    [Parameter]
    public string Link { get; set; } = string.Empty;

    [Inject]
    protected IDiagnosticBundlePublicController Controller { get; set; } = default!;

    protected override async Task OnInitializedAsync()
    {
        // Any exception from the controller is swallowed and treated as an unavailable download
        // rather than surfacing an error.
        try
        {
            _download = await Controller.GetDownload(Link);
        }
        catch
        {
            _download = null;
        }
        finally
        {
            // Runs after success or failure, so the spinner is replaced once the call settles.
            _loading = false;
        }
    }

    /// <summary>
    /// Looks up a localized string by key for this component type; all visible text except the file
    /// name goes through it.
    /// </summary>
    private string Text(string key) =>
        LocalizationHelper.Localize<DiagnosticBundleDownloadView>(this, key, null);

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Sequence numbers are fixed per source position, and each branch uses its own range (1–2,
        // 3–11, 12–35) so the renderer's diff can match frames between renders; keep them unique
        // and increasing when adding markup.
        builder.OpenElement(0, "div");

        if (_loading)
        {
            builder.OpenComponent<Spinner>(1);
            builder.AddComponentParameter(2, "DisplayLabel", true);
            builder.CloseComponent();
        }
        else if (_download?.DownloadUri == null)
        {
            // Reached when _download is null or has no DownloadUri; the null-conditional access
            // covers both cases.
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
            builder.AddAttribute(22, "class", "text-center mt-2 mb-2 paragraph-style");
            builder.AddContent(23, Text("Ready"));
            builder.CloseElement();

            // The file line is shown only when a name is present, so a size without a name is not
            // displayed.
            if (!string.IsNullOrEmpty(_download.FileName))
            {
                // SizeBytes is nullable, so the lifted comparison is false for null as well as for
                // zero or negative values, leaving the suffix empty; only a positive size is
                // formatted and wrapped in parentheses after the name.
                var sizeText = _download.SizeBytes > 0
                    ? " (" + FilePresentationHelper.FormatFileSize(_download.SizeBytes.Value) + ")"
                    : string.Empty;

                builder.OpenElement(24, "p");
                builder.AddAttribute(25, "class", "text-center mb-4 text-muted");
                builder.AddContent(26, _download.FileName);
                builder.AddContent(27, sizeText);
                builder.CloseElement();
            }

            builder.OpenElement(28, "div");
            builder.AddAttribute(29, "class", "text-center mb-3");
            builder.OpenElement(30, "a");
            builder.AddAttribute(31, "class", "btn btn-primary");
            // Opens in a new tab, and rel=noopener keeps the opened page from reaching this window
            // through window.opener.
            builder.AddAttribute(32, "href", _download.DownloadUri);
            builder.AddAttribute(33, "target", "_blank");
            builder.AddAttribute(34, "rel", "noopener");
            builder.AddContent(35, Text("btnDownload.Text"));
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
        }

        builder.CloseElement();
    }
}
