using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base.Azure;
using TalleRex.EnterpriseServer.Base.HostedSolution;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.HostedSolution;
using TalleRex.EnterpriseServer.Code.Scheduling;
using TalleRex.EnterpriseServer.Code.Tasks;
using TalleRex.EnterpriseServer.Code.Users;

namespace TalleRex.EnterpriseServer.Code.ExchangeOnline;

/// <summary>
/// The work of SCHEDULE_TASK_REAPPLY_GLOBAL_SPAM_FILTERING_POLICY, which the global Exchange Online security policy
/// page schedules once (REMOVE_SCHEDULE_AFTER_EXECUTION): the anti-malware, anti-phishing and anti-spam policies of
/// that global policy made the managed policies of each organization of the schedule's space and those below whose
/// Microsoft 365 security settings have spam filtering on without their own policies. An organization that fails is
/// a warning and the run goes on.
/// </summary>
public class ReapplyGlobalSpamFilteringPolicyTask : Scheduler.IScheduleTaskWork
{
    public const string TaskId = ScheduleTaskParamters.ReapplyGlobalSpamFilteringTask.ScheduleTaskId;
    public static readonly string[] Parameters = [Scheduler.RemoveAfterExecution + ":Boolean=false"];

    private readonly ITaskManager _tasks;
    private readonly IOrganizationController _orgs;
    private readonly IExchangeOnlineController _exchangeOnline;
    private readonly IUserController _users;

    public ReapplyGlobalSpamFilteringPolicyTask(ITaskManager tasks, IOrganizationController orgs, IExchangeOnlineController exchangeOnline, IUserController users)
    {
        _tasks = tasks;
        _orgs = orgs;
        _exchangeOnline = exchangeOnline;
        _users = users;
    }

    public Task DoWork(ScheduleInfo schedule, CancellationToken cancellation)
    {
        var policy = _users.GetAdminGlobalExchangeOnlineSecurityPolicy();
        var configs = new EsEoSpamFilteringConfigs
        {
            AntiMalwarePolicy = FromPolicy<Microsoft365SecurityAntiMalwarePolicy>(policy, "AntiMalware")!,
            AntiPhishPolicy = FromPolicy<Microsoft365SecurityAntiPhishPolicy>(policy, "AntiPhish")!,
            AntiSpamPolicy = FromPolicy<Microsoft365SecurityAntiSpamPolicy>(policy, "AntiSpam")!,
        };
        var applied = 0;
        foreach (var org in _orgs.GetOrganizations(schedule.PackageId, true).OrderBy(o => o.Name))
        {
            cancellation.ThrowIfCancellationRequested();
            try
            {
                var settings = _orgs.GetOrganizationMicrosoft365SecuritySettings(org.Id);
                if (settings == null || !settings.SpamFilteringEnabled || settings.SpamFilteringOverrideGlobalPolicy)
                    continue;
                _exchangeOnline.Microsoft365SecuritySpamFilteringSettingsConfigure(org.Id, configs);
                applied++;
                _tasks.WriteInfo(Scheduler.Source, TaskId, org.Name, "The global spam filtering policy was applied.");
            }
            catch (Exception ex) when (ex is not OperationCanceledException)
            {
                _tasks.WriteWarning(Scheduler.Source, TaskId, org.Name, $"The global spam filtering policy was not applied to {org.Name}: {ex.Message}", $"ITEM_ID={org.Id}");
            }
        }
        _tasks.WriteInfo(Scheduler.Source, TaskId, schedule.ScheduleName, $"The global spam filtering policy was applied to {applied} organizations.");
        return Task.CompletedTask;
    }

    /// <summary>
    /// The policy of the area as the global policy's settings hold it: each property under
    /// "GlobalExchangeOnlineSecurityPolicy{area}{property}" (enums as numbers, lists as JSON); null when none is set.
    /// </summary>
    private static T? FromPolicy<T>(UserSettings? settings, string area) where T : class, new()
    {
        var policy = new T();
        var any = false;
        foreach (var property in typeof(T).GetProperties().Where(p => p.CanWrite))
        {
            var text = settings?["GlobalExchangeOnlineSecurityPolicy" + area + property.Name];
            if (text == null)
                continue;
            object? value = property.PropertyType == typeof(string) ? text
                : property.PropertyType == typeof(bool) ? bool.TryParse(text, out var b) && b
                : property.PropertyType == typeof(int) ? int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out var n) ? n : 0
                : property.PropertyType == typeof(List<string>) ? JsonSerializer.Deserialize<List<string>>(string.IsNullOrWhiteSpace(text) ? "[]" : text)
                : null;
            property.SetValue(policy, value);
            any = true;
        }
        return any ? policy : null;
    }
}
