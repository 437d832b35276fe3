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
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;
using TalleRex.EnterpriseServer.Code.Users;

namespace TalleRex.EnterpriseServer.Code.MicrosoftOnlineServices;

/// <summary>
/// SCHEDULE_TASK_MISSING_O365USER_NOTIFICATION: the tenant users (guests aside) that the organizations of the space lack,
/// listed to EMAIL_ADDRESSES_TO_NOTIFY; with IMPORT_USERS (and not TEST_MODE) they are imported at SERVICE_LEVEL_ID,
/// leaving out the tenant's administrators (EXCLUDE_ELEVATED_ROLES) and, with EXCLUDE_INSUFFICIENT_LICENSE_QUOTA, those
/// past the space's users quota (else the quota refuses the organization's import as a whole).
/// </summary>
public class MissingO365UserNotificationTask : MicrosoftOnlineScheduledTask
{
    public const string TaskId = "SCHEDULE_TASK_MISSING_O365USER_NOTIFICATION";
    public static readonly string[] Parameters =
    [
        "EMAIL_ADDRESSES_TO_NOTIFY", "TEST_MODE:Boolean=false", "IMPORT_USERS:Boolean=false", "SERVICE_LEVEL_ID:Integer=0",
        "EXCLUDE_ELEVATED_ROLES:Boolean=false", "EXCLUDE_INSUFFICIENT_LICENSE_QUOTA:Boolean=false", "ENABLE_CREATING_CONNECTWISE_TICKETS:Boolean=false",
    ];

    private readonly IOffice365SyncController _sync;

    public MissingO365UserNotificationTask(EnterpriseServerContext db, SecurityContext security, IOrganizationController orgs, ITaskManager tasks, ISystemController system, IUserController users,
        IOffice365SyncController sync)
        : base(db, security, orgs, tasks, system, users) => _sync = sync;

    protected override async Task Run(CancellationToken cancellation)
    {
        if (Flag("ENABLE_CREATING_CONNECTWISE_TICKETS"))
            Tasks.Write("ENABLE_CREATING_CONNECTWISE_TICKETS: this Enterprise Server makes no ConnectWise tickets; the report goes by letter only.");
        var import = Flag("IMPORT_USERS") && !Flag("TEST_MODE");
        var rows = new List<string?[]>();
        await ForEachOrganization(0, cancellation, org =>
        {
            var missing = _sync.GetO365UsersForImport(org.Id).Where(u => !(u.UserPrincipalName ?? "").Contains("#EXT#", StringComparison.OrdinalIgnoreCase)).ToList();
            var status = missing.ToDictionary(u => u, _ => import ? "imported" : "missing");
            if (import && Flag("EXCLUDE_ELEVATED_ROLES"))
                foreach (var user in missing.Where(u => Proxy(org.Id).GetO365UserRoles(O365Settings(org.Id), u.UserPrincipalName, u.AzureObjectId) != O365UserRoles.None).ToList())
                    (status[user], missing) = ("not imported: administrator", missing.Where(u => u != user).ToList());
            if (import && Flag("EXCLUDE_INSUFFICIENT_LICENSE_QUOTA"))
                foreach (var user in missing)
                {
                    if (!_sync.ImportO365Users(org.Id, [user], 0, Number("SERVICE_LEVEL_ID"), null!, false).IsSuccess)
                        status[user] = "not imported: users quota reached";
                }
            else if (import && missing.Count > 0 && _sync.ImportO365Users(org.Id, missing, 0, Number("SERVICE_LEVEL_ID"), null!, false) is { IsSuccess: false } refused)
            {
                foreach (var user in missing)
                    status[user] = "not imported: " + string.Join(", ", refused.ErrorCodes);
                Warn(org.Name, $"Organization {org.Name}: the import was refused ({string.Join(", ", refused.ErrorCodes)}).");
            }
            rows.AddRange(status.Select(s => new[] { org.Name, s.Key.DisplayName, s.Key.UserPrincipalName, s.Value }));
            return Task.CompletedTask;
        });
        Tasks.Write($"Tenant users missing from the panel: {rows.Count}.");
        Send(Value("EMAIL_ADDRESSES_TO_NOTIFY"), "MissingO365UserAdminNotificationLetter", "Microsoft 365 users missing from the panel" + (Flag("TEST_MODE") ? " (test mode)" : ""),
            Table("Microsoft 365 users missing from the panel", ["Organization", "Name", "User principal name", "Status"], rows),
            new Dictionary<string, string> { ["Count"] = rows.Count.ToString(CultureInfo.InvariantCulture) });
    }
}
