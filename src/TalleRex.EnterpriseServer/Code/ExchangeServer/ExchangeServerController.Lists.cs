using System;
using System.Collections.Generic;
using System.Linq;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.ResultObjects;

namespace TalleRex.EnterpriseServer.Code.ExchangeServer;

public partial class ExchangeServerController
{
    /// <summary>The address lists that the organization's recipients are put on.</summary>
    private static string[] AddressLists(Organization org) =>
        new[] { org.GlobalAddressList, org.AddressList }.Where(l => !string.IsNullOrEmpty(l)).ToArray();

    /// <summary>A new recipient row of the organization (contact, list, public folder).</summary>
    private ExchangeAccountsEntity NewRecipient(int itemId, ExchangeAccountType type, string accountName, string displayName, string? email)
    {
        var row = new ExchangeAccountsEntity
        {
            ItemID = itemId,
            AccountType = (int)type,
            AccountName = accountName,
            DisplayName = displayName,
            PrimaryEmailAddress = email,
            CreatedDate = DateTime.UtcNow,
            AccountStatus = (int)ExchangeAccountStatus.Active,
        };
        _db.ExchangeAccounts.Add(row);
        _db.SaveChanges();
        if (!string.IsNullOrEmpty(email))
        {
            KeepEmailAddress(row.AccountID, email);
            _db.SaveChanges();
        }
        return row;
    }

    #region Contacts

    /// <summary>Makes a mail contact (an outside address in the organization's address book); answers its account ID.</summary>
    public int CreateContact(int itemId, string displayName, string email)
    {
        var check = OrgForChange(itemId, out var org);
        if (check < 0)
            return check;
        displayName = (displayName ?? "").Trim();
        if (displayName.Length == 0 || !SplitEmail(email, out var name, out var domain))
            return ErrorInvalidData;
        email = $"{name}@{domain}";
        if (_db.ExchangeAccounts.Any(a => a.ItemID == itemId && a.AccountType == (int)ExchangeAccountType.Contact && a.PrimaryEmailAddress!.ToLower() == email.ToLower()))
            return ErrorEmailExists;
        if (QuotaExceeded(org.PackageId, ContactsQuota, SpaceCount(org.PackageId, ExchangeAccountType.Contact)))
            return ErrorQuotaExceeded;
        var accountName = UniqueAccountName(name);
        InTask("CREATE_CONTACT", email, () => Proxy(org).CreateContact(org.OrganizationId, org.DistinguishedName, displayName, accountName, email, DefaultDomain(itemId)));
        return NewRecipient(itemId, ExchangeAccountType.Contact, accountName, displayName, email).AccountID;
    }

    public int DeleteContact(int itemId, int accountId)
    {
        var check = AccountForChange(itemId, accountId, out var org, out var account);
        if (check < 0)
            return check;
        if (account.AccountType != (int)ExchangeAccountType.Contact)
            return ErrorInvalidData;
        InTask("DELETE_CONTACT", account.PrimaryEmailAddress ?? "", () =>
        {
            Proxy(org).DeleteContact(account.AccountName!);
            foreach (var journaled in _db.ExchangeAccounts.Where(a => a.ItemID == itemId && a.JournalingRuleId == accountId))
                journaled.JournalingRuleId = null;
            RemoveAccountRow(account);
            _db.SaveChanges();
        });
        return 0;
    }

    public ExchangeContact GetContactGeneralSettings(int itemId, int accountId)
    {
        var account = ReadAccount(itemId, accountId);
        if (account == null)
            return null!;
        var contact = Proxy(DemandOrg(itemId)).GetContactGeneralSettings(account.AccountName!) ?? new ExchangeContact();
        contact.AccountName ??= account.AccountName!;
        contact.DisplayName ??= account.DisplayName!;
        contact.EmailAddress ??= account.PrimaryEmailAddress!;
        if (contact.ManagerAccount != null)
            contact.ManagerAccount = Known(itemId, new[] { contact.ManagerAccount })[0];
        return contact;
    }

    public int SetContactGeneralSettings(int itemId, int accountId, string displayName, string emailAddress, bool hideAddressBook, string firstName, string initials, string lastName, string address, string city, string state, string zip, string country, string jobTitle, string company, string department, string office, string managerAccountName, string businessPhone, string fax, string homePhone, string mobilePhone, string pager, string webPage, string notes, int useMapiRichTextFormat)
    {
        var check = AccountForChange(itemId, accountId, out var org, out var account);
        if (check < 0)
            return check;
        displayName = (displayName ?? "").Trim();
        if (displayName.Length == 0 || !SplitEmail(emailAddress, out var name, out var domain))
            return ErrorInvalidData;
        var email = $"{name}@{domain}";
        InTask("UPDATE_CONTACT_GENERAL", email, () => Proxy(org).SetContactGeneralSettings(account.AccountName!, displayName, email, hideAddressBook,
            firstName, initials, lastName, address, city, state, zip, country, jobTitle, company, department, office, managerAccountName,
            businessPhone, fax, homePhone, mobilePhone, pager, webPage, notes, useMapiRichTextFormat, DefaultDomain(itemId)));
        account.DisplayName = displayName;
        if (!string.Equals(account.PrimaryEmailAddress, email, StringComparison.OrdinalIgnoreCase))
        {
            _db.ExchangeAccountEmailAddresses.RemoveRange(_db.ExchangeAccountEmailAddresses.Where(e => e.AccountID == accountId));
            account.PrimaryEmailAddress = email;
            KeepEmailAddress(accountId, email);
        }
        _db.SaveChanges();
        return 0;
    }

    public ExchangeContact GetContactMailFlowSettings(int itemId, int accountId)
    {
        var account = ReadAccount(itemId, accountId);
        if (account == null)
            return null!;
        var contact = Proxy(DemandOrg(itemId)).GetContactMailFlowSettings(account.AccountName!) ?? new ExchangeContact();
        contact.AcceptAccounts = Known(itemId, contact.AcceptAccounts);
        contact.RejectAccounts = Known(itemId, contact.RejectAccounts);
        return contact;
    }

    public int SetContactMailFlowSettings(int itemId, int accountId, string[] acceptAccounts, string[] rejectAccounts, bool requireSenderAuthentication)
    {
        var check = AccountForChange(itemId, accountId, out var org, out var account);
        if (check < 0)
            return check;
        InTask("UPDATE_CONTACT_MAILFLOW", account.AccountName ?? "", () => Proxy(org).SetContactMailFlowSettings(account.AccountName!,
            acceptAccounts ?? Array.Empty<string>(), rejectAccounts ?? Array.Empty<string>(), requireSenderAuthentication));
        return 0;
    }

    #endregion

    #region Distribution lists

    /// <summary>
    /// Makes a distribution list at name@domain (a domain of the organization, the address free, the space's quota not
    /// used up), managed by the accounts given; answers its account ID.
    /// </summary>
    public int CreateDistributionList(int itemId, string displayName, string name, string domain, int[] managerId)
    {
        var check = OrgForChange(itemId, out var org);
        if (check < 0)
            return check;
        displayName = (displayName ?? "").Trim();
        name = (name ?? "").Trim();
        domain = (domain ?? "").Trim().ToLowerInvariant();
        if (displayName.Length == 0 || name.Length == 0 || domain.Length == 0 || name.Contains('@') || name.Contains(' '))
            return ErrorInvalidData;
        if (!OrgDomains(itemId).Contains(domain, StringComparer.OrdinalIgnoreCase))
            return ErrorDomainNotFound;
        var email = $"{name}@{domain}";
        if (EmailTaken(email))
            return ErrorEmailExists;
        if (QuotaExceeded(org.PackageId, DistributionListsQuota, SpaceCount(org.PackageId, ExchangeAccountType.DistributionList)))
            return ErrorQuotaExceeded;
        var ids = (managerId ?? Array.Empty<int>()).ToList();
        var managers = _db.ExchangeAccounts.Where(a => a.ItemID == itemId && ids.Contains(a.AccountID)).Select(a => a.AccountName!).ToArray();
        var accountName = UniqueAccountName(name);
        InTask("CREATE_DISTR_LIST", email, () => Proxy(org).CreateDistributionList(org.OrganizationId, org.DistinguishedName, displayName,
            accountName, name, domain, managers, AddressLists(org), null!));
        return NewRecipient(itemId, ExchangeAccountType.DistributionList, accountName, displayName, email).AccountID;
    }

    public int DeleteDistributionList(int itemId, int accountId)
    {
        var check = AccountForChange(itemId, accountId, out var org, out var account);
        if (check < 0)
            return check;
        if (account.AccountType != (int)ExchangeAccountType.DistributionList)
            return ErrorInvalidData;
        InTask("DELETE_DISTR_LIST", account.PrimaryEmailAddress ?? "", () =>
        {
            Proxy(org).DeleteDistributionList(account.AccountName!);
            RemoveAccountRow(account);
            _db.SaveChanges();
        });
        return 0;
    }

    public ExchangeDistributionList GetDistributionListGeneralSettings(int itemId, int accountId)
    {
        var account = ReadAccount(itemId, accountId);
        if (account == null)
            return null!;
        var list = Proxy(DemandOrg(itemId)).GetDistributionListGeneralSettings(account.AccountName!) ?? new ExchangeDistributionList();
        list.AccountName ??= account.AccountName!;
        list.DisplayName ??= account.DisplayName!;
        list.ExchangeAccountId = accountId;
        list.MembersAccounts = Known(itemId, list.MembersAccounts);
        list.ManagerAccount = Known(itemId, list.ManagerAccount);
        list.OrganizationLocationId = account.OrganizationLocationId ?? 0;
        list.JournalingRuleId = account.JournalingRuleId ?? 0;
        return list;
    }

    /// <summary>Sets the list's name, managers and members (account names of the organization) at the provider.</summary>
    public int SetDistributionListGeneralSettings(int itemId, int accountId, string displayName, bool hideAddressBook, string[] managerAccount, string[] memberAccounts, string notes, int organizationLocationId)
    {
        var check = AccountForChange(itemId, accountId, out var org, out var account);
        if (check < 0)
            return check;
        displayName = (displayName ?? "").Trim();
        if (displayName.Length == 0 || account.AccountType != (int)ExchangeAccountType.DistributionList)
            return ErrorInvalidData;
        var managers = AccountsByNames(itemId, managerAccount);
        var members = AccountsByNames(itemId, memberAccounts);
        InTask("UPDATE_DISTR_LIST_GENERAL", account.AccountName ?? "", () => Proxy(org).SetDistributionListGeneralSettings(account.AccountName!,
            displayName, hideAddressBook, managers, members, notes, AddressLists(org)));
        account.DisplayName = displayName;
        account.OrganizationLocationId = organizationLocationId > 0 ? organizationLocationId : null;
        _db.SaveChanges();
        return 0;
    }

    public ExchangeDistributionList GetDistributionListMailFlowSettings(int itemId, int accountId)
    {
        var account = ReadAccount(itemId, accountId);
        if (account == null)
            return null!;
        var list = Proxy(DemandOrg(itemId)).GetDistributionListMailFlowSettings(account.AccountName!) ?? new ExchangeDistributionList();
        list.AcceptAccounts = Known(itemId, list.AcceptAccounts);
        list.RejectAccounts = Known(itemId, list.RejectAccounts);
        return list;
    }

    public int SetDistributionListMailFlowSettings(int itemId, int accountId, string[] acceptAccounts, string[] rejectAccounts, bool requireSenderAuthentication)
    {
        var check = AccountForChange(itemId, accountId, out var org, out var account);
        if (check < 0)
            return check;
        InTask("UPDATE_DISTR_LIST_MAILFLOW", account.AccountName ?? "", () => Proxy(org).SetDistributionListMailFlowSettings(account.AccountName!,
            acceptAccounts ?? Array.Empty<string>(), rejectAccounts ?? Array.Empty<string>(), requireSenderAuthentication, AddressLists(org)));
        return 0;
    }

    public ExchangeEmailAddress[] GetDistributionListEmailAddresses(int itemId, int accountId) =>
        ReadAccount(itemId, accountId) is { } a ? EmailAddresses(a) : Array.Empty<ExchangeEmailAddress>();

    public int AddDistributionListEmailAddress(int itemId, int accountId, string emailAddress) =>
        AddEmailAddress(itemId, accountId, emailAddress, (org, a, all) => Proxy(org).SetDistributionListEmailAddresses(a.AccountName!, all, AddressLists(org)));

    public int SetDistributionListPrimaryEmailAddress(int itemId, int accountId, string emailAddress) =>
        SetPrimaryEmailAddress(itemId, accountId, emailAddress, (org, a, email) => Proxy(org).SetDistributionListPrimaryEmailAddress(a.AccountName!, email, AddressLists(org)));

    public int DeleteDistributionListEmailAddresses(int itemId, int accountId, string[] emailAddresses) =>
        DeleteEmailAddresses(itemId, accountId, emailAddresses, (org, a, keep) => Proxy(org).SetDistributionListEmailAddresses(a.AccountName!, keep, AddressLists(org)));

    public ResultObject SetDistributionListPermissions(int itemId, int accountId, string[] sendAsAccounts, string[] sendOnBehalfAccounts)
    {
        var result = new ResultObject { IsSuccess = true };
        var check = AccountForChange(itemId, accountId, out var org, out var account);
        if (check < 0)
        {
            result.IsSuccess = false;
            result.ErrorCodes.Add(check.ToString(global::System.Globalization.CultureInfo.InvariantCulture));
            return result;
        }
        InTask("SET_DISTR_LIST_PERMISSIONS", account.AccountName ?? "", () => Proxy(org).SetDistributionListPermissions(org.OrganizationId,
            account.AccountName!, sendAsAccounts ?? Array.Empty<string>(), sendOnBehalfAccounts ?? Array.Empty<string>(), AddressLists(org)));
        return result;
    }

    public ExchangeDistributionListResult GetDistributionListPermissions(int itemId, int accountId)
    {
        var result = new ExchangeDistributionListResult { IsSuccess = true };
        var account = ReadAccount(itemId, accountId);
        if (account == null)
        {
            result.IsSuccess = false;
            result.ErrorCodes.Add(ErrorAccountNotFound.ToString(global::System.Globalization.CultureInfo.InvariantCulture));
            return result;
        }
        var list = Proxy(DemandOrg(itemId)).GetDistributionListPermissions(DemandOrg(itemId).OrganizationId, account.AccountName!) ?? new ExchangeDistributionList();
        list.SendAsAccounts = Known(itemId, list.SendAsAccounts);
        list.SendOnBehalfAccounts = Known(itemId, list.SendOnBehalfAccounts);
        result.Value = list;
        return result;
    }

    /// <summary>The organization's lists that hold the account as a member.</summary>
    public ExchangeAccount[] GetDistributionListsByMember(int itemId, int accountId)
    {
        var account = ReadAccount(itemId, accountId);
        if (account == null)
            return Array.Empty<ExchangeAccount>();
        var proxy = Proxy(DemandOrg(itemId));
        return _db.ExchangeAccounts.Where(a => a.ItemID == itemId && a.AccountType == (int)ExchangeAccountType.DistributionList).ToList()
            .Where(l => (proxy.GetDistributionListGeneralSettings(l.AccountName!)?.MembersAccounts ?? Array.Empty<ExchangeAccount>())
                .Any(m => string.Equals(m.AccountName, account.AccountName, StringComparison.OrdinalIgnoreCase)))
            .Select(l => ToAccount(l)).ToArray();
    }

    /// <summary>Adds the account to the list (by the list's account name), keeping its other members and managers.</summary>
    public int AddDistributionListMember(int itemId, string distributionListName, int memberId) =>
        ChangeListMembers(itemId, distributionListName, memberId, true);

    public int DeleteDistributionListMember(int itemId, string distributionListName, int memberId) =>
        ChangeListMembers(itemId, distributionListName, memberId, false);

    private int ChangeListMembers(int itemId, string distributionListName, int memberId, bool add)
    {
        var check = AccountForChange(itemId, memberId, out var org, out var member);
        if (check < 0)
            return check;
        var list = _db.ExchangeAccounts.FirstOrDefault(a => a.ItemID == itemId && a.AccountName == distributionListName
            && a.AccountType == (int)ExchangeAccountType.DistributionList);
        if (list == null)
            return ErrorAccountNotFound;
        var proxy = Proxy(org);
        var settings = proxy.GetDistributionListGeneralSettings(list.AccountName!) ?? new ExchangeDistributionList();
        var members = (settings.MembersAccounts ?? Array.Empty<ExchangeAccount>())
            .Where(m => !string.Equals(m.AccountName, member.AccountName, StringComparison.OrdinalIgnoreCase)).ToList();
        if (add)
            members.Add(ToAccount(member));
        InTask(add ? "ADD_DISTR_LIST_MEMBER" : "DELETE_DISTR_LIST_MEMBER", list.AccountName!, () => proxy.SetDistributionListGeneralSettings(list.AccountName!,
            settings.DisplayName ?? list.DisplayName!, settings.HideFromAddressBook, settings.ManagerAccount ?? Array.Empty<ExchangeAccount>(),
            members.ToArray(), settings.Notes, AddressLists(org)));
        return 0;
    }

    #endregion

    #region Mobile devices

    public ExchangeMobileDevice[] GetMobileDevices(int itemId, int accountId)
    {
        var account = ReadAccount(itemId, accountId);
        return account == null ? Array.Empty<ExchangeMobileDevice>() : Proxy(DemandOrg(itemId)).GetMobileDevices(account.AccountName!) ?? Array.Empty<ExchangeMobileDevice>();
    }

    public ExchangeMobileDevice GetMobileDevice(int itemId, string deviceId) => Proxy(DemandOrg(itemId)).GetMobileDevice(deviceId);

    /// <summary>The organization for a device action, refused when the caller may not change it.</summary>
    private Organization OrgForDevice(int itemId)
    {
        var check = OrgForChange(itemId, out var org);
        return check < 0 ? throw new UnauthorizedAccessException($"Organization {itemId} can't be changed ({check}).") : org;
    }

    public void WipeDataFromDevice(int itemId, string deviceId)
    {
        var org = OrgForDevice(itemId);
        InTask("WIPE_DEVICE", deviceId, () => Proxy(org).WipeDataFromDevice(deviceId));
    }

    public void CancelRemoteWipeRequest(int itemId, string deviceId)
    {
        var org = OrgForDevice(itemId);
        InTask("CANCEL_WIPE_DEVICE", deviceId, () => Proxy(org).CancelRemoteWipeRequest(deviceId));
    }

    public void RemoveDevice(int itemId, string deviceId)
    {
        var org = OrgForDevice(itemId);
        InTask("REMOVE_DEVICE", deviceId, () => Proxy(org).RemoveDevice(deviceId));
    }

    #endregion
}
