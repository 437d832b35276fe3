using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base.Ecommerce;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Scheduling;
using TalleRex.EnterpriseServer.Code.Tasks;

namespace TalleRex.EnterpriseServer.Code.Ecommerce;

/// <summary>
/// The work of SCHEDULE_TASK_ECOMMERCE_CHARGE: each subscription's unpaid invoices raised up to BILL_THRU_DAYS days
/// ahead are charged to its payment profile, as an online payment of the store; a charge that the gateway declines is
/// a warning of the task log, its invoices stay unpaid and the other subscriptions are still charged.
/// </summary>
public class EcommerceChargeTask : Scheduler.IScheduleTaskWork
{
    public const string TaskId = "SCHEDULE_TASK_ECOMMERCE_CHARGE";

    private readonly IEcommerceController _store;
    private readonly EnterpriseServerContext _db;
    private readonly ITaskManager _tasks;

    public EcommerceChargeTask(IEcommerceController store, EnterpriseServerContext db, ITaskManager tasks)
    {
        _store = store;
        _db = db;
        _tasks = tasks;
    }

    public Task DoWork(ScheduleInfo schedule, CancellationToken cancellation)
    {
        var thru = DateTime.UtcNow.AddDays(int.TryParse(schedule.Value("BILL_THRU_DAYS"), out var days) ? days : 0);
        var due = _db.EcInvoices.Where(i => i.UnpaidAmount > 0 && i.CreatedAt <= thru && i.SubscriptionId != null)
            .Select(i => new { i.UserId, SubscriptionId = i.SubscriptionId!.Value, i.Id, Unpaid = i.UnpaidAmount!.Value }).ToList();
        foreach (var subscription in due.GroupBy(i => (i.UserId, i.SubscriptionId)))
        {
            cancellation.ThrowIfCancellationRequested();
            var (userId, id) = subscription.Key;
            var profile = _db.EcSubscriptions.Where(s => s.Id == id && s.UserId == userId).Select(s => s.PaymentProfileId).FirstOrDefault();
            var amount = subscription.Sum(i => i.Unpaid);
            var invoices = string.Join(", ", subscription.Select(i => i.Id));
            try
            {
                if (profile == null)
                    throw new InvalidOperationException("the subscription has no payment profile to charge");
                _store.ProcessEcSubscriptionOfflinePayment(userId, id, profile, amount,
                    subscription.Select(i => new EcInvoicePayments { InvoiceId = i.Id, Amount = i.Unpaid }).ToList(),
                    "Scheduled charge", [], EsTransactionType.Payment, "", false);
                _tasks.Write($"Subscription {id} of user {userId}: {amount:0.00} charged for invoices {invoices}.");
            }
            catch (Exception ex) when (ex is InvalidOperationException or ArgumentException or UnauthorizedAccessException)
            {
                _tasks.WriteWarning(Scheduler.Source, TaskId, $"subscription {id}",
                    $"Subscription {id} of user {userId}: {amount:0.00} for invoices {invoices} was not charged: {ex.Message}", $"BILL_THRU_DAYS={days}");
            }
        }
        return Task.CompletedTask;
    }
}
