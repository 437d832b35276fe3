using System.Collections.Generic;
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
/// SCHEDULE_TASK_MOS_O365_CREDENTIAL_REGENERATE: the tenant application of every organization joined to a tenant gets a
/// new client secret (the panel keeps it), as the organization's Microsoft 365 page regenerates it; the organizations
/// done and those that failed go to NOTIFY_EMAIL when NOTIFY_ON_SUCCESS or NOTIFY_ON_FAIL asks for them.
/// </summary>
public class MosO365CredentialRegenerateTask : MicrosoftOnlineScheduledTask
{
    public const string TaskId = "SCHEDULE_TASK_MOS_O365_CREDENTIAL_REGENERATE";
    public static readonly string[] Parameters = ["NOTIFY_EMAIL", "NOTIFY_ON_FAIL:Boolean=true", "NOTIFY_ON_SUCCESS:Boolean=false"];

    private readonly IMicrosoftOnlineServicesController _online;

    public MosO365CredentialRegenerateTask(EnterpriseServerContext db, SecurityContext security, IOrganizationController orgs, ITaskManager tasks, ISystemController system, IUserController users,
        IMicrosoftOnlineServicesController online)
        : base(db, security, orgs, tasks, system, users) => _online = online;

    protected override async Task Run(CancellationToken cancellation)
    {
        var rows = new List<string?[]>();
        await ForEachOrganization(0, cancellation, org =>
        {
            var result = _online.RegenerateO365ApiClientCredential(org.Id);
            rows.Add([org.Name, result.IsSuccess ? "regenerated" : "failed: " + string.Join(", ", result.ErrorCodes)]);
            if (!result.IsSuccess)
                Warn(org.Name, $"The tenant application's credential of {org.Name} was not regenerated: {string.Join(", ", result.ErrorCodes)}");
            return Task.CompletedTask;
        });
        var failed = Failed > 0 || rows.Any(r => r[1] != "regenerated");
        if ((failed && Flag("NOTIFY_ON_FAIL")) || (!failed && Flag("NOTIFY_ON_SUCCESS")))
            Send(Value("NOTIFY_EMAIL"), "MosO365CredentialsRegenerateLetter", "Microsoft 365 tenant application credentials " + (failed ? "not all regenerated" : "regenerated"),
                Table("Tenant application credentials", ["Organization", "Result"], rows));
    }
}
