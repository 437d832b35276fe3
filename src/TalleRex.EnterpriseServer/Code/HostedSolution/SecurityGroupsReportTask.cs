using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base.Scheduling;

namespace TalleRex.EnterpriseServer.Code.HostedSolution;

/// <summary>
/// SCHEDULE_TASK_SECURITY_GROUPS_REPORT (also the security groups page's report): the groups of the organization
/// that ORGANIZATION_ID (its item) names, else of the space's organizations, with their members, as the security
/// group report's file gives them, sent to EMAIL in the SecurityGroupsReportSuccessNotificationLetter; the organizations
/// whose report failed, with the reason, in the SecurityGroupsReportFailedNotificationLetter.
/// </summary>
public class SecurityGroupsReportTask(IServiceProvider services) : OrganizationScheduleTask(services)
{
    public static readonly string[] Parameters =
        [ScheduleTaskParamters.SecurityGroupsReportTask.EmailParameter, ScheduleTaskParamters.SecurityGroupsReportTask.OrganizationIdParameter + ":Integer=0"];

    protected override Task Run(CancellationToken cancellation)
    {
        var lines = new List<string>();
        var file = new StringBuilder();
        var failed = new List<string[]>();
        foreach (var org in OrganizationsOf(Number(ScheduleTaskParamters.SecurityGroupsReportTask.OrganizationIdParameter)))
        {
            string[] csv;
            try
            {
                csv = Encoding.UTF8.GetString(Organizations.GenerateSecurityGroupReport(org.Id)).Split("\r\n", StringSplitOptions.RemoveEmptyEntries);
            }
            catch (Exception ex) when (ex is not OperationCanceledException)
            {
                Warn(org.Name, $"The security groups report of {org.Name} failed: {ex.Message}");
                failed.Add([org.Name, ex.Message]);
                continue;
            }
            if (file.Length == 0)
                file.Append("\"Organization\",").Append(csv[0]).Append("\r\n");
            foreach (var row in csv.Skip(1))
                file.Append('"').Append(org.Name.Replace("\"", "\"\"")).Append("\",").Append(row).Append("\r\n");
            lines.AddRange(csv.Skip(1).Select(r => org.Name + " | " + r.Replace("\",\"", " | ").Trim('"')));
        }
        Write($"{lines.Count} group memberships are reported.");
        SendLetter(Value(ScheduleTaskParamters.SecurityGroupsReportTask.EmailParameter), "SecurityGroupsReportSuccessNotificationLetter", "Security groups",
            new Dictionary<string, string>(), lines, Encoding.UTF8.GetBytes(file.ToString()));
        if (failed.Count > 0)
            SendReport(Value(ScheduleTaskParamters.SecurityGroupsReportTask.EmailParameter), "SecurityGroupsReportFailedNotificationLetter", "Security groups report failed",
                new Dictionary<string, string> { ["Error"] = string.Join("; ", failed.Select(f => f[1])) }, ["Organization", "Error"], failed);
        return Task.CompletedTask;
    }
}
