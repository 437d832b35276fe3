/*
 * Routed page for editing one member's skill levels and certifications. The userIdentifier query
 * value picks the member and the userId query value scopes every data call. Initialization loads
 * every skillset and certification, confirms the member exists, then builds one row per skillset
 * by merging in the member's saved skills, so skillsets the member lacks show at level None. Level
 * edits and skill removals only change these local rows until SaveChanges sends the whole row
 * array. Adding or removing a certification goes to the server at once, then reloads
 * certifications and skills, refreshes the selector and both tables, and rewrites the model's
 * skill data and summary.
 */
using BlazorComponentBus;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.SkillsetDefinitionsPolicy.Components;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Client.Shared.Skillset;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Components.Tabs;
using TalleRex.Core.WebPortal.Controllers.ConnectWise;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Settings.SkillsetDefinitions;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.SkillsetDefinitionsPolicy;

[Authorize]
[Authorize(Policy = "AccessToPolicies")]
[Route("/settings/policies/skillset-definition-policy/edit")]
public partial class EditUserSkills : ComponentBase
{
    /// <summary>
    /// Certification id chosen in the selector, kept as text. Empty means nothing is chosen;
    /// AddCertification parses it and clears it after a successful assignment.
    /// </summary>
    private string _selectedCertificationValue = string.Empty;

    /// <summary>
    /// Member record being edited. It is created locally with no skills when the lookup for
    /// existing skills throws, and its email and names are overwritten from the member list.
    /// </summary>
    private UserSkillsModel? _userSkillsModel;
    /// <summary>
    /// Every skillset definition; it fixes which rows exist, because rows are rebuilt from it
    /// rather than from the member's saved skills.
    /// </summary>
    private SkillsetDefinitionSettingsUi[]? _allSkillsets;
    private CertificationUi[]? _allCertifications;
    /// <summary>
    /// One row per skillset, in _allSkillsets order, holding the levels that SaveChanges sends; an
    /// edit must reach this array to be saved.
    /// </summary>
    private UserSkillAssignmentUi[]? _userSkills;
    /// <summary>
    /// Rebuilt from _userSkills each time the rows are rebuilt; RemoveSkill looks rows up here and
    /// UpdateSelectedUserSkillsData copies it into the model.
    /// </summary>
    private List<UserSkillAssignmentUi> _assignedSkills = [];
    /// <summary>
    /// Certifications the member holds, as returned by the server; replaced wholesale on each load
    /// and emptied when a load fails.
    /// </summary>
    private List<UserCertificationAssignmentUi> _assignedCertifications = [];
    /// <summary>
    /// Component references stay null until the markup binds them, which is why each reload below
    /// is guarded by a null check.
    /// </summary>
    private CertificationSelector? _certificationSelector;
    private ISimpleTable? _skillsTable;
    private ISimpleTable? _certificationsTable;
    private EditUserSkillsPageTabs _selectedTab;
    /// <summary>
    /// Cleared in the finally block of initialization, so it is reset even when loading fails or
    /// the page navigates away.
    /// </summary>
    private bool _isLoading;
    private bool _isSaving;

    /// <summary>
    /// Passed as the first argument of every controller call and into the return URL.
    /// </summary>
    [Parameter, SupplyParameterFromQuery(Name = "userId")] public int UserId { get; set; }
    /// <summary>
    /// Identifier of the member being edited; an empty value stops initialization before anything
    /// is loaded.
    /// </summary>
    [Parameter, SupplyParameterFromQuery(Name = "userIdentifier")] public string UserIdentifier { get; set; } = string.Empty;

    [Inject] public NavigationManager NavigationManager { get; set; }
    [Inject] public IJSRuntime Js { get; set; }
    [Inject] public ISkillsetDefinitionsController SkillsetDefinitionsController { get; set; } = null!;
    [Inject] public IConnectWiseController ConnectWiseController { get; set; } = null!;

    /// <summary>
    /// Recomputed on each read from the current certification list, so assignments with ids 4 and 9
    /// yield [4, 9], and later reloads are reflected without extra bookkeeping.
    /// </summary>
    private int[] _assignedCertificationIds => _assignedCertifications.Select(c => c.CertificationId).ToArray();

    /// <summary>
    /// Loads in a fixed order: reference data, then the member lookup, then saved skills, then
    /// certifications. Any exception outside the inner skills lookup is shown as a toast and sends
    /// the user back.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();

        // If no UserIdentifier is provided, redirect back
        if (string.IsNullOrEmpty(UserIdentifier))
        {
            await JsHelper.ToastError(Js, LocalizationHelper.Localize<EditUserSkills>(this, "UserIdentifierRequired"), timeout: 5000);
            NavigateBack();
            return;
        }

        _isLoading = true;

        try
        {
            // Load all skillsets and certifications
            _allSkillsets = await SkillsetDefinitionsController.GetSkillsetDefinitions(UserId);
            _allCertifications = await SkillsetDefinitionsController.GetCertifications(UserId);

            // Get all members to find the specific member
            var members = await ConnectWiseController.GetAllSystemMembersLight(UserId);
            // Matching is by exact identifier; the matched member also supplies the email and
            // names copied onto the model below.
            var matchingMember = members.FirstOrDefault(m => 
                m.Identifier == UserIdentifier);

            if (matchingMember == null)
            {
                await JsHelper.ToastError(Js, LocalizationHelper.Localize<EditUserSkills>(this, "UserNotFound"), timeout: 5000);
                NavigateBack();
                return;
            }

            // Try to load existing skills, but don't fail if none exist
            try 
            {
                // Any exception here, not only a missing record, falls back to an empty model, so
                // the page still shows every skillset at None.
                _userSkillsModel = await SkillsetDefinitionsController.GetUserSkillsByMemberIdentifier(UserId, UserIdentifier);
            }
            catch
            {
                // No existing skills, create default model
                _userSkillsModel = new UserSkillsModel
                {
                    Identifier = UserIdentifier,
                    Skills = []
                };
            }

            // When either value is null, no rows are built and certifications are not loaded,
            // leaving _userSkills null so SaveChanges refuses to save.
            if (_userSkillsModel != null && _allSkillsets != null)
            {
                // Sync user data from member
                _userSkillsModel.Email = matchingMember.Email ?? "";
                _userSkillsModel.FirstName = matchingMember.FirstName ?? "";
                _userSkillsModel.LastName = matchingMember.LastName ?? "";

                // Build _userSkills array with all skillsets, combining existing data
                var skillsList = new List<UserSkillAssignmentUi>();
                // Example: with skillsets A, B and C and a saved skill only for B, this yields
                // three rows. A and C get level None, source Manual, no certification and no
                // override, while B keeps its saved values.
                foreach (var skillset in _allSkillsets)
                {
                    // If the saved skills hold more than one entry for a skillset, the first one
                    // wins.
                    var existingSkill = _userSkillsModel.Skills.FirstOrDefault(s => s.SkillsetDefinitionId == skillset.Id);
                    skillsList.Add(new UserSkillAssignmentUi
                    {
                        UserIdentifier = _userSkillsModel.Identifier,
                        SkillsetDefinitionId = skillset.Id,
                        SkillsetName = skillset.Name ?? "",
                        Level = existingSkill?.Level ?? SkillLevelUi.None,
                        Source = existingSkill?.Source ?? SkillSourceTypeUi.Manual,
                        CertificationId = existingSkill?.CertificationId,
                        CertificationName = existingSkill?.CertificationName,
                        IsCertificateOverrided = existingSkill?.IsCertificateOverrided ?? false
                    });
                }
                _userSkills = [.. skillsList];
                // Both collections start from the same rows; RemoveSkill searches _assignedSkills
                // while SaveChanges reads _userSkills.
                _assignedSkills = [.. _userSkills];

                // Load user certifications
                await LoadUserCertifications();
            }
        }
        catch (Exception ex)
        {
            // Also reached when LoadUserCertifications rethrows, so a failed certification load
            // aborts the page as well.
            await JsHelper.ToastError(Js, $"Error loading user skills: {ex.Message}", timeout: 5000);
            NavigateBack();
        }
        finally
        {
            _isLoading = false;
        }
    }

    /// <summary>
    /// Returns to the skillset definitions policy page for the same UserId; used after a save, a
    /// cancel and a failed load.
    /// </summary>
    private void NavigateBack()
    {
        NavigationManager.NavigateTo(
            UrlInfo.BuildUrl(Control.UserAccountPolicySettings_SkillsetDefinitionsPolicy, userId: UserId));
    }

    /// <summary>
    /// Synchronous refresh used after a local level reset; it makes no server call.
    /// </summary>
    private void UpdateSelectorStates()
    {
        _certificationSelector?.Reload();
        StateHasChanged();
    }

    /// <summary>
    /// Awaiting the delay makes the method yield, so Blazor can render the reloaded certification
    /// state before the selector reloads its options.
    /// </summary>
    private async Task UpdateSelectorsAfterCertificationChange()
    {
        // Yield briefly before reloading the selector
        await Task.Delay(1);
        _certificationSelector?.Reload();
        StateHasChanged();
    }

    /// <summary>
    /// Does nothing when there is no model. On failure it empties the list and rethrows, leaving
    /// the caller to report the error.
    /// </summary>
    private async Task LoadUserCertifications()
    {
        if (_userSkillsModel != null)
        {
            try
            {
                var certifications = await SkillsetDefinitionsController.GetUserCertifications(UserId, _userSkillsModel.Identifier);
                _assignedCertifications = [.. certifications];
            }
            catch (Exception)
            {
                // If loading fails, initialize with empty list and let the caller report it
                _assignedCertifications = [];
                throw;
            }
        }
    }

    /// <summary>
    /// Local only: the level becomes None in both collections and nothing is sent until
    /// SaveChanges; the row itself stays in the list.
    /// </summary>
    private async Task RemoveSkill(int skillsetDefinitionId)
    {
        var skill = _assignedSkills.FirstOrDefault(s => s.SkillsetDefinitionId == skillsetDefinitionId);
        // An unknown id only shows a warning; nothing else changes.
        if (skill == null)
        {
            await JsHelper.ToastWarning(Js, LocalizationHelper.Localize<EditUserSkills>(this, "SkillNotFound"), timeout: 5000);
            return;
        }

        // Reset the level to None (local change only)
        skill.Level = SkillLevelUi.None;
        
        // Also update the level in the _userSkills array directly
        var originalSkill = _userSkills?.FirstOrDefault(s => s.SkillsetDefinitionId == skillsetDefinitionId);
        if (originalSkill != null)
        {
            originalSkill.Level = SkillLevelUi.None;
        }
        
        // Update selector states immediately
        UpdateSelectorStates();
        
        StateHasChanged();
        
        // Safely reload skills table
        if (_skillsTable != null)
        {
            // Both tables reload after the state change so they render the None level.
            await _skillsTable?.Reload(true);
        }
        
        // Safely reload certifications table
        if (_certificationsTable != null)
        {
            await _certificationsTable?.Reload(true);
        }
    }

    /// <summary>
    /// Writes the new level to the passed row and mirrors it onto the _userSkills row with the same
    /// skillset id, so the array that SaveChanges sends carries the change.
    /// </summary>
    private async Task OnSkillLevelChanged(UserSkillAssignmentUi skill, SkillLevelUi newLevel)
    {
        try
        {
            skill.Level = newLevel;
            
            var originalSkill = _userSkills?.FirstOrDefault(s => s.SkillsetDefinitionId == skill.SkillsetDefinitionId);
            if (originalSkill != null)
            {
                originalSkill.Level = skill.Level;
            }
            StateHasChanged();
        }
        catch (Exception ex)
        {
            await JsHelper.ToastError(Js, ex.Message, timeout: 5000);
        }
    }

    /// <summary>
    /// Sends the full row array, including rows at None, so the server receives a level for every
    /// skillset. On success it navigates away; on failure it stays on the page and shows the error.
    /// </summary>
    private async Task SaveChanges()
    {
        // _userSkills is null when initialization built no rows.
        if (_userSkillsModel is null || _userSkills is null)
        {
            await JsHelper.ToastError(Js, LocalizationHelper.Localize<EditUserSkills>(this, "No_User_Selected"), timeout: 5000);
            return;
        }

        _isSaving = true;

        try
        {
            await SkillsetDefinitionsController.UpdateUserSkills(UserId, _userSkillsModel.Identifier, _userSkills);
            await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize<EditUserSkills>(this, "User_Skills_Updated_Successfully"), timeout: 5000);
            NavigateBack();
        }
        catch (Exception ex)
        {
            await JsHelper.ToastError(Js, ex.Message, timeout: 5000);
        }
        finally
        {
            _isSaving = false;
        }
    }

    private void Cancel() => NavigateBack();

    /// <summary>
    /// Unlike level edits, a certification is assigned on the server immediately; the reloads that
    /// follow pick up any skillsets the server assigned with it.
    /// </summary>
    private async Task AddCertification()
    {
        // An empty selection, or a value that fails int.TryParse such as non-numeric text, is
        // ignored without any message.
        if (string.IsNullOrEmpty(_selectedCertificationValue) || _userSkillsModel is null)
            return;

        if (!int.TryParse(_selectedCertificationValue, out int certificationId))
            return;

        try
        {
            await SkillsetDefinitionsController.AssignCertificationToUser(UserId, _userSkillsModel.Identifier, certificationId);
            
            // Reload user certifications
            await LoadUserCertifications();
            
            // Reload user skills since skillsets from certification were automatically assigned
            await ReloadUserSkills();
            
            // Cleared only after the assignment and the certification reload succeed, so a failure
            // keeps the selection for a retry.
            _selectedCertificationValue = string.Empty;
            
            // Update selectors after reloading certifications
            await UpdateSelectorsAfterCertificationChange();
            
            // Safely reload tables
            if (_certificationsTable != null)
            {
                await _certificationsTable.Reload(true);
            }
            
            if (_skillsTable != null)
            {
                await _skillsTable.Reload(true);
            }
            
            // The model update after this toast works from the freshly rebuilt rows.
            await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize<EditUserSkills>(this, "Certification_Added_Successfully"), timeout: 5000);
            
            // Update _userSkillsModel with new skill assignments
            UpdateSelectedUserSkillsData();
        }
        catch (Exception ex)
        {
            await JsHelper.ToastError(Js, ex.Message, timeout: 5000);
        }
    }

    /// <summary>
    /// Asks for confirmation first; declining changes nothing, and a confirmed removal runs the
    /// same reload sequence as AddCertification.
    /// </summary>
    private async Task RemoveCertification(int certificationId)
    {
        if (_userSkillsModel is null)
            return;

        try
        {
            var confirmed = await JsHelper.ConfirmYesNo(Js, LocalizationHelper.Localize<EditUserSkills>(this, "ConfirmRemoveCertification"));
            if (confirmed)
            {
                await SkillsetDefinitionsController.RemoveCertificationFromUser(UserId, _userSkillsModel.Identifier, certificationId);
                
                // Reload user certifications
                await LoadUserCertifications();
                
                // Reload user skills since skillsets from removed certification were automatically removed from user
                await ReloadUserSkills();
                
                // Update selectors after reloading certifications
                await UpdateSelectorsAfterCertificationChange();
                
                // Safely reload tables
                if (_certificationsTable != null)
                {
                    await _certificationsTable.Reload(true);
                }
                
                if (_skillsTable != null)
                {
                    await _skillsTable.Reload(true);
                }
                
                await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize<EditUserSkills>(this, "Certification_Removed_Successfully"), timeout: 5000);
                
                // Update _userSkillsModel with new skill assignments
                UpdateSelectedUserSkillsData();
            }
        }
        catch (Exception ex)
        {
            await JsHelper.ToastError(Js, ex.Message, timeout: 5000);
        }
    }

    /// <summary>
    /// Replaces the model's saved skills with the server's, then rebuilds every row the same way
    /// initialization does, so unsaved local level edits are replaced by server values.
    /// </summary>
    private async Task ReloadUserSkills()
    {
        if (_userSkillsModel != null)
        {
            try
            {
                // Load updated skills from server (which includes auto-assigned skillsets)
                var updatedUserSkills = await SkillsetDefinitionsController.GetUserSkillsByMemberIdentifier(UserId, _userSkillsModel.Identifier);
                _userSkillsModel.Skills = updatedUserSkills.Skills;
                
                // Rebuild the complete _userSkills array with all skillsets, showing updated skill levels
                if (_allSkillsets != null)
                {
                    var skillsList = new List<UserSkillAssignmentUi>();
                    foreach (var skillset in _allSkillsets)
                    {
                        var existingSkill = _userSkillsModel.Skills.FirstOrDefault(s => s.SkillsetDefinitionId == skillset.Id);
                        skillsList.Add(new UserSkillAssignmentUi
                        {
                            UserIdentifier = _userSkillsModel.Identifier,
                            SkillsetDefinitionId = skillset.Id,
                            SkillsetName = skillset.Name ?? "",
                            Level = existingSkill?.Level ?? SkillLevelUi.None,
                            Source = existingSkill?.Source ?? SkillSourceTypeUi.Manual,
                            CertificationId = existingSkill?.CertificationId,
                            CertificationName = existingSkill?.CertificationName,
                            IsCertificateOverrided = existingSkill?.IsCertificateOverrided ?? false
                        });
                    }
                    _userSkills = [.. skillsList];
                    _assignedSkills = [.. _userSkills];
                }
            }
            catch (Exception ex)
            {
                // Errors are shown here and not rethrown, so callers carry on with the previous
                // rows.
                await JsHelper.ToastError(Js, ex.Message, timeout: 5000);
            }
        }
    }

    /// <summary>
    /// Runs after a certification change, once the rows have been rebuilt, so the model matches
    /// what the tables show.
    /// </summary>
    private void UpdateSelectedUserSkillsData()
    {
        if (_userSkillsModel != null)
        {
            _userSkillsModel.Skills = _assignedSkills.ToArray();
            // Only rows above None appear. For example, rows Firewall at None and Routing at some
            // level give just "Routing: " followed by that level's name, and with no levels set
            // the summary is empty.
            _userSkillsModel.SkillsSummary = string.Join(", ", _assignedSkills
                .Where(s => s.Level != SkillLevelUi.None)
                .Select(s => $"{s.SkillsetName}: {s.Level}"));
        }
    }
}
