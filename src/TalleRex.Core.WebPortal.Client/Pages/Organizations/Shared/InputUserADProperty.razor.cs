/*
 * Dropdown for one Active Directory user property: on initialization it merges the property's
 * existing AD values with values taken from user roles for department and title, optionally adds
 * an all-items entry, and offers each value as an option. A selected or typed value is normalized,
 * assigned to Value and pushed through ValueChanged and then OnChanged.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Shared;

public partial class InputUserADProperty
{
    [Inject] private IOrganizationSharedController OrganizationSharedController { get; set; } = null!;
    [Inject] private IStringLocalizer<InputUserADProperty> L { get; set; } = null!;
    /// <summary>
    /// The default matches AllItemsValue.
    /// </summary>
    [Parameter] public string Value { get; set; } = "-1";
    private string _value = string.Empty;
    [Parameter] public EventCallback<string> ValueChanged { get; set; }
    [Parameter] public bool Disabled { get; set; }
    [Parameter, EditorRequired] public string PropertyName { get; set; } = string.Empty;
    [Parameter, EditorRequired] public int OrgItemId { get; set; }

    [Parameter] public EventCallback OnChanged { get; set; }

    [Parameter] public string? Placeholder { get; set; }

    [Parameter] public bool AddNewValuesAllow { get; set; }

    [Parameter] public string? AllItemsTitle { get; set; }
    [Parameter] public bool AllItemsEnabled { get; set; }
    [Parameter] public NewItemMode NewItemMode { get; set; }

    private const string AllItemsValue = "-1";
    private string[]? _selectInputItems;
    private DropdownSelectorItem<string>[]? _items;

    private string PlaceHolder => NewItemMode == NewItemMode.TextBox
        ? L["Select from list"]
        : L["Select from list or enter your own value"];

    protected override async Task OnInitializedAsync()
    {
        var itemsFromAd = await OrganizationSharedController.GetUserADPropertyValues(OrgItemId, PropertyName) ?? [];

        // Only department and title add role-derived values; any other property name adds none.
        var items = PropertyName switch
        {
            "department" => await OrganizationSharedController.GetDepartmentsFromUserRoles(OrgItemId),
            "title" => await OrganizationSharedController.GetJobTitlesFromUserRoles(OrgItemId),

            _ => []
        };


        // Union keeps first-seen order and drops duplicates, e.g. AD [Sales, IT] and roles [IT,
        // HR] give [Sales, IT, HR].
        _selectInputItems = itemsFromAd.Union(items).Distinct().ToArray();

        var itemsOptions = !AllItemsEnabled
            ? new List<DropdownSelectorItem<string>>()
            : new List<DropdownSelectorItem<string>>
            {
                new(AllItemsValue, AllItemsTitle ?? L["AllItems"]) 
            };

        itemsOptions.AddRange(_selectInputItems.Select(v => new DropdownSelectorItem<string>(v, v)));

        _items = itemsOptions.ToArray();

        await base.OnInitializedAsync();
    }

    private async Task OnSelectedValueChanged(string? value)
    {
        var newValue = value ?? string.Empty;

        // The all-items key is never sent outward: choosing it, or a null value, yields an empty
        // string.
        if (newValue == AllItemsValue)
            newValue = string.Empty;

        Value = newValue;

        await ValueChanged.InvokeAsync(newValue);

        if (OnChanged.HasDelegate)
            await OnChanged.InvokeAsync();
    }

    private async Task OnTextValueChanged()
    {
        // A typed value not yet among the options is appended as a new option; _items must already
        // be built by OnInitializedAsync.
        if (_items!.All(i => i.Key != _value))
            _items = _items!.Append(new DropdownSelectorItem<string>(_value, _value)).ToArray();

        await OnSelectedValueChanged(_value);
        // Cleared after applying, so the next typed entry starts empty.
        _value = string.Empty;
    }
}
