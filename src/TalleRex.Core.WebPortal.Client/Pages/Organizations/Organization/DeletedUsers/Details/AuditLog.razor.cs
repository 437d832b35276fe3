/*
 * Renders the deleted-user audit log page with a hand-built render tree. Three query-string
 * integers flow into DeletedUserPageLayout, which wraps ActiveUserLayout, which in turn wraps an
 * ObjectAuditLog for organization users. AccountId is used twice: once as a layout parameter and
 * once as the audit log's object id.
 */
using System.Globalization;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.ObjectAuditLog;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Dto.ObjectAuditLog;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.DeletedUsers;
using TalleRex.Core.WebPortal.Shared.Consts;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.DeletedUsers.Details;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/organizations/organization/deleted-users/details/user-audit-log")]
public class AuditLog : ComponentBase
{
    /// <summary>
    /// Supplies the localized "Title" text for the audit log.
    /// </summary>
    [Inject]
    private IStringLocalizer<AuditLog> loc { get; set; } = default!;
    
    /// <summary>
    /// Bound from the "accountId" query string, and it stays 0 when the query string does not
    /// include it.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "accountId")]
    public int AccountId { get; set; }
    
    [Parameter] 
    [SupplyParameterFromQuery(Name = "orgItemId")]
    public int OrgItemId { get; set; }
    
    [Parameter] 
    [SupplyParameterFromQuery(Name = "packageId")]
    public int PackageId { get; set; }

    /// <summary>
    /// Sequence numbers are fixed literals that Blazor uses for diffing, so each call site keeps
    /// its own constant, increasing number.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<DeletedUserPageLayout>(0);
        builder.AddComponentParameter(1, "PageControl", Control.SpaceExchangeServer_DeletedUserAuditLog);
        builder.AddComponentParameter(2, "TabType", DeletedUserTabType.AuditLog);
        builder.AddComponentParameter(3, "AccountId", AccountId);
        builder.AddComponentParameter(4, "OrgItemId", OrgItemId);
        builder.AddComponentParameter(5, "PackageId", PackageId);
        // The child content is a lambda, so it is built only when the layout renders it.
        builder.AddAttribute(6, "ChildContent", (RenderFragment)(layoutBuilder =>
        {
            layoutBuilder.OpenComponent<ActiveUserLayout>(7);
            layoutBuilder.AddComponentParameter(8, "CssClass", "table-view");
            layoutBuilder.AddAttribute(9, "ChildContent", (RenderFragment)(contentBuilder =>
            {
                contentBuilder.OpenElement(10, "div");
                contentBuilder.AddAttribute(11, "class", "audit-log-container");
                contentBuilder.OpenComponent<ObjectAuditLog<OrgUserEditModel>>(13);
                // The cast passes plain text instead of a LocalizedString object.
                contentBuilder.AddComponentParameter(14, "Title", (string)loc["Title"]);
                contentBuilder.AddComponentParameter(15, "Icon", (IconUi?)null);
                contentBuilder.AddComponentParameter(16, "ObjectType", (ObjectAuditLogObjectTypeUi?)ObjectAuditLogObjectTypeUi.OrganizationUser);
                // Invariant culture keeps the id text independent of the user's culture, so 1234
                // always becomes "1234".
                contentBuilder.AddComponentParameter(17, "ObjectId", AccountId.ToString(CultureInfo.InvariantCulture));
                contentBuilder.AddComponentParameter(18, "OrgItemId", OrgItemId);
                contentBuilder.AddComponentParameter(19, "ShowInPanel", false);
                // Component and element are closed in the reverse order they were opened, and a
                // mismatched close corrupts the tree.
                contentBuilder.CloseComponent();
                contentBuilder.CloseElement();
            }));
            layoutBuilder.CloseComponent();
        }));
        // Closes DeletedUserPageLayout, the first frame opened.
        builder.CloseComponent();
    }
}
