using System;
using System.Collections.Generic;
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
/// SCHEDULE_TASK_MOS_O365_USER_SYNC: the tenant of each organization (ORGANIZATION_ITEM_ID, 0 for all) into the panel, as
/// its switches say: its users the organization lacks imported (SYNC_USERS), its groups (SYNC_GROUPS), each Microsoft 365
/// account's licences (SYNC_LICENSES), display name, object id, alternate address and admin roles
/// (SYNC_USERS_ATTRIBUTES_AND_ROLES, reported only in ATTRIBUTE_TEST_MODE), its domains (SYNC_DOMAINS), its locations as
/// administrative units (SYNC_ADMINISTRTIVE_UNITS, for an organization whose settings sync them), and the accounts
/// that the tenant no longer has unmarked (DELETE_UNMATCHED_USERS); what was done goes to EMAIL_ADDRESS_TO_NOTIFY.
/// </summary>
public class MosO365UserSyncTask : MicrosoftOnlineScheduledTask
{
    public const string TaskId = "SCHEDULE_TASK_MOS_O365_USER_SYNC";
    public static readonly string[] Parameters =
    [
        "ORGANIZATION_ITEM_ID:Integer=0", "SYNC_USERS:Boolean=true", "SYNC_GROUPS:Boolean=true", "SYNC_LICENSES:Boolean=true",
        "SYNC_USERS_ATTRIBUTES_AND_ROLES:Boolean=true", "AAD_USER_SYNC_PRIORITY:Boolean=true", "SYNC_EMAIL_ADDRESSES:Boolean=true",
        "SYNC_DOMAINS:Boolean=true", "FIX_SUBSCRIPTIONS_QUANTITY:Boolean=true", "SYNC_AZURE_BUDGETS:Boolean=true", "SYNC_ADMINISTRTIVE_UNITS:Boolean=true",
        "REMOVE_ORPHANED_DLISTS:Boolean=false", "DELETE_UNMATCHED_USERS:Boolean=false", "DELETE_UNMATCHED_GROUPS:Boolean=false", "EMAIL_ADDRESS_TO_NOTIFY",
        "ATTRIBUTE_TEST_MODE:Boolean=false", "SYNC_UNMATCHED_PRIMARY_EMAILS:Boolean=true", "GROUP_AD_MASTER_SYNC_MODE:Boolean=false",
    ];

    /// <summary>Switches that no Enterprise Server service carries out.</summary>
    private static readonly string[] NoPath = ["FIX_SUBSCRIPTIONS_QUANTITY", "SYNC_AZURE_BUDGETS", "REMOVE_ORPHANED_DLISTS", "DELETE_UNMATCHED_GROUPS"];

    private readonly IOffice365SyncController _sync;
    private readonly IOffice365LicensesController _licenses;
    private readonly IOffice365DomainsController _domains;
    private readonly IMicrosoftOnlineServicesController _online;

    public MosO365UserSyncTask(EnterpriseServerContext db, SecurityContext security, IOrganizationController orgs, ITaskManager tasks, ISystemController system, IUserController users,
        IOffice365SyncController sync, IOffice365LicensesController licenses, IOffice365DomainsController domains, IMicrosoftOnlineServicesController online)
        : base(db, security, orgs, tasks, system, users)
    {
        _sync = sync;
        _licenses = licenses;
        _domains = domains;
        _online = online;
    }

    protected override async Task Run(CancellationToken cancellation)
    {
        foreach (var id in NoPath.Where(Flag))
            Tasks.Write($"{id}: this Enterprise Server has no such sync; nothing was done for it.");
        var rows = new List<string?[]>();
        await ForEachOrganization(Number("ORGANIZATION_ITEM_ID"), cancellation, org =>
        {
            var itemId = org.Id;
            void Row(string what, object? result) => rows.Add([org.Name, what, result?.ToString()]);
            if (Flag("SYNC_USERS"))
            {
                var users = _sync.GetO365UsersForImport(itemId).Where(u => !(u.UserPrincipalName ?? "").Contains("#EXT#", StringComparison.OrdinalIgnoreCase)).ToList();
                var imported = _sync.ImportO365Users(itemId, users, 0, 0, null!, false);
                Row("Users imported", imported.IsSuccess ? string.Join(", ", users.Select(u => u.UserPrincipalName)) : "refused: " + string.Join(", ", imported.ErrorCodes));
            }
            if (Flag("SYNC_GROUPS"))
            {
                var groups = _sync.GetO365GroupsForImport(itemId)
                    .Select(g => new ExchangeAccount { AccountName = g.AccountName ?? g.DisplayName, DisplayName = g.DisplayName, AzureObjectId = g.AzureObjectId }).ToList();
                _sync.ImportO365Groups(itemId, groups, 0);
                Row("Groups imported", string.Join(", ", groups.Select(g => g.DisplayName)));
            }
            var accounts = Db.ExchangeAccounts.Where(a => a.ItemID == itemId && a.IsO365Account && a.AzureObjectId != null
                && (a.AccountType == (int)ExchangeAccountType.User || a.AccountType == (int)ExchangeAccountType.Mailbox)).Select(a => new { a.AccountID, a.UserPrincipalName, a.DisplayName }).ToList();
            foreach (var account in accounts)
            {
                if (Flag("SYNC_LICENSES") && _licenses.SyncUserO365Licenses(itemId, account.AccountID) is { IsSuccess: false } licences)
                    Warn(account.UserPrincipalName!, $"Licences of {account.UserPrincipalName}: {string.Join(", ", licences.ErrorCodes)}");
                if (!Flag("SYNC_USERS_ATTRIBUTES_AND_ROLES"))
                    continue;
                if (Flag("ATTRIBUTE_TEST_MODE"))
                {
                    Row("Attributes and roles (test mode)", account.UserPrincipalName);
                    continue;
                }
                var attributes = _sync.SynchronizeAadUsersAdditionalAttributes(itemId, account.AccountID);
                var roles = _online.SyncUserO365Roles(itemId, account.AccountID);
                if (!attributes.IsSuccess || !roles.IsSuccess)
                    Warn(account.UserPrincipalName!, $"Attributes and roles of {account.UserPrincipalName}: {string.Join(", ", attributes.ErrorCodes.Concat(roles.ErrorCodes))}");
            }
            if (Flag("SYNC_LICENSES"))
                Row("Licences synced", accounts.Count);
            if (Flag("SYNC_USERS_ATTRIBUTES_AND_ROLES") && !Flag("ATTRIBUTE_TEST_MODE"))
                Row("Attributes and roles synced", accounts.Count);
            if (Flag("SYNC_DOMAINS"))
            {
                var domains = _domains.SyncOrgDomainsWithO365Domains(itemId);
                Row("Domains synced", domains.IsSuccess ? "done" : string.Join(", ", domains.ErrorCodes));
            }
            if (Flag("SYNC_ADMINISTRTIVE_UNITS") && O365Settings(itemId).SyncAdministrativeUnits)
                Row("Administrative units synced", string.Join(", ", SyncAdministrativeUnits(itemId)));
            if (Flag("DELETE_UNMATCHED_USERS"))
                Row("Accounts no longer in the tenant", string.Join(", ", _sync.CleanUpO365LocalOnly(itemId).InfoMessages));
            return Task.CompletedTask;
        });
        foreach (var row in rows)
            Tasks.Write(string.Join(": ", row));
        if (Value("EMAIL_ADDRESS_TO_NOTIFY").Length > 0)
            Send(Value("EMAIL_ADDRESS_TO_NOTIFY"), "AADSyncTaskLetter", "Microsoft 365 users sync", Table("Microsoft 365 users sync", ["Organization", "Step", "Result"], rows));
    }

    /// <summary>Each location of the organization is an administrative unit of the tenant (made where missing), its Microsoft 365 users members of it.</summary>
    private List<string> SyncAdministrativeUnits(int itemId)
    {
        var proxy = Proxy(itemId);
        var tenantId = TenantId(itemId);
        var units = proxy.GetAllAdministrativeUnits(tenantId) ?? [];
        var synced = new List<string>();
        foreach (var location in Db.OrganizationLocations.Where(l => l.ItemID == itemId).ToList())
        {
            var unit = units.FirstOrDefault(u => string.Equals(u.DisplayName, location.LocationName, StringComparison.OrdinalIgnoreCase))
                ?? proxy.CreateAdministrativeUnit(tenantId, new AadAdministrativeUnit { DisplayName = location.LocationName, Description = location.LocationId });
            var members = proxy.GetAdministrativeUnitUsers(tenantId, unit.Id) ?? [];
            foreach (var account in Db.ExchangeAccounts.Where(a => a.ItemID == itemId && a.OrganizationLocationId == location.ID && a.IsO365Account && a.AzureObjectId != null).ToList())
                if (!members.Contains(account.AzureObjectId, StringComparer.OrdinalIgnoreCase))
                    proxy.AddAdministrativeUnitMember(tenantId, unit.Id, account.UserPrincipalName!, account.AzureObjectId!);
            synced.Add(location.LocationName);
        }
        return synced;
    }
}
