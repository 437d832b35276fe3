/*
 * Authorized page under the layout shell for editing one choco feed, identified by the "id"
 * query-string value and tracking which feed tab is active.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Pages.Settings.ChocoFeeds.Types;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components.Tabs;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.ChocoFeeds
{
    [Route("/settings/choco-feeds/edit")]
    [Layout(typeof(MainLayout))]
    [Authorize]
    public partial class Edit
    {
        /// <summary>
        /// Bound from the "id" query parameter, so a URL without it leaves the value at 0.
        /// </summary>
        [Parameter]
        [SupplyParameterFromQuery(Name = "id")]
        public int Id { get; set; }

        private ChocoFeedTabs ActiveTab { get; set; }
    }
}
