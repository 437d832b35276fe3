/*
 * Holds the date range used to list a device's DEX events in a SimpleTable. The two date handlers
 * keep the start from passing the end, Filter builds a fresh filter from the current values, and
 * FilterLog reloads the table.
 */
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.AspNetCore.Components;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Components.DetailsTabs.GeneralTab.AgentInfoTabs;

public partial class NegativeExperiences: ComponentBase
{
    [Inject] public IDevicesController DevicesController { get; set; }

    [Parameter] public int DeviceId { get; set; }
    [Parameter] public int OrgItemId { get; set; }
    /// <summary>
    /// Starts one day before the component was created; a null EndDate leaves the range open-ended.
    /// </summary>
    private DateTimeOffset StartDate { get; set; } = DateTimeOffset.Now.AddDays(-1);
    private DateTimeOffset? EndDate { get; set; }
    private SimpleTable<DeviceDexEventUi> _table;
    private SimpleTable<DeviceDexEventUi> Table => _table;

    /// <summary>
    /// A new object is built on each read, so it always carries the current dates.
    /// </summary>
    private DeviceDexEventsPagedFilter Filter => new()
    {
        DeviceId = DeviceId,
        StartDate = StartDate,
        EndDate = EndDate
    };

    private void OnStartDateChanged(DateTime? obj)
    {
        // Clearing the start picker is ignored, so StartDate keeps its last value.
        if (obj == null) return;
        // Uses the local offset in effect on the chosen date, so a summer date gets the summer
        // offset.
        StartDate = new DateTimeOffset(obj!.Value, TimeZoneInfo.Local.GetUtcOffset(obj.Value));
        if (EndDate.HasValue && StartDate > EndDate.Value)
            EndDate = StartDate;
    }

    private void OnEndDateChanged(DateTime? obj)
    {
        EndDate = obj.HasValue
            ? new DateTimeOffset(obj.Value, TimeZoneInfo.Local.GetUtcOffset(obj.Value))
            : null;

        // When EndDate is null the lifted comparison is false, so EndDate.Value is read only when
        // a value exists.
        if (EndDate < StartDate)
            StartDate = EndDate.Value;
    }
    
    private async Task FilterLog()
    {
        await Table.Reload(true);
    }
}
