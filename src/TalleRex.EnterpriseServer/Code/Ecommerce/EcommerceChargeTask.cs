using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base.Ecommerce;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Scheduling;
using TalleRex.EnterpriseServer.Code.System;
using TalleRex.EnterpriseServer.Code.Tasks;
using TalleRex.EnterpriseServer.Code.Users;

namespace TalleRex.EnterpriseServer.Code.Ecommerce;

/// <summary>
/// The work of SCHEDULE_TASK_ECOMMERCE_CHARGE: each subscription's unpaid invoices raised up to BILL_THRU_DAYS days
/// ahead are charged to its payment profile, as an online payment of the store; a charge that the gateway declines is
/// a warning of the task log, its invoices stay unpaid and the other subscriptions are still charged. The customer is
/// told of each charge (SettingsEcommerceEmailTemplatePaymentSuccess, SettingsEcommerceEmailTemplatePaymentFailed), the
/// schedule's notification groups of the charges that failed (SettingsEcommerceEmailTemplateFailedCharges).
/// </summary>
public class EcommerceChargeTask : Scheduler.IScheduleTaskWork
{
    public const string TaskId = "SCHEDULE_TASK_ECOMMERCE_CHARGE";

    private readonly IEcommerceController _store;
    private readonly EnterpriseServerContext _db;
    private readonly ITaskManager _tasks;
    private readonly ISystemController _system;
    private readonly IUserController _users;
    private readonly SecurityContext _security;

    public EcommerceChargeTask(IEcommerceController store, EnterpriseServerContext db, ITaskManager tasks, ISystemController system, IUserController users, SecurityContext security)
    {
        _store = store;
        _db = db;
        _tasks = tasks;
        _system = system;
        _users = users;
        _security = security;
    }

    public Task DoWork(ScheduleInfo schedule, CancellationToken cancellation)
    {
        var thru = DateTime.UtcNow.AddDays(int.TryParse(schedule.Value("BILL_THRU_DAYS"), out var days) ? days : 0);
        var due = _db.EcInvoices.Where(i => i.UnpaidAmount > 0 && i.CreatedAt <= thru && i.SubscriptionId != null)
            .Select(i => new { i.UserId, SubscriptionId = i.SubscriptionId!.Value, i.Id, Unpaid = i.UnpaidAmount!.Value }).ToList();
        var failed = new List<string>();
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
                Letter(userId, id, amount, invoices, "SettingsEcommerceEmailTemplatePaymentSuccess", "Payment received", "");
            }
            catch (Exception ex) when (ex is InvalidOperationException or ArgumentException or UnauthorizedAccessException)
            {
                _tasks.WriteWarning(Scheduler.Source, TaskId, $"subscription {id}",
                    $"Subscription {id} of user {userId}: {amount:0.00} for invoices {invoices} was not charged: {ex.Message}", $"BILL_THRU_DAYS={days}");
                Letter(userId, id, amount, invoices, "SettingsEcommerceEmailTemplatePaymentFailed", "Payment failed", ex.Message);
                failed.Add($"Subscription {id} of user {userId}: {amount:0.00} for invoices {invoices}: {ex.Message}");
            }
        }
        if (failed.Count > 0)
            ReportLetter.Send(_db, _system, _users, _security, _tasks, schedule, null, "SettingsEcommerceEmailTemplateFailedCharges",
                $"Failed charges: {failed.Count}", ReportLetter.List(failed), new Dictionary<string, string> { ["Count"] = failed.Count.ToString(CultureInfo.InvariantCulture) });
        return Task.CompletedTask;
    }

    private void Letter(int userId, int subscriptionId, decimal amount, string invoices, string template, string subject, string error) =>
        EcommerceController.CustomerLetter(_db, _system, userId, template, $"{subject}: {amount:0.00}",
            $"{subject}: {amount:0.00} for invoices {invoices} of subscription {subscriptionId}." + (error.Length > 0 ? $"\r\n{error}" : ""),
            new Dictionary<string, string?>
            {
                ["SubscriptionId"] = subscriptionId.ToString(CultureInfo.InvariantCulture), ["Amount"] = amount.ToString("0.00", CultureInfo.InvariantCulture),
                ["Invoices"] = invoices, ["Error"] = global::System.Net.WebUtility.HtmlEncode(error),
            });
}
