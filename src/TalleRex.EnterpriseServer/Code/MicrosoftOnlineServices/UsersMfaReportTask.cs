using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.ExchangeOnline;
using TalleRex.EnterpriseServer.Code.HostedSolution;
using TalleRex.EnterpriseServer.Code.System;
using TalleRex.EnterpriseServer.Code.Tasks;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.EnterpriseServer.Code.Users;

namespace TalleRex.EnterpriseServer.Code.MicrosoftOnlineServices;

/// <summary>
/// SCHEDULE_TASK_USERS_MFA_REPORT, the security compliance report (also sent once from an organization's security
/// settings page with its ORGANIZATION_ID): per organization, the tenant's MFA registration of its users (those without
/// MFA, or all with INCLUDE_MFA_REPORT_ALL_USERS; accounts excluded from MFA compliance left out), which the panel keeps
/// as each account's MfaPassed; its risky users
/// (INCLUDE_RISKY_USERS_REPORT) and its Defender incidents (INCLUDE_INCIDENTS_REPORT); by letter to
/// EMAIL_ADDRESS_TO_NOTIFY, else the schedule's notification groups (EmsComplianceReportLetter; EmsComplianceReportLetterCustomerLevel for one organization). With BASELINE_POLICY_SYNC_ENABLED, an organization whose
/// security settings auto-remediate their baseline has its tenant's user consent and (where the baseline asks for it) its
/// unified audit log, kept at least the baseline's days, set to the baseline.
/// </summary>
public class UsersMfaReportTask : MicrosoftOnlineScheduledTask
{
    public const string TaskId = "SCHEDULE_TASK_USERS_MFA_REPORT";
    public static readonly string[] Parameters =
    [
        "EMAIL_ADDRESS_TO_NOTIFY", "INCLUDE_MFA_REPORT:Boolean=true", "INCLUDE_MFA_REPORT_ALL_USERS:Boolean=false", "INCLUDE_NOT_JOINED_OF_AZURE_AD_REPORT:Boolean=false",
        "INCLUDE_INTUNE_NOT_JOINED_REPORT:Boolean=false", "INCLUDE_INTUNE_NOT_COMPLAINT_REPORT:Boolean=false", "INCLUDE_EMS_COMPLIANCE_REPORT:Boolean=false",
        "BASELINE_POLICY_SYNC_ENABLED:Boolean=false", "INCLUDE_RISKY_USERS_REPORT:Boolean=false", "GET_RISKY_DATA_START_WITHIN_LAST_X_DAYS:Integer=30",
        "INCLUDE_SECURITY_RECOMMENDATIONS_REPORT:Boolean=false", "INCLUDE_INCIDENTS_REPORT:Boolean=false", "INCLUDE_AI_SECURITY_ANALYSIS:Boolean=false",
    ];

    /// <summary>Sections that no Enterprise Server service reads for this report.</summary>
    private static readonly string[] NoPath =
    [
        "INCLUDE_NOT_JOINED_OF_AZURE_AD_REPORT", "INCLUDE_INTUNE_NOT_JOINED_REPORT", "INCLUDE_INTUNE_NOT_COMPLAINT_REPORT", "INCLUDE_EMS_COMPLIANCE_REPORT",
        "INCLUDE_SECURITY_RECOMMENDATIONS_REPORT", "INCLUDE_AI_SECURITY_ANALYSIS",
    ];

    private readonly IMicrosoftOnlineServicesController _online;

    public UsersMfaReportTask(EnterpriseServerContext db, SecurityContext security, IOrganizationController orgs, ITaskManager tasks, ISystemController system, IUserController users,
        IMicrosoftOnlineServicesController online)
        : base(db, security, orgs, tasks, system, users) => _online = online;

    protected override async Task Run(CancellationToken cancellation)
    {
        foreach (var id in NoPath.Where(Flag))
            Tasks.Write($"{id}: this Enterprise Server has no such section; it is left out of the report.");
        var html = new StringBuilder();
        await ForEachOrganization(Number("ORGANIZATION_ID"), cancellation, org =>
        {
            html.Append($"<h2>{WebUtility.HtmlEncode(org.Name)}</h2>");
            if (Flag("BASELINE_POLICY_SYNC_ENABLED"))
                SyncBaseline(org);
            if (Flag("INCLUDE_MFA_REPORT") || Flag("INCLUDE_MFA_REPORT_ALL_USERS"))
            {
                var data = Proxy(org.Id).GetAADUsersStrongAuthenticationData(O365Settings(org.Id));
                if (data.HasErrors)
                    throw new InvalidOperationException($"the tenant's MFA registrations were not read: {data.ErrorStatusCode} {data.ErrorResponseContent}");
                var excluded = Db.ExchangeAccounts.Where(a => a.ItemID == org.Id && a.ExcludeFromMFACompliance && a.UserPrincipalName != null).Select(a => a.UserPrincipalName!).ToHashSet(StringComparer.OrdinalIgnoreCase);
                var registrations = (data.UsersStrongAuthentication ?? []).Where(u => !excluded.Contains(u.UserPrincipalName ?? "")).ToDictionary(u => u.UserPrincipalName ?? "", StringComparer.OrdinalIgnoreCase);
                foreach (var account in Db.ExchangeAccounts.Where(a => a.ItemID == org.Id && a.UserPrincipalName != null).ToList())
                    if (registrations.TryGetValue(account.UserPrincipalName!, out var registration))
                        account.MfaPassed = registration.IsMfaRegistered;
                Db.SaveChanges();
                var users = registrations.Values.Where(u => Flag("INCLUDE_MFA_REPORT_ALL_USERS") || !u.IsMfaRegistered).OrderBy(u => u.UserPrincipalName);
                html.Append(Table(Flag("INCLUDE_MFA_REPORT_ALL_USERS") ? "Users' MFA" : "Users without MFA", ["User principal name", "MFA registered", "Methods", "Default method"],
                    users.Select(u => new[] { u.UserPrincipalName, u.IsMfaRegistered ? "yes" : "no", string.Join(", ", u.StrongAuthenticationMethods ?? []), u.DefaultMfaMethod })));
            }
            if (Flag("INCLUDE_RISKY_USERS_REPORT"))
            {
                var since = DateTime.UtcNow.AddDays(-Math.Max(1, Number("GET_RISKY_DATA_START_WITHIN_LAST_X_DAYS")));
                html.Append(Table("Risky users", ["User principal name", "Risk level", "Risk state", "Last updated"], _online.GetRiskyUsers(org.Id)
                    .Where(u => u.RiskLastUpdatedDateTime >= since).Select(u => new[]
                    {
                        u.UserPrincipalName, u.RiskLevel?.Value, u.RiskState?.Value, u.RiskLastUpdatedDateTime.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture),
                    })));
            }
            if (Flag("INCLUDE_INCIDENTS_REPORT") && _online.GetMicrosoftDefenderIncidentsCount(org.PackageId, org.Id) is { } incidents)
                html.Append(Table("Defender incidents", ["Unresolved", "High", "Medium", "Low"],
                    [[incidents.UnresolvedCount.ToString(CultureInfo.InvariantCulture), incidents.HighSeverityCount.ToString(CultureInfo.InvariantCulture),
                        incidents.MediumSeverityCount.ToString(CultureInfo.InvariantCulture), incidents.LowSeverityCount.ToString(CultureInfo.InvariantCulture)]]));
            return Task.CompletedTask;
        });
        // One organization's report (its security settings page sends it so) is the customer's letter.
        Send(Value("EMAIL_ADDRESS_TO_NOTIFY"), Number("ORGANIZATION_ID") > 0 ? "EmsComplianceReportLetterCustomerLevel" : "EmsComplianceReportLetter", "Security compliance report", html.ToString());
    }

    private void SyncBaseline(Organization org)
    {
        var baseline = Orgs.GetOrganizationAzureSecuritySettings(org.Id);
        if (baseline.BaselineAutoRemediateEnabled != true)
        {
            Tasks.Write($"{org.Name}: the baseline is not auto-remediated; the tenant is left as it is.");
            return;
        }
        var o365 = O365Settings(org.Id);
        if (baseline.BaselineUserConsentSettings is { } consent)
            Proxy(org.Id).UpdateAuthorizationPolicyUserConsent(o365, consent);
        if (baseline.BaselineUnifiedAuditLogEnabled != true)
            return;
        var exchange = ExchangeOnlineController.TenantProxy(Db, org);
        var credentials = ExchangeOnlineController.TenantCredentials(o365, org, Security.UserId);
        var audit = exchange.GetAdminAuditLogConfig(credentials);
        var days = baseline.BaselineUnifiedAuditLogMinimumDays is { } d ? TimeSpan.FromDays(d) : (TimeSpan?)null;
        if (audit?.UnifiedAuditLogIngestionEnabled != true || audit.AdminAuditLogAgeLimit < days)
            exchange.UpdateAdminAuditLogConfig(credentials, new ExchangeOnlineAdminAuditLogConfig
            {
                UnifiedAuditLogIngestionEnabled = true, AdminAuditLogAgeLimit = audit?.AdminAuditLogAgeLimit > days ? audit.AdminAuditLogAgeLimit : days,
            });
    }
}
