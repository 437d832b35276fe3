using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Teams;
using TalleRex.Providers.Base.ResultObjects;

namespace TalleRex.EnterpriseServer.Code.MicrosoftOnlineServices;

/// <summary>
/// Teams user plans (a named set of Teams policies kept in the Teams* tables: global with no item and no customer, a
/// customer's with its customer id, an organization's with its item) and the Teams users of tenants. The plan of a user
/// is the panel's record (TeamsUsers); its policies are set in the tenant through the provider.
/// </summary>
public class TeamsController : MicrosoftOnlineSatelliteBase, ITeamsController
{
    public const int ErrorPlanNotFound = -2720;
    public const int ErrorPlanInUse = -2721;
    public const int ErrorAccessDenied = -55;
    public const int ErrorInvalidData = -2707;
    internal const string DefaultPlanSettingsName = "TeamsDefaultUserPlan";

    private readonly Tasks.ITaskManager _taskManager;

    public TeamsController(EnterpriseServerContext db, SecurityContext security, IOrganizationController orgs,
        Tasks.ITaskManager taskManager) : base(db, security, orgs)
    {
        _taskManager = taskManager;
    }

    #region Users

    public Task<TeamsUsersPagedResult> GetTeamsUsersPaged(int itemId, string filterColumn, string filter, string sortColumn,
        string sortDirection, int startRow, int count)
    {
        IEnumerable<TeamsUser> rows = TenantTeamsUsers(itemId);
        if (!string.IsNullOrEmpty(filter))
            rows = rows.Where(u => (filterColumn ?? "") switch
            {
                nameof(TeamsUser.UserPrincipalName) => Contains(u.UserPrincipalName, filter),
                nameof(TeamsUser.SipAddress) => Contains(u.SipAddress, filter),
                nameof(TeamsUser.LineUri) => Contains(u.LineUri, filter),
                _ => Contains(u.DisplayName, filter),
            });
        Func<TeamsUser, object?> key = (sortColumn ?? "") switch
        {
            nameof(TeamsUser.UserPrincipalName) => u => u.UserPrincipalName,
            nameof(TeamsUser.SipAddress) => u => u.SipAddress,
            nameof(TeamsUser.LineUri) => u => u.LineUri,
            nameof(TeamsUser.TeamsUserPlanId) => u => u.TeamsUserPlan?.PlanName,
            _ => u => u.DisplayName,
        };
        var sorted = string.Equals(sortDirection, "DESC", StringComparison.OrdinalIgnoreCase)
            ? rows.OrderByDescending(key) : rows.OrderBy(key);
        var list = sorted.ToList();
        return Task.FromResult(new TeamsUsersPagedResult
        {
            IsSuccess = true,
            Value = new TeamsUsersPaged { RecordsCount = list.Count, PageUsers = Page(list, startRow, count) },
        });
    }

    /// <summary>The tenant's Teams users, with the account and the plan that the panel holds for each.</summary>
    private List<TeamsUser> TenantTeamsUsers(int itemId)
    {
        var remote = Proxy(itemId).GetTeamsUsers(TenantId(itemId)) ?? [];
        var accounts = Db.ExchangeAccounts.AsNoTracking().Where(a => a.ItemID == itemId && a.UserPrincipalName != null)
            .Select(a => new { a.AccountID, a.UserPrincipalName }).ToList()
            .GroupBy(a => a.UserPrincipalName!, StringComparer.OrdinalIgnoreCase)
            .ToDictionary(g => g.Key, g => g.First().AccountID, StringComparer.OrdinalIgnoreCase);
        var ids = accounts.Values.ToList();
        var assigned = Db.TeamsUsers.AsNoTracking().Where(t => ids.Contains(t.AccountId)).ToList()
            .GroupBy(t => t.AccountId).ToDictionary(g => g.Key, g => g.First());
        var plans = Db.TeamsUserPlans.AsNoTracking().ToDictionary(p => p.Id);
        foreach (var user in remote)
        {
            if (user.UserPrincipalName == null || !accounts.TryGetValue(user.UserPrincipalName, out var accountId))
                continue;
            user.AccountId = accountId;
            if (assigned.TryGetValue(accountId, out var row))
            {
                user.Id = row.Id;
                user.CreatedDate = row.CreatedDate;
                user.ModifiedDate = row.ModifiedDate;
                user.TeamsUserPlanId = row.TeamsUserPlanId;
                if (plans.TryGetValue(row.TeamsUserPlanId, out var plan))
                    user.TeamsUserPlan = ToPlan(plan);
            }
        }
        return remote.ToList();
    }

    public TeamsUser GetTeamsUserGeneralSettings(int itemId, int accountId)
    {
        var account = Account(itemId, accountId);
        var user = Proxy(itemId).GetTeamsUserGeneralSettings(TenantId(itemId), account.UserPrincipalName!, account.AzureObjectId!);
        if (user == null)
            return null!;
        user.AccountId = accountId;
        var row = Db.TeamsUsers.AsNoTracking().FirstOrDefault(t => t.AccountId == accountId);
        if (row != null)
        {
            user.Id = row.Id;
            user.TeamsUserPlanId = row.TeamsUserPlanId;
            user.TeamsUserPlan = GetTeamsUserPlan(row.TeamsUserPlanId);
        }
        return user;
    }

    /// <summary>The user's own policies, given as a plan that is not kept.</summary>
    public BoolResult SetTeamsUserGeneralSettings(int itemId, int accountId, TeamsUserPlan plan)
    {
        if (plan == null)
            return Failed("TEAMS_PLAN_REQUIRED");
        var account = Account(itemId, accountId);
        var result = Proxy(itemId).SetTeamsUserPlan(TenantId(itemId), account.UserPrincipalName!, account.AzureObjectId!, plan);
        _taskManager.WriteInfo(AuditSource, "SET_TEAMS_USER_SETTINGS", account.UserPrincipalName ?? "", $"ItemId: {itemId}, AccountId: {accountId}");
        return result ?? Failed("TEAMS_PROVIDER");
    }

    public async Task<List<TeamsUser>> GetTeamsUsersByPlanId(int itemId, int planId)
    {
        OrgItem(itemId);
        var accountIds = Db.TeamsUsers.AsNoTracking().Where(t => t.TeamsUserPlanId == planId).Select(t => t.AccountId).ToList();
        var inOrg = Db.ExchangeAccounts.AsNoTracking().Where(a => a.ItemID == itemId && accountIds.Contains(a.AccountID)).Select(a => a.AccountID).ToHashSet();
        if (inOrg.Count == 0)
            return new List<TeamsUser>();
        var users = await Task.Run(() => TenantTeamsUsers(itemId));
        return users.Where(u => inOrg.Contains(u.AccountId)).ToList();
    }

    public BoolResult SetTeamsUserPlan(int itemId, int accountId, int planId) => SetTeamsUserPlanMultiply(itemId, [accountId], planId);

    public BoolResult SetTeamsUserPlanMultiply(int itemId, int[] accountIds, int planId)
    {
        OrgItem(itemId);
        var plan = GetTeamsUserPlan(planId);
        if (plan == null)
            return Failed("TEAMS_PLAN_NOT_FOUND");
        var ids = (accountIds ?? []).Distinct().ToList();
        var accounts = Db.ExchangeAccounts.Where(a => a.ItemID == itemId && ids.Contains(a.AccountID) && a.UserPrincipalName != null).ToList();
        if (accounts.Count == 0)
            return Failed("TEAMS_NO_USERS");
        var proxy = Proxy(itemId);
        var tenant = TenantId(itemId);
        var result = accounts.Count == 1
            ? proxy.SetTeamsUserPlan(tenant, accounts[0].UserPrincipalName!, accounts[0].AzureObjectId!, plan)
            : proxy.SetTeamsUserPlanMultiply(tenant, accounts.Select(a => a.UserPrincipalName!).ToArray(), plan);
        if (result?.IsSuccess == true)
            RecordPlan(accounts.Select(a => a.AccountID), planId);
        _taskManager.WriteInfo(AuditSource, "SET_TEAMS_USER_PLAN", plan.PlanName, $"ItemId: {itemId}, Accounts: {string.Join(",", accounts.Select(a => a.AccountID))}");
        return result ?? Failed("TEAMS_PROVIDER");
    }

    private void RecordPlan(IEnumerable<int> accountIds, int planId)
    {
        var now = DateTime.UtcNow;
        var ids = accountIds.ToList();
        var rows = Db.TeamsUsers.Where(t => ids.Contains(t.AccountId)).ToList();
        foreach (var id in ids)
        {
            var row = rows.FirstOrDefault(r => r.AccountId == id);
            if (row == null)
                Db.TeamsUsers.Add(new TeamsUsersEntity { AccountId = id, TeamsUserPlanId = planId, CreatedDate = now, ModifiedDate = now });
            else
            {
                row.TeamsUserPlanId = planId;
                row.ModifiedDate = now;
            }
        }
        Db.SaveChanges();
    }

    /// <summary>
    /// A user given a licence that carries Teams gets the organization's default plan, unless it has a plan already.
    /// True when a plan was set.
    /// </summary>
    public bool AssignTeamsUserPlanIfNeed(string offerId, int itemId, int accountId)
    {
        Account(itemId, accountId);
        if (Db.TeamsUsers.Any(t => t.AccountId == accountId))
            return false;
        var withTeams = (from org in Db.O365OfferResourceGroups
                         join g in Db.O365ResourceGroups on org.ResourceGroupId equals g.ID
                         where org.OfferId == offerId && g.Name.Contains("Teams")
                         select org.ID).Any();
        if (!withTeams)
            return false;
        var planId = DefaultPlanId(itemId);
        return planId != 0 && SetTeamsUserPlan(itemId, accountId, planId).IsSuccess;
    }

    public int RunAssignTeamsUserPlanTask(int userId, int itemId, int accountId, int sourcePlanId, int destinationPlanId, bool notChangeOrgWidePolicies)
    {
        OrgItem(itemId);
        var plan = GetTeamsUserPlan(destinationPlanId);
        if (plan == null)
            return ErrorPlanNotFound;
        var orgAccounts = Db.ExchangeAccounts.Where(a => a.ItemID == itemId && a.UserPrincipalName != null);
        var accounts = accountId > 0
            ? orgAccounts.Where(a => a.AccountID == accountId).ToList()
            : orgAccounts.Where(a => Db.TeamsUsers.Any(t => t.AccountId == a.AccountID && t.TeamsUserPlanId == sourcePlanId)).ToList();
        using (_taskManager.StartTask(AuditSource, "ASSIGN_TEAMS_USER_PLAN", plan.PlanName))
        {
            if (accounts.Count == 0)
                return 0;
            var result = Proxy(itemId).SetTeamsUserPlanForUsers(TenantId(itemId), accounts.Select(a => a.UserPrincipalName!).ToArray(),
                plan, notChangeOrgWidePolicies);
            if (result?.IsSuccess != true)
                return ErrorInvalidData;
            RecordPlan(accounts.Select(a => a.AccountID), destinationPlanId);
            _taskManager.WriteInfo(AuditSource, "ASSIGN_TEAMS_USER_PLAN", plan.PlanName, $"UserId: {userId}, ItemId: {itemId}, From: {sourcePlanId}, Accounts: {accounts.Count}");
            return 0;
        }
    }

    public BoolResult CreateOrUpdateTeamsPolicies(int itemId, TeamsUserPlan plan)
    {
        if (plan == null)
            return Failed("TEAMS_PLAN_REQUIRED");
        return Proxy(itemId).CreateOrUpdateTeamsPolicies(TenantId(itemId), plan) ?? Failed("TEAMS_PROVIDER");
    }

    public TeamsUserPlan GetTeamsUserPlanWithGlobalSettings(int itemId) =>
        Proxy(itemId).GeTeamsUserPlanWithGlobalSettings(TenantId(itemId));

    /// <summary>Every PSTN usage that the kept plans name.</summary>
    public string[] GetTeamsPstnUsagesAll() =>
        Db.TeamsOnlinePstnUsages.Select(u => u.Name).ToList()
            .Concat(Db.TeamsEmergencyNumbers.Select(n => n.OnlinePstnUsage).ToList())
            .Where(n => !string.IsNullOrWhiteSpace(n)).Distinct(StringComparer.OrdinalIgnoreCase).OrderBy(n => n).ToArray();

    private static BoolResult Failed(string code)
    {
        var result = new BoolResult { IsSuccess = false };
        result.AddError(code);
        return result;
    }

    #endregion

    #region Plans

    /// <summary>Whether the caller reaches a plan: an organization's through the organization, a customer's through the customer.</summary>
    private bool CanReadPlan(TeamsUserPlansEntity plan)
    {
        if (plan.ItemId != 0)
        {
            try
            {
                OrgItem(plan.ItemId);
                return true;
            }
            catch (Exception ex) when (ex is UnauthorizedAccessException or InvalidOperationException)
            {
                return false;
            }
        }
        return plan.CustomerId == 0 || Security.CanAccessUser(Db, plan.CustomerId);
    }

    private bool CanChangePlan(TeamsUserPlansEntity plan) =>
        Security.IsAdministrator || ((plan.ItemId != 0 || plan.CustomerId != 0) && CanReadPlan(plan));

    public TeamsUserPlan GetTeamsUserPlan(int planId)
    {
        var row = Db.TeamsUserPlans.AsNoTracking().FirstOrDefault(p => p.Id == planId);
        if (row == null || !CanReadPlan(row))
            return null!;
        var plan = ToPlan(row);
        LoadPolicies(plan);
        return plan;
    }

    /// <summary>The global plans, those of the customer and those of the organization.</summary>
    public List<TeamsUserPlan> GetTeamsUserPlans(int itemId, int customerId)
    {
        if (itemId != 0)
            OrgItem(itemId);
        if (customerId != 0 && !Security.CanAccessUser(Db, customerId))
            throw new UnauthorizedAccessException($"The signed-in user may not access customer {customerId}.");
        var defaultId = itemId != 0 ? DefaultPlanId(itemId) : 0;
        var rows = Db.TeamsUserPlans.AsNoTracking()
            .Where(p => (p.ItemId == 0 && p.CustomerId == 0) || (p.ItemId == 0 && customerId != 0 && p.CustomerId == customerId)
                || (itemId != 0 && p.ItemId == itemId))
            .OrderBy(p => p.PlanName).ToList();
        return rows.Select(r =>
        {
            var plan = ToPlan(r);
            // Whole plans: the user page previews and checks the chosen one from this list.
            LoadPolicies(plan);
            if (itemId != 0)
                plan.IsDefault = r.Id == defaultId;
            return plan;
        }).ToList();
    }

    public int AddTeamsUserPlan(TeamsUserPlan plan)
    {
        if (plan == null || string.IsNullOrWhiteSpace(plan.PlanName))
            return ErrorInvalidData;
        var row = new TeamsUserPlansEntity
        {
            ItemId = plan.ItemId,
            CustomerId = plan.CustomerId,
            PlanName = plan.PlanName.Trim(),
            PlanType = (int)plan.PlanType,
            IsDefault = plan.IsDefault,
        };
        if (!CanChangePlan(row))
            return ErrorAccessDenied;
        using var tx = Db.Database.BeginTransaction();
        Db.TeamsUserPlans.Add(row);
        Db.SaveChanges();
        SavePolicies(row.Id, plan);
        tx.Commit();
        _taskManager.WriteInfo(AuditSource, "ADD_TEAMS_USER_PLAN", row.PlanName, $"PlanId: {row.Id}, ItemId: {row.ItemId}, CustomerId: {row.CustomerId}");
        return row.Id;
    }

    public int UpdateTeamsUserPlan(TeamsUserPlan plan)
    {
        if (plan == null || string.IsNullOrWhiteSpace(plan.PlanName))
            return ErrorInvalidData;
        var row = Db.TeamsUserPlans.FirstOrDefault(p => p.Id == plan.Id);
        if (row == null)
            return ErrorPlanNotFound;
        if (!CanChangePlan(row))
            return ErrorAccessDenied;
        using var tx = Db.Database.BeginTransaction();
        row.PlanName = plan.PlanName.Trim();
        row.PlanType = (int)plan.PlanType;
        row.IsDefault = plan.IsDefault;
        Db.SaveChanges();
        SavePolicies(row.Id, plan);
        tx.Commit();
        _taskManager.WriteInfo(AuditSource, "UPDATE_TEAMS_USER_PLAN", row.PlanName, $"PlanId: {row.Id}");
        return 0;
    }

    /// <summary>Refused while users hold the plan.</summary>
    public int DeleteTeamsUserPlan(int planId)
    {
        var row = Db.TeamsUserPlans.FirstOrDefault(p => p.Id == planId);
        if (row == null)
            return ErrorPlanNotFound;
        if (!CanChangePlan(row))
            return ErrorAccessDenied;
        if (Db.TeamsUsers.Any(t => t.TeamsUserPlanId == planId))
            return ErrorPlanInUse;
        using var tx = Db.Database.BeginTransaction();
        DeletePolicies(planId);
        Db.TeamsUserPlans.Remove(row);
        Db.SaveChanges();
        tx.Commit();
        _taskManager.WriteInfo(AuditSource, "DELETE_TEAMS_USER_PLAN", row.PlanName, $"PlanId: {planId}");
        return 0;
    }

    public int SetOrganizationDefaultTeamsUserPlan(int itemId, int planId)
    {
        OrgItem(itemId);
        var row = Db.TeamsUserPlans.AsNoTracking().FirstOrDefault(p => p.Id == planId);
        if (row == null)
            return ErrorPlanNotFound;
        if (!CanReadPlan(row) || (row.ItemId != 0 && row.ItemId != itemId))
            return ErrorAccessDenied;
        SetOrgValue(itemId, DefaultPlanSettingsName, new DefaultPlan { PlanId = planId });
        return 0;
    }

    private sealed class DefaultPlan
    {
        public int PlanId { get; set; }
    }

    /// <summary>The organization's chosen plan, else its own default, the customer's, the global one; 0 when none.</summary>
    private int DefaultPlanId(int itemId)
    {
        var chosen = GetOrgValue<DefaultPlan>(itemId, DefaultPlanSettingsName)?.PlanId ?? 0;
        if (chosen != 0 && Db.TeamsUserPlans.Any(p => p.Id == chosen))
            return chosen;
        var customerId = (from i in Db.ServiceItems
                          join p in Db.Packages on i.PackageID equals p.PackageID
                          where i.ItemID == itemId
                          select p.UserID).FirstOrDefault();
        return Db.TeamsUserPlans.Where(p => p.IsDefault && (p.ItemId == itemId || (p.ItemId == 0 && (p.CustomerId == customerId || p.CustomerId == 0))))
            .OrderByDescending(p => p.ItemId).ThenByDescending(p => p.CustomerId).Select(p => p.Id).FirstOrDefault();
    }

    private static TeamsUserPlan ToPlan(TeamsUserPlansEntity r) => new()
    {
        Id = r.Id,
        ItemId = r.ItemId,
        CustomerId = r.CustomerId,
        PlanName = r.PlanName,
        PlanType = (TeamsUserPlanType)r.PlanType,
        IsDefault = r.IsDefault,
    };

    #endregion

    #region Policies

    private void LoadPolicies(TeamsUserPlan plan)
    {
        plan.MeetingPolicy = LoadPolicy<TeamsMeetingPoliciesEntity, MeetingPolicy>(plan.Id) ?? plan.MeetingPolicy;
        plan.MessagingPolicy = LoadPolicy<TeamsMessagingPoliciesEntity, MessagingPolicy>(plan.Id) ?? plan.MessagingPolicy;
        plan.MeetingBroadcastPolicy = LoadPolicy<TeamsMeetingBroadcastPoliciesEntity, MeetingBroadcastPolicy>(plan.Id) ?? plan.MeetingBroadcastPolicy;
        plan.CallParkPolicy = LoadPolicy<TeamsCallParkPoliciesEntity, CallParkPolicy>(plan.Id) ?? plan.CallParkPolicy;
        plan.CallingPolicy = LoadPolicy<TeamsCallingPoliciesEntity, CallingPolicy>(plan.Id) ?? plan.CallingPolicy;
        plan.CallerIdPolicy = LoadPolicy<TeamsCallerIdPoliciesEntity, CallerIdPolicy>(plan.Id) ?? plan.CallerIdPolicy;
        plan.ChannelsPolicy = LoadPolicy<TeamsChannelsPoliciesEntity, ChannelsPolicy>(plan.Id) ?? plan.ChannelsPolicy;
        plan.UpdateManagementPolicy = LoadPolicy<TeamsUpdateManagementPoliciesEntity, UpdateManagementPolicy>(plan.Id) ?? plan.UpdateManagementPolicy;
        plan.EmergencyCallingPolicy = LoadPolicy<TeamsEmergencyCallingPoliciesEntity, EmergencyCallingPolicy>(plan.Id) ?? plan.EmergencyCallingPolicy;
        plan.DialPlan = LoadPolicy<TeamsDialPlansEntity, DialPlan>(plan.Id) ?? plan.DialPlan;
        plan.OnlineVoiceRoutingPolicy = LoadPolicy<TeamsOnlineVoiceRoutingPoliciesEntity, OnlineVoiceRoutingPolicy>(plan.Id) ?? plan.OnlineVoiceRoutingPolicy;
        plan.EmergencyCallRoutingPolicy = LoadPolicy<TeamsEmergencyCallRoutingPoliciesEntity, EmergencyCallRoutingPolicy>(plan.Id) ?? plan.EmergencyCallRoutingPolicy;

        plan.DialPlan.NormalizationRules = Db.TeamsNormalizationRules.AsNoTracking().Where(r => r.DialPlanId == plan.DialPlan.Id)
            .OrderBy(r => r.Id).AsEnumerable().Select((r, i) => Copy(r, new NormalizationRule { Id = r.Id, DialPlanId = r.DialPlanId, Index = i, Rank = i })).ToList();
        plan.OnlineVoiceRoutingPolicy.OnlinePstnUsages = Db.TeamsOnlinePstnUsages.AsNoTracking()
            .Where(u => u.OnlineVoiceRoutingPolicyId == plan.OnlineVoiceRoutingPolicy.Id).OrderBy(u => u.Id).AsEnumerable()
            .Select((u, i) => new OnlinePstnUsage { Id = u.Id, Name = u.Name, OnlineVoiceRoutingPolicyId = u.OnlineVoiceRoutingPolicyId, Index = i, Rank = i }).ToList();
        plan.EmergencyCallRoutingPolicy.EmergencyNumbers = Db.TeamsEmergencyNumbers.AsNoTracking()
            .Where(n => n.EmergencyCallRoutingPolicyId == plan.EmergencyCallRoutingPolicy.Id).OrderBy(n => n.Id).AsEnumerable()
            .Select((n, i) => Copy(n, new EmergencyNumber { Id = n.Id, EmergencyCallRoutingPolicyId = n.EmergencyCallRoutingPolicyId, Index = i })).ToList();
    }

    private void SavePolicies(int planId, TeamsUserPlan plan)
    {
        SavePolicy<TeamsMeetingPoliciesEntity>(planId, plan.MeetingPolicy);
        SavePolicy<TeamsMessagingPoliciesEntity>(planId, plan.MessagingPolicy);
        SavePolicy<TeamsMeetingBroadcastPoliciesEntity>(planId, plan.MeetingBroadcastPolicy);
        SavePolicy<TeamsCallParkPoliciesEntity>(planId, plan.CallParkPolicy);
        SavePolicy<TeamsCallingPoliciesEntity>(planId, plan.CallingPolicy);
        SavePolicy<TeamsCallerIdPoliciesEntity>(planId, plan.CallerIdPolicy);
        SavePolicy<TeamsChannelsPoliciesEntity>(planId, plan.ChannelsPolicy);
        SavePolicy<TeamsUpdateManagementPoliciesEntity>(planId, plan.UpdateManagementPolicy);
        SavePolicy<TeamsEmergencyCallingPoliciesEntity>(planId, plan.EmergencyCallingPolicy);
        var dialPlan = SavePolicy<TeamsDialPlansEntity>(planId, plan.DialPlan);
        var voice = SavePolicy<TeamsOnlineVoiceRoutingPoliciesEntity>(planId, plan.OnlineVoiceRoutingPolicy);
        var emergency = SavePolicy<TeamsEmergencyCallRoutingPoliciesEntity>(planId, plan.EmergencyCallRoutingPolicy);

        Db.TeamsNormalizationRules.RemoveRange(Db.TeamsNormalizationRules.Where(r => r.DialPlanId == dialPlan.Id));
        foreach (var rule in (plan.DialPlan?.NormalizationRules ?? new()).OrderBy(r => r.Index))
            Db.TeamsNormalizationRules.Add(Copy(rule, new TeamsNormalizationRulesEntity
            {
                DialPlanId = dialPlan.Id, Description = "", Pattern = "", Translation = "", AddToBegin = "",
            }));
        Db.TeamsOnlinePstnUsages.RemoveRange(Db.TeamsOnlinePstnUsages.Where(u => u.OnlineVoiceRoutingPolicyId == voice.Id));
        foreach (var usage in (plan.OnlineVoiceRoutingPolicy?.OnlinePstnUsages ?? new()).Where(u => !string.IsNullOrWhiteSpace(u.Name)).OrderBy(u => u.Index))
            Db.TeamsOnlinePstnUsages.Add(new TeamsOnlinePstnUsagesEntity { Name = usage.Name.Trim(), OnlineVoiceRoutingPolicyId = voice.Id });
        Db.TeamsEmergencyNumbers.RemoveRange(Db.TeamsEmergencyNumbers.Where(n => n.EmergencyCallRoutingPolicyId == emergency.Id));
        foreach (var number in (plan.EmergencyCallRoutingPolicy?.EmergencyNumbers ?? new()).OrderBy(n => n.Index))
            Db.TeamsEmergencyNumbers.Add(Copy(number, new TeamsEmergencyNumbersEntity { EmergencyCallRoutingPolicyId = emergency.Id }));
        Db.SaveChanges();
    }

    private void DeletePolicies(int planId)
    {
        var dialIds = Db.TeamsDialPlans.Where(d => d.TeamsUserPlanId == planId).Select(d => d.Id).ToList();
        Db.TeamsNormalizationRules.RemoveRange(Db.TeamsNormalizationRules.Where(r => dialIds.Contains(r.DialPlanId)));
        var voiceIds = Db.TeamsOnlineVoiceRoutingPolicies.Where(d => d.TeamsUserPlanId == planId).Select(d => d.Id).ToList();
        Db.TeamsOnlinePstnUsages.RemoveRange(Db.TeamsOnlinePstnUsages.Where(u => voiceIds.Contains(u.OnlineVoiceRoutingPolicyId)));
        var emergencyIds = Db.TeamsEmergencyCallRoutingPolicies.Where(d => d.TeamsUserPlanId == planId).Select(d => d.Id).ToList();
        Db.TeamsEmergencyNumbers.RemoveRange(Db.TeamsEmergencyNumbers.Where(n => emergencyIds.Contains(n.EmergencyCallRoutingPolicyId)));
        RemovePolicies<TeamsMeetingPoliciesEntity>(planId);
        RemovePolicies<TeamsMessagingPoliciesEntity>(planId);
        RemovePolicies<TeamsMeetingBroadcastPoliciesEntity>(planId);
        RemovePolicies<TeamsCallParkPoliciesEntity>(planId);
        RemovePolicies<TeamsCallingPoliciesEntity>(planId);
        RemovePolicies<TeamsCallerIdPoliciesEntity>(planId);
        RemovePolicies<TeamsChannelsPoliciesEntity>(planId);
        RemovePolicies<TeamsUpdateManagementPoliciesEntity>(planId);
        RemovePolicies<TeamsEmergencyCallingPoliciesEntity>(planId);
        RemovePolicies<TeamsDialPlansEntity>(planId);
        RemovePolicies<TeamsOnlineVoiceRoutingPoliciesEntity>(planId);
        RemovePolicies<TeamsEmergencyCallRoutingPoliciesEntity>(planId);
        Db.SaveChanges();
    }

    private void RemovePolicies<TE>(int planId) where TE : class =>
        Db.Set<TE>().RemoveRange(Db.Set<TE>().Where(e => EF.Property<int>(e, "TeamsUserPlanId") == planId));

    private TM? LoadPolicy<TE, TM>(int planId) where TE : class where TM : TeamsPolicyBase, new()
    {
        var row = Db.Set<TE>().AsNoTracking().FirstOrDefault(e => EF.Property<int>(e, "TeamsUserPlanId") == planId);
        if (row == null)
            return null;
        var model = Copy(row, new TM());
        model.Id = (int)typeof(TE).GetProperty("Id")!.GetValue(row)!;
        model.TeamsUserPlanId = planId;
        return model;
    }

    /// <summary>The plan's row of a policy, written from the model's values (one row a plan and policy kind).</summary>
    private TE SavePolicy<TE>(int planId, TeamsPolicyBase? model) where TE : class, new()
    {
        var row = Db.Set<TE>().FirstOrDefault(e => EF.Property<int>(e, "TeamsUserPlanId") == planId);
        if (row == null)
        {
            row = new TE();
            foreach (var p in typeof(TE).GetProperties().Where(p => p.PropertyType == typeof(string) && p.CanWrite))
                p.SetValue(row, "");
            typeof(TE).GetProperty("TeamsUserPlanId")!.SetValue(row, planId);
            Db.Set<TE>().Add(row);
        }
        if (model != null)
            Copy(model, row);
        Db.SaveChanges();
        return row;
    }

    /// <summary>Same-named simple values from one object to the other (enums as numbers or names); keys stay.</summary>
    private static T Copy<T>(object source, T target) where T : notnull
    {
        var targetProps = typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance)
            .Where(p => p.CanWrite && p.Name is not ("Id" or "TeamsUserPlanId" or "DialPlanId" or "EmergencyCallRoutingPolicyId" or "OnlineVoiceRoutingPolicyId"))
            .ToDictionary(p => p.Name);
        foreach (var sp in source.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.CanRead))
        {
            if (!targetProps.TryGetValue(sp.Name, out var tp))
                continue;
            var value = sp.GetValue(source);
            if (TryConvert(value, tp.PropertyType, out var converted))
                tp.SetValue(target, converted);
        }
        return target;
    }

    private static bool TryConvert(object? value, Type type, out object? result)
    {
        result = null;
        var inner = Nullable.GetUnderlyingType(type) ?? type;
        // Only simple values: a null must not reach a navigation (the policy row's plan), which would cut the row off its plan.
        if (!(inner.IsPrimitive || inner.IsEnum || inner == typeof(string) || inner == typeof(decimal) || inner == typeof(DateTime) || inner == typeof(Guid)))
            return false;
        if (value == null)
            return !type.IsValueType || Nullable.GetUnderlyingType(type) != null;
        var vt = value.GetType();
        try
        {
            if (inner.IsAssignableFrom(vt))
                result = value;
            else if (inner.IsEnum)
                result = value is string s ? Enum.Parse(inner, s, true) : Enum.ToObject(inner, Convert.ToInt32(value));
            else if (inner == typeof(string))
                result = value.ToString();
            else if (vt.IsEnum || value is IConvertible)
                result = Convert.ChangeType(vt.IsEnum ? Convert.ToInt32(value) : value, inner, global::System.Globalization.CultureInfo.InvariantCulture);
            else
                return false;
            return true;
        }
        catch (Exception ex) when (ex is FormatException or InvalidCastException or ArgumentException or OverflowException)
        {
            return false;
        }
    }

    #endregion
}
