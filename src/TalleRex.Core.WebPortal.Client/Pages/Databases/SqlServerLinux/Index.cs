/*
 * Serves the SQL Server on Linux database list page. It places ServiceItemsDatabases inside the
 * Authorize component, keyed by the Linux index control with read access. PackageId and ServiceId
 * come from the query string and the titles from the localizer. The current user is loaded once in
 * OnInitializedAsync and handed to the child through LoggedUser. The fixed values all point at
 * Linux: the MsSqlServerLinux group, the MsSqlServerLinuxDB and MsSqlServerLinuxUsers quotas, and
 * the Linux database and user add/edit control keys.
 */
#pragma warning disable 1591

namespace TalleRex.Core.WebPortal.Client.Pages.Databases.SqlServerLinux
{
    #line default
    using System;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Components;
    using Microsoft.Extensions.Localization;
    using AuthAccessType = global::TalleRex.Core.WebPortal.Components.AuthAccessType;
    using AuthStateProvider = global::TalleRex.Core.WebPortal.Client.Services.AuthStateProvider;
    using AuthUser = global::TalleRex.Core.WebPortal.Dto.Auth.AuthUser;
    using Control = global::TalleRex.Core.WebPortal.Shared.Consts.Control;
    using GroupsUi = global::TalleRex.Core.WebPortal.Dto.Packages.ResourceGroupsUi;
    using MenuSingleton = global::TalleRex.Core.WebPortal.Client.Services.MenuSingleton;
    using QuotaUi = global::TalleRex.Core.WebPortal.Dto.Shared.Quota.QuotaUi;
    #nullable restore
    /// <summary>
    /// The route attribute is joined by a second check in the markup, where the Authorize component
    /// receives the Linux index control key and Read access.
    /// </summary>
    [Microsoft.AspNetCore.Authorization.Authorize]
    [global::Microsoft.AspNetCore.Components.LayoutAttribute(typeof(global::TalleRex.Core.WebPortal.Client.Shared.MainLayout))]
    [Microsoft.AspNetCore.Components.RouteAttribute("/databases/sql-server-linux/index")]
    public class Index : ComponentBase
    {
        #pragma warning disable 1998
        /// <summary>
        /// Only the Authorize frame is built directly here. The list is written by the
        /// child-content template into its own builder, with sequences 4 to 14.
        /// </summary>
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<global::TalleRex.Core.WebPortal.Client.Shared.Authorize>(0);
            __builder.AddComponentParameter(1, "Control", 
#nullable restore
#line 19 "E:\TalleRex\TalleRex.Core.WebPortal\TalleRex.Core.WebPortal.Client\Pages\Databases\SqlServerLinux\Index.razor"
                       Control.SpaceMsSqlServerLinux_Index

#line default
#line hidden
#nullable disable
            );
            // Read is the only access level asked for at this level. The add/edit control keys go
            // to the child and are not checked by this page.
            __builder.AddComponentParameter(2, "Access", 
#nullable restore
#line 20 "E:\TalleRex\TalleRex.Core.WebPortal\TalleRex.Core.WebPortal.Client\Pages\Databases\SqlServerLinux\Index.razor"
                         AuthAccessType.Read

#line default
#line hidden
#nullable disable
            );
            // The template takes a RoleAccessTypeUi value supplied by the Authorize component when
            // it renders its content. The list it builds uses only this page's properties and
            // constants.
            __builder.AddAttribute(3, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment<global::TalleRex.Core.WebPortal.Dto.Auth.RoleAccessTypeUi>)((perm) => (__builder2) => {
                __builder2.OpenComponent<global::TalleRex.Core.WebPortal.Client.Shared.Package.ServiceItemsDatabases>(4);
                __builder2.AddComponentParameter(5, "PackageId", 
#nullable restore
#line 24 "E:\TalleRex\TalleRex.Core.WebPortal\TalleRex.Core.WebPortal.Client\Pages\Databases\SqlServerLinux\Index.razor"
                 PackageId

#line default
#line hidden
#nullable disable
                );
                // The titles are resolved on every render from the localizer typed to this Index
                // class. With the standard resource localizer, a missing key renders as the key
                // text, for example DatabaseUserTitle.
                __builder2.AddComponentParameter(6, "DBTitle", 
#nullable restore
#line 25 "E:\TalleRex\TalleRex.Core.WebPortal\TalleRex.Core.WebPortal.Client\Pages\Databases\SqlServerLinux\Index.razor"
                        (string)Loc["DatabaseTitle"]

#line default
#line hidden
#nullable disable
                );
                __builder2.AddComponentParameter(7, "DBUsersTitle", 
#nullable restore
#line 26 "E:\TalleRex\TalleRex.Core.WebPortal\TalleRex.Core.WebPortal.Client\Pages\Databases\SqlServerLinux\Index.razor"
                             (string)Loc["DatabaseUserTitle"]

#line default
#line hidden
#nullable disable
                );
                // The group and the two quota names are the Linux counterparts of the SQL Server
                // list page's MsSqlServer, MsSqlServerDB and MsSqlServerUsers.
                __builder2.AddComponentParameter(8, "GroupName", 
#nullable restore
#line 27 "E:\TalleRex\TalleRex.Core.WebPortal\TalleRex.Core.WebPortal.Client\Pages\Databases\SqlServerLinux\Index.razor"
                                  GroupsUi.MsSqlServerLinux

#line default
#line hidden
#nullable disable
                );
                __builder2.AddComponentParameter(9, "DBQuota", 
#nullable restore
#line 28 "E:\TalleRex\TalleRex.Core.WebPortal\TalleRex.Core.WebPortal.Client\Pages\Databases\SqlServerLinux\Index.razor"
                         QuotaUi.MsSqlServerLinuxDB

#line default
#line hidden
#nullable disable
                );
                __builder2.AddComponentParameter(10, "DBUsersQuota", 
#nullable restore
#line 29 "E:\TalleRex\TalleRex.Core.WebPortal\TalleRex.Core.WebPortal.Client\Pages\Databases\SqlServerLinux\Index.razor"
                              QuotaUi.MsSqlServerLinuxUsers

#line default
#line hidden
#nullable disable
                );
                // Comes from the serviceId query key, which only the index pages read.
                __builder2.AddComponentParameter(11, "ServiceId", 
#nullable restore
#line 30 "E:\TalleRex\TalleRex.Core.WebPortal\TalleRex.Core.WebPortal.Client\Pages\Databases\SqlServerLinux\Index.razor"
                             ServiceId

#line default
#line hidden
#nullable disable
                );
                __builder2.AddComponentParameter(12, "AddEditDBControl", 
#nullable restore
#line 31 "E:\TalleRex\TalleRex.Core.WebPortal\TalleRex.Core.WebPortal.Client\Pages\Databases\SqlServerLinux\Index.razor"
                                     Control.SpaceMsSqlServerLinux_AddEdit

#line default
#line hidden
#nullable disable
                );
                // A separate add/edit key is passed for database users, distinct from the database
                // add/edit key above.
                __builder2.AddComponentParameter(13, "AddEditDBUsersControl", 
#nullable restore
#line 32 "E:\TalleRex\TalleRex.Core.WebPortal\TalleRex.Core.WebPortal.Client\Pages\Databases\SqlServerLinux\Index.razor"
                                          Control.SpaceMsSqlServerLinuxUsers_AddEdit

#line default
#line hidden
#nullable disable
                );
                // Can be null on the first render. ComponentBase renders while OnInitializedAsync
                // is still awaiting and renders again once the user has been fetched.
                __builder2.AddComponentParameter(14, "LoggedUser", 
#nullable restore
#line 34 "E:\TalleRex\TalleRex.Core.WebPortal\TalleRex.Core.WebPortal.Client\Pages\Databases\SqlServerLinux\Index.razor"
                                 LoggedUser

#line default
#line hidden
#nullable disable
                );
                __builder2.CloseComponent();
            }
            ));
            __builder.CloseComponent();
        }
        #pragma warning restore 1998
#nullable restore
#line 42 "E:\TalleRex\TalleRex.Core.WebPortal\TalleRex.Core.WebPortal.Client\Pages\Databases\SqlServerLinux\Index.razor"
       
    
    [Microsoft.AspNetCore.Components.ParameterAttribute]
    [Microsoft.AspNetCore.Components.SupplyParameterFromQueryAttribute(Name = "packageId")]
    public int PackageId { get; set; } = default!;

    /// <summary>
    /// Bound from serviceId, so ?packageId=8&amp;serviceId=3 gives PackageId 8 and ServiceId 3. A
    /// missing key leaves the value at 0.
    /// </summary>
    [Microsoft.AspNetCore.Components.ParameterAttribute]
    [Microsoft.AspNetCore.Components.SupplyParameterFromQueryAttribute(Name = "serviceId")]
    public int ServiceId { get; set; } = default!;

    /// <summary>
    /// Null until OnInitializedAsync has stored the result of GetCurrentUser.
    /// </summary>
    private AuthUser LoggedUser {get;set;} = default!;
    protected async override Task OnInitializedAsync()
    {
        // Runs once per component instance. Navigating to this route again with only a different
        // query string reuses the instance, so the user is not fetched again.
        LoggedUser = await AuthStateProvider.GetCurrentUser();
    }

#line default
#line hidden
#nullable disable

        [global::Microsoft.AspNetCore.Components.InjectAttribute] private MenuSingleton Menu { get; set; } = default!;
        /// <summary>
        /// Typed to this namespace's Index, so its resources resolve separately from the SQL Server
        /// Index, which has the same class name.
        /// </summary>
        [global::Microsoft.AspNetCore.Components.InjectAttribute] private IStringLocalizer<Index> Loc { get; set; } = default!;
        /// <summary>
        /// Injection happens before initialization, so the provider is already set when
        /// OnInitializedAsync calls it.
        /// </summary>
        [global::Microsoft.AspNetCore.Components.InjectAttribute] private AuthStateProvider AuthStateProvider { get; set; } = default!;
    }
}
#pragma warning restore 1591
