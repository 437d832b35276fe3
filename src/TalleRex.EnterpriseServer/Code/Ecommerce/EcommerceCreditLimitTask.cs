using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Scheduling;
using TalleRex.EnterpriseServer.Code.System;
using TalleRex.EnterpriseServer.Code.Tasks;
using TalleRex.EnterpriseServer.Code.Users;

namespace TalleRex.EnterpriseServer.Code.Ecommerce;

/// <summary>
/// The work of SCHEDULE_TASK_ECOMMERCE_CREDIT_LIMIT_NOTIFICATION: each customer whose unpaid balance is over the
/// subscriptions' credit limit of its credit limit policy (where the policy is on) is told so by letter, and with
/// NOTIFY_ON_ADMIN ADMIN_EMAIL_ADDRESSES_TO_NOTIFY (else the schedule's notification groups) get the list of them.
/// </summary>
public class EcommerceCreditLimitTask : Scheduler.IScheduleTaskWork
{
    public const string TaskId = "SCHEDULE_TASK_ECOMMERCE_CREDIT_LIMIT_NOTIFICATION";

    private readonly IEcommerceController _store;
    private readonly IUserController _users;
    private readonly ISystemController _system;
    private readonly EnterpriseServerContext _db;
    private readonly ITaskManager _tasks;

    public EcommerceCreditLimitTask(IEcommerceController store, IUserController users, ISystemController system, EnterpriseServerContext db, ITaskManager tasks)
    {
        _store = store;
        _users = users;
        _system = system;
        _db = db;
        _tasks = tasks;
    }

    public Task DoWork(ScheduleInfo schedule, CancellationToken cancellation)
    {
        var over = new List<string>();
        var customers = _db.EcInvoices.Where(i => i.UnpaidAmount > 0).Select(i => i.UserId).Distinct().ToList();
        foreach (var userId in customers.OrderBy(u => u))
        {
            cancellation.ThrowIfCancellationRequested();
            var policy = _users.GetUserSettings(userId, UserSettings.EC_CREDIT_LIMIT_POLICY);
            if (!(bool.TryParse(policy?[UserSettings.EC_CREDIT_LIMIT_POLICY_Enabled], out var on) && on)
                || !decimal.TryParse(policy[UserSettings.EC_CREDIT_LIMIT_POLICY_SubscriptionsCreditLimit], NumberStyles.Number, CultureInfo.InvariantCulture, out var limit))
                continue;
            var balance = _store.GetCurrentBalanceForUser(userId);
            if (balance <= limit)
                continue;
            var user = _db.Users.Where(u => u.UserID == userId).Select(u => new { u.Username, u.Email, u.FirstName, u.LastName }).First();
            var line = $"{user.Username}: balance {balance:0.00} over the credit limit {limit:0.00}";
            over.Add(line);
            _tasks.Write(line);
            if (string.IsNullOrWhiteSpace(user.Email))
                _tasks.WriteWarning(Scheduler.Source, TaskId, user.Username, $"User {user.Username} has no e-mail address to be told of the credit limit.", "");
            else
            {
                var letter = MailTemplateLetters.Compose(_db, userId, "SettingsEcommerceEmailTemplateCreditLimitExceed", new Dictionary<string, string?>
                {
                    ["Username"] = user.Username, ["FirstName"] = user.FirstName, ["LastName"] = user.LastName, ["Email"] = user.Email,
                    ["Balance"] = $"{balance:0.00}", ["CreditLimit"] = $"{limit:0.00}",
                }, "Credit limit exceeded", $"Your balance of {balance:0.00} is over your credit limit of {limit:0.00}. Please pay your open invoices.", false);
                ScheduleTaskLetters.Deliver(_system, _tasks, schedule, user.Email, letter.Subject, letter.Body, letter.IsHtml, null, letter.From, letter.Priority);
            }
        }
        if (schedule.Flag("NOTIFY_ON_ADMIN") && over.Count > 0)
            ScheduleTaskLetters.Deliver(_system, _tasks, schedule, ScheduleTaskLetters.Recipients(_db, schedule, schedule.Value("ADMIN_EMAIL_ADDRESSES_TO_NOTIFY"), ';', ','),
                "Customers over their credit limit", string.Join("\r\n", over));
        return Task.CompletedTask;
    }
}
