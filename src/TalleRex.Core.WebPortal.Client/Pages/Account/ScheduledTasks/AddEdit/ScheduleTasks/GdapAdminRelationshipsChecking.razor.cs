/*
 * Maps a scheduled task's stored parameters to five typed fields and back: one string, one integer
 * and three booleans. SetParameters reads each value by its key constant and then asks for a
 * re-render. GetParameters packs the fields into a new array under the same keys. If GetParameters
 * runs before SetParameters, it passes the fields' defaults (null, 0, false).
 */
using System.ComponentModel.DataAnnotations;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks;

/// <summary>
/// Schedule Task: GDAP Admin Relationships Checking
/// </summary>
public partial class GdapAdminRelationshipsChecking: ScheduleTaskBase
{
    public override string TaskId { get; } = "SCHEDULE_TASK_GDAP_ADMIN_RELATIONSHIPS_CHECKING";

    private const string NotifyEmail = "NOTIFY_EMAIL";
    private string _notifyEmail;

    private const string DaysBeforeExpirationNotify = "DAYS_BEFORE_EXPIRATION_NOTIFY";
    private int _daysBeforeExpirationNotify;

    private const string TestModeParameter = "TEST_MODE";
    private bool _isTestMode;

    private const string CreateCwTicketParameter = "CREATE_CW_TICKET";
    private bool _createCwTicket;

    /// <summary>
    /// The key's value does not match the constant's name. The stored key NOT_ESCALATE_AFTER_HOURS
    /// is what pairs with _skipAfterHours in both directions.
    /// </summary>
    private const string TelrivanSkipAfterHours = "NOT_ESCALATE_AFTER_HOURS";

    private bool _skipAfterHours;

    public override void SetParameters(ScheduleTaskParameterInfoUi[] parameters)
    {
        var baseParams = parameters;
        // The base receives the whole array first. The Set*Parameter helpers below take only a
        // key, so they are called after this.
        base.SetParameters(baseParams);

        _notifyEmail = SetStringParameter(NotifyEmail);
        _daysBeforeExpirationNotify = SetIntegerParameter(DaysBeforeExpirationNotify);
        _isTestMode = SetBooleanParameter(TestModeParameter);
        _createCwTicket = SetBooleanParameter(CreateCwTicketParameter);
        _skipAfterHours = SetBooleanParameter(TelrivanSkipAfterHours);
        
        // Assigning fields does not re-render a Blazor component by itself, so this asks for one
        // once all five are loaded.
        StateHasChanged();
    }

    public override ScheduleTaskParameterInfoUi[] GetParameters()
    {
        ScheduleTaskParameterInfoUi notify = GetParameter(_notifyEmail, NotifyEmail);
        ScheduleTaskParameterInfoUi daysBefore = GetParameter(_daysBeforeExpirationNotify, DaysBeforeExpirationNotify);
        ScheduleTaskParameterInfoUi testMode = GetParameter(_isTestMode, TestModeParameter);
        ScheduleTaskParameterInfoUi createCwTicket = GetParameter(_createCwTicket, CreateCwTicketParameter);
        ScheduleTaskParameterInfoUi skipAfterHours = GetParameter(_skipAfterHours, TelrivanSkipAfterHours);
        
        // Each entry uses the same key constant that SetParameters read, so a load followed by a
        // save returns the same five keys.
        ScheduleTaskParameterInfoUi[] newParameters =
        {
            notify,
            daysBefore,
            testMode,
            createCwTicket,
            skipAfterHours
        };

        return newParameters;
    }
}
