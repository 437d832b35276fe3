/*
 * Loads the organization's security groups and directory roles into sorted dropdown items and
 * keeps a second group list limited to the currently eligible groups. Each selection handler
 * stores the new values locally and reports them through the matching changed callback for two-way
 * binding. Changing the eligible groups also rebuilds the limited list and drops required groups
 * that are no longer eligible.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Controllers.Organizations.Azure.AzureSettings;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Azure.AzureSettings;

public partial class PimEligibleGroups
{
    // Org-level state
    private DropdownSelectorItem<string>[] _orgSecurityGroups = [];

    // Filtered to only groups in EligibleGroups
    private DropdownSelectorItem<string>[] _orgSecurityGroupsRequired = [];

    // Directory permission role names
    private DropdownSelectorItem<string>[] _directoryRoles = [];

    // Props from parent
    [Parameter, EditorRequired] public int OrgItemId { get; set; }
    /// <summary>
    /// Holds group object IDs, which are matched against each dropdown item's Key.
    /// </summary>
    [Parameter]
    public required string[] EligibleGroups { get; set; }
    [Parameter]
    public EventCallback<string[]> EligibleGroupsChanged { get; set; }

    [Parameter]
    public required string[] AuthorizationRequiredGroups { get; set; }
    [Parameter]
    public EventCallback<string[]> AuthorizationRequiredGroupsChanged { get; set; }

    [Parameter]
    public required string[] AuthorizationRequiredRoles { get; set; }
    [Parameter]
    public EventCallback<string[]> AuthorizationRequiredRolesChanged { get; set; }

    [Parameter]
    public bool Disabled { get; set; }

    [Inject] private IAzureSettingsGeneralController AzureSettingsGeneralController { get; set; } = default!;

    protected override async Task OnInitializedAsync()
    {
        // Groups must be loaded before FilterToEligible runs, because it searches
        // _orgSecurityGroups; in the reverse order the required list would stay empty.
        var allGroups = await AzureSettingsGeneralController.GetAllO365SecurityGroups(OrgItemId);

        _orgSecurityGroups = allGroups
            .OrderBy(g => g.DisplayName)
            .Select(g => new DropdownSelectorItem<string>(g.AzureObjectId, g.DisplayName))
            .ToArray();

        _orgSecurityGroupsRequired = FilterToEligible(EligibleGroups);

        var roles = await AzureSettingsGeneralController.GetAllO365DirectoryRoles(OrgItemId);

        _directoryRoles = roles
            .OrderBy(r => r.DisplayName)
            .Select(r => new DropdownSelectorItem<string>(r.RoleTemplateId, r.DisplayName))
            .ToArray();

        await base.OnInitializedAsync();
    }

    /// <summary>
    /// Keeps the order of eligibleIds, skips IDs with no loaded group and keeps duplicates.
    /// Example: IDs ["b","x","a"] with groups a and b give items [b, a].
    /// </summary>
    private DropdownSelectorItem<string>[] FilterToEligible(string[] eligibleIds) =>
        eligibleIds
            .Select(id => _orgSecurityGroups.FirstOrDefault(g => g.Key == id))
            .Where(g => g is not null)
            .Select(g => g!)
            .ToArray();

    private async Task OnGroupsChanged(IReadOnlyList<string> groupIds)
    {
        // Assigning locally lets the component use the new value without waiting for the parent to
        // pass it back.
        EligibleGroups = groupIds.ToArray();
        if (EligibleGroupsChanged.HasDelegate)
            await EligibleGroupsChanged.InvokeAsync(EligibleGroups);

        _orgSecurityGroupsRequired = FilterToEligible(EligibleGroups);

        // Keeps only required groups that are still eligible. Example: required [a, c] with
        // eligible now [a, b] leaves [a].
        var cleaned = AuthorizationRequiredGroups
            .Where(id => _orgSecurityGroupsRequired.Any(g => g.Key == id))
            .ToArray();

        // The filter only removes entries, so an unchanged length means nothing was removed and
        // the parent is not notified.
        if (cleaned.Length != AuthorizationRequiredGroups.Length)
        {
            AuthorizationRequiredGroups = cleaned;
            if (AuthorizationRequiredGroupsChanged.HasDelegate)
                await AuthorizationRequiredGroupsChanged.InvokeAsync(AuthorizationRequiredGroups);
        }
    }

    private async Task OnAuthRequiredGroupsChanged(IReadOnlyList<string> values)
    {
        AuthorizationRequiredGroups = values.ToArray();
        if (AuthorizationRequiredGroupsChanged.HasDelegate)
            await AuthorizationRequiredGroupsChanged.InvokeAsync(AuthorizationRequiredGroups);
    }

    private async Task OnAuthRequiredRolesChanged(IReadOnlyList<string> values)
    {
        // Roles are not checked against any other list, so any selection is passed straight on.
        AuthorizationRequiredRoles = values.ToArray();
        if (AuthorizationRequiredRolesChanged.HasDelegate)
            await AuthorizationRequiredRolesChanged.InvokeAsync(AuthorizationRequiredRoles);
    }
}
