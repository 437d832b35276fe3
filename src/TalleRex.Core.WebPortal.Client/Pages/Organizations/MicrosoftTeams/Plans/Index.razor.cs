using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Organizations.MicrosoftTeams;
using TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.MicrosoftTeams.Plans
{
    /// <summary>
    /// The organization's Teams user plans (the menu's Teams plans, where a saved plan returns): the plans of the
    /// organization and its customer in the plans table, whose add button and plan names open the plan edit page.
    /// </summary>
    [Authorize]
    [Layout(typeof(MainLayout))]
    [Route("/organizations/teams/plans/index")]
    public partial class Index
    {
        private SimpleTablePagedData<TeamsUserPlanUi> _plans;

        [Inject] public IMicrosoftTeamUsersController MicrosoftTeamUsersController { get; set; }

        [Inject] public IInnerJS<Index> Js { get; set; }

        [Parameter] [SupplyParameterFromQuery(Name = "userId")] public int UserId { get; set; }
        [Parameter] [SupplyParameterFromQuery(Name = "packageId")] public int PackageId { get; set; }
        [Parameter] [SupplyParameterFromQuery(Name = "orgItemId")] public int OrgItemId { get; set; }

        protected override async Task OnInitializedAsync()
        {
            try
            {
                var plans = await MicrosoftTeamUsersController.GetTeamsUserPlans(OrgItemId, UserId);
                _plans = new() { Data = plans, Total = plans.Length };
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(Js, ex);
                _plans = new();
            }
        }
    }
}
