using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using TalleRex.Providers.Base.HostedSolution;

namespace TalleRex.EnterpriseServer.Code.HostedSolution;

/// <summary>
/// SCHEDULE_TASK_MAX_PASSWORD_AGE_REPORT: the organizations whose password settings meet the panel's conditions, each
/// setting against its number by its sign ("&lt;" or "&gt;", "MINIMUM_LENGTH_IS_MORE" beside "MINIMUM_LENGTH"); a checked
/// box asks for its setting to be on (change notification, lockout, complexity), the lockout and complexity numbers
/// being compared only then. Sent to EMAIL_ADDRESSES_TO_NOTIFY in the OrganizationMaxPasswordAgeReportTaskLetter.
/// </summary>
public class MaxPasswordAgeReportTask(IServiceProvider services) : OrganizationScheduleTask(services)
{
    public const string TaskId = "SCHEDULE_TASK_MAX_PASSWORD_AGE_REPORT";

    private static readonly (string Id, Func<OrganizationPasswordSettings, int> Read)[] Lengths =
    [
        ("MINIMUM_LENGTH", s => s.MinimumLength), ("MAXIMUM_LENGTH", s => s.MaximumLength), ("ENFORCE_PASSWORD_HISTORY", s => s.EnforcePasswordHistory),
        ("NOTIFICATION_DAYS", s => s.NotificationDays), ("MAX_PASSWORD_AGE", s => s.MaxPasswordAge), ("MIN_PASSWORD_AGE", s => s.MinPasswordAge),
    ];

    private static readonly (string Id, Func<OrganizationPasswordSettings, int> Read)[] Lockout =
    [
        ("ACCOUNT_LOCKOUT_DURATION", s => s.AccountLockoutDuration), ("ACCOUNT_LOCKOUT_THRESHOLD", s => s.AccountLockoutThreshold),
        ("RESET_ACCOUNT_LOCKOUT_COUNTER_AFTER", s => s.ResetAccountLockoutCounterAfter),
    ];

    private static readonly (string Id, Func<OrganizationPasswordSettings, int> Read)[] Complexity =
    [
        ("UPPERCASE_LETTERS", s => s.UppercaseLettersCount), ("NUMBERS", s => s.NumbersCount), ("NON_ALPHANUMERIC_SYMBOLS", s => s.SymbolsCount),
    ];

    public static readonly string[] Parameters =
    [
        "EMAIL_ADDRESSES_TO_NOTIFY", .. Lengths.SelectMany(Compared), "SEND_PASSWORD_CHANGE_NOTIFICATION:Boolean=false",
        "ENABLE_LOCKOUT_SETTINGS:Boolean=false", .. Lockout.SelectMany(Compared), "ENABLE_PASSWORD_COMPLEXITY:Boolean=false", .. Complexity.SelectMany(Compared),
    ];

    private static string[] Compared((string Id, Func<OrganizationPasswordSettings, int> Read) setting) => [setting.Id + "_IS_MORE=<", setting.Id + ":Integer=0"];

    protected override Task Run(CancellationToken cancellation)
    {
        var rows = new List<string[]>();
        foreach (var org in OrganizationsOf())
        {
            var settings = Organizations.GetOrganizationPasswordSettings(org.Id);
            var found = new List<string>();
            void Check(IEnumerable<(string Id, Func<OrganizationPasswordSettings, int> Read)> list)
            {
                foreach (var (id, read) in list)
                {
                    var (value, limit, more) = (read(settings), Number(id), Value(id + "_IS_MORE") == ">");
                    if (more ? value > limit : value < limit)
                        found.Add($"{id} {value} {(more ? ">" : "<")} {limit}");
                }
            }
            Check(Lengths);
            if (Flag("SEND_PASSWORD_CHANGE_NOTIFICATION") && !settings.SendPasswordChangeNotification)
                found.Add("no password change notification");
            if (Flag("ENABLE_LOCKOUT_SETTINGS"))
            {
                if (!settings.LockoutSettingsEnabled)
                    found.Add("no account lockout");
                Check(Lockout);
            }
            if (Flag("ENABLE_PASSWORD_COMPLEXITY"))
            {
                if (!settings.PasswordComplexityEnabled)
                    found.Add("no password complexity");
                Check(Complexity);
            }
            if (found.Count > 0)
                rows.Add([org.Name, org.OrganizationId, string.Join("; ", found)]);
        }
        Write($"{rows.Count} organizations meet the conditions: {string.Join(", ", rows.Select(r => r[0]))}.");
        SendReport(Value("EMAIL_ADDRESSES_TO_NOTIFY"), "OrganizationMaxPasswordAgeReportTaskLetter", "Organizations' password settings",
            new Dictionary<string, string>(), ["Organization", "OrganizationId", "Settings"], rows);
        return Task.CompletedTask;
    }
}
