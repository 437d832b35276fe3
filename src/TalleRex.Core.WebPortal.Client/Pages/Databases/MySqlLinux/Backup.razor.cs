/*
 * Backup page for a MySQL Linux database that only forwards the package and database ids from the
 * query string to the shared BackupDatabase component.
 */
using TalleRex.Core.WebPortal.Client.Pages.Databases.Shared;
using TalleRex.Core.WebPortal.Client.Shared;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace TalleRex.Core.WebPortal.Client.Pages.Databases.MySqlLinux;

[Authorize]
[Route("/databases/my-sql-linux/backup")]
[Layout(typeof(MainLayout))]
public class Backup : ComponentBase
{
    [Parameter, SupplyParameterFromQuery(Name = "packageId")] public int PackageId { get; set; }
    [Parameter, SupplyParameterFromQuery(Name = "id")] public int DatabaseId { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Unlike the add-edit page, this page passes no resource group or control keys, so
        // BackupDatabase works from the two ids alone.
        builder.OpenComponent<BackupDatabase>(0);
        builder.AddComponentParameter(1, "PackageId", PackageId);
        builder.AddComponentParameter(2, "DatabaseId", DatabaseId);
        builder.CloseComponent();
    }
}
