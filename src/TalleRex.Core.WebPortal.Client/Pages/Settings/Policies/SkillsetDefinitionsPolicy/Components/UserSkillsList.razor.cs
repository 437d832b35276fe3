/*
 * Blazor component for managing which members have skill records: a member picker with an Add
 * button sits above a selectable table with per-row edit links and a Delete button. The member
 * list loads once at initialisation, and only members whose email matches an active peer are kept.
 * On each parameter set the incoming rows are copied, filled in with member email and names, given
 * fresh level counts, and filtered. Adding saves a None-level assignment for every skillset
 * definition, and removing deletes a member's skills after confirmation. Both then publish the new
 * list through UserSkillsChanged and reload the picker and the table.
 */
using System.Linq;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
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
using TalleRex.Core.WebPortal.Dto.Settings.SkillsetDefinitions;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.SkillsetDefinitionsPolicy.Components;

public class UserSkillsList : ComponentBase
{
    [Inject]
    private IconsService I { get; set; } = default!;
    
    [Inject]
    public IJSRuntime Js { get; set; } = default!;
    
    [Inject]
    public NavigationManager NavigationManager { get; set; } = default!;
    
    [Inject]
    public ISkillsetDefinitionsController SkillsetDefinitionsController { get; set; } = default!;
    
    [Inject]
    public IConnectWiseController ConnectWiseController { get; set; } = default!;
    
    [Inject]
    public IPeersController PeersController { get; set; } = default!;
    
    /// <summary>
    /// Passed as the first argument to every controller call and to the edit-page URL.
    /// </summary>
    [Parameter]
    public int UserId { get; set; }
    
    /// <summary>
    /// Source rows for the grid, copied into Users on every parameter set; because the copy holds
    /// the same objects, the email, name and count fields written later also change the caller's
    /// elements.
    /// </summary>
    [Parameter]
    public UserSkillsModel[] UserSkills { get; set; } = [];

    /// <summary>
    /// Receives the whole current list after each add or remove, not just the changed rows.
    /// </summary>
    [Parameter]
    public EventCallback<UserSkillsModel[]> UserSkillsChanged { get; set; }

    /// <summary>
    /// When true, the table and the Delete button are left out while Users is empty.
    /// </summary>
    [Parameter]
    public bool HideIfGridEmpty { get; set; }

    /// <summary>
    /// Stays null until LoadAllMembers finishes, which keeps the spinner showing; it becomes an
    /// empty array if loading fails.
    /// </summary>
    private Core.WebPortal.Dto.SchedulingGroups.SchedulingGroupMemberLiteUi[]? AllMembers;
    /// <summary>
    /// Working list shown in the table and passed to the picker as disabled members.
    /// </summary>
    private List<UserSkillsModel> Users = [];
    /// <summary>
    /// Identifiers picked in the selector, written back through SelectedValuesChanged.
    /// </summary>
    private string[] _toBeAdded = [];
    /// <summary>
    /// Rows ticked in the table, replaced on every selection change.
    /// </summary>
    private List<UserSkillsModel> _toBeRemoved = [];
    /// <summary>
    /// Both references are captured during rendering and are null before the first render, so every
    /// use is null-guarded.
    /// </summary>
    private UserSkillsSelector? _selector;
    private SimpleTable<UserSkillsModel>? _table;

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        // Blazor awaits this before the first OnParametersSetAsync, so AllMembers is already set,
        // or empty after a failure, when rows are first enriched.
        await LoadAllMembers();
    }

    protected override async Task OnParametersSetAsync()
    {
        await base.OnParametersSetAsync();
        if (UserSkills != null)
        {
            // A new list, so adding or removing rows does not touch the parameter array.
            Users = UserSkills.ToList();
            
            // Enrich each user with email/name from the PSA system members list
            if (AllMembers != null)
            {
                foreach (var user in Users)
                {
                    var match = AllMembers.FirstOrDefault(m => m.Identifier == user.Identifier);
                    if (match != null)
                    {
                        user.Email = match.Email;
                        user.FirstName = match.FirstName;
                        user.LastName = match.LastName;
                    }
                    // Counts are recomputed here because incoming rows may carry skills without
                    // up-to-date totals.
                    CalculateSkillCounts(user);
                }
            }

            // Rows left with no email and no names, for example identifiers not found in
            // AllMembers, are hidden; because PublishUsersAsync sends this filtered list, such
            // rows also drop out of the caller's array after the next add or remove.
            Users = Users.Where(u => 
                !string.IsNullOrWhiteSpace(u.Email) || 
                !string.IsNullOrWhiteSpace(u.FirstName) || 
                !string.IsNullOrWhiteSpace(u.LastName)
            ).ToList();
        }
        // Lets the picker pick up the new set of disabled members.
        _selector?.Reload();
    }

    private async Task LoadAllMembers()
    {
        try
        {
            // The two lookups run one after the other; if either throws, the catch below runs.
            var cwMembers = await ConnectWiseController.GetAllSystemMembersLight(UserId);
            var peers = await PeersController.GetPeersAll(UserId);
            var activePeerEmails = peers
                .Where(p => p.StatusId == Dto.Users.UserStatusUi.Active)
                .Select(p => p.Email?.ToLowerInvariant())
                .Where(e => !string.IsNullOrEmpty(e))
                .ToHashSet();

            // Members without an email can never match and are dropped.
            AllMembers = cwMembers
                .Where(m => !string.IsNullOrEmpty(m.Email) && activePeerEmails.Contains(m.Email.ToLowerInvariant()))
                .ToArray();
        }
        catch (Exception ex)
        {
            await JsHelper.ToastError(Js, "Failed to load members: " + ex.Message);
            // An empty array ends the spinner, so the page still renders with nothing to pick.
            AllMembers = [];
        }
    }

    private async Task AddSelection()
    {
        if (_toBeAdded == null || !_toBeAdded.Any() || AllMembers == null) return;

        try
        {
            // Definitions are fetched once and reused for every new member in this batch.
            var allSkillsets = await SkillsetDefinitionsController.GetSkillsetDefinitions(UserId);
            foreach (var identifier in _toBeAdded)
            {
                var member = AllMembers.FirstOrDefault(m => m.Identifier == identifier);
                // Identifiers missing from AllMembers, or already in Users, are skipped, so
                // picking a listed member again adds nothing.
                if (member != null && !Users.Any(u => u.Identifier == identifier))
                {
                    // One assignment per definition, all at None, e.g. three definitions give
                    // three None entries and all four counts stay 0.
                    var skills = allSkillsets.Select(s => new UserSkillAssignmentUi
                    {
                        UserIdentifier = identifier,
                        SkillsetDefinitionId = s.Id,
                        SkillsetName = s.Name ?? string.Empty,
                        Level = SkillLevelUi.None,
                        Source = SkillSourceTypeUi.ConnectWise
                    }).ToArray();

                    // Each member is saved before being added locally; if a later save throws, the
                    // members saved before it stay in Users, while _toBeAdded is kept and nothing
                    // is published.
                    await SkillsetDefinitionsController.UpdateUserSkills(UserId, identifier, skills);
                    
                    var userModel = new UserSkillsModel
                    {
                        Identifier = identifier,
                        Email = member.Email,
                        FirstName = member.FirstName,
                        LastName = member.LastName,
                        Skills = skills // Show 0 skills in the UI right away
                    };

                    CalculateSkillCounts(userModel);
                    Users.Add(userModel);
                }
            }
            // An empty selection disables the Add button on the next render.
            _toBeAdded = [];
            
            await PublishUsersAsync();
            
            StateHasChanged();
        }
        catch (Exception ex)
        {
            await JsHelper.ToastError(Js, "Failed to add users: " + ex.Message);
        }
    }

    private async Task RemoveSelection()
    {
        if (_toBeRemoved == null || !_toBeRemoved.Any()) return;

        try
        {
            // Nothing is deleted unless the user answers yes.
            var confirmed = await JsHelper.ConfirmYesNo(Js, LocalizationHelper.Localize(this, "DeleteConfirm"));
            if (!confirmed) return;

            // Works on a snapshot and deletes one member at a time; if a call throws, the rows
            // already deleted stay removed and the catch publishes that partial list.
            foreach (var user in _toBeRemoved.ToList())
            {
                await SkillsetDefinitionsController.DeleteUserSkills(UserId, user.Identifier);
                Users.RemoveAll(u => u.Identifier == user.Identifier);
            }
            
            // Clearing disables the Delete button on the next render.
            _toBeRemoved.Clear();

            await PublishUsersAsync();
            
            await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize(this, "UsersDeletedSuccessfully"));
            StateHasChanged();
        }
        catch (Exception ex)
        {
            await JsHelper.ToastError(Js, "Failed to remove users: " + ex.Message);
            await PublishUsersAsync();
            StateHasChanged();
        }
    }

    /// <summary>
    /// The caller is told first, then the picker and the table are reloaded from the same Users
    /// list.
    /// </summary>
    private async Task PublishUsersAsync()
    {
        await UserSkillsChanged.InvokeAsync(Users.ToArray());
        _selector?.Reload();
        if (_table != null) await _table.Reload(true);
    }

    private void EditUserSkills(UserSkillsModel user)
    {
        // Builds the edit page URL for this account, carrying the row's identifier as a query
        // parameter.
        var url = UrlInfo.BuildUrl(
            Control.UserAccountPolicySettings_SkillsetDefinitionsPolicy_EditUserSkills,
            UserId,
            null,
            null,
            new QueryParams { { QueryParam.UserIdentifier, user.Identifier } }
        );
        NavigationManager.NavigateTo(url);
    }

    private void OnTableSelectionChanged(IEnumerable<UserSkillsModel> selectedUsers)
    {
        _toBeRemoved = selectedUsers.ToList();
    }

    /// <summary>
    /// Public, so the counts can be refreshed from outside; a None level adds to no count, e.g.
    /// Beginner, Expert, Expert, None gives 1, 0, 0, 2.
    /// </summary>
    public void CalculateSkillCounts(UserSkillsModel user)
    {
        // With no skills, all four counts are reset rather than left at old values.
        if (user.Skills == null || user.Skills.Length == 0)
        {
            user.BeginnerCount = 0;
            user.IntermediateCount = 0;
            user.AdvancedCount = 0;
            user.ExpertCount = 0;
            return;
        }

        user.BeginnerCount = user.Skills.Count(s => s.Level == SkillLevelUi.Beginner);
        user.IntermediateCount = user.Skills.Count(s => s.Level == SkillLevelUi.Intermediate);
        user.AdvancedCount = user.Skills.Count(s => s.Level == SkillLevelUi.Advanced);
        user.ExpertCount = user.Skills.Count(s => s.Level == SkillLevelUi.Expert);
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Shows only the spinner until members have loaded.
        if (AllMembers == null || Users == null)
        {
            builder.OpenComponent<Spinner>(0);
            builder.CloseComponent();
            return;
        }

        builder.OpenComponent<FormGroup>(1);
        builder.AddComponentParameter(2, "Class", "mb-3");
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(group =>
        {
            group.OpenComponent<UserSkillsSelector>(4);
            group.AddComponentParameter(5, "Class", "mb-3");
            group.AddComponentParameter(6, "UserId", (int?)UserId);
            group.AddComponentParameter(7, "Multiple", true);
            group.AddComponentParameter(8, "Members", AllMembers);
            // Members already in the grid are disabled so they cannot be picked twice.
            group.AddComponentParameter(9, "DisabledMembers", (IEnumerable<UserSkillsModel>)Users);
            group.AddComponentParameter(10, "SelectedValues", _toBeAdded);
            // The callback only stores the value; because it is bound to this component, the
            // re-render after the event updates the Add button's Disabled state.
            group.AddComponentParameter(11, "SelectedValuesChanged", EventCallback.Factory.Create<string[]>(this, value => { _toBeAdded = value; }));
            group.AddComponentReferenceCapture(12, value => { _selector = (UserSkillsSelector)value; });
            group.CloseComponent();

            group.OpenComponent<Button>(14);
            group.AddComponentParameter(15, "Style", ButtonStyle.Primary);
            group.AddComponentParameter(16, "Disabled", !_toBeAdded.Any());
            group.AddComponentParameter(17, "OnClick", EventCallback.Factory.Create(this, AddSelection));
            group.AddComponentParameter(18, "IconClass", I.Class(IconUi.Add, IconSize.Small));
            group.AddAttribute(19, "ChildContent", (RenderFragment)(content =>
            {
                content.AddContent(20, LocalizationHelper.Localize(this, "Button_Add"));
            }));
            group.CloseComponent();
        }));
        builder.CloseComponent();

        // The grid shows when hiding is off or there is at least one row.
        if (!HideIfGridEmpty || (Users != null && Users.Any()))
        {
            builder.OpenComponent<FormGroup>(21);
            builder.AddAttribute(22, "ChildContent", (RenderFragment)(group =>
            {
                group.OpenComponent<SimpleTable<UserSkillsModel>>(23);
                // The table pulls a fresh snapshot of Users each time it loads, so a reload after
                // add or remove shows the current rows.
                group.AddComponentParameter(24, "Data", new Func<Task<UserSkillsModel[]>>(() => Task.FromResult(Users.ToArray())));
                group.AddComponentParameter(25, "ShowColumnVisibility", false);
                group.AddComponentParameter(26, "ShowInPanel", false);
                group.AddComponentParameter(27, "ShowPageSize", false);
                group.AddComponentParameter(28, "Selectable", true);
                group.AddComponentParameter(29, "OnSelectedChanged", EventCallback.Factory.Create<UserSkillsModel[]>(this, OnTableSelectionChanged));
                group.AddAttribute(30, "Columns", (RenderFragment)(columns =>
                {
                    // AddColumn uses two sequence numbers, or three with a title, so untitled
                    // columns start 3 apart and titled ones 4 apart to keep every number unique.
                    AddColumn(columns, 31, x => x.Email, null);
                    AddColumn(columns, 34, x => x.FirstName, null);
                    AddColumn(columns, 37, x => x.LastName, null);
                    AddColumn(columns, 40, x => x.BeginnerCount, LocalizationHelper.Localize(this, "Beginner"));
                    AddColumn(columns, 44, x => x.IntermediateCount, LocalizationHelper.Localize(this, "Intermediate"));
                    AddColumn(columns, 48, x => x.AdvancedCount, LocalizationHelper.Localize(this, "Advanced"));
                    AddColumn(columns, 52, x => x.ExpertCount, LocalizationHelper.Localize(this, "Expert"));

                    columns.OpenComponent<SimpleColumn<UserSkillsModel>>(56);
                    columns.AddComponentParameter(57, "Title", LocalizationHelper.Localize(this, "Actions"));
                    // Each row gets an edit link bound to that row's own model.
                    columns.AddComponentParameter(58, "ChildContent", (RenderFragment<UserSkillsModel>)(context => cell =>
                    {
                        cell.OpenComponent<LinkButton>(59);
                        cell.AddComponentParameter(60, "IconClass", "fas fa-edit");
                        cell.AddComponentParameter(61, "Title", LocalizationHelper.Localize(this, "EditSkills"));
                        cell.AddComponentParameter(62, "OnClick", EventCallback.Factory.Create(this, () => EditUserSkills(context)));
                        cell.CloseComponent();
                    }));
                    columns.CloseComponent();
                }));
                // Captured so PublishUsersAsync can make the table reload its data.
                group.AddComponentReferenceCapture(63, value => { _table = (SimpleTable<UserSkillsModel>)value; });
                group.CloseComponent();

                group.OpenComponent<Button>(65);
                group.AddComponentParameter(66, "Style", ButtonStyle.Danger);
                // Stays disabled until at least one row is ticked.
                group.AddComponentParameter(67, "Disabled", !_toBeRemoved.Any());
                group.AddComponentParameter(68, "OnClick", EventCallback.Factory.Create(this, RemoveSelection));
                group.AddComponentParameter(69, "IconClass", I.Class(IconUi.Delete, IconSize.Small));
                group.AddAttribute(70, "ChildContent", (RenderFragment)(content =>
                {
                    content.AddContent(71, LocalizationHelper.Localize(this, "Button_Delete"));
                }));
                group.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }

    /// <summary>
    /// The Title parameter is only set when a title is given, so the email and name columns get
    /// none from here.
    /// </summary>
    private static void AddColumn(RenderTreeBuilder builder, int sequence, Expression<Func<UserSkillsModel, object>> field, string? title)
    {
        builder.OpenComponent<SimpleColumn<UserSkillsModel>>(sequence);
        builder.AddComponentParameter(sequence + 1, "Field", field);
        if (title != null)
        {
            builder.AddComponentParameter(sequence + 2, "Title", title);
        }
        builder.CloseComponent();
    }
}
