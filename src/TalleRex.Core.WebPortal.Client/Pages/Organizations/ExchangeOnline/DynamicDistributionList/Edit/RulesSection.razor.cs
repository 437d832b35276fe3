/*
 * Lets a user pick which conditional attributes act as membership rules for the group held in
 * Model. On initialization, one rule per attribute is built from Model's current values, and those
 * with a non-empty value become the active list. The dropdown then offers every enum value not yet
 * active. Adding or deleting a rule changes only the active list and rebuilds the dropdown, and
 * Model stays untouched until PopulateModel copies the active values back into it.
 */
#pragma warning disable CS9113

using System.Linq;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.DynamicDistributionGroups;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.AspNetCore.Components;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.DynamicDistributionList.Edit;

public partial class RulesSection : ComponentBase
{
    /// <summary>
    /// Rules currently shown as active. SetList and GetConditionalValue both read this array, so
    /// each change to it is followed by SetList to keep the dropdown consistent.
    /// </summary>
    private MemberRule[] _memberRules = [];
    /// <summary>
    /// Fixed catalogue of one rule per attribute, built once from Model in OnInitialized.
    /// OnValueChanged draws from it, so a re-added attribute gets back the same rule instance
    /// together with whatever value that instance holds.
    /// </summary>
    private MemberRule[] _allRules = [];

    /// <summary>
    /// Dropdown choices, limited to attributes absent from _memberRules. The nullable item type
    /// matches the nullable argument that OnValueChanged receives.
    /// </summary>
    private DropdownItem<EODynamicDistributionGroupConditionalAttributes?>[] _attributesList =
        Array.Empty<DropdownItem<EODynamicDistributionGroupConditionalAttributes?>>();

    /// <summary>
    /// The parent must set this before OnInitialized runs, because InitializeRules reads its
    /// properties there; the null! initializer only satisfies nullability analysis.
    /// </summary>
    [Parameter, EditorRequired] public ExchangeOnlineDynamicDistributionGroupUi Model { get; set; } = null!;

    protected override void OnInitialized()
    {
        // ToArray runs the iterator once, so later changes to Model do not alter _allRules. For
        // example, with ConditionalCompany "X", ConditionalCustomAttribute3 "Y" and the rest null
        // or empty, _allRules holds 18 rules and _memberRules gets only the Company and Attribute3
        // rules.
        _allRules = InitializeRules().ToArray();
        _memberRules = _allRules.Where(r => !string.IsNullOrEmpty(r.Value)).ToArray();
        // Must follow the _memberRules assignment, because SetList excludes whatever attributes
        // that array holds.
        SetList();
        base.OnInitialized();
    }

    private void SetList()
    {
        // Starts from every value of the enum rather than from _allRules, and drops each value
        // that an active rule already uses.
        var unused = Enum.GetValues<EODynamicDistributionGroupConditionalAttributes>()
            .Where(e => !_memberRules.Select(m => m.Attribute).Contains(e));

        // Each item pairs an attribute with its localized label, in the order Enum.GetValues
        // returns.
        _attributesList = unused
            .Select(e => new DropdownItem<EODynamicDistributionGroupConditionalAttributes?>(e,
                LocalizationHelper.Localize(e))).ToArray();
    }

    /// <summary>
    /// Assigns all 18 conditional properties, so any attribute without an active rule is set to
    /// null. In the earlier example, Company becomes "X", ConditionalCustomAttribute3 becomes "Y"
    /// and all others become null; a property that started as an empty string and was not re-added
    /// comes back as null. Model reflects the user's edits only after this runs.
    /// </summary>
    public void PopulateModel()
    {
        Model.ConditionalCompany =
            GetConditionalValue(EODynamicDistributionGroupConditionalAttributes.Company);
        Model.ConditionalDepartment =
            GetConditionalValue(EODynamicDistributionGroupConditionalAttributes.Department);
        Model.ConditionalStateOrProvince =
            GetConditionalValue(EODynamicDistributionGroupConditionalAttributes.StateOrProvince);
        Model.ConditionalCustomAttribute1 =
            GetConditionalValue(EODynamicDistributionGroupConditionalAttributes.Attribute1);
        Model.ConditionalCustomAttribute2 =
            GetConditionalValue(EODynamicDistributionGroupConditionalAttributes.Attribute2);
        Model.ConditionalCustomAttribute3 =
            GetConditionalValue(EODynamicDistributionGroupConditionalAttributes.Attribute3);
        Model.ConditionalCustomAttribute4 =
            GetConditionalValue(EODynamicDistributionGroupConditionalAttributes.Attribute4);
        Model.ConditionalCustomAttribute5 =
            GetConditionalValue(EODynamicDistributionGroupConditionalAttributes.Attribute5);
        Model.ConditionalCustomAttribute6 =
            GetConditionalValue(EODynamicDistributionGroupConditionalAttributes.Attribute6);
        Model.ConditionalCustomAttribute7 =
            GetConditionalValue(EODynamicDistributionGroupConditionalAttributes.Attribute7);
        Model.ConditionalCustomAttribute8 =
            GetConditionalValue(EODynamicDistributionGroupConditionalAttributes.Attribute8);
        Model.ConditionalCustomAttribute9 =
            GetConditionalValue(EODynamicDistributionGroupConditionalAttributes.Attribute9);
        Model.ConditionalCustomAttribute10 =
            GetConditionalValue(EODynamicDistributionGroupConditionalAttributes.Attribute10);
        Model.ConditionalCustomAttribute11 =
            GetConditionalValue(EODynamicDistributionGroupConditionalAttributes.Attribute11);
        Model.ConditionalCustomAttribute12 =
            GetConditionalValue(EODynamicDistributionGroupConditionalAttributes.Attribute12);
        Model.ConditionalCustomAttribute13 =
            GetConditionalValue(EODynamicDistributionGroupConditionalAttributes.Attribute13);
        Model.ConditionalCustomAttribute14 =
            GetConditionalValue(EODynamicDistributionGroupConditionalAttributes.Attribute14);
        Model.ConditionalCustomAttribute15 =
            GetConditionalValue(EODynamicDistributionGroupConditionalAttributes.Attribute15);
    }

    private string? GetConditionalValue(EODynamicDistributionGroupConditionalAttributes attribute)
    {
        // Array.Find yields null when no active rule matches, and the null-conditional access then
        // returns null instead of throwing. If an attribute appeared twice, the first match would
        // win.
        return Array.Find(_memberRules, r => r.Attribute == attribute)?.Value;
    }

    /// <summary>
    /// StateOrProvince comes before Department here, unlike in PopulateModel. Rules are matched to
    /// properties only through the attribute argument, so this order affects only the initial order
    /// of _memberRules.
    /// </summary>
    private IEnumerable<MemberRule> InitializeRules()
    {
        yield return new MemberRule("ConditionalCompany", Model.ConditionalCompany,
            EODynamicDistributionGroupConditionalAttributes.Company);
        yield return new MemberRule("ConditionalStateOrProvince", Model.ConditionalStateOrProvince,
            EODynamicDistributionGroupConditionalAttributes.StateOrProvince);
        yield return new MemberRule("ConditionalDepartment", Model.ConditionalDepartment,
            EODynamicDistributionGroupConditionalAttributes.Department);
        yield return new MemberRule("ConditionalCustomAttribute1", Model.ConditionalCustomAttribute1,
            EODynamicDistributionGroupConditionalAttributes.Attribute1);
        yield return new MemberRule("ConditionalCustomAttribute2", Model.ConditionalCustomAttribute2,
            EODynamicDistributionGroupConditionalAttributes.Attribute2);
        yield return new MemberRule("ConditionalCustomAttribute3", Model.ConditionalCustomAttribute3,
            EODynamicDistributionGroupConditionalAttributes.Attribute3);
        yield return new MemberRule("ConditionalCustomAttribute4", Model.ConditionalCustomAttribute4,
            EODynamicDistributionGroupConditionalAttributes.Attribute4);
        yield return new MemberRule("ConditionalCustomAttribute5", Model.ConditionalCustomAttribute5,
            EODynamicDistributionGroupConditionalAttributes.Attribute5);
        yield return new MemberRule("ConditionalCustomAttribute6", Model.ConditionalCustomAttribute6,
            EODynamicDistributionGroupConditionalAttributes.Attribute6);
        yield return new MemberRule("ConditionalCustomAttribute7", Model.ConditionalCustomAttribute7,
            EODynamicDistributionGroupConditionalAttributes.Attribute7);
        yield return new MemberRule("ConditionalCustomAttribute8", Model.ConditionalCustomAttribute8,
            EODynamicDistributionGroupConditionalAttributes.Attribute8);
        yield return new MemberRule("ConditionalCustomAttribute9", Model.ConditionalCustomAttribute9,
            EODynamicDistributionGroupConditionalAttributes.Attribute9);
        yield return new MemberRule("ConditionalCustomAttribute10", Model.ConditionalCustomAttribute10,
            EODynamicDistributionGroupConditionalAttributes.Attribute10);
        yield return new MemberRule("ConditionalCustomAttribute11", Model.ConditionalCustomAttribute11,
            EODynamicDistributionGroupConditionalAttributes.Attribute11);
        yield return new MemberRule("ConditionalCustomAttribute12", Model.ConditionalCustomAttribute12,
            EODynamicDistributionGroupConditionalAttributes.Attribute12);
        yield return new MemberRule("ConditionalCustomAttribute13", Model.ConditionalCustomAttribute13,
            EODynamicDistributionGroupConditionalAttributes.Attribute13);
        yield return new MemberRule("ConditionalCustomAttribute14", Model.ConditionalCustomAttribute14,
            EODynamicDistributionGroupConditionalAttributes.Attribute14);
        yield return new MemberRule("ConditionalCustomAttribute15", Model.ConditionalCustomAttribute15,
            EODynamicDistributionGroupConditionalAttributes.Attribute15);
    }

    private void OnValueChanged(EODynamicDistributionGroupConditionalAttributes? attribute)
    {
        // A null selection adds nothing.
        if (attribute == null) return;
        // The rule is looked up in _allRules, so an attribute that has no rule there finds nothing
        // and is ignored.
        var newRule = Array.Find(_allRules, a => a.Attribute == attribute);
        if (newRule != null)
        {
            // Appends to the end of the list without a duplicate check; duplicates are kept out
            // only because the dropdown built by SetList offers unused attributes alone.
            _memberRules = _memberRules.Append(newRule).ToArray();

            // Rebuilds the dropdown so the attribute just added drops out of it, then requests a
            // re-render of the list and dropdown.
            SetList();
            StateHasChanged();
        }
    }

    private void DeleteRule(EODynamicDistributionGroupConditionalAttributes attribute)
    {
        // Removes every rule with this attribute, and an attribute not in the list leaves it
        // unchanged. Model keeps the old value until PopulateModel runs, which then writes null
        // for this attribute.
        _memberRules = _memberRules.Where(r => r.Attribute != attribute).ToArray();
        // Puts the removed attribute back in the dropdown. The rule still sits in _allRules, so
        // choosing the attribute again restores that same instance.
        SetList();
        StateHasChanged();
    }
}
