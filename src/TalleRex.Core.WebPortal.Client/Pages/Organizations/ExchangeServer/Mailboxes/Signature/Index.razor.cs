/*
 * Maps four signature-management routes onto shared signature components by turning query-string
 * values into component parameters. Each page class binds packageId and orgItemId, plus userId or
 * id depending on the route, and renders exactly one child component. It hands that child the
 * bound values together with Control constants that name the list, add, edit and users views. The
 * pages hold no state beyond the bound query values.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Shared.SignatureManagement;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Shared.Consts;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.Mailboxes.Signature
{
    /// <summary>
    /// The list route is the only one that hands its child both AddControl and EditControl,
    /// alongside its own Control constant.
    /// </summary>
    [Layout(typeof(MainLayout))]
    [Route("/organizations/signature-management")]
    [Authorize]
    public class Index : ComponentBase
    {
        /// <summary>
        /// A query string without packageId leaves this at 0, the int default, and the same holds
        /// for every bound int property in this file.
        /// </summary>
        [SupplyParameterFromQuery(Name = "packageId")]
        [Parameter] public int PackageId { get; set; }

        [SupplyParameterFromQuery(Name = "orgItemId")]
        [Parameter] public int OrgItemId { get; set; }

        [SupplyParameterFromQuery(Name = "userId")]
        [Parameter] public int UserId { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Sequence numbers 0 to 6 are fixed literals so the renderer can diff successive
            // renders by position, so keep them constant and increasing when adding parameters.
            builder.OpenComponent<Signatures>(0);
            builder.AddComponentParameter(1, "PackageId", PackageId);
            builder.AddComponentParameter(2, "OrgItemId", OrgItemId);
            builder.AddComponentParameter(3, "UserId", UserId);
            builder.AddComponentParameter(4, "Control", Control.SpaceExchangeServer_EmailSignatureManagement);
            builder.AddComponentParameter(5, "AddControl", Control.SpaceExchangeServer_AddEmailSignature);
            builder.AddComponentParameter(6, "EditControl", Control.SpaceExchangeServer_EditEmailSignature);
            builder.CloseComponent();
        }
    }

    /// <summary>
    /// The edit route reads the signature id from the query key id, not from a key named
    /// signatureId.
    /// </summary>
    [Layout(typeof(MainLayout))]
    [Route("/organizations/signature-management/edit")]
    [Authorize]
    public class Edit : ComponentBase
    {
        [SupplyParameterFromQuery(Name = "packageId")]
        [Parameter] public int PackageId { get; set; }

        [SupplyParameterFromQuery(Name = "orgItemId")]
        [Parameter] public int OrgItemId { get; set; }

        [SupplyParameterFromQuery(Name = "id")]
        [Parameter] public int SignatureId { get; set; }

        [SupplyParameterFromQuery(Name = "userId")]
        [Parameter] public int UserId { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GeneralTab>(0);
            builder.AddComponentParameter(1, "PackageId", PackageId);
            builder.AddComponentParameter(2, "OrgItemId", OrgItemId);
            builder.AddComponentParameter(3, "EditControl", Control.SpaceExchangeServer_EditEmailSignature);
            // The cast passes a nullable int, but when id is absent the value sent is 0, not null,
            // because the bound property is a plain int.
            builder.AddComponentParameter(4, "SignatureId", (int?)SignatureId);
            builder.AddComponentParameter(5, "UserId", UserId);
            builder.AddComponentParameter(6, "RedirectControl", Control.SpaceExchangeServer_EmailSignatureManagement);
            builder.AddComponentParameter(7, "UsersControl", Control.SpaceExchangeServer_EmailSignatureUsers);
            builder.CloseComponent();
        }
    }

    /// <summary>
    /// The users route binds no userId, so its child receives only package, organization item and
    /// signature id plus the three Control constants.
    /// </summary>
    [Layout(typeof(MainLayout))]
    [Route("/organizations/signature-management/users")]
    [Authorize]
    public class Users : ComponentBase
    {
        [SupplyParameterFromQuery(Name = "packageId")]
        [Parameter] public int PackageId { get; set; }

        [SupplyParameterFromQuery(Name = "orgItemId")]
        [Parameter] public int OrgItemId { get; set; }

        [SupplyParameterFromQuery(Name = "id")]
        [Parameter] public int SignatureId { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<UsersTab>(0);
            builder.AddComponentParameter(1, "PackageId", PackageId);
            builder.AddComponentParameter(2, "OrgItemId", OrgItemId);
            builder.AddComponentParameter(3, "EditControl", Control.SpaceExchangeServer_EditEmailSignature);
            // Unlike the edit route, the signature id is passed here as a plain int rather than a
            // nullable one.
            builder.AddComponentParameter(4, "SignatureId", SignatureId);
            builder.AddComponentParameter(5, "RedirectControl", Control.SpaceExchangeServer_EmailSignatureManagement);
            builder.AddComponentParameter(6, "UsersControl", Control.SpaceExchangeServer_EmailSignatureUsers);
            builder.CloseComponent();
        }
    }

    /// <summary>
    /// On the add route, the child receives the add constant as its Control and the list constant
    /// as its RedirectControl, and no signature id is bound or passed.
    /// </summary>
    [Layout(typeof(MainLayout))]
    [Route("/organizations/signature-management/add")]
    [Authorize]
    public class Add : ComponentBase
    {
        [SupplyParameterFromQuery(Name = "packageId")]
        [Parameter] public int PackageId { get; set; }

        [SupplyParameterFromQuery(Name = "orgItemId")]
        [Parameter] public int OrgItemId { get; set; }

        [SupplyParameterFromQuery(Name = "userId")]
        [Parameter] public int UserId { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<AddSignature>(0);
            builder.AddComponentParameter(1, "PackageId", PackageId);
            builder.AddComponentParameter(2, "OrgItemId", OrgItemId);
            builder.AddComponentParameter(3, "Control", Control.SpaceExchangeServer_AddEmailSignature);
            builder.AddComponentParameter(4, "UserId", UserId);
            builder.AddComponentParameter(5, "RedirectControl", Control.SpaceExchangeServer_EmailSignatureManagement);
            builder.CloseComponent();
        }
    }
}
