/*
 * Blazor page for creating or editing a Microsoft Teams user plan, with the plan, customer,
 * package and organization item ids taken from the query string. On initialization it loads the
 * plan and checks the plan list to see whether this plan is read-only; a read-only plan is then
 * saved as a new, renamed copy. Submit validates the model, stamps it with the query ids and saves
 * it, then navigates to the Teams user plans URL. The read-only flag also drives the title, the
 * required access type and the error text.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Organizations.MicrosoftTeams;
using TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.MicrosoftTeams.Plans
{
    [Authorize]
    [Layout(typeof(MainLayout))]
    [Route("/organizations/teams/plans/edit")]
    public partial class Edit
    {
        private bool _isSaving;
        private bool _isLoading;
        /// <summary>
        /// When true, saving sends Id 0 so a new plan is created, and the title and access level
        /// switch to the add form.
        /// </summary>
        private bool _isReadOnlyPlan;
        private TeamsUserPlanUi _model = new();
        private readonly IList<string> _errorList = [];

        [Inject] public IMicrosoftTeamUsersController MicrosoftTeamUsersController { get; set; }

        [Inject] public IInnerJS<Edit> Js { get; set; }

        [Inject] NavigationManager NavigationManager { get; set; }

        [Parameter] [SupplyParameterFromQuery(Name = "id")] public int PlanId { get; set; }
        [Parameter] [SupplyParameterFromQuery(Name = "userId")] public int UserId { get; set; }
        [Parameter] [SupplyParameterFromQuery(Name = "packageId")] public int PackageId { get; set; }
        [Parameter] [SupplyParameterFromQuery(Name = "orgItemId")] public int OrgItemId { get; set; }

        protected override async Task OnInitializedAsync()
        {
            await InitModel();

            await base.OnInitializedAsync();
        }

        async Task InitModel()
        {
            try
            {
                _isLoading = true;
                // With PlanId 0 or negative, no calls are made and the model stays the empty
                // instance from its field initializer.
                if (PlanId > 0)
                {
                    // If no plan comes back for PlanId, the fallback is an empty model with ItemId
                    // 0 when OrgItemId is 0; otherwise it is the plan built with the organization
                    // item's global settings.
                    _model = await MicrosoftTeamUsersController.GetTeamsUserPlan(PlanId) ??
                             (OrgItemId == 0
                                 ? new TeamsUserPlanUi { ItemId = OrgItemId }
                                 : await MicrosoftTeamUsersController.GetTeamsUserPlanWithGlobalSettings(OrgItemId));

                    var plans = await MicrosoftTeamUsersController.GetTeamsUserPlans(OrgItemId, UserId);
                    // The plan counts as read-only only if the list for OrgItemId and UserId holds
                    // PlanId with IsReadOnly set; a PlanId missing from the list stays editable.
                    _isReadOnlyPlan = plans.Any(x => x.Id == PlanId && x.IsReadOnly);

                    if (_isReadOnlyPlan)
                    {
                        _model.PlanName = LocalizationHelper.LocalizeFormat<Edit>(this, "CopyOfPlan", _model.PlanName);
                    }
                }
            }
            catch (Exception ex)
            {
                // A load failure only raises a toast, so the page keeps whatever model was
                // assigned before the exception.
                await ErrorHelper.ToastError(Js, ex);
            }
            finally
            {
                _isLoading = false;
            }
        }

        async Task HandleSubmit()
        {
            // Clearing first stops errors from an earlier submit from showing; a true result from
            // CheckPlanErrors ends the submit before any save.
            _errorList.Clear();

            if (TeamsHelper.CheckPlanErrors(_model, _errorList))
            {
                return;
            }

            try
            {
                _isSaving = true;
                _model.ItemId = OrgItemId;
                _model.CustomerId = UserId;
                // For example, PlanId 5 and editable gives Id 5, an update; PlanId 5 and read-only
                // gives Id 0, a new copy; PlanId 0 gives Id 0, a new plan.
                _model.Id = PlanId <= 0 || _isReadOnlyPlan ? 0 : PlanId;
                await MicrosoftTeamUsersController.AddOrUpdateTeamsUserPlan(_model);

                // Both branches go to the same URL and differ only in the success message, created
                // for Id 0 and updated otherwise.
                if (_model.Id <= 0)
                {
                    await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize<Edit>(this, "PLAN_CREATED"));
                    NavigationManager.NavigateTo(BuildUrlForDisplayPlanName());
                    return;
                }

                await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize<Edit>(this, "PLAN_UPDATED"));
                NavigationManager.NavigateTo(BuildUrlForDisplayPlanName());
            }
            catch (Exception ex)
            {
                // The failure message uses the same rule as the Id choice: update text only for an
                // existing, editable plan, add text otherwise.
                await ErrorHelper.ToastError(Js, ex,
                    LocalizationHelper.Localize<Edit>(this,
                        PlanId > 0 && !_isReadOnlyPlan ? "TEAMS_UNABLE_TO_UPDATE_PLAN" : "TEAMS_UNABLE_TO_ADD_PLAN"));
            }
            finally
            {
                _isSaving = false;
            }
        }

        /// <summary>
        /// Edit access is required only when an existing, editable plan is being updated; creating
        /// or copying needs Add.
        /// </summary>
        AuthAccessType SaveAccess
        {
            get
            {
                if (PlanId > 0 && !_isReadOnlyPlan)
                {
                    return AuthAccessType.Edit;
                }

                return AuthAccessType.Add;
            }
        }

        /// <summary>
        /// In edit mode the localized edit title is used; otherwise the caller's controlName is
        /// returned, or an empty string if it is null.
        /// </summary>
        string GetTitle(string controlName) =>
            PlanId > 0 && !_isReadOnlyPlan ? LocalizationHelper.Localize<Edit>(this, "TitleEdit") : controlName ?? "";

        string BuildUrlForDisplayPlanName() =>
            UrlInfo.BuildUrl(Control.SpaceExchangeServer_TeamsUserPlans, UserId, PackageId, OrgItemId);

        /// <summary>
        /// Replaces the whole model reference with the instance passed in, so later edits and the
        /// submit work on that object.
        /// </summary>
        private void OnChangePolicies(TeamsUserPlanUi model)
        {
            _model = model;
        }
    }
}
