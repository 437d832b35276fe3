/*
 * Shows a read-only collapsible panel with a localized header, a description and the mail domain
 * name of the given Domain. It holds no state and loads nothing, so it re-renders only when its
 * Domain parameter changes.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Dto.Domain;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.Domains.Edit.Components;

public class MailPanel : ComponentBase
{

    [Inject]
    protected IStringLocalizer<MailPanel> Loc { get; set; }

    /// <summary>
    /// Domain whose mail configuration is shown.
    /// </summary>
    [Parameter, EditorRequired]
    public DomainUi Domain { get; set; }

    /// <summary>
    /// The CollapsedPanel gets the same layout parameters as the other edit panels, and its Body
    /// holds a single description paragraph and one label/value row.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<CollapsedPanel>(0);
        __builder.AddComponentParameter(1, "ThinLayout", false);
        __builder.AddComponentParameter(2, "BodyClass", "de-section-body");
        __builder.AddAttribute(3, "Header", (RenderFragment)(header =>
        {
            header.AddContent(4, Loc["MailDomainSection"].Value);
        }));
        __builder.AddAttribute(5, "Body", (RenderFragment)(body =>
        {
            body.OpenElement(6, "div");
            body.AddAttribute(7, "class", "de-panel-body");

            body.OpenElement(8, "p");
            body.AddAttribute(9, "class", "de-panel-text");
            body.AddContent(10, Loc["MailDomainDesc"].Value);
            body.CloseElement();

            body.OpenElement(12, "div");
            body.AddAttribute(13, "class", "de-info-row");
            body.OpenElement(14, "span");
            body.AddAttribute(15, "class", "de-info-label");
            body.AddContent(16, Loc["PointMailDomainDesc"].Value);
            body.CloseElement();
            body.OpenElement(18, "span");
            body.AddAttribute(19, "class", "de-info-value");
            // Domain.MailDomainName is rendered as text content, so a null value produces an empty
            // value span rather than an error.
            body.AddContent(20, Domain.MailDomainName);
            body.CloseElement();
            body.CloseElement();

            body.CloseElement();
        }));
        __builder.CloseComponent();
    }
}
