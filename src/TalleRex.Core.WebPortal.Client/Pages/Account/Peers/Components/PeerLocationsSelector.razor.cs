/*
 * Lets the user tick locations grouped under headings inside a collapsible panel, and shows the
 * total number of ticked locations beneath it. Selection state lives in the LocationGroupUi and
 * LocationUi objects passed in through Groups, which the handlers change in place; the component
 * itself keeps only the derived count. Every checkbox change goes through GroupCheckedChanged or
 * LocationCheckedChanged, which keep a group's AllChecked flag in line with its locations and then
 * recompute the total before re-rendering.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Dto.Users.PeerLocations;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.Peers.Components;

public class PeerLocationsSelector : ComponentBase
{
    /// <summary>
    /// Added as a valueless attribute to each element this component renders itself, so its
    /// isolated CSS selectors match them; the CheckBox and CollapsedPanel components do not receive
    /// it.
    /// </summary>
    private const string CssScope = "b-v4mhlj2uo5";

    [Parameter, EditorRequired]
    public LocationGroupUi[] Groups { get; set; } = [];

    /// <summary>
    /// Derived from Groups by CountSelections and refreshed only on initialization and after each
    /// checkbox handler.
    /// </summary>
    private int CheckedLocationsCount { get; set; }

    /// <summary>
    /// Computes the starting total from the check states already set on the incoming locations.
    /// </summary>
    protected override void OnInitialized()
    {
        CountSelections();

        base.OnInitialized();
    }

    /// <summary>
    /// Ticking or clearing a group box forces every location in it to the same state; for example,
    /// a group with one of three locations ticked goes to three ticked, and the total rises by two.
    /// </summary>
    private void GroupCheckedChanged(LocationGroupUi group, bool newValue)
    {
        group.AllChecked = newValue;

        foreach (var location in group.Locations)
        {
            location.Checked = newValue;
        }

        CountSelections();

        StateHasChanged();
    }

    /// <summary>
    /// Counts ticked locations across all groups; groups with two of three and one of one ticked
    /// give 3, and an empty Groups array gives 0.
    /// </summary>
    private void CountSelections()
    {
        CheckedLocationsCount = Groups
            .Sum(
                group => group.Locations
                    .Where(l => l.Checked)
                    .Select(l => l)
                    .Count());
    }

    private void LocationCheckedChanged(LocationGroupUi group, LocationUi location, bool newValue)
    {
        location.Checked = newValue;

        // Ticking sets the group flag only once every location in the group is ticked, so ticking
        // the last unticked location of three sets it; clearing any location clears the flag.
        if (newValue)
        {
            if (Array.TrueForAll(group.Locations, l => l.Checked))
            {
                group.AllChecked = true;
            }
        }
        else
        {
            if (group.AllChecked)
            {
                group.AllChecked = false;
            }
        }

        CountSelections();

        StateHasChanged();
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<CollapsedPanel>(0);
        builder.AddAttribute(1, "Header", (RenderFragment)(header =>
        {
            header.AddContent(2, LocalizationHelper.Localize<PeerLocationsSelector>(this, "Locations"));
        }));
        builder.AddAttribute(3, "Body", (RenderFragment)(body =>
        {
            body.OpenElement(4, "div");
            body.AddAttribute(5, CssScope);
            body.OpenElement(6, "label");
            body.AddAttribute(7, CssScope);
            body.AddContent(8, LocalizationHelper.Localize<PeerLocationsSelector>(this, "Location"));
            body.CloseElement();
            body.CloseElement();

            // Each group renders as a group checkbox followed by a nested ul, li and ul tree that
            // holds one checkbox per location.
            foreach (var group in Groups)
            {
                body.OpenElement(9, "div");
                body.AddAttribute(10, "class", "group-checkbox");
                body.AddAttribute(11, CssScope);
                body.OpenComponent<CheckBox>(12);
                body.AddComponentParameter(13, "Label", group.ItemName);
                body.AddComponentParameter(14, "Checked", group.AllChecked);
                body.AddComponentParameter(
                    15,
                    "OnChanged",
                    EventCallback.Factory.Create<bool>(this, value => GroupCheckedChanged(group, value)));
                body.CloseComponent();
                body.CloseElement();
                body.AddMarkupContent(16, "\r\n        ");
                body.OpenElement(17, "ul");
                body.AddAttribute(18, "class", "tree");
                body.AddAttribute(19, CssScope);
                body.OpenElement(20, "li");
                body.AddAttribute(21, CssScope);
                body.OpenElement(22, "ul");
                body.AddAttribute(23, CssScope);

                foreach (var location in group.Locations)
                {
                    body.OpenElement(24, "li");
                    body.AddAttribute(25, CssScope);
                    body.OpenElement(26, "div");
                    body.AddAttribute(27, "class", "location-checkbox");
                    body.AddAttribute(28, CssScope);
                    body.OpenComponent<CheckBox>(29);
                    body.AddComponentParameter(30, "Label", location.Name);
                    body.AddComponentParameter(31, "Checked", location.Checked);
                    body.AddComponentParameter(
                        32,
                        "OnChanged",
                        EventCallback.Factory.Create<bool>(this, value => LocationCheckedChanged(group, location, value)));
                    body.CloseComponent();
                    body.CloseElement();
                    body.CloseElement();
                }

                body.CloseElement();
                body.CloseElement();
                body.CloseElement();
            }
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(33, "\r\n");
        // The total label is rendered after the CollapsedPanel, outside its Body.
        builder.OpenElement(34, "div");
        builder.AddAttribute(35, CssScope);
        builder.OpenElement(36, "label");
        builder.AddAttribute(37, CssScope);
        builder.AddContent(38, LocalizationHelper.Localize<PeerLocationsSelector>(this, "TotalLocations"));
        builder.AddContent(39, " ");
        builder.AddContent(40, CheckedLocationsCount);
        builder.CloseElement();
        builder.CloseElement();
    }
}
