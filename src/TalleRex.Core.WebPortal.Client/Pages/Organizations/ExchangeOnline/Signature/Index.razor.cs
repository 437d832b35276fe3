/*
 * Routable, authenticated landing page for Exchange Online signature management, rendered in
 * MainLayout. It binds the package, org item, user and context query values and turns context into
 * a ListTabs value through GetSelectedTab. It then renders the shared Signatures component with
 * that tab plus control constants for this page and for the add and edit views.
 */
using TalleRex.Core.WebPortal.Shared.Consts;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Shared.SignatureManagement;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.Signature
{
    [Authorize]
    [Route("/organizations/exchange-online/signature-management")]

    [Layout(typeof(Client.Shared.MainLayout))]
    public class Index : ComponentBase
    {
        [Parameter, SupplyParameterFromQuery(Name = "packageId")]
        public int PackageId { get; set; }
        [Parameter, SupplyParameterFromQuery(Name = "orgItemId")]
        public int OrgItemId { get; set; }

        [Parameter, SupplyParameterFromQuery(Name = "userId")]
        public int UserId { get; set; }


        [Parameter, SupplyParameterFromQuery(Name = "context")]
        public string SelectedTab { get; set; }
        /// <summary>
        /// Maps the context text to a tab: null or empty gives Signatures, an exact match of the
        /// enum name gives Signatures, and any other text gives Groups. The comparison is ordinal
        /// and case-sensitive, so context=signatures or a typo such as context=Signature opens
        /// Groups.
        /// </summary>
        private ListTabs GetSelectedTab()
        {
            if (string.IsNullOrEmpty(SelectedTab)) return ListTabs.Signatures;
            if (SelectedTab == ListTabs.Signatures.ToString())
                return ListTabs.Signatures;
            return ListTabs.Groups;
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Signatures>(0);
            builder.AddComponentParameter(1, "PackageId", PackageId);
            builder.AddComponentParameter(2, "OrgItemId", OrgItemId);
            builder.AddComponentParameter(3, "UserId", UserId);
            builder.AddComponentParameter(4, "Control", Control.SpaceExchangeOnline_EmailSignatureManagement);
            builder.AddComponentParameter(5, "SelectedTab", GetSelectedTab());
            builder.AddComponentParameter(6, "AddControl", Control.SpaceExchangeOnline_AddEmailSignature);
            builder.AddComponentParameter(7, "EditControl", Control.SpaceExchangeOnline_EditEmailSignature);
            builder.CloseComponent();
        }
    }
}
