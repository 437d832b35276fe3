using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Scheduling;
using TalleRex.EnterpriseServer.Code.System;
using TalleRex.EnterpriseServer.Code.Tasks;
using TalleRex.EnterpriseServer.Code.Users;

namespace TalleRex.EnterpriseServer.Code.Ecommerce;

/// <summary>
/// The work of SCHEDULE_TASK_CREATE_AZURE_INVOICES: the e-commerce service raises the Azure invoices of the month before
/// (<see cref="IEcommerceController.CreateAzureInvoices"/>) for the organization ORGANIZATION_ITEM_ID (0: all customers),
/// each of the organizations' Azure use that the plan utilization records update kept; with NOTIFY_ON_ADMIN a letter of
/// the invoices made goes to ADMIN_EMAIL_ADDRESSES_TO_NOTIFY (no mail template names this kind: the task's own text).
/// </summary>
public class AzureInvoiceCreateTask(IEcommerceController ecommerce, IUserController users, ISystemController system, EnterpriseServerContext db, SecurityContext security, ITaskManager tasks)
    : Scheduler.IScheduleTaskWork
{
    public const string TaskId = "SCHEDULE_TASK_CREATE_AZURE_INVOICES";
    public static readonly string[] Parameters = ["NOTIFY_ON_ADMIN:Boolean=true", "ADMIN_EMAIL_ADDRESSES_TO_NOTIFY", "ORGANIZATION_ITEM_ID:Integer=0"];

    public async Task DoWork(ScheduleInfo schedule, CancellationToken cancellation)
    {
        var itemId = int.TryParse(schedule.Value("ORGANIZATION_ITEM_ID"), NumberStyles.Integer, CultureInfo.InvariantCulture, out var n) ? n : 0;
        var month = DateTime.UtcNow.AddMonths(-1);
        var made = ecommerce.CreateAzureInvoices(itemId, month);
        foreach (var invoice in made)
            tasks.Write($"Invoice {invoice.InvoiceId} of {invoice.Amount:0.00}: {invoice.Organizations}.");
        tasks.Write($"{made.Count} Azure invoice(s) of {month:yyyy-MM} raised.");
        if (bool.TryParse(schedule.Value("NOTIFY_ON_ADMIN"), out var admin) && admin)
            ReportLetter.Send(db, system, users, security, tasks, schedule, schedule.Value("ADMIN_EMAIL_ADDRESSES_TO_NOTIFY"), TaskId, $"Azure invoices of {month:yyyy-MM}: {made.Count}",
                ReportLetter.Table(["Customer", "Invoice", "Lines", "Amount"], made.Select(i => new object[] { users.GetUserById(i.UserId)?.Username ?? "", i.InvoiceId, i.Organizations, i.Amount.ToString("0.00", CultureInfo.InvariantCulture) })));
    }
}
