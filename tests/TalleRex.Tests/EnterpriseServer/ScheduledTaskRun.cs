using System.Text;
using Microsoft.Extensions.DependencyInjection;
using netDumbster.smtp;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.EnterpriseServer.Base.System;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Scheduling;
using TalleRex.EnterpriseServer.Code.System;

namespace TalleRex.Tests.EnterpriseServer;

/// <summary>
/// A task kind run as a user runs it: its schedule saved as the add-schedule page saves it (AddSchedule, signed in as
/// the caller), started as the schedules list's "run now" does, its letters caught by an SMTP listener of the test's
/// own that the system's SMTP settings name, and its run's log read from the audit log.
/// </summary>
public sealed class ScheduledTaskRun : IDisposable
{
    private readonly EsDatabase _db;

    public SimpleSmtpServer Smtp { get; } = SimpleSmtpServer.Start();

    public ScheduledTaskRun(EsDatabase db)
    {
        _db = db;
        using var scope = db.Scope(1);
        scope.ServiceProvider.GetRequiredService<ISystemController>().SetSystemSettings(SystemSettings.SmtpSettings, new SystemSettings
        {
            ["SmtpServer"] = "127.0.0.1", ["SmtpPort"] = Smtp.Configuration.Port.ToString(), [SystemSettings.SmtpMailboxEmailAddress] = "panel@tallerex.test",
        });
    }

    /// <summary>Saves and runs the schedule of the space, signed in as the user; gives the schedule's id once the run has ended.</summary>
    public async Task<int> Run(int packageId, string taskId, IDictionary<string, string> parameters, int userId = 1, UserRole role = UserRole.Administrator)
    {
        using var scope = _db.Scope(userId, role);
        var scheduler = scope.ServiceProvider.GetRequiredService<ISchedulerController>();
        var id = scheduler.AddSchedule(new ScheduleInfo
        {
            PackageId = packageId, TaskId = taskId, ScheduleName = taskId, ScheduleTypeId = "OneTime", StartTime = DateTime.Now.AddDays(1),
            MaxExecutionTime = 3600, PriorityId = "Normal", Enabled = true,
            Parameters = parameters.Select(p => new ScheduleTaskParameterInfo { TaskId = taskId, ParameterId = p.Key, ParameterValue = p.Value }).ToArray(),
        });
        Assert.True(id > 0, $"AddSchedule answered {id}");
        Assert.Equal(0, scheduler.StartSchedule(id));
        for (var i = 0; i < 600 && scheduler.GetSchedule(id).LastRun == null; i++)
            await Task.Delay(100);
        Assert.NotNull(scheduler.GetSchedule(id).LastRun);
        return id;
    }

    /// <summary>The execution logs of the kind's runs, as the audit log keeps them.</summary>
    public string Log(string taskId)
    {
        using var scope = _db.Scope();
        var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
        return string.Join("\n", context.AuditLog.Where(a => a.TaskName == taskId).AsEnumerable().Select(a => Encoding.UTF8.GetString(a.ExecutionLog ?? [])));
    }

    /// <summary>The letters received so far: each one's recipients, subject and body.</summary>
    public (string To, string Subject, string Body)[] Letters =>
        Smtp.ReceivedEmail.Select(m => (string.Join(";", m.ToAddresses.Select(a => a.Address)), m.Subject, m.MessageParts.FirstOrDefault()?.BodyData ?? "")).ToArray();

    /// <summary>
    /// The code that the privileged access confirm page's "send code" mails the user for a request token, as a user with
    /// an e-mail address.
    /// </summary>
    public string MailedCode(int userId, Guid token)
    {
        using var scope = _db.Scope(userId, UserRole.User);
        var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
        var user = context.Users.Single(u => u.UserID == userId);
        user.Email = string.IsNullOrWhiteSpace(user.Email) ? $"user{userId}@tallerex.test" : user.Email;
        context.SaveChanges();
        var before = Letters;
        Xunit.Assert.Equal(0, scope.ServiceProvider.GetRequiredService<TalleRex.EnterpriseServer.Code.Documentation.Access.IAccessItemsController>().SendRequestItemAccessCreationConfirmEmail(token));
        System.Threading.SpinWait.SpinUntil(() => Letters.Length > before.Length, 5000);
        return System.Text.RegularExpressions.Regex.Match(Letters.Except(before).Last(l => l.To == user.Email).Body, @"\d{6}").Value;
    }

    public void Dispose() => Smtp.Stop();
}
