using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.HostedSolution;
using TalleRex.EnterpriseServer.Code.System;
using TalleRex.EnterpriseServer.Code.Tasks;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;
using TalleRex.EnterpriseServer.Code.Users;

namespace TalleRex.EnterpriseServer.Code.MicrosoftOnlineServices;

/// <summary>
/// SCHEDULE_TASK_AUTO_ENFORCE_MFA_ON_USERS: each Microsoft 365 user account of the organization (ORGANIZATION_ID, 0 for
/// every organization of the space joined to a tenant), but those excluded from MFA enforcement, whose per-user MFA in
/// the tenant is not enforced gets it enforced; the task log names each account changed.
/// </summary>
public class AutoEnforceMfaTask : MicrosoftOnlineScheduledTask
{
    public const string TaskId = "SCHEDULE_TASK_AUTO_ENFORCE_MFA_ON_USERS";
    public static readonly string[] Parameters = ["ORGANIZATION_ID:Integer=0"];

    public AutoEnforceMfaTask(EnterpriseServerContext db, SecurityContext security, IOrganizationController orgs, ITaskManager tasks, ISystemController system, IUserController users)
        : base(db, security, orgs, tasks, system, users)
    {
    }

    protected override Task Run(CancellationToken cancellation) => ForEachOrganization(Number("ORGANIZATION_ID"), cancellation, async org =>
    {
        var (proxy, settings) = (Proxy(org.Id), O365Settings(org.Id));
        var accounts = Db.ExchangeAccounts.Where(a => a.ItemID == org.Id && a.IsO365Account && a.AzureObjectId != null && !a.ExcludeFromMFAEnforcement
            && (a.AccountType == (int)ExchangeAccountType.User || a.AccountType == (int)ExchangeAccountType.Mailbox)).Select(a => new { a.UserPrincipalName, a.AzureObjectId }).ToList();
        var enforced = 0;
        foreach (var account in accounts)
        {
            var state = await proxy.GetUserMfaStateAsync(settings, account.AzureObjectId);
            if (state == UserMfaStateEnum.enforced)
                continue;
            await proxy.UpdateUserMfaStateAsync(settings, account.AzureObjectId, UserMfaStateEnum.enforced);
            Tasks.Write($"{org.Name}: MFA enforced for {account.UserPrincipalName} (was {state?.ToString() ?? "unknown"}).");
            enforced++;
        }
        Tasks.Write($"{org.Name}: {enforced} of {accounts.Count} Microsoft 365 users had MFA enforced.");
    });
}
