/*
 * Serves a public link at /x/{LinkCode} by asking the server what kind of link the code is. It
 * shows a spinner until the answer arrives and a message card when the link is expired or
 * unsuccessful. Otherwise it mounts the component for that link type and passes the same code as
 * its Link parameter. OnParametersSetAsync fills publicLink and BuildRenderTree reads it; each new
 * code clears publicLink first, so the page falls back to the spinner until that code's own reply
 * arrives.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Pages.Public.PublicLinks.Components;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Controllers.Shared;
using TalleRex.Core.WebPortal.Dto.PublicLinks;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Public.PublicLinks;

[Layout(typeof(SimpleLayout))]
[Route("/x/{LinkCode}")]
public class Index : ComponentBase
{
    [Inject] private IPublicLinksController PublicLinksController { get; set; } = null!;

    [Parameter]
    public string LinkCode { get; set; } = string.Empty;

    private PublicLinkTypeResponseUi? publicLink;
    /// <summary>
    /// Records the code last looked up, so parameter sets with an unchanged code, which Blazor
    /// delivers whenever the parent rerenders, do not repeat the request.
    /// </summary>
    private string? loadedLinkCode;

    /// <summary>
    /// Looks the link up on the first render and again when the route parameter changes while the
    /// page stays mounted; a null reply keeps the spinner on screen.
    /// </summary>
    protected override async Task OnParametersSetAsync()
    {
        if (loadedLinkCode == LinkCode)
        {
            return;
        }
        loadedLinkCode = LinkCode;
        publicLink = null;
        // The code is captured before the await so the reply can be matched to the request that
        // produced it.
        var code = LinkCode;
        var result = await PublicLinksController.GetPublicLinkType(code);
        // If LinkCode changed while the request was pending, for example from a to b, the reply
        // for a is dropped and b's own call sets publicLink.
        if (code == LinkCode)
        {
            publicLink = result;
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        if (publicLink == null)
        {
            builder.OpenComponent<Spinner>(1);
            builder.AddComponentParameter(2, "DisplayLabel", true);
            builder.CloseComponent();
        }
        else if (publicLink.IsExpired || !publicLink.Succeeded)
        {
            builder.AddMarkupContent(3, "<div class=\"col-xl-12\"><h2 class=\"fs-xxl fw-500 text-white text-center\">\r\n                &nbsp;\r\n            </h2></div>\r\n        ");
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "col-xl-6 ml-auto mr-auto");
            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "card p-4 rounded-plus bg-faded");
            builder.OpenElement(8, "div");
            builder.AddMarkupContent(9, "<h1 class=\"text-center mt-5\"><i class=\"fal fa-check-circle fa-2x\" style=\"color: #ff8040;\"></i></h1>\r\n                    ");
            builder.OpenElement(10, "p");
            builder.AddAttribute(11, "class", "text-center mt-2 mb-5 paragraph-style");
            builder.AddContent(12, LocalizationHelper.Localize<Index>(this, publicLink.IsExpired ? "LinkExpired" : "LinkNotFound"));
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }
        else
        {
            // Each case passes LinkCode as the child's Link parameter; each case uses its own
            // sequence numbers, so a change of link type swaps the component instead of updating
            // it.
            switch (publicLink.PublicLinkType)
            {
                case PublicLinkType.PasswordView:
                    builder.OpenComponent<PasswordsListView>(13);
                    builder.AddComponentParameter(14, "Link", LinkCode);
                    builder.CloseComponent();
                    break;
                case PublicLinkType.DomainAccess:
                    builder.OpenComponent<DomainAccessView>(15);
                    builder.AddComponentParameter(16, "Link", LinkCode);
                    builder.CloseComponent();
                    break;
                case PublicLinkType.CloudAgreement:
                    builder.OpenComponent<CloudAgreementView>(17);
                    builder.AddComponentParameter(18, "Link", LinkCode);
                    builder.CloseComponent();
                    break;
                case PublicLinkType.PeerPasswordChange:
                    builder.OpenComponent<UserPeerPasswordChange>(19);
                    builder.AddComponentParameter(20, "Link", LinkCode);
                    builder.CloseComponent();
                    break;
                case PublicLinkType.ConsentApproval:
                    builder.OpenComponent<ConsentApprovalView>(21);
                    builder.AddComponentParameter(22, "Link", LinkCode);
                    builder.CloseComponent();
                    break;
                case PublicLinkType.EDiscoveryDownload:
                    builder.OpenComponent<EDiscoveryDownloadView>(23);
                    builder.AddComponentParameter(24, "Link", LinkCode);
                    builder.CloseComponent();
                    break;
                case PublicLinkType.DiagnosticBundleDownload:
                    builder.OpenComponent<DiagnosticBundleDownloadView>(25);
                    builder.AddComponentParameter(26, "Link", LinkCode);
                    builder.CloseComponent();
                    break;
                // Any PublicLinkType value without a case here renders this fixed, untranslated
                // message.
                default:
                    builder.AddMarkupContent(27, "<p>Unknown link type</p>");
                    break;
            }
        }
        builder.CloseElement();
    }
}
