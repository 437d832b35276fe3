/*
 * Renders the filter bar of the Azure dashboard by building its render tree by hand: a date
 * dropdown that is always shown, an organizations dropdown shown only when
 * ShowOrganizationsDropdown is true, and, unless ShowResourceGroupsSelector is false, two
 * multi-select boxes for resource groups and subscriptions plus a button. The component keeps
 * almost no state of its own. Each user action goes to a private handler that passes the value on
 * unchanged through the matching EventCallback parameter. The parent then supplies the new
 * selections back as parameters.
 */
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Azure.AzureDashboard.Components;

public class ResourceFilterComponent : ComponentBase
{
    /// <summary>
    /// Filled by dependency injection before the first render; the null! only quiets the nullable
    /// warning. Supplies the placeholder and button texts.
    /// </summary>
    [Inject] public IStringLocalizer<ResourceFilterComponent> Loc { get; set; } = null!;

    #region Parameters

    [Parameter] public List<KeyValuePair<int, string>>? Organizations { get; set; }
    [Parameter] public int SelectedOrganizationId { get; set; }
    [Parameter] public EventCallback<DropdownItem<int>> OrganizationChanged { get; set; }
    
    [Parameter] public List<KeyValuePair<string, string>>? DateOptions { get; set; }
    [Parameter] public string? SelectedDateOption { get; set; }
    [Parameter] public EventCallback<DropdownItem<string>> DateChanged { get; set; }

    [Parameter] public IEnumerable<string>? ResourceGroups { get; set; }
    /// <summary>
    /// Defaults to an empty array so the select box gets a non-null selection even when the parent
    /// never sets it.
    /// </summary>
    [Parameter] public string[] SelectedResourceGroups { get; set; } = [];
    [Parameter] public EventCallback<string[]> SelectedResourceGroupsChanged { get; set; }

    [Parameter] public List<Select2Item>? Subscriptions { get; set; }
    [Parameter] public string[] SelectedSubscriptions { get; set; } = [];
    [Parameter] public EventCallback<string[]> SelectedSubscriptionsChanged { get; set; }
    
    /// <summary>
    /// Raised by the button with no arguments. Whoever handles it must use the selections it
    /// already received through the change callbacks.
    /// </summary>
    [Parameter] public EventCallback SetResourceGroups { get; set; }

    [Parameter] public bool ShowOrganizationsDropdown { get; set; }
    [Parameter] public bool ShowResourceGroupsSelector { get; set; } = true;

    #endregion

    /// <summary>
    /// Sequence numbers are fixed literals that Blazor's diff uses to match nodes between renders.
    /// The two conditional blocks use separate ranges, 8–13 and 14–36, so turning a flag on or off
    /// does not shift the numbers of other nodes. Keep them constant, never computed.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "resource-filter");

        builder.OpenComponent<Dropdown<string>>(2);
        // The cast matches the Dropdown's Items parameter type. SelectedKey tells the dropdown
        // which entry to show as chosen.
        builder.AddComponentParameter(3, "Items", (IEnumerable<DropdownItem<string>>)DateOptions!.ToDropDownItems());
        builder.AddComponentParameter(4, "Style", ButtonStyle.Secondary);
        builder.AddComponentParameter(5, "OnItemSelected", EventCallback.Factory.Create<DropdownItem<string>>(this, OnDateOptionSelected));
        builder.AddComponentParameter(6, "SelectedKey", SelectedDateOption);
        builder.AddComponentParameter(7, "Class", "date-options");
        builder.CloseComponent();

        if (ShowOrganizationsDropdown)
        {
            builder.OpenComponent<Dropdown<int>>(8);
            // If Organizations is null, the null-conditional passes null as Items rather than
            // calling the conversion.
            builder.AddComponentParameter(9, "Items", (IEnumerable<DropdownItem<int>>?)Organizations?.ToDropDownItems());
            builder.AddComponentParameter(10, "Style", ButtonStyle.Secondary);
            builder.AddComponentParameter(11, "OnItemSelected", EventCallback.Factory.Create<DropdownItem<int>>(this, OnOrganizationSelected));
            builder.AddComponentParameter(12, "SelectedKey", SelectedOrganizationId);
            builder.AddComponentParameter(13, "Class", "date-options orgs");
            builder.CloseComponent();
        }

        if (ShowResourceGroupsSelector)
        {
            builder.OpenElement(14, "div");
            builder.AddAttribute(15, "class", "resource-group-container");

            builder.OpenElement(16, "div");
            builder.AddAttribute(17, "class", "rg-select2-container");

            builder.OpenComponent<Select2<Select2Item, string>>(18);
            builder.AddComponentParameter(19, "Multiple", true);
            builder.AddComponentParameter(20, "PlaceHolder", Loc["ResourceGroupsPlaceHolder"].Value);
            // Each resource group name becomes a Select2Item with the same string in both
            // arguments. For example, "rg-prod" becomes new Select2Item("rg-prod", "rg-prod"). A
            // null ResourceGroups gives null Items.
            builder.AddComponentParameter(21, "Items", ResourceGroups?.Select(group => new Select2Item(group, group)).ToArray());
            builder.AddComponentParameter(22, "SelectedValues", SelectedResourceGroups);
            builder.AddComponentParameter(23, "SelectedValuesChanged", EventCallback.Factory.Create<string[]>(this, OnResourceGroupsChanged));
            builder.CloseComponent();

            builder.AddMarkupContent(24, "\r\n\r\n                ");

            builder.OpenComponent<Select2<Select2Item, string>>(25);
            builder.AddComponentParameter(26, "Multiple", true);
            builder.AddComponentParameter(27, "PlaceHolder", Loc["SubscriptionsPlaceHolder"].Value);
            builder.AddComponentParameter(28, "Items", Subscriptions?.ToArray());
            builder.AddComponentParameter(29, "SelectedValues", SelectedSubscriptions);
            builder.AddComponentParameter(30, "SelectedValuesChanged", EventCallback.Factory.Create<string[]>(this, OnSubscriptionsChanged));
            builder.CloseComponent();

            builder.CloseElement();

            builder.AddMarkupContent(31, "\r\n\r\n            ");

            builder.OpenComponent<Button>(32);
            builder.AddComponentParameter(33, "Style", ButtonStyle.Secondary);
            builder.AddComponentParameter(34, "OnClick", EventCallback.Factory.Create(this, OnSetResourceGroupsClick));
            // The button label is a render fragment that writes the localized text.
            builder.AddAttribute(35, "ChildContent", (RenderFragment)(content =>
            {
                content.AddContent(36, Loc["SetResourceGroups"].Value);
            }));
            builder.CloseComponent();

            builder.CloseElement();
        }

        builder.CloseElement();
    }

    private async Task OnOrganizationSelected(DropdownItem<int>? value)
    {
        // Invoking an EventCallback the parent never assigned does nothing, so each of these
        // handlers is harmless when unbound.
        await OrganizationChanged.InvokeAsync(value);
    }
    
    private async Task OnDateOptionSelected(DropdownItem<string>? value)
    {
        await DateChanged.InvokeAsync(value);
    }
    
    private async Task OnSetResourceGroupsClick()
    {
        await SetResourceGroups.InvokeAsync();
    }

    private async Task OnResourceGroupsChanged(string[] values)
    {
        // The value is stored locally before notifying, so the parameter matches what the select
        // shows even if the parent does not pass it back. The parent's next render overwrites it.
        SelectedResourceGroups = values;
        await SelectedResourceGroupsChanged.InvokeAsync(values);
    }

    private async Task OnSubscriptionsChanged(string[] values)
    {
        // Mirrors the resource group handler: the value is stored first, then the parent is
        // notified.
        SelectedSubscriptions = values;
        await SelectedSubscriptionsChanged.InvokeAsync(values);
    }
}
