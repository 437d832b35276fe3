/*
 * A Blazor component for editing a scheduling group's member list. Before it offers members it
 * narrows them to system members whose email matches an active peer. On initialization it loads
 * that filtered list into AllMembers, drops group members missing from it and fetches average
 * skill scores for those that remain. The render tree shows a multi-select picker with an Add
 * button, then a selectable table of current members with a Delete button. Adding and removing
 * rebuild the SchedulingGroupMembers array and push it to the parent through
 * SchedulingGroupMembersChanged, and Reload and ReloadWithPeerFiltering let a parent refresh the
 * picker and table.
 */
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.ConnectWise;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.SchedulingGroups;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.SchedulingGroupsPolicy.Components
{
    public class MembersList : ComponentBase
    {
        /// <summary>
        /// Used only to build the icon CSS classes for the Add and Delete buttons.
        /// </summary>
        [Inject] private IconsService I { get; set; }

        [Inject] private IConnectWiseController ConnectWiseController { get; set; }
        [Inject] private ISchedulingGroupsController SchedulingGroupsController { get; set; }
        [Inject] private ISkillsetDefinitionsController SkillsetDefinitionsController { get; set; }
        [Inject] private IPeersController PeersController { get; set; }
        [Inject] private IJSRuntime Js { get; set; }
        [Inject] private IStringLocalizer<MembersList> Loc { get; set; }

        [Parameter] public required int UserId { get; set; }
        /// <summary>
        /// Adding and removing replace this array rather than changing it in place, then raise
        /// SchedulingGroupMembersChanged with the new array. Distribution factors, skill scores and
        /// names are written onto the member objects themselves.
        /// </summary>
        [Parameter] public SchedulingGroupMemberLiteUi[] SchedulingGroupMembers { get; set; } = [];
        [Parameter] public EventCallback<SchedulingGroupMemberLiteUi[]> SchedulingGroupMembersChanged { get; set; }

        [Parameter] public bool ShowDistributionFactor { get; set; } = true;

        [Parameter] public bool HideIfGridEmpty { get; set; } = false;

        [Parameter] public bool SkillBasedSchedulingEnabled { get; set; }

        /// <summary>
        /// Holds null until the first LoadFilteredMembers completes, and the render tree shows a
        /// spinner while it is null.
        /// </summary>
        private SchedulingGroupMemberLiteUi[]? AllMembers { get; set; }

        private MembersSelector? _selector;

        /// <summary>
        /// Identifiers chosen in the picker but not yet added; the Add button is disabled while
        /// this is empty.
        /// </summary>
        private string[] _toBeAdded = [];

        /// <summary>
        /// Rows ticked in the table, waiting for Delete; the Delete button is disabled while this
        /// is empty.
        /// </summary>
        private SchedulingGroupMemberLiteUi[] _toBeRemoved = [];

        /// <summary>
        /// Captured when the table renders, so it stays null before the first render or while
        /// HideIfGridEmpty hides the grid. Reload therefore uses null-conditional calls.
        /// </summary>
        private ISimpleTable? _table;

        /// <summary>
        /// The order matters: RemoveInactiveMembers needs AllMembers from the first step, and skill
        /// scores are fetched afterwards so that only the members that remain are queried.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await LoadFilteredMembers();

            // Remove any inactive members from the current scheduling group
            await RemoveInactiveMembers();

            // Load average skill scores for members
            await LoadAverageSkillScores();

            await base.OnInitializedAsync();
        }

        private async Task LoadFilteredMembers()
        {
            // The system member list is fetched on every call, so a later ReloadWithPeerFiltering
            // filters the full list again and a member dropped earlier comes back once its peer
            // is active.
            var systemMembers = (await ConnectWiseController.GetAllSystemMembersLight(UserId)).ToArray();

            var peers = await PeersController.GetPeersAll(UserId, false);
            // Only peers whose status is Active count; peers with any other status leave their
            // system members out of AllMembers.
            var activePeers = peers.Where(p => p.StatusId == UserStatusUi.Active).ToList();
            var activePeerEmails = activePeers
                .Select(p => p.Email?.ToLowerInvariant())
                .Where(e => !string.IsNullOrEmpty(e))
                .ToHashSet();

            // System members with no email can never match a peer, so they are left out of
            // AllMembers.
            AllMembers = systemMembers.Where(m => !string.IsNullOrEmpty(m.Email) && activePeerEmails.Contains(m.Email.ToLowerInvariant())).ToArray();
        }

        private async Task RemoveInactiveMembers()
        {
            // Without AllMembers there is nothing to compare against, and an empty group has
            // nothing to remove.
            if (SchedulingGroupMembers is null || !SchedulingGroupMembers.Any() || AllMembers is null)
            {
                return;
            }

            var activeMemberIdentifiers = AllMembers.Select(m => m.Identifier).ToHashSet();
            var filteredMembers = SchedulingGroupMembers.Where(member => activeMemberIdentifiers.Contains(member.Identifier)).ToArray();

            // The callback is raised only when at least one member was dropped. For example, five
            // members with one absent from AllMembers leave four, and the parent is notified once.
            if (filteredMembers.Length != SchedulingGroupMembers.Length)
            {
                SchedulingGroupMembers = filteredMembers;
                
                if (SchedulingGroupMembersChanged.HasDelegate)
                {
                    await SchedulingGroupMembersChanged.InvokeAsync(SchedulingGroupMembers);
                }
            }
        }

        private async Task LoadAverageSkillScores()
        {
            // An empty group skips the server call entirely.
            if (SchedulingGroupMembers == null || SchedulingGroupMembers.Length == 0)
                return;

            try
            {
                // Get member IDs for the current scheduling group members
                var memberIds = SchedulingGroupMembers.Select(m => m.Identifier).ToArray();
                
                // Load average skill scores using SchedulingGroupsController
                var averageSkillScores = await SchedulingGroupsController.GetAverageSkillScores(memberIds, 30);
                
                // Update member records with average skill scores
                foreach (var member in SchedulingGroupMembers)
                {
                    // A member absent from the result gets null, which the table shows as a dash.
                    // The score is written onto the same objects held in SchedulingGroupMembers.
                    member.AverageSkillScore = averageSkillScores.TryGetValue(member.Identifier, out var score) ? score : null;
                }
            }
            catch
            {
                // Silently continue if skill scores cannot be loaded
            }
        }

        /// <summary>
        /// A lazy sequence that is rebuilt each time it is enumerated. Each pass copies the email
        /// and names from the matching AllMembers entry onto the group member object, and a member
        /// with no match is returned unchanged. It is null while either source is null.
        /// </summary>
        private IEnumerable<SchedulingGroupMemberLiteUi>? Members
        {
            get
            {
                if (SchedulingGroupMembers is null || AllMembers is null)
                {
                    return null;
                }

                // Each member is matched by a linear search through AllMembers, so a pass costs
                // group size times list size.
                return SchedulingGroupMembers.Select(member => {
                    var fullMemberData = AllMembers.FirstOrDefault(all => all.Identifier == member.Identifier);
                    if (fullMemberData is not null)
                    {
                        // Populate missing member details
                        member.Email = fullMemberData.Email;
                        member.LastName = fullMemberData.LastName;
                        member.FirstName = fullMemberData.FirstName;
                        // Note: DistributionFactor and AverageSkillScore are preserved from the original member
                    }
                    return member;
                });
            }
        }

        /// <summary>
        /// Reloads the members table and the members selector.
        /// </summary>
        public void Reload()
        {
            // Both references exist only after the first render, and the selector reference is set
            // only after it has rendered.
            _table?.Reload(true);
            _selector?.Reload();
        }

        /// <summary>
        /// Re-applies the active peers filter, reloads and re-renders.
        /// </summary>
        public async Task ReloadWithPeerFiltering()
        {
            // Only AllMembers is refreshed here; SchedulingGroupMembers is left as it is, because
            // RemoveInactiveMembers is not called.
            await LoadFilteredMembers();
            Reload();
            StateHasChanged();
        }

        private async Task AddSelection()
        {
            try
            {
                // The picker's own member list is used. It falls back to empty when the picker has
                // not been captured, in which case nothing is added.
                var allMembers = _selector?.Members ?? [];

                // Identifiers are mapped back to member objects in selection order, and any
                // identifier not found in the picker's list is dropped.
                var selectedMembers = _toBeAdded
                    .Select(id => allMembers.FirstOrDefault(member => member?.Identifier == id))
                    .Where(member => member is not null)
                    .Cast<SchedulingGroupMemberLiteUi>()
                    .ToArray();

                // Skill-based scheduling validation: check if selected members have skills
                if (SkillBasedSchedulingEnabled)
                {
                    // Each selected member is checked with its own server call, one after another.
                    var membersWithoutSkills = new List<SchedulingGroupMemberLiteUi>();
                    
                    foreach (var member in selectedMembers)
                    {
                        try
                        {
                            var userSkills = await SkillsetDefinitionsController.GetUserSkillsByMemberIdentifier(UserId, member.Identifier);
                            
                            if (userSkills?.Skills == null || !userSkills.Skills.Any())
                            {
                                membersWithoutSkills.Add(member);
                            }
                        }
                        catch
                        {
                            // If we can't get skills, assume member has no skills
                            membersWithoutSkills.Add(member);
                        }
                    }
                    
                    // A single member without skills blocks the whole addition. Nothing is added
                    // and _toBeAdded is kept so the user can change the selection.
                    if (membersWithoutSkills.Any())
                    {
                        var memberNames = string.Join(", ", membersWithoutSkills.Select(m => m.FirstName + " " + m.LastName));
                        // The localized message is a format string whose placeholder receives the
                        // names joined with commas, for example "Ann Lee, Bo Kim".
                        await JsHelper.ToastError(Js, string.Format(Loc["SkillsValidationMsg"], memberNames), null, 5000);
                        return;
                    }
                }

                // Union keeps the existing members first and drops duplicates according to the
                // type's equality. Members already in the group are also passed to the picker as
                // disabled.
                SchedulingGroupMembers = (SchedulingGroupMembers ?? [])
                    .Union(selectedMembers)
                    .ToArray();

                if (SchedulingGroupMembersChanged.HasDelegate)
                {
                    await SchedulingGroupMembersChanged.InvokeAsync(SchedulingGroupMembers);
                }

                // The pending selection is cleared only after a successful add, and Reload then
                // refreshes both the picker and the table.
                _toBeAdded = [];

                Reload();
            }
            catch (Exception e)
            {
                // Any exception in the add path ends up here as an error toast, and whatever state
                // was set before the failure stays.
                await ErrorHelper.ToastError(Js, e, null, 5000);
            }
        }

        private void OnTableSelectionChanged(SchedulingGroupMemberLiteUi[] selectedItems)
        {
            // Stores the table's current selection, which enables the Delete button on the next
            // render.
            _toBeRemoved = selectedItems;
        }

        private async Task RemoveSelection()
        {
            // Members are compared by Identifier rather than by reference. For example, removing B
            // from A, B, C leaves A, C.
            SchedulingGroupMembers = SchedulingGroupMembers.Where(x => _toBeRemoved.All(p => p.Identifier != x.Identifier)).ToArray();

            if (SchedulingGroupMembersChanged.HasDelegate)
            {
                await SchedulingGroupMembersChanged.InvokeAsync(SchedulingGroupMembers);
            }

            // The pending removal is cleared so that the Delete button is disabled again after the
            // table reloads.
            _toBeRemoved = [];

            Reload();
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Nothing else renders until the filtered member list has loaded.
            if (AllMembers is null || Members is null)
            {
                builder.OpenComponent<Spinner>(0);
                builder.CloseComponent();
                return;
            }

            builder.OpenComponent<FormGroup>(1);
            builder.AddComponentParameter(2, "Class", "mb-3");
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(groupBuilder =>
            {
                if (SkillBasedSchedulingEnabled)
                {
                    groupBuilder.OpenElement(4, "div");
                    groupBuilder.AddAttribute(5, "class", "alert alert-warning mb-2");
                    groupBuilder.AddMarkupContent(6, "<i class=\"fas fa-exclamation-triangle\"></i> ");
                    groupBuilder.AddContent(7, LocalizationHelper.Localize(this, "SkillBasedScheduling_ValidationInfo", null));
                    groupBuilder.CloseElement();
                }

                groupBuilder.OpenComponent<MembersSelector>(8);
                groupBuilder.AddComponentParameter(9, "Class", "mb-3");
                groupBuilder.AddComponentParameter(10, "UserId", (int?)UserId);
                groupBuilder.AddComponentParameter(11, "Multiple", true);
                // The picker offers only the filtered active members.
                groupBuilder.AddComponentParameter(12, "Members", AllMembers);
                // Passing the current group as DisabledMembers greys out members who are already
                // in it. Enumerating Members here also copies names onto the group member objects.
                groupBuilder.AddComponentParameter(13, "DisabledMembers", Members);
                groupBuilder.AddComponentParameter(14, "SelectedValues", _toBeAdded);
                // Updating _toBeAdded through an EventCallback bound to this component re-renders
                // it, so the Add button's Disabled state follows the selection.
                groupBuilder.AddComponentParameter(15, "SelectedValuesChanged",
                    EventCallback.Factory.Create<string[]>(this, value => _toBeAdded = value));
                // The reference is stored so that Reload and AddSelection can reach the picker.
                groupBuilder.AddComponentReferenceCapture(16, value => _selector = (MembersSelector)value);
                groupBuilder.CloseComponent();

                groupBuilder.OpenComponent<Button>(18);
                groupBuilder.AddComponentParameter(19, "Style", ButtonStyle.Primary);
                // The button stays disabled until at least one member is picked.
                groupBuilder.AddComponentParameter(20, "Disabled", !_toBeAdded.Any());
                groupBuilder.AddComponentParameter(21, "OnClick", EventCallback.Factory.Create(this, AddSelection));
                groupBuilder.AddComponentParameter(22, "IconClass", I.Class(IconUi.Add, IconSize.Small));
                groupBuilder.AddAttribute(23, "ChildContent", (RenderFragment)(buttonBuilder =>
                    buttonBuilder.AddContent(24, LocalizationHelper.Localize(this, "Button_Add", null))));
                groupBuilder.CloseComponent();
            }));
            builder.CloseComponent();

            // && binds tighter than ||, so the grid is hidden only when HideIfGridEmpty is true
            // and the group is empty.
            if (!HideIfGridEmpty || Members != null && Members.Any())
            {
                builder.OpenComponent<FormGroup>(25);
                builder.AddAttribute(26, "ChildContent", (RenderFragment)(groupBuilder =>
                {
                    groupBuilder.OpenComponent<SimpleTable<SchedulingGroupMemberLiteUi>>(27);
                    // The table pulls a fresh snapshot of Members each time it loads data, so a
                    // Reload on it reflects the latest array.
                    groupBuilder.AddComponentParameter(28, "Data",
                        new Func<Task<SchedulingGroupMemberLiteUi[]>>(() => Task.FromResult(Members.ToArray())));
                    groupBuilder.AddComponentParameter(29, "ShowColumnVisibility", false);
                    groupBuilder.AddComponentParameter(30, "ShowInPanel", false);
                    groupBuilder.AddComponentParameter(31, "ShowPager", false);
                    groupBuilder.AddComponentParameter(32, "ShowPageSize", false);
                    // Row selection drives the Delete button through OnTableSelectionChanged.
                    groupBuilder.AddComponentParameter(33, "Selectable", true);
                    groupBuilder.AddComponentParameter(34, "OnSelectedChanged",
                        EventCallback.Factory.Create<SchedulingGroupMemberLiteUi[]>(this, OnTableSelectionChanged));
                    groupBuilder.AddAttribute(35, "Columns", (RenderFragment)(columnsBuilder =>
                    {
                        columnsBuilder.OpenComponent<SimpleColumn<SchedulingGroupMemberLiteUi>>(36);
                        columnsBuilder.AddComponentParameter(37, "Field",
                            (System.Linq.Expressions.Expression<Func<SchedulingGroupMemberLiteUi, object>>)(x => x.Email));
                        columnsBuilder.CloseComponent();

                        columnsBuilder.OpenComponent<SimpleColumn<SchedulingGroupMemberLiteUi>>(39);
                        columnsBuilder.AddComponentParameter(40, "Field",
                            (System.Linq.Expressions.Expression<Func<SchedulingGroupMemberLiteUi, object>>)(x => x.FirstName));
                        columnsBuilder.CloseComponent();

                        columnsBuilder.OpenComponent<SimpleColumn<SchedulingGroupMemberLiteUi>>(42);
                        columnsBuilder.AddComponentParameter(43, "Field",
                            (System.Linq.Expressions.Expression<Func<SchedulingGroupMemberLiteUi, object>>)(x => x.LastName));
                        columnsBuilder.CloseComponent();

                        if (ShowDistributionFactor)
                        {
                            columnsBuilder.OpenComponent<SimpleColumn<SchedulingGroupMemberLiteUi>>(44);
                            columnsBuilder.AddComponentParameter(45, "Title", LocalizationHelper.Localize(this, "DistributionFactor", null));
                            // The factor is limited to the range 0 to 2 and written straight onto
                            // the member object. No SchedulingGroupMembersChanged callback is
                            // raised for it, so the parent sees the change only through the shared
                            // object.
                            columnsBuilder.AddComponentParameter(46, "Template", (RenderFragment<SchedulingGroupMemberLiteUi>)(context => cellBuilder =>
                            {
                                cellBuilder.OpenComponent<NumberInput<double>>(47);
                                cellBuilder.AddComponentParameter(48, "Min", 0d);
                                cellBuilder.AddComponentParameter(49, "Max", 2d);
                                cellBuilder.AddComponentParameter(50, "Value", context.DistributionFactor);
                                cellBuilder.AddComponentParameter(51, "ValueChanged",
                                    EventCallback.Factory.Create<double>(this, value => context.DistributionFactor = value));
                                cellBuilder.CloseComponent();
                            }));
                            columnsBuilder.CloseComponent();
                        }

                        columnsBuilder.OpenComponent<SimpleColumn<SchedulingGroupMemberLiteUi>>(52);
                        columnsBuilder.AddComponentParameter(53, "Title", LocalizationHelper.Localize(this, "AverageSkillScore", null));
                        // Scores are shown with two decimals in the current culture, so 3.456
                        // displays as "3.46", and a missing score shows a dash.
                        columnsBuilder.AddComponentParameter(54, "Template", (RenderFragment<SchedulingGroupMemberLiteUi>)(context => cellBuilder =>
                            cellBuilder.AddContent(55, context.AverageSkillScore.HasValue ? context.AverageSkillScore.Value.ToString("F2") : "—")));
                        columnsBuilder.CloseComponent();
                    }));
                    // The reference is stored so that Reload can ask the table to fetch its data
                    // again.
                    groupBuilder.AddComponentReferenceCapture(56, value => _table = (SimpleTable<SchedulingGroupMemberLiteUi>)value);
                    groupBuilder.CloseComponent();

                    groupBuilder.OpenComponent<Button>(58);
                    groupBuilder.AddComponentParameter(59, "Style", ButtonStyle.Danger);
                    // The button stays disabled until at least one row is ticked.
                    groupBuilder.AddComponentParameter(60, "Disabled", !_toBeRemoved.Any());
                    groupBuilder.AddComponentParameter(61, "OnClick", EventCallback.Factory.Create(this, RemoveSelection));
                    groupBuilder.AddComponentParameter(62, "IconClass", I.Class(IconUi.Delete, IconSize.Small));
                    groupBuilder.AddAttribute(63, "ChildContent", (RenderFragment)(buttonBuilder =>
                        buttonBuilder.AddContent(64, LocalizationHelper.Localize(this, "Button_Delete", null))));
                    groupBuilder.CloseComponent();
                }));
                builder.CloseComponent();
            }
        }
    }
}
