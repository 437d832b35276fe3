/*
 * Finds the domain's first website when the component starts, stores its name on the Domain
 * parameter, and renders a collapsible section with an https link to that name. When the lookup
 * gives no name, or an empty one, the component renders nothing. Because the name is written into
 * the DomainUi instance passed in, other code holding the same instance sees it too.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;

using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Dto.Domain;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.Domains.Edit.Components;

public class WebSitePanel : ComponentBase
{
    [Inject]
    protected IStringLocalizer<WebSitePanel> Loc { get; set; } = null!;

    [Inject]
    protected IDomainController DomainController { get; set; } = null!;

    [Parameter]
    [EditorRequired]
    public DomainUi Domain { get; set; } = null!;

    /// <summary>
    /// ComponentBase renders once before this awaited lookup finishes and again after it, so the
    /// first render uses whatever WebSiteName the Domain already had.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        await FetchDomainWebSiteNameAsync();
    }

    private async Task FetchDomainWebSiteNameAsync()
    {
        DomainWebSiteUi? domainNetWebSite = await DomainController.GetFirstDomainWebSite(Domain.Id);

        // A null result sets WebSiteName to null and clears any earlier value, which hides the
        // panel on the next render.
        Domain.WebSiteName = domainNetWebSite?.WebSiteName;
    }

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        // A null or empty name produces no output at all, not even the panel header.
        if (!string.IsNullOrEmpty(Domain.WebSiteName))
        {
            __builder.OpenComponent<CollapsedPanel>(0);
            __builder.AddComponentParameter(1, "ThinLayout", default(bool));
            __builder.AddComponentParameter(2, "BodyClass", "de-section-body");
            __builder.AddAttribute(3, "Header", (RenderFragment)((__builder2) =>
            {
                __builder2.AddContent(4, Loc["WebSiteSection"]);
            }
            ));
            __builder.AddAttribute(5, "Body", (RenderFragment)((__builder2) =>
            {
                __builder2.OpenElement(6, "div");
                __builder2.AddAttribute(7, "class", "de-panel-body");

                string websiteLink = @$"https://{Domain.WebSiteName}";

                __builder2.OpenElement(8, "div");
                __builder2.AddAttribute(9, "class", "de-info-row");
                __builder2.OpenElement(10, "span");
                __builder2.AddAttribute(11, "class", "de-info-label");
                __builder2.AddContent(12, Loc["DomainParkedWebSiteDesc"]);
                __builder2.CloseElement();
                __builder2.AddMarkupContent(13, "\r\n                    ");
                __builder2.OpenComponent<LinkButton>(14);
                __builder2.AddComponentParameter(15, "Class", "de-info-link");
                __builder2.AddComponentParameter(16, "Target", "_blank");
                __builder2.AddComponentParameter(17, "Url", (string)(websiteLink));
                __builder2.AddAttribute(18, "ChildContent", (RenderFragment)((__builder3) =>
                {
                    __builder3.AddContent(19, websiteLink);
                }
                ));
                __builder2.CloseComponent();
                __builder2.CloseElement();
                __builder2.CloseElement();
            }
            ));
            __builder.CloseComponent();
        }
    }
}
