/*
 * Serves the SQL Server database user add/edit route by rendering the shared AddEditUser
 * component, with no wrapper element. The id query key becomes SQLUserId and packageId becomes
 * PackageId. Both are passed on unchanged, together with the MsSqlServer resource group, the SQL
 * Server index control key and the users add/edit control key. No state is kept between renders
 * other than the two query-bound properties.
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
    /// The route has no segments for ids, so a request such as
    /// /databases/sql-server/add-edit-user?id=7&amp;packageId=3 yields SQLUserId 7 and PackageId 3.
    /// </summary>
    [Microsoft.AspNetCore.Authorization.Authorize]
    [global::Microsoft.AspNetCore.Components.LayoutAttribute(typeof(global::TalleRex.Core.WebPortal.Client.Shared.MainLayout))]
    [Microsoft.AspNetCore.Components.RouteAttribute("/databases/sql-server/add-edit-user")]
    public class AddEditMsSQLUser : ComponentBase
    {
        #pragma warning disable 1998
        /// <summary>
        /// Only five parameters are passed, so the shared user editor gets no backup or restore
        /// control keys from this page. The sequence literals 0 to 5 must stay fixed for render
        /// diffing.
        /// </summary>
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<global::TalleRex.Core.WebPortal.Client.Pages.Databases.Shared.AddEditUser>(0);
            __builder.AddComponentParameter(1, "SQLUserId", 
#nullable restore
#line 16 "E:\TalleRex\TalleRex.Core.WebPortal\TalleRex.Core.WebPortal.Client\Pages\Databases\SqlServer\AddEditMsSQLUser.razor"
                           SQLUserId

#line default
#line hidden
#nullable disable
            );
            __builder.AddComponentParameter(2, "PackageId", 
#nullable restore
#line 17 "E:\TalleRex\TalleRex.Core.WebPortal\TalleRex.Core.WebPortal.Client\Pages\Databases\SqlServer\AddEditMsSQLUser.razor"
                            PackageId

#line default
#line hidden
#nullable disable
            );
            __builder.AddComponentParameter(3, "ResourceGroup", 
#nullable restore
#line 18 "E:\TalleRex\TalleRex.Core.WebPortal\TalleRex.Core.WebPortal.Client\Pages\Databases\SqlServer\AddEditMsSQLUser.razor"
                                 GroupsUi.MsSqlServer

#line default
#line hidden
#nullable disable
            );
            __builder.AddComponentParameter(4, "IndexControl", 
#nullable restore
#line 19 "E:\TalleRex\TalleRex.Core.WebPortal\TalleRex.Core.WebPortal.Client\Pages\Databases\SqlServer\AddEditMsSQLUser.razor"
                                  Control.SpaceMsSqlServer_Index

#line default
#line hidden
#nullable disable
            );
            // The add/edit key is the users variant, while the index key is the same SQL Server
            // index key that the database editor page passes.
            __builder.AddComponentParameter(5, "AddEditControl", 
#nullable restore
#line 20 "E:\TalleRex\TalleRex.Core.WebPortal\TalleRex.Core.WebPortal.Client\Pages\Databases\SqlServer\AddEditMsSQLUser.razor"
                                 Control.SpaceMsSqlServerUsers_AddEdit

#line default
#line hidden
#nullable disable
            );
            __builder.CloseComponent();
        }
        #pragma warning restore 1998
#nullable restore
#line 13 "E:\TalleRex\TalleRex.Core.WebPortal\TalleRex.Core.WebPortal.Client\Pages\Databases\SqlServer\AddEditMsSQLUser.razor"
       
    
    /// <summary>
    /// On this page the id query key is a user id, not a database id as on the database pages. When
    /// id is absent the value is 0.
    /// </summary>
    [Microsoft.AspNetCore.Components.ParameterAttribute]
    [Microsoft.AspNetCore.Components.SupplyParameterFromQueryAttribute(Name = "id")]
    public int SQLUserId { get; set; } = default!;

    /// <summary>
    /// Bound from packageId, and 0 when that key is missing from the URL.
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
