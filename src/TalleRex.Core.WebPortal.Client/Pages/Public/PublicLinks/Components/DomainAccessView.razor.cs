/*
 * Shows the domain expiration message for a public link. On initialization it fetches the message
 * for Link from the injected domain controller and splits it at the first '.' or '!' into a
 * heading and a body, kept in two fields. BuildRenderTree shows a labelled spinner while both
 * fields are null, and once either is set it shows a card with a check icon, the heading and the
 * body.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using System;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.Pages.Public.PublicLinks.Components
{
    public class DomainAccessView : ComponentBase
    {
        [Parameter]
        public string Link { get; set; } = string.Empty;

        /// <summary>
        /// Both stay null until a non-empty message arrives; their nullness is what the render
        /// method uses to choose between spinner and card.
        /// </summary>
        private string? _titleMessage;
        private string? _message;

        [Inject]
        private IOrganizationDomainController OrganizationDomainController { get; set; } = default!;

        protected override async Task OnInitializedAsync()
        {
            string msg = await OrganizationDomainController.GetDomainExpirationMessage(Link);

            if (!string.IsNullOrEmpty(msg))
            {
                // The marker stays with the heading. For "Your domain has expired. Please renew
                // it." the index is 23, giving the heading "Your domain has expired." and the body
                // "Please renew it.". With no marker the index is -1, so the heading becomes an
                // empty string and the whole trimmed message goes to the body.
                var markerIndex = msg.IndexOfAny(new[] { '.', '!' });
                _titleMessage = msg.Substring(0, markerIndex + 1).Trim();
                _message = msg.Substring(markerIndex + 1).Trim();
            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");

            // An empty heading from a message without a marker is not null, so that case still
            // renders the card.
            if (_message == null && _titleMessage == null)
            {
                builder.OpenComponent<Spinner>(1);
                builder.AddComponentParameter(2, "DisplayLabel", true);
                builder.CloseComponent();
            }
            else
            {
                builder.AddMarkupContent(3,
                    "<div class=\"col-xl-12\"><h2 class=\"fs-xxl fw-500 text-white text-center\">\r\n                &nbsp;\r\n            </h2></div>\r\n        ");
                builder.OpenElement(4, "div");
                builder.AddAttribute(5, "class", "col-xl-6 ml-auto mr-auto");
                builder.OpenElement(6, "div");
                builder.AddAttribute(7, "class", "card p-4 rounded-plus bg-faded");
                builder.OpenElement(8, "div");
                builder.AddMarkupContent(9,
                    "<h1 class=\"text-center mt-5\"><i class=\"fal fa-check-circle fa-2x\" style=\"color: #ff8040;\"></i></h1>\r\n                    ");

                builder.OpenElement(10, "h1");
                builder.AddAttribute(11, "class", "text-center mt-5 display-4");
                builder.AddContent(12, _titleMessage);
                builder.CloseElement();
                builder.AddMarkupContent(13, "\r\n                    ");

                builder.OpenElement(14, "p");
                builder.AddAttribute(15, "class", "text-center mt-2 mb-5 paragraph-style");
                builder.AddContent(16, _message);
                builder.CloseElement();

                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }

            builder.CloseElement();
        }
    }
}
