/*
 * Page for adding or editing a MySQL Linux database user. The query-string ids go to the shared
 * AddEditUser component along with the MySQL Linux resource group, the MySQL Linux index control
 * and the users' add-edit control.
 */
using TalleRex.Core.WebPortal.Client.Pages.Databases.Shared;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Shared.Consts;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace TalleRex.Core.WebPortal.Client.Pages.Databases.MySqlLinux;

[Authorize]
[Route("/databases/my-sql-linux/add-edit-user")]
[Layout(typeof(MainLayout))]
public class AddEditMySQLLinuxUser : ComponentBase
{
    /// <summary>
    /// The query key "id" binds to SQLUserId, the name AddEditUser expects, rather than to a
    /// database id.
    /// </summary>
    [Parameter, SupplyParameterFromQuery(Name = "id")] public int SQLUserId { get; set; }
    [Parameter, SupplyParameterFromQuery(Name = "packageId")] public int PackageId { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<AddEditUser>(0);
        builder.AddComponentParameter(1, "SQLUserId", SQLUserId);
        builder.AddComponentParameter(2, "PackageId", PackageId);
        builder.AddComponentParameter(3, "ResourceGroup", ResourceGroupsUi.MySQLLinux);
        builder.AddComponentParameter(4, "IndexControl", Control.SpaceMySQLLinux_Index);
        // This is the users' add-edit control, not the database add-edit control.
        builder.AddComponentParameter(5, "AddEditControl", Control.SpaceMySQLLinuxUsers_AddEdit);
        builder.CloseComponent();
    }
}
