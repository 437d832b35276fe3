/*
 * Renders the audit-log tab for one organization user. The query ids are bound to properties, and
 * the shared user layout and page container wrap the tab strip. Below the tab strip, a generic
 * object audit-log view shows entries for the user's account. The view is closed over
 * OrgUserEditModel through the alias in the usings, and its title comes from the injected
 * localizer.
 */
using System.Globalization;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.ObjectAuditLog;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Shared.Consts;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using UserAuditLogView = TalleRex.Core.WebPortal.Client.Shared.ObjectAuditLog.ObjectAuditLog<TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.OrgUserEditModel>;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.EditTabs;

[Authorize]
[Route("/organizations/organization/active-users/edit-tabs/user-audit-log")]
[Layout(typeof(MainLayout))]
public class AuditLog : ComponentBase
{
    [Parameter]
    [SupplyParameterFromQuery(Name = "accountId")]
    public int AccountId { set; get; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "orgItemId")]
    public int OrgItemId { set; get; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "packageId")]
    public int PackageId { set; get; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<ActiveUserLayout>(0);
        builder.AddComponentParameter(1, "CssClass", "table-view");
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(layout =>
        {
            layout.OpenComponent<PageContainerExt>(3);
            layout.AddComponentParameter(4, "Control", Control.SpaceExchangeServer_EditUser);
            layout.AddComponentParameter(5, "ContainerClass", "");
            layout.AddAttribute(6, "ChildContent", (RenderFragment)RenderContent);
            layout.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private void RenderContent(RenderTreeBuilder content)
    {
        content.OpenComponent<UserTabs>(7);
        content.AddComponentParameter(8, "AccountId", AccountId);
        content.AddComponentParameter(9, "PackageId", PackageId);
        content.AddComponentParameter(10, "OrgItemId", OrgItemId);
        content.AddComponentParameter(11, "SelectedTabType", UserTabType.AuditLog);
        content.CloseComponent();

        // The audit view sits inside its own div carrying the audit-log-container class, and the
        // div is closed only after the component.
        content.OpenElement(13, "div");
        content.AddAttribute(14, "class", "audit-log-container");
        // UserAuditLogView is the alias declared among the usings, a closed generic ObjectAuditLog
        // over OrgUserEditModel.
        content.OpenComponent<UserAuditLogView>(16);
        // Title is looked up under the key Title in this page's localizer resources. The localizer
        // is an injected property, so it is set before any render runs.
        content.AddComponentParameter(17, "Title", loc["Title"].Value);
        content.AddComponentParameter(18, "Icon", (IconUi?)null);
        content.AddComponentParameter(19, "ObjectType", (ObjectAuditLogObjectTypeUi?)ObjectAuditLogObjectTypeUi.OrganizationUser);
        // The audit view takes the id as a string, so AccountId is formatted with the invariant
        // culture. For example, 1234 becomes "1234", and a negative id keeps a plain hyphen-minus
        // whatever the user's culture.
        content.AddComponentParameter(20, "ObjectId", AccountId.ToString(CultureInfo.InvariantCulture));
        content.AddComponentParameter(21, "OrgItemId", OrgItemId);
        content.AddComponentParameter(22, "ShowInPanel", false);
        content.CloseComponent();
        content.CloseElement();
    }

    [Inject]
    private IStringLocalizer<AuditLog> loc { get; set; }
}
