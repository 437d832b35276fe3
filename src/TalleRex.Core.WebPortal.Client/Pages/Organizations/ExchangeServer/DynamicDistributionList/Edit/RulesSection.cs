/*
 * Lets a user choose which conditional attributes of a dynamic distribution group act as
 * membership rules, and edit the text of each rule. On initialization it builds one rule object
 * per conditional model property. Rules that already hold a non-empty value are shown as active,
 * and the remaining attributes are offered in a dropdown. Picking an attribute moves its rule into
 * the active set, and the trash button removes it; both actions rebuild the dropdown and
 * re-render. Text edits change only the rule objects, so the model stays untouched until a caller
 * invokes PopulateModel.
 */
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.DynamicDistributionGroups;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.DynamicDistributionList.Edit;

public class RulesSection : ComponentBase
{
    /// <summary>
    /// Read only in OnInitialized, so assigning a different model later does not refresh the rules;
    /// PopulateModel writes back into whatever instance is current.
    /// </summary>
    [Parameter, EditorRequired] public DynamicDistributionGroupUi Model { get; set; } = null!;

    /// <summary>
    /// Active rules in the order they were added. They are the same instances held in _allRules, so
    /// edits made through either array are visible in both.
    /// </summary>
    private MemberRule[] _memberRules = [];
    /// <summary>
    /// One rule per attribute, kept for the component's lifetime so a deleted rule can be re-added.
    /// A re-added rule shows its last typed text, because it is the same object.
    /// </summary>
    private MemberRule[] _allRules = [];
    /// <summary>
    /// Dropdown choices, which are the attributes not currently active; rebuilt by SetList after
    /// every add or delete.
    /// </summary>
    private DropdownItem<DynamicDistributionGroupConditionalAttributes?>[] _attributesList = [];

    protected override void OnInitialized()
    {
        // ToArray runs the iterator once, so each attribute gets exactly one rule instance,
        // holding the model values as they are at this moment.
        _allRules = InitializeRules().ToArray();
        // Example: Company "Sales" and every other property null gives one active rule, Company,
        // and the dropdown lists all the other attributes.
        _memberRules = _allRules.Where(r => !string.IsNullOrEmpty(r.Value)).ToArray();
        
        SetList();
        
        base.OnInitialized();
    }

    private void SetList()
    {
        // Works from the enum rather than from _allRules. An enum value without a matching rule
        // would still be listed, and choosing it is ignored by OnValueChanged.
        var attributesToShow = Enum.GetValues<DynamicDistributionGroupConditionalAttributes>()
            .Where(e => !_memberRules.Select(m => m.Attribute).Contains(e));
        _attributesList = attributesToShow.Select(e => new DropdownItem<DynamicDistributionGroupConditionalAttributes?>(e, e.Localize())).ToArray();
    }

    /// <summary>
    /// Must be called before the model is saved, because typing never updates Model. An attribute
    /// that is not active gets null. An active rule left blank passes on its current Value, which
    /// may be null or an empty string.
    /// </summary>
    public void PopulateModel()
    {
        Model.ConditionalCompany = GetConditionalValue(DynamicDistributionGroupConditionalAttributes.Company);
        Model.ConditionalDepartment = GetConditionalValue(DynamicDistributionGroupConditionalAttributes.Department);
        Model.ConditionalStateOrProvince = GetConditionalValue(DynamicDistributionGroupConditionalAttributes.StateOrProvince);

        Model.ConditionalCustomAttribute1 = GetConditionalValue(DynamicDistributionGroupConditionalAttributes.CustomAttribute1);
        Model.ConditionalCustomAttribute2 = GetConditionalValue(DynamicDistributionGroupConditionalAttributes.CustomAttribute2);
        Model.ConditionalCustomAttribute3 = GetConditionalValue(DynamicDistributionGroupConditionalAttributes.CustomAttribute3);
        Model.ConditionalCustomAttribute4 = GetConditionalValue(DynamicDistributionGroupConditionalAttributes.CustomAttribute4);
        Model.ConditionalCustomAttribute5 = GetConditionalValue(DynamicDistributionGroupConditionalAttributes.CustomAttribute5);
        Model.ConditionalCustomAttribute6 = GetConditionalValue(DynamicDistributionGroupConditionalAttributes.CustomAttribute6);
        Model.ConditionalCustomAttribute7 = GetConditionalValue(DynamicDistributionGroupConditionalAttributes.CustomAttribute7);
        Model.ConditionalCustomAttribute8 = GetConditionalValue(DynamicDistributionGroupConditionalAttributes.CustomAttribute8);
        Model.ConditionalCustomAttribute9 = GetConditionalValue(DynamicDistributionGroupConditionalAttributes.CustomAttribute9);
        Model.ConditionalCustomAttribute10 = GetConditionalValue(DynamicDistributionGroupConditionalAttributes.CustomAttribute10);
        Model.ConditionalCustomAttribute11 = GetConditionalValue(DynamicDistributionGroupConditionalAttributes.CustomAttribute11);
        Model.ConditionalCustomAttribute12 = GetConditionalValue(DynamicDistributionGroupConditionalAttributes.CustomAttribute12);
        Model.ConditionalCustomAttribute13 = GetConditionalValue(DynamicDistributionGroupConditionalAttributes.CustomAttribute13);
        Model.ConditionalCustomAttribute14 = GetConditionalValue(DynamicDistributionGroupConditionalAttributes.CustomAttribute14);
        Model.ConditionalCustomAttribute15 = GetConditionalValue(DynamicDistributionGroupConditionalAttributes.CustomAttribute15);
    }
    
    /// <summary>
    /// Linear search over the active rules; returns null when the attribute has no active rule.
    /// </summary>
    private string? GetConditionalValue(DynamicDistributionGroupConditionalAttributes attribute) => Array.Find(_memberRules, r => r.Attribute == attribute)?.Value;

    private IEnumerable<MemberRule> InitializeRules()
    {
        yield return new MemberRule(nameof(Model.ConditionalCompany), Model.ConditionalCompany, DynamicDistributionGroupConditionalAttributes.Company);
        yield return new MemberRule(nameof(Model.ConditionalStateOrProvince), Model.ConditionalStateOrProvince, DynamicDistributionGroupConditionalAttributes.StateOrProvince);
        yield return new MemberRule(nameof(Model.ConditionalDepartment), Model.ConditionalDepartment, DynamicDistributionGroupConditionalAttributes.Department);
        yield return new MemberRule(nameof(Model.ConditionalCustomAttribute1), Model.ConditionalCustomAttribute1, DynamicDistributionGroupConditionalAttributes.CustomAttribute1);
        yield return new MemberRule(nameof(Model.ConditionalCustomAttribute2), Model.ConditionalCustomAttribute2, DynamicDistributionGroupConditionalAttributes.CustomAttribute2);
        yield return new MemberRule(nameof(Model.ConditionalCustomAttribute3), Model.ConditionalCustomAttribute3, DynamicDistributionGroupConditionalAttributes.CustomAttribute3);
        yield return new MemberRule(nameof(Model.ConditionalCustomAttribute4), Model.ConditionalCustomAttribute4, DynamicDistributionGroupConditionalAttributes.CustomAttribute4);
        yield return new MemberRule(nameof(Model.ConditionalCustomAttribute5), Model.ConditionalCustomAttribute5, DynamicDistributionGroupConditionalAttributes.CustomAttribute5);
        yield return new MemberRule(nameof(Model.ConditionalCustomAttribute6), Model.ConditionalCustomAttribute6, DynamicDistributionGroupConditionalAttributes.CustomAttribute6);
        yield return new MemberRule(nameof(Model.ConditionalCustomAttribute7), Model.ConditionalCustomAttribute7, DynamicDistributionGroupConditionalAttributes.CustomAttribute7);
        yield return new MemberRule(nameof(Model.ConditionalCustomAttribute8), Model.ConditionalCustomAttribute8, DynamicDistributionGroupConditionalAttributes.CustomAttribute8);
        yield return new MemberRule(nameof(Model.ConditionalCustomAttribute9), Model.ConditionalCustomAttribute9, DynamicDistributionGroupConditionalAttributes.CustomAttribute9);
        yield return new MemberRule(nameof(Model.ConditionalCustomAttribute10), Model.ConditionalCustomAttribute10, DynamicDistributionGroupConditionalAttributes.CustomAttribute10);
        yield return new MemberRule(nameof(Model.ConditionalCustomAttribute11), Model.ConditionalCustomAttribute11, DynamicDistributionGroupConditionalAttributes.CustomAttribute11);
        yield return new MemberRule(nameof(Model.ConditionalCustomAttribute12), Model.ConditionalCustomAttribute12, DynamicDistributionGroupConditionalAttributes.CustomAttribute12);
        yield return new MemberRule(nameof(Model.ConditionalCustomAttribute13), Model.ConditionalCustomAttribute13, DynamicDistributionGroupConditionalAttributes.CustomAttribute13);
        yield return new MemberRule(nameof(Model.ConditionalCustomAttribute14), Model.ConditionalCustomAttribute14, DynamicDistributionGroupConditionalAttributes.CustomAttribute14);
        yield return new MemberRule(nameof(Model.ConditionalCustomAttribute15), Model.ConditionalCustomAttribute15, DynamicDistributionGroupConditionalAttributes.CustomAttribute15);
    }

    /// <summary>
    /// Handler for the dropdown. The chosen attribute drops out of the dropdown list, so the same
    /// rule cannot be appended twice this way.
    /// </summary>
    private void OnValueChanged(DynamicDistributionGroupConditionalAttributes? attribute)
    {
        // A null selection, such as the empty default the select is always given, adds nothing.
        if (!attribute.HasValue)
            return;
        // add rule
        var rule = Array.Find(_allRules, a => a.Attribute == attribute);
        if (rule == null)
            return; // if not found - do nothing
        // Appends the existing instance from _allRules, not a copy, so any earlier text for that
        // attribute comes back with it.
        _memberRules = _memberRules.Append(rule).ToArray();
        
        SetList();
        StateHasChanged();
    }

    private void DeleteRule(DynamicDistributionGroupConditionalAttributes attribute)
    {
        // Removes the rule only from the active set. On save, PopulateModel then writes null for
        // that attribute.
        _memberRules = _memberRules.Where(r => r.Attribute != attribute).ToArray();
        
        // Recomputes the dropdown so the deleted attribute can be picked again.
        SetList();
        StateHasChanged();
    }

    /// <summary>
    /// Each call site uses a fixed sequence number so Blazor can diff renders. The numbers must
    /// stay constant per call site and must not be computed at run time.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<CollapsedPanel>(0);
        // The header text is resolved through the localization helper on every render.
        builder.AddAttribute(1, "Header", (RenderFragment)(header => header.AddContent(2, this.Localize("Title.Rules"))));
        builder.AddAttribute(3, "Body", (RenderFragment)RenderBody);
        builder.CloseComponent();
    }

    private void RenderBody(RenderTreeBuilder builder)
    {
        builder.OpenComponent<EditorWithLabel>(4);
        builder.AddComponentParameter(5, "Label", this.Localize("AddRule"));
        builder.AddAttribute(6, "ChildContent", (RenderFragment)RenderRules);
        builder.CloseComponent();
    }

    private void RenderRules(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SelectInput<DynamicDistributionGroupConditionalAttributes?>>(7);
        // Always passes null, so after each pick the select returns to no selection instead of
        // showing the attribute just added.
        builder.AddComponentParameter(8, "Value", default(DynamicDistributionGroupConditionalAttributes?));
        builder.AddComponentParameter(9, "Items", _attributesList);
        builder.AddComponentParameter(10, "ValueChanged", EventCallback.Factory.Create<DynamicDistributionGroupConditionalAttributes?>(this, OnValueChanged));
        builder.AddComponentParameter(11, "class", "mb-3");
        builder.CloseComponent();

        // Each iteration reuses the same sequence numbers, which Blazor allows. With no key set,
        // diffing matches editors by position, so deleting a rule shifts the later editors up one
        // place.
        foreach (var rule in _memberRules)
        {
            builder.OpenComponent<EditorWithLabel>(12);
            builder.AddComponentParameter(13, "Label", rule.Attribute.Localize());
            // The lambda captures this iteration's rule, so each editor is bound to its own rule.
            builder.AddAttribute(14, "ChildContent", (RenderFragment)(content => RenderRule(content, rule)));
            builder.CloseComponent();
        }
    }

    private void RenderRule(RenderTreeBuilder builder, MemberRule rule)
    {
        builder.OpenComponent<LinkButton>(15);
        builder.AddComponentParameter(16, "Class", "m-2");
        builder.AddComponentParameter(17, "IconClass", "far fa-trash-alt fa-lg");
        builder.AddComponentParameter(18, "Title", this.Localize("Delete"));
        // Deletes by attribute rather than by instance, which removes every active entry for that
        // attribute.
        builder.AddComponentParameter(19, "OnClick", EventCallback.Factory.Create(this, () => DeleteRule(rule.Attribute)));
        builder.CloseComponent();

        builder.OpenComponent<TextAreaInput>(21);
        builder.AddComponentParameter(22, "class", "mb-10");
        builder.AddComponentParameter(23, "Value", rule.Value);
        // Writes straight into the shared rule object and triggers no model update; PopulateModel
        // later reads this value.
        builder.AddComponentParameter(24, "ValueChanged", EventCallback.Factory.Create<string>(this, value => rule.Value = value));
        builder.CloseComponent();
    }
}
