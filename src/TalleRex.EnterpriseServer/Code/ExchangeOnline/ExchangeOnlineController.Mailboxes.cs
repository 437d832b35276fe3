using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TalleRex.Core.Server.Client;
using TalleRex.EnterpriseServer.Base.Servers;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.ResultObjects;

namespace TalleRex.EnterpriseServer.Code.ExchangeOnline;

public partial class ExchangeOnlineController
{
    #region Accounts kept by the panel

    /// <summary>
    /// The organization's Microsoft 365 accounts of the types given ("7,10", numbers of ExchangeAccountType); with none
    /// given, those that hold a mailbox.
    /// </summary>
    public List<ExchangeAccount> GetExchangeOnlineAccounts(int itemId, string accountTypes)
    {
        var org = DemandOrg(itemId);
        var types = ParseTypes(accountTypes);
        if (types.Count == 0)
            types = OnlineMailboxTypes.Concat(new[]
            {
                ExchangeAccountType.User, ExchangeAccountType.Mailbox, ExchangeAccountType.SharedMailbox,
                ExchangeAccountType.Room, ExchangeAccountType.Equipment,
            }).Select(t => (int)t).ToList();
        var rows = _db.ExchangeAccounts.Where(a => a.ItemID == itemId && a.IsO365Account && types.Contains(a.AccountType)
                                                   && a.MailboxDeleted != true)
            .OrderBy(a => a.DisplayName).ToList();
        return ToAccounts(org, rows);
    }

    public ExchangeAccount GetAccountById(int itemId, int accountId)
    {
        var org = DemandOrg(itemId);
        var row = FindAccount(itemId, accountId);
        return row == null ? null! : ToAccount(row, org.PackageId);
    }

    public List<ExchangeAccount> GetAccountsByIds(int itemId, int[] accountIds)
    {
        var org = DemandOrg(itemId);
        var ids = (accountIds ?? Array.Empty<int>()).ToList();
        return ToAccounts(org, _db.ExchangeAccounts.Where(a => a.ItemID == itemId && ids.Contains(a.AccountID)).ToList());
    }

    /// <summary>The account when it is one of the tenant's (a Microsoft 365 account or an online mailbox kind); else null.</summary>
    public ExchangeAccount GetAccountByIdWithOnlineTypes(int itemId, int accountId)
    {
        var org = DemandOrg(itemId);
        var online = OnlineMailboxTypes.Select(t => (int)t).ToList();
        var row = FindAccount(itemId, accountId);
        return row != null && (row.IsO365Account || online.Contains(row.AccountType)) ? ToAccount(row, org.PackageId) : null!;
    }

    /// <summary>The panel's account ID of a tenant recipient, 0 when the panel keeps none.</summary>
    public int GetAccountIdByEoIdentity(int itemId, string identity)
    {
        DemandOrg(itemId);
        return FindByIdentity(itemId, identity)?.AccountID ?? 0;
    }

    public ExchangeOnlineAccount GetAccount(int itemId, string identity) =>
        Read(itemId, (p, c) => p.GetAccount(c, identity));

    /// <summary>Whether the space has an Exchange Online service to reach a tenant through.</summary>
    public bool IsExchangeOnlineExists(int packageId)
    {
        var package = _packages.GetPackage(packageId);
        return package != null && OnlineServiceId(packageId) != 0;
    }

    #endregion

    #region Mailbox lists

    /// <summary>The tenant's mailboxes with the panel's record of each where it keeps one.</summary>
    private ExchangeOnlineMailboxTableItem[] Enrich(Organization org, ExchangeOnlineMailboxTableItem[]? items, bool populateEmailSecurity, bool simpleVariant)
    {
        items ??= Array.Empty<ExchangeOnlineMailboxTableItem>();
        var rows = _db.ExchangeAccounts.Where(a => a.ItemID == org.Id).ToList();
        var journal = _db.ExchangeAccountDailyJournalEmailEnabled.Where(j => j.ItemID == org.Id).Select(j => j.AccountID).ToHashSet();
        var ids = rows.Select(r => r.AccountID).ToList();
        var stats = simpleVariant ? new Dictionary<int, ExchangeMailboxesStatisticsEntity>()
            : _db.ExchangeMailboxesStatistics.Where(s => ids.Contains(s.ExchangeAccountId) && s.IsO365Account == true)
                .ToList().GroupBy(s => s.ExchangeAccountId).ToDictionary(g => g.Key, g => g.First());
        foreach (var item in items)
        {
            var row = rows.FirstOrDefault(r => Same(r.UserPrincipalName, item.UserPrincipalName)
                                               || Same(r.PrimaryEmailAddress, item.PrimarySmtpAddress)
                                               || Same(r.AzureObjectId, item.ExternalDirectoryObjectId));
            item.PrimaryEmailAddress ??= item.PrimarySmtpAddress;
            item.Identity ??= item.UserPrincipalName ?? item.PrimarySmtpAddress;
            // The tenant names the kind in RecipientTypeDetails ("SharedMailbox", ...).
            if (Enum.TryParse<ExchangeOnlineRecipientTypeDetails>(item.RecipientTypeDetails, out var kind))
                item.TypeDetails = kind;
            item.AccountType = AccountTypeOf(item.TypeDetails);
            if (row == null)
                continue;
            item.AccountId = row.AccountID;
            item.OrganizationLocationId = row.OrganizationLocationId;
            item.ForwardingEnabled = row.ForwardingEnabled ?? false;
            item.AccountStatus = (ExchangeAccountStatus)row.AccountStatus;
            item.IsO365Account = row.IsO365Account;
            item.IsO365PasswordSynced = row.IsO365PasswordSynced;
            item.O365WrongAccount = row.O365WrongAccount ?? false;
            item.LevelId = row.LevelID ?? 0;
            item.ArchiveEnabled = row.EnableArchiving ?? item.ArchiveEnabled;
            if (populateEmailSecurity)
                item.DailyJournalEmailEnabled = journal.Contains(row.AccountID);
            if (stats.TryGetValue(row.AccountID, out var s))
            {
                if (item.LimitSizeInBytes == 0)
                    item.LimitSizeInBytes = s.LimitSizeInBytes;
                item.ArchiveDatabase ??= s.ArchiveDatabase!;
                item.RetentionPolicy ??= s.RetentionPolicy!;
            }
        }
        return items;
    }

    private static bool Same(string? a, string? b) =>
        !string.IsNullOrEmpty(a) && string.Equals(a, b, StringComparison.OrdinalIgnoreCase);

    /// <summary>
    /// A page of the tenant's mailboxes of the kinds given ("0,1,2,3": user, shared, room, equipment as the tenant names
    /// them; none given: all).
    /// </summary>
    public ExchangeOnlineMailboxesPaged GetExchangeOnlineMailboxes(int itemId, string accountTypes, string filterColumn, string filterValue,
        string sortColumn, int startRow, int maximumRows, bool writeErrorToLog = true, bool populateEmailSecurity = false, bool simpleVariant = false)
    {
        var org = DemandOrg(itemId);
        ExchangeOnlineMailboxTableItem[] items;
        if (writeErrorToLog)
            items = Online(org, "GET_MAILBOXES", org.Name ?? "", (p, c) => p.GetExchangeOnlineMailBoxes(c, null!));
        else
            items = Proxy(org).GetExchangeOnlineMailBoxes(Credentials(org), null!);
        var kinds = ParseTypes(accountTypes);
        var list = Enrich(org, items, populateEmailSecurity, simpleVariant)
            .Where(m => kinds.Count == 0 || kinds.Contains((int)m.TypeDetails));
        var page = Page(list, filterColumn, filterValue, sortColumn, startRow, maximumRows, out var total,
            nameof(ExchangeOnlineMailboxTableItem.DisplayName), nameof(ExchangeOnlineMailboxTableItem.PrimarySmtpAddress),
            nameof(ExchangeOnlineMailboxTableItem.UserPrincipalName));
        return new ExchangeOnlineMailboxesPaged { TotalCount = total, Items = page };
    }

    public Task<ExchangeOnlineMailboxTableItem[]> GetExchangeOnlineMailboxesFromGraph(int itemId)
    {
        var org = DemandOrg(itemId);
        var tenant = _orgs.GetOrganizationO365Settings(itemId)?.TenantId?.ToString("D")
            ?? throw new InvalidOperationException($"Organization {itemId} has no Microsoft 365 tenant.");
        return Task.Run(() => Enrich(org, Proxy(org).GetExchangeOnlineMailBoxesFromGraph(tenant), false, true));
    }

    public Task<ExchangeOnlineMailboxTableItem[]> GetExchangeOnlineMailboxesByItemId(int itemId)
    {
        var org = DemandOrg(itemId);
        var proxy = Proxy(org);
        var credentials = Credentials(org);
        return Task.Run(() => Enrich(org, proxy.GetExchangeOnlineMailBoxes(credentials, null!), false, true));
    }

    public ExchangeOnlinePublicFoldersPaged GetExchangeOnlinePublicFolders(int itemId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows)
    {
        var folders = Read(itemId, (p, c) => p.GetExchangeOnlinePublicFolders(c));
        var page = Page(folders, filterColumn, filterValue, sortColumn, startRow, maximumRows, out var total, "Name", "Identity");
        return new ExchangeOnlinePublicFoldersPaged { TotalCount = total, Items = page };
    }

    public ExchangeOnlineMailbox GetExchangeOnlineMailbox(int itemId, string identity) =>
        Read(itemId, (p, c) => p.GetExchangeOnlineMailbox(c, identity));

    /// <summary>As <see cref="GetExchangeOnlineMailbox"/>: the provider keeps one session per tenant either way.</summary>
    public ExchangeOnlineMailbox GetExchangeOnlineMailboxWithUsingOwnRunSpace(int itemId, string identity) =>
        GetExchangeOnlineMailbox(itemId, identity);

    /// <summary>The recipient kind of the principal's mailbox ("UserMailbox", "SharedMailbox"...), empty when it has none.</summary>
    public string GetMailboxTypeIfExists(int itemId, string userPrincipalName)
    {
        var org = DemandOrg(itemId);
        var tenant = _orgs.GetOrganizationO365Settings(itemId)?.TenantId?.ToString("D");
        if (tenant == null || string.IsNullOrWhiteSpace(userPrincipalName))
            return "";
        return Proxy(org).GetMailboxTypeIfExists(tenant, userPrincipalName) ?? "";
    }

    #endregion

    #region Creating a mailbox and its kind

    /// <summary>
    /// Creates a mailbox (a licensed user of the tenant) named by its address, which must be on a domain of the
    /// organization and free; the panel records it as a Microsoft 365 user of the organization.
    /// </summary>
    public ResultObject CreateExchangeOnlineMailbox(int itemId, string mailboxName, string password, ExchangeOnlineMailboxGeneral generalInfo)
    {
        var result = new ResultObject { IsSuccess = false };
        var check = OrgForChange(itemId, out var org);
        if (check < 0)
        {
            result.AddError(check.ToString(global::System.Globalization.CultureInfo.InvariantCulture));
            return result;
        }
        var email = (mailboxName ?? "").Trim();
        var at = email.LastIndexOf('@');
        if (at <= 0 || at == email.Length - 1 || email.Contains(' '))
        {
            result.AddError("EXCHANGE_ONLINE_MAILBOX_INVALID_ADDRESS");
            return result;
        }
        var domain = email[(at + 1)..];
        var domains = (_orgs.GetOrganizationDomains(itemId) ?? new List<OrganizationDomainName>()).Select(d => d.DomainName);
        if (!domains.Contains(domain, StringComparer.OrdinalIgnoreCase))
        {
            result.AddError("EXCHANGE_ONLINE_MAILBOX_DOMAIN_NOT_FOUND");
            return result;
        }
        var lower = email.ToLowerInvariant();
        if (_db.ExchangeAccounts.Any(a => (a.PrimaryEmailAddress != null && a.PrimaryEmailAddress.ToLower() == lower)
                                          || (a.UserPrincipalName != null && a.UserPrincipalName.ToLower() == lower))
            || _db.ExchangeAccountEmailAddresses.Any(e => e.EmailAddress.ToLower() == lower))
        {
            result.AddError("EXCHANGE_ONLINE_MAILBOX_EXISTS");
            return result;
        }
        var general = generalInfo ?? new ExchangeOnlineMailboxGeneral();
        var shortGeneral = new ExchangeOnlineMailboxShortGeneral
        {
            Alias = string.IsNullOrWhiteSpace(general.Alias) ? email[..at] : general.Alias,
            DisplayName = string.IsNullOrWhiteSpace(general.DisplayName) ? email[..at] : general.DisplayName,
            FirstName = general.FirstName,
            LastName = general.LastName,
            Initials = general.Initials,
            HideFromAdressBook = general.HideFromAdressBook,
        };
        try
        {
            Online(org, "CREATE_MAILBOX", email, (p, c) => p.CreateMailbox(c, email, password, shortGeneral));
        }
        catch (Exception ex)
        {
            result.AddError("EXCHANGE_ONLINE_MAILBOX_CREATE", ex);
            return result;
        }
        _db.ExchangeAccounts.Add(new ExchangeAccountsEntity
        {
            ItemID = itemId,
            AccountType = (int)ExchangeAccountType.User,
            AccountName = email[..at],
            DisplayName = shortGeneral.DisplayName,
            PrimaryEmailAddress = email,
            UserPrincipalName = email,
            IsO365Account = true,
            CreatedDate = DateTime.Now,
        });
        _db.SaveChanges();
        result.IsSuccess = true;
        return result;
    }

    /// <summary>The Set-Mailbox -Type value of a panel account type; null for a type no mailbox turns into.</summary>
    private static string? MailboxKind(ExchangeAccountType type) => type switch
    {
        ExchangeAccountType.User or ExchangeAccountType.Mailbox or ExchangeAccountType.UserMailbox or ExchangeAccountType.OnlineMailbox => "Regular",
        ExchangeAccountType.SharedMailbox or ExchangeAccountType.RemoteSharedMailbox or ExchangeAccountType.SharedOnlineMailbox
            or ExchangeAccountType.OnlineSharedMailbox => "Shared",
        ExchangeAccountType.Room or ExchangeAccountType.RoomMailbox or ExchangeAccountType.OnlineRoomMailbox => "Room",
        ExchangeAccountType.Equipment or ExchangeAccountType.EquipmentMailbox or ExchangeAccountType.OnlineEquipmentMailbox => "Equipment",
        _ => null,
    };

    /// <summary>
    /// Turns the principal's mailbox into another kind (user, shared, room, equipment); the panel's account takes the
    /// type given, which is what the portal's quota checks count.
    /// </summary>
    public int SetMailboxType(int itemId, string identity, int accountTypeId)
    {
        var check = OrgForChange(itemId, out var org);
        if (check < 0)
            return check;
        var type = (ExchangeAccountType)accountTypeId;
        var kind = MailboxKind(type);
        if (kind == null || string.IsNullOrWhiteSpace(identity))
            return ErrorInvalidData;
        var row = FindByIdentity(itemId, identity);
        Online(org, "SET_MAILBOX_TYPE", identity, (p, c) => p.SetMailboxType(identity, kind, c));
        if (row != null)
        {
            row.AccountType = accountTypeId;
            _db.SaveChanges();
        }
        return 0;
    }

    #endregion

    #region Mailbox properties

    public ExchangeOnlineMailboxGeneral GetExchangeOnlineMaiboxGeneralData(int itemId, string mailboxName) =>
        Read(itemId, (p, c) => p.GetMailboxGeneralInformation(c, mailboxName));

    /// <summary>Saves the name parts and address book flag; the custom attributes go with them when given.</summary>
    public void SaveExchangeOnlineMailboxGeneralData(int itemId, string mailboxName, ExchangeOnlineMailboxGeneral generalInfo)
    {
        if (generalInfo == null)
            throw new ArgumentNullException(nameof(generalInfo));
        var general = new ExchangeOnlineMailboxShortGeneral
        {
            Alias = generalInfo.Alias,
            DisplayName = generalInfo.DisplayName,
            FirstName = generalInfo.FirstName,
            LastName = generalInfo.LastName,
            Initials = generalInfo.Initials,
            HideFromAdressBook = generalInfo.HideFromAdressBook,
        };
        Change(itemId, "UPDATE_MAILBOX_GENERAL", mailboxName, (p, c) =>
        {
            p.SetMailboxGeneralInformation(c, mailboxName, general);
            if (generalInfo.CustomAttributes != null)
                p.SetMailBoxCustomAttributes(c, mailboxName, new ExchangeOnlineMailBoxCustomAttributes { CustomAttributes = generalInfo.CustomAttributes.ToList() });
        });
        var row = FindByIdentity(itemId, mailboxName);
        if (row != null && !string.IsNullOrWhiteSpace(generalInfo.DisplayName))
        {
            row.DisplayName = generalInfo.DisplayName;
            _db.SaveChanges();
        }
    }

    public void SaveExchangeOnlineMailboxCustomAttributes(int itemId, string mailboxName, ExchangeOnlineMailBoxCustomAttributes attributes) =>
        Change(itemId, "UPDATE_MAILBOX_ATTRIBUTES", mailboxName, (p, c) => p.SetMailBoxCustomAttributes(c, mailboxName, attributes));

    public ExchangeOnlineMailboxContactInformation GetExchangeOnlineMaiboxContactInformation(int itemId, string mailboxName) =>
        Read(itemId, (p, c) => p.GetMailBoxContactInformation(c, mailboxName));

    public void SaveExchangeOnlineMailboxContactInformation(int itemId, string mailboxName, ExchangeOnlineMailboxContactInformation contact) =>
        Change(itemId, "UPDATE_MAILBOX_CONTACT", mailboxName, (p, c) => p.SetMailBoxContactInformation(c, mailboxName, contact));

    public ExchangeOnlineMailboxMailTips GetExchangeOnlineMaiboxMailTip(int itemId, string mailboxName) =>
        Read(itemId, (p, c) => p.GetMailBoxMailTip(c, mailboxName));

    public void SaveExchangeOnlineMailboxTip(int itemId, string mailboxName, ExchangeOnlineMailboxMailTips tip) =>
        Change(itemId, "UPDATE_MAILBOX_MAILTIP", mailboxName, (p, c) => p.SetMailBoxMailTip(c, mailboxName, tip));

    public List<ExchangeOnlineEmailAddress> GetMailboxEmailAddress(int itemId, string identity) =>
        (Read(itemId, (p, c) => p.GetMailboxEmailAddress(c, identity)) ?? Array.Empty<ExchangeOnlineEmailAddress>()).ToList();

    /// <summary>
    /// Sets the mailbox's addresses: exactly one primary, each on a domain of the organization and not another
    /// recipient's. The panel's account keeps the primary one and the rest.
    /// </summary>
    public void SaveMailBoxAddresses(int itemId, string mailboxName, List<ExchangeOnlineEmailAddress> addresses, int accountId)
    {
        var list = (addresses ?? new List<ExchangeOnlineEmailAddress>()).Where(a => !string.IsNullOrWhiteSpace(a.EmailAddress)).ToList();
        if (list.Count(a => a.IsPrimary) != 1)
            throw new ArgumentException("A mailbox has exactly one primary address.", nameof(addresses));
        var domains = (_orgs.GetOrganizationDomains(itemId) ?? new List<OrganizationDomainName>()).Select(d => d.DomainName).ToList();
        foreach (var address in list)
        {
            var email = address.EmailAddress.Trim();
            var domain = email[(email.LastIndexOf('@') + 1)..];
            if (!email.Contains('@') || !domains.Contains(domain, StringComparer.OrdinalIgnoreCase))
                throw new ArgumentException($"{email} is not on a domain of the organization.", nameof(addresses));
            var lower = email.ToLowerInvariant();
            if (_db.ExchangeAccounts.Any(a => a.ItemID != itemId && a.PrimaryEmailAddress != null && a.PrimaryEmailAddress.ToLower() == lower))
                throw new ArgumentException($"{email} is taken.", nameof(addresses));
        }
        Change(itemId, "UPDATE_MAILBOX_ADDRESSES", mailboxName, (p, c) => p.SetMailBoxAddresses(c, mailboxName, list.ToArray()));
        var row = FindAccount(itemId, accountId) ?? FindByIdentity(itemId, mailboxName);
        if (row == null)
            return;
        row.PrimaryEmailAddress = list.First(a => a.IsPrimary).EmailAddress.Trim();
        _db.ExchangeAccountEmailAddresses.RemoveRange(_db.ExchangeAccountEmailAddresses.Where(e => e.AccountID == row.AccountID).ToList());
        foreach (var address in list.Where(a => !a.IsPrimary))
            _db.ExchangeAccountEmailAddresses.Add(new ExchangeAccountEmailAddressesEntity { AccountID = row.AccountID, EmailAddress = address.EmailAddress.Trim() });
        _db.SaveChanges();
    }

    public ExchangeOnlineMailboxMailFlow GetMailboxMailFlow(int itemId, string identity) =>
        Read(itemId, (p, c) => p.GetMailboxMailFlow(c, identity));

    public void SetMailboxMailFlow(int itemId, string identity, ExchangeOnlineMailboxMailFlow mailFlow) =>
        Change(itemId, "UPDATE_MAILBOX_MAILFLOW", identity, (p, c) => p.SetMailboxMailFlow(c, identity, mailFlow));

    /// <summary>Sets or clears the forwarding; the panel's account keeps whether it forwards (the mailbox list shows it).</summary>
    public void SetForwardingAddress(int itemId, string accountName, bool enableForwarding, string forwardingAccountName, string forwardingSmtpAddress, bool forwardToBoth)
    {
        Change(itemId, "SET_FORWARDING", accountName, (p, c) =>
            p.SetForwardingAddress(accountName, enableForwarding, forwardingAccountName, forwardingSmtpAddress, forwardToBoth, c));
        var row = FindByIdentity(itemId, accountName);
        if (row != null)
        {
            row.ForwardingEnabled = enableForwarding;
            _db.SaveChanges();
        }
    }

    public ExchangeOnlineMailboxOrganization GetMailboxOrganization(int itemId, string mailboxName) =>
        Read(itemId, (p, c) => p.GetMailboxOrganization(c, mailboxName));

    public void SaveMailboxOrganization(int itemId, string mailboxName, ExchangeOnlineMailboxOrganizationUpdate organization) =>
        Change(itemId, "UPDATE_MAILBOX_ORGANIZATION", mailboxName, (p, c) => p.SetMailboxOrganization(c, mailboxName, organization));

    public ExchangeOnlineMailboxUsage GetMailboxUsage(int itemId, string mailboxName) =>
        Read(itemId, (p, c) => p.GetMailboxUsage(c, mailboxName));

    public ExchangeOnlineMailboxUsage GetMailboxUsageWithUsingOwnRunspace(int itemId, string mailboxName) =>
        GetMailboxUsage(itemId, mailboxName);

    public ExchangeOnlineMailboxStatistics GetMailboxStatistics(int itemId, string identity) =>
        Read(itemId, (p, c) => p.GetMailboxStatistics(c, identity));

    public ExchangeOnlineOutOfOffice GetMailboxOofSettings(int itemId, string identity) =>
        Read(itemId, (p, c) => p.GetMailboxOofSettings(c, identity));

    public void SetMailboxOofSettings(int itemId, string identity, ExchangeOnlineOutOfOffice settings) =>
        Change(itemId, "UPDATE_MAILBOX_OOF", identity, (p, c) => p.SetMailboxOofSettings(c, identity, settings));

    public ExchangeOnlineMailboxMemberOf GetMailboxMemberOf(int itemId, string mailboxName) =>
        Read(itemId, (p, c) => p.GetMailboxMemberOf(c, mailboxName));

    public void SaveMailboxMemberOf(int itemId, string mailboxName, ExchangeOnlineMailboxMemberOfUpdate memberOfList) =>
        Change(itemId, "UPDATE_MAILBOX_MEMBEROF", mailboxName, (p, c) => p.SetMailboxMemberOf(c, mailboxName, memberOfList));

    #endregion

    #region Delegation and permissions

    public ExchangeOnlineMailboxDelegation GetMailboxDelegation(int itemId, string mailboxName)
    {
        var delegation = Read(itemId, (p, c) => p.GetMailboxDelegation(c, mailboxName));
        // Its mailboxes come as Get-Mailbox gives them (PrimarySmtpAddress); the tab's pickers key them by PrimaryEmailAddress,
        // filled here as the mailbox lists' Enrich fills it (left empty, no mailbox could be added on the tab).
        foreach (var mailbox in delegation?.Mailboxes ?? new List<ExchangeOnlineMailboxTableItem>())
            mailbox.PrimaryEmailAddress ??= mailbox.PrimarySmtpAddress;
        return delegation!;
    }

    public void SaveMailboxDelegation(int itemId, string mailboxName, ExchangeOnlineMailboxDelegationUpdate delegation) =>
        Change(itemId, "UPDATE_MAILBOX_DELEGATION", mailboxName, (p, c) => p.SetMailboxDelegation(c, mailboxName, delegation));

    private Task<T[]> ReadAsync<T>(int itemId, Func<MicrosoftOnlineServicesProxy, ExchangeOnlineCredentials, T[]?> read)
    {
        var org = DemandOrg(itemId);
        var proxy = Proxy(org);
        var credentials = Credentials(org);
        return Task.Run(() => read(proxy, credentials) ?? Array.Empty<T>());
    }

    public Task<ExchangeOnlineMailboxSendOnBehalfItem[]> GetMailboxSendOnBehalfUsers(int itemId, string mailboxName) =>
        ReadAsync(itemId, (p, c) => p.GetMailboxSendOnBehalfUsers(c, mailboxName));

    public Task<ExchangeOnlineMailboxSendAsItem[]> GetMailboxSendAsUsers(int itemId, string mailboxName) =>
        ReadAsync(itemId, (p, c) => p.GetMailboxSendAsUsers(c, mailboxName));

    public Task<ExchangeOnlineMailboxFullAccessItem[]> GetMailboxFullAccessUsers(int itemId, string mailboxName) =>
        ReadAsync(itemId, (p, c) => p.GetMailboxFullAccessUsers(c, mailboxName));

    public Task<ExchangeOnlineMailboxFolderAccessItem[]> GetMailboxCalendarAccessUsers(int itemId, string mailboxName) =>
        ReadAsync(itemId, (p, c) => p.GetMailboxCalendarAccessUsers(c, mailboxName));

    public Task<ExchangeOnlineMailboxFolderAccessItem[]> GetMailboxContactsAccessUsers(int itemId, string mailboxName) =>
        ReadAsync(itemId, (p, c) => p.GetMailboxContactsAccessUsers(c, mailboxName));

    /// <summary>Gives one recipient full access to a mailbox unless it has it; true when it has it afterwards.</summary>
    public bool AddMailboxPermissionFullAccess(int itemId, string accessForIdentity, string accessByIdentity, bool automapping) =>
        Change(itemId, "ADD_MAILBOX_FULL_ACCESS", accessForIdentity, (p, c) =>
            p.IsMailboxPermissionFullAccessExist(c, accessForIdentity, accessByIdentity)
            || (automapping ? p.AddMailboxPermissionFullAccessWithAutomapping(c, accessForIdentity, accessByIdentity)
                : p.AddMailboxPermissionFullAccess(c, accessForIdentity, accessByIdentity)));

    public Task HideMailboxFromAddressLists(int itemId, string identity)
    {
        Change(itemId, "HIDE_MAILBOX", identity, (p, c) => p.HideFromAddressLists(c, identity, true));
        return Task.CompletedTask;
    }

    #endregion

    #region Features and archive

    public ExchangeOnlineMailoboxFeatures GetMailboxFeatures(int itemId, string mailboxName) =>
        Read(itemId, (p, c) => p.GetMailboxFeatures(c, mailboxName));

    public ExchangeOnlineMailoboxFeatures GetMailboxFeaturesWithUsingOwnRunSpace(int itemId, string mailboxName) =>
        GetMailboxFeatures(itemId, mailboxName);

    /// <summary>Saves the features; the panel's account keeps whether archiving and forwarding are on.</summary>
    public void SaveMailboxFeatures(int itemId, string mailboxName, ExchangeOnlineMailoboxFeatures features, int accountId)
    {
        if (features == null)
            throw new ArgumentNullException(nameof(features));
        Change(itemId, "UPDATE_MAILBOX_FEATURES", mailboxName, (p, c) => p.SetMailboxFeatures(c, mailboxName, features));
        var row = FindAccount(itemId, accountId) ?? FindByIdentity(itemId, mailboxName);
        if (row == null)
            return;
        row.EnableArchiving = features.ArchiveEnabled;
        row.ForwardingEnabled = features.ForwardingEnabled;
        _db.SaveChanges();
    }

    public void StartManagedFolderAssistant(int itemId, string mailboxName) =>
        Change(itemId, "START_MANAGED_FOLDER_ASSISTANT", mailboxName, (p, c) => p.StartManagedFolderAssistant(c, mailboxName));

    public void SetMailboxMessageCopyForSentAsEnabled(int itemId, string mailboxName, bool messageCopyForSentAsEnabled) =>
        Change(itemId, "UPDATE_MAILBOX_SENT_AS_COPY", mailboxName, (p, c) => p.SetMailboxMessageCopyForSentAsEnabled(c, mailboxName, messageCopyForSentAsEnabled));

    public void SetMailboxMessageCopyForSendOnBehalfEnabled(int itemId, string mailboxName, bool messageCopyForSendOnBehalfEnabled) =>
        Change(itemId, "UPDATE_MAILBOX_SEND_ON_BEHALF_COPY", mailboxName, (p, c) => p.SetMailboxMessageCopyForSendOnBehalfEnabled(c, mailboxName, messageCopyForSendOnBehalfEnabled));

    /// <summary>Turns on the archive of each mailbox named (the organization's accounts); the accounts keep that it is on.</summary>
    public void EnableArchiveForMultipleMailboxes(int itemId, List<int> accountIds, bool enableAutoExpandingArchive)
    {
        var org = DemandOrgForChange(itemId);
        var ids = accountIds ?? new List<int>();
        var rows = _db.ExchangeAccounts.Where(a => a.ItemID == itemId && ids.Contains(a.AccountID)).ToList();
        foreach (var row in rows)
        {
            var identity = Identity(row);
            Online(org, "ENABLE_MAILBOX_ARCHIVE", identity, (p, c) => p.EnableMailboxArchive(c, identity, enableAutoExpandingArchive));
            row.EnableArchiving = true;
            _db.SaveChanges();
        }
        Users.UserTaskLetter.Send(_db, _system, _taskManager, _security.UserId, "EnableMailboxArchiveCompleteLetter", $"{org.Name}: archives enabled for {rows.Count} mailbox(es)",
            ["Mailbox", "Archive"], rows.Select(r => new[] { r.PrimaryEmailAddress ?? r.AccountName, enableAutoExpandingArchive ? "enabled, auto-expanding" : "enabled" }),
            new Dictionary<string, string?> { ["Organization"] = org.Name });
    }

    #endregion

    #region Storage

    /// <summary>
    /// The tenant's mailbox sizes, kept in ExchangeMailboxesStatistics for the panel's accounts (the storage pages and
    /// reports read them from there).
    /// </summary>
    public List<ExchangeOnlineMailboxStorageUsageDetailedExtended> GetExchangeMailboxesStatistics(int itemId)
    {
        var org = DemandOrg(itemId);
        var proxy = Proxy(org);
        var credentials = Credentials(org);
        var mailboxes = Enrich(org, proxy.GetExchangeOnlineMailBoxes(credentials, null!), false, true);
        var result = new List<ExchangeOnlineMailboxStorageUsageDetailedExtended>();
        foreach (var mailbox in mailboxes)
        {
            var usage = proxy.GetMailboxStorageUsageDetailedV2(credentials, mailbox);
            if (usage == null)
                continue;
            var item = new ExchangeOnlineMailboxStorageUsageDetailedExtended
            {
                AccountId = mailbox.AccountId,
                MailboxName = usage.MailboxName ?? mailbox.UserPrincipalName,
                IsO365Account = true,
                ArchiveEnabled = usage.ArchiveEnabled,
                ArchiveDatabase = usage.ArchiveDatabase,
                RetentionPolicy = usage.RetentionPolicy,
                LimitSizeInBytes = usage.LimitSizeInBytes,
                TotalSizeInBytes = usage.TotalSizeInBytes,
                ArchiveSizeInBytes = usage.ArchiveSizeInBytes,
                LitigationSizeInBytes = usage.LitigationSizeInBytes,
                LastLogonTime = usage.LastLogonTime,
                LastLogoffTime = usage.LastLogoffTime,
            };
            result.Add(item);
            if (mailbox.AccountId != 0)
                KeepStatistics(mailbox.AccountId, item, mailbox);
        }
        _db.SaveChanges();
        return result;
    }

    private void KeepStatistics(int accountId, ExchangeOnlineMailboxStorageUsageDetailed usage, ExchangeOnlineMailboxTableItem mailbox)
    {
        var row = _db.ExchangeMailboxesStatistics.FirstOrDefault(s => s.ExchangeAccountId == accountId && s.IsO365Account == true);
        if (row == null)
        {
            row = new ExchangeMailboxesStatisticsEntity { ExchangeAccountId = accountId, IsO365Account = true };
            _db.ExchangeMailboxesStatistics.Add(row);
        }
        row.TotalSizeInBytes = usage.TotalSizeInBytes;
        row.ArchiveSizeInBytes = usage.ArchiveSizeInBytes;
        row.LitigationSizeInBytes = usage.LitigationSizeInBytes;
        row.LimitSizeInBytes = usage.LimitSizeInBytes;
        row.ArchiveDatabase = usage.ArchiveDatabase;
        row.RetentionPolicy = usage.RetentionPolicy;
        row.LastLogonTime = usage.LastLogonTime;
        row.LastLogoffTime = usage.LastLogoffTime;
        row.LitigationHoldEnabled = mailbox.LitigationHoldEnabled;
        row.WhenCreated = mailbox.WhenCreated == default ? null : mailbox.WhenCreated;
        row.TypeDetails = (int)mailbox.TypeDetails;
    }

    public ExchangeOnlineMailboxStorageUsageDetailed GetMailboxStorageUsageDetailed(int itemId, string identity, string archiveDatabase, bool litigationHoldEnabled) =>
        Read(itemId, (p, c) => p.GetMailboxStorageUsageDetailed(c, identity, archiveDatabase, litigationHoldEnabled));

    /// <summary>
    /// The organization's mailbox space in MB as last measured (ExchangeMailboxesStatistics of its Microsoft 365
    /// accounts): mailbox, archive and held items together.
    /// </summary>
    public int CalculateExchangeOnlineOrganizationDiskspace(int itemId)
    {
        DemandOrg(itemId);
        var ids = _db.ExchangeAccounts.Where(a => a.ItemID == itemId && a.IsO365Account).Select(a => a.AccountID).ToList();
        var bytes = _db.ExchangeMailboxesStatistics.Where(s => ids.Contains(s.ExchangeAccountId) && s.IsO365Account == true)
            .AsEnumerable().Sum(s => s.TotalSizeInBytes + s.ArchiveSizeInBytes + s.LitigationSizeInBytes);
        return (int)Math.Min(int.MaxValue, bytes / (1024 * 1024));
    }

    #endregion

    #region Mobile devices

    public ExchangeOnlineMobileDevice[] GetMobileDevices(int itemId, string accountName) =>
        Read(itemId, (p, c) => p.GetMobileDevices(c, accountName)) ?? Array.Empty<ExchangeOnlineMobileDevice>();

    public ExchangeOnlineMobileDevice GetMobileDevice(int itemId, string deviceId) =>
        Read(itemId, (p, c) => p.GetMobileDevice(c, deviceId));

    public void WipeDataFromDevice(int itemId, string deviceId) =>
        Change(itemId, "WIPE_MOBILE_DEVICE", deviceId, (p, c) => p.WipeDataFromDevice(c, deviceId));

    public void CancelRemoteWipeRequest(int itemId, string deviceId) =>
        Change(itemId, "CANCEL_MOBILE_DEVICE_WIPE", deviceId, (p, c) => p.CancelRemoteWipeRequest(c, deviceId));

    public void RemoveDevice(int itemId, string deviceId) =>
        Change(itemId, "REMOVE_MOBILE_DEVICE", deviceId, (p, c) => p.RemoveDevice(c, deviceId));

    #endregion

    #region Organization and sessions

    public bool IsOrganizationModernAuthenticationEnabled(int itemId) =>
        Read(itemId, (p, c) => p.IsOrganizationModernAuthenticationEnabled(c));

    public void SetOrganizationModernAuthentication(int itemId, bool modernAuthenticationEnabled) =>
        Change(itemId, "SET_MODERN_AUTHENTICATION", modernAuthenticationEnabled.ToString(), (p, c) => p.SetOrganizationModernAuthentication(c, modernAuthenticationEnabled));

    /// <summary>The servers that run the Exchange Online services (each keeps its own tenant sessions).</summary>
    private List<int> OnlineServiceIds()
    {
        if (!_security.IsAdministrator)
            throw new UnauthorizedAccessException("Only an administrator manages the provider's sessions.");
        var groups = new[] { ResourceGroups.ExchangeOnline, ResourceGroups.MicrosoftOnlineServices };
        return (from s in _db.Services
                join p in _db.Providers on s.ProviderID equals p.ProviderID
                join g in _db.ResourceGroups on p.GroupID equals g.GroupID
                where groups.Contains(g.GroupName)
                select new { s.ServiceID, s.ServerID }).ToList()
            .GroupBy(s => s.ServerID).Select(g => g.First().ServiceID).ToList();
    }

    /// <summary>Drops the tenant sessions that have expired, on every server that runs Exchange Online.</summary>
    public void ClearExpiredItemsOfCache()
    {
        foreach (var serviceId in OnlineServiceIds())
            Servers.ServiceProxyFactory.GetServiceProxy<MicrosoftOnlineServicesProxy>(_db, serviceId).ClearExpiredItemsOfCache();
    }

    /// <summary>How many tenant sessions the servers that run Exchange Online hold.</summary>
    public int CountOfCachedRunspaceItems() =>
        OnlineServiceIds().Sum(id => Servers.ServiceProxyFactory.GetServiceProxy<MicrosoftOnlineServicesProxy>(_db, id).CountOfCachedItems());

    #endregion
}
