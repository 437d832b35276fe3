using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base.Azure;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Scheduling;
using TalleRex.EnterpriseServer.Code.System;
using TalleRex.EnterpriseServer.Code.Tasks;
using TalleRex.EnterpriseServer.Code.Users;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBilling;

namespace TalleRex.EnterpriseServer.Code.MicrosoftOnlineServices;

/// <summary>
/// The work of SCHEDULE_TASK_AZURE_PLAN_UTILIZATION_RECORDS_UPDATE: the current billing period's Azure plan utilization
/// records are read from Partner Center in the Azure policy's currency (USD when none) and kept under their
/// organizations (<see cref="IAzureChartsController.UpdateAzurePlanUtilizationRecords"/>), where the Azure costs, burn rate
/// and consumption pages read them. A letter (AzurePlanUtilizationRecordsUpdateLetter) to EMAIL_ADDRESSES_TO_NOTIFY tells
/// of a success with NOTIFY_ON_SUCCESS, of a failure with NOTIFY_ON_FAIL. ALGO_VERSION names the Partner Center API;
/// the provider offers its V2 reading only, which both use.
/// </summary>
public class AzurePlanUtilizationRecordsUpdateTask(IAzureChartsController charts, IUserController users, ISystemController system,
    EnterpriseServerContext db, SecurityContext security, ITaskManager tasks) : Scheduler.IScheduleTaskWork
{
    public const string TaskId = "SCHEDULE_TASK_AZURE_PLAN_UTILIZATION_RECORDS_UPDATE";
    public static readonly string[] Parameters = ["EMAIL_ADDRESSES_TO_NOTIFY", "NOTIFY_ON_FAIL:Boolean=true", "NOTIFY_ON_SUCCESS:Boolean=true", "ALGO_VERSION:Integer=1"];

    public async Task DoWork(ScheduleInfo schedule, CancellationToken cancellation)
    {
        var currency = new AzurePolicy(users.GetUserSettings(security.EffectiveUserId, UserSettings.AZURE_POLICY)).AzureCurrency;
        currency = string.IsNullOrWhiteSpace(currency) ? "USD" : currency;
        string subject, report;
        bool notify;
        try
        {
            var count = charts.UpdateAzurePlanUtilizationRecords(AzurePlanInvoicePeriod.Current, currency);
            tasks.Write($"{count} Azure plan utilization record(s) of the current period kept ({currency}).");
            (subject, report, notify) = ("Azure plan utilization records updated", $"{count} utilization record(s) of the current billing period were kept ({currency}).", schedule.Flag("NOTIFY_ON_SUCCESS"));
        }
        catch (Exception e)
        {
            tasks.WriteWarning(Scheduler.Source, TaskId, schedule.ScheduleName, $"The Azure plan utilization records were not updated: {e.Message}", null);
            (subject, report, notify) = ("Azure plan utilization records update failed", $"The Azure plan utilization records were not updated: {e.Message}", schedule.Flag("NOTIFY_ON_FAIL"));
        }
        if (notify)
            ReportLetter.Send(db, system, users, security, tasks, schedule, schedule.Value("EMAIL_ADDRESSES_TO_NOTIFY"), "AzurePlanUtilizationRecordsUpdateLetter", subject,
                global::System.Net.WebUtility.HtmlEncode(report));
    }
}
