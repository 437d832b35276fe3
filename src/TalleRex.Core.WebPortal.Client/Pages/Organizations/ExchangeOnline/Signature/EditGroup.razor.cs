/*
 * Routable, authenticated page inside MainLayout that edits a signature group by rendering the
 * shared EditSignatureGroup component with the packageId, orgItemId and id query values. Unlike
 * the sibling pages, it passes no control constants.
 */
using TalleRex.Core.WebPortal.Shared.Consts;

using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Shared.SignatureManagement;
using TalleRex.Core.WebPortal.Components.FormControls.TextInput;
using TalleRex.Core.WebPortal.Shared;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.Signature
{
    [Authorize]
    [Route("/organizations/exchange-online/signature-management/group/edit")]

    [Layout(typeof(Client.Shared.MainLayout))]
    public class EditGroup : ComponentBase
    {
        [Parameter, SupplyParameterFromQuery(Name = "packageId")]
        public int PackageId { get; set; }
        [Parameter, SupplyParameterFromQuery(Name = "orgItemId")]
        public int OrgItemId { get; set; }
        /// <summary>
        /// Declared nullable, so an absent id yields null here rather than the 0 that the int
        /// properties get.
        /// </summary>
        [Parameter, SupplyParameterFromQuery(Name = "id")]
        public int? GroupId { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Sequence numbers are constant literals so that the renderer's diff matches the same
            // frames on every render.
            builder.OpenComponent<EditSignatureGroup>(0);
            builder.AddComponentParameter(1, "PackageId", PackageId);
            builder.AddComponentParameter(2, "OrgItemId", OrgItemId);
            builder.AddComponentParameter(3, "GroupId", GroupId);
            builder.CloseComponent();
        }
    }
}
