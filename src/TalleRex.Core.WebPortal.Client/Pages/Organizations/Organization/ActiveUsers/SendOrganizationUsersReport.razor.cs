/*
 * Code-behind for an authorized page on the send-users-report route using the main layout. It only
 * declares two integer parameters, filled from the orgItemId and packageId query-string values.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Authorization;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Shared;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers
{
    [Route("/organizations/organization/active-users/send-users-report")]
    [Layout(typeof(MainLayout))]
    [Authorize]
    public partial class SendOrganizationUsersReport : ComponentBase
    {
        [Parameter]
        [SupplyParameterFromQuery(Name = "orgItemId")]
        public int OrgItemId { get; set; }

        /// <summary>
        /// Stays at its default of zero when the packageId key is missing from the query string.
        /// </summary>
        [Parameter]
        [SupplyParameterFromQuery(Name = "packageId")]
        public int PackageId { get; set; }
    }
}
