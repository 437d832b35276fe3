/*
 * Edits a customer snapshot report schedule in which only the recipients text is kept between
 * loads. SetParametersAsync restores it from the RECIPIENTS parameter, and GetParameters returns
 * it together with two values computed at save time.
 */
using System;
using System.Globalization;
using System.Threading.Tasks;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks;

public partial class CustomerSnapshotReport : ScheduleTaskBase
{
    public override string TaskId => "SCHEDULE_TASK_CUSTOMER_SNAPSHOT_REPORT";

    public override bool AllowSetParrametersForNewSchedule => true;

    private const string Recipients             = "RECIPIENTS";
    private const string OrganizationIdParameter = "ORGANIZATION_ID";
    private const string DayOfMonthParameter     = "DAY_OF_MONTH";

        
    private string _recipients;
        
    public override ScheduleTaskParameterInfoUi[] GetParameters()
    {
        ScheduleTaskParameterInfoUi emailAddressesParameter = GetParameter(_recipients, Recipients);
        // The organization id is sent as an empty string, and the day of month is the current UTC
        // day. Saving on the 17th in UTC therefore stores 17, whatever was saved before.
        ScheduleTaskParameterInfoUi organizationIdParameter = GetParameter(string.Empty, OrganizationIdParameter);
        ScheduleTaskParameterInfoUi dayOfMonthParameter = GetParameter(DateTimeOffset.UtcNow.Day.ToString(CultureInfo.InvariantCulture), DayOfMonthParameter);

        return [emailAddressesParameter, organizationIdParameter, dayOfMonthParameter];
    }

    public override async Task SetParametersAsync(ScheduleTaskParameterInfoUi[] parameters)
    {
        await base.SetParametersAsync(parameters);

        _recipients = SetStringParameter(Recipients);

        StateHasChanged();
    }
}
