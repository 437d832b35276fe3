/*
 * Shows the shared SSL folders of one package, with the package id read from the "packageId" query
 * string. BuildRenderTree wraps the page in the client's Authorize component, which requires view
 * access to the SpaceSharedSSL_Index control. Its child content renders a ServiceItemsTable set up
 * with localized texts, the shared SSL folder quota and the add and edit controls.
 * OnInitializedAsync loads the current user, and that user decides the table's IsAdmin flag.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.Package;
using TalleRex.Core.WebPortal.Client.Shared.Quotas;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Shared.Quota;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Web.SharedSslFolder
{
    [Route("/web/shared-ssl-folders/index")]
    [Authorize]
    [Layout(typeof(MainLayout))]
    public class Index : ComponentBase
    {
        /// <summary>
        /// If the query string has no packageId, the value stays at the int default of 0.
        /// </summary>
        [SupplyParameterFromQuery(Name = "packageId")]
        [Parameter]
        public int PackageId { get; set; }

        /// <summary>
        /// Stays null until OnInitializedAsync finishes, so the first render treats the user as a
        /// non-administrator.
        /// </summary>
        private AuthUser LoggedUser { get; set; }

        protected override async Task OnInitializedAsync()
        {
            LoggedUser = await AuthStateProvider.GetCurrentUser();
        }

        [Inject]
        AuthStateProvider AuthStateProvider { set; get; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TalleRex.Core.WebPortal.Client.Shared.Authorize>(0);
            builder.AddComponentParameter(1, "Control", Control.SpaceSharedSSL_Index);
            builder.AddComponentParameter(2, "Access", (AuthAccessType?)AuthAccessType.View);
            // The permission argument is ignored, so the same table renders for whatever access
            // Authorize grants. The cast picks the generic fragment type that Authorize expects.
            builder.AddAttribute(3, "ChildContent", (RenderFragment<RoleAccessTypeUi>)(perm => RenderServiceItemsTable));
            builder.CloseComponent();
        }

        private void RenderServiceItemsTable(RenderTreeBuilder builder)
        {
            var control = Control.SpaceSharedSSL_Index;
            // Evaluates to false while LoggedUser is null. It becomes true only after a re-render
            // once the user has loaded.
            var isAdmin = LoggedUser?.Role == UserRoleUi.Administrator;

            builder.OpenComponent<ServiceItemsTable>(4);
            builder.AddComponentParameter(5, "PackageId", PackageId);
            builder.AddComponentParameter(6, "Class", "service-items-page-balanced");
            builder.AddComponentParameter(7, "Title", control.Title);
            builder.AddComponentParameter(8, "IconClass", IconsHelper.Class(control.Icon));
            builder.AddComponentParameter(9, "DetachMessage", LocalizationHelper.Localize(this, "DetachSslFolderMessage", null));
            builder.AddComponentParameter(10, "GroupName", ResourceGroupsUi.Web);
            builder.AddComponentParameter(11, "IsAdmin", isAdmin);
            builder.AddComponentParameter(12, "Quota", QuotaUi.WebSharedSslFolders);
            builder.AddComponentParameter(13, "QuotaProgressPlacement", QuotaProgressPlacement.Header);
            builder.AddComponentParameter(14, "AddControlForUrl", Control.SpaceSpaceSharedSSL_Add);
            builder.AddComponentParameter(15, "EditControlForUrl", Control.SpaceSpaceSharedSSL_Edit);
            builder.AddComponentParameter(16, "EditQueryParamForUrl", QueryParam.ItemId);
            builder.AddComponentParameter(17, "EmptyTitle", LocalizationHelper.Localize(this, "NoFoldersFound", null));
            builder.AddComponentParameter(18, "EmptyHint", LocalizationHelper.Localize(this, "NoFoldersFoundHint", null));
            builder.AddComponentParameter(19, "AddButtonTitle", LocalizationHelper.Localize(this, "Add", null));
            // Keying on PackageId makes Blazor build a new table when the package changes, instead
            // of reusing the old table's state.
            builder.SetKey(PackageId);
            builder.CloseComponent();
        }
    }
}
