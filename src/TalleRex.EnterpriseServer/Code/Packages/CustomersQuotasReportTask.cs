using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Log;
using TalleRex.EnterpriseServer.Code.Scheduling;
using TalleRex.EnterpriseServer.Code.System;
using TalleRex.EnterpriseServer.Code.Tasks;
using TalleRex.EnterpriseServer.Code.Users;

namespace TalleRex.EnterpriseServer.Code.Packages;

/// <summary>
/// The work of SCHEDULE_TASK_CUSTOMERS_QUOTAS_REPORT, which the reports page schedules once (and removes after its
/// run): every space below the schedule's space with its customer and the quotas that it is given or uses (allocated,
/// used), in a letter to EMAIL_ADDRESSES_TO_NOTIFY (template CustomersQuotasReportLetter) with the same rows as a workbook.
/// </summary>
public class CustomersQuotasReportTask(IPackageController packages, IUserController users, ISystemController system, EnterpriseServerContext db,
    SecurityContext security, ITaskManager tasks) : Scheduler.IScheduleTaskWork
{
    public const string TaskId = "SCHEDULE_TASK_CUSTOMERS_QUOTAS_REPORT";
    public static readonly string[] Parameters = ["EMAIL_ADDRESSES_TO_NOTIFY", "REMOVE_SCHEDULE_AFTER_EXECUTION:Boolean=false"];

    public async Task DoWork(ScheduleInfo schedule, CancellationToken cancellation)
    {
        var header = new[] { "Customer", "Space", "Quota", "Allocated", "Used" };
        var rows = new List<object[]>();
        var nested = PackageController.NestedPackageIds(db, schedule.PackageId).Where(id => id != schedule.PackageId).ToArray();
        foreach (var space in packages.GetPackagesByIds(nested).OrderBy(p => p.PackageName, StringComparer.OrdinalIgnoreCase))
        {
            cancellation.ThrowIfCancellationRequested();
            var customer = users.GetUserById(space.UserId)?.Username ?? space.UserId.ToString(global::System.Globalization.CultureInfo.InvariantCulture);
            foreach (DataRow quota in packages.GetPackageQuotas(space.PackageId).Tables["Quotas"]!.Rows)
            {
                var (allocated, used) = (Convert.ToInt64(quota["QuotaValue"]), Convert.ToInt64(quota["QuotaUsedValue"]));
                if (allocated != 0 || used != 0)
                    rows.Add([customer, space.PackageName, (string)quota["QuotaName"], allocated == -1 ? "Unlimited" : allocated, used]);
            }
        }
        tasks.Write($"{nested.Length} space(s), {rows.Count} quota row(s).");
        var workbook = new EmailAttachment
        {
            FileName = "CustomersQuotasReport.xlsx", ContentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet",
            Content = AuditLogController.Xlsx("CustomersQuotas", header, rows),
        };
        var to = schedule.Parameters?.FirstOrDefault(p => p.ParameterId == "EMAIL_ADDRESSES_TO_NOTIFY")?.ParameterValue;
        ReportLetter.Send(db, system, users, security, tasks, schedule, to, "CustomersQuotasReportLetter",
            $"Customers' quotas report: {nested.Length} space(s)", ReportLetter.Table(header, rows), null, [workbook]);
    }
}
