/*
 * Page for adding or editing a MySQL Linux database. It reads the package and database ids from
 * the query string and passes them to the shared AddEditDatabase component, which sits inside a
 * styled div. It also passes the MySQL Linux resource group and that group's index, add-edit,
 * backup and restore control keys, and keeps no state of its own.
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
[Route("/databases/my-sql-linux/add-edit")]
[Layout(typeof(MainLayout))]
public class AddEdit : ComponentBase
{
    /// <summary>
    /// Both ids are plain ints, so a query string that lacks them binds 0.
    /// </summary>
    [Parameter, SupplyParameterFromQuery(Name = "packageId")] public int PackageId { get; set; }
    [Parameter, SupplyParameterFromQuery(Name = "id")] public int DatabaseId { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "my-sql-linux-edit");
        // Parameter names are passed as strings and must match AddEditDatabase's parameters, or
        // rendering fails at runtime.
        builder.OpenComponent<AddEditDatabase>(3);
        builder.AddComponentParameter(4, "PackageId", PackageId);
        builder.AddComponentParameter(5, "DatabaseId", DatabaseId);
        builder.AddComponentParameter(6, "ResourceGroup", ResourceGroupsUi.MySQLLinux);
        builder.AddComponentParameter(7, "IndexControl", Control.SpaceMySQLLinux_Index);
        builder.AddComponentParameter(8, "AddEditControl", Control.SpaceMySQLLinux_AddEdit);
        builder.AddComponentParameter(9, "BackupControl", Control.SpaceMySQLLinux_Backup);
        builder.AddComponentParameter(10, "RestoreControl", Control.SpaceMySQLLinux_Restore);
        builder.CloseComponent();
        builder.CloseElement();
    }
}
