/*
 * Code-behind for a Blazor component that builds portal links from the current website and hosting
 * package. One link edits the IP restrictions on a given folder, and the other adds a new secured
 * folder. A helper formats a folder path for display. Both link builders read the WebsiteId and
 * PackageId parameters, so their links are only correct once those parameters are set.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Web;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Web.Websites.Edit.Tabs.IpFolderSecurity
{
    public partial class IpFolderSecurity : ComponentBase
    {
        [Inject]
        private IWebsiteController WebsiteController { get; set; }

        [Inject]
        private IStringLocalizer<Pages.Web.Websites.Edit.Tabs.IpFolderSecurity.IpFolderSecurity> Loc { get; set; }

        [Inject]
        private NavigationManager Nav { get; set; }

        [Parameter]
        public int WebsiteId { get; set; }

        [Parameter]
        public string BasePath { get; set; }

        [Parameter]
        public int PackageId { get; set; }

        [Parameter]
        public EventCallback<string> NavigateRequested { get; set; }

        private string GetIpSecureFolderUrl(string location)
        {
            // The folder location goes in the Path query parameter next to the website id, so the
            // edit link names both the site and the folder.
            return UrlInfo.BuildUrl(Control.SpaceWebSites_EditIpSecureFolder, packageId: PackageId, queryParams: new QueryParams
            {
                { QueryParam.Websites_ItemId, WebsiteId.ToString() },
                { QueryParam.Path, location }
            });
        }

        /// <summary>
        /// Turns forward slashes into backslashes and adds one leading backslash, so
        /// "images/private" becomes "\images\private" and a null path gives just "\".
        /// </summary>
        private static string GetDisplayPath(string path) =>
            $"\\{path?.Replace('/', '\\')}";

        private string GetAddSecureFolderUrl()
        {
            // Unlike the edit link, this carries only the website id and no Path parameter.
            return UrlInfo.BuildUrl(Control.SpaceWebSites_AddIpSecureFolder, packageId: PackageId, queryParams: new QueryParams
            {
                { QueryParam.Websites_ItemId, WebsiteId.ToString() }
            });
        }
    }
}
