/*
 * Serves the SQL Server on Linux database user add/edit route by rendering the shared AddEditUser
 * component directly. SQLUserId comes from the id query key and PackageId from packageId, and both
 * are passed on unchanged. The fixed values select the MsSqlServerLinux resource group, the Linux
 * index control key and the Linux users add/edit control key. Apart from those fixed values, the
 * page matches the SQL Server user page, with no state beyond the two query-bound properties.
 */
#pragma warning disable 1591

namespace TalleRex.Core.WebPortal.Client.Pages.Databases.SqlServerLinux
{
    #line default
    using Microsoft.AspNetCore.Components;
    using Control = global::TalleRex.Core.WebPortal.Shared.Consts.Control;
    using GroupsUi = global::TalleRex.Core.WebPortal.Dto.Packages.ResourceGroupsUi;
    #nullable restore
    /// <summary>
    /// The ids travel only in the query string, for example
    /// /databases/sql-server-linux/add-edit-user?id=11&amp;packageId=3 gives SQLUserId 11 and
    /// PackageId 3.
    /// </summary>
    [Microsoft.AspNetCore.Authorization.Authorize]
    [global::Microsoft.AspNetCore.Components.LayoutAttribute(typeof(global::TalleRex.Core.WebPortal.Client.Shared.MainLayout))]
    [Microsoft.AspNetCore.Components.RouteAttribute("/databases/sql-server-linux/add-edit-user")]
    public class AddEditMsSQLUser : ComponentBase
    {
        #pragma warning disable 1998
        /// <summary>
        /// Five parameters at sequences 1 to 5 inside one component frame. No backup or restore
        /// keys are passed, and the literals must stay constant for diffing.
        /// </summary>
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<global::TalleRex.Core.WebPortal.Client.Pages.Databases.Shared.AddEditUser>(0);
            __builder.AddComponentParameter(1, "SQLUserId", 
#nullable restore
#line 16 "E:\TalleRex\TalleRex.Core.WebPortal\TalleRex.Core.WebPortal.Client\Pages\Databases\SqlServerLinux\AddEditMsSQLUser.razor"
                           SQLUserId

#line default
#line hidden
#nullable disable
            );
            __builder.AddComponentParameter(2, "PackageId", 
#nullable restore
#line 17 "E:\TalleRex\TalleRex.Core.WebPortal\TalleRex.Core.WebPortal.Client\Pages\Databases\SqlServerLinux\AddEditMsSQLUser.razor"
                            PackageId

#line default
#line hidden
#nullable disable
            );
            // The Linux resource group goes in the slot where the SQL Server user page passes
            // MsSqlServer, so the shared editor is told which group it serves.
            __builder.AddComponentParameter(3, "ResourceGroup", 
#nullable restore
#line 18 "E:\TalleRex\TalleRex.Core.WebPortal\TalleRex.Core.WebPortal.Client\Pages\Databases\SqlServerLinux\AddEditMsSQLUser.razor"
                                 GroupsUi.MsSqlServerLinux

#line default
#line hidden
#nullable disable
            );
            __builder.AddComponentParameter(4, "IndexControl", 
#nullable restore
#line 19 "E:\TalleRex\TalleRex.Core.WebPortal\TalleRex.Core.WebPortal.Client\Pages\Databases\SqlServerLinux\AddEditMsSQLUser.razor"
                                  Control.SpaceMsSqlServerLinux_Index

#line default
#line hidden
#nullable disable
            );
            // Both control keys are Linux variants: the Linux index key and the Linux users
            // add/edit key.
            __builder.AddComponentParameter(5, "AddEditControl", 
#nullable restore
#line 20 "E:\TalleRex\TalleRex.Core.WebPortal\TalleRex.Core.WebPortal.Client\Pages\Databases\SqlServerLinux\AddEditMsSQLUser.razor"
                                 Control.SpaceMsSqlServerLinuxUsers_AddEdit

#line default
#line hidden
#nullable disable
            );
            __builder.CloseComponent();
        }
        #pragma warning restore 1998
#nullable restore
#line 13 "E:\TalleRex\TalleRex.Core.WebPortal\TalleRex.Core.WebPortal.Client\Pages\Databases\SqlServerLinux\AddEditMsSQLUser.razor"
       
    
    /// <summary>
    /// The id query key here means a database user id. It is 0 when the key is absent.
    /// </summary>
    [Microsoft.AspNetCore.Components.ParameterAttribute]
    [Microsoft.AspNetCore.Components.SupplyParameterFromQueryAttribute(Name = "id")]
    public int SQLUserId { get; set; } = default!;

    /// <summary>
    /// Bound from packageId, and 0 when the key is missing.
    /// </summary>
    [Microsoft.AspNetCore.Components.ParameterAttribute]
    [Microsoft.AspNetCore.Components.SupplyParameterFromQueryAttribute(Name = "packageId")]
    public int PackageId { get; set; } = default!;

#line default
#line hidden
#nullable disable
    }
}
#pragma warning restore 1591
