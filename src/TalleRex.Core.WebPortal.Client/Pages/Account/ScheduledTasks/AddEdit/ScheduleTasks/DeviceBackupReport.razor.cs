/*
 * Edits the device backup report task, which holds a creation date, a day count and an object id.
 * SetParameters loads the three values and re-renders. GetParameters moves the date to the end of
 * its day and sends an empty string when no object id is set.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks;

public partial class DeviceBackupReport : ScheduleTaskBase
{
    private const string CreationDate = "CREATION_DATE";
    private const string DaysCount = "DAYS_COUNT";
    private const string ObjectId = "OBJECT_ID";

    public override string TaskId { get; } = "SCHEDULE_TASK_DEVICE_BACKUP_REPORT";

    private DateTime? _creationDate;
    private int _daysCount;
    private string _objectId;

    public override void SetParameters(ScheduleTaskParameterInfoUi[] parameters)
    {
        base.SetParameters(parameters);
        // The same false argument is passed when writing this value in GetParameters, so reading
        // and writing treat the date the same way.
        _creationDate = SetDateTimeParameter(CreationDate, false);
        _daysCount = SetIntegerParameter(DaysCount);
        _objectId = SetStringParameter(ObjectId);
        StateHasChanged();
    }

    public override ScheduleTaskParameterInfoUi[] GetParameters()
    {
        // Moves the chosen date to its last second so the whole day is included, e.g. 2024-03-05
        // 00:00:00 becomes 2024-03-05 23:59:59.
        var creationDate = _creationDate == null ? (DateTime?)null : _creationDate.Value.Date.AddDays(1).AddSeconds(-1);

        // A cleared date is passed on as null rather than being given a default. A stored 23:59:59
        // value comes back unchanged after another load and save, because its Date is still the
        // same day.
        var creationDateParameterInfo = GetParameter(creationDate, CreationDate, false);
        var daysCountParameterInfo = GetParameter(_daysCount, DaysCount);
        // Replacing null with an empty string means the object id entry is always present, even if
        // the user never entered one.
        var objectIdparameter = GetParameter(_objectId ?? string.Empty, ObjectId);
        return new[] { creationDateParameterInfo, daysCountParameterInfo, objectIdparameter };
    }
}
