/*
 * Blazor page that shows the Teams plan of one organization account and lets the user switch it.
 * OnInitializedAsync loads the account's display name, its current plan id and plan object, and
 * the list of plans offered to the user, and turns named plans into dropdown items. The dropdown
 * writes the chosen key into _planId, and OnPlanSelected swaps _userPlan so the read-only policy
 * view follows the choice. Save and SaveAndExit both go through Submit, which checks the plan,
 * sends _planId to the controller and reports the result. Errors appear either as toasts or as the
 * rendered error list, and the render tree is built by hand in BuildRenderTree and its two
 * helpers.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.MicrosoftTeams.Policies;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Organizations.MicrosoftTeams;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.MicrosoftTeams.Users
{
    [Authorize]
    [Layout(typeof(MainLayout))]
    [Route("/organizations/teams/users/edit")]
    public class Edit: ComponentBase
    {
        /// <summary>
        /// Full plan list from GetTeamsUserPlans, kept so OnPlanSelected can look up the plan
        /// object for a dropdown key.
        /// </summary>
        private readonly List<TeamsUserPlanUi> _plans = [];
        /// <summary>
        /// Dropdown entries built from _plans, one for each plan with a non-empty name; plans
        /// without a name stay in _plans but cannot be picked.
        /// </summary>
        private readonly IList<DropdownItem<int>> _planItems = [];
        /// <summary>
        /// Messages rendered in red under the policies; cleared at the start of each Submit.
        /// </summary>
        private readonly IList<string> _errorList = [];
        /// <summary>
        /// While true the page renders only a spinner; it covers the whole of OnInitializedAsync.
        /// </summary>
        private bool _isLoading;
        /// <summary>
        /// Separate busy flags for the two save buttons, passed to SubmitButtonsPanel so each
        /// button shows its own loading state.
        /// </summary>
        private bool _isSaving;
        private bool _isSavingAndExit;
        /// <summary>
        /// Shows a spinner in place of the policy view while OnPlanSelected runs.
        /// </summary>
        private bool _isPlanLoading;
        /// <summary>
        /// Used by GetTitle as the suffix of the page title.
        /// </summary>
        private string _displayName;

        /// <summary>
        /// Plan id sent on save, bound two-way to the dropdown's SelectedKey; 0 means no plan, and
        /// then Save and SaveAndExit do nothing.
        /// </summary>
        private int _planId;
        /// <summary>
        /// Plan shown in the policy view and checked by Submit; it is only ever assigned a plan
        /// whose Id is above 0.
        /// </summary>
        private TeamsUserPlanUi _userPlan;

        [Inject]
        public IMicrosoftTeamUsersController MicrosoftTeamUsersController { get; set; }

        [Inject]
        protected IOrganizationSharedController SharedController { get; set; }

        [Inject]
        public IInnerJS<Edit> Js { get; set; }

        [Inject]
        public NavigationManager NavigationManager { get; set; }

        /// <summary>
        /// UserId, PackageId and OrgItemId come from the query string and are passed back into
        /// every URL this page builds.
        /// </summary>
        [Parameter]
        [SupplyParameterFromQuery(Name = "userId")]
        public int UserId { get; set; }

        [Parameter]
        [SupplyParameterFromQuery(Name = "packageId")]
        public int PackageId { get; set; }

        [Parameter]
        [SupplyParameterFromQuery(Name = "orgItemId")]
        public int OrgItemId { get; set; }

        /// <summary>
        /// Bound to the query key "id"; together with OrgItemId it identifies the account in every
        /// controller call that reads or sets settings.
        /// </summary>
        [Parameter]
        [SupplyParameterFromQuery(Name = "id")]
        public int AccountId { get; set; }

        /// <summary>
        /// Loads run in order: general settings for the display name, then Teams settings for the
        /// current plan, then the plan list. An exception stops the remaining loads and is shown as
        /// a toast, and _isLoading is cleared in finally so the page always leaves the spinner.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            try
            {
                _isLoading = true;
                var orgUser = await SharedController.GetUserGeneralSettings(OrgItemId, AccountId);
                _displayName = orgUser.DisplayName;

                var mu = await MicrosoftTeamUsersController.GetTeamsUserGeneralSettings(OrgItemId, AccountId);

                // A missing Teams record only raises a toast; loading goes on, so the plan list is
                // still filled and _planId stays 0.
                if(mu is not null)
                {
                    _planId = mu.TeamsUserPlanId;
                    // The plan object is kept only when its Id is positive, so an empty plan
                    // leaves _userPlan null and the page shows the SelectPlan prompt.
                    if (mu.TeamsUserPlan is not null && (mu.TeamsUserPlan.Id > 0))
                    {
                        _userPlan = mu.TeamsUserPlan;
                    }
                }
                else
                {
                    await JsHelper.ToastError(Js, LocalizationHelper.Localize<Edit>(this, "TEAMS_USER_NOT_FOUND"));
                }


                // Plans are requested by UserId, while the settings above are read by AccountId.
                var plans = await MicrosoftTeamUsersController.GetTeamsUserPlans(OrgItemId, UserId);

                if (plans.Any())
                {
                    _plans.AddRange(plans);
                    // Example: plans with Ids 1 and 2, where plan 2 has an empty name, give a
                    // single dropdown item with Key 1.
                    foreach (var plan in _plans.Where(x => !string.IsNullOrEmpty(x.PlanName)))
                    {
                        _planItems.Add(new DropdownItem<int>
                        {
                            Key = plan.Id,
                            Label = plan.PlanName
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                await JsHelper.ToastError(Js, ex.Message);
            }
            finally
            {
                _isLoading = false;

                await base.OnInitializedAsync();
            }
        }


        /// <summary>
        /// Handed to PageContainerExt as its title builder; the result is the localized text for
        /// the given control name, then " - ", then the account's display name.
        /// </summary>
        private string GetTitle(string controlName)
        {
            return $"{LocalizationHelper.Localize<Edit>(this, controlName)} - {_displayName}";
        }

        /// <summary>
        /// Opens the general edit page for the same account, carrying AccountId as a query
        /// parameter formatted with the current culture.
        /// </summary>
        private void NavigateToGeneralUser()
        {
            var queryParams = new QueryParams
            {
                { QueryParam.AccountId, AccountId.ToString(CultureInfo.CurrentCulture)}
            };
            var uri = UrlInfo.BuildUrl(Control.SpaceExchangeServer_EditUser, UserId, PackageId, OrgItemId, queryParams);
            NavigationManager.NavigateTo(uri);
        }

        /// <summary>
        /// Returns to the Teams users list for the same user, package and organization item;
        /// SaveAndExit also calls it after a successful save.
        /// </summary>
        private void Cancel()
        {
            var uri = UrlInfo.BuildUrl(Control.SpaceExchangeServer_TeamsUsers, UserId, PackageId, OrgItemId, null);
            NavigationManager.NavigateTo(uri);
        }

        /// <summary>
        /// Returns true only after the plan is stored and the success toast is shown. If
        /// CheckPlanErrors returns true, nothing is sent and false is returned. A false result from
        /// SetTeamsUserPlan becomes an InvalidOperationException, so the caller's catch shows the
        /// update error toast; a false return therefore always means the plan check stopped the
        /// save.
        /// </summary>
        private async Task<bool> Submit()
        {
            // Cleared first so the rendered list holds only messages from this attempt.
            _errorList.Clear();
            if (TeamsHelper.CheckPlanErrors(_userPlan, _errorList))
            {
                return false;
            }

            if (await MicrosoftTeamUsersController.SetTeamsUserPlan(OrgItemId, AccountId, _planId))
            {
                await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize<Edit>(this, "UPDATE_TEAMS_USER_SUCCESS"));
                return true;
            }
            else
            {
                throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Saves without leaving the page and returns at once when no plan is chosen. The finally
        /// block clears the busy flag and calls StateHasChanged, so the button and the error list
        /// refresh even after an exception.
        /// </summary>
        private async Task Save()
        {
            if (_planId == 0)
            {
                return;
            }

            try
            {
                _isSaving = true;
                await Submit();
            }
            catch (Exception ex)
            {
                await JsHelper.ToastError(Js, ex.Message, LocalizationHelper.Localize<Edit>(this, "UPDATE_TEAMS_USER_ERROR"));
            }
            finally
            {
                _isSaving = false;
                StateHasChanged();
            }
        }

        /// <summary>
        /// Works like Save, but navigates to the list through Cancel only when Submit returns true;
        /// a failed plan check keeps the user on the page with the errors shown.
        /// </summary>
        private async Task SaveAndExit()
        {
            if (_planId == 0)
            {
                return;
            }

            try
            {
                _isSavingAndExit = true;
                if (await Submit())
                {
                    Cancel();
                }
            }
            catch (Exception ex)
            {
                await JsHelper.ToastError(Js, ex.Message, LocalizationHelper.Localize<Edit>(this, "UPDATE_TEAMS_USER_ERROR"));
            }
            finally
            {
                _isSavingAndExit = false;
                StateHasChanged();
            }
        }

        /// <summary>
        /// Picking the plan already shown does nothing. Otherwise the matching plan from _plans
        /// replaces _userPlan, and a key with no match leaves _userPlan as it was. _planId is set
        /// by the dropdown's SelectedKeyChanged callback, not here.
        /// </summary>
        private async Task OnPlanSelected(DropdownItem<int> dropdownItem)
        {
            // When _userPlan is null, comparing the int key with a null Id is never true, so any
            // selection goes on.
            if (dropdownItem.Key == _userPlan?.Id)
            {
                return;
            }

            try
            {
                _isPlanLoading = true;
                var item = _plans.Find(x => x.Id == dropdownItem.Key);
                if (item is not null && item.Id > 0)
                {
                    _userPlan = item;
                }
            }
            catch (Exception)
            {
                await JsHelper.ToastError(Js, LocalizationHelper.Localize<Edit>(this, "LOAD_PLAN_ERROR"));
            }
            finally
            {
                _isPlanLoading = false;
            }
        }

        /// <summary>
        /// The root div holds a spinner while loading, and otherwise PageContainerExt with
        /// BuildPageContent as its child content. Each call site keeps its own fixed sequence
        /// number so the renderer can match frames between renders.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "edit-teams");
            if (_isLoading)
            {
                builder.OpenComponent<Spinner>(2);
                builder.CloseComponent();
            }
            else
            {
                builder.OpenComponent<PageContainerExt>(3);
                builder.AddComponentParameter(4, "GetTitle", new Func<string, string>(GetTitle));
                builder.AddComponentParameter(5, "Control", Control.SpaceExchangeServer_EditTeamsUser);
                builder.AddComponentParameter(6, "ChildContent", (RenderFragment)BuildPageContent);
                builder.CloseComponent();
            }
            builder.CloseElement();
        }

        /// <summary>
        /// Renders from top to bottom: the plan selector, then either a spinner, the read-only
        /// policies or a SelectPlan prompt, then the error list and the button panel.
        /// </summary>
        private void BuildPageContent(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "default mb-3");
            builder.OpenComponent<EditorWithLabelFor<int>>(2);
            builder.AddComponentParameter(3, "For", (Expression<Func<int>>)(() => _planId));
            builder.AddComponentParameter(4, "Class", "flex items-center");
            builder.AddComponentParameter(5, "ChildContent", (RenderFragment)BuildPlanSelector);
            builder.CloseComponent();
            builder.CloseElement();

            if (_isPlanLoading)
            {
                builder.OpenComponent<Spinner>(6);
                builder.CloseComponent();
            }
            else if (_userPlan is not null && _userPlan.Id > 0 && _planId > 0)
            {
                builder.OpenComponent<MicrosoftPolicies>(7);
                builder.AddComponentParameter(8, "Model", _userPlan);
                builder.AddComponentParameter(9, "OrgItemId", OrgItemId);
                builder.AddComponentParameter(10, "Disabled", true);
                builder.CloseComponent();
            }
            else
            {
                builder.OpenElement(11, "span");
                builder.AddContent(12, LocalizationHelper.Localize<Edit>(this, "SelectPlan"));
                builder.CloseElement();
            }

            builder.OpenElement(13, "div");
            builder.AddAttribute(14, "class", "mt-3");
            // Each error gets its own line prefixed by a dash, and every item reuses sequence
            // numbers 15 to 18.
            foreach (var error in _errorList)
            {
                builder.OpenElement(15, "div");
                builder.AddAttribute(16, "class", "text-danger");
                builder.AddContent(17, "- ");
                builder.AddContent(18, error);
                builder.CloseElement();
            }
            builder.CloseElement();

            builder.OpenElement(19, "div");
            builder.AddAttribute(20, "class", "mt-3");
            builder.OpenComponent<SubmitButtonsPanel>(21);
            builder.AddComponentParameter(22, "IsSaveLoading", _isSaving);
            builder.AddComponentParameter(23, "IsSaveAndExitLoading", _isSavingAndExit);
            // Only _isSaving disables the Save button; the save-and-exit state is passed just as a
            // loading flag.
            builder.AddComponentParameter(24, "IsSaveButtonDisabled", _isSaving);
            builder.AddComponentParameter(25, "ShowSaveButton", true);
            builder.AddComponentParameter(26, "ShowSaveAndExitButton", true);
            builder.AddComponentParameter(27, "ShowCancelAndExitButton", true);
            builder.AddComponentParameter(28, "OnSaveClick", EventCallback.Factory.Create(this, Save));
            builder.AddComponentParameter(29, "SaveAccess", (AuthAccessType?)AuthAccessType.Edit);
            builder.AddComponentParameter(30, "OnSaveAndExitClick", EventCallback.Factory.Create(this, SaveAndExit));
            builder.AddComponentParameter(31, "OnCancelAndExitClick", EventCallback.Factory.Create(this, Cancel));
            builder.CloseComponent();
            builder.CloseElement();
        }

        /// <summary>
        /// Renders a dropdown bound to _planId through SelectedKey and SelectedKeyChanged, with
        /// OnPlanSelected updating the shown plan, and next to it a button that opens the general
        /// user page.
        /// </summary>
        private void BuildPlanSelector(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Dropdown<int>>(0);
            builder.AddComponentParameter(1, "Items", (IEnumerable<DropdownItem<int>>)_planItems);
            builder.AddComponentParameter(2, "OnItemSelected", EventCallback.Factory.Create<DropdownItem<int>>(this, OnPlanSelected));
            builder.AddComponentParameter(3, "Class", "mr-2");
            builder.AddComponentParameter(4, "SelectedKey", _planId);
            // Writes the new key into _planId, which is the value Submit sends.
            builder.AddComponentParameter(5, "SelectedKeyChanged", EventCallback.Factory.Create<int>(this, value => _planId = value));
            builder.CloseComponent();

            builder.OpenComponent<Button>(6);
            builder.AddComponentParameter(7, "Type", ButtonType.Button);
            builder.AddComponentParameter(8, "Style", ButtonStyle.Primary);
            builder.AddComponentParameter(9, "IconClass", "fas fa-user");
            builder.AddComponentParameter(10, "OnClick", EventCallback.Factory.Create(this, NavigateToGeneralUser));
            builder.AddComponentParameter(11, "ChildContent", (RenderFragment)(content =>
                content.AddContent(0, LocalizationHelper.Localize<Edit>(this, "UserGeneral"))));
            builder.CloseComponent();
        }
    }
}
