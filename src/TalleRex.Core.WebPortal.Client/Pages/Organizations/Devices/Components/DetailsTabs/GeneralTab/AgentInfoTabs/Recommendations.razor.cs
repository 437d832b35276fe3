/*
 * Renders a device's recommendation list as a table built directly in the render tree.
 * BuildRenderTree opens a SimpleTable over DeviceDefenderRecommendationUi rows, sorted by
 * recommendation name by default. It hands the table a loader that asks the devices controller for
 * the current DeviceId's recommendations, and it fills the table's Columns fragment through
 * AddColumn, one SimpleColumn per row property.
 */
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using NodaTime;
using Microsoft.JSInterop;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Components.DetailsTabs.GeneralTab.AgentInfoTabs;

public class Recommendations : ComponentBase
{
    [Inject]
    public required IDevicesController DevicesController { get; set; }

    [Inject]
    public required IJSRuntime Js { get; set; }

    [Inject]
    public required IClock Clock { get; set; }

    [Parameter]
    public required int DeviceId { get; set; }

    [Parameter]
    public required int OrgItemId { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SimpleTable<DeviceDefenderRecommendationUi>>(0);
        builder.AddComponentParameter(1, "ShowInPanel", false);
        builder.AddComponentParameter(2, "FilterValueFormat", "{0}");
        builder.AddComponentParameter(3, "DefaultOrderByAsc", (Expression<Func<DeviceDefenderRecommendationUi, object>>)(x => x.RecommendationName));
        // The data is passed as a delegate, so the request runs whenever the table invokes it and
        // reads DeviceId at that moment, not when this tree is built.
        builder.AddComponentParameter(4, "Data", new Func<Task<DeviceDefenderRecommendationUi[]>>(() => DevicesController.GetDeviceDefenderRecommendations(DeviceId)));
        builder.AddAttribute(5, "Columns", (RenderFragment)(columns =>
        {
            // Sequence starts are spaced so each column's offsets stay below the next start, e.g.
            // 6 uses 8, 9 and 10 before 11; columns without a filter flag use only +2 and +3, so
            // 11 reaches 14 before 15.
            AddColumn(columns, 6, x => x.RecommendationName, true, true);
            AddColumn(columns, 11, x => x.Weaknesses, true);
            AddColumn(columns, 15, x => x.RelatedComponent, true, true);
            AddColumn(columns, 20, x => x.Vendor, true, true);
            AddColumn(columns, 25, x => x.RemediationType, true);
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// A null filterable omits the Filterable parameter entirely, leaving SimpleColumn's own
    /// default in place; only an explicit true or false is sent.
    /// </summary>
    private static void AddColumn(RenderTreeBuilder builder, int sequence, Expression<Func<DeviceDefenderRecommendationUi, object>> property, bool sortable, bool? filterable = null)
    {
        builder.OpenComponent<SimpleColumn<DeviceDefenderRecommendationUi>>(sequence);
        builder.AddComponentParameter(sequence + 2, "For", property);
        builder.AddComponentParameter(sequence + 3, "Sortable", sortable);
        if (filterable.HasValue)
        {
            builder.AddComponentParameter(sequence + 4, "Filterable", filterable.Value);
        }
        builder.CloseComponent();
    }
}
