/*
 * Renders a single work-in-progress section holding a file drop area, configured with a relative
 * upload path and a list of accepted extensions. The component has no fields and registers no
 * callbacks, so it renders the same output every time.
 */
using TalleRex.Core.WebPortal.Components.Dropzone;

namespace TalleRex.Core.WebPortal.Client.Pages.Demo.Showcases;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

/// <summary>
/// Showcase for <c>Dropzone</c>. The upload URL points at the demo
/// <c>UploadStub</c> action.
/// </summary>
public class DropzoneShowcase : ComponentBase
{
    /// <inheritdoc />
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<ShowcaseSection>(0);
        __builder.AddComponentParameter(1, nameof(ShowcaseSection.Id), "dropzone");
        __builder.AddComponentParameter(2, nameof(ShowcaseSection.Title), "Dropzone");
        __builder.AddComponentParameter(3, nameof(ShowcaseSection.IsWip), global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
        __builder.AddAttribute(4, nameof(ShowcaseSection.Subtitle), (RenderFragment)((__builder2) => {
            __builder2.AddMarkupContent(5, "Drag-and-drop file upload area — POSTs files to UploadUrl");
        }));
        __builder.AddAttribute(6, nameof(ShowcaseSection.Body), (RenderFragment)((__builder2) => {
            __builder2.OpenElement(7, "div");
            __builder2.AddAttribute(8, "class", "demo-section");
            __builder2.AddMarkupContent(9, "<div class=\"demo-section-header\"><h3>Default</h3>\r\n                <span>UploadUrl required — actual upload is wired up by the host page</span></div>\r\n            ");
            __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.Dropzone.Dropzone>(10);
            // A relative path, which the browser resolves against the site's origin; it must match
            // the server route for uploads to land anywhere.
            __builder2.AddComponentParameter(11, "UploadUrl", "/api/Demo/UploadStub");
            // A comma-separated list of extensions with leading dots, passed as one string; to
            // allow another type, append another entry.
            __builder2.AddComponentParameter(12, "AcceptedFiles", ".jpg,.png,.pdf");
            __builder2.CloseComponent();
            __builder2.CloseElement();
        }));
        __builder.CloseComponent();
    }
}
