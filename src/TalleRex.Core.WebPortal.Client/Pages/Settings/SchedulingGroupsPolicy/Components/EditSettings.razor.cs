/*
 * Loads, edits and saves the settings of one scheduling group for the user given by UserId. On
 * initialization, an Id of zero builds a new Contacts-type model, which PresetType can switch to
 * another type; any other Id fetches the existing group. Initialization then fills the lunch
 * interval choices and reads the policy test-mode flag. The change handlers keep ScheduleOwnerOnly
 * and SkillBasedScheduling from both being on, and reset the lunch fields whenever the type
 * changes. HandleSubmit first checks that every member has skills when skill-based scheduling is
 * on, then adds or updates the group and can navigate back to the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormGroups.CheckBoxList;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Client.Shared.Account;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Settings.SchedulingGroups;
using TalleRex.Core.WebPortal.Dto.SchedulingGroups;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using Newtonsoft.Json;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.SchedulingGroupsPolicy.Components
{
    public partial class EditSettings : ComponentBase
    {
        /// <summary>
        /// Holds the bot policy's test-mode setting; it is meaningful only while
        /// _policyTestModeLoaded is true.
        /// </summary>
        private bool _policyTestModeEnabled;
        /// <summary>
        /// Stays false when the policy request throws, so an unknown state can be told apart from a
        /// disabled one.
        /// </summary>
        private bool _policyTestModeLoaded;

        [Inject]
        protected ISchedulingGroupsController SchedulingGroupsController { get; set; }
        [Inject]
        protected ISkillsetDefinitionsController SkillsetDefinitionsController { get; set; }
        [Inject]
        protected ITalleRexPoliciesController PoliciesController { get; set; }
        [Inject]
        private IStringLocalizer<SchedulingGroupSettingsModelExt> Loc { get; set; }
        [Inject]
        public NavigationManager NavigationManager { get; set; }
        [Inject]
        private IJSRuntime Js { get; set; }
        [Parameter]
        public int Id { get; set; }
        [Parameter]
        public int UserId { get; set; }
        /// <summary>
        /// Pre-select a group type from the URL.
        /// </summary>
        [Parameter]
        public string PresetType { get; set; }

        public SchedulingGroupSettingsModelExt Model { get; set; } = new SchedulingGroupSettingsModelExt();

        /// <summary>
        /// True when the group itself or any of its tasks has at least one test-mode action.
        /// </summary>
        private bool HasTestModeActions =>
            Model.TestModeActions.Count > 0 || Model.GroupTasks.Any(t => t.TestModeActions.Count > 0);

        public bool IsLoading { get; set; }
        /// <summary>
        /// HandleSubmit reads IsSaveAndExitSubmit from this panel to decide whether to leave the
        /// page after saving.
        /// </summary>
        public SubmitButtonsPanel ButtonsPanel;
        public bool IsUpdating { get; set; }

        protected override async Task OnInitializedAsync()
        {
            IsLoading = true;

            try
            {
                // An Id of 0 means a new group, so nothing is fetched and UseAllBoards starts on.
                if (Id == 0)
                {
                    // If PresetType is null or not a valid enum name, TryParse fails and the type
                    // stays Contacts. A valid name goes through OnTypeChanged, so a Lunches preset
                    // also gets the lunch defaults.
                    Model = new SchedulingGroupSettingsModelExt { Type = SchedulingGroupSettingsType.Contacts, UseAllBoards = true };
                    // Pre-select group type from URL parameter
                    if (Enum.TryParse<SchedulingGroupSettingsType>(PresetType, out var preset))
                        OnTypeChanged(preset);
                }
                else
                {
                    Model = await SchedulingGroupsController.GetSchedulingGroup(UserId, Id);
                }

                InitLunchIntervalsDropdown();
                // This call swallows its own failures, so they never reach the toast below.
                await LoadPolicyTestModeState();

                await base.OnInitializedAsync();
            }
            catch (Exception e)
            {
                // If fetching the group fails, a toast shows for 5000 ms and Model keeps the value
                // it had before the throw.
                await ErrorHelper.ToastError(Js, e, Loc["Message_SettingsLoadingFailed"], 5000);
            }
            finally
            {
                IsLoading = false;
            }
        }

        private async Task LoadPolicyTestModeState()
        {
            try
            {
                var policy = await PoliciesController.GetBotPolicySettings(UserId);
                _policyTestModeEnabled = policy.SchedulingGroupTestMode;
                _policyTestModeLoaded = true;
            }
            catch
            {
                // Any exception, including a null policy result, leaves the flag unloaded instead
                // of failing page initialization.
                _policyTestModeLoaded = false;
            }
        }

        /// <summary>
        /// Values are minutes with localized labels; for example, 60 is shown with the "1 hour"
        /// text.
        /// </summary>
        private readonly List<DropdownItem<int?>> lunchIntervalsList = new List<DropdownItem<int?>>();
        /// <summary>
        /// This method appends rather than replaces, so it relies on being called only once per
        /// component instance.
        /// </summary>
        private void InitLunchIntervalsDropdown()
        {
            lunchIntervalsList.Add(new DropdownItem<int?>(15, Loc["15 min"]));
            lunchIntervalsList.Add(new DropdownItem<int?>(30, Loc["30 min"]));
            lunchIntervalsList.Add(new DropdownItem<int?>(45, Loc["45 min"]));
            lunchIntervalsList.Add(new DropdownItem<int?>(60, Loc["1 hour"]));
        }

        /// <summary>
        /// Turning this option on turns skill-based scheduling off; turning it off leaves the other
        /// option as it is.
        /// </summary>
        private void OnScheduleOwnerOnlyChanged(bool value)
        {
            Model.ScheduleOwnerOnly = value;
            if (value) Model.SkillBasedScheduling = false;
        }

        private void OnSkillBasedSchedulingChanged(bool value)
        {
            Model.SkillBasedScheduling = value;
            if (value) Model.ScheduleOwnerOnly = false;
        }

        /// <summary>
        /// A null type falls back to Contacts. The comparison below uses the original argument, so
        /// null also takes the else branch and clears the lunch fields.
        /// </summary>
        private void OnTypeChanged(SchedulingGroupSettingsType? type)
        {
            Model.Type = type ?? SchedulingGroupSettingsType.Contacts;
            if (type == SchedulingGroupSettingsType.Lunches)
            {
                // The Lunches defaults are a window from 11:00 to 16:30, slots every 15 minutes
                // and a 60-minute lunch.
                Model.LunchRangeStartTime = new DateTime(1, 1, 1, 11, 00, 00);
                Model.LunchRangeEndTime = new DateTime(1, 1, 1, 16, 30, 00);
                Model.LunchIntervalInMinutes = 15;
                Model.LunchDurationInMinutes = 60;
            }
            else
            {
                // Every non-lunch type clears all four lunch fields, so values left from an
                // earlier Lunches choice are not saved.
                Model.LunchRangeStartTime = null;
                Model.LunchRangeEndTime = null;
                Model.LunchIntervalInMinutes = null;
                Model.LunchDurationInMinutes = null;
            }
        }

        private void GoBack()
        {
            NavigationManager.NavigateTo(UrlInfo.BuildUrl(Control.SchedulingGroupsSettings_Index, UserId));
        }

        public async Task HandleSubmit()
        {
            try
            {
                IsUpdating = true;
                // The spinner is disposed when this block exits, including on the early return and
                // on exceptions.
                await using (await JsHelper.ShowSpinner(Js))
                {
                    if (Model != null)
                    {
                        // Members are checked only when skill-based scheduling is on and the list
                        // is non-empty; a null list yields null == true, which is false.
                        if (Model.SkillBasedScheduling && Model.SchedulingGroupMembers?.Any() == true)
                        {
                            var membersWithoutSkills = await ValidateMembersHaveSkills();
                            if (membersWithoutSkills.Any())
                            {
                                // Builds the list as "First Last, First Last" and passes it as the
                                // format argument of the localized message.
                                var names = string.Join(", ", membersWithoutSkills.Select(m => $"{m.FirstName} {m.LastName}"));
                                var errorMessage = Loc["SkillBasedScheduling_MembersWithoutSkills", names];
                                await JsHelper.ToastError(Js, errorMessage!, null, 5000);
                                // Returning here saves nothing, while finally still clears
                                // IsUpdating.
                                return;
                            }
                        }

                        // Model.Id, not the Id parameter, chooses between add and update. After an
                        // add, both hold the new id, so a second submit updates instead of adding
                        // again.
                        if (Model.Id == 0)
                        {
                            Model.Id = await SchedulingGroupsController.AddSchedulingGroup(UserId, Model);
                            Id = Model.Id;
                        }
                        else
                        {
                            await SchedulingGroupsController.UpdateSchedulingGroup(UserId, Model);
                        }

                        // Navigation is requested before the success toast is shown.
                        if (ButtonsPanel.IsSaveAndExitSubmit) GoBack();
                        await JsHelper.ToastSuccess(Js);
                    }
                }
            }
            catch (Exception ex)
            {
                // Skill lookups catch their own errors per member, so this mainly reports save and
                // spinner failures.
                await ErrorHelper.ToastError(Js, ex);
            }
            finally
            {
                IsUpdating = false;
            }
        }

        /// <summary>
        /// Looks up skills one member at a time, awaiting each call in turn. A member counts as
        /// lacking skills when the result or its list is null or empty, or when the lookup throws.
        /// With no members it returns an empty array.
        /// </summary>
        private async Task<SchedulingGroupMemberLiteUi[]> ValidateMembersHaveSkills()
        {
            var membersWithoutSkills = new List<SchedulingGroupMemberLiteUi>();
            if (Model?.SchedulingGroupMembers == null) return membersWithoutSkills.ToArray();
            foreach (var member in Model.SchedulingGroupMembers)
            {
                try
                {
                    var skills = await SkillsetDefinitionsController.GetUserSkillsByMemberIdentifier(
                        UserId, member.Identifier);
                    if (skills?.Skills == null || !skills.Skills.Any())
                        membersWithoutSkills.Add(member);
                }
                catch
                {
                    membersWithoutSkills.Add(member);
                }
            }
            return membersWithoutSkills.ToArray();
        }

        /// <summary>
        /// Each dictionary entry becomes one checkbox item, with the entry's value as the label and
        /// its key as the value, in the dictionary's enumeration order.
        /// </summary>
        private static CheckBoxListItem<TicketPriority>[] GetCheckboxList(Dictionary<TicketPriority, string> ticketPriorities)
        {
            return ticketPriorities.Select(p => new CheckBoxListItem<TicketPriority>() { Label = p.Value, Value = p.Key }).ToArray();
        }
    }
}
