using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.HostedSolution;
using TalleRex.EnterpriseServer.Code.System;
using TalleRex.EnterpriseServer.Code.Tasks;
using TalleRex.EnterpriseServer.Code.Users;

namespace TalleRex.EnterpriseServer.Code.MicrosoftOnlineServices;

/// <summary>
/// SCHEDULE_TASK_UNIFIED_AUDIT_LOG_REPORT: an audit log query of the last GET_DATA_START_WITHIN_LAST_X_DAYS days in each
/// tenant of the space's organizations, for the operations of FILTER_BY_OPERATIONS (comma separated) and FREE_TEXT; its
/// records that name one of FILTER_BY_KEYWORDS in their operation or user (all records without keywords), once each
/// operation of a user with REMOVE_DUPLICATES, by letter to EMAIL_ADDRESS_TO_NOTIFY (UnifiedAuditLogReportLetter); an organization whose
/// Microsoft 365 security settings send its audit log report gets its own records at their address (UnifiedAuditLogReportLetterCustomerLevel).
/// </summary>
public class UnifiedAuditLogReportTask : MicrosoftOnlineScheduledTask
{
    public const string TaskId = "SCHEDULE_TASK_UNIFIED_AUDIT_LOG_REPORT";
    public static readonly string[] Parameters =
        ["EMAIL_ADDRESS_TO_NOTIFY", "GET_DATA_START_WITHIN_LAST_X_DAYS:Integer=1", "FILTER_BY_OPERATIONS", "FILTER_BY_KEYWORDS", "REMOVE_DUPLICATES:Boolean=false", "FREE_TEXT"];

    private static readonly string[] Columns = ["Organization", "Time (UTC)", "Operation", "User"];

    private readonly IMicrosoftOnlineServicesController _online;

    public UnifiedAuditLogReportTask(EnterpriseServerContext db, SecurityContext security, IOrganizationController orgs, ITaskManager tasks, ISystemController system, IUserController users,
        IMicrosoftOnlineServicesController online)
        : base(db, security, orgs, tasks, system, users) => _online = online;

    protected override async Task Run(CancellationToken cancellation)
    {
        static string[] List(string text) => text.Split([',', ';', '\n'], StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
        var (operations, keywords) = (List(Value("FILTER_BY_OPERATIONS")), List(Value("FILTER_BY_KEYWORDS")));
        var rows = new List<string?[]>();
        await ForEachOrganization(0, cancellation, async org =>
        {
            var query = _online.StartTenantAuditLogQuery(org.Id, DateTime.UtcNow.AddDays(-Math.Max(1, Number("GET_DATA_START_WITHIN_LAST_X_DAYS"))), DateTime.UtcNow,
                operations, [], [], [], Value("FREE_TEXT") is { Length: > 0 } text ? text : null!);
            for (var i = 0; !string.Equals(query.Status, "succeeded", StringComparison.OrdinalIgnoreCase); i++)
            {
                if (string.Equals(query.Status, "failed", StringComparison.OrdinalIgnoreCase) || i == 60)
                    throw new InvalidOperationException($"the audit log query {query.Id} did not succeed ({query.Status}).");
                await Task.Delay(TimeSpan.FromSeconds(i == 0 ? 0 : 5), cancellation);
                query = _online.GetTenantAuditLogQueryStatus(org.Id, query.Id);
            }
            var records = _online.GetTenantAuditLogQueryRecords(org.Id, query.Id)
                .Where(r => keywords.Length == 0 || keywords.Any(k => (r.Operation ?? "").Contains(k, StringComparison.OrdinalIgnoreCase) || (r.UserPrincipalName ?? "").Contains(k, StringComparison.OrdinalIgnoreCase)))
                .OrderByDescending(r => r.CreatedDateTime).ToList();
            if (Flag("REMOVE_DUPLICATES"))
                records = records.DistinctBy(r => (r.Operation?.ToLowerInvariant(), r.UserPrincipalName?.ToLowerInvariant())).ToList();
            var own = records.Select(r => new[] { org.Name, r.CreatedDateTime?.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture), r.Operation, r.UserPrincipalName }).ToList();
            rows.AddRange(own);
            if (Orgs.GetOrganizationMicrosoft365SecuritySettings(org.Id) is { SendUnifiedAuditLogReportEnabled: true } settings && !string.IsNullOrWhiteSpace(settings.SendUnifiedAuditLogReportEmailAddressToNotify))
                Send(settings.SendUnifiedAuditLogReportEmailAddressToNotify, "UnifiedAuditLogReportLetterCustomerLevel", $"Unified audit log report: {org.Name}",
                    Table("Unified audit log", Columns, own), new Dictionary<string, string> { ["Organization"] = org.Name });
        });
        Tasks.Write($"Audit log records: {rows.Count}.");
        Send(Value("EMAIL_ADDRESS_TO_NOTIFY"), "UnifiedAuditLogReportLetter", "Unified audit log report", Table("Unified audit log", Columns, rows));
    }
}
