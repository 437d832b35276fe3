/*
 * Maps a fixed set of twenty keyed settings between an array of parameter objects and typed fields
 * that the component binds to. SetParameters passes the array to the base, assigns each field from
 * its key through the base's boolean, integer and string helpers, and then asks for a re-render.
 * GetParameters goes the other way and builds a new array from the current field values under the
 * same keys. A field survives a save-and-load round trip only while both methods use the same key
 * constant for it.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks;

public partial class NotifyOverusedDatabases : ScheduleTaskBase
{
    /// <summary>
    /// Parameter keys. Each constant appears once in SetParameters and once in GetParameters, so
    /// renaming a string here changes the key on both the load and the save side.
    /// </summary>
    private const string MsSqlOverused = "MSSQL_OVERUSED";
    private const string MySqlOverused = "MYSQL_OVERUSED";

    /// <summary>
    /// Settings come in four groups: warning email, warning to the database server, overused email
    /// and overused to the database server. Each group has its own send flag and usage threshold,
    /// and only the two email groups carry sender, Bcc and subject keys.
    /// </summary>
    private const string SendWarningEmail = "SEND_WARNING_EMAIL";
    private const string WarningUsageThreshold = "WARNING_USAGE_THRESHOLD";
    private const string WarningMailFrom = "WARNING_MAIL_FROM";
    private const string WarningMailBcc = "WARNING_MAIL_BCC";
    private const string WarningMailSubject = "WARNING_MAIL_SUBJECT";
    private const string WarningMailBody = "WARNING_MAIL_BODY";

    private const string SendWarningDbServer = "SEND_WARNING_DBSERVER";
    private const string WarningDbServerUsageThreshold = "WARNING_DBSERVER_USAGE_THRESHOLD";
    private const string WarningDbServerMailBody = "WARNING_DBSERVER_MAIL_BODY";

    private const string SendOverusedEmail = "SEND_OVERUSED_EMAIL";
    private const string OverusedUsageThreshold = "OVERUSED_USAGE_THRESHOLD";
    private const string OverusedMailFrom = "OVERUSED_MAIL_FROM";
    private const string OverusedMailBcc = "OVERUSED_MAIL_BCC";
    private const string OverusedMailSubject = "OVERUSED_MAIL_SUBJECT";
    private const string OverusedMailBody = "OVERUSED_MAIL_BODY";

    private const string SendOverusedDbServer = "SEND_OVERUSED_DBSERVER";
    private const string OverusedDbServerUsageThreshold = "OVERUSED_DBSERVER_USAGE_THRESHOLD";
    private const string OverusedDbServerMailBody = "OVERUSED_DBSERVER_MAIL_BODY";


    /// <summary>
    /// Task identifier string exposed to the base class.
    /// </summary>
    public override string TaskId { get; } = "SCHEDULE_TASK_NOTIFY_OVERUSED_DATABASES";
    /// <summary>
    /// Overrides the base flag with true.
    /// </summary>
    public override bool AllowSetParrametersForNewSchedule { get; } = true;

    /// <summary>
    /// Until SetParameters runs, the flags are false, the thresholds 0 and the strings null, which
    /// are the C# field defaults. A GetParameters call made before that returns these values.
    /// </summary>
    private bool _msSqlOverused;
    private bool _mySqlOverused;

    private bool _sendWarningEmail;
    /// <summary>
    /// Holds the integer from SetIntegerParameter. No range check is made here, so a value such as
    /// 80 or 0 is kept exactly as received.
    /// </summary>
    private int _warningUsageThreshold;
    private string _warningMailFrom;
    private string _warningMailBcc;
    private string _warningMailSubject;
    private string _warningMailBody;

    private bool _sendWarningDbServer;
    private int _warningDbServerUsageThreshold;
    private string _warningDbServerMailBody;

    private bool _sendOverusedEmail;
    private int _overusedUsageThreshold;
    private string _overusedMailFrom;
    private string _overusedMailBcc;
    private string _overusedMailSubject;
    private string _overusedMailBody;

    private bool _sendOverusedDbServer;
    private int _overusedDbServerUsageThreshold;
    private string _overusedDbServerMailBody;

    /// <summary>
    /// The base gets the whole array before the typed helpers are called for each key.
    /// </summary>
    public override void SetParameters(ScheduleTaskParameterInfoUi[] parameters)
    {
        base.SetParameters(parameters);

        // Booleans, integers and strings each go through the helper for their type. Swapping in
        // the wrong helper for a key would assign a mistyped value to that field.
        _msSqlOverused = SetBooleanParameter(MsSqlOverused);
        _mySqlOverused = SetBooleanParameter(MySqlOverused);

        _sendWarningEmail = SetBooleanParameter(SendWarningEmail);
        _warningUsageThreshold = SetIntegerParameter(WarningUsageThreshold);
        _warningMailFrom = SetStringParameter(WarningMailFrom);
        _warningMailBcc = SetStringParameter(WarningMailBcc);
        _warningMailSubject = SetStringParameter(WarningMailSubject);
        _warningMailBody = SetStringParameter(WarningMailBody);

        _sendWarningDbServer = SetBooleanParameter(SendWarningDbServer);
        _warningDbServerUsageThreshold = SetIntegerParameter(WarningDbServerUsageThreshold);
        _warningDbServerMailBody = SetStringParameter(WarningDbServerMailBody);

        _sendOverusedEmail = SetBooleanParameter(SendOverusedEmail);
        _overusedUsageThreshold = SetIntegerParameter(OverusedUsageThreshold);
        _overusedMailFrom = SetStringParameter(OverusedMailFrom);
        _overusedMailBcc = SetStringParameter(OverusedMailBcc);
        _overusedMailSubject = SetStringParameter(OverusedMailSubject);
        _overusedMailBody = SetStringParameter(OverusedMailBody);

        _sendOverusedDbServer = SetBooleanParameter(SendOverusedDbServer);
        _overusedDbServerUsageThreshold = SetIntegerParameter(OverusedDbServerUsageThreshold);
        _overusedDbServerMailBody = SetStringParameter(OverusedDbServerMailBody);

        // The values are assigned from a method call rather than through Blazor's own parameter
        // cycle. Without this call, the page would not re-render to show the loaded settings.
        StateHasChanged();
    }

    /// <summary>
    /// Creates one entry per field by pairing its current value with its key. For example, a
    /// warning threshold of 80 becomes GetParameter(80, WarningUsageThreshold).
    /// </summary>
    public override ScheduleTaskParameterInfoUi[] GetParameters()
    {
        var msSqlOverused = GetParameter(_msSqlOverused, MsSqlOverused);
        var mySqlOverused = GetParameter(_mySqlOverused, MySqlOverused);

        var sendWarningEmail = GetParameter(_sendWarningEmail, SendWarningEmail);
        var warningUsageThreshold = GetParameter(_warningUsageThreshold, WarningUsageThreshold);
        var warningMailFrom = GetParameter(_warningMailFrom, WarningMailFrom);
        var warningMailBcc = GetParameter(_warningMailBcc, WarningMailBcc);
        var warningMailSubject = GetParameter(_warningMailSubject, WarningMailSubject);
        var warningMailBody = GetParameter(_warningMailBody, WarningMailBody);

        var sendWarningDbServer = GetParameter(_sendWarningDbServer, SendWarningDbServer);
        var warningDbServerUsageThreshold = GetParameter(_warningDbServerUsageThreshold, WarningDbServerUsageThreshold);
        var warningDbServerMailBody = GetParameter(_warningDbServerMailBody, WarningDbServerMailBody);

        var sendOverusedEmail = GetParameter(_sendOverusedEmail, SendOverusedEmail);
        var overusedUsageThreshold = GetParameter(_overusedUsageThreshold, OverusedUsageThreshold);
        var overusedMailFrom = GetParameter(_overusedMailFrom, OverusedMailFrom);
        var overusedMailBcc = GetParameter(_overusedMailBcc, OverusedMailBcc);
        var overusedMailSubject = GetParameter(_overusedMailSubject, OverusedMailSubject);
        var overusedMailBody = GetParameter(_overusedMailBody, OverusedMailBody);

        var sendOverusedDbServer = GetParameter(_sendOverusedDbServer, SendOverusedDbServer);
        var overusedDbServerUsageThreshold = GetParameter(_overusedDbServerUsageThreshold, OverusedDbServerUsageThreshold);
        var overusedDbServerMailBody = GetParameter(_overusedDbServerMailBody, OverusedDbServerMailBody);

        // Returns twenty entries in the same order as the key constants are declared. Any field
        // added above needs a matching entry here, or its value is not returned.
        return new[]
        {
            msSqlOverused,
            mySqlOverused,
            sendWarningEmail,
            warningUsageThreshold,
            warningMailFrom,
            warningMailBcc,
            warningMailSubject,
            warningMailBody,
            sendWarningDbServer,
            warningDbServerUsageThreshold,
            warningDbServerMailBody,
            sendOverusedEmail,
            overusedUsageThreshold,
            overusedMailFrom,
            overusedMailBcc,
            overusedMailSubject,
            overusedMailBody,
            sendOverusedDbServer,
            overusedDbServerUsageThreshold,
            overusedDbServerMailBody
        };
    }
}
