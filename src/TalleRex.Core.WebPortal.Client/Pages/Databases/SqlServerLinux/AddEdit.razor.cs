/*
 * Page for adding or editing a SQL Server on Linux database, built the same way as the MySQL Linux
 * page. The query-string package and database ids go to the shared AddEditDatabase component
 * inside a div with the sql-server-linux-edit class. They travel with the MsSqlServerLinux
 * resource group and its index, add-edit, backup and restore control keys.
 */
using TalleRex.Core.WebPortal.Client.Pages.Databases.Shared;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Shared.Consts;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace TalleRex.Core.WebPortal.Client.Pages.Databases.SqlServerLinux;

[Authorize]
[Route("/databases/sql-server-linux/add-edit")]
[Layout(typeof(MainLayout))]
public class AddEdit : ComponentBase
{
    [Parameter, SupplyParameterFromQuery(Name = "packageId")] public int PackageId { get; set; }
    [Parameter, SupplyParameterFromQuery(Name = "id")] public int DatabaseId { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "sql-server-linux-edit");
        // Sequence numbers skip 2, which is harmless, since they only need to stay fixed and
        // increasing for each call site.
        builder.OpenComponent<AddEditDatabase>(3);
        builder.AddComponentParameter(4, "PackageId", PackageId);
        builder.AddComponentParameter(5, "DatabaseId", DatabaseId);
        builder.AddComponentParameter(6, "ResourceGroup", ResourceGroupsUi.MsSqlServerLinux);
        builder.AddComponentParameter(7, "IndexControl", Control.SpaceMsSqlServerLinux_Index);
        builder.AddComponentParameter(8, "AddEditControl", Control.SpaceMsSqlServerLinux_AddEdit);
        builder.AddComponentParameter(9, "BackupControl", Control.SpaceMsSqlServerLinux_Backup);
        builder.AddComponentParameter(10, "RestoreControl", Control.SpaceMsSqlServerLinux_Restore);
        builder.CloseComponent();
        builder.CloseElement();
    }
}
