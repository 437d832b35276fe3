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
/// SCHEDULE_TASK_AZURE_APPS_EXPIRATION_MAINTENANCE, the Azure apps report (also scheduled weekly, or sent at once, from an
/// organization's general settings): the secrets and certificates of the tenant's applications and enterprise
/// applications (ORGANIZATION_ITEM_ID, 0 for every organization of the space joined to a tenant) that have expired or
/// expire within DAYS_TO_EXPIRE days, but those of the apps that WHITE_LIST names (names or app ids, comma separated),
/// by letter to EMAIL_ADDRESS_TO_NOTIFY, else the schedule's notification groups: the AzureAppsExpirationReportLetter, or
/// the AzureAppsReportLetter for the general settings' report (whose schedule stores no DAYS_TO_EXPIRE).
/// </summary>
public class AzureAppsExpirationMaintenanceTask : MicrosoftOnlineScheduledTask
{
    public const string TaskId = "SCHEDULE_TASK_AZURE_APPS_EXPIRATION_MAINTENANCE";
    public static readonly string[] Parameters =
        ["DAYS_TO_EXPIRE:Integer=30", "EMAIL_ADDRESS_TO_NOTIFY", "TEST_MODE:Boolean=false", "WHITE_LIST", "NOT_ESCALATE_AFTER_HOURS:Boolean=false", "ORGANIZATION_ITEM_ID:Integer=0"];

    private readonly IMicrosoftOnlineServicesController _online;

    public AzureAppsExpirationMaintenanceTask(EnterpriseServerContext db, SecurityContext security, IOrganizationController orgs, ITaskManager tasks, ISystemController system, IUserController users,
        IMicrosoftOnlineServicesController online)
        : base(db, security, orgs, tasks, system, users) => _online = online;

    protected override async Task Run(CancellationToken cancellation)
    {
        var days = Value("DAYS_TO_EXPIRE").Length > 0 ? Number("DAYS_TO_EXPIRE") : 30;
        var whiteList = Value("WHITE_LIST").Split([',', ';', '\n'], StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
        var until = DateTime.UtcNow.AddDays(days);
        var rows = new List<string?[]>();
        await ForEachOrganization(Number("ORGANIZATION_ITEM_ID"), cancellation, org =>
        {
            rows.AddRange(_online.GetTenantApplicationExpirations(org.Id)
                .Where(e => e.ExpirationDate <= until && !whiteList.Any(w => string.Equals(w, e.AppDisplayName, StringComparison.OrdinalIgnoreCase) || string.Equals(w, e.ApplicationId, StringComparison.OrdinalIgnoreCase)))
                .OrderBy(e => e.ExpirationDate).Select(e => new[]
                {
                    org.Name, e.AppDisplayName, e.ApplicationId, e.ResourceType.ToString(), e.ExpirationType.ToString(), e.DisplayName,
                    e.ExpirationDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture), e.ExpirationDate < DateTime.UtcNow ? "expired" : "expiring",
                }));
            return Task.CompletedTask;
        });
        Tasks.Write($"Application credentials expired or expiring within {days} days: {rows.Count}.");
        var template = Schedule.Parameters?.Any(p => p.ParameterId == "DAYS_TO_EXPIRE") == true ? "AzureAppsExpirationReportLetter" : "AzureAppsReportLetter";
        Send(Value("EMAIL_ADDRESS_TO_NOTIFY"), template, "Azure apps report: credentials expiring within " + days + " days",
            Table("Application credentials expired or expiring", ["Organization", "Application", "Application id", "Kind", "Credential", "Credential name", "Expires", "State"], rows),
            new Dictionary<string, string> { ["Days"] = days.ToString(CultureInfo.InvariantCulture), ["Count"] = rows.Count.ToString(CultureInfo.InvariantCulture) });
    }
}
