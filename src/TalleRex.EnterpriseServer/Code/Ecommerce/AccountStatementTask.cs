using System.Collections.Generic;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Scheduling;
using TalleRex.EnterpriseServer.Code.System;
using TalleRex.EnterpriseServer.Code.Tasks;
using TalleRex.EnterpriseServer.Code.Users;

namespace TalleRex.EnterpriseServer.Code.Ecommerce;

/// <summary>
/// The work of SCHEDULE_TASK_ACCOUNT_STATEMENT: each open subscription's account statement (the store's PDF) is
/// e-mailed to its customer, and with NOTIFY_ON_ADMIN also to ADMIN_EMAIL_ADDRESSES_TO_NOTIFY (else the schedule's
/// notification groups); a customer without an address, or a statement that fails, is a warning and the run goes on.
/// </summary>
public class AccountStatementTask : Scheduler.IScheduleTaskWork
{
    public const string TaskId = "SCHEDULE_TASK_ACCOUNT_STATEMENT";

    private readonly IEcommerceController _store;
    private readonly ISystemController _system;
    private readonly EnterpriseServerContext _db;
    private readonly ITaskManager _tasks;

    public AccountStatementTask(IEcommerceController store, ISystemController system, EnterpriseServerContext db, ITaskManager tasks)
    {
        _store = store;
        _system = system;
        _db = db;
        _tasks = tasks;
    }

    public Task DoWork(ScheduleInfo schedule, CancellationToken cancellation)
    {
        var admins = schedule.Flag("NOTIFY_ON_ADMIN")
            ? ScheduleTaskLetters.Recipients(_db, schedule, schedule.Value("ADMIN_EMAIL_ADDRESSES_TO_NOTIFY"), ';', ',') : "";
        var subscriptions = _db.EcSubscriptions.Where(s => s.ParentId == null && s.CanceledAt == null && s.ArchivedAt == null)
            .OrderBy(s => s.UserId).ThenBy(s => s.Id).Select(s => new { s.Id, s.UserId, s.User.Email }).ToList();
        foreach (var s in subscriptions)
        {
            cancellation.ThrowIfCancellationRequested();
            var to = string.Join(";", new[] { s.Email, admins }.Where(a => !string.IsNullOrWhiteSpace(a)));
            try
            {
                if (string.IsNullOrWhiteSpace(s.Email))
                    throw new InvalidOperationException($"user {s.UserId} has no e-mail address");
                var caption = _store.GetEcSubscriptionCaption(s.UserId, s.Id);
                var pdf = _store.GetAccountStatementPdf(s.UserId, s.Id);
                var balance = $"{_store.GetSubscriptionBalance(s.UserId, s.Id):0.00}";
                var letter = MailTemplateLetters.Compose(_db, s.UserId, "AccountStatementLetter",
                    new Dictionary<string, string?> { ["Subscription"] = caption, ["Balance"] = balance, ["Email"] = s.Email },
                    $"Account statement {caption}", $"The account statement of subscription {caption} is attached.\r\nBalance: {balance}", false);
                ScheduleTaskLetters.Deliver(_system, _tasks, schedule, to, letter.Subject, letter.Body, letter.IsHtml,
                    [new EmailAttachment { FileName = $"statement-{s.Id}.pdf", ContentType = "application/pdf", Content = pdf }], letter.From, letter.Priority);
            }
            catch (Exception ex) when (ex is InvalidOperationException or ArgumentException or UnauthorizedAccessException)
            {
                _tasks.WriteWarning(Scheduler.Source, TaskId, $"subscription {s.Id}", $"No statement of subscription {s.Id} was sent: {ex.Message}", "");
            }
        }
        return Task.CompletedTask;
    }
}
