/*
 * Shows the Teams user plans of the user named by the userId query value and lets the page create
 * or edit one of them. On start it loads that user's plans into a paged table model. Choosing a
 * plan fetches it into the edit model, and submitting sends the model back through the Teams users
 * controller, then reloads the list. The _planId field links these steps: 0 means the form creates
 * a plan, and a positive value means it updates that plan. Failures are shown as toast messages,
 * not thrown.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Pages.Account;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Organizations.MicrosoftTeams;
using TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.AspNetCore.Components.Routing;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.MicrosoftTeams.Components;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.TeamsUserPlanPolicy
{
    [Authorize]
    [Authorize(Policy = "AccessToPolicies")]
    [Layout(typeof(MainLayout))]
    [Route("/settings/policies/teams-user-plan-policy/index")]
    public partial class Index : ComponentBase
    {
        /// <summary>
        /// Bound from the userId query value and stays 0 when that value is absent; it filters the
        /// loaded plans and becomes the CustomerId on save.
        /// </summary>
        [Parameter]
        [SupplyParameterFromQuery(Name = "userId")]
        public int UserId { get; set; }

        [Inject]
        public IMicrosoftTeamUsersController MicrosoftTeamUsersController { get; set; } = default!;

        [Inject] public IInnerJS<Index> Js { get; set; } = default!;
        [Inject] private IHomeController HomeController { get; set; } = default!;

        /// <summary>
        /// Starts as an empty instance so the form can create a plan before any plan is chosen; it
        /// becomes null when a chosen plan is not found.
        /// </summary>
        private TeamsUserPlanUi _model = new TeamsUserPlanUi();

        private SimpleTablePagedData<TeamsUserPlanUi> _plans = default!;

        /// <summary>
        /// 0 selects new-plan mode; HandlePlanChange sets the chosen plan's Id.
        /// </summary>
        int _planId = 0;
        bool _isLoading = false;
        bool _isSaving = false;

        protected override async Task OnInitializedAsync()
        {
            try
            {
                await base.OnParametersSetAsync();
                await LoadPlans();
                _planId = 0; // select add new plan
            }
            catch (Exception e)
            {
                await ErrorHelper.ToastError(Js, e);
            }
            finally
            {
                _isLoading = false;
            }
        }

        private async Task LoadPlans()
        {
            // Load plans for specific user
            var plans = await MicrosoftTeamUsersController.GetTeamsUserPlans(0, UserId);

            // Total is the length of the returned array, so the table holds every loaded plan as
            // one set.
            _plans = new() { Data = plans, Total = plans.Length };
        }

        private async Task HandleSubmit()
        {
            // After a failed lookup in HandlePlanChange the model is null, so submit does nothing
            // until another plan is loaded.
            if (_model is null) return;
            try
            {
                _isSaving = true;
                if (_model is not null)
                {
                    _model.CustomerId = UserId;
                    // Any value of 0 or less is sent as Id 0; for example, a _planId of -1 saves a
                    // new plan.
                    _model.Id = _planId <= 0 ? 0 : _planId;

                    // Get user details
                    var user = await HomeController.GetEffectiveUserEditDetails();
                    // Plan type follows the effective user's role: Admin gives MyLicense, Customer
                    // gives Customer, and every other role gives BRILALIN.
                    _model.PlanType = user.RoleId switch
                    {
                        UserRoleUi.Administrator => TeamsUserPlanTypeUi.MyLicense,
                        UserRoleUi.Customer => TeamsUserPlanTypeUi.Customer,
                        _ => TeamsUserPlanTypeUi.BRILALIN
                    };

                    // Add/update plan
                    await MicrosoftTeamUsersController.AddOrUpdateTeamsUserPlan(_model);

                    // Reloaded so the table shows the saved plan.
                    await LoadPlans();
                    // The message follows the model's Id: 0 or less reports a creation, and a
                    // positive Id reports an update.
                    if (_model.Id <= 0)
                    {
                        await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize(this, "PLAN_CREATED"));
                    }
                    else
                    {
                        await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize(this, "PLAN_UPDATED"));
                    }
                }
            }
            catch (Exception e)
            {
                // The error text is chosen from _planId, so it matches the mode of the failed
                // save.
                await ErrorHelper.ToastError(Js, e, LocalizationHelper.Localize(this,
                    _planId > 0 ? "TEAMS_UNABLE_TO_UPDATE_PLAN" : "TEAMS_UNABLE_TO_ADD_PLAN"));
            }
            finally
            {
                // Cleared in finally, so the saving state resets even after an error.
                _isSaving = false;
            }
        }

        async Task HandlePlanChange(int planId)
        {
            // Set before the fetch, so _planId keeps the chosen Id even when the plan is not
            // found.
            _planId = planId;
            _model = await MicrosoftTeamUsersController.GetTeamsUserPlan(planId);
            if (_model is null)
                await JsHelper.ToastError(Js, LocalizationHelper.Localize(this, "USER_PLAN_NOT_FOUND"));
        }
    }
}
