/*
 * Serves the SQL Server database list page. It wraps the shared ServiceItemsDatabases component in
 * the Authorize component, keyed by the SQL Server index control with read access. Package and
 * service ids come from the query string, and the titles come from the injected localizer. The
 * current user is fetched once in OnInitializedAsync and passed to the child through LoggedUser.
 * Every other value the child receives is fixed to SQL Server: the MsSqlServer group, the
 * MsSqlServerDB and MsSqlServerUsers quotas, and the database and user add/edit control keys.
 */
#pragma warning disable 1591

namespace TalleRex.Core.WebPortal.Client.Pages.Databases.SqlServer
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
    /// Besides this route-level attribute, access is also checked in the markup through the
    /// Authorize component, which receives a control key and an access level.
    /// </summary>
    [Microsoft.AspNetCore.Authorization.Authorize]
    [global::Microsoft.AspNetCore.Components.LayoutAttribute(typeof(global::TalleRex.Core.WebPortal.Client.Shared.MainLayout))]
    [Microsoft.AspNetCore.Components.RouteAttribute("/databases/sql-server/index")]
    public class Index : ComponentBase
    {
        #pragma warning disable 1998
        /// <summary>
        /// The outer builder creates only the Authorize component. The list component is written
        /// inside a child-content template with its own builder, so its frames belong to that
        /// template.
        /// </summary>
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<global::TalleRex.Core.WebPortal.Client.Shared.Authorize>(0);
            __builder.AddComponentParameter(1, "Control", 
#nullable restore
#line 19 "E:\TalleRex\TalleRex.Core.WebPortal\TalleRex.Core.WebPortal.Client\Pages\Databases\SqlServer\Index.razor"
                       Control.SpaceMsSqlServer_Index

#line default
#line hidden
#nullable disable
            );
            // Only read access on the index control is requested at this level. The add/edit
            // control keys further down are passed to the child and are not checked here.
            __builder.AddComponentParameter(2, "Access", 
#nullable restore
#line 20 "E:\TalleRex\TalleRex.Core.WebPortal\TalleRex.Core.WebPortal.Client\Pages\Databases\SqlServer\Index.razor"
                         AuthAccessType.Read

#line default
#line hidden
#nullable disable
            );
            // ChildContent is a RenderFragment<RoleAccessTypeUi>. The Authorize component calls it
            // with a RoleAccessTypeUi value and a builder, and the lambda writes the list
            // component into that builder using sequences 4 to 14.
            __builder.AddAttribute(3, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment<global::TalleRex.Core.WebPortal.Dto.Auth.RoleAccessTypeUi>)((perm) => (__builder2) => {
                __builder2.OpenComponent<global::TalleRex.Core.WebPortal.Client.Shared.Package.ServiceItemsDatabases>(4);
                __builder2.AddComponentParameter(5, "PackageId", 
#nullable restore
#line 24 "E:\TalleRex\TalleRex.Core.WebPortal\TalleRex.Core.WebPortal.Client\Pages\Databases\SqlServer\Index.razor"
                 PackageId

#line default
#line hidden
#nullable disable
                );
                // The titles are looked up on every render. Casting the LocalizedString to string
                // yields its Value. With the standard resource-based localizer, a missing key
                // yields the key text itself, such as DatabaseTitle, rather than null.
                __builder2.AddComponentParameter(6, "DBTitle", 
#nullable restore
#line 25 "E:\TalleRex\TalleRex.Core.WebPortal\TalleRex.Core.WebPortal.Client\Pages\Databases\SqlServer\Index.razor"
                        (string)Loc["DatabaseTitle"]

#line default
#line hidden
#nullable disable
                );
                __builder2.AddComponentParameter(7, "DBUsersTitle", 
#nullable restore
#line 26 "E:\TalleRex\TalleRex.Core.WebPortal\TalleRex.Core.WebPortal.Client\Pages\Databases\SqlServer\Index.razor"
                             (string)Loc["DatabaseUserTitle"]

#line default
#line hidden
#nullable disable
                );
                __builder2.AddComponentParameter(8, "GroupName", 
#nullable restore
#line 27 "E:\TalleRex\TalleRex.Core.WebPortal\TalleRex.Core.WebPortal.Client\Pages\Databases\SqlServer\Index.razor"
                                  GroupsUi.MsSqlServer

#line default
#line hidden
#nullable disable
                );
                __builder2.AddComponentParameter(9, "DBQuota", 
#nullable restore
#line 28 "E:\TalleRex\TalleRex.Core.WebPortal\TalleRex.Core.WebPortal.Client\Pages\Databases\SqlServer\Index.razor"
                         QuotaUi.MsSqlServerDB

#line default
#line hidden
#nullable disable
                );
                __builder2.AddComponentParameter(10, "DBUsersQuota", 
#nullable restore
#line 29 "E:\TalleRex\TalleRex.Core.WebPortal\TalleRex.Core.WebPortal.Client\Pages\Databases\SqlServer\Index.razor"
                              QuotaUi.MsSqlServerUsers

#line default
#line hidden
#nullable disable
                );
                // Only the index pages read a serviceId key; the add/edit, backup and restore
                // pages in this folder never receive a service id.
                __builder2.AddComponentParameter(11, "ServiceId", 
#nullable restore
#line 30 "E:\TalleRex\TalleRex.Core.WebPortal\TalleRex.Core.WebPortal.Client\Pages\Databases\SqlServer\Index.razor"
                             ServiceId

#line default
#line hidden
#nullable disable
                );
                __builder2.AddComponentParameter(12, "AddEditDBControl", 
#nullable restore
#line 31 "E:\TalleRex\TalleRex.Core.WebPortal\TalleRex.Core.WebPortal.Client\Pages\Databases\SqlServer\Index.razor"
                                     Control.SpaceMsSqlServer_AddEdit

#line default
#line hidden
#nullable disable
                );
                __builder2.AddComponentParameter(13, "AddEditDBUsersControl", 
#nullable restore
#line 33 "E:\TalleRex\TalleRex.Core.WebPortal\TalleRex.Core.WebPortal.Client\Pages\Databases\SqlServer\Index.razor"
                                          Control.SpaceMsSqlServerUsers_AddEdit

#line default
#line hidden
#nullable disable
                );
                // May still be null on the first render. ComponentBase renders once while
                // OnInitializedAsync is awaiting a task that has not finished, then renders again
                // after it completes.
                __builder2.AddComponentParameter(14, "LoggedUser", 
#nullable restore
#line 35 "E:\TalleRex\TalleRex.Core.WebPortal\TalleRex.Core.WebPortal.Client\Pages\Databases\SqlServer\Index.razor"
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
#line 43 "E:\TalleRex\TalleRex.Core.WebPortal\TalleRex.Core.WebPortal.Client\Pages\Databases\SqlServer\Index.razor"
       
    
    [Microsoft.AspNetCore.Components.ParameterAttribute]
    [Microsoft.AspNetCore.Components.SupplyParameterFromQueryAttribute(Name = "packageId")]
    public int PackageId { get; set; } = default!;

    /// <summary>
    /// Bound from serviceId. For example, ?packageId=5&amp;serviceId=2 gives PackageId 5 and
    /// ServiceId 2; either is 0 when its key is missing.
    /// </summary>
    [Microsoft.AspNetCore.Components.ParameterAttribute]
    [Microsoft.AspNetCore.Components.SupplyParameterFromQueryAttribute(Name = "serviceId")]
    public int ServiceId { get; set; } = default!;

    /// <summary>
    /// Holds the user returned by AuthStateProvider, and is null until OnInitializedAsync finishes.
    /// </summary>
    private AuthUser LoggedUser {get;set;} = default!;
    protected async override Task OnInitializedAsync()
    {
        // Runs once per component instance. Changing only the query string on this route keeps the
        // same instance, so LoggedUser is not fetched again.
        LoggedUser = await AuthStateProvider.GetCurrentUser();
    }

#line default
#line hidden
#nullable disable

        [global::Microsoft.AspNetCore.Components.InjectAttribute] private MenuSingleton Menu { get; set; } = default!;
        /// <summary>
        /// The localizer is typed to this Index class, so DatabaseTitle and DatabaseUserTitle
        /// resolve against resources for this type, separately from the Linux Index.
        /// </summary>
        [global::Microsoft.AspNetCore.Components.InjectAttribute] private IStringLocalizer<Index> Loc { get; set; } = default!;
        /// <summary>
        /// Injected properties are set before initialization, so AuthStateProvider can be used in
        /// OnInitializedAsync.
        /// </summary>
        [global::Microsoft.AspNetCore.Components.InjectAttribute] private AuthStateProvider AuthStateProvider { get; set; } = default!;
    }
}
#pragma warning restore 1591
