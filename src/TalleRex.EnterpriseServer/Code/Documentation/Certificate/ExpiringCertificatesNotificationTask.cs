using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Log;
using TalleRex.EnterpriseServer.Code.Scheduling;
using TalleRex.EnterpriseServer.Code.System;
using TalleRex.EnterpriseServer.Code.Tasks;
using TalleRex.EnterpriseServer.Code.Users;

namespace TalleRex.EnterpriseServer.Code.Documentation.Certificate;

/// <summary>
/// The work of SCHEDULE_TASK_EXPIRING_CERTIFICATES_NOTIFICATION: for each customer of the space's owner whose
/// documentation holds certificates that expire within DAYS_BEFORE days (or have expired), one letter listing them
/// (template ExpiringCertificatesNotificationLetter) to the schedule's notification groups, else to the customer's
/// e-mail address.
/// </summary>
public class ExpiringCertificatesNotificationTask(EnterpriseServerContext db, ICertificatesController certificates, ISystemController system, IUserController users,
    SecurityContext security, ITaskManager tasks) : Scheduler.IScheduleTaskWork
{
    public const string TaskId = "SCHEDULE_TASK_EXPIRING_CERTIFICATES_NOTIFICATION";
    public static readonly string[] Parameters = ["DAYS_BEFORE:Integer"];

    public async Task DoWork(ScheduleInfo schedule, CancellationToken cancellation)
    {
        var days = int.TryParse(schedule.Parameters?.FirstOrDefault(p => p.ParameterId == "DAYS_BEFORE")?.ParameterValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out var n) ? n : 0;
        var until = DateTime.UtcNow.AddDays(days);
        var customers = AuditLogController.UserTree(db, security.EffectiveUserId).ToList();
        var holders = db.Certificates.Where(c => c.DeletedAt == null && c.Expires != null && customers.Contains(c.UserId)).Select(c => c.UserId).Distinct().ToList();
        var letters = 0;
        foreach (var userId in holders)
        {
            cancellation.ThrowIfCancellationRequested();
            var expiring = certificates.GetCertificatesPaged(userId, "", "", "expires", 0, 0, null!, false, false).Items.Where(c => c.Expires <= until).ToList();
            if (expiring.Count == 0)
                continue;
            var customer = users.GetUserById(userId);
            var report = ReportLetter.Table(["Certificate", "Subject", "Expires (UTC)"],
                expiring.Select(c => new object?[] { c.Description, c.Subject, c.Expires?.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) }));
            tasks.Write($"{customer?.Username}: {expiring.Count} certificate(s) expire by {until:yyyy-MM-dd}.");
            if (ReportLetter.Send(db, system, users, security, tasks, schedule, schedule.NotificationGroupIds?.Length > 0 ? null : customer?.Email,
                    "ExpiringCertificatesNotificationLetter", $"{expiring.Count} certificate(s) of {customer?.Username} expire by {until:yyyy-MM-dd}", report,
                    new Dictionary<string, string> { ["Username"] = customer?.Username ?? "", ["Days"] = days.ToString(CultureInfo.InvariantCulture) }))
                letters++;
        }
        tasks.Write($"{letters} letter(s) sent.");
    }
}
