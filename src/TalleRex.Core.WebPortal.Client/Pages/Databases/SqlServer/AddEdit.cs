/*
 * Serves the SQL Server database add/edit route by rendering a div around the shared
 * AddEditDatabase component. PackageId and DatabaseId are read from the packageId and id query
 * keys and passed on unchanged. The other parameters are fixed constants that tie the shared
 * editor to the MsSqlServer resource group and to the SQL Server index, add/edit, backup and
 * restore control keys. The page keeps no state of its own, and Blazor fills both query-bound
 * properties before each render. Warning 1591, for public members without XML comments, is off for
 * the whole file.
 */
#pragma warning disable 1591

namespace TalleRex.Core.WebPortal.Client.Pages.Databases.SqlServer
{
    #line default
    using Microsoft.AspNetCore.Components;
    using Control = global::TalleRex.Core.WebPortal.Shared.Consts.Control;
    using GroupsUi = global::TalleRex.Core.WebPortal.Dto.Packages.ResourceGroupsUi;
    #nullable restore
    /// <summary>
    /// The Authorize attribute marks the route for authorization, and the Layout attribute wraps
    /// the page in MainLayout. The route template has no placeholders, so both ids come only from
    /// the query string, as in /databases/sql-server/add-edit?packageId=5&amp;id=12.
    /// </summary>
    [Microsoft.AspNetCore.Authorization.Authorize]
    [global::Microsoft.AspNetCore.Components.LayoutAttribute(typeof(global::TalleRex.Core.WebPortal.Client.Shared.MainLayout))]
    [Microsoft.AspNetCore.Components.RouteAttribute("/databases/sql-server/add-edit")]
    public class AddEdit : ComponentBase
    {
        #pragma warning disable 1998
        /// <summary>
        /// Each Open call must be matched by a Close call in nesting order. The sequence literals 0
        /// to 10 let Blazor diff this tree against the previous render, so they must stay constant
        /// and must rise in source order when frames are added or moved.
        /// </summary>
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "class", "sql-server-edit");
            // Added with a name and no value, so the div carries this bare attribute in the
            // rendered markup.
            __builder.AddAttribute(2, "b-ge1xibtw5l");
            // All database editing happens in the shared editor; this page only chooses the ids,
            // the resource group and the control keys it works with.
            __builder.OpenComponent<global::TalleRex.Core.WebPortal.Client.Pages.Databases.Shared.AddEditDatabase>(3);
            __builder.AddComponentParameter(4, "PackageId", 
#nullable restore
#line 20 "E:\TalleRex\TalleRex.Core.WebPortal\TalleRex.Core.WebPortal.Client\Pages\Databases\SqlServer\AddEdit.razor"
                       PackageId

#line default
#line hidden
#nullable disable
            );
            __builder.AddComponentParameter(5, "DatabaseId", 
#nullable restore
#line 21 "E:\TalleRex\TalleRex.Core.WebPortal\TalleRex.Core.WebPortal.Client\Pages\Databases\SqlServer\AddEdit.razor"
                           DatabaseId

#line default
#line hidden
#nullable disable
            );
            // Fixes the editor to the MsSqlServer resource group. The SQL Server on Linux pages in
            // this folder pass MsSqlServerLinux in the same slot.
            __builder.AddComponentParameter(6, "ResourceGroup", 
#nullable restore
#line 22 "E:\TalleRex\TalleRex.Core.WebPortal\TalleRex.Core.WebPortal.Client\Pages\Databases\SqlServer\AddEdit.razor"
                                 GroupsUi.MsSqlServer

#line default
#line hidden
#nullable disable
            );
            // The four control keys name the SQL Server index, add/edit, backup and restore
            // controls. Unlike the user editor page, this editor also receives the backup and
            // restore keys.
            __builder.AddComponentParameter(7, "IndexControl", 
#nullable restore
#line 23 "E:\TalleRex\TalleRex.Core.WebPortal\TalleRex.Core.WebPortal.Client\Pages\Databases\SqlServer\AddEdit.razor"
                                  Control.SpaceMsSqlServer_Index

#line default
#line hidden
#nullable disable
            );
            __builder.AddComponentParameter(8, "AddEditControl", 
#nullable restore
#line 24 "E:\TalleRex\TalleRex.Core.WebPortal\TalleRex.Core.WebPortal.Client\Pages\Databases\SqlServer\AddEdit.razor"
                                 Control.SpaceMsSqlServer_AddEdit

#line default
#line hidden
#nullable disable
            );
            __builder.AddComponentParameter(9, "BackupControl", 
#nullable restore
#line 25 "E:\TalleRex\TalleRex.Core.WebPortal\TalleRex.Core.WebPortal.Client\Pages\Databases\SqlServer\AddEdit.razor"
                                  Control.SpaceMsSqlServer_Backup

#line default
#line hidden
#nullable disable
            );
            __builder.AddComponentParameter(10, "RestoreControl", 
#nullable restore
#line 26 "E:\TalleRex\TalleRex.Core.WebPortal\TalleRex.Core.WebPortal.Client\Pages\Databases\SqlServer\AddEdit.razor"
                                   Control.SpaceMsSqlServer_Restore

#line default
#line hidden
#nullable disable
            );
            __builder.CloseComponent();
            __builder.CloseElement();
        }
        #pragma warning restore 1998
#nullable restore
#line 14 "E:\TalleRex\TalleRex.Core.WebPortal\TalleRex.Core.WebPortal.Client\Pages\Databases\SqlServer\AddEdit.razor"
       
    
    /// <summary>
    /// Bound from the packageId query key. When the key is absent Blazor sets the default 0, and
    /// that 0 goes to the editor as it is.
    /// </summary>
    [Microsoft.AspNetCore.Components.ParameterAttribute]
    [Microsoft.AspNetCore.Components.SupplyParameterFromQueryAttribute(Name = "packageId")]
    public int PackageId { get; set; } = default!;

    /// <summary>
    /// Bound from the id query key, not from databaseId. With no id in the URL it is 0, and the
    /// shared editor receives that 0 unchanged.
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
