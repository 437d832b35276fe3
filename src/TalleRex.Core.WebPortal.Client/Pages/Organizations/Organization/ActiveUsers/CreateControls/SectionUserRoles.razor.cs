using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Components.Alert;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles;
using static TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.CreateControls;

public partial class SectionUserRoles
{
    /// <summary>Every user role that can be selected.</summary>
    [Parameter] public UserRoleReferenceUi[] Items { get; set; } = [];
    [Parameter] public bool Disabled { get; set; }

    /// <summary>
    /// The roles that are currently selected - not the dropdown's formatted text, so the control does not have to parse its own output back.
    /// </summary>
    [Parameter] public IReadOnlyList<int> SelectedIds { get; set; } = [];
    /// <summary>
    /// These ids were matched automatically. They decide the automatic and removed-by-hand badges
    /// and the matched hint.
    /// </summary>
    [Parameter] public int[] MatchedIds { get; set; } = [];
    [Parameter] public UserRoleMatchExplanationUi[] Explanations { get; set; } = [];
    [Parameter] public Dictionary<int, string> ServiceLevelNames { get; set; } = new();

    /// <summary>Reports the new selection.</summary>
    [Parameter] public EventCallback<IReadOnlyList<int>> SelectedIdsChanged { get; set; }

    [Parameter] public List<UserRoleConflictUi> Conflicts { get; set; } = new();

    /// <summary>The resolved folder permission per folder - drives the hint that the folders get different rights.</summary>
    [Parameter] public List<UserRoleFolderPermissionUi> FolderPermissions { get; set; } = new();

    /// <summary>Conflicts that cannot be resolved automatically - they keep their warning look until a value has been chosen.</summary>
    [Parameter] public HashSet<string> UnresolvedKeys { get; set; } = new();

    /// <summary>Conflicts that were resolved automatically but whose value should be checked - no choice is required.</summary>
    [Parameter] public HashSet<string> AdvisoryKeys { get; set; } = new();
    [Parameter] public List<UserRoleWarning> Warnings { get; set; } = new();

    private DropdownSelectorItem<int>[] _items = [];
    private SelectionReason[] _reasons = [];

    protected override void OnParametersSet()
    {
        // Manual-only roles get a suffix in the dropdown text only. The value stays the role id,
        // so the selection is unaffected.
        _items = Items
            .OrderBy(r => r.Name)
            .Select(r => new DropdownSelectorItem<int>(
                r.Id,
                r.IsManualOnly ? r.Name + " (" + LocalizationHelper.Localize<SectionUserRoles>(this, "ManualOnly") + ")" : r.Name ?? string.Empty))
            .ToArray();
        // The reasons depend on SelectedIds, MatchedIds, Explanations and Items, so they are
        // rebuilt on every parameter change and never cached across renders.
        _reasons = BuildReasons();
    }

    /// <summary>
    /// Why each adopted role was adopted and what it conditioned on - or that the worker removed it by hand. Each role keeps its OWN
    /// conditions next to its own badge, so the shared default and a role that adds its group directory conditions to it do not run
    /// together into one misleading line.
    /// </summary>
    private SelectionReason[] BuildReasons()
    {
        HashSet<int> selected = SelectedIds.ToHashSet();
        HashSet<int> matched = MatchedIds.ToHashSet();
        // Grouping before ToDictionary keeps duplicate role ids in Items from throwing. The first
        // name wins.
        Dictionary<int, string> names = Items
            .GroupBy(r => r.Id)
            .ToDictionary(g => g.Key, g => g.First().Name ?? string.Empty);
        // The same guard applies to explanations: with duplicate UserRoleId entries, only the
        // first explanation is shown.
        Dictionary<int, UserRoleMatchExplanationUi> explanations = Explanations
            .GroupBy(e => e.UserRoleId)
            .ToDictionary(g => g.Key, g => g.First());

        // Joins a role's own matched conditions, e.g. two conditions become "A = x, B = y". A role
        // without an explanation gets an empty string, which the markup hides.
        string ConditionsOf(int id) =>
            explanations.TryGetValue(id, out UserRoleMatchExplanationUi? e)
                ? string.Join(", ", e.MatchedOn.Select(c =>
                    LocalizationHelper.Localize<UserRoleConditionType>(c.ConditionType) + " = " + UserRoleMatchText.ConditionValue(c, LocalizationHelper.Localize<SectionUserRoles>(this, "DefaultLocation"))))
                : string.Empty;

        List<SelectionReason> reasons = new();

        // Matched roles come first, whether or not they are still selected. A matched role the
        // worker deselected stays listed with a "removed by hand" badge instead of vanishing. Ids
        // with no entry in Items are skipped, since there is no name to show.
        foreach (int id in matched.Where(names.ContainsKey).OrderBy(id => names[id], StringComparer.OrdinalIgnoreCase))
        {
            reasons.Add(selected.Contains(id)
                ? new SelectionReason(names[id], LocalizationHelper.Localize<SectionUserRoles>(this, "Badge_Automatic"), "badge-info", ConditionsOf(id))
                : new SelectionReason(names[id], LocalizationHelper.Localize<SectionUserRoles>(this, "Badge_RemovedByHand"), "badge-secondary", ConditionsOf(id)));
        }

        // Only roles that were selected but not matched land here. No match explains them, so they
        // carry no conditions.
        foreach (int id in selected.Where(id => !matched.Contains(id) && names.ContainsKey(id)).OrderBy(id => names[id], StringComparer.OrdinalIgnoreCase))
        {
            reasons.Add(new SelectionReason(names[id], LocalizationHelper.Localize<SectionUserRoles>(this, "Badge_ByHand"), "badge-secondary", string.Empty));
        }

        return reasons.ToArray();
    }

    /// <summary>
    /// A view-only row holding one role's name, badge text, badge CSS class and its own conditions.
    /// </summary>
    private sealed record SelectionReason(string Name, string BadgeText, string BadgeClass, string Conditions);

    /// <summary>Turns the structured warning into its localized sentence.</summary>
    private string WarningText(UserRoleWarning warning) => warning.Kind switch
    {
        UserRoleWarningKind.NotMicrosoft365User => LocalizationHelper.LocalizeFormat<SectionUserRoles>(this, "Warn_NotMicrosoft365", new object[] { warning.RoleName, CategoryList(warning.Categories) }),
        UserRoleWarningKind.SharePointWithoutLicense => LocalizationHelper.LocalizeFormat<SectionUserRoles>(this, "Warn_SharePointNoLicense", new object[] { warning.RoleName }),
        UserRoleWarningKind.MailboxWithoutLicense => LocalizationHelper.LocalizeFormat<SectionUserRoles>(this, "Warn_MailboxNoLicense", new object[] { warning.RoleName }),
        UserRoleWarningKind.LicenseNotAvailable => LocalizationHelper.LocalizeFormat<SectionUserRoles>(this, "Warn_LicenseUnavailable", new object[] { warning.RoleName, warning.LicenseName ?? string.Empty }),
        _ => string.Empty
    };

    private string CategoryList(UserRoleMicrosoft365Category categories)
    {
        List<string> parts = new();
        // The categories are checked in a fixed order, so the list reads the same for any flag
        // combination. A value with none of these flags yields an empty string.
        if (categories.HasFlag(UserRoleMicrosoft365Category.Licenses))
        {
            parts.Add(LocalizationHelper.Localize<SectionUserRoles>(this, "Category_Licenses"));
        }
        if (categories.HasFlag(UserRoleMicrosoft365Category.ExchangeOnline))
        {
            parts.Add(LocalizationHelper.Localize<SectionUserRoles>(this, "Category_ExchangeOnline"));
        }
        if (categories.HasFlag(UserRoleMicrosoft365Category.Microsoft365Groups))
        {
            parts.Add(LocalizationHelper.Localize<SectionUserRoles>(this, "Category_Microsoft365Groups"));
        }
        if (categories.HasFlag(UserRoleMicrosoft365Category.SharePoint))
        {
            parts.Add(LocalizationHelper.Localize<SectionUserRoles>(this, "Category_SharePoint"));
        }
        return string.Join(", ", parts);
    }

    /// <summary>
    /// The new ids are passed straight up. This control keeps no selection of its own, so
    /// SelectedIds only changes once the parent sets it again.
    /// </summary>
    private Task OnSelectionChanged(IReadOnlyList<int> values) => SelectedIdsChanged.InvokeAsync(values);

    /// <summary>
    /// A shared folder conflict names its folder, so "Shared folder" stops being a generic word next to several conflicting boxes.
    /// </summary>
    private string ConflictTitle(UserRoleConflictUi conflict)
    {
        if (conflict.Kind is UserRoleSettingKindUi.SharePoint)
        {
            return LocalizationHelper.LocalizeFormat<SectionUserRoles>(
                this,
                "Conflict_SharePoint",
                new object[] { conflict.DisplayName ?? string.Empty });
        }

        // A shared folder conflict gets the folder-specific title only when it carries a name.
        // Without one it falls through to the generic field title.
        if (conflict.Field == "SharedFoldersPermission" && !string.IsNullOrEmpty(conflict.DisplayName))
        {
            return LocalizationHelper.LocalizeFormat<SectionUserRoles>(this, "Conflict_SharedFolder", new object[] { conflict.DisplayName });
        }

        // The resource key is built from the field name, so each conflicting Field needs a
        // matching "Field_" entry.
        return LocalizationHelper.Localize<SectionUserRoles>(this, "Field_" + conflict.Field);
    }

    private string ConflictSentence(UserRoleConflictUi conflict)
    {
        // Each role's requested value becomes its own clause, and the clauses are joined with "; "
        // into one sentence.
        IEnumerable<string> parts = conflict.Values.Select(v =>
            LocalizationHelper.LocalizeFormat<SectionUserRoles>(this, "ConflictRoleAsks", new object[] { v.RoleName ?? string.Empty, FormatValue(conflict, v.Value) }));
        return LocalizationHelper.LocalizeFormat<SectionUserRoles>(this, "ConflictSentence", new object[] { string.Join("; ", parts) });
    }

    /// <summary>
    /// Identifiers become names - a conflict listing service level ids instead of what they are is not resolvable by anyone.
    /// </summary>
    private string FormatValue(UserRoleConflictUi conflict, string value)
    {
        // An empty or whitespace value means that role asks for nothing, shown as "none" rather
        // than a blank.
        if (string.IsNullOrWhiteSpace(value))
        {
            return LocalizationHelper.Localize<SectionUserRoles>(this, "Value_None");
        }

        switch (conflict.Field)
        {
            case "ServiceLevelId":
                // The level shows by name only when the value parses and ServiceLevelNames knows
                // it. Otherwise the raw id is shown rather than dropping the value.
                return int.TryParse(value, out int levelId) && ServiceLevelNames.TryGetValue(levelId, out string? levelName)
                    ? levelName
                    : LocalizationHelper.LocalizeFormat<SectionUserRoles>(this, "Value_Id", new object[] { value });
            case "MailboxType":
                // IsDefined guards the cast, so an unknown number never reaches Localize as an
                // undefined enum value.
                return int.TryParse(value, out int mailboxType) && Enum.IsDefined(typeof(ExchangeAccountType), mailboxType)
                    ? LocalizationHelper.Localize((ExchangeAccountType)mailboxType)
                    : LocalizationHelper.LocalizeFormat<SectionUserRoles>(this, "Value_Id", new object[] { value });
            // These identifiers have no name lookup here, so they are shown as labelled ids.
            case "DeclaimerId":
            case "EmailSignatureId":
            case "ReplySignatureId":
            case "DeviceProfileOverride":
                return LocalizationHelper.LocalizeFormat<SectionUserRoles>(this, "Value_Id", new object[] { value });
            default:
                return value;
        }
    }
}
