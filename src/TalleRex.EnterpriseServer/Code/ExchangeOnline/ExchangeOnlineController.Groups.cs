using System;
using System.Collections.Generic;
using System.Linq;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.Providers.Base.Common.Enums;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.ExchangeOnlineServices.Contacts;
using TalleRex.Providers.Base.ExchangeOnlineServices.DistributionGroups;
using TalleRex.Providers.Base.HostedSolution;

namespace TalleRex.EnterpriseServer.Code.ExchangeOnline;

public partial class ExchangeOnlineController
{
    #region Distribution groups and mail-enabled security groups

    public ExchangeOnlineDistributionGroupsPaged GetExchangeOnlineDistributionGroups(int itemId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows)
    {
        var groups = Read(itemId, (p, c) => p.GetExchangeOnlineDistributionGroups(c));
        return PagedGroups(groups, filterColumn, filterValue, sortColumn, startRow, maximumRows);
    }

    public ExchangeOnlineDistributionGroupsPaged GetExchangeOnlineMailEnabledSecurityGroups(int itemId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows)
    {
        var groups = Read(itemId, (p, c) => p.GetMailEnabledSecurityGroups(c));
        return PagedGroups(groups, filterColumn, filterValue, sortColumn, startRow, maximumRows);
    }

    private static ExchangeOnlineDistributionGroupsPaged PagedGroups(ExchangeOnlineDistributionGroupTableItem[]? groups, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows)
    {
        var page = Page(groups, filterColumn, filterValue, sortColumn, startRow, maximumRows, out var total,
            nameof(ExchangeOnlineDistributionGroupTableItem.DisplayName), nameof(ExchangeOnlineDistributionGroupTableItem.EmailAddress),
            nameof(ExchangeOnlineDistributionGroupTableItem.Name));
        return new ExchangeOnlineDistributionGroupsPaged { TotalCount = total, Items = page };
    }

    /// <summary>Whether the domain is one the organization receives mail for (its domains are the tenant's accepted ones).</summary>
    public bool CheckIfDomainIsAccepted(int itemId, string domain)
    {
        DemandOrg(itemId);
        var name = (domain ?? "").Trim().TrimStart('@');
        return name.Length > 0 && (_orgs.GetOrganizationDomains(itemId) ?? new List<OrganizationDomainName>())
            .Any(d => string.Equals(d.DomainName, name, StringComparison.OrdinalIgnoreCase));
    }

    /// <summary>Throws unless the group's address is on an accepted domain of the organization and free in the tenant.</summary>
    private void DemandNewGroup(int itemId, ExchangeOnlineCreateDistributionGroup newGroup)
    {
        if (newGroup == null || string.IsNullOrWhiteSpace(newGroup.Name) || string.IsNullOrWhiteSpace(newGroup.Email))
            throw new ArgumentException("A group needs a name and an address.");
        var at = newGroup.Email.LastIndexOf('@');
        if (at <= 0 || !CheckIfDomainIsAccepted(itemId, newGroup.Email[(at + 1)..]))
            throw new ArgumentException($"{newGroup.Email} is not on a domain of the organization.");
        if (Read(itemId, (p, c) => p.DistributionGroupWithEmailAddressExists(c, newGroup.Email)))
            throw new InvalidOperationException($"{newGroup.Email} is taken.");
    }

    public void CreateDistributionGroup(int itemId, ExchangeOnlineCreateDistributionGroup newGroup)
    {
        DemandNewGroup(itemId, newGroup);
        newGroup.GroupType = DistributionGroupType.Distribution;
        Change(itemId, "CREATE_DISTRIBUTION_GROUP", newGroup.Email, (p, c) => p.CreateDistributionGroup(c, newGroup));
    }

    public void CreateMailEnabledSecurityGroup(int itemId, ExchangeOnlineCreateDistributionGroup newGroup)
    {
        DemandNewGroup(itemId, newGroup);
        newGroup.GroupType = DistributionGroupType.Mail_Enabled_Security_Group;
        Change(itemId, "CREATE_MAIL_ENABLED_SECURITY_GROUP", newGroup.Email, (p, c) => p.CreateDistributionGroup(c, newGroup));
    }

    /// <summary>
    /// Makes each of the organization's Exchange Server distribution lists a group of the tenant with its address and
    /// the members whose addresses the tenant knows.
    /// </summary>
    public void ImportDistributionGroupsFromExchange(int itemId, ExchangeAccount[] groupsForImport)
    {
        var org = DemandOrgForChange(itemId);
        foreach (var group in groupsForImport ?? Array.Empty<ExchangeAccount>())
        {
            var row = FindAccount(itemId, group.AccountId);
            if (row == null || row.AccountType != (int)ExchangeAccountType.DistributionList || string.IsNullOrEmpty(row.PrimaryEmailAddress))
                continue;
            var members = _exchangeServer.GetDistributionListGeneralSettings(itemId, row.AccountID)?.MembersAccounts ?? Array.Empty<ExchangeAccount>();
            var email = row.PrimaryEmailAddress;
            Online(org, "IMPORT_DISTRIBUTION_GROUP", email, (p, c) =>
            {
                if (!p.DistributionGroupWithEmailAddressExists(c, email))
                    p.CreateDistributionGroup(c, new ExchangeOnlineCreateDistributionGroup
                    {
                        Name = row.DisplayName ?? row.AccountName ?? email,
                        Email = email,
                        GroupType = DistributionGroupType.Distribution,
                        ManagedBy = new List<string>(),
                    });
                var known = members.Where(m => !string.IsNullOrEmpty(m.PrimaryEmailAddress))
                    .Select(m => new ExchangeOnlineAccount { Id = m.PrimaryEmailAddress, PrimaryEmailAddress = m.PrimaryEmailAddress, DisplayName = m.DisplayName }).ToArray();
                if (known.Length > 0)
                    p.UpdateDistributionGroupMembers(c, email, known, UpdateType.Add);
            });
        }
    }

    public void DeleteDistributionGroup(int itemId, string identifier) =>
        Change(itemId, "DELETE_DISTRIBUTION_GROUP", identifier, (p, c) => p.DeleteDistributionGroup(c, identifier));

    public ExchangeOnlineDistributionGroupGeneralSettings GetDistributionGroupGeneralSettings(int itemId, string identity) =>
        Read(itemId, (p, c) => p.GetDistributionGroupGeneralSettings(c, identity));

    /// <summary>Saves the settings; the members and managers given replace the group's (added and removed as they differ).</summary>
    public void SetDistributionGroupGeneralSettings(int itemId, ExchangeOnlineDistributionGroupGeneralSettings newSettings)
    {
        if (newSettings == null || string.IsNullOrWhiteSpace(newSettings.Name ?? newSettings.EmailAddress))
            throw new ArgumentException("The group is not named.");
        var identity = newSettings.EmailAddress ?? newSettings.Name;
        Change(itemId, "UPDATE_DISTRIBUTION_GROUP", identity, (p, c) =>
        {
            var old = p.GetDistributionGroupGeneralSettings(c, identity);
            p.SetDistributionGroupGeneralSettings(c, newSettings);
            if (newSettings.Members != null)
            {
                var before = old?.Members ?? new List<ExchangeOnlineAccount>();
                var add = newSettings.Members.Where(m => !before.Any(b => SameRecipient(b, m))).ToArray();
                var remove = before.Where(b => !newSettings.Members.Any(m => SameRecipient(b, m))).ToArray();
                if (add.Length > 0)
                    p.UpdateDistributionGroupMembers(c, identity, add, UpdateType.Add);
                if (remove.Length > 0)
                    p.UpdateDistributionGroupMembers(c, identity, remove, UpdateType.Remove);
            }
            if (newSettings.ManagedBy != null)
                p.SetDistributionGroupManagers(c, identity, newSettings.ManagedBy.ToArray());
        });
    }

    private static bool SameRecipient(ExchangeOnlineAccount a, ExchangeOnlineAccount b) =>
        Same(a.Id, b.Id) || Same(a.PrimaryEmailAddress, b.PrimaryEmailAddress) || Same(a.Alias, b.Alias);

    /// <summary>Adds a mailbox (by its address) to the group.</summary>
    public void AddDistributionGroupMember(int itemId, string groupName, string mailboxPrimaryEmailAddress)
    {
        if (string.IsNullOrWhiteSpace(mailboxPrimaryEmailAddress))
            throw new ArgumentException("The member has no address.");
        var member = new ExchangeOnlineAccount { Id = mailboxPrimaryEmailAddress, PrimaryEmailAddress = mailboxPrimaryEmailAddress };
        Change(itemId, "ADD_DISTRIBUTION_GROUP_MEMBER", groupName, (p, c) => p.UpdateDistributionGroupMembers(c, groupName, new[] { member }, UpdateType.Add));
    }

    public ExchangeOnlineDistributionGroup GetDistributionGroup(int itemId, string identity) =>
        Read(itemId, (p, c) => p.GetExchangeOnlineDistributionGroup(c, identity));

    public List<ExchangeOnlineEmailAddress> GetDistributionGroupEmailAdresses(int itemId, string identity) =>
        (Read(itemId, (p, c) => p.GetDistributionGroupEmailAdresses(c, identity)) ?? Array.Empty<ExchangeOnlineEmailAddress>()).ToList();

    /// <summary>Sets the group's addresses: one primary, each on a domain of the organization.</summary>
    public void SetDistributionGroupEmailAdresses(int itemId, string identity, List<ExchangeOnlineEmailAddress> addresses)
    {
        var list = (addresses ?? new List<ExchangeOnlineEmailAddress>()).Where(a => !string.IsNullOrWhiteSpace(a.EmailAddress)).ToList();
        if (list.Count(a => a.IsPrimary) != 1)
            throw new ArgumentException("A group has exactly one primary address.", nameof(addresses));
        foreach (var a in list)
            if (!CheckIfDomainIsAccepted(itemId, a.EmailAddress[(a.EmailAddress.LastIndexOf('@') + 1)..]))
                throw new ArgumentException($"{a.EmailAddress} is not on a domain of the organization.", nameof(addresses));
        Change(itemId, "UPDATE_DISTRIBUTION_GROUP_ADDRESSES", identity, (p, c) => p.SetDistributionGroupEmailAdresses(c, identity, list.ToArray()));
    }

    /// <summary>Whether the address is free: on a domain of the organization and no recipient's in the tenant.</summary>
    public bool CheckEmailAdressesAvailability(int itemId, ExchangeOnlineEmailAddress address)
    {
        var email = address?.EmailAddress?.Trim() ?? "";
        var at = email.LastIndexOf('@');
        if (at <= 0 || !CheckIfDomainIsAccepted(itemId, email[(at + 1)..]))
            return false;
        return Read(itemId, (p, c) => p.CheckEmailAdressesAvailability(c, address!));
    }

    /// <summary>The groups that hold the group (found by its primary address).</summary>
    public List<ExchangeOnlineDistributionGroup> GetDistributionGroupMemberOf(int itemId, string identity) =>
        Read(itemId, (p, c) =>
        {
            var address = p.GetExchangeOnlineDistributionGroup(c, identity)?.PrimaryEmailAddress ?? identity;
            return (p.GetExchangeOnlineDistributionGroupsByMember(c, address) ?? new global::System.Collections.ObjectModel.Collection<ExchangeOnlineDistributionGroupTableItem>())
                .Select(g => new ExchangeOnlineDistributionGroup
                {
                    Id = g.EmailAddress ?? g.Name,
                    DisplayName = g.DisplayName,
                    Alias = g.Alias,
                    PrimaryEmailAddress = g.EmailAddress,
                    Type = ExchangeOnlineRecipientType.MailUniversalDistributionGroup,
                }).ToList();
        });

    public void SetDistributionGroupMemberOf(int itemId, string identity, ExchangeOnlineDistributionGroupMemberOfUpdate update) =>
        Change(itemId, "UPDATE_DISTRIBUTION_GROUP_MEMBEROF", identity, (p, c) => p.UpdateDistributionGroupMemberOf(c, identity, update));

    public ExchangeOnlineDistributionGroupPermissions GetDistributionGroupPermissions(int itemId, string identity) =>
        Read(itemId, (p, c) => p.GetDistributionGroupPermissions(c, identity));

    public void SetDistributionGroupPermissions(int itemId, string identity, ExchangeOnlineDistributionGroupPermissions permissions) =>
        Change(itemId, "UPDATE_DISTRIBUTION_GROUP_PERMISSIONS", identity, (p, c) => p.SetDistributionGroupPermissions(c, identity, permissions));

    public ExchangeOnlineDistributionGroupMailFlow GetDistributionGroupMailFlow(int itemId, string identity) =>
        Read(itemId, (p, c) => p.GetDistributionGroupMailFlow(c, identity));

    public void SetDistributionGroupMailFlow(int itemId, string identity, ExchangeOnlineDistributionGroupMailFlow mailFlow) =>
        Change(itemId, "UPDATE_DISTRIBUTION_GROUP_MAILFLOW", identity, (p, c) => p.SetDistributionGroupMailFlow(c, identity, mailFlow));

    #endregion

    #region Dynamic distribution groups

    /// <summary>The tenant's dynamic groups; the panel's list of them (ExchangeDynamicDistributionGroup) follows.</summary>
    public List<ExchangeOnlineDynamicDistributionGroup> GetExchangeOnlineDynamicDistributionGroups(int itemId)
    {
        var groups = (Read(itemId, (p, c) => p.GetExchangeOnlineDynamicDistributionGroups(c, null!)) ?? Array.Empty<ExchangeOnlineDynamicDistributionGroup>()).ToList();
        var kept = _db.ExchangeDynamicDistributionGroup.Where(g => g.ItemID == itemId).ToList();
        var ids = groups.Where(g => g.Id != Guid.Empty).Select(g => g.Id).ToHashSet();
        foreach (var id in ids.Where(id => kept.All(k => k.IdentityGuid != id)))
            _db.ExchangeDynamicDistributionGroup.Add(new ExchangeDynamicDistributionGroupEntity { ItemID = itemId, IdentityGuid = id });
        _db.ExchangeDynamicDistributionGroup.RemoveRange(kept.Where(k => !ids.Contains(k.IdentityGuid)));
        _db.SaveChanges();
        return groups.OrderBy(g => g.DisplayName ?? g.Name).ToList();
    }

    public ExchangeOnlineDynamicDistributionGroup GetExchangeOnlineDynamicDistributionGroup(int itemId, string identity) =>
        (Read(itemId, (p, c) => p.GetExchangeOnlineDynamicDistributionGroups(c, identity)) ?? Array.Empty<ExchangeOnlineDynamicDistributionGroup>()).FirstOrDefault()!;

    /// <summary>Makes the group within the space's quota of dynamic lists and keeps its identity; answers the identity.</summary>
    public string CreateExchangeOnlineDynamicDistributionGroup(int itemId, ExchangeOnlineDynamicDistributionGroup group)
    {
        var org = DemandOrgForChange(itemId);
        if (group == null || string.IsNullOrWhiteSpace(group.Name))
            throw new ArgumentException("A dynamic distribution group needs a name.");
        var packageIds = Packages.PackageController.NestedPackageIds(_db, org.PackageId);
        var used = _db.ExchangeDynamicDistributionGroup.Count(g => _db.ServiceItems.Any(i => i.ItemID == g.ItemID && i.PackageID != null && packageIds.Contains(i.PackageID.Value)));
        if (QuotaExceeded(org.PackageId, "Exchange2007.DynamicDistributionLists", used))
            throw new InvalidOperationException("The space's dynamic distribution list quota is used up.");
        var identity = Online(org, "CREATE_DYNAMIC_DISTR_LIST", group.Name, (p, c) => p.CreateExchangeOnlineDynamicDistributionGroup(c, group));
        if (Guid.TryParse(identity, out var guid))
        {
            _db.ExchangeDynamicDistributionGroup.Add(new ExchangeDynamicDistributionGroupEntity { ItemID = itemId, IdentityGuid = guid });
            _db.SaveChanges();
        }
        return identity;
    }

    public bool UpdateExchangeOnlineDynamicDistributionGroup(int itemId, ExchangeOnlineDynamicDistributionGroup group) =>
        Change(itemId, "UPDATE_DYNAMIC_DISTR_LIST", group?.Name ?? "", (p, c) => p.UpdateExchangeOnlineDynamicDistributionGroup(c, group!));

    public bool RemoveExchangeOnlineDynamicDistributionGroup(int itemId, string identity)
    {
        var removed = Change(itemId, "DELETE_DYNAMIC_DISTR_LIST", identity, (p, c) => p.RemoveExchangeOnlineDynamicDistributionGroup(c, identity));
        if (removed && Guid.TryParse(identity, out var guid))
        {
            _db.ExchangeDynamicDistributionGroup.RemoveRange(_db.ExchangeDynamicDistributionGroup.Where(g => g.ItemID == itemId && g.IdentityGuid == guid));
            _db.SaveChanges();
        }
        return removed;
    }

    public ExchangeOnlineDynamicDistributionGroupMailTip GetDynamicDistributionGroupMailTip(int itemId, string identity) =>
        Read(itemId, (p, c) => p.GetDynamicDistributionGroupMailTip(c, identity));

    public bool UpdateDynamicDistributionGroupMailTip(int itemId, ExchangeOnlineDynamicDistributionGroupMailTip group) =>
        Change(itemId, "UPDATE_DYNAMIC_DISTR_LIST_MAILTIP", group?.DisplayName ?? "", (p, c) => p.UpdateDynamicDistributionGroupMailTip(c, group!));

    public ExchangeOnlineDynamicDistributionGroupDeliveryManagement GetDynamicDistributionGroupDeliveryManagement(int itemId, string identity) =>
        Read(itemId, (p, c) => p.GetDynamicDistributionGroupDeliveryManagement(c, identity));

    public bool UpdateDynamicDistributionGroupDeliveryManagement(int itemId, ExchangeOnlineDynamicDistributionGroupDeliveryManagement group) =>
        Change(itemId, "UPDATE_DYNAMIC_DISTR_LIST_DELIVERY", "", (p, c) => p.UpdateDynamicDistributionGroupDeliveryManagement(c, group));

    public ExchangeOnlineDynamicDistributionGroupDelegation GetDynamicDistributionGroupDelegation(int itemId, string identity) =>
        Read(itemId, (p, c) => p.GetDynamicDistributionGroupDelegation(c, identity));

    public bool UpdateDynamicDistributionGroupDelegation(int itemId, ExchangeOnlineDynamicDistributionGroupDelegation group) =>
        Change(itemId, "UPDATE_DYNAMIC_DISTR_LIST_DELEGATION", group?.DisplayName ?? "", (p, c) => p.UpdateDynamicDistributionGroupDelegation(c, group!));

    public ExchangeOnlineDynamicDistributionGroupMessageApproval GetDynamicDistributionGroupMessageApproval(int itemId, string identity) =>
        Read(itemId, (p, c) => p.GetDynamicDistributionGroupMessageApproval(c, identity));

    public bool UpdateDynamicDistributionGroupMessageApproval(int itemId, ExchangeOnlineDynamicDistributionGroupMessageApproval group) =>
        Change(itemId, "UPDATE_DYNAMIC_DISTR_LIST_APPROVAL", "", (p, c) => p.UpdateDynamicDistributionGroupMessageApproval(c, group));

    public ExchangeOnlineDynamicDistributionGroupEmailOptions GetDynamicDistributionGroupEmailOptions(int itemId, string identity) =>
        Read(itemId, (p, c) => p.GetDynamicDistributionGroupEmailOptions(c, identity));

    public bool UpdateDynamicDistributionGroupEmailOptions(int itemId, ExchangeOnlineDynamicDistributionGroupEmailOptions group) =>
        Change(itemId, "UPDATE_DYNAMIC_DISTR_LIST_EMAIL", "", (p, c) => p.UpdateDynamicDistributionGroupEmailOptions(c, group));

    public List<DynamicDistributionGroupRecipient> GetDynamicDistributionGroupRecipients(int itemId, string identity) =>
        (Read(itemId, (p, c) => p.GetDynamicDistributionGroupRecipients(c, identity)) ?? Array.Empty<DynamicDistributionGroupRecipient>()).ToList();

    #endregion

    #region Contacts

    /// <summary>A page of the tenant's mail contacts, journal mailboxes' contacts left out (the journaling page lists those).</summary>
    public ExchangeOnlineContactsPaged GetMailContactsPaged(int itemId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows)
    {
        var contacts = Read(itemId, (p, c) => p.GetMailContacts(c, (long)ExchangeOnlineContactsFilter.WithoutJournalBoxes));
        var page = Page(contacts, filterColumn, filterValue, sortColumn, startRow, maximumRows, out var total,
            nameof(ExchangeOnlineContactsTableItem.DisplayName), nameof(ExchangeOnlineContactsTableItem.PrimaryEmailAddress), nameof(ExchangeOnlineContactsTableItem.Name));
        return new ExchangeOnlineContactsPaged { TotalCount = total, Items = page };
    }

    /// <summary>Makes a contact unless a recipient of the tenant has its address already.</summary>
    public void CreateContact(int itemId, ExchangeOnlineCreateContact newContact)
    {
        if (newContact == null || string.IsNullOrWhiteSpace(newContact.Name) || string.IsNullOrWhiteSpace(newContact.Email) || !newContact.Email.Contains('@'))
            throw new ArgumentException("A contact needs a name and an address.");
        Change(itemId, "CREATE_CONTACT", newContact.Email, (p, c) =>
        {
            if (p.ContactExistWithEmail(c, newContact.Email))
                throw new InvalidOperationException($"A contact with {newContact.Email} exists.");
            p.CreateContact(c, newContact);
        });
    }

    public void RemoveContact(int itemId, string identity) =>
        Change(itemId, "DELETE_CONTACT", identity, (p, c) => p.RemoveContact(c, identity));

    public ExchangeOnlineContact GetContact(int itemId, string identity) =>
        Read(itemId, (p, c) => p.GetContact(c, identity));

    public void SetContact(int itemId, string identity, ExchangeOnlineContact contact) =>
        Change(itemId, "UPDATE_CONTACT", identity, (p, c) => p.SetContact(c, identity, contact));

    public ExchangeOnlineContactMailFlow GetContactMailFlow(int itemId, string identity) =>
        Read(itemId, (p, c) => p.GetContactMailFlow(c, identity));

    public void SetContactMailFlow(int itemId, string identity, ExchangeOnlineContactMailFlow flow) =>
        Change(itemId, "UPDATE_CONTACT_MAILFLOW", identity, (p, c) => p.SetContactMailFlow(c, identity, flow));

    #endregion
}
