using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.EnterpriseServer.Base.AgentModel;
using TalleRex.EnterpriseServer.Base.Auth;
using TalleRex.EnterpriseServer.Base.Bot;
using TalleRex.EnterpriseServer.Base.Bot.CynedexAuth;
using TalleRex.EnterpriseServer.Base.Bot.Policy;
using TalleRex.EnterpriseServer.Base.ConnectWise;
using TalleRex.EnterpriseServer.Base.HostedSolution;
using TalleRex.EnterpriseServer.Base.TicketBoardRouting;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Base.WindowsAgent;
using TalleRex.EnterpriseServer.Code.AgentModels;
using TalleRex.EnterpriseServer.Code.Auth;
using TalleRex.EnterpriseServer.Code.CheckIn;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.ConnectWise.Interfaces;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.HostedSolution;
using TalleRex.EnterpriseServer.Code.MicrosoftOnlineServices;
using TalleRex.EnterpriseServer.Code.RemoteDesktopServices;
using TalleRex.EnterpriseServer.Code.Servers;
using TalleRex.EnterpriseServer.Code.Tasks;
using TalleRex.EnterpriseServer.Code.TicketBoardRouting;
using TalleRex.EnterpriseServer.Code.Users;
using TalleRex.EnterpriseServer.Code.WindowsAgent;
using TalleRex.EnterpriseServer.DataBase;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.RemoteDesktopServices;

namespace TalleRex.EnterpriseServer.Code.Bot;

/// <summary>
/// The Teams bot's service. The bot reaches the panel through it: it looks up the organizations' users (by e-mail,
/// account name or Entra object id), reads and changes ConnectWise tickets over the administrator's ConnectWise policy,
/// reads Defender and Entra risk data through the Microsoft Online provider of the organization's space, keeps its Teams
/// app on the tenant, and sends its messages through the Service Bus queue of the bot policy. The bot calls its AI
/// models itself: it reads their endpoints here (<see cref="GetAgentEndpoints"/>), so no answer here is made by a model.
/// Organizations are reached through the organizations service, which refuses one that the caller may not reach.
/// </summary>
public partial class BotController : MicrosoftOnlineSatelliteBase, IBotController
{
    private const string TaskSource = "BOT";

    /// <summary>The bot policy's switch of the MCP server policy (the group keeps the bot's other settings).</summary>
    internal const string McpServerPolicyEnabled = "BotPolicyMcpServerPolicyEnabled";

    private readonly IMicrosoftOnlineServicesController _mso;
    private readonly IRemoteDesktopServicesController _rds;
    private readonly IWindowsAgentController _agent;
    private readonly IConnectWiseController _connectWise;
    private readonly IConnectwiseTicketBoardRoutingController _routing;
    private readonly IAgentModelsController _agentModels;
    private readonly IServerController _servers;
    private readonly IAuthController _auth;
    private readonly ITaskManager _taskManager;
    private readonly IServiceProvider _services;

    public BotController(EnterpriseServerContext db, SecurityContext security, IOrganizationController orgs,
        IMicrosoftOnlineServicesController mso, IRemoteDesktopServicesController rds, IWindowsAgentController agent,
        IConnectWiseController connectWise, IConnectwiseTicketBoardRoutingController routing, IAgentModelsController agentModels,
        IServerController servers, IAuthController auth, ITaskManager taskManager, IServiceProvider services)
        : base(db, security, orgs)
    {
        _mso = mso;
        _rds = rds;
        _agent = agent;
        _connectWise = connectWise;
        _routing = routing;
        _agentModels = agentModels;
        _servers = servers;
        _auth = auth;
        _taskManager = taskManager;
        _services = services;
    }

    // Lookups

    /// <summary>The organizations' accounts that the caller may reach: an administrator all, others those of their spaces.</summary>
    private IQueryable<ExchangeAccountsEntity> ReachableAccounts()
    {
        var accounts = Db.ExchangeAccounts.AsNoTracking();
        if (Security.IsAdministrator)
            return accounts;
        var users = ReachableUserIds();
        var items = Db.ServiceItems.Where(i => Db.Packages.Any(p => p.PackageID == i.PackageID && users.Contains(p.UserID))).Select(i => i.ItemID);
        return accounts.Where(a => items.Contains(a.ItemID));
    }

    private List<int> ReachableUserIds()
    {
        if (!Security.IsAuthenticated)
            return [];
        return Log.AuditLogController.UserTree(Db, Security.EffectiveUserId > 0 ? Security.EffectiveUserId : Security.UserId).ToList();
    }

    /// <summary>The account of an e-mail address: its primary address, sign-in name or one of its other addresses.</summary>
    private ExchangeAccountsEntity AccountByEmail(string email)
    {
        var address = (email ?? string.Empty).Trim();
        if (address.Length == 0)
            return null;
        return ReachableAccounts().Where(a => a.PrimaryEmailAddress == address || a.UserPrincipalName == address
                || a.ExchangeAccountEmailAddresses.Any(e => e.EmailAddress == address))
            .OrderBy(a => a.AccountID).FirstOrDefault();
    }

    private ExchangeAccountsEntity AccountByAadId(string aadId)
    {
        var id = (aadId ?? string.Empty).Trim();
        return id.Length == 0 ? null : ReachableAccounts().Where(a => a.AzureObjectId == id).OrderBy(a => a.AccountID).FirstOrDefault();
    }

    private static string EmailOf(ExchangeAccountsEntity a) =>
        a == null ? null : !string.IsNullOrWhiteSpace(a.PrimaryEmailAddress) ? a.PrimaryEmailAddress : a.UserPrincipalName;

    /// <summary>The user who owns the organization's space.</summary>
    private int OrgOwner(int itemId) =>
        Db.ServiceItems.Where(i => i.ItemID == itemId).Join(Db.Packages, i => i.PackageID, p => p.PackageID, (i, p) => (int?)p.UserID).FirstOrDefault()
        ?? throw new InvalidOperationException($"Organization {itemId} is not found.");

    /// <summary>The bot policy that binds a user: its own or the nearest owner's.</summary>
    private UserSettings BotPolicy(int userId) => UserSettingsStore.Load(Db, userId, UserSettings.BOT_POLICY);

    private UserSettings AdminBotPolicy() => BotPolicy(MigrationManager.AdministratorUserId);

    public UserPermissions GetUserPermissions(string email) =>
        AccountByEmail(email) == null ? null : new UserPermissions();

    /// <summary>What the bot can say it reaches: the database, and how many organizations and users the caller sees.</summary>
    public async Task<string> Test()
    {
        var accounts = ReachableAccounts();
        var organizations = await accounts.Select(a => a.ItemID).Distinct().CountAsync();
        var users = await accounts.CountAsync(a => a.AccountType == (int)ExchangeAccountType.User || a.AccountType == (int)ExchangeAccountType.Mailbox);
        return $"TalleRex Enterprise Server is reachable: {organizations} organizations, {users} users.";
    }

    /// <summary>Every account of the address, as name and value pairs the bot puts in its answers.</summary>
    public Task<List<Dictionary<string, string>>> GetUserByEmail(string email)
    {
        var address = (email ?? string.Empty).Trim();
        var rows = (from a in ReachableAccounts()
                    where address != "" && (a.PrimaryEmailAddress == address || a.UserPrincipalName == address
                        || a.ExchangeAccountEmailAddresses.Any(e => e.EmailAddress == address))
                    join i in Db.ServiceItems on a.ItemID equals i.ItemID
                    join o in Db.ExchangeOrganizations on a.ItemID equals o.ItemID
                    join l in Db.SupportServiceLevels on a.LevelID equals (int?)l.LevelID into levels
                    from l in levels.DefaultIfEmpty()
                    orderby a.AccountID
                    select new { a, i.ItemName, o.OrganizationID, Level = l.LevelName }).ToList();
        return Task.FromResult(rows.Select(r => new Dictionary<string, string>
        {
            ["AccountId"] = r.a.AccountID.ToString(),
            ["ItemId"] = r.a.ItemID.ToString(),
            ["OrganizationId"] = r.OrganizationID,
            ["OrganizationName"] = r.ItemName,
            ["AccountName"] = r.a.AccountName,
            ["DisplayName"] = r.a.DisplayName,
            ["PrimaryEmailAddress"] = r.a.PrimaryEmailAddress,
            ["UserPrincipalName"] = r.a.UserPrincipalName,
            ["AzureObjectId"] = r.a.AzureObjectId,
            ["IsVIP"] = r.a.IsVIP.ToString(),
            ["ServiceLevel"] = r.Level,
        }).ToList());
    }

    public Task<UserReportModel> GetUserDetailedDataByEmail(string email) =>
        Task.FromResult(AccountByEmail(email) == null ? null : new UserReportModel());

    public BotUserLite GetUserLiteByEmail(string email) => AccountByEmail(email) == null ? null : new BotUserLite();

    public BotUserByEmailLite GetUserByEmailLite(string email) => AccountByEmail(email) == null ? null : new BotUserByEmailLite();

    public BotUserLite GetUserDataLiteByAadId(string aadId) => AccountByAadId(aadId) == null ? null : new BotUserLite();

    /// <summary>The support service level given to the account; null when it has none.</summary>
    public ServiceLevel GetUserServiceLevelByEmail(string email)
    {
        var level = AccountByEmail(email)?.LevelID;
        return level == null ? null : Orgs.GetSupportServiceLevel(level.Value);
    }

    /// <summary>The account behind a device's signed-in user: by its Entra object id, else by its sign-in or account name.</summary>
    public DeviceUserInfo GetDeviceUser(Guid azureAdId, string username)
    {
        var name = (username ?? string.Empty).Trim();
        var slash = name.LastIndexOf('\\');
        var shortName = slash >= 0 ? name[(slash + 1)..] : name;
        var account = azureAdId != Guid.Empty ? AccountByAadId(azureAdId.ToString()) : null;
        var isAzureAd = account != null;
        account ??= shortName.Length == 0 ? null : ReachableAccounts()
            .Where(a => a.UserPrincipalName == shortName || a.SamAccountName == shortName || a.AccountName == shortName || a.SamAccountName == name)
            .OrderBy(a => a.AccountID).FirstOrDefault();
        return account == null ? null : new DeviceUserInfo
        {
            AccountId = account.AccountID,
            AccountType = (ExchangeAccountType)account.AccountType,
            AccountDisplayName = account.DisplayName,
            Name = name,
            IsAzureAd = isAzureAd,
        };
    }

    /// <summary>
    /// Whether the address's account is a VIP; the organization (by name or ID) and the ConnectWise company of its
    /// owner narrow the search when given.
    /// </summary>
    public bool IsUserVip(string email, string orgName, string companyIdentifier)
    {
        var address = (email ?? string.Empty).Trim();
        if (address.Length == 0)
            return false;
        var accounts = ReachableAccounts().Where(a => a.PrimaryEmailAddress == address || a.UserPrincipalName == address
            || a.ExchangeAccountEmailAddresses.Any(e => e.EmailAddress == address));
        if (!string.IsNullOrWhiteSpace(orgName))
        {
            var name = orgName.Trim();
            accounts = accounts.Where(a => Db.ServiceItems.Any(i => i.ItemID == a.ItemID && i.ItemName == name)
                || Db.ExchangeOrganizations.Any(o => o.ItemID == a.ItemID && o.OrganizationID == name));
        }
        if (!string.IsNullOrWhiteSpace(companyIdentifier))
        {
            var company = companyIdentifier.Trim();
            accounts = accounts.Where(a => Db.ServiceItems.Any(i => i.ItemID == a.ItemID
                && Db.Packages.Any(p => p.PackageID == i.PackageID && Db.Users.Any(u => u.UserID == p.UserID && u.ConnectWiseCompanyId == company))));
        }
        return accounts.Any(a => a.IsVIP);
    }

    public DeviceInfo[] GetUserDevices(string email)
    {
        var account = AccountByEmail(email);
        return account == null ? [] : _agent.GetDevicesByAccountId(account.AccountID);
    }

    /// <summary>One entry for each of the panel users given that the caller may reach, in the order given.</summary>
    public List<BotUserLite> GetUsersInfoByUserIds(int[] userIds)
    {
        var ids = (userIds ?? []).Distinct().ToList();
        var existing = Db.Users.Where(u => ids.Contains(u.UserID)).Select(u => u.UserID).ToHashSet();
        return ids.Where(id => existing.Contains(id) && Security.CanAccessUser(Db, id)).Select(_ => new BotUserLite()).ToList();
    }

    public string LookupEmailFromAadId(string aadId) => EmailOf(AccountByAadId(aadId));

    public string LookupEmailFromAccountName(string accountName)
    {
        var name = (accountName ?? string.Empty).Trim();
        return name.Length == 0 ? null : EmailOf(ReachableAccounts()
            .Where(a => a.AccountName == name || a.SamAccountName == name || a.UserPrincipalName == name)
            .OrderBy(a => a.AccountID).FirstOrDefault());
    }

    public string LookupEmailFromAccountNameByOrg(int orgItemId, string accountName)
    {
        OrgItem(orgItemId);
        var name = (accountName ?? string.Empty).Trim();
        return name.Length == 0 ? null : EmailOf(Db.ExchangeAccounts.AsNoTracking()
            .Where(a => a.ItemID == orgItemId && (a.AccountName == name || a.SamAccountName == name || a.UserPrincipalName == name))
            .OrderBy(a => a.AccountID).FirstOrDefault());
    }

    /// <summary>The account of the address is synchronized with its Entra user (the sync service's task); null when none.</summary>
    public Task<SyncAadUserToCynedexModel> SyncAadUserToCynedex(string email)
    {
        var account = AccountByEmail(email);
        if (account == null)
            return Task.FromResult<SyncAadUserToCynedexModel>(null);
        var sync = _services.GetRequiredService<IOffice365SyncController>();
        var result = sync.SetUserSynchronizationWithO365(account.ItemID, account.AccountID, true);
        if (result != null && !result.IsSuccess)
            throw new InvalidOperationException($"The account {EmailOf(account)} could not be synchronized: {string.Join(", ", result.ErrorCodes)}");
        return Task.FromResult(new SyncAadUserToCynedexModel());
    }

    /// <summary>The members (e-mail or sign-in names) whose account has a work entry of check-in open now.</summary>
    public Task<List<string>> FilterCheckedInMembers(List<string> members)
    {
        var names = (members ?? []).Where(m => !string.IsNullOrWhiteSpace(m)).Select(m => m.Trim()).ToList();
        var open = Db.TimeEntries.AsNoTracking().Where(e => e.Type == CheckInData.WorkEntry && e.EndDate == null).Select(e => e.AccountId);
        var checkedIn = ReachableAccounts().Where(a => open.Contains(a.AccountID)
                && (names.Contains(a.PrimaryEmailAddress) || names.Contains(a.UserPrincipalName) || names.Contains(a.AccountName)))
            .Select(a => new { a.PrimaryEmailAddress, a.UserPrincipalName, a.AccountName }).ToList();
        return Task.FromResult(names.Where(n => checkedIn.Any(a => string.Equals(a.PrimaryEmailAddress, n, StringComparison.OrdinalIgnoreCase)
            || string.Equals(a.UserPrincipalName, n, StringComparison.OrdinalIgnoreCase)
            || string.Equals(a.AccountName, n, StringComparison.OrdinalIgnoreCase))).ToList());
    }

    /// <summary>One entry for each customer (a user with a space holding an organization) that the caller may reach.</summary>
    public List<CustomerOrganizationInfo> GetCustomersWithOrganizations()
    {
        var owners = (from o in Db.ExchangeOrganizations
                      join i in Db.ServiceItems on o.ItemID equals i.ItemID
                      join p in Db.Packages on i.PackageID equals p.PackageID
                      select p.UserID).Distinct().ToList();
        return owners.Where(u => Security.CanAccessUser(Db, u)).OrderBy(u => u).Select(_ => new CustomerOrganizationInfo()).ToList();
    }

    /// <summary>On when an organization is joined to the tenant and the bot policy binding its owner is on.</summary>
    public bool IsBotEnabledForTenant(Guid tenantId)
    {
        foreach (var itemId in ReachableAccounts().Select(a => a.ItemID).Distinct().ToList()
                     .Union(Db.ExchangeOrganizations.Select(o => o.ItemID).ToList().Where(i => Security.IsAdministrator)))
        {
            if (Orgs.GetOrganizationO365TenantId(itemId) == tenantId && BotPolicy(OrgOwner(itemId)).GetBool(UserSettings.BOT_POLICY_ENABLED))
                return true;
        }
        return false;
    }

    /// <summary>The administrator's bot policy (the model carries none of its settings yet); null while the bot is off.</summary>
    public Task<BotPolicyOptions> GetBotPolicyOptions() =>
        Task.FromResult(AdminBotPolicy().GetBool(UserSettings.BOT_POLICY_ENABLED) ? new BotPolicyOptions() : null);

    /// <summary>The user's own MCP servers as the policy page edits them, keys left out.</summary>
    public async Task<McpServerPolicyOptions> GetMcpServerPolicyOptions(int organizationUserId)
    {
        Security.CheckUserAccess(Db, organizationUserId);
        return new McpServerPolicyOptions
        {
            Enabled = UserSettingsStore.ReadOwn(Db, organizationUserId, UserSettings.BOT_POLICY)?.GetBool(McpServerPolicyEnabled) ?? false,
            Servers = (await McpServersController.OwnServers(Db, organizationUserId)).Select(s => McpServersController.ToItem(s, withSecret: false)).ToList(),
        };
    }

    /// <summary>What the user's bot works with: the switch that binds it (its own or an owner's) and the servers in force, keys included.</summary>
    public async Task<McpServerPolicyOptions> GetMcpServerPolicyOptionsWithSecrets(int organizationUserId)
    {
        Security.CheckUserAccess(Db, organizationUserId);
        var servers = (await McpServersController.OwnServers(Db, organizationUserId)).Where(s => s.Enabled)
            .Select(s => McpServersController.ToItem(s, withSecret: true)).ToList();
        servers.AddRange(await McpServersController.Merged(Db, organizationUserId, withSecrets: true, enabledOnly: true));
        return new McpServerPolicyOptions { Enabled = BotPolicy(organizationUserId).GetBool(McpServerPolicyEnabled), Servers = servers };
    }

    /// <summary>
    /// The list replaces the user's servers: an item with the Id of one of them updates it (an empty key with
    /// UseExistingServiceApiKey keeps the stored one), others are added, and the ones left out are deleted.
    /// </summary>
    public async Task<McpServerPolicyOptions> SaveMcpServerPolicyOptions(int userId, McpServerPolicyOptions options)
    {
        Security.CheckUserAccess(Db, userId);
        options ??= new McpServerPolicyOptions();
        var items = options.Servers ?? [];
        foreach (var item in items)
            McpServersController.Validate(item);

        var rows = await Db.McpServers.Where(s => s.UserID == userId).ToListAsync();
        var kept = new HashSet<McpServersEntity>();
        foreach (var item in items)
        {
            var row = item.Id > 0 ? rows.FirstOrDefault(r => r.McpServerId == item.Id) : null;
            if (row == null)
            {
                row = new McpServersEntity { UserID = userId };
                Db.McpServers.Add(row);
            }
            McpServersController.Apply(row, item, keepKey: true);
            kept.Add(row);
        }
        var removed = rows.Where(r => !kept.Contains(r)).ToList();
        var removedIds = removed.Select(r => r.McpServerId).ToList();
        Db.OrganizationMcpServers.RemoveRange(Db.OrganizationMcpServers.Where(o => o.McpServerId != null && removedIds.Contains(o.McpServerId.Value)));
        Db.McpServers.RemoveRange(removed);

        var flag = await Db.UserSettings.FirstOrDefaultAsync(s => s.UserID == userId && s.SettingsName == UserSettings.BOT_POLICY && s.PropertyName == McpServerPolicyEnabled);
        if (flag == null)
            Db.UserSettings.Add(flag = new UserSettingsEntity { UserID = userId, SettingsName = UserSettings.BOT_POLICY, PropertyName = McpServerPolicyEnabled });
        flag.PropertyValue = options.Enabled ? "True" : "False";
        await Db.SaveChangesAsync();
        _taskManager.WriteInfo(TaskSource, "SAVE_MCP_SERVER_POLICY", userId.ToString(), $"Servers={kept.Count}; Enabled={options.Enabled}");
        return await GetMcpServerPolicyOptions(userId);
    }

    public bool IsAzureTicketSearchConfigured()
    {
        var policy = AdminBotPolicy();
        return !string.IsNullOrWhiteSpace(policy[UserSettings.BOT_POLICY_AZURE_SEARCH_ENDPOINT])
            && !string.IsNullOrWhiteSpace(policy[UserSettings.BOT_POLICY_AZURE_SEARCH_API_KEY])
            && !string.IsNullOrWhiteSpace(policy[UserSettings.BOT_POLICY_AZURE_SEARCH_TICKET_NAME]);
    }

    /// <summary>The check-in policy that binds the user (the model carries none of its settings yet).</summary>
    public CheckInTelriVanSettings GetCheckInTelriVanSettings(int userId)
    {
        Security.CheckUserAccess(Db, userId);
        var policy = UserSettingsStore.Load(Db, userId, UserSettings.CHECK_IN_POLICY);
        return policy.SettingsArray.Length == 0 ? null : new CheckInTelriVanSettings();
    }

    /// <summary>One entry for each routing rule of the user's ticket board routing.</summary>
    public async Task<List<RoutingRuleExt>> GetBoardRoutingSettings(int userId)
    {
        var policy = await _routing.GetBoardRoutingSettings(userId);
        return (policy?.RoutingRules ?? []).Select(_ => new RoutingRuleExt()).ToList();
    }

    /// <summary>The AI models of the kind, with their endpoints and keys, that the bot calls: the caller's (or the administrator's).</summary>
    public Task<List<AgentModelSettingsExt>> GetAgentEndpoints(AgentModelType modelType)
    {
        var userId = Security.EffectiveUserId > 0 ? Security.EffectiveUserId : MigrationManager.AdministratorUserId;
        return _agentModels.GetAgentModelsWithSecrets(userId, modelType);
    }

    // Auth

    /// <summary>A token pair for the panel user (peer) linked to the organization account.</summary>
    public JwtTokenResponse IssueJwtTokenForLinkedPeerUser(int accountId)
    {
        var account = Db.ExchangeAccounts.AsNoTracking().FirstOrDefault(a => a.AccountID == accountId);
        if (account == null)
            return new JwtTokenResponse { ErrorMessage = $"Account {accountId} is not found." };
        OrgItem(account.ItemID);
        if (account.PeerId == null)
            return new JwtTokenResponse { ErrorMessage = "The account is not linked to a panel user." };
        return IssueFor(account.PeerId.Value);
    }

    /// <summary>
    /// A token pair for a bot administrator of an organization: as the panel user linked to the account, else as the
    /// organization's owner, whose organization the bot administrator runs the bot for.
    /// </summary>
    public JwtTokenResponse IssueJwtTokenForBotAdminOrgUser(int accountId)
    {
        var account = Db.ExchangeAccounts.AsNoTracking().FirstOrDefault(a => a.AccountID == accountId);
        if (account == null)
            return new JwtTokenResponse { ErrorMessage = $"Account {accountId} is not found." };
        OrgItem(account.ItemID);
        if (account.IsBotAdmin != true)
            return new JwtTokenResponse { ErrorMessage = "The account is not a bot administrator." };
        return IssueFor(account.PeerId ?? OrgOwner(account.ItemID));
    }

    /// <summary>
    /// A one-use refresh token of the JWT clients is stored for the user and redeemed at once through the sign-in
    /// service, which signs the pair by the JWT policy and refuses it while that is off.
    /// </summary>
    private JwtTokenResponse IssueFor(int userId)
    {
        var user = Db.Users.FirstOrDefault(u => u.UserID == userId);
        if (user == null)
            return new JwtTokenResponse { ErrorMessage = $"User {userId} is not found." };
        var secret = Convert.ToHexString(RandomNumberGenerator.GetBytes(32));
        var salt = CryptoUtils.NewSalt();
        var row = new UserJwtRefreshTokensEntity
        {
            UserId = user.UserID,
            TokenHash = CryptoUtils.HashPassword(secret, salt),
            TokenSalt = salt,
            DeviceInfo = "JwtClient",
            IpAddress = string.Empty,
            CreatedAt = DateTime.UtcNow,
            ExpiresAt = DateTime.UtcNow.AddMinutes(1),
        };
        Db.UserJwtRefreshTokens.Add(row);
        Db.SaveChanges();
        var response = _auth.RefreshJwtToken($"{row.Id}.{secret}", string.Empty);
        if (!response.Success)
        {
            Db.UserJwtRefreshTokens.Where(t => t.Id == row.Id).ExecuteDelete();
            return response;
        }
        _taskManager.WriteInfo(TaskSource, "ISSUE_JWT_TOKEN", user.Username, $"UserId={user.UserID}");
        return response;
    }

    // Incidents

    /// <summary>The Entra users of the addresses are kept as risky for the organization, with the ConnectWise ticket that reported them.</summary>
    public void MarkUsersRiskyFromIncident(int orgItemId, string[] userEmails, int cwTicketId, string priorityName)
    {
        OrgItem(orgItemId);
        var marked = 0;
        foreach (var email in (userEmails ?? []).Where(e => !string.IsNullOrWhiteSpace(e)).Select(e => e.Trim()).Distinct(StringComparer.OrdinalIgnoreCase))
        {
            var objectId = Db.ExchangeAccounts.Where(a => a.ItemID == orgItemId && (a.PrimaryEmailAddress == email || a.UserPrincipalName == email))
                .Select(a => a.AzureObjectId).FirstOrDefault();
            if (!Guid.TryParse(objectId, out var id))
                continue;
            var row = Db.ConnectWiseRiskyUser.FirstOrDefault(r => r.ItemId == orgItemId && r.RiskyUserId == id);
            if (row == null)
                Db.ConnectWiseRiskyUser.Add(new ConnectWiseRiskyUserEntity { ItemId = orgItemId, RiskyUserId = id, TicketId = cwTicketId, CreatedDate = DateTime.UtcNow });
            else
                row.TicketId = cwTicketId;
            marked++;
        }
        Db.SaveChanges();
        _taskManager.WriteInfo(TaskSource, "MARK_USERS_RISKY", orgItemId.ToString(), $"Ticket={cwTicketId}; Priority={priorityName}; Users={marked}");
    }

    // RDS

    public List<RdsUserSession> GetRdsUserSessions(int? collectionId, int? itemId) => _rds.GetRdsUserSessions(collectionId, itemId);

    public void LogOffRdsUser(int itemId, string unifiedSessionId, string hostServer, int? serverId, int? azureServiceId)
    {
        var result = _rds.LogOffRdsUser(itemId, unifiedSessionId, hostServer, serverId, azureServiceId);
        if (result != null && !result.IsSuccess)
            throw new InvalidOperationException($"The session {unifiedSessionId} could not be logged off: {string.Join(", ", result.ErrorCodes)}");
    }

    public List<RdsCollection> GetAccessibleRdsCollections(int accountId) => _rds.GetRdsCollectionsByAccountId(accountId);

    // Helpers

    /// <summary>The customer of the company name (a user's company); null when none.</summary>
    public int? GetCustomerIdByCompanyName(string companyName)
    {
        var name = (companyName ?? string.Empty).Trim();
        if (name.Length == 0)
            return null;
        return Db.Users.Where(u => u.CompanyName == name && !u.IsPeer && u.RoleID == (int)UserRole.User).OrderBy(u => u.UserID)
            .Select(u => (int?)u.UserID).ToList().FirstOrDefault(id => Security.CanAccessUser(Db, id!.Value));
    }

    /// <summary>One entry for each customer tied to the ConnectWise company (by its identifier, else by its name).</summary>
    public List<ConnectWiseCompanyCustomer> GetCustomersByConnectWiseCompany(string companyIdentifier, string companyName)
    {
        var identifier = (companyIdentifier ?? string.Empty).Trim();
        var name = (companyName ?? string.Empty).Trim();
        var ids = Db.Users.Where(u => !u.IsPeer && ((identifier != "" && u.ConnectWiseCompanyId == identifier) || (identifier == "" && name != "" && u.CompanyName == name)))
            .OrderBy(u => u.UserID).Select(u => u.UserID).ToList();
        return ids.Where(id => Security.CanAccessUser(Db, id)).Select(_ => new ConnectWiseCompanyCustomer()).ToList();
    }
}
