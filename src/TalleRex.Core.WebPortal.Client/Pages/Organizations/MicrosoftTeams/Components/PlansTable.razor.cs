/*
 * Blazor component that shows a set of Teams user plans given by its parent and lets the user
 * choose an organization default, open, add, delete or re-apply a plan. The list arrives through
 * the Plans parameter, and the table's data callback only hands back that same object, so this
 * component never fetches the list; deletions edit it in place. OnParametersSetAsync seeds the
 * selected default from the plan flagged IsDefault, the selection handler changes it, and
 * SetDefaultPlan sends it to the controller. Each server action shows a success toast or a
 * localized error toast through the injected JS helper, and sets busy flags around its work.
 */
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Organizations.MicrosoftTeams;
using TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using Microsoft.AspNetCore.Components;
using System;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.MicrosoftTeams.Components
{
    public partial class PlansTable : ComponentBase
    {
        /// <summary>
        /// Server API used for the set-default, read, delete and re-stamp calls.
        /// </summary>
        [Inject]
        public IMicrosoftTeamUsersController MicrosoftTeamUsersController { get; set; }

        [Inject]
        private NavigationManager NavigationManager { get; set; }

        /// <summary>
        /// JS interop used for the toast messages and confirmation dialogs.
        /// </summary>
        [Inject]
        public IInnerJS<Index> Js { get; set; }

        [Parameter]
        public int UserId { get; set; }

        [Parameter]
        public int PackageId { get; set; }

        [Parameter]
        public int OrgItemId { get; set; }

        [Parameter]
        public bool ShowAddPlanButton { get; set; }

        [Parameter]
        public bool IsAdminView { get; set; }

        /// <summary>
        /// DeletePlan edits Data and Total on this instance directly rather than asking the parent
        /// to reload.
        /// </summary>
        [Parameter]
        public SimpleTablePagedData<TeamsUserPlanUi> Plans { get; set; } = new SimpleTablePagedData<TeamsUserPlanUi>();

        [Parameter]
        public EventCallback<int> OnEditButtonClick { get; set; }

        private bool _isDeleting = false;
        private bool _isSetDefaultPlanLoading = false;
        /// <summary>
        /// Id of the plan chosen as organization default; it stays 0 until a plan flagged IsDefault
        /// with a positive id is found, and SetDefaultPlan sends whatever value it holds.
        /// </summary>
        private int _defaultPlanId = 0;
        private bool _isLoading = false;

        protected override async Task OnParametersSetAsync()
        {
            try
            {
                _isLoading = true;

                // Runs on every parameter update; if no plan is flagged default, or that plan's id
                // is 0 or less, _defaultPlanId keeps its previous value.
                if (Plans.Data.Any())
                {
                    // Array.Find returns the first match, so if two plans are flagged IsDefault
                    // the earlier one wins.
                    var defaultPlan = Array.Find(Plans.Data, x => x.IsDefault);
                    if (defaultPlan != null && defaultPlan.Id > 0)
                    {
                        _defaultPlanId = defaultPlan.Id;
                    }
                }
            }
            catch (Exception exp)
            {
                await ErrorHelper.ToastError(Js, exp);
            }
            finally
            {
                _isLoading = false;
            }

            await base.OnInitializedAsync();
        }

        /// <summary>
        /// Data source for the table: the filter is ignored and the parameter is returned
        /// unchanged, so paging and totals are exactly what the parent supplied.
        /// </summary>
        private Task<SimpleTablePagedData<TeamsUserPlanUi>> GetTeamsUserPlans(SimpleTablePagedFilter a)
        {
            return Task.FromResult(Plans);
        }

        private async Task SetDefaultPlan()
        {
            try
            {
                _isSetDefaultPlanLoading = true;
                // Only this call saves the selection; OnDefaultPlanChanged changes local state
                // only.
                await MicrosoftTeamUsersController.SetOrganizationDefaultTeamsUserPlan(OrgItemId, _defaultPlanId);
                await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize<PlansTable>(this, "REQUEST_COMPLETED_SUCCESFULLY"));
            }
            catch (Exception exp)
            {
                await ErrorHelper.ToastError(Js, exp, LocalizationHelper.Localize<PlansTable>(this, "TEAMS_SET_DEFAULT_PLAN"));
            }
            finally
            {
                _isSetDefaultPlanLoading = false;
            }
        }

        private void OnDefaultPlanChanged(int planId)
        {
            _defaultPlanId = planId;
        }

        /// <summary>
        /// Link for an existing plan's name: it points to the same page as NavigateToAddPlan, with
        /// the plan's id as the Id query parameter, so plan 42 gives Id=42.
        /// </summary>
        private string BuildUrlForDisplayPlanName(int planId)
        {
            var queryParams = new QueryParams()
            {
                { QueryParam.Id, planId.ToString(CultureInfo.CurrentCulture) }
            };

            return UrlInfo.BuildUrl(Control.SpaceExchangeServer_AddTeamsUserPlan, UserId, PackageId, OrgItemId, queryParams);
        }

        /// <summary>
        /// Opens the same page with Id set to -1 instead of a real plan id.
        /// </summary>
        private void NavigateToAddPlan()
        {
            var queryParams = new QueryParams()
            {
                { QueryParam.Id, (-1).ToString(CultureInfo.CurrentCulture) }
            };
            var url = UrlInfo.BuildUrl(Control.SpaceExchangeServer_AddTeamsUserPlan, UserId, PackageId, OrgItemId, queryParams);

            NavigationManager.NavigateTo(url);
        }

        private async Task DeletePlan(int planId)
        {
            // If the user cancels, nothing is fetched or changed.
            if (!await JsHelper.Confirm(Js, LocalizationHelper.Localize<PlansTable>(this, "DeleteConfirmationMessage")))
            {
                return;
            }

            try
            {
                _isLoading = true;
                _isDeleting = true;

                // The server's copy of the plan is checked before deleting.
                var userPlan = await MicrosoftTeamUsersController.GetTeamsUserPlan(planId);

                // Early returns inside the try still pass through finally, so both busy flags are
                // cleared.
                if (userPlan == null)
                {
                    await JsHelper.ToastError(Js, LocalizationHelper.Localize<PlansTable>(this, "USER_PLAN_NOT_FOUND"));
                    return;
                }

                // A non-admin view may not delete any plan whose type comes after General in
                // TeamsUserPlanTypeUi; the admin view skips this check.
                if (userPlan.PlanType > TeamsUserPlanTypeUi.General && !IsAdminView)
                {
                    await JsHelper.ToastError(Js, LocalizationHelper.Localize<PlansTable>(this, "EXCHANGE_UNABLE_USE_SYSTEMPLAN"));
                    return;
                }

                var result = await MicrosoftTeamUsersController.DeleteTeamsUserPlan(planId);
                // A negative result counts as failure; zero or more counts as success.
                if (result < 0)
                {
                    await JsHelper.ToastError(Js, LocalizationHelper.Localize<PlansTable>(this, "DELETE_ERROR"));
                    return;
                }

                await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize<PlansTable>(this, "REQUEST_COMPLETED_SUCCESFULLY"));

                // Removes the row locally instead of reloading: with Total 5 and plan 7 deleted,
                // Data loses id 7 and Total becomes 4.
                Plans.Data = Plans.Data.Where(x => x.Id != planId).ToArray();
                Plans.Total -= 1;

                StateHasChanged();
            }
            catch (Exception exp)
            {
                await ErrorHelper.ToastError(Js, exp, LocalizationHelper.Localize<PlansTable>(this, "TEAMS_DELETE_PLAN"));
            }
            finally
            {
                _isDeleting = false;
                _isLoading = false;
            }
        }

        /// <summary>
        /// OrganizationDefault and OrganizationLimit get the company icon; General and any other
        /// value get the admin icon.
        /// </summary>
        public static string GetPlanTypeIcon(TeamsUserPlanTypeUi planType)
        {
            return planType switch
            {
                TeamsUserPlanTypeUi.OrganizationDefault => "brilalin-company24 fa-lg",
                TeamsUserPlanTypeUi.OrganizationLimit => "brilalin-company24 fa-lg",
                TeamsUserPlanTypeUi.General => "brilalin-admin_16 fa-lg",
                _ => "brilalin-admin_16 fa-lg",
            };
        }

        private async Task Restamp(int planId)
        {
            if (!await JsHelper.Confirm(Js, LocalizationHelper.Localize<PlansTable>(this, "RestampConfirmationMessage")))
            {
                return;
            }

            try
            {
                _isLoading = true;
                // Re-applies the plan by passing planId for both plan arguments, with the last
                // flag set to true; success only means the call returned without throwing.
                await MicrosoftTeamUsersController.RunAssignTeamsUserPlanTask(UserId, 0, 0, planId, planId, true);
                await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize<PlansTable>(this, "TEAMS_STAMP_USERS_PLANS_SUCCESS"));
            }
            catch (Exception)
            {
                await JsHelper.ToastError(Js, LocalizationHelper.Localize<PlansTable>(this, "TEAMS_STAMP_USERS_PLANS_FAILURE"));
            }
            finally
            {
                _isLoading = false;
            }
        }
    }
}
