using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.ResultObjects;

namespace TalleRex.EnterpriseServer.Code.ExchangeServer;

public partial class ExchangeServerController
{
    private const int MailboxPlanType = 0;
    private const int RetentionPolicyType = 1;

    #region Mailbox plans

    private static ExchangeMailboxPlan ToPlan(ExchangeMailboxPlansEntity p) => new()
    {
        ItemId = p.ItemID,
        MailboxPlanId = p.MailboxPlanId,
        MailboxPlan = p.MailboxPlan,
        MailboxPlanType = p.MailboxPlanType,
        MailboxSizeMB = p.MailboxSizeMB,
        IsDefault = p.IsDefault,
        MaxRecipients = p.MaxRecipients,
        MaxSendMessageSizeKB = p.MaxSendMessageSizeKB,
        MaxReceiveMessageSizeKB = p.MaxReceiveMessageSizeKB,
        EnablePOP = p.EnablePOP,
        EnableIMAP = p.EnableIMAP,
        EnableOWA = p.EnableOWA,
        EnableMAPI = p.EnableMAPI,
        EnableActiveSync = p.EnableActiveSync,
        IssueWarningPct = p.IssueWarningPct,
        ProhibitSendPct = p.ProhibitSendPct,
        ProhibitSendReceivePct = p.ProhibitSendReceivePct,
        KeepDeletedItemsDays = p.KeepDeletedItemsDays,
        HideFromAddressBook = p.HideFromAddressBook,
        AllowLitigationHold = p.AllowLitigationHold,
        RecoverableItemsWarningPct = p.RecoverableItemsWarningPct,
        RecoverableItemsSpace = p.RecoverableItemsSpace,
        LitigationHoldUrl = p.LitigationHoldUrl!,
        LitigationHoldMsg = p.LitigationHoldMsg!,
        LitigationHoldDuration = p.LitigationHoldDuration,
        Archiving = p.Archiving,
        EnableArchiving = p.EnableArchiving,
        ArchiveSizeMB = p.ArchiveSizeMB,
        ArchiveWarningPct = p.ArchiveWarningPct,
        WSPUniqueName = UniqueName(p.MailboxPlan, p.ItemID),
    };

    /// <summary>The name a plan or policy has at the provider: its name made unique by the organization's item.</summary>
    private static string UniqueName(string name, int itemId) =>
        $"{name} {itemId.ToString(CultureInfo.InvariantCulture)}";

    /// <summary>
    /// Copies the plan's values to the row, within what the space allows: a size or limit above the space's quota
    /// (or unlimited, -1, where the quota is not) is cut to the quota; a protocol the space does not allow is off.
    /// </summary>
    private void FillPlan(ExchangeMailboxPlansEntity row, ExchangeMailboxPlan plan, int packageId)
    {
        int Limit(string quotaName, int value)
        {
            var quota = _packages.GetPackageQuota(packageId, quotaName);
            if (quota == null || quota.QuotaAllocatedValue == -1)
                return value;
            return value == -1 || value > quota.QuotaAllocatedValue ? quota.QuotaAllocatedValue : value;
        }
        bool Allowed(string quotaName, bool value)
        {
            var quota = _packages.GetPackageQuota(packageId, quotaName);
            return value && (quota == null || quota.QuotaAllocatedValue != 0);
        }
        row.MailboxPlan = plan.MailboxPlan.Trim();
        row.MailboxSizeMB = Limit("Exchange2007.DiskSpace", plan.MailboxSizeMB);
        row.MaxRecipients = Limit("Exchange2007.MaxRecipients", plan.MaxRecipients);
        row.MaxSendMessageSizeKB = Limit("Exchange2007.MaxSendMessageSizeKB", plan.MaxSendMessageSizeKB);
        row.MaxReceiveMessageSizeKB = Limit("Exchange2007.MaxReceiveMessageSizeKB", plan.MaxReceiveMessageSizeKB);
        row.KeepDeletedItemsDays = Limit("Exchange2007.KeepDeletedItemsDays", plan.KeepDeletedItemsDays);
        row.EnablePOP = Allowed("Exchange2007.POP3Allowed", plan.EnablePOP);
        row.EnableIMAP = Allowed("Exchange2007.IMAPAllowed", plan.EnableIMAP);
        row.EnableOWA = Allowed("Exchange2007.OWAAllowed", plan.EnableOWA);
        row.EnableMAPI = Allowed("Exchange2007.MAPIAllowed", plan.EnableMAPI);
        row.EnableActiveSync = Allowed("Exchange2007.ActiveSyncAllowed", plan.EnableActiveSync);
        row.AllowLitigationHold = Allowed("Exchange2007.AllowLitigationHold", plan.AllowLitigationHold);
        row.RecoverableItemsSpace = Limit("Exchange2007.RecoverableItemsSpace", plan.RecoverableItemsSpace);
        row.IssueWarningPct = Math.Clamp(plan.IssueWarningPct, 0, 100);
        row.ProhibitSendPct = Math.Clamp(plan.ProhibitSendPct, 0, 100);
        row.ProhibitSendReceivePct = Math.Clamp(plan.ProhibitSendReceivePct, 0, 100);
        row.RecoverableItemsWarningPct = Math.Clamp(plan.RecoverableItemsWarningPct, 0, 100);
        row.HideFromAddressBook = plan.HideFromAddressBook;
        row.LitigationHoldUrl = plan.LitigationHoldUrl;
        row.LitigationHoldMsg = plan.LitigationHoldMsg;
        row.LitigationHoldDuration = plan.LitigationHoldDuration;
        row.Archiving = plan.Archiving;
        row.EnableArchiving = plan.EnableArchiving;
        row.ArchiveSizeMB = Limit("Exchange2013.ArchivingStorage", plan.ArchiveSizeMB);
        row.ArchiveWarningPct = Math.Clamp(plan.ArchiveWarningPct, 0, 100);
    }

    /// <summary>The organization's mailbox plans: archive plans when <paramref name="archiving"/>, mailbox plans otherwise.</summary>
    public List<ExchangeMailboxPlan> GetExchangeMailboxPlans(int itemId, bool archiving)
    {
        DemandOrg(itemId);
        return _db.ExchangeMailboxPlans.Where(p => p.ItemID == itemId && p.MailboxPlanType == MailboxPlanType && p.Archiving == archiving)
            .OrderBy(p => p.MailboxPlan).ToList().Select(ToPlan).ToList();
    }

    public ExchangeMailboxPlan GetExchangeMailboxPlan(int itemId, int mailboxPlanId)
    {
        DemandOrg(itemId);
        var plan = _db.ExchangeMailboxPlans.FirstOrDefault(p => p.MailboxPlanId == mailboxPlanId && p.ItemID == itemId);
        return plan == null ? null! : ToPlan(plan);
    }

    /// <summary>Adds a plan (its values kept within the space's quotas); the organization's first plan is its default.</summary>
    public int AddExchangeMailboxPlan(int itemId, ExchangeMailboxPlan exchangeMailboxPlan) =>
        AddPlan(itemId, exchangeMailboxPlan, MailboxPlanType);

    private int AddPlan(int itemId, ExchangeMailboxPlan plan, int type)
    {
        var check = OrgForChange(itemId, out var org);
        if (check < 0)
            return check;
        if (plan == null || string.IsNullOrWhiteSpace(plan.MailboxPlan))
            return ErrorInvalidData;
        if (_db.ExchangeMailboxPlans.Any(p => p.ItemID == itemId && p.MailboxPlanType == type && p.MailboxPlan == plan.MailboxPlan.Trim()))
            return ErrorEmailExists;
        var row = new ExchangeMailboxPlansEntity { ItemID = itemId, MailboxPlanType = type };
        FillPlan(row, plan, org.PackageId);
        var first = type == MailboxPlanType && !plan.Archiving
            && !_db.ExchangeMailboxPlans.Any(p => p.ItemID == itemId && p.MailboxPlanType == MailboxPlanType && !p.Archiving);
        row.IsDefault = first || (plan.IsDefault && type == MailboxPlanType);
        _db.ExchangeMailboxPlans.Add(row);
        _db.SaveChanges();
        if (row.IsDefault)
            SetOrganizationDefaultExchangeMailboxPlan(itemId, row.MailboxPlanId);
        return row.MailboxPlanId;
    }

    /// <summary>Changes the plan's values (within the space's quotas); the mailboxes on it get them by <see cref="RestampMailboxes"/>.</summary>
    public int UpdateExchangeMailboxPlan(int itemId, ExchangeMailboxPlan exchangeMailboxPlan) =>
        UpdatePlan(itemId, exchangeMailboxPlan, MailboxPlanType);

    private int UpdatePlan(int itemId, ExchangeMailboxPlan plan, int type)
    {
        var check = OrgForChange(itemId, out var org);
        if (check < 0)
            return check;
        if (plan == null || string.IsNullOrWhiteSpace(plan.MailboxPlan))
            return ErrorInvalidData;
        var row = _db.ExchangeMailboxPlans.FirstOrDefault(p => p.MailboxPlanId == plan.MailboxPlanId && p.ItemID == itemId && p.MailboxPlanType == type);
        if (row == null)
            return ErrorPlanNotFound;
        FillPlan(row, plan, org.PackageId);
        _db.SaveChanges();
        return 0;
    }

    /// <summary>Deletes a plan that is neither the default nor set on a mailbox.</summary>
    public int DeleteExchangeMailboxPlan(int itemId, int mailboxPlanId)
    {
        var check = OrgForChange(itemId, out _);
        if (check < 0)
            return check;
        var row = _db.ExchangeMailboxPlans.FirstOrDefault(p => p.MailboxPlanId == mailboxPlanId && p.ItemID == itemId);
        if (row == null)
            return ErrorPlanNotFound;
        if (row.IsDefault || _db.ExchangeOrganizations.Any(o => o.ExchangeMailboxPlanID == mailboxPlanId)
            || _db.ExchangeAccounts.Any(a => a.MailboxPlanId == mailboxPlanId || a.ArchivingMailboxPlanID == mailboxPlanId))
            return ErrorPlanInUse;
        _db.ExchangeMailboxPlanRetentionPolicyTags.RemoveRange(_db.ExchangeMailboxPlanRetentionPolicyTags.Where(t => t.MailboxPlanId == mailboxPlanId));
        _db.ExchangeMailboxPlans.Remove(row);
        _db.SaveChanges();
        return 0;
    }

    /// <summary>Adds a retention policy (a plan of type 1) and makes it at the provider with its tags (none yet).</summary>
    public int AddExchangeRetentionPolicy(int itemId, ExchangeMailboxPlan exchangeMailboxPlan)
    {
        var id = AddPlan(itemId, exchangeMailboxPlan, RetentionPolicyType);
        if (id > 0)
            PushRetentionPolicy(itemId, id);
        return id;
    }

    public int UpdateExchangeRetentionPolicy(int itemId, ExchangeMailboxPlan exchangeMailboxPlan)
    {
        var result = UpdatePlan(itemId, exchangeMailboxPlan, RetentionPolicyType);
        if (result == 0)
            PushRetentionPolicy(itemId, exchangeMailboxPlan.MailboxPlanId);
        return result;
    }

    public int DeleteExchangeRetentionPolicy(int itemId, int mailboxPlanId)
    {
        var check = OrgForChange(itemId, out var org);
        if (check < 0)
            return check;
        var row = _db.ExchangeMailboxPlans.FirstOrDefault(p => p.MailboxPlanId == mailboxPlanId && p.ItemID == itemId && p.MailboxPlanType == RetentionPolicyType);
        if (row == null)
            return ErrorPlanNotFound;
        if (_db.ExchangeAccounts.Any(a => a.ArchivingMailboxPlanID == mailboxPlanId || a.MailboxPlanId == mailboxPlanId))
            return ErrorPlanInUse;
        var result = InTask("DELETE_RETENTION_POLICY", row.MailboxPlan, () => Proxy(org).RemoveRetentionPolicy(UniqueName(row.MailboxPlan, itemId)));
        if (result != null && !result.IsSuccess)
            return ErrorProvider;
        _db.ExchangeMailboxPlanRetentionPolicyTags.RemoveRange(_db.ExchangeMailboxPlanRetentionPolicyTags.Where(t => t.MailboxPlanId == mailboxPlanId));
        _db.ExchangeMailboxPlans.Remove(row);
        _db.SaveChanges();
        return 0;
    }

    /// <summary>Sets the retention policy at the provider with the tags linked to it.</summary>
    private void PushRetentionPolicy(int itemId, int policyId)
    {
        var org = DemandOrg(itemId);
        var policy = _db.ExchangeMailboxPlans.First(p => p.MailboxPlanId == policyId);
        var tags = (from pt in _db.ExchangeMailboxPlanRetentionPolicyTags
                    join t in _db.ExchangeRetentionPolicyTags on pt.TagID equals t.TagID
                    where pt.MailboxPlanId == policyId
                    select new { t.TagName, t.ItemID }).ToList().Select(t => UniqueName(t.TagName, t.ItemID)).ToArray();
        var result = InTask("SET_RETENTION_POLICY", policy.MailboxPlan, () => Proxy(org).SetRetentionPolicy(UniqueName(policy.MailboxPlan, itemId), tags));
        if (result != null && !result.IsSuccess)
            throw new InvalidOperationException(string.Join(", ", result.ErrorCodes));
    }

    /// <summary>Makes the plan the organization's default (the plan of new mailboxes without one).</summary>
    public void SetOrganizationDefaultExchangeMailboxPlan(int itemId, int mailboxPlanId)
    {
        var check = OrgForChange(itemId, out _);
        if (check < 0)
            throw new UnauthorizedAccessException($"Organization {itemId} can't be changed ({check}).");
        var plans = _db.ExchangeMailboxPlans.Where(p => p.ItemID == itemId && p.MailboxPlanType == MailboxPlanType).ToList();
        if (plans.All(p => p.MailboxPlanId != mailboxPlanId))
            throw new InvalidOperationException($"Mailbox plan {mailboxPlanId} is not in organization {itemId}.");
        foreach (var p in plans)
            p.IsDefault = p.MailboxPlanId == mailboxPlanId;
        var org = _db.ExchangeOrganizations.FirstOrDefault(o => o.ItemID == itemId);
        if (org != null)
            org.ExchangeMailboxPlanID = mailboxPlanId;
        _db.SaveChanges();
    }

    /// <summary>Moves the mailboxes on the source plan to the destination plan, the provider giving them its quotas.</summary>
    public void RestampMailboxes(int sourceMailboxPlanId, int destinationMailboxPlanId)
    {
        var source = _db.ExchangeMailboxPlans.FirstOrDefault(p => p.MailboxPlanId == sourceMailboxPlanId)
            ?? throw new InvalidOperationException($"Mailbox plan {sourceMailboxPlanId} is not found.");
        var destination = _db.ExchangeMailboxPlans.FirstOrDefault(p => p.MailboxPlanId == destinationMailboxPlanId && p.ItemID == source.ItemID)
            ?? throw new InvalidOperationException($"Mailbox plan {destinationMailboxPlanId} is not in the organization of plan {sourceMailboxPlanId}.");
        var check = OrgForChange(source.ItemID, out _);
        if (check < 0)
            throw new UnauthorizedAccessException($"Organization {source.ItemID} can't be changed ({check}).");
        var accounts = _db.ExchangeAccounts.Where(a => a.ItemID == source.ItemID && a.MailboxPlanId == sourceMailboxPlanId).ToList();
        foreach (var a in accounts)
        {
            var result = SetExchangeMailboxPlan(source.ItemID, a.AccountID, destination.MailboxPlanId, a.ArchivingMailboxPlanID ?? 0, a.EnableArchiving ?? false);
            if (result < 0)
                throw new InvalidOperationException($"Mailbox {a.AccountName} could not be moved to plan {destination.MailboxPlan} ({result}).");
        }
    }

    #endregion

    #region Retention policy tags

    private static ExchangeRetentionPolicyTag ToTag(ExchangeRetentionPolicyTagsEntity t) => new()
    {
        TagID = t.TagID,
        ItemID = t.ItemID,
        TagName = t.TagName,
        TagType = (ExchangeRetentionPolicyTagType)t.TagType,
        AgeLimitForRetention = t.AgeLimitForRetention,
        RetentionAction = (ExchangeRetentionPolicyTagAction)t.RetentionAction,
    };

    private static ResultObject Failed(int code)
    {
        var result = new ResultObject { IsSuccess = false };
        result.ErrorCodes.Add(code.ToString(CultureInfo.InvariantCulture));
        return result;
    }

    /// <summary>The tags the organization sees: its own and the global ones (item 0).</summary>
    public List<ExchangeRetentionPolicyTag> GetExchangeRetentionPolicyTags(int itemId)
    {
        DemandOrg(itemId);
        return _db.ExchangeRetentionPolicyTags.Where(t => t.ItemID == itemId || t.ItemID == 0).OrderBy(t => t.TagName).ToList().Select(ToTag).ToList();
    }

    public ExchangeRetentionPolicyTag GetExchangeRetentionPolicyTag(int itemId, int tagId)
    {
        DemandOrg(itemId);
        var tag = _db.ExchangeRetentionPolicyTags.FirstOrDefault(t => t.TagID == tagId && (t.ItemID == itemId || t.ItemID == 0));
        return tag == null ? null! : ToTag(tag);
    }

    public IntResult AddExchangeRetentionPolicyTag(int itemId, ExchangeRetentionPolicyTag tag)
    {
        var result = new IntResult { IsSuccess = true };
        var check = OrgForChange(itemId, out var org);
        if (check == 0 && (tag == null || string.IsNullOrWhiteSpace(tag.TagName)))
            check = ErrorInvalidData;
        if (check < 0)
        {
            result.IsSuccess = false;
            result.ErrorCodes.Add(check.ToString(CultureInfo.InvariantCulture));
            return result;
        }
        var row = new ExchangeRetentionPolicyTagsEntity
        {
            ItemID = itemId,
            TagName = tag!.TagName.Trim(),
            TagType = (int)tag.TagType,
            AgeLimitForRetention = tag.AgeLimitForRetention,
            RetentionAction = (int)tag.RetentionAction,
        };
        var provider = InTask("ADD_RETENTION_TAG", row.TagName, () => Proxy(org).SetRetentionPolicyTag(UniqueName(row.TagName, itemId),
            tag.TagType, tag.AgeLimitForRetention, tag.RetentionAction));
        if (provider != null && !provider.IsSuccess)
        {
            result.IsSuccess = false;
            result.ErrorCodes.AddRange(provider.ErrorCodes);
            return result;
        }
        _db.ExchangeRetentionPolicyTags.Add(row);
        _db.SaveChanges();
        result.Value = row.TagID;
        return result;
    }

    public ResultObject UpdateExchangeRetentionPolicyTag(int itemId, ExchangeRetentionPolicyTag tag)
    {
        var check = OrgForChange(itemId, out var org);
        if (check < 0)
            return Failed(check);
        var row = tag == null ? null : _db.ExchangeRetentionPolicyTags.FirstOrDefault(t => t.TagID == tag.TagID && t.ItemID == itemId);
        if (row == null || string.IsNullOrWhiteSpace(tag!.TagName))
            return Failed(ErrorInvalidData);
        var provider = InTask("UPDATE_RETENTION_TAG", row.TagName, () => Proxy(org).SetRetentionPolicyTag(UniqueName(row.TagName, itemId),
            tag.TagType, tag.AgeLimitForRetention, tag.RetentionAction));
        if (provider != null && !provider.IsSuccess)
            return provider;
        row.TagType = (int)tag.TagType;
        row.AgeLimitForRetention = tag.AgeLimitForRetention;
        row.RetentionAction = (int)tag.RetentionAction;
        _db.SaveChanges();
        return new ResultObject { IsSuccess = true };
    }

    /// <summary>Deletes the organization's tag, from the policies that link it too.</summary>
    public ResultObject DeleteExchangeRetentionPolicyTag(int itemId, int tagId)
    {
        var check = OrgForChange(itemId, out var org);
        if (check < 0)
            return Failed(check);
        var row = _db.ExchangeRetentionPolicyTags.FirstOrDefault(t => t.TagID == tagId && t.ItemID == itemId);
        if (row == null)
            return Failed(ErrorInvalidData);
        var policies = _db.ExchangeMailboxPlanRetentionPolicyTags.Where(t => t.TagID == tagId).Select(t => t.MailboxPlanId).Distinct().ToList();
        _db.ExchangeMailboxPlanRetentionPolicyTags.RemoveRange(_db.ExchangeMailboxPlanRetentionPolicyTags.Where(t => t.TagID == tagId));
        _db.SaveChanges();
        foreach (var policyId in policies)
            PushRetentionPolicy(itemId, policyId);
        var provider = InTask("DELETE_RETENTION_TAG", row.TagName, () => Proxy(org).RemoveRetentionPolicyTag(UniqueName(row.TagName, itemId)));
        if (provider != null && !provider.IsSuccess)
            return provider;
        _db.ExchangeRetentionPolicyTags.Remove(row);
        _db.SaveChanges();
        return new ResultObject { IsSuccess = true };
    }

    public List<ExchangeMailboxPlanRetentionPolicyTag> GetExchangeMailboxPlanRetentionPolicyTags(int itemId, int policyId)
    {
        DemandOrg(itemId);
        if (!_db.ExchangeMailboxPlans.Any(p => p.MailboxPlanId == policyId && p.ItemID == itemId))
            return new List<ExchangeMailboxPlanRetentionPolicyTag>();
        return (from pt in _db.ExchangeMailboxPlanRetentionPolicyTags
                join t in _db.ExchangeRetentionPolicyTags on pt.TagID equals t.TagID
                where pt.MailboxPlanId == policyId
                orderby t.TagName
                select new ExchangeMailboxPlanRetentionPolicyTag { PlanTagID = pt.PlanTagID, TagID = pt.TagID, MailboxPlanId = pt.MailboxPlanId, TagName = t.TagName }).ToList();
    }

    public IntResult AddExchangeMailboxPlanRetentionPolicyTag(int itemId, ExchangeMailboxPlanRetentionPolicyTag planTag)
    {
        var result = new IntResult { IsSuccess = true };
        var check = OrgForChange(itemId, out _);
        if (check == 0 && (planTag == null
            || !_db.ExchangeMailboxPlans.Any(p => p.MailboxPlanId == planTag.MailboxPlanId && p.ItemID == itemId)
            || !_db.ExchangeRetentionPolicyTags.Any(t => t.TagID == planTag.TagID && (t.ItemID == itemId || t.ItemID == 0))))
            check = ErrorInvalidData;
        if (check < 0)
        {
            result.IsSuccess = false;
            result.ErrorCodes.Add(check.ToString(CultureInfo.InvariantCulture));
            return result;
        }
        var row = _db.ExchangeMailboxPlanRetentionPolicyTags.FirstOrDefault(t => t.MailboxPlanId == planTag!.MailboxPlanId && t.TagID == planTag.TagID);
        if (row == null)
        {
            row = new ExchangeMailboxPlanRetentionPolicyTagsEntity { MailboxPlanId = planTag!.MailboxPlanId, TagID = planTag.TagID };
            _db.ExchangeMailboxPlanRetentionPolicyTags.Add(row);
            _db.SaveChanges();
        }
        PushRetentionPolicy(itemId, row.MailboxPlanId);
        result.Value = row.PlanTagID;
        return result;
    }

    public ResultObject DeleteExchangeMailboxPlanRetentionPolicyTag(int itemID, int policyId, int planTagId)
    {
        var check = OrgForChange(itemID, out _);
        if (check < 0)
            return Failed(check);
        var row = _db.ExchangeMailboxPlanRetentionPolicyTags.FirstOrDefault(t => t.PlanTagID == planTagId && t.MailboxPlanId == policyId);
        if (row == null || !_db.ExchangeMailboxPlans.Any(p => p.MailboxPlanId == policyId && p.ItemID == itemID))
            return Failed(ErrorInvalidData);
        _db.ExchangeMailboxPlanRetentionPolicyTags.Remove(row);
        _db.SaveChanges();
        PushRetentionPolicy(itemID, policyId);
        return new ResultObject { IsSuccess = true };
    }

    #endregion
}
