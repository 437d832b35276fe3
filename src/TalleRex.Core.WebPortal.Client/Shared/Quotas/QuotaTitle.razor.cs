/*
 * Renders the Title parameter as plain text with a colon appended when DisplayColon is true;
 * because the strings are concatenated, a null Title with the colon renders just ":".
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Controllers.Shared.Quotas;

namespace TalleRex.Core.WebPortal.Client.Shared.Quotas;

public class QuotaTitle : ComponentBase
{
    [Inject]
    private IQuotaViewerController QuotaViewerController { get; set; }
    [Parameter]
    public string Title { get; set; }
    [Parameter]
    public bool DisplayColon { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.AddContent(0, DisplayColon ? Title + ":" : Title);
    }
}
