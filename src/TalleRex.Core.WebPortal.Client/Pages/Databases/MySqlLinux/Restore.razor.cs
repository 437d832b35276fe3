/*
 * Restore page that binds the package and database ids from the query string and forwards them
 * unchanged to the shared RestoreDatabase component.
 */
using TalleRex.Core.WebPortal.Client.Pages.Databases.Shared;
using TalleRex.Core.WebPortal.Client.Shared;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace TalleRex.Core.WebPortal.Client.Pages.Databases.MySqlLinux;

/// <summary>
/// MySQL Linux restore page, and MySQL's (Control.SpaceMySQL_Restore); RestoreDatabase does the restore from these ids.
/// </summary>
[Authorize]
[Route("/databases/my-sql-linux/restore")]
[Route("/databases/my-sql/restore")]
[Layout(typeof(MainLayout))]
public class Restore : ComponentBase
{
    /// <summary>
    /// Missing query values bind as 0, and both routes bind the same keys.
    /// </summary>
    [Parameter, SupplyParameterFromQuery(Name = "packageId")] public int PackageId { get; set; }
    [Parameter, SupplyParameterFromQuery(Name = "id")] public int DatabaseId { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // RestoreDatabase receives the ids exactly as bound, whichever route matched, so it cannot
        // tell the two routes apart.
        builder.OpenComponent<RestoreDatabase>(0);
        builder.AddComponentParameter(1, "PackageId", PackageId);
        builder.AddComponentParameter(2, "DatabaseId", DatabaseId);
        builder.CloseComponent();
    }
}
