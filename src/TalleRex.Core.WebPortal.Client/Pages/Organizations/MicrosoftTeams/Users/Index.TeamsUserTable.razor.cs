/*
 * Part of the Teams users index page: it copies the organization item id from the query string
 * into the table filter and builds the row links. Each link keeps the current UserId, PackageId
 * and OrgItemId. Display names link to the Teams user editor, and user principal names link to the
 * general user editor.
 */
using System.Globalization;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Organizations.MicrosoftTeams;
using TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.MicrosoftTeams.Users
{
    [Authorize]
    [Layout(typeof(MainLayout))]
    [Route("/organizations/teams/users/index")]
    public partial class Index
    {
        /// <summary>
        /// The filter is readonly and created once; only its properties change, so the table keeps
        /// the same filter object.
        /// </summary>
        private readonly TeamsUserTableFilter _filter = new();

        [Inject] public IMicrosoftTeamUsersController MicrosoftTeamUsersController { get; set; }

        [Parameter] [SupplyParameterFromQuery(Name = "userId")] public int UserId { get; set; }
        [Parameter] [SupplyParameterFromQuery(Name = "packageId")] public int PackageId { get; set; }
        [Parameter] [SupplyParameterFromQuery(Name = "orgItemId")] public int OrgItemId { get; set; }

        protected override void OnInitialized()
        {
            // The filter gets the query-string organization item id during initialization, before
            // the table is first rendered with it.
            _filter.OrgItemId = OrgItemId;

            base.OnInitialized();
        }

        /// <summary>
        /// The row id goes in as the Id query parameter, formatted with the current culture.
        /// </summary>
        string BuildUrlForDisplayName(int id) =>
            UrlInfo.BuildUrl(Control.SpaceExchangeServer_EditTeamsUser, UserId, PackageId, OrgItemId,
                new QueryParams { { QueryParam.Id, id.ToString(CultureInfo.CurrentCulture) } });

        /// <summary>
        /// This link takes the account id as AccountId instead of Id, and points to the general
        /// user editor.
        /// </summary>
        string BuildUrlForUserPrincipalName(int accountId) =>
            UrlInfo.BuildUrl(Control.SpaceExchangeServer_EditUser, UserId, PackageId, OrgItemId,
                new QueryParams { { QueryParam.AccountId, accountId.ToString(CultureInfo.CurrentCulture) } });
    }
}
