/*
 * Code-behind for a Blazor component that manages skillset definitions, user skills and the
 * skillset update policy for the user named by the userId query value. On initialization it loads
 * the user's skills and the update policy in parallel, and each load catches and toasts its own
 * errors. Create and edit set _selectedSkillset before opening the edit modal, delete checks the
 * assignment count before calling the controller, and OnSkillsetUpdated reloads the user skills
 * and clears the selection. The policy form saves through the controller and then checks again
 * whether the current user is an authorizer, and the export action downloads the skills matrix as
 * a spreadsheet.
 */
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Documentation.Components;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Dto.Settings.SkillsetDefinitions;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.SkillsetDefinitionsPolicy.Components
{
    public partial class SettingList : ComponentBase
    {
        [Inject]
        public IJSRuntime Js { get; set; } = null!;

        [Inject]
        public CommonJS CommonJs { get; set; }

        [Inject]
        public ISkillsetDefinitionsController SkillsetDefinitionsController { get; set; } = null!;

        [Inject]
        public IAuthController AuthController { get; set; } = null!;

        [Inject]
        public NavigationManager NavigationManager { get; set; } = null!;

        /// <summary>
        /// Every controller call passes this value, so all data shown belongs to this user; it
        /// stays 0 when the query has no userId.
        /// </summary>
        [Parameter, SupplyParameterFromQuery(Name = "userId")]
        public int UserId { get; set; }

        SimpleTable<SkillsetDefinitionSettingsUi> _table = null!;
        SkillsetEditModal _editModal = null!;
        /// <summary>
        /// CreateItem sets this to a fresh, empty instance and EditItem sets it to the definition
        /// fetched from the server, each before opening the modal.
        /// </summary>
        SkillsetDefinitionSettingsUiExt _selectedSkillset = null!;
        private UserSkillsModel[] _userSkills = Array.Empty<UserSkillsModel>();
        /// <summary>
        /// True only while ExportSkillsMatrix runs; it is reset after the try/catch, so it clears
        /// on failure too.
        /// </summary>
        private bool _isExporting = false;
        private SkillsetUpdatePolicyUi _policy = null!;
        /// <summary>
        /// Stays at its previous value (false at first) when the current user has no UserId or the
        /// check fails.
        /// </summary>
        private bool _isCurrentUserAuthorizer = false;

        private async Task CreateItem()
        {
            _selectedSkillset = new SkillsetDefinitionSettingsUiExt();
            await _editModal?.OpenDialog();
        }

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            // Both loads run concurrently, and each catches its own exceptions, so a failure in
            // one does not stop the other from finishing.
            await Task.WhenAll(LoadUserSkills(), LoadPolicy());
        }

        private async Task LoadPolicy()
        {
            try
            {
                // The policy is fetched before the authorizer check, so if this call throws, the
                // check is skipped.
                _policy = await SkillsetDefinitionsController.GetSkillsetUpdatePolicy(UserId);
                var currentUser = await AuthController.CurrentUserInfo();
                if (currentUser.UserId.HasValue)
                {
                    _isCurrentUserAuthorizer = await SkillsetDefinitionsController.IsSkillsetUpdateAuthorizer(UserId, currentUser.UserId.Value);
                }
            }
            catch (Exception ex)
            {
                await JsHelper.ToastError(Js, $"Failed to load skillset update policy: {ex.Message}");
                // On first load a failed fetch leaves _policy null, so the form gets an empty
                // policy; if only the user lookup or authorizer check failed, the fetched policy
                // is kept.
                _policy ??= new SkillsetUpdatePolicyUi();
            }
        }

        private async Task SavePolicy()
        {
            // FormBase toasts the success or, when this throws, the error, and blocks a second
            // submit while the save runs.
            // The saved policy returned by the controller replaces the edited one, so the form
            // shows whatever the server stored.
            _policy = await SkillsetDefinitionsController.SaveSkillsetUpdatePolicy(UserId, _policy);
            // The authorizer status is queried again after the save so it reflects the policy now
            // stored.
            var currentUser = await AuthController.CurrentUserInfo();
            if (currentUser.UserId.HasValue)
            {
                _isCurrentUserAuthorizer = await SkillsetDefinitionsController.IsSkillsetUpdateAuthorizer(UserId, currentUser.UserId.Value);
            }
        }

        private void ViewUpdateRequests()
        {
            // Navigates to the update-requests page for the same user.
            NavigationManager.NavigateTo(UrlInfo.BuildUrl(
                Control.UserAccountPolicySettings_SkillsetUpdateRequests,
                UserId));
        }

        private async Task LoadUserSkills()
        {
            try
            {
                // On failure the list is reset to empty rather than kept from an earlier load.
                _userSkills = await SkillsetDefinitionsController.GetUserSkills(UserId);
            }
            catch (Exception ex)
            {
                await JsHelper.ToastError(Js, $"Failed to load user skills: {ex.Message}");
                _userSkills = Array.Empty<UserSkillsModel>();
            }
        }

        private async Task DeleteItem(int id)
        {
            try
            {
                // Check if skillset has assignments
                var assignmentCount = await SkillsetDefinitionsController.GetSkillsetAssignmentCount(UserId, id);
                
                string confirmMessage;
                // With assignments the count fills the localized template, e.g. a count of 3 is
                // formatted into the DeleteSkillsetWithAssignments text; otherwise the plain
                // DeleteConfirm text is used.
                if (assignmentCount > 0)
                {
                    confirmMessage = string.Format(LocalizationHelper.Localize<SettingList>(this, "DeleteSkillsetWithAssignments"), assignmentCount);
                }
                else
                {
                    confirmMessage = LocalizationHelper.Localize<SettingList>(this, "DeleteConfirm");
                }

                if (await JsHelper.ConfirmYesNo(Js, confirmMessage))
                {
                    // Even after the user confirms, a skillset with assignments is not deleted;
                    // only an unassigned one reaches DeleteSkillsetDefinition.
                    if (assignmentCount > 0)
                    {
                        // Show error message if there are assignments
                        await JsHelper.ToastError(Js, LocalizationHelper.Localize<SettingList>(this, "CannotDeleteSkillsetWithAssignments"));
                        return;
                    }

                    await SkillsetDefinitionsController.DeleteSkillsetDefinition(UserId, id);
                    // The table is reloaded before the success toast so the deleted row is gone
                    // when it appears.
                    await _table?.Reload(true);
                    await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize<SettingList>(this, "SkillsetDeletedSuccessfully"));
                }
            }
            catch (Exception ex)
            {
                // Covers failures from the count lookup, the delete and the reload alike, showing
                // the raw exception message.
                await JsHelper.ToastError(Js, ex.Message);
            }
        }

        private async Task EditItem(int id)
        {
            try
            {
                // If the fetch throws, the modal is not opened and the previous selection stays in
                // place.
                _selectedSkillset = await SkillsetDefinitionsController.GetSkillsetDefinition(UserId, id);
                await _editModal?.OpenDialog();
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(Js, ex);
            }
        }

        private async Task OnSkillsetUpdated(SkillsetDefinitionSettingsUiExt updatedSkillset)
        {
            await LoadUserSkills();
            // The updated skillset argument is not used; only the user skills are refreshed, and
            // the selection is cleared for the next create or edit.
            _selectedSkillset = null;
        }

        /// <summary>
        /// Handler for when User Skills are changed by the UserSkillsList component
        /// </summary>
        private async Task OnUserSkillsChanged(UserSkillsModel[] updatedUserSkills)
        {
            // The array from the child component is taken as is, with no server call unless
            // re-rendering fails.
            _userSkills = updatedUserSkills;
            try
            {
                StateHasChanged();
            }
            catch (Exception ex)
            {
                await JsHelper.ToastError(Js, $"Error updating user skills: {ex.Message}");
                // Reload from server if there's an error
                await LoadUserSkills();
            }
        }

        /// <summary>
        /// Public method to refresh both skillset definitions table and user skills
        /// </summary>
        public async Task RefreshAllData()
        {
            try
            {
                // The table reloads first; if it throws, the user skills are not reloaded and only
                // the error toast shows.
                await _table?.Reload(true);
                await LoadUserSkills();
                StateHasChanged();
            }
            catch (Exception ex)
            {
                await JsHelper.ToastError(Js, $"Error refreshing data: {ex.Message}");
            }
        }

        public async Task ExportSkillsMatrix()
        {
            try
            {
                _isExporting = true;
                var data = await SkillsetDefinitionsController.ExportSkillsMatrix(UserId);
                // A null or empty result is reported as NoDataFound instead of saving an empty
                // file.
                if (data != null && data.Any())
                {
                    // The bytes are handed to CommonJs.SaveAs under the fixed file name
                    // Skills_Matrix.xlsx.
                    await CommonJs.SaveAs("Skills_Matrix.xlsx", data);
                    await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize<SettingList>(this, "SkillsMatrixExportedSuccessfully"));
                }
                else
                {
                    // The localized text is wrapped in an Exception because ErrorHelper.ToastError
                    // takes an exception here, as it does for real failures.
                    await ErrorHelper.ToastError(Js, new Exception(LocalizationHelper.Localize<SettingList>(this, "NoDataFound")));
                }
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(Js, ex);
            }
            _isExporting = false;
        }
    }
}
