using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.Server.Client;
using TalleRex.EnterpriseServer.Base.AutomationIntegration;
using TalleRex.EnterpriseServer.Base.Common;
using TalleRex.EnterpriseServer.Base.HostedSolution;
using TalleRex.EnterpriseServer.Base.PendingActiveUserRequests;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.Users;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.HostedSolution.ACL;
using TalleRex.Providers.Base.HostedSolution.AutomationIntegration;
using TalleRex.Providers.Base.HostedSolution.Import;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

namespace TalleRex.EnterpriseServer.Code.HostedSolution;

/// <summary>
/// The rest of the organization's account work: two-factor sign-in, e-mail signatures and their groups, directory
/// import, archives, ACL checks, security settings, disabling users, deferred on/off schedules, the user requests of
/// the automation integration and its lookup lists. Work that only a Microsoft 365 tenant does (Graph sessions,
/// devices, MFA states) is recorded here as an audit task; the tenant side is reached by the Microsoft Online services.
/// </summary>
public partial class OrganizationController
{
    internal const string EmailSignatureSettingsName = "EmailSignatureSettings";
    internal const string AzureSecuritySettingsName = "OrganizationAzureSecuritySettings";
    internal const string Microsoft365SecuritySettingsName = "OrganizationMicrosoft365SecuritySettings";
    internal const string DisableUserTemplateName = "DisableUserOptionsTemplate";
    internal const string DisclaimerSettingsName = "ExchangeDisclaimerSettings";

    /// <summary>Item properties of an organization's archive folder: the storage space it lives on and its path there.</summary>
    internal const string ArchiveStorageSpaceProperty = "ArchiveStorageSpaceId";
    internal const string ArchiveFolderProperty = "ArchiveFolderPath";

    internal const string DeferredOnOffTaskId = "SCHEDULE_TASK_ORG_USER_DEFERRED_ON_OFF";

    #region Two-factor sign-in

    /// <summary>Whether the panel asks organization users for a second factor (AccountSettings "TwoFactorRequired").</summary>
    public bool GetTwoFactorRequired() =>
        bool.TryParse(AccountSetting("TwoFactorRequired"), out var required) && required;

    /// <summary>The provider a new user gets when two-factor is required (AccountSettings "TwoFactorRequiredDefault").</summary>
    public string GetTwoFactorRequiredDefault() => AccountSetting("TwoFactorRequiredDefault")!;

    /// <summary>A login with its own provider always needs the second factor; others follow the panel's setting.</summary>
    public bool GetTwoFactorRequiredByLogin(string login)
    {
        var account = AccountByLogin(login);
        if (account == null)
            return false;
        return !string.IsNullOrEmpty(account.TwoFactorProvider) || GetTwoFactorRequired();
    }

    /// <summary>An account signing in through Microsoft has MFA there when the tenant reported it passed.</summary>
    public bool IsExternalLoginMfaEnabled(int accountId)
    {
        var account = ReadAccount(accountId);
        return account != null && account.IsO365Account && account.MfaPassed == true;
    }

    /// <summary>The code goes by mail to the account's alternate address (its own mailbox may be what it cannot reach).</summary>
    public void SendTwoFactorCode(string login, string code)
    {
        var account = AccountByLogin(login) ?? throw new InvalidOperationException($"No account signs in as {login}.");
        var to = account.AlternateEmailAddress ?? account.PrimaryEmailAddress;
        if (string.IsNullOrWhiteSpace(to))
            throw new InvalidOperationException($"Account {account.AccountID} has no e-mail address for a sign-in code.");
        var result = SendMail(to, "Your sign-in code", $"Your sign-in code is {code}.");
        if (result < 0)
            throw new InvalidOperationException($"The sign-in code could not be sent ({result}).");
    }

    private string? AccountSetting(string name) =>
        _db.SystemSettings.Where(s => s.SettingsName == TalleRex.EnterpriseServer.Base.System.SystemSettings.AccountSettings && s.PropertyName == name)
            .Select(s => s.PropertyValue).FirstOrDefault();

    #endregion

    #region Security group report

    /// <summary>A CSV of the organization's groups with their members as the directory gives them.</summary>
    public byte[] GenerateSecurityGroupReport(int itemId)
    {
        DemandOrgItem(itemId);
        var groups = OrgAccounts(itemId, GroupAccountTypes).OrderBy(g => g.DisplayName).ToList();
        var csv = new StringBuilder("Group,Account,E-mail,Default,Member\r\n");
        foreach (var group in groups)
        {
            var settings = GetSecurityGroupGeneralSettings(itemId, group.AccountID);
            var members = (settings?.MembersAccounts ?? []).Select(m => m.DisplayName ?? m.AccountName).ToList();
            if (members.Count == 0)
                members.Add("");
            foreach (var member in members)
                csv.Append(string.Join(",", new[] { group.DisplayName, group.AccountName, group.PrimaryEmailAddress,
                    (group.AccountType == (int)ExchangeAccountType.DefaultSecurityGroup).ToString(), member }.Select(Csv))).Append("\r\n");
        }
        return Encoding.UTF8.GetBytes(csv.ToString());
    }

    #endregion

    #region E-mail signatures

    /// <summary>The organization's shared signatures (no owning account), with the accounts they are applied to.</summary>
    public List<EmailSignature> GetOrganizationEmailSignatures(int itemId)
    {
        DemandOrgItem(itemId);
        return ToSignatures(_db.EmailSignatures.Where(s => s.ItemID == itemId && s.AccountId == null).OrderBy(s => s.Name).ToList());
    }

    public Task<EmailSignature[]> GetPersonalEmailSignatures(int itemId, int accountId)
    {
        DemandOrgItem(itemId);
        return Task.FromResult(ToSignatures(_db.EmailSignatures.Where(s => s.ItemID == itemId && s.AccountId == accountId).OrderBy(s => s.Name).ToList()).ToArray());
    }

    public EmailSignature GetEmailSignatureById(int id)
    {
        var row = _db.EmailSignatures.FirstOrDefault(s => s.ID == id);
        if (row == null)
            return null!;
        DemandOrgItem(row.ItemID);
        return ToSignatures([row])[0];
    }

    /// <summary>
    /// A page of the organization's signatures: the account's personal ones when an account is given, with the shared
    /// ones too where asked; searched in the named field (name where none) and ordered by "Field [DESC]".
    /// </summary>
    public Task<PagedData<EmailSignature>> GetEmailSignaturesPaged(int orgItemId, int? accountId, bool includeOrganization, int pageSize, int pageIndex,
        string searchInput, string searchField, string orderBy)
    {
        DemandOrgItem(orgItemId);
        var query = _db.EmailSignatures.Where(s => s.ItemID == orgItemId);
        query = accountId is int id
            ? query.Where(s => s.AccountId == id || (includeOrganization && s.AccountId == null))
            : query.Where(s => includeOrganization || s.AccountId == null);
        var rows = ToSignatures(query.ToList()).AsEnumerable();
        if (!string.IsNullOrWhiteSpace(searchInput))
        {
            var field = string.IsNullOrWhiteSpace(searchField) ? nameof(EmailSignature.Name) : searchField;
            rows = rows.Where(s => (ColumnText(s, field) ?? "").Contains(searchInput.Trim(), StringComparison.OrdinalIgnoreCase));
        }
        var list = SortBy(rows.OrderBy(s => s.Name), orderBy).ToList();
        var size = pageSize > 0 ? pageSize : int.MaxValue;
        return Task.FromResult(new PagedData<EmailSignature>
        {
            Total = list.Count,
            Data = list.Skip(Math.Max(0, pageIndex) * (pageSize > 0 ? pageSize : 0)).Take(size).ToList(),
        });
    }

    public void AddEmailSignature(EmailSignature signature)
    {
        ArgumentNullException.ThrowIfNull(signature);
        DemandOrgChange(signature.ItemID);
        if (string.IsNullOrWhiteSpace(signature.Name))
            throw new ArgumentException("A signature needs a name.");
        var row = new EmailSignaturesEntity { ItemID = signature.ItemID };
        CopySignature(signature, row);
        _db.EmailSignatures.Add(row);
        _db.SaveChanges();
        signature.ID = row.ID;
        SetSignatureAccounts(row, signature.ExchangeAccounts);
        _db.SaveChanges();
    }

    public void UpdateEmailSignature(EmailSignature signature)
    {
        ArgumentNullException.ThrowIfNull(signature);
        var row = _db.EmailSignatures.FirstOrDefault(s => s.ID == signature.ID)
            ?? throw new InvalidOperationException($"Signature {signature.ID} is not found.");
        DemandOrgChange(row.ItemID);
        CopySignature(signature, row);
        if (signature.ExchangeAccounts != null)
            SetSignatureAccounts(row, signature.ExchangeAccounts);
        _db.SaveChanges();
    }

    /// <summary>The accounts that used the signature are left without one (the organization's default applies again).</summary>
    public void DeleteEmailSignature(int signatureId, int itemId)
    {
        DemandOrgChange(itemId);
        var row = _db.EmailSignatures.Include(s => s.EmailSignatureGroup).FirstOrDefault(s => s.ID == signatureId && s.ItemID == itemId);
        if (row == null)
            return;
        foreach (var account in OrgAccounts(itemId).Where(a => a.EmailSignatureId == signatureId || a.EmailReplySignatureId == signatureId))
        {
            if (account.EmailSignatureId == signatureId)
                account.EmailSignatureId = null;
            if (account.EmailReplySignatureId == signatureId)
                account.EmailReplySignatureId = null;
        }
        _db.EmailSignatureAccounts.RemoveRange(_db.EmailSignatureAccounts.Where(a => a.EmailSignatureId == signatureId));
        row.EmailSignatureGroup.Clear();
        _db.EmailSignatures.Remove(row);
        _db.SaveChanges();
    }

    /// <summary>Every account without a signature gets the organization's default ones.</summary>
    public void UpdateOrganizationUsersSignatures(int itemId)
    {
        DemandOrgChange(itemId);
        var settings = GetOrgSettings<EmailSignatureSettings>(itemId, EmailSignatureSettingsName) ?? new EmailSignatureSettings();
        foreach (var account in OrgUsers(itemId).ToList())
            ApplyDefaultSignature(account, settings, false);
        _db.SaveChanges();
    }

    public void UpdateExchangeAccountEmailSignature(int accountId, int itemId)
    {
        if (AccountForChange(itemId, accountId, out var account) < 0)
            throw new UnauthorizedAccessException($"Account {accountId} of organization {itemId} may not be changed.");
        var settings = GetOrgSettings<EmailSignatureSettings>(itemId, EmailSignatureSettingsName) ?? new EmailSignatureSettings();
        ApplyDefaultSignature(account, settings, false);
        _db.SaveChanges();
    }

    /// <summary>
    /// The space's Exchange signature management follows the organization's settings: with the password settings'
    /// sign-in rules given, accounts without a signature get the defaults.
    /// </summary>
    public void SpaceExchangeServerEmailSignatureManagement(int itemId, OrganizationPasswordSettings settings)
    {
        if (settings == null)
            return;
        UpdateOrganizationUsersSignatures(itemId);
    }

    public void UpdateOrganizationEmailSignatureSettings(int itemId, EmailSignatureSettings settings, bool updateAccountsWithoutSignatures)
    {
        ArgumentNullException.ThrowIfNull(settings);
        DemandOrgChange(itemId);
        foreach (var id in new[] { settings.SignatureId, settings.ReplySignatureId }.Where(id => id > 0))
            if (!_db.EmailSignatures.Any(s => s.ID == id && s.ItemID == itemId && s.AccountId == null))
                throw new ArgumentException($"Signature {id} is not one of the organization's.");
        SetOrgSettings(itemId, EmailSignatureSettingsName, settings);
        foreach (var account in OrgUsers(itemId).ToList())
        {
            account.BlockLocalSignatures = settings.BlockLocalSignatures;
            account.AutoSignatureEnabled = settings.AutoSignatureEnabled;
            if (updateAccountsWithoutSignatures)
                ApplyDefaultSignature(account, settings, false);
        }
        _db.SaveChanges();
    }

    public EmailSignatureSettings GetOrganizationEmailSignatureSettings(int itemId)
    {
        DemandOrgItem(itemId);
        return GetOrgSettings<EmailSignatureSettings>(itemId, EmailSignatureSettingsName) ?? new EmailSignatureSettings();
    }

    /// <summary>The account's own signatures, or the shared ones that reach it (directly or through its signature groups).</summary>
    public Task<EmailSignature[]> GetEmailSignaturesByAccountId(int itemId, int accountId, bool personal)
    {
        DemandOrgItem(itemId);
        return Task.FromResult(ToSignatures(personal
            ? _db.EmailSignatures.Where(s => s.ItemID == itemId && s.AccountId == accountId).ToList()
            : SharedSignaturesOf(itemId, accountId)).OrderBy(s => s.Name).ToArray());
    }

    /// <summary>All the signatures the account may use: its own and every shared one of the organization.</summary>
    public Task<EmailSignature[]> GetAllEmailSignaturesByAccountId(int orgItemId, int accountId)
    {
        DemandOrgItem(orgItemId);
        return Task.FromResult(ToSignatures(_db.EmailSignatures
            .Where(s => s.ItemID == orgItemId && (s.AccountId == null || s.AccountId == accountId)).ToList()).OrderBy(s => s.Name).ToArray());
    }

    public void SetExchangeAccountEmailSignature(int accountId, int? signatureId)
    {
        var account = ReadAccount(accountId) ?? throw new InvalidOperationException($"Account {accountId} is not found.");
        DemandOrgChange(account.ItemID);
        if (signatureId is int id && !_db.EmailSignatures.Any(s => s.ID == id && s.ItemID == account.ItemID && (s.AccountId == null || s.AccountId == accountId)))
            throw new ArgumentException($"Signature {id} is not one the account may use.");
        account.EmailSignatureId = signatureId;
        _db.SaveChanges();
    }

    private List<EmailSignaturesEntity> SharedSignaturesOf(int itemId, int accountId)
    {
        var direct = _db.EmailSignatureAccounts.Where(a => a.AccountId == accountId).Select(a => a.EmailSignatureId);
        var viaGroups = _db.EmailSignatureGroups.Where(g => g.OrgItemId == itemId && g.Account.Any(a => a.AccountID == accountId))
            .SelectMany(g => g.EmailSignature.Select(s => s.ID));
        return _db.EmailSignatures.Where(s => s.ItemID == itemId && s.AccountId == null && (direct.Contains(s.ID) || viaGroups.Contains(s.ID))).ToList();
    }

    private static void ApplyDefaultSignature(ExchangeAccountsEntity account, EmailSignatureSettings settings, bool replace)
    {
        if (settings.SignatureId > 0 && (replace || account.EmailSignatureId == null))
            account.EmailSignatureId = settings.SignatureId;
        if (settings.ReplySignatureId > 0 && (replace || account.EmailReplySignatureId == null))
            account.EmailReplySignatureId = settings.ReplySignatureId;
    }

    private static void CopySignature(EmailSignature from, EmailSignaturesEntity to)
    {
        to.Name = from.Name?.Trim() ?? to.Name;
        to.Html = from.Html;
        to.Text = from.Text;
        to.QrCodeFields = from.QrCodeFields;
        to.QrCodeSize = from.QrCodeSize;
        to.QrCodeColor = from.QrCodeColor;
        to.QrCodeSecondaryColor = from.QrCodeSecondaryColor;
        to.QrCodeTransparent = from.QrCodeTransparent;
        to.AccountId = from.AccountId;
        to.UsersEnabled = from.UsersEnabled;
    }

    /// <summary>The signature is applied to the given accounts of its organization (others are ignored).</summary>
    private void SetSignatureAccounts(EmailSignaturesEntity row, IEnumerable<ExchangeAccount>? accounts)
    {
        var ids = (accounts ?? []).Select(a => a.AccountId).Distinct().ToList();
        var valid = _db.ExchangeAccounts.Where(a => a.ItemID == row.ItemID && ids.Contains(a.AccountID)).Select(a => a.AccountID).ToList();
        _db.EmailSignatureAccounts.RemoveRange(_db.EmailSignatureAccounts.Where(a => a.EmailSignatureId == row.ID));
        foreach (var id in valid)
            _db.EmailSignatureAccounts.Add(new EmailSignatureAccountsEntity { EmailSignatureId = row.ID, AccountId = id });
    }

    private List<EmailSignature> ToSignatures(List<EmailSignaturesEntity> rows)
    {
        var ids = rows.Select(r => r.ID).ToList();
        var links = _db.EmailSignatureAccounts.Where(l => ids.Contains(l.EmailSignatureId)).ToList();
        var accountIds = links.Select(l => l.AccountId).Distinct().ToList();
        var accounts = _db.ExchangeAccounts.Where(a => accountIds.Contains(a.AccountID)).ToList().ToDictionary(a => a.AccountID, ToAccountModel);
        return rows.Select(r => new EmailSignature
        {
            ID = r.ID,
            ItemID = r.ItemID,
            AccountId = r.AccountId,
            Name = r.Name,
            Html = r.Html!,
            Text = r.Text!,
            QrCodeFields = r.QrCodeFields!,
            QrCodeSize = r.QrCodeSize ?? 0,
            QrCodeColor = r.QrCodeColor!,
            QrCodeSecondaryColor = r.QrCodeSecondaryColor!,
            QrCodeTransparent = r.QrCodeTransparent ?? false,
            UsersEnabled = r.UsersEnabled ?? false,
            ExchangeAccounts = links.Where(l => l.EmailSignatureId == r.ID && accounts.ContainsKey(l.AccountId)).Select(l => accounts[l.AccountId]).ToList(),
        }).ToList();
    }

    /// <summary>Throws unless the caller may change the organization.</summary>
    private void DemandOrgChange(int itemId)
    {
        var check = OrgForChange(itemId, out _);
        if (check == ErrorOrgNotFound)
            throw new InvalidOperationException($"Organization {itemId} is not found.");
        if (check < 0)
            throw new UnauthorizedAccessException($"The signed-in user may not change organization {itemId}.");
    }

    #endregion

    #region Signature groups

    public Task<PagedData<EmailSignatureGroup>> GetSignatureGroupsPaged(int orgItemId, int pageSize, int pageIndex, string searchInput, string searchField, string orderBy)
    {
        DemandOrgItem(orgItemId);
        var rows = _db.EmailSignatureGroups.Where(g => g.OrgItemId == orgItemId).Include(g => g.EmailSignature).Include(g => g.Account).ToList()
            .Select(ToSignatureGroup);
        if (!string.IsNullOrWhiteSpace(searchInput))
        {
            var field = string.IsNullOrWhiteSpace(searchField) ? nameof(EmailSignatureGroup.Name) : searchField;
            rows = rows.Where(g => (ColumnText(g, field) ?? "").Contains(searchInput.Trim(), StringComparison.OrdinalIgnoreCase));
        }
        var list = SortBy(rows.OrderBy(g => g.Name), orderBy).ToList();
        return Task.FromResult(new PagedData<EmailSignatureGroup>
        {
            Total = list.Count,
            Data = list.Skip(Math.Max(0, pageIndex) * Math.Max(0, pageSize)).Take(pageSize > 0 ? pageSize : int.MaxValue).ToList(),
        });
    }

    public Task<EmailSignatureGroup> GetSignatureGroup(int groupId)
    {
        var row = _db.EmailSignatureGroups.Include(g => g.EmailSignature).Include(g => g.Account).FirstOrDefault(g => g.Id == groupId);
        if (row == null)
            return Task.FromResult<EmailSignatureGroup>(null!);
        DemandOrgItem(row.OrgItemId);
        return Task.FromResult(ToSignatureGroup(row));
    }

    public async Task<int> CreateSignatureGroup(EmailSignatureGroup group)
    {
        ArgumentNullException.ThrowIfNull(group);
        DemandOrgChange(group.OrgItemId);
        if (string.IsNullOrWhiteSpace(group.Name))
            throw new ArgumentException("A signature group needs a name.");
        var row = new EmailSignatureGroupsEntity { OrgItemId = group.OrgItemId };
        CopySignatureGroup(group, row);
        _db.EmailSignatureGroups.Add(row);
        await _db.SaveChangesAsync();
        return row.Id;
    }

    public async Task UpdateSignatureGroup(EmailSignatureGroup group)
    {
        ArgumentNullException.ThrowIfNull(group);
        var row = await _db.EmailSignatureGroups.Include(g => g.EmailSignature).Include(g => g.Account).FirstOrDefaultAsync(g => g.Id == group.Id)
            ?? throw new InvalidOperationException($"Signature group {group.Id} is not found.");
        DemandOrgChange(row.OrgItemId);
        CopySignatureGroup(group, row);
        await _db.SaveChangesAsync();
    }

    public async Task DeleteSignatureGroup(int groupId)
    {
        var row = await _db.EmailSignatureGroups.Include(g => g.EmailSignature).Include(g => g.Account).FirstOrDefaultAsync(g => g.Id == groupId);
        if (row == null)
            return;
        DemandOrgChange(row.OrgItemId);
        row.EmailSignature.Clear();
        row.Account.Clear();
        _db.EmailSignatureGroups.Remove(row);
        await _db.SaveChangesAsync();
    }

    /// <summary>Signatures are matched by ID, accounts by user principal name or e-mail, both within the organization.</summary>
    private void CopySignatureGroup(EmailSignatureGroup from, EmailSignatureGroupsEntity to)
    {
        to.Name = string.IsNullOrWhiteSpace(from.Name) ? to.Name : from.Name.Trim();
        to.Description = from.Description;
        if (from.EmailSignatures != null)
        {
            var ids = from.EmailSignatures.Select(s => s.ID).ToList();
            to.EmailSignature.Clear();
            foreach (var s in _db.EmailSignatures.Where(s => s.ItemID == to.OrgItemId && ids.Contains(s.ID)).ToList())
                to.EmailSignature.Add(s);
        }
        if (from.Accounts != null)
        {
            var names = from.Accounts.SelectMany(a => new[] { a.UserPrincipalName, a.PrimaryEmailAddress, a.PrimarySmtpAddress })
                .Where(n => !string.IsNullOrWhiteSpace(n)).Select(n => n.ToLower()).Distinct().ToList();
            to.Account.Clear();
            foreach (var a in _db.ExchangeAccounts.Where(a => a.ItemID == to.OrgItemId
                         && ((a.UserPrincipalName != null && names.Contains(a.UserPrincipalName.ToLower()))
                             || (a.PrimaryEmailAddress != null && names.Contains(a.PrimaryEmailAddress.ToLower())))).ToList())
                to.Account.Add(a);
        }
    }

    private EmailSignatureGroup ToSignatureGroup(EmailSignatureGroupsEntity g) => new()
    {
        Id = g.Id,
        Name = g.Name,
        Description = g.Description!,
        OrgItemId = g.OrgItemId,
        EmailSignatures = ToSignatures(g.EmailSignature.ToList()).ToArray(),
        Accounts = g.Account.Select(a => new ExchangeOnlineMailboxTableItem
        {
            Name = a.AccountName!,
            DisplayName = a.DisplayName!,
            UserPrincipalName = a.UserPrincipalName!,
            PrimaryEmailAddress = a.PrimaryEmailAddress!,
            PrimarySmtpAddress = a.PrimaryEmailAddress!,
            ExternalDirectoryObjectId = a.AzureObjectId!,
            WhenCreated = a.CreatedDate,
        }).ToArray(),
    };

    #endregion

    #region Directory import

    /// <summary>The directory's entries under the organization (of the location's OU where one is given) not yet imported.</summary>
    public DirectoryEntryForImport[] GetOrgDirectoryEntriesForImport(int itemId, int locationId, DirectoryEntryForImportFilter filter)
    {
        var item = DemandOrgItem(itemId);
        var location = locationId > 0
            ? _db.OrganizationLocations.Where(l => l.ID == locationId && l.ItemID == itemId).Select(l => l.LocationId).FirstOrDefault()
            : null;
        var entries = OrgProxy(item).FindOrgEntriesForImport(OrgId(itemId), location!, KnownAccountNames()) ?? [];
        return FilterImport(entries, filter);
    }

    /// <summary>The entries of the whole directory not yet held by any organization.</summary>
    public DirectoryEntryForImport[] GetAllDirectoryEntriesForImport(int itemId, DirectoryEntryForImportFilter filter)
    {
        var item = DemandOrgItem(itemId);
        var entries = OrgProxy(item).FindAllEntriesForImport(OrgId(itemId), KnownAccountNames()) ?? [];
        return FilterImport(entries, filter);
    }

    /// <summary>
    /// Takes the entries into the organization as accounts (those it already holds are skipped); users count against the
    /// space's users quota. Returns how many were imported, or an error code.
    /// </summary>
    public int ImportDirectoryEntries(int itemId, List<DirectoryEntryForImport> entries, int locationId, int serviceLevelId)
    {
        var check = OrgForChange(itemId, out var item);
        if (check < 0)
            return check;
        if (locationId > 0 && !_db.OrganizationLocations.Any(l => l.ID == locationId && l.ItemID == itemId))
            return ErrorLocationNotFound;
        if (serviceLevelId > 0 && !_db.SupportServiceLevels.Any(l => l.LevelID == serviceLevelId))
            return ErrorInvalidData;
        var packageId = item.PackageID ?? 0;
        var spaceOrgs = OrgItems().Where(i => i.PackageID == packageId).Select(i => i.ItemID).ToList();
        var userTypes = UserAccountTypes.Select(t => (int)t).ToList();
        var used = _db.ExchangeAccounts.Count(a => spaceOrgs.Contains(a.ItemID) && userTypes.Contains(a.AccountType));
        var imported = 0;
        foreach (var entry in (entries ?? []).Where(e => e != null && !string.IsNullOrWhiteSpace(e.AccountName)))
        {
            var name = entry.AccountName.Trim();
            if (_db.ExchangeAccounts.Any(a => a.ItemID == itemId && (a.AccountName == name || a.SamAccountName == name)))
                continue;
            var isUser = UserAccountTypes.Contains(entry.Type);
            if (isUser && QuotaExceeded(packageId, UsersQuota, used))
                return imported > 0 ? imported : ErrorQuotaExceeded;
            _db.ExchangeAccounts.Add(new ExchangeAccountsEntity
            {
                ItemID = itemId,
                AccountType = (int)entry.Type,
                AccountName = name,
                SamAccountName = name,
                DisplayName = string.IsNullOrWhiteSpace(entry.DisplayName) ? name : entry.DisplayName,
                UserPrincipalName = entry.UserPrincipalName,
                PrimaryEmailAddress = entry.PrimaryEmailAddress ?? entry.UserPrincipalName,
                CreatedDate = DateTime.UtcNow,
                AccountStatus = (int)ExchangeAccountStatus.Active,
                OrganizationLocationId = locationId > 0 ? locationId : null,
                LevelID = serviceLevelId > 0 ? serviceLevelId : null,
            });
            if (isUser)
                used++;
            imported++;
        }
        _db.SaveChanges();
        return imported;
    }

    private string[] KnownAccountNames() =>
        _db.ExchangeAccounts.Where(a => a.SamAccountName != null).Select(a => a.SamAccountName!).Distinct().ToArray();

    private static DirectoryEntryForImport[] FilterImport(IEnumerable<DirectoryEntryForImport> entries, DirectoryEntryForImportFilter filter) =>
        entries.Where(e => filter switch
        {
            DirectoryEntryForImportFilter.UserAndMailboxes => e.Type is ExchangeAccountType.User or ExchangeAccountType.Mailbox,
            DirectoryEntryForImportFilter.Mailboxes => e.Type is ExchangeAccountType.Mailbox or ExchangeAccountType.Room or ExchangeAccountType.Equipment or ExchangeAccountType.SharedMailbox,
            DirectoryEntryForImportFilter.Groups => e.Type is ExchangeAccountType.SecurityGroup or ExchangeAccountType.DefaultSecurityGroup,
            DirectoryEntryForImportFilter.DistributionLists => e.Type == ExchangeAccountType.DistributionList,
            DirectoryEntryForImportFilter.Contacts => e.Type == ExchangeAccountType.Contact,
            _ => true,
        }).OrderBy(e => e.DisplayName).ToArray();

    #endregion

    #region Archives

    public List<ExchangeAccountArchive> GetExchangeAccountArchives(int itemId, int accountId)
    {
        DemandOrgItem(itemId);
        return _db.ExchangeAccountsArchives.Where(a => a.AccountID == accountId && a.Account.ItemID == itemId)
            .OrderByDescending(a => a.Date).ToList().Select(ToArchive).ToList();
    }

    public ExchangeAccountArchive GetExchangeAccountArchivesById(int accountId, int archiveId)
    {
        ReadAccount(accountId);
        var row = _db.ExchangeAccountsArchives.FirstOrDefault(a => a.ID == archiveId && a.AccountID == accountId);
        return row == null ? null! : ToArchive(row);
    }

    /// <summary>
    /// The organizations (the caller reaches) whose archive folder is on the storage space, with how far they are:
    /// step 1 the space is chosen, step 2 the folder path is set.
    /// </summary>
    public List<ArchiveWizardOrg> GetOrgsWithArchiving(int storageSpaceId, string filter, string sort)
    {
        var spaceText = storageSpaceId.ToString(global::System.Globalization.CultureInfo.InvariantCulture);
        var onSpace = _db.ServiceItemProperties.Where(p => p.PropertyName == ArchiveStorageSpaceProperty && p.PropertyValue == spaceText)
            .Select(p => p.ItemID).ToList();
        var rows = OrgItemsOfUserTree(_security.EffectiveUserId).Where(i => onSpace.Contains(i.ItemID)).ToList();
        var owners = _db.Packages.Where(p => rows.Select(r => r.PackageID).Contains(p.PackageID)).ToDictionary(p => p.PackageID, p => p.UserID);
        var list = rows.Select(i =>
        {
            var steps = string.IsNullOrEmpty(GetItemProperty(i.ItemID, ArchiveFolderProperty)) ? 1 : 2;
            return new ArchiveWizardOrg
            {
                ItemId = i.ItemID,
                OrganizationId = OrgId(i.ItemID),
                OrganizationName = i.ItemName!,
                PackageId = i.PackageID ?? 0,
                UserId = owners.GetValueOrDefault(i.PackageID ?? 0),
                StorageSpaceId = storageSpaceId,
                StepsDone = steps,
                StepsDoneText = steps == 2 ? "Archive folder created" : "Storage space chosen",
            };
        }).Where(o => string.IsNullOrWhiteSpace(filter) || Like(o.OrganizationName, filter) || Like(o.OrganizationId, filter));
        return SortBy(list.OrderBy(o => o.OrganizationName), sort).ToList();
    }

    /// <summary>Gives each organization an archive folder on the storage space (its path kept; existing ones are left).</summary>
    public void CreateNewArchiveFolders(int spaceId, int[] orgIds) => SetArchiveFolders(spaceId, orgIds, false);

    /// <summary>Writes every organization's archive folder path again under the storage space's current path.</summary>
    public void RewriteArchiveFolderPaths(int spaceId, int[] orgIds) => SetArchiveFolders(spaceId, orgIds, true);

    private void SetArchiveFolders(int spaceId, int[] orgIds, bool rewrite)
    {
        var space = _db.StorageSpaces.FirstOrDefault(s => s.Id == spaceId) ?? throw new InvalidOperationException($"Storage space {spaceId} is not found.");
        foreach (var itemId in (orgIds ?? []).Distinct())
        {
            DemandOrgChange(itemId);
            if (!rewrite && !string.IsNullOrEmpty(GetItemProperty(itemId, ArchiveFolderProperty))
                && GetItemProperty(itemId, ArchiveStorageSpaceProperty) == spaceId.ToString(global::System.Globalization.CultureInfo.InvariantCulture))
                continue;
            var path = global::System.IO.Path.Combine(space.Path ?? "", OrgId(itemId), "Archives");
            SetItemProperty(itemId, ArchiveStorageSpaceProperty, spaceId.ToString(global::System.Globalization.CultureInfo.InvariantCulture));
            SetItemProperty(itemId, ArchiveFolderProperty, path);
        }
        _db.SaveChanges();
    }

    private static ExchangeAccountArchive ToArchive(ExchangeAccountsArchivesEntity a) => new()
    {
        Id = a.ID,
        AccountId = a.AccountID,
        Name = a.Name,
        ArchivePath = a.ArchivePath,
        Date = a.Date,
        Size = a.Size,
        Type = (ExchangeAccountArchiveType)a.Type,
        IsAzureBlobLocation = a.ArchivePath != null && a.ArchivePath.StartsWith("https://", StringComparison.OrdinalIgnoreCase),
    };

    #endregion

    #region ACL checks

    /// <summary>The ACL problems of the service's directory (administrators only).</summary>
    public AclTestResult[] CheckServiceAclIssues(int serviceId)
    {
        DemandAdministrator();
        return Servers.ServiceProxyFactory.GetServiceProxy<TalleRex.Core.Server.Client.OrganizationsProxy>(_db, serviceId).GetAdAclIssues() ?? [];
    }

    public void FixServiceAclIssue(int serviceId, string ouPath)
    {
        DemandAdministrator();
        using (_taskManager.StartTask("ORGANIZATION", "FIX_SERVICE_ACL", ouPath))
            Servers.ServiceProxyFactory.GetServiceProxy<TalleRex.Core.Server.Client.OrganizationsProxy>(_db, serviceId).FixAdAclIssue(ouPath);
    }

    public AclTestResult CheckAclIssues(int itemId)
    {
        var item = DemandOrgItem(itemId);
        return OrgProxy(item).GetAclIssues(OrgId(itemId), RdsCollectionNames(itemId));
    }

    public void FixAclIssues(int itemId)
    {
        DemandOrgChange(itemId);
        var item = DemandOrgItem(itemId);
        InTask("FIX_ACL", item.ItemName ?? OrgId(itemId), () =>
        {
            OrgProxy(item).FixAclIssues(OrgId(itemId), RdsCollectionNames(itemId));
            return 0;
        });
    }

    private string[] RdsCollectionNames(int itemId) =>
        _db.RDSCollections.Where(c => c.ItemID == itemId).Select(c => c.Name).ToArray();

    #endregion

    #region Offers, global administrators, O365 organizations

    /// <summary>Whether the account holds a licence of an offer that brings an EMS resource group.</summary>
    public bool CheckIfLicenseWithEMSResourceGroupExistForAccount(int itemId, int accountId)
    {
        DemandOrgItem(itemId);
        return _db.O365UserLicenses.Where(l => l.ItemID == itemId && l.AccountID == accountId)
            .Any(l => l.Offer.O365OfferResourceGroups.Any(g => g.ResourceGroup.Name.Contains("EMS")));
    }

    public bool OrgHasOfferWithIntuneResourceGroup(int itemId)
    {
        DemandOrgItem(itemId);
        return _db.O365UserLicenses.Where(l => l.ItemID == itemId)
            .Any(l => l.Offer.O365OfferResourceGroups.Any(g => g.ResourceGroup.Name.Contains("Intune")));
    }

    /// <summary>The accounts of the organization that the panel knows as its tenant's global administrators (bot admins).</summary>
    public List<ExchangeAccount> GetOrganizationGlobalAdministratorUsers(int itemId)
    {
        DemandOrgItem(itemId);
        return OrgUsers(itemId).Where(a => a.IsBotAdmin == true).OrderBy(a => a.DisplayName).ToList().Select(ToAccountModel).ToList();
    }

    /// <summary>The user's organizations (with those of its customers) that are joined to a Microsoft 365 tenant.</summary>
    public List<Organization> GetOrganizationsWithO365Settings(int userId)
    {
        _security.CheckUserAccess(_db, userId);
        var items = OrgItemsOfUserTree(userId);
        var ids = items.Select(i => i.ItemID).ToList();
        var withSettings = _db.ExchangeOrganizationSettings.Where(s => ids.Contains(s.ItemID) && s.SettingsName == O365SettingsName)
            .Select(s => s.ItemID).Distinct().ToList();
        return ToOrganizations(items.Where(i => withSettings.Contains(i.ItemID)));
    }

    /// <summary>
    /// Each of the user's Microsoft 365 organizations that has an Intune offer gets an enabled Intune sync schedule in
    /// its space (one a space); the others' are disabled.
    /// </summary>
    public void UpdateIntuneScheduleForAllOrgs(int userId)
    {
        const string taskId = "SCHEDULE_TASK_INTUNE_SYNC";
        EnsureScheduleTask(taskId);
        foreach (var org in GetOrganizationsWithO365Settings(userId))
        {
            var enabled = OrgHasOfferWithIntuneResourceGroup(org.Id);
            var schedule = _db.Schedule.FirstOrDefault(s => s.PackageID == org.PackageId && s.TaskID == taskId);
            if (schedule == null && !enabled)
                continue;
            var info = schedule == null ? NewSchedule(taskId, org.PackageId, "Intune sync " + org.Name, ScheduleType.Daily, DateTime.UtcNow)
                : Scheduling.Scheduler.Load(_db, [schedule.ScheduleID])[0];
            info.Enabled = enabled;
            Scheduling.Scheduler.Save(_db, info, schedule == null);
        }
    }

    #endregion

    #region Settings

    /// <summary>The general settings with the organization's service level filled in from where it is assigned.</summary>
    public OrganizationGeneralSettings GetOrganizationGeneralSettingsExtended(int itemId)
    {
        var settings = GetOrganizationGeneralSettings(itemId);
        if (int.TryParse(GetItemProperty(itemId, OrgServiceLevelProperty), out var levelId) && levelId > 0)
            settings.OrganizationServiceLevelId = levelId;
        return settings;
    }

    public OrganizationAzureSecuritySettings GetOrganizationAzureSecuritySettings(int itemId)
    {
        DemandOrgItem(itemId);
        return GetOrgSettings<OrganizationAzureSecuritySettings>(itemId, AzureSecuritySettingsName) ?? new OrganizationAzureSecuritySettings();
    }

    /// <summary>Selected locations must be the organization's.</summary>
    public int UpdateOrganizationAzureSecuritySettings(int itemId, OrganizationAzureSecuritySettings settings)
    {
        if (settings == null)
            return ErrorInvalidData;
        var check = OrgForChange(itemId, out _);
        if (check < 0)
            return check;
        var locations = LocationNames(itemId).Keys.ToHashSet();
        var chosen = (settings.EmsSettingsSelectedLocations ?? []).Concat(settings.EmsSettingsEnforceMfaWithConditionalAccessRuleSelectedLocations ?? [])
            .Concat(settings.EmsSettingsBlockLegacyAuthenticationSelectedLocations ?? []);
        if (chosen.Any(l => !locations.Contains(l)))
            return ErrorLocationNotFound;
        var enforced = GetOrgSettings<OrganizationAzureSecuritySettings>(itemId, AzureSecuritySettingsName)?.EmsSettingsEnforceMfaWithConditionalAccessRule == true;
        SetOrgSettings(itemId, AzureSecuritySettingsName, settings);
        if (enforced != settings.EmsSettingsEnforceMfaWithConditionalAccessRule && O365Tenant(_db, itemId) is (var mos, var o365))
            SetMfaConditionalAccessPolicy(mos, o365, settings.EmsSettingsEnforceMfaWithConditionalAccessRule);
        return 0;
    }

    private const string MfaConditionalAccessPolicyName = "Enforce MFA";

    /// <summary>Makes the tenant's conditional access policy that asks every user for MFA in every application, or removes it.</summary>
    private static void SetMfaConditionalAccessPolicy(MicrosoftOnlineServicesProxy mos, OrganizationO365Settings o365, bool enforce)
    {
        if (enforce)
            mos.AddConditionalAccessPolicy(o365, new AadConditionalAccessPolicy
            {
                DisplayName = MfaConditionalAccessPolicyName, State = AadConditionalAccessPolicyState.enabled, GrantControlsOperator = "OR",
                BuiltInControls = [AadConditionalAccessGrantControl.mfa], IncludeApplications = ["All"], IncludeUsers = ["All"], ClientAppTypes = ["all"],
            });
        else
            foreach (var policy in mos.GetAllConditionalAccessPolicies(o365).Where(p => p.DisplayName == MfaConditionalAccessPolicyName))
                mos.DeleteConditionalAccessPolicy(o365, policy.Id);
    }

    /// <summary>The ConnectWise ticket switches go back to what the organization's service level turns on.</summary>
    public int ResetOrganizationConnectWiseSettingsToServiceLevel(int itemId)
    {
        var check = OrgForChange(itemId, out _);
        if (check < 0)
            return check;
        var levelId = int.TryParse(GetItemProperty(itemId, OrgServiceLevelProperty), out var id) ? id : 0;
        var level = _db.OrganizationServiceLevels.FirstOrDefault(l => l.Id == levelId) ?? _db.OrganizationServiceLevels.FirstOrDefault(l => l.IsDefault);
        if (level == null)
            return ErrorInvalidData;
        var s = GetOrgSettings<OrganizationAzureSecuritySettings>(itemId, AzureSecuritySettingsName) ?? new OrganizationAzureSecuritySettings();
        s.ConnectWiseAutoTicketCreationForIncidentsDisabled = !level.CwTicketIncidentsEnabled;
        s.ConnectWiseAutoTicketCreationForSecurityRecommendationsHighDisabled = !level.CwTicketRecsHighEnabled;
        s.ConnectWiseAutoTicketCreationForSecurityRecommendationsMediumDisabled = !level.CwTicketRecsMediumEnabled;
        s.ConnectWiseAutoTicketCreationForSecurityRecommendationsLowDisabled = !level.CwTicketRecsLowEnabled;
        s.ConnectWiseAutoTicketCreationForRiskyUsersDisabled = !level.CwTicketRiskyUsersEnabled;
        s.ConnectWiseAutoTicketCreationForRiskySignInsDisabled = !level.CwTicketRiskySignInsEnabled;
        s.ConnectWiseAutoTicketCreationForRiskDetectionsDisabled = !level.CwTicketRiskDetectionsEnabled;
        s.ConnectWiseAutoTicketCreationForExpiringAppleCertificatesDisabled = !level.CwTicketAppleCertsEnabled;
        s.ConnectWiseAutoTicketCreationForExpiringAppleVppTokensDisabled = !level.CwTicketAppleVppTokensEnabled;
        s.ConnectWiseAutoTicketCreationForSecurityComplianceBaselinePolicyDisabled = !level.CwTicketBaselinePolicyEnabled;
        s.ConnectWiseAutoTicketCreationForBaselineUserConsentSettingsDisabled = !level.CwTicketBaselineUserConsentEnabled;
        s.ConnectWiseAutoTicketCreationForBaselineStandardProtectionDisabled = !level.CwTicketBaselineStdProtectionEnabled;
        s.ConnectWiseAutoTicketCreationForEmailSecurityAlertsDisabled = !level.CwTicketEmailSecurityAlertsEnabled;
        s.ConnectWiseAutoTicketCreationForDomainsDkimSignatureDisabled = !level.CwTicketDomainsDkimEnabled;
        s.ConnectWiseAutoTicketCreationForGlobalAdminsWithoutMfaDisabled = !level.CwTicketGlobalAdminsNoMfaEnabled;
        s.ConnectWiseAutoTicketCreationForIntuneSettingsDisabled = !level.CwTicketIntuneSettingsEnabled;
        s.ConnectWiseSyncContactsDisabled = !level.CwSyncContactsEnabled;
        SetOrgSettings(itemId, AzureSecuritySettingsName, s);
        return 0;
    }

    public EsOrganizationMicrosoft365SecuritySettingsModel GetOrganizationMicrosoft365SecuritySettings(int itemId)
    {
        DemandOrgItem(itemId);
        return GetOrgSettings<EsOrganizationMicrosoft365SecuritySettingsModel>(itemId, Microsoft365SecuritySettingsName)
            ?? new EsOrganizationMicrosoft365SecuritySettingsModel
            {
                SafeLinksDomains = [], SafeLinksDoNotRewriteUrls = [], StandardProtectionTargetedUsersToProtect = [],
                StandardProtectionTargetedDomainsToProtect = [], StandardProtectionExcludedSenders = [], StandardProtectionExcludedDomains = [],
            };
    }

    /// <summary>Safe Links domains and protected domains must be the organization's own.</summary>
    public int UpdateOrganizationMicrosoft365SecuritySettings(int itemId, EsOrganizationMicrosoft365SecuritySettingsModel settings)
    {
        if (settings == null)
            return ErrorInvalidData;
        var check = OrgForChange(itemId, out _);
        if (check < 0)
            return check;
        var own = (from od in _db.ExchangeOrganizationDomains
                   join d in _db.Domains on od.DomainID equals d.DomainID
                   where od.ItemID == itemId
                   select d.DomainName.ToLower()).ToHashSet();
        if ((settings.SafeLinksDomains ?? []).Concat(settings.StandardProtectionTargetedDomainsToProtect ?? [])
            .Any(d => !own.Contains((d ?? "").Trim().ToLowerInvariant())))
            return ErrorDomainNotFound;
        SetOrgSettings(itemId, Microsoft365SecuritySettingsName, settings);
        return 0;
    }

    /// <summary>The organization's default disclaimer (0 for none).</summary>
    public ExchangeDisclaimerSettings GetOrganizationEmailDisclaimerSettings(int itemId)
    {
        DemandOrgItem(itemId);
        var settings = GetOrgSettings<ExchangeDisclaimerSettings>(itemId, DisclaimerSettingsName) ?? new ExchangeDisclaimerSettings();
        if (settings.DefaultDisclaimerId > 0 && !_db.ExchangeDisclaimers.Any(d => d.ExchangeDisclaimerId == settings.DefaultDisclaimerId && d.ItemID == itemId))
            settings.DefaultDisclaimerId = 0;
        return settings;
    }

    #endregion

    #region Disabling users

    /// <summary>Disables the user in the directory and marks the account disabled by the customer.</summary>
    public void DisableOrganizationUserAccount(int orgItemId, string userPrincipalName)
    {
        var account = AccountByLogin(userPrincipalName);
        if (account == null || account.ItemID != orgItemId)
            throw new InvalidOperationException($"Organization {orgItemId} has no user {userPrincipalName}.");
        if (AccountForChange(orgItemId, account.AccountID, out _) < 0)
            throw new UnauthorizedAccessException($"The signed-in user may not change organization {orgItemId}.");
        var item = DemandOrgItem(orgItemId);
        InTask("DISABLE_USER", userPrincipalName, () =>
        {
            if (!account.IsO365Account)
                OrgProxy(item).DisableUser(account.AccountName, OrgId(orgItemId));
            account.DisabledByCustomer = true;
            _db.SaveChanges();
            return 0;
        });
    }

    /// <summary>The organization's preselected and locked clean-up steps; a non-administrator may set a password unless reset is locked.</summary>
    public DisableUserOptionsTemplate GetDisableUserOptionsTemplate(int orgItemId)
    {
        DemandOrgItem(orgItemId);
        var stored = GetOrgSettings<DisableUserOptionsTemplate>(orgItemId, DisableUserTemplateName);
        var locked = stored?.LockedOptions ?? [];
        return new DisableUserOptionsTemplate
        {
            IsAdmin = _security.IsAdministrator,
            CanSetPassword = _security.IsAdministrator || !locked.Contains(DisableUserOption.ResetPassword),
            SelectedOptions = stored?.SelectedOptions ?? [],
            LockedOptions = locked,
        };
    }

    /// <summary>
    /// Disables (or enables again) the user with the steps asked for, a step left null taking the template's choice and a
    /// locked step always the template's. Steps done here: directory disable/enable and password, group removal, the
    /// record of ticket and reason, sign-in tokens; for a Microsoft 365 account its sign-in, sessions, mobile devices, OneDrive
    /// sharing and licences in the tenant; the other steps (rules, address list, third-party licences) are audited.
    /// </summary>
    public async Task DisableOrganizationUserAccountExt(int orgItemId, int accountId, DisableUserOptions options)
    {
        ArgumentNullException.ThrowIfNull(options);
        if (AccountForChange(orgItemId, accountId, out var account) < 0)
            throw new UnauthorizedAccessException($"Account {accountId} of organization {orgItemId} may not be changed.");
        var item = DemandOrgItem(orgItemId);
        var template = GetDisableUserOptionsTemplate(orgItemId);
        bool Step(DisableUserOption option, bool? asked) =>
            template.LockedOptions.Contains(option) ? template.SelectedOptions.Contains(option) : asked ?? template.SelectedOptions.Contains(option);

        if (options.DisableUser && Step(DisableUserOption.ResetPassword, options.ResetPassword) && !string.IsNullOrEmpty(options.Password)
            && !template.CanSetPassword)
            throw new UnauthorizedAccessException("The organization's template does not let the password be set.");

        using (_taskManager.StartTask("ORGANIZATION", options.DisableUser ? "DISABLE_USER" : "ENABLE_USER", account.UserPrincipalName ?? account.AccountName))
        {
            if (!account.IsO365Account)
            {
                var proxy = OrgProxy(item);
                if (options.DisableUser)
                    await proxy.DisableUserAsync(account.AccountName, OrgId(orgItemId));
                else
                    await proxy.EnableUserAsync(account.AccountName, OrgId(orgItemId));
                if (options.DisableUser && Step(DisableUserOption.ResetPassword, options.ResetPassword) && !string.IsNullOrEmpty(options.Password))
                {
                    if (!Users.PasswordPolicyValidator.IsValid(PasswordPolicyOf(orgItemId), options.Password, account.AccountName))
                        throw new ArgumentException("The password does not meet the organization's password policy.");
                    proxy.SetUserPassword(OrgId(orgItemId), account.AccountName, options.Password);
                }
            }
            var tenant = account.IsO365Account ? O365Tenant(_db, orgItemId) : null;
            if (tenant is (var mos, var settings)
                && mos.SetO365UserEnabling(settings, account.UserPrincipalName!, account.AzureObjectId!, !options.DisableUser) is { IsSuccess: false } refused)
                throw new InvalidOperationException(string.Join("; ", refused.ErrorCodes));
            account.DisabledByCustomer = options.DisableUser;
            account.DisabledTicketNumber = options.DisableUser ? options.DisabledTicketNumber : null;
            account.DisabledReason = options.DisableUser ? options.DisabledReason : null;
            if (options.DisableUser && Step(DisableUserOption.RevokeAllSessions, options.RevokeAllSessions))
            {
                account.RdsToken = null;
                account.RdsTokenExpirationDate = null;
            }
            await _db.SaveChangesAsync();
            if (options.DisableUser && Step(DisableUserOption.RemoveFromAllGroups, options.RemoveFromAllGroups))
                RemoveFromAllGroups(orgItemId, accountId);
            var steps = new[] {
                (DisableUserOption.RemoveAllRules, options.RemoveAllRules), (DisableUserOption.RemoveAllMobileDevices, options.RemoveAllMobileDevices),
                (DisableUserOption.HideFromGlobalAddressList, options.HideFromGlobalAddressList), (DisableUserOption.DisableOneDriveSharing, options.DisableOneDriveSharing),
                (DisableUserOption.RemoveLicenses, options.RemoveLicenses), (DisableUserOption.SuspendThirdPartyLicenses, options.SuspendThirdPartyLicenses) };
            foreach (var (option, asked) in steps)
                if (options.DisableUser && Step(option, asked))
                {
                    if (tenant is (var proxy, var o365) && option == DisableUserOption.RemoveAllMobileDevices)
                        proxy.DisableUsersDevices(account.UserPrincipalName!, o365);
                    else if (tenant is (var drives, var o365Drives) && option == DisableUserOption.DisableOneDriveSharing)
                        drives.RemoveOneDriveSharedLinks(o365Drives, account.UserPrincipalName!);
                    else if (tenant != null && option == DisableUserOption.RemoveLicenses)
                        foreach (var license in _db.O365UserLicenses.Where(l => l.ItemID == orgItemId && l.AccountID == accountId && l.IsExternal != true).Select(l => l.ID).ToList())
                            _services.GetRequiredService<MicrosoftOnlineServices.IOffice365LicensesController>().DeleteUserO365License(orgItemId, license);
                    else
                        _taskManager.Write($"{option} is left to the Microsoft 365 tenant of the organization.");
                }
            if (tenant is (var sessions, var o365Sessions) && options.DisableUser && Step(DisableUserOption.RevokeAllSessions, options.RevokeAllSessions))
                sessions.RevokeSignInSessions(account.UserPrincipalName!, o365Sessions);
            // The user who disabled the account is told which of the options were implemented.
            if (options.DisableUser)
                Users.UserTaskLetter.Send(_db, _system, _taskManager, _security.UserId, "ImplementDisableUserOptionsLetter", $"{account.UserPrincipalName ?? account.AccountName} is disabled",
                    ["Option", "Implemented"], steps.Concat([(DisableUserOption.ResetPassword, options.ResetPassword), (DisableUserOption.RevokeAllSessions, options.RevokeAllSessions),
                        (DisableUserOption.RemoveFromAllGroups, options.RemoveFromAllGroups)]).Select(o => new[] { o.Item1.ToString(), Step(o.Item1, o.Item2) ? "yes" : "no" }),
                    new Dictionary<string, string?>
                    {
                        ["Organization"] = item.ItemName, ["User"] = account.UserPrincipalName ?? account.AccountName, ["Ticket"] = options.DisabledTicketNumber, ["Reason"] = options.DisabledReason,
                    });
        }
    }

    /// <summary>Ends the account's panel-issued sign-ins (feed tokens) and, for a Microsoft 365 account, its sessions in the tenant.</summary>
    public void RevokeSignInSessions(int orgItemId, int accountId) => TenantAccountStep(orgItemId, accountId, "REVOKE_SIGN_IN_SESSIONS", true);

    public void RevokeAllUserSessions(int orgItemId, int accountId) => TenantAccountStep(orgItemId, accountId, "REVOKE_ALL_USER_SESSIONS", true);

    public void DisableUserDevices(int orgItemId, int accountId) => TenantAccountStep(orgItemId, accountId, "DISABLE_USER_DEVICES", false);

    /// <summary>The account's MFA state is the tenant's; the panel's record of it is cleared until the next report fills it.</summary>
    public void UpdateSecurityComplianceMfaStateForUser(int itemId, int accountId)
    {
        if (AccountForChange(itemId, accountId, out var account) < 0)
            throw new UnauthorizedAccessException($"Account {accountId} of organization {itemId} may not be changed.");
        using (_taskManager.StartTask("ORGANIZATION", "UPDATE_MFA_STATE", account.UserPrincipalName ?? account.AccountName))
        {
            account.MfaPassed = null;
            _db.SaveChanges();
        }
    }

    private void TenantAccountStep(int orgItemId, int accountId, string taskName, bool clearTokens)
    {
        if (AccountForChange(orgItemId, accountId, out var account) < 0)
            throw new UnauthorizedAccessException($"Account {accountId} of organization {orgItemId} may not be changed.");
        using (_taskManager.StartTask("ORGANIZATION", taskName, account.UserPrincipalName ?? account.AccountName))
        {
            if (clearTokens)
            {
                account.RdsToken = null;
                account.RdsTokenExpirationDate = null;
                _db.SaveChanges();
            }
            if (account.IsO365Account && O365Tenant(_db, orgItemId) is (var proxy, var settings))
            {
                if (clearTokens)
                    proxy.RevokeSignInSessions(account.UserPrincipalName!, settings);
                else
                    proxy.DisableUsersDevices(account.UserPrincipalName!, settings);
            }
        }
    }

    /// <summary>The values of a directory property over all the organization's users, as the provider reads them.</summary>
    public string[] GetPropertyValuesForAllUsersInOrganization(int orgItemId, string propertyName)
    {
        var item = DemandOrgItem(orgItemId);
        if (string.IsNullOrWhiteSpace(propertyName))
            return [];
        return (OrgProxy(item).GetPropertyValuesForAllUsersInOrganization(OrgId(orgItemId), propertyName) ?? [])
            .Where(v => !string.IsNullOrWhiteSpace(v)).Distinct(StringComparer.OrdinalIgnoreCase).OrderBy(v => v).ToArray();
    }

    #endregion

    #region Deferred on/off

    /// <summary>
    /// A one-time schedule in the organization's space that turns the account on or off at the date (parameters
    /// ACCOUNT_ID, ACTIVATE, ORG_ITEM_ID); an account has one such schedule at most. Returns its ID, or an error code.
    /// </summary>
    public int ScheduleOrgUserDeferredOnOff(int orgItemId, int accountId, DateTime scheduleDate, bool activate)
    {
        var check = AccountForChange(orgItemId, accountId, out var account);
        if (check < 0)
            return check;
        var org = FindOrgItem(orgItemId)!;
        EnsureScheduleTask(DeferredOnOffTaskId);
        foreach (var old in DeferredScheduleIds(accountId))
            Scheduling.Scheduler.Delete(_db, old);
        var info = NewSchedule(DeferredOnOffTaskId, org.PackageID ?? 0, $"{(activate ? "Enable" : "Disable")} {account.UserPrincipalName ?? account.AccountName}",
            ScheduleType.OneTime, scheduleDate);
        info.Parameters =
        [
            new ScheduleTaskParameterInfo { TaskId = DeferredOnOffTaskId, ParameterId = "ACCOUNT_ID", ParameterValue = accountId.ToString(global::System.Globalization.CultureInfo.InvariantCulture) },
            new ScheduleTaskParameterInfo { TaskId = DeferredOnOffTaskId, ParameterId = "ACTIVATE", ParameterValue = activate.ToString() },
            new ScheduleTaskParameterInfo { TaskId = DeferredOnOffTaskId, ParameterId = "ORG_ITEM_ID", ParameterValue = orgItemId.ToString(global::System.Globalization.CultureInfo.InvariantCulture) },
        ];
        return Scheduling.Scheduler.Save(_db, info, true);
    }

    public void CancelScheduledOrgUserDeferredOnOff(int accountId)
    {
        var account = ReadAccount(accountId) ?? throw new InvalidOperationException($"Account {accountId} is not found.");
        DemandOrgChange(account.ItemID);
        foreach (var id in DeferredScheduleIds(accountId))
            Scheduling.Scheduler.Delete(_db, id);
    }

    public ScheduleInfo GetScheduledOrgUserDeferredOnOff(int accountId)
    {
        ReadAccount(accountId);
        var ids = DeferredScheduleIds(accountId);
        return ids.Count == 0 ? null! : Scheduling.Scheduler.Load(_db, ids).OrderByDescending(s => s.ScheduleId).First();
    }

    public List<ScheduleInfo> GetAllOrgUserDeferredOnOffSchedules(int orgItemId)
    {
        DemandOrgItem(orgItemId);
        var value = orgItemId.ToString(global::System.Globalization.CultureInfo.InvariantCulture);
        var ids = _db.ScheduleParameters.Where(p => p.ParameterID == "ORG_ITEM_ID" && p.ParameterValue == value && p.Schedule.TaskID == DeferredOnOffTaskId)
            .Select(p => p.ScheduleID).Distinct().ToList();
        return Scheduling.Scheduler.Load(_db, ids).OrderBy(s => s.StartTime).ToList();
    }

    private List<int> DeferredScheduleIds(int accountId)
    {
        var value = accountId.ToString(global::System.Globalization.CultureInfo.InvariantCulture);
        return _db.ScheduleParameters.Where(p => p.ParameterID == "ACCOUNT_ID" && p.ParameterValue == value && p.Schedule.TaskID == DeferredOnOffTaskId)
            .Select(p => p.ScheduleID).Distinct().ToList();
    }

    /// <summary>The ScheduleTasks row a schedule points to, added where a new database has none.</summary>
    private void EnsureScheduleTask(string taskId)
    {
        Scheduling.SchedulerController.EnsureKnownTasks(_db);
        if (_db.ScheduleTasks.Any(t => t.TaskID == taskId))
            return;
        _db.ScheduleTasks.Add(new ScheduleTasksEntity { TaskID = taskId, RoleID = (int)TalleRex.EnterpriseServer.Base.Users.UserRole.User });
        _db.SaveChanges();
    }

    private static ScheduleInfo NewSchedule(string taskId, int packageId, string name, ScheduleType type, DateTime start)
    {
        var at = new DateTimeOffset(DateTime.SpecifyKind(start, start.Kind == DateTimeKind.Unspecified ? DateTimeKind.Utc : start.Kind));
        return new ScheduleInfo
        {
            TaskId = taskId,
            PackageId = packageId,
            ScheduleName = name,
            ScheduleType = type,
            StartTime = at,
            StartDate = at.UtcDateTime,
            FromTime = at,
            ToTime = at,
            NextRun = at,
            Interval = 0,
            Enabled = true,
            PriorityId = "Normal",
            HistoriesNumber = 1,
            MaxExecutionTime = 3600,
        };
    }

    #endregion

    #region Pending user requests

    /// <summary>A page of the organization's requests, newest first, filtered on a column (user name or e-mail where none).</summary>
    public async Task<PagedData<PendingActiveUserRequest>> GetPendingActiveUserRequests(int orgId, DataQueryOptions queryOptions)
    {
        DemandOrgItem(orgId);
        queryOptions ??= new DataQueryOptions();
        var query = _db.PendingActiveUserRequests.Where(r => r.OrganizationId == orgId);
        var value = queryOptions.FilterValue?.Trim();
        if (!string.IsNullOrEmpty(value))
        {
            var lower = value.ToLower();
            query = (queryOptions.FilterColumn ?? "").ToLowerInvariant() switch
            {
                "username" => query.Where(r => r.Username != null && r.Username.ToLower().Contains(lower)),
                "email" => query.Where(r => r.Email != null && r.Email.ToLower().Contains(lower)),
                "status" when Enum.TryParse<ActiveUserRequestStatus>(value, true, out var status) => query.Where(r => r.Status == (int)status),
                _ => query.Where(r => (r.Username != null && r.Username.ToLower().Contains(lower)) || (r.Email != null && r.Email.ToLower().Contains(lower))),
            };
        }
        var total = await query.CountAsync();
        var rows = await query.OrderByDescending(r => r.Id)
            .Skip(Math.Max(0, queryOptions.PageIndex) * Math.Max(0, queryOptions.PageSize))
            .Take(queryOptions.PageSize > 0 ? queryOptions.PageSize : int.MaxValue).ToListAsync();
        return new PagedData<PendingActiveUserRequest> { Total = total, Data = rows.Select(r => FillRequest(r, new PendingActiveUserRequest())).ToList() };
    }

    /// <summary>The requests page is offered when a request waits in an organization the caller reaches.</summary>
    public bool IsPendingActiveUserRequestsEnabled()
    {
        if (!_security.IsAuthenticated)
            return false;
        var orgs = _db.PendingActiveUserRequests.Where(r => r.Status == (int)ActiveUserRequestStatus.Pending).Select(r => r.OrganizationId).Distinct().ToList();
        return orgs.Any(id => FindOrgItem(id) is { } item && CanAccessPackage(item.PackageID));
    }

    /// <summary>A pending request is approved: the user it names is made, updated or disabled (<see cref="CarryOutUserRequest"/>).</summary>
    public async Task ApproveActiveUserRequest(int requestId)
    {
        var row = await PendingRequestForChange(requestId);
        await CarryOutUserRequest(row);
        row.Status = (int)ActiveUserRequestStatus.Approved;
        row.ProcessedDate = DateTimeOffset.UtcNow;
        row.ProcessedByUserId = _security.UserId;
        await _db.SaveChangesAsync();
        RequestDecidedLetters(row);
    }

    public async Task RejectActiveUserRequest(int requestId, string rejectionReason)
    {
        var row = await PendingRequestForChange(requestId);
        row.Status = (int)ActiveUserRequestStatus.Declined;
        row.RejectionReason = rejectionReason;
        row.ProcessedDate = DateTimeOffset.UtcNow;
        row.ProcessedByUserId = _security.UserId;
        await _db.SaveChangesAsync();
        RequestDecidedLetters(row);
    }

    /// <summary>A decided request is told to the authorizers (its decision) and to the user who submitted it (its outcome).</summary>
    private void RequestDecidedLetters(PendingActiveUserRequestsEntity row)
    {
        var word = ((ActiveUserRequestStatus)row.Status).ToString().ToLowerInvariant();
        RequestLetter(row, "AutomationActiveUserRequestDecisionNotificationLetter", RequestAuthorizers(row.OrganizationId),
            $"User request {row.Id} of {ItemName(row.OrganizationId)} was {word}");
        RequestLetter(row, "AutomationActiveUserRequestOutcomeNotificationLetter",
            _db.Users.Where(u => u.UserID == row.SubmittedByUserId).Select(u => u.Email).FirstOrDefault(), $"Your user request {row.Id} was {word}");
    }

    /// <summary>
    /// The addresses (';' apart) of the authorizers that the user automation integration policy names, from the owner
    /// chain of the organization's space owner.
    /// </summary>
    private string RequestAuthorizers(int orgId) => CheckIn.CheckInData.Emails(_db, AutomationPolicy(orgId)[UserSettings.USER_AUTOMATION_INTEGRATION_POLICY_AUTHORIZERS]);

    private UserSettings AutomationPolicy(int orgId) =>
        UserSettingsStore.Load(_db, MailTemplateLetters.ItemOwner(_db, orgId), UserSettings.USER_AUTOMATION_INTEGRATION_POLICY);

    /// <summary>
    /// The request's letter in the mail template of its name from the owner chain of the organization's space
    /// (<see cref="MailTemplateLetters"/>: [Organization], [RequestId], [Type], [Status], [SubmittedBy], [ProcessedBy],
    /// [RejectionReason]), else the subject and the request as text; no address, no letter.
    /// </summary>
    private void RequestLetter(PendingActiveUserRequestsEntity row, string template, string? to, string subject)
    {
        if (string.IsNullOrWhiteSpace(to))
            return;
        var request = FillRequest(row, new PendingActiveUserRequest());
        var values = new Dictionary<string, string?>
        {
            ["Organization"] = WebUtility.HtmlEncode(request.Organization), ["RequestId"] = row.Id.ToString(CultureInfo.InvariantCulture),
            ["Type"] = request.Type.ToString(), ["Status"] = request.Status.ToString(), ["SubmittedBy"] = WebUtility.HtmlEncode(request.SubmittedBy ?? ""),
            ["ProcessedBy"] = WebUtility.HtmlEncode(request.ProcessedBy ?? ""), ["RejectionReason"] = WebUtility.HtmlEncode(row.RejectionReason ?? ""),
        };
        var body = $"{subject}.\r\nOrganization: {request.Organization}\r\nRequest: {row.Id} ({request.Type}), submitted by {request.SubmittedBy}"
            + (string.IsNullOrEmpty(row.RejectionReason) ? "" : $"\r\nReason: {row.RejectionReason}");
        TemplateLetter(MailTemplateLetters.ItemOwner(_db, row.OrganizationId), template, to, subject, body, values);
    }

    public async Task<ActiveUserRequestDetails> GetActiveUserRequestById(int requestId)
    {
        var row = await _db.PendingActiveUserRequests.FirstOrDefaultAsync(r => r.Id == requestId);
        if (row == null)
            return null!;
        DemandOrgItem(row.OrganizationId);
        var details = FillRequest(row, new ActiveUserRequestDetails());
        details.RejectionReason = row.RejectionReason;
        details.PayloadFields = PayloadFields(row.Payload);
        return details;
    }

    /// <summary>Queues a create request; it is approved at once where the organization auto-approves creates.</summary>
    public Task<Result<int>> AddCreateUserRequest(CreateActiveUserRequestData data) =>
        QueueUserRequest(data?.OrganizationId ?? 0, ActiveUserRequestType.NewUser, data, GetCreateUserAutoApprove);

    /// <summary>
    /// The organization's own required fields where it overrides them, else the user automation integration policy's
    /// (from the owner chain of its space's owner), as its settings page shows.
    /// </summary>
    public CreateUserAutomationIntegrationRequiredFields GetCreateUserAutomationIntegrationRequiredFields(int orgId)
    {
        var settings = GetOrganizationGeneralSettings(orgId);
        if (settings.OverrideCreateUserAutomationIntegrationRequiredFields && settings.RequiredFields != null)
            return settings.RequiredFields;
        var policy = AutomationPolicy(orgId)[UserSettings.USER_AUTOMATION_INTEGRATION_POLICY_REQUIRED_FIELDS];
        return string.IsNullOrWhiteSpace(policy) ? new CreateUserAutomationIntegrationRequiredFields()
            : global::System.Text.Json.JsonSerializer.Deserialize<CreateUserAutomationIntegrationRequiredFields>(policy) ?? new CreateUserAutomationIntegrationRequiredFields();
    }

    public bool GetCreateUserAutoApprove(int orgId) =>
        AutoApprove(orgId, s => s.AutoApproveCreateUser, UserSettings.USER_AUTOMATION_INTEGRATION_POLICY_AUTO_APPROVE_CREATE_USER);

    /// <summary>
    /// Whether the organization's requests of a kind are approved as they come: its own flag where it overrides them, else
    /// the user automation integration policy's (from the owner chain of its space's owner), as its settings page shows.
    /// </summary>
    private bool AutoApprove(int orgId, Func<OrganizationGeneralSettings, bool> own, string policyFlag)
    {
        var settings = GetOrganizationGeneralSettings(orgId);
        return settings.OverrideAutomationIntegrationAutoApproveSettings ? own(settings)
            : AutomationPolicy(orgId).GetBool(policyFlag);
    }

    private async Task<PendingActiveUserRequestsEntity> PendingRequestForChange(int requestId)
    {
        var row = await _db.PendingActiveUserRequests.FirstOrDefaultAsync(r => r.Id == requestId)
            ?? throw new InvalidOperationException($"Request {requestId} is not found.");
        DemandOrgChange(row.OrganizationId);
        if (row.Status != (int)ActiveUserRequestStatus.Pending)
            throw new InvalidOperationException($"Request {requestId} was already processed.");
        return row;
    }

    private T FillRequest<T>(PendingActiveUserRequestsEntity r, T model) where T : PendingActiveUserRequest
    {
        var names = _db.Users.Where(u => u.UserID == r.SubmittedByUserId || u.UserID == r.ProcessedByUserId).ToDictionary(u => u.UserID, u => u.Username);
        model.Id = r.Id;
        model.Type = (ActiveUserRequestType)r.Type;
        model.Source = (ActiveUserRequestSource)r.Source;
        model.Organization = ItemName(r.OrganizationId)!;
        model.Username = r.Username;
        model.Email = r.Email;
        model.SubmittedBy = r.SubmittedByUserId is int s ? names.GetValueOrDefault(s)! : null!;
        model.CreatedDate = r.CreatedDate;
        model.Status = (ActiveUserRequestStatus)r.Status;
        model.ProcessedDate = r.ProcessedDate;
        model.ProcessedBy = r.ProcessedByUserId is int p ? names.GetValueOrDefault(p)! : null!;
        model.ActivationDate = r.ActivationDate;
        model.ScheduledDisableDate = r.ScheduledDisableDate;
        return model;
    }

    /// <summary>The top-level fields of the JSON payload, as text.</summary>
    private static Dictionary<string, string> PayloadFields(string? payload)
    {
        var fields = new Dictionary<string, string>();
        if (string.IsNullOrWhiteSpace(payload))
            return fields;
        try
        {
            using var doc = global::System.Text.Json.JsonDocument.Parse(payload);
            if (doc.RootElement.ValueKind == global::System.Text.Json.JsonValueKind.Object)
                foreach (var p in doc.RootElement.EnumerateObject())
                    fields[p.Name] = p.Value.ValueKind == global::System.Text.Json.JsonValueKind.String ? p.Value.GetString()! : p.Value.GetRawText();
        }
        catch (global::System.Text.Json.JsonException)
        {
        }
        return fields;
    }

    #endregion

    #region User verification tokens

    /// <summary>How long a Verified ID presentation request stays open for the wallet.</summary>
    private static readonly TimeSpan VerifiedIdRequestLifetime = TimeSpan.FromMinutes(5);

    // These members serve the anonymous reset and verification pages: the unexpired token itself is the credential.

    public string GetPasswordResetTokenUserName(Guid token)
    {
        var row = OpenToken(token);
        return row == null ? null! : _db.ExchangeAccounts.Where(a => a.AccountID == row.AccountID).Select(a => a.UserPrincipalName ?? a.AccountName).FirstOrDefault()!;
    }

    public AccessToken GetUserVerificationAccessToken(Guid token) => OpenToken(token) is { } row ? ToAccessToken(row) : null!;

    /// <summary>
    /// A new six-digit code is kept (as its hash) on the token for <see cref="CheckUserVerificationPinCode"/>; no SMS
    /// sender is reachable here, so the answer says it was not sent.
    /// </summary>
    public TalleRex.Providers.Base.ResultObjects.ResultObject SendUserVerificationPinCodeSms(Guid token)
    {
        var row = OpenToken(token);
        if (row == null)
            return Result(ErrorInvalidData, "The verification link is not valid.");
        var code = global::System.Security.Cryptography.RandomNumberGenerator.GetInt32(0, 1_000_000).ToString("D6", global::System.Globalization.CultureInfo.InvariantCulture);
        row.SmsResponse = PinHash(token, code);
        _db.SaveChanges();
        _taskManager.WriteWarning("ORGANIZATION", "SEND_VERIFICATION_SMS", row.AccountID.ToString(global::System.Globalization.CultureInfo.InvariantCulture),
            "No SMS sender is configured; the code was not sent.", "");
        return Result(ErrorMailNotSent, "No SMS sender is configured.");
    }

    /// <summary>A code is good once: a match clears it.</summary>
    public bool CheckUserVerificationPinCode(Guid token, string code)
    {
        var row = OpenToken(token);
        if (row?.SmsResponse == null || string.IsNullOrWhiteSpace(code))
            return false;
        if (!global::System.Security.Cryptography.CryptographicOperations.FixedTimeEquals(
                Encoding.UTF8.GetBytes(row.SmsResponse), Encoding.UTF8.GetBytes(PinHash(token, code.Trim()))))
            return false;
        row.SmsResponse = null;
        _db.SaveChanges();
        return true;
    }

    public void CreateUserVerification(Guid token, UserVerificationMethod verificationMethod, UserVerificationStatus status)
    {
        var row = OpenToken(token) ?? throw new InvalidOperationException("The verification link is not valid.");
        _db.UserVerifications.Add(new UserVerificationsEntity
        {
            AccountId = row.AccountID,
            VerificationTime = DateTimeOffset.UtcNow,
            Method = (int)verificationMethod,
            Status = (int)status,
        });
        _db.SaveChanges();
    }

    /// <summary>The outcome goes to the organization's notification addresses, else to the user's alternate address.</summary>
    public void SendUserVerificationNotificationEmail(Guid accessTokenId, bool isSuccess)
    {
        var row = _db.AccessTokens.FirstOrDefault(t => t.AccessTokenGuid == accessTokenId) ?? throw new InvalidOperationException("The verification token is not found.");
        var account = _db.ExchangeAccounts.First(a => a.AccountID == row.AccountID);
        var settings = GetOrgSettings<OrganizationGeneralSettings>(row.ItemID, GeneralSettingsName);
        var to = !string.IsNullOrWhiteSpace(settings?.EmailAddressesToNotify) ? settings.EmailAddressesToNotify : account.AlternateEmailAddress;
        var outcome = isSuccess ? "succeeded" : "failed";
        var sent = AccountLetter(row.ItemID, account, "UserVerificationNotificationLetter", to, $"User verification {outcome}",
            $"The verification of {account.DisplayName} ({account.UserPrincipalName}) {outcome} at {DateTime.UtcNow:u}.", new() { ["Status"] = outcome });
        if (sent < 0)
            throw new InvalidOperationException($"The verification notice was not sent ({sent}).");
    }

    /// <summary>
    /// A letter about the account through <see cref="SendLetter"/>, its [DisplayName] and [UserPrincipalName] HTML-encoded; its SMTP result.
    /// </summary>
    private int AccountLetter(int itemId, ExchangeAccountsEntity account, string template, string? to, string subject, string text, Dictionary<string, string?> values)
    {
        values["DisplayName"] = global::System.Net.WebUtility.HtmlEncode(account.DisplayName ?? "");
        values["UserPrincipalName"] = global::System.Net.WebUtility.HtmlEncode(account.UserPrincipalName ?? "");
        return SendLetter(itemId, template, account, to, subject, text, values);
    }

    public void DeleteUserVerificationAccessToken(Guid accessToken)
    {
        _db.AccessTokens.RemoveRange(_db.AccessTokens.Where(t => t.AccessTokenGuid == accessToken));
        _db.SaveChanges();
    }

    /// <summary>Verified ID is offered where the token is open, its request allowed it and its organization turned Verified ID on.</summary>
    public bool IsVerifiedIdAllowedForToken(Guid token)
    {
        var row = OpenToken(token);
        return row != null && row.AllowVerifiedId && GetOrgSettings<OrganizationGeneralSettings>(row.ItemID, GeneralSettingsName)?.EnableVerifiedId == true;
    }

    /// <summary>
    /// Records a presentation request for the token's account (its callback state and key kept for the wallet's
    /// callback). The wallet URL comes from the tenant's Verified ID service, which is not reached here, so it stays empty.
    /// </summary>
    public VerifiedIdPresentationInfo CreateVerifiedIdPresentationRequest(Guid token)
    {
        if (!IsVerifiedIdAllowedForToken(token))
            return new VerifiedIdPresentationInfo { Status = VerifiedIdPresentationStatus.Error };
        var row = OpenToken(token)!;
        var now = DateTimeOffset.UtcNow;
        _db.VerifiedIdPresentations.Add(new VerifiedIdPresentationsEntity
        {
            AccountId = row.AccountID,
            AccessTokenGuid = token,
            RequestId = Guid.NewGuid().ToString(),
            CallbackState = Guid.NewGuid().ToString("N"),
            CallbackApiKey = Convert.ToBase64String(global::System.Security.Cryptography.RandomNumberGenerator.GetBytes(32)),
            Status = (int)VerifiedIdPresentationStatus.Created,
            CreatedOn = now,
        });
        _db.SaveChanges();
        return new VerifiedIdPresentationInfo { Status = VerifiedIdPresentationStatus.Created, Expiry = now.Add(VerifiedIdRequestLifetime).ToUnixTimeSeconds() };
    }

    /// <summary>The latest request of the token; one not verified within its lifetime is expired.</summary>
    public VerifiedIdPresentationInfo GetVerifiedIdPresentationStatus(Guid token)
    {
        var row = _db.VerifiedIdPresentations.Where(p => p.AccessTokenGuid == token).OrderByDescending(p => p.Id).FirstOrDefault();
        if (row == null)
            return new VerifiedIdPresentationInfo { Status = VerifiedIdPresentationStatus.Error };
        var expiry = row.CreatedOn.Add(VerifiedIdRequestLifetime);
        var status = (VerifiedIdPresentationStatus)row.Status;
        if (status is VerifiedIdPresentationStatus.Created or VerifiedIdPresentationStatus.Retrieved && expiry < DateTimeOffset.UtcNow)
        {
            status = VerifiedIdPresentationStatus.Expired;
            row.Status = (int)status;
            row.ModifiedOn = DateTimeOffset.UtcNow;
            _db.SaveChanges();
        }
        return new VerifiedIdPresentationInfo { Status = status, Expiry = expiry.ToUnixTimeSeconds() };
    }

    private AccessTokensEntity? OpenToken(Guid token) =>
        _db.AccessTokens.FirstOrDefault(t => t.AccessTokenGuid == token && t.ExpirationDate > DateTime.UtcNow);

    private static string PinHash(Guid token, string code) =>
        Convert.ToBase64String(global::System.Security.Cryptography.SHA256.HashData(Encoding.UTF8.GetBytes(token.ToString("N") + ":" + code)));

    #endregion

    #region Lookups

    // Each list is the rows' keys and names, as the automation swagger's dynamic lists read them.

    public IEnumerable<LookupItem<int>> GetOrganizationsLookup() =>
        (_security.IsAuthenticated ? OrgItemsOfUserTree(_security.EffectiveUserId) : []).Select(i => Lookup(i.ItemID, i.ItemName)).ToList();

    public IEnumerable<LookupItem<int>> GetLocationsLookup(int orgId)
    {
        DemandOrgItem(orgId);
        return _db.OrganizationLocations.Where(l => l.ItemID == orgId).OrderBy(l => l.LocationName).Select(l => Lookup(l.ID, l.LocationName)).ToList();
    }

    public IEnumerable<LookupItem<int>> GetServiceLevelsLookup(int orgId)
    {
        DemandOrgItem(orgId);
        return _db.SupportServiceLevels.OrderBy(l => l.LevelName).Select(l => Lookup(l.LevelID, l.LevelName)).ToList();
    }

    public IEnumerable<LookupItem<int>> GetDisclaimersLookup(int orgId)
    {
        DemandOrgItem(orgId);
        return _db.ExchangeDisclaimers.Where(d => d.ItemID == orgId).OrderBy(d => d.DisclaimerName).Select(d => Lookup(d.ExchangeDisclaimerId, d.DisclaimerName!)).ToList();
    }

    public IEnumerable<LookupItem<int>> GetEmailSignaturesLookup(int orgId)
    {
        DemandOrgItem(orgId);
        return _db.EmailSignatures.Where(s => s.ItemID == orgId && s.AccountId == null).OrderBy(s => s.Name).Select(s => Lookup(s.ID, s.Name)).ToList();
    }

    public IEnumerable<LookupItem<int>> GetDeviceProfilesLookup(int orgId)
    {
        DemandOrgItem(orgId);
        return _db.IntuneDeviceTemplate.OrderBy(t => t.Name).Select(t => Lookup(t.Id, t.Name)).ToList();
    }

    /// <summary>The organization's users by account id, named by their display name.</summary>
    public IEnumerable<LookupItem<int>> GetOrgUsersLookup(int orgId)
    {
        DemandOrgItem(orgId);
        return OrgUsers(orgId).OrderBy(a => a.DisplayName).Select(a => Lookup(a.AccountID, a.DisplayName)).ToList();
    }

    public IEnumerable<LookupItem<string>> GetOrgDomainsLookup(int orgId)
    {
        DemandOrgItem(orgId);
        return DomainNames(orgId).Select(d => Lookup(d.DomainName, d.DomainName)).ToList();
    }

    /// <summary>The offers the organization holds licences of.</summary>
    public IEnumerable<LookupItem<string>> GetQuotedOffersLookup(int orgId)
    {
        DemandOrgItem(orgId);
        return _db.O365UserLicenses.Where(l => l.ItemID == orgId).Select(l => new { l.OfferId, l.Name }).Distinct().ToList()
            .GroupBy(l => l.OfferId).Select(g => Lookup(g.Key, g.First().Name)).ToList();
    }

    public async Task<IEnumerable<LookupItem<int>>> GetCountriesLookup() =>
        await _db.Countries.OrderBy(c => c.Name).Select(c => Lookup(c.ID, c.Name)).ToListAsync();

    public async Task<IEnumerable<LookupItem<string>>> GetStatesLookup(int countryId) =>
        await _db.States.Where(s => s.CountryID == countryId).OrderBy(s => s.Name).Select(s => Lookup(s.Code, s.Name)).ToListAsync();

    private static LookupItem<T> Lookup<T>(T id, string name) => new() { Id = id, Name = name };

    #endregion
}
