using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Azure.GuestUsers;

public partial class GuestUsersReport
{
    // The page offers only the monthly and weekly flows (OnEnableScheduleChanged turns any other
    // type into monthly), so these are the two types the schedule type dropdown lists.
    private IReadOnlyList<DropdownSelectorItem<ScheduleTypeUi?>> CreateScheduleTypeItems() =>
        new[] { ScheduleTypeUi.Monthly, ScheduleTypeUi.Weekly }
            .Select(value => new DropdownSelectorItem<ScheduleTypeUi?>(value, ScheduleTypeLocalizer[value.ToString()]))
            .ToArray();
}
