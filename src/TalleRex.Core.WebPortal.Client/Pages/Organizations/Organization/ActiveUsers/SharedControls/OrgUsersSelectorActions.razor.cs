/*
 * Wraps a searchable DropdownSelector whose entries are users gathered from one or more
 * organizations. On initialization, Reload collects organization ids from OrgItemId and, when
 * UserId is set, from the organizations that user belongs to. It fetches the users of all those
 * organizations in one call and turns each entity with a non-blank value into an item, sorted by
 * label. ConvertValue turns each key into T. A pick in the dropdown sets SelectedValue and then
 * raises SelectedValueChanged followed by OnItemSelected, so two-way binding and the extra handler
 * both see the new value.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;

public class OrgUsersSelectorActions<T> : ComponentBase
{
    [Parameter] public string Class { get; set; } = "";

    [Parameter] public int? OrgItemId { get; set; }

    [Parameter] public int? UserId { get; set; }

    [Parameter] public string? DefaultLabelText { get; set; }

    [Parameter] public string? NoItemsText { get; set; }

    [Parameter] public T SelectedValue { get; set; } = default!;
    [Parameter] public EventCallback<T> SelectedValueChanged { get; set; }

    [Parameter] public EventCallback<T> OnItemSelected { get; set; }

    /// <summary>
    /// Items handed to the dropdown, filled by Reload and passed down as an IReadOnlyList.
    /// </summary>
    private List<DropdownSelectorItem<T>> _items = [];

    [Inject] private IOrganizationSharedController OrganizationShared { get; set; }
    [Inject] private IStringLocalizer<OrgUsersSelectorActions<T>> Localize { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<DropdownSelector<T>>(0);
        builder.AddComponentParameter(1, "Class", Class);
        builder.AddComponentParameter(2, "Items", (IReadOnlyList<DropdownSelectorItem<T>>)_items);
        builder.AddComponentParameter(3, "OnItemSelected", EventCallback.Factory.Create<T>(this, OnItemSelectedInternal));
        builder.AddComponentParameter(4, "ShowSearch", true);
        builder.AddComponentParameter(5, "SearchPlaceholder", $"{Localize["Search"]}...");
        // The localized fallbacks apply only when the caller leaves the text parameters null; an
        // empty string passed in is used as is.
        builder.AddComponentParameter(6, "DefaultLabel", DefaultLabelText ?? (string)Localize["All"]);
        builder.AddComponentParameter(7, "NoItemsText", NoItemsText ?? (string)Localize["NoItemsFound"]);
        builder.AddComponentParameter(8, "SelectedValue", SelectedValue);
        builder.AddComponentParameter(9, "SelectedValueChanged", EventCallback.Factory.Create<T>(this, value => { SelectedValue = value; }));
        builder.CloseComponent();
    }

    protected override async Task OnInitializedAsync()
    {
        // Items are loaded once, when the component first initializes.
        await Reload();
    }

    private async Task Reload()
    {
        // Cleared first so that a repeated call does not append to earlier results.
        _items.Clear();

        var total = new List<DropdownSelectorItem<T>>();

        var orderIds = new List<int>();

        if (OrgItemId is not null)
        {
            orderIds.Add(OrgItemId.Value);
        }

        if (UserId is not null)
        {
            var orgs = await OrganizationShared.GetOrgsByUserId((int)UserId!);

            // OrgItemId is left out of the user's organizations because it is already in the list.
            // For example, OrgItemId 5 with user orgs 5 and 8 gives ids [5, 8].
            orderIds.AddRange(orgs.Where(o => o.OrgItemId != OrgItemId).Select(o => o.OrgItemId));
        }

        // With neither id set, no request is made and the dropdown stays empty.
        if (orderIds.Any())
        {
            var users = await OrganizationShared.GetAllOrgUsers(orderIds.ToArray());

            if (users != null)
            {
                foreach (var user in users)
                {
                    if (user.Entities != null)
                    {
                        // Entities with a null, empty or whitespace value are skipped, so every
                        // item has a visible label; the entity key becomes the item value.
                        total.AddRange(
                            user.Entities
                                .Where(ent => !string.IsNullOrWhiteSpace(ent.Value))
                                .Select(ent => new DropdownSelectorItem<T>(
                                    ConvertValue(ent.Key),
                                    ent.Value!
                                ))
                        );
                    }
                }
            }
        }

        // Sorting is by label across all users, so entries from different organizations are
        // interleaved alphabetically.
        _items.AddRange(total.OrderBy(x => x.Label));
    }

    /// <summary>
    /// Key 42 becomes 42 for int or int?, "42" for string, and default(T) for any other type.
    /// </summary>
    private T ConvertValue(int value)
    {
        if (typeof(T) == typeof(int) || typeof(T) == typeof(int?))
            return (T)(object)value;

        if (typeof(T) == typeof(string))
            return (T)(object)value.ToString();

        return default!;
    }

    private async Task OnItemSelectedInternal(T value)
    {
        // SelectedValue is set before the callbacks run, so a re-render triggered by either one
        // shows the new choice.
        SelectedValue = value;
        await SelectedValueChanged.InvokeAsync(value);
        await OnItemSelected.InvokeAsync(value);
    }
}
