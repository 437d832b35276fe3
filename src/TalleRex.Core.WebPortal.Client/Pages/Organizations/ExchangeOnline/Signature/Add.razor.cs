/*
 * Routable page that requires an authenticated user, renders inside MainLayout and only hands off
 * to the shared AddSignature component. Blazor binds the packageId, orgItemId and userId query
 * values onto the properties. BuildRenderTree then forwards them with two control constants: one
 * for the add form and one for the management page it returns to.
 */
using TalleRex.Core.WebPortal.Shared.Consts;

using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Shared.SignatureManagement;
using TalleRex.Core.WebPortal.Components.FormControls.TextInput;
using TalleRex.Core.WebPortal.Dto;
using TalleRex.Core.WebPortal.Shared;


namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.Signature
{
    [Authorize]
    [Route("/organizations/exchange-online/signature-management/add")]

    [Layout(typeof(Client.Shared.MainLayout))]
    public class Add : ComponentBase
    {
        /// <summary>
        /// When a query value is absent, the int property stays 0, and that 0 is what AddSignature
        /// receives.
        /// </summary>
        [Parameter, SupplyParameterFromQuery(Name ="packageId")]
        public int PackageId { get; set; }
        [Parameter, SupplyParameterFromQuery(Name = "orgItemId")]
        public int OrgItemId { get; set; }
        [Parameter, SupplyParameterFromQuery(Name = "userId")]
        public int UserId { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<AddSignature>(0);
            // Parameters are matched to AddSignature by name string when the page renders, so
            // renaming a parameter there breaks this page at run time rather than at compile time.
            builder.AddComponentParameter(1, "PackageId", PackageId);
            builder.AddComponentParameter(2, "OrgItemId", OrgItemId);
            builder.AddComponentParameter(3, "UserId", UserId);
            builder.AddComponentParameter(4, "Control", Control.SpaceExchangeOnline_AddEmailSignature);
            builder.AddComponentParameter(5, "RedirectControl", Control.SpaceExchangeOnline_EmailSignatureManagement);
            builder.CloseComponent();
        }
    }
}
