/*
 * Restore page for a SQL Server on Linux database that forwards the query-string package and
 * database ids to the shared RestoreDatabase component.
 */
using TalleRex.Core.WebPortal.Client.Pages.Databases.Shared;
using TalleRex.Core.WebPortal.Client.Shared;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace TalleRex.Core.WebPortal.Client.Pages.Databases.SqlServerLinux;

[Authorize]
[Route("/databases/sql-server-linux/restore")]
[Layout(typeof(MainLayout))]
public class Restore : ComponentBase
{
    [Parameter, SupplyParameterFromQuery(Name = "packageId")] public int PackageId { get; set; }
    [Parameter, SupplyParameterFromQuery(Name = "id")] public int DatabaseId { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<RestoreDatabase>(0);
        // nameof ties the parameter names to RestoreDatabase's properties, so renaming either
        // property breaks the build instead of failing at render time.
        builder.AddComponentParameter(1, nameof(RestoreDatabase.PackageId), PackageId);
        builder.AddComponentParameter(2, nameof(RestoreDatabase.DatabaseId), DatabaseId);
        builder.CloseComponent();
    }
}
