/*
 * Serves the SQL Server backup route by rendering the shared BackupDatabase component with two
 * query-bound ids: packageId as PackageId and id as DatabaseId. Unlike the add/edit pages it
 * passes no resource group or control keys. The backup component therefore gets nothing from this
 * page that names the database engine.
 */
#pragma warning disable 1591

namespace TalleRex.Core.WebPortal.Client.Pages.Databases.SqlServer
{
    #line default
    using Microsoft.AspNetCore.Components;
    #nullable restore
    [Microsoft.AspNetCore.Authorization.Authorize]
    [global::Microsoft.AspNetCore.Components.LayoutAttribute(typeof(global::TalleRex.Core.WebPortal.Client.Shared.MainLayout))]
    [Microsoft.AspNetCore.Components.RouteAttribute("/databases/sql-server/backup")]
    public class Backup : ComponentBase
    {
        #pragma warning disable 1998
        /// <summary>
        /// One component frame is opened at sequence 0, given parameters at 1 and 2, then closed.
        /// These literals must stay fixed so Blazor can diff one render against the next.
        /// </summary>
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<global::TalleRex.Core.WebPortal.Client.Pages.Databases.Shared.BackupDatabase>(0);
            __builder.AddComponentParameter(1, "PackageId", 
#nullable restore
#line 18 "E:\TalleRex\TalleRex.Core.WebPortal\TalleRex.Core.WebPortal.Client\Pages\Databases\SqlServer\Backup.razor"
                       PackageId

#line default
#line hidden
#nullable disable
            );
            __builder.AddComponentParameter(2, "DatabaseId", 
#nullable restore
#line 19 "E:\TalleRex\TalleRex.Core.WebPortal\TalleRex.Core.WebPortal.Client\Pages\Databases\SqlServer\Backup.razor"
                           DatabaseId

#line default
#line hidden
#nullable disable
            );
            __builder.CloseComponent();
        }
        #pragma warning restore 1998
#nullable restore
#line 13 "E:\TalleRex\TalleRex.Core.WebPortal\TalleRex.Core.WebPortal.Client\Pages\Databases\SqlServer\Backup.razor"
       
    
    [Microsoft.AspNetCore.Components.ParameterAttribute]
    [Microsoft.AspNetCore.Components.SupplyParameterFromQueryAttribute(Name = "packageId")]
    public int PackageId { get; set; } = default!;

    /// <summary>
    /// Bound from the id query key. For /databases/sql-server/backup?packageId=4&amp;id=9 it is 9,
    /// and it is 0 when id is left out.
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
