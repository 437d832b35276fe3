/*
 * Routable, authenticated page inside MainLayout that shows the users of one Exchange Online
 * signature by rendering the shared UsersTab component. It forwards the packageId, orgItemId and
 * id query values with three control constants: the edit view, the management list used for
 * redirects, and this users view.
 */
using TalleRex.Core.WebPortal.Shared.Consts;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Shared.SignatureManagement;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.Signature
{
    [Authorize]
    [Route("/organizations/exchange-online/signature-management/users")]

    [Layout(typeof(Client.Shared.MainLayout))]
    public class Users : ComponentBase
    {
        [Parameter, SupplyParameterFromQuery(Name = "packageId")]
        public int PackageId { get; set; }
        [Parameter, SupplyParameterFromQuery(Name = "orgItemId")]
        public int OrgItemId { get; set; }

        /// <summary>
        /// Bound from the id key; if it is absent, it stays 0 and is forwarded as a plain int,
        /// whereas Edit passes the same value as int?.
        /// </summary>
        [Parameter, SupplyParameterFromQuery(Name = "id")]
        public int SignatureId { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<UsersTab>(0);
            builder.AddComponentParameter(1, "PackageId", PackageId);
            builder.AddComponentParameter(2, "OrgItemId", OrgItemId);
            builder.AddComponentParameter(3, "EditControl", Control.SpaceExchangeOnline_EditEmailSignature);
            builder.AddComponentParameter(4, "SignatureId", SignatureId);
            builder.AddComponentParameter(5, "RedirectControl", Control.SpaceExchangeOnline_EmailSignatureManagement);
            builder.AddComponentParameter(6, "UsersControl", Control.SpaceExchangeOnline_EmailSignatureUsers);
            builder.CloseComponent();
        }
    }
}
