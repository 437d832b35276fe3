/*
 * Routable page for editing an existing Exchange Online email signature; it requires an
 * authenticated user, renders inside MainLayout and passes all the work to the shared GeneralTab
 * component. The packageId, orgItemId, id and userId query values are bound onto the properties.
 * They are forwarded with three control constants: the edit view itself, the management list to
 * redirect to, and the users view.
 */
using TalleRex.Core.WebPortal.Shared.Consts;

using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Shared.SignatureManagement;
using TalleRex.Core.WebPortal.Components.FormControls.TextInput;
using Microsoft.JSInterop;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.Signature
{
    [Authorize]
    [Route("/organizations/exchange-online/signature-management/edit")]

    [Layout(typeof(Client.Shared.MainLayout))]
    public class Edit : ComponentBase
    {
        [Parameter, SupplyParameterFromQuery(Name ="packageId")]
        public int PackageId { get; set; }
        [Parameter, SupplyParameterFromQuery(Name = "orgItemId")]
        public int OrgItemId { get; set; }
        /// <summary>
        /// The query key is id, not signatureId, so links to this page must use id.
        /// </summary>
        [Parameter, SupplyParameterFromQuery(Name = "id")]
        public int SignatureId { get; set; }
        [Parameter, SupplyParameterFromQuery(Name = "userId")]
        public int UserId { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GeneralTab>(0);
            builder.AddComponentParameter(1, "PackageId", PackageId);
            builder.AddComponentParameter(2, "OrgItemId", OrgItemId);
            builder.AddComponentParameter(3, "EditControl", Control.SpaceExchangeOnline_EditEmailSignature);
            builder.AddComponentParameter(4, "UserId", UserId);
            // The cast only widens to a nullable type: a missing id still arrives as 0, never as
            // null.
            builder.AddComponentParameter(5, "SignatureId", (int?)SignatureId);
            builder.AddComponentParameter(6, "RedirectControl", Control.SpaceExchangeOnline_EmailSignatureManagement);
            builder.AddComponentParameter(7, "UsersControl", Control.SpaceExchangeOnline_EmailSignatureUsers);
            builder.CloseComponent();
        }
    }
}
