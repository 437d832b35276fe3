/*
 * Serves the SQL Server on Linux backup route by rendering the shared BackupDatabase component
 * with PackageId from packageId and DatabaseId from id. It passes no resource group or control
 * keys, so it renders the same component with the same two parameters as the SQL Server backup
 * page. Only the route path and namespace differ.
 */
#pragma warning disable 1591

namespace TalleRex.Core.WebPortal.Client.Pages.Databases.SqlServerLinux
{
    #line default
    using Microsoft.AspNetCore.Components;
    #nullable restore
    [Microsoft.AspNetCore.Authorization.Authorize]
    [global::Microsoft.AspNetCore.Components.LayoutAttribute(typeof(global::TalleRex.Core.WebPortal.Client.Shared.MainLayout))]
    [Microsoft.AspNetCore.Components.RouteAttribute("/databases/sql-server-linux/backup")]
    public class Backup : ComponentBase
    {
        #pragma warning disable 1998
        /// <summary>
        /// One component frame with parameters at sequences 1 and 2. The literals must stay fixed
        /// between renders so Blazor can diff them.
        /// </summary>
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<global::TalleRex.Core.WebPortal.Client.Pages.Databases.Shared.BackupDatabase>(0);
            __builder.AddComponentParameter(1, "PackageId", 
#nullable restore
#line 18 "E:\TalleRex\TalleRex.Core.WebPortal\TalleRex.Core.WebPortal.Client\Pages\Databases\SqlServerLinux\Backup.razor"
                       PackageId

#line default
#line hidden
#nullable disable
            );
            __builder.AddComponentParameter(2, "DatabaseId", 
#nullable restore
#line 19 "E:\TalleRex\TalleRex.Core.WebPortal\TalleRex.Core.WebPortal.Client\Pages\Databases\SqlServerLinux\Backup.razor"
                           DatabaseId

#line default
#line hidden
#nullable disable
            );
            __builder.CloseComponent();
        }
        #pragma warning restore 1998
#nullable restore
#line 13 "E:\TalleRex\TalleRex.Core.WebPortal\TalleRex.Core.WebPortal.Client\Pages\Databases\SqlServerLinux\Backup.razor"
       
    
    [Microsoft.AspNetCore.Components.ParameterAttribute]
    [Microsoft.AspNetCore.Components.SupplyParameterFromQueryAttribute(Name = "packageId")]
    public int PackageId { get; set; } = default!;

    /// <summary>
    /// Bound from id. For /databases/sql-server-linux/backup?packageId=6&amp;id=21 it is 21, and 0
    /// when id is omitted.
    /// </summary>
    [Microsoft.AspNetCore.Components.ParameterAttribute]
    [Microsoft.AspNetCore.Components.SupplyParameterFromQueryAttribute(Name = "id")]
    public int DatabaseId { get; set; } = default!;

#line default
#line hidden
#nullable disable
    }
}
#pragma warning restore 1591
