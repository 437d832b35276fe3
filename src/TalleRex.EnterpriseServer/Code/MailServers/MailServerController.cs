using System;
using System.Collections.Generic;
using System.Linq;
using TalleRex.Core.Server.Client;
using TalleRex.EnterpriseServer.Base.Packages;
using TalleRex.EnterpriseServer.Base.Servers;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.OperatingSystems;
using TalleRex.EnterpriseServer.Code.Packages;
using TalleRex.EnterpriseServer.Code.Servers;
using TalleRex.EnterpriseServer.Code.Tasks;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.Mail;

namespace TalleRex.EnterpriseServer.Code.MailServers;

/// <summary>
/// The mail of a space, kept by the mail provider of the space's Mail service on its Core.Server. Each domain,
/// account, forwarding, group and list is a service item of the space (so the Mail quotas count them); the first
/// address of a domain of the space makes its mail domain, which the domain's MailDomainID then names.
/// </summary>
public class MailServerController : IMailServerController
{
    public const int ErrorAccessDenied = PackageController.ErrorAccessDenied;
    public const int ErrorQuotaExceeded = PackageController.ErrorQuotaExceeded;
    public const int ErrorItemNotFound = PackageController.ErrorItemNotFound;
    public const int ErrorServiceNotFound = PackageController.ErrorServiceNotFound;
    public const int ErrorResourceUnavailable = -1100;
    public const int ErrorItemExists = -1101;
    public const int ErrorDomainNotFound = -1102;
    public const int ErrorInvalidAddress = -1103;
    public const int ErrorPointerInUse = -1104;

    private const string Group = ResourceGroups.Mail;
    private const string TaskSource = "MAIL";
    private const string PasswordProperty = "Password";
    private const string CommandPasswordProperty = "CommandPassword";

    private readonly EnterpriseServerContext _db;
    private readonly SecurityContext _security;
    private readonly IPackageController _packages;
    private readonly IServerController _servers;
    private readonly ITaskManager _tasks;

    public MailServerController(EnterpriseServerContext db, SecurityContext security, IPackageController packages,
        IServerController servers, ITaskManager tasks)
    {
        _db = db;
        _security = security;
        _packages = packages;
        _servers = servers;
        _tasks = tasks;
    }

    #region Items

    private int TypeId<T>() => SpaceItems.TypeId(_db, typeof(T), Group);

    private MailServerProxy Proxy(int serviceId) => ServiceProxyFactory.GetServiceProxy<MailServerProxy>(_db, serviceId);

    /// <summary>The item of the type when the caller may read it (throws when not), null when there is none.</summary>
    private ServiceItemsEntity? ReadItem<T>(int itemId)
    {
        var item = SpaceItems.Find(_db, itemId, TypeId<T>());
        if (item != null)
            OperatingSystemController.DemandPackage(_db, _security, item.PackageID ?? 0);
        return item;
    }

    /// <summary>0 and the item when the caller may change it, else the error code.</summary>
    private int ItemForChange<T>(int itemId, out ServiceItemsEntity item)
    {
        item = SpaceItems.Find(_db, itemId, TypeId<T>())!;
        if (item == null || item.ServiceID == null)
            return ErrorItemNotFound;
        return OperatingSystemController.CheckPackage(_db, _security, item.PackageID ?? 0, true);
    }

    private List<T> List<T>(int packageId, bool recursive, Func<ServiceItemsEntity, T> read)
    {
        OperatingSystemController.DemandPackage(_db, _security, packageId);
        return SpaceItems.InSpace(_db, packageId, TypeId<T>(), recursive).Select(read).ToList();
    }

    private int CountOf<T>(int packageId)
    {
        OperatingSystemController.DemandPackage(_db, _security, packageId);
        return SpaceItems.Count(_db, packageId, TypeId<T>());
    }

    private static string DomainOf(string address) => address[(address.IndexOf('@') + 1)..];

    private static bool IsAddress(string? name)
    {
        if (string.IsNullOrWhiteSpace(name))
            return false;
        var at = name.IndexOf('@');
        return at > 0 && at == name.LastIndexOf('@') && at < name.Length - 1 && !name.Any(char.IsWhiteSpace);
    }

    /// <summary>The address types that share one name space on a mail server.</summary>
    private int[] AddressTypeIds() => [TypeId<MailAccount>(), TypeId<MailAlias>(), TypeId<MailGroup>(), TypeId<MailList>()];

    /// <summary>
    /// The mail domain item of a domain of the space, made on the provider (and kept) when the domain has none yet;
    /// its id, or a negative error code.
    /// </summary>
    private int EnsureMailDomain(int packageId, int serviceId, MailServerProxy mail, string domainName)
    {
        var domain = _db.Domains.FirstOrDefault(d => d.PackageID == packageId && d.DomainName == domainName);
        if (domain == null)
            return ErrorDomainNotFound;
        var typeId = TypeId<MailDomain>();
        if (domain.MailDomainID is int existing && _db.ServiceItems.Any(i => i.ItemID == existing && i.ItemTypeID == typeId))
            return existing;
        var item = _db.ServiceItems.FirstOrDefault(i => i.ServiceID == serviceId && i.ItemTypeID == typeId && i.ItemName == domainName);
        if (item != null && item.PackageID != packageId)
            return ErrorResourceUnavailable;
        if (item == null)
        {
            if (!mail.DomainExists(domainName))
                mail.CreateDomain(new MailDomain { Name = domainName, Enabled = true, PackageId = packageId, ServiceId = serviceId, GroupName = Group });
            item = SpaceItems.Find(_db, SpaceItems.Add(_db, packageId, serviceId, typeId, domainName), typeId)!;
        }
        domain.MailDomainID = item.ItemID;
        _db.SaveChanges();
        return item.ItemID;
    }

    /// <summary>
    /// Makes an address of the space on its mail service: the quota, the name's uniqueness on the server and the
    /// domain's mail domain are checked first; the item keeps the given properties.
    /// </summary>
    private int AddAddress<T>(T item, string quotaName, string taskName, Func<MailServerProxy, string, bool> exists,
        Action<MailServerProxy, T> create, IDictionary<string, string?> properties) where T : ServiceProviderItem
    {
        if (item == null || !IsAddress(item.Name?.Trim()))
            return ErrorInvalidAddress;
        var name = item.Name!.Trim().ToLowerInvariant();
        var check = OperatingSystemController.CheckPackage(_db, _security, item.PackageId, true);
        if (check < 0)
            return check;
        var typeId = TypeId<T>();
        check = SpaceItems.CheckQuota(_db, _packages, item.PackageId, quotaName, typeId);
        if (check < 0)
            return check;
        var serviceId = ServiceProxyFactory.GetPackageServiceId(_db, item.PackageId, Group);
        if (serviceId == 0)
            return ErrorServiceNotFound;
        var types = AddressTypeIds();
        if (_db.ServiceItems.Any(i => i.ServiceID == serviceId && i.ItemTypeID != null && types.Contains(i.ItemTypeID.Value) && i.ItemName == name))
            return ErrorItemExists;

        return OperatingSystemController.InTask(_tasks, TaskSource, taskName, name, () =>
        {
            var mail = Proxy(serviceId);
            if (exists(mail, name))
                return ErrorResourceUnavailable;
            var domainItem = EnsureMailDomain(item.PackageId, serviceId, mail, DomainOf(name));
            if (domainItem < 0)
                return domainItem;
            item.Name = name;
            item.ServiceId = serviceId;
            item.GroupName = Group;
            create(mail, item);
            return SpaceItems.Add(_db, item.PackageId, serviceId, typeId, name, properties);
        });
    }

    /// <summary>Passes the change of an item to its provider under the stored name, in a task.</summary>
    private int UpdateAddress<T>(T item, string taskName, Action<ServiceItemsEntity, T> prepare, Action<MailServerProxy, T> update)
        where T : ServiceProviderItem
    {
        if (item == null)
            return ErrorItemNotFound;
        var check = ItemForChange<T>(item.Id, out var entity);
        if (check < 0)
            return check;
        SpaceItems.Fill(item, entity, Group);
        return OperatingSystemController.InTask(_tasks, TaskSource, taskName, entity.ItemName!, () =>
        {
            prepare(entity, item);
            update(Proxy(entity.ServiceID!.Value), item);
            return 0;
        });
    }

    private int DeleteAddress<T>(int itemId, string taskName, Action<MailServerProxy, string> delete)
    {
        var check = ItemForChange<T>(itemId, out var entity);
        if (check < 0)
            return check;
        return OperatingSystemController.InTask(_tasks, TaskSource, taskName, entity.ItemName!, () =>
        {
            delete(Proxy(entity.ServiceID!.Value), entity.ItemName!);
            SpaceItems.Remove(_db, itemId);
            return 0;
        });
    }

    /// <summary>The provider's object of the item, or (when the provider no longer answers for it) one with its name only.</summary>
    private T Read<T>(ServiceItemsEntity item, Func<MailServerProxy, string, T?> get) where T : ServiceProviderItem, new() =>
        SpaceItems.Fill(get(Proxy(item.ServiceID!.Value), item.ItemName!) ?? new T(), item, Group);

    private string? StoredSecret(ServiceItemsEntity item, string property) =>
        SpaceItems.Properties(_db, item.ItemID).TryGetValue(property, out var value) && value.Length > 0
            ? CryptoUtils.DecryptForAgent(value) : null;

    private static string? Secret(string? value) => string.IsNullOrEmpty(value) ? null : CryptoUtils.EncryptForAgent(value);

    #endregion

    #region Domains

    private MailDomain ToDomain(ServiceItemsEntity item) => SpaceItems.Fill(new MailDomain { Enabled = true }, item, Group);

    public List<MailDomain> GetMailDomains(int packageId, bool recursive) => List<MailDomain>(packageId, recursive, ToDomain);

    public int GetMailDomainsCount(int packageId) => CountOf<MailDomain>(packageId);

    public MailDomain GetMailDomain(int itemId)
    {
        var item = ReadItem<MailDomain>(itemId);
        return item?.ServiceID == null ? null! : Read(item, (mail, name) => mail.GetDomain(name));
    }

    public int UpdateMailDomain(MailDomain item) =>
        UpdateAddress(item, "UPDATE_DOMAIN", (_, _) => { }, (mail, domain) => mail.UpdateDomain(domain));

    /// <summary>
    /// Deletes the mail domain on the provider (with its mailboxes there), the space's address items of the domain
    /// and the domain aliases that point at it.
    /// </summary>
    public int DeleteMailDomain(int itemId)
    {
        var check = ItemForChange<MailDomain>(itemId, out var entity);
        if (check < 0)
            return check;
        return OperatingSystemController.InTask(_tasks, TaskSource, "DELETE_DOMAIN", entity.ItemName!, () =>
        {
            var mail = Proxy(entity.ServiceID!.Value);
            var domainName = entity.ItemName!;
            foreach (var pointer in _db.Domains.Where(d => d.MailDomainID == itemId && d.DomainName != domainName).ToList())
            {
                if (mail.DomainAliasExists(domainName, pointer.DomainName))
                    mail.DeleteDomainAlias(domainName, pointer.DomainName);
            }
            if (mail.DomainExists(domainName))
                mail.DeleteDomain(domainName);
            var types = AddressTypeIds();
            var suffix = "@" + domainName;
            var addresses = _db.ServiceItems.Where(i => i.ServiceID == entity.ServiceID && i.ItemTypeID != null
                && types.Contains(i.ItemTypeID.Value) && i.ItemName!.EndsWith(suffix)).Select(i => i.ItemID).ToList();
            foreach (var id in addresses)
                SpaceItems.Remove(_db, id);
            foreach (var domain in _db.Domains.Where(d => d.MailDomainID == itemId))
                domain.MailDomainID = null;
            _db.SaveChanges();
            SpaceItems.Remove(_db, itemId);
            return 0;
        });
    }

    /// <summary>The other domains of the space that the mail domain also takes mail for.</summary>
    public List<DomainInfo> GetMailDomainPointers(int itemId)
    {
        var item = ReadItem<MailDomain>(itemId);
        if (item == null)
            return [];
        return _db.Domains.Where(d => d.MailDomainID == itemId && d.DomainName != item.ItemName).OrderBy(d => d.DomainName)
            .Select(d => d.DomainID).ToList().Select(_servers.GetDomain).Where(d => d != null).ToList();
    }

    /// <summary>Makes a domain of the same space an alias of the mail domain.</summary>
    public int AddMailDomainPointer(int itemId, int domainId)
    {
        var check = ItemForChange<MailDomain>(itemId, out var entity);
        if (check < 0)
            return check;
        var domain = _db.Domains.FirstOrDefault(d => d.DomainID == domainId);
        if (domain == null || domain.PackageID != entity.PackageID)
            return ErrorDomainNotFound;
        if (domain.MailDomainID != null)
            return ErrorPointerInUse;
        return OperatingSystemController.InTask(_tasks, TaskSource, "ADD_DOMAIN_POINTER", domain.DomainName, () =>
        {
            var mail = Proxy(entity.ServiceID!.Value);
            if (!mail.DomainAliasExists(entity.ItemName!, domain.DomainName))
                mail.AddDomainAlias(entity.ItemName!, domain.DomainName);
            domain.MailDomainID = itemId;
            _db.SaveChanges();
            return 0;
        });
    }

    public int DeleteMailDomainPointer(int itemId, int domainId)
    {
        var check = ItemForChange<MailDomain>(itemId, out var entity);
        if (check < 0)
            return check;
        var domain = _db.Domains.FirstOrDefault(d => d.DomainID == domainId && d.MailDomainID == itemId && d.DomainName != entity.ItemName);
        if (domain == null)
            return ErrorDomainNotFound;
        return OperatingSystemController.InTask(_tasks, TaskSource, "DELETE_DOMAIN_POINTER", domain.DomainName, () =>
        {
            var mail = Proxy(entity.ServiceID!.Value);
            if (mail.DomainAliasExists(entity.ItemName!, domain.DomainName))
                mail.DeleteDomainAlias(entity.ItemName!, domain.DomainName);
            domain.MailDomainID = null;
            _db.SaveChanges();
            return 0;
        });
    }

    /// <summary>The mail service and name of the caller's mail domain, for the DKIM calls; throws when it is not the caller's.</summary>
    private (MailServerProxy Mail, string Name) DkimDomain(MailDomain domain, bool write)
    {
        var item = domain == null ? null : SpaceItems.Find(_db, domain.Id, TypeId<MailDomain>());
        if (item?.ServiceID == null)
            throw new InvalidOperationException($"Mail domain {domain?.Id} is not found.");
        if (write)
        {
            var check = OperatingSystemController.CheckPackage(_db, _security, item.PackageID ?? 0, true);
            if (check < 0)
                throw new UnauthorizedAccessException($"The signed-in user may not change mail domain {item.ItemName} ({check}).");
        }
        else
            OperatingSystemController.DemandPackage(_db, _security, item.PackageID ?? 0);
        return (Proxy(item.ServiceID.Value), item.ItemName!);
    }

    public string GetDKIMCert(MailDomain domain)
    {
        var (mail, name) = DkimDomain(domain, false);
        return mail.GetDKIMCert(name);
    }

    /// <summary>A new key of the domain, as the provider gives it: the selector and the TXT record's value joined by "|-|".</summary>
    public string GenerateDKIMCert(MailDomain domain)
    {
        var (mail, name) = DkimDomain(domain, true);
        return mail.GenerateDKIMCert(name);
    }

    public bool EnableDKIMSigning(MailDomain domain)
    {
        var (mail, name) = DkimDomain(domain, true);
        return mail.SetEnableDKIMSigning(name);
    }

    public bool DisableDKIMSigning(MailDomain domain)
    {
        var (mail, name) = DkimDomain(domain, true);
        return mail.SetDisableDKIMSigning(name);
    }

    #endregion

    #region Accounts

    /// <summary>A listed account carries no password: the stored one is kept unless a new one is given.</summary>
    private MailAccount ToAccount(ServiceItemsEntity item) =>
        SpaceItems.Fill(new MailAccount { Enabled = true, UseExistingPassword = true }, item, Group);

    public List<MailAccount> GetMailAccounts(int packageId, bool recursive) => List<MailAccount>(packageId, recursive, ToAccount);

    public int GetMailAccountsCount(int packageId) => CountOf<MailAccount>(packageId);

    public MailAccount GetMailAccount(int itemId)
    {
        var item = ReadItem<MailAccount>(itemId);
        if (item?.ServiceID == null)
            return null!;
        var account = Read(item, (mail, name) => mail.GetAccount(name));
        account.Password = null!;
        account.UseExistingPassword = true;
        return account;
    }

    public int AddMailAccount(MailAccount item)
    {
        if (item != null && string.IsNullOrEmpty(item.Password))
            return ErrorInvalidAddress;
        return AddAddress(item!, Quotas.MAIL_ACCOUNTS, "ADD_ACCOUNT", (mail, name) => mail.AccountExists(name),
            (mail, account) => mail.CreateAccount(account),
            new Dictionary<string, string?> { [PasswordProperty] = Secret(item?.Password) });
    }

    /// <summary>A password left empty (or marked as kept) is the stored one, which the provider gets again.</summary>
    public int UpdateMailAccount(MailAccount item) =>
        UpdateAddress(item, "UPDATE_ACCOUNT", (entity, account) => KeepPassword(entity, account),
            (mail, account) => mail.UpdateAccount(account));

    private void KeepPassword(ServiceItemsEntity entity, MailAccount account)
    {
        if (account.UseExistingPassword || string.IsNullOrEmpty(account.Password))
        {
            account.Password = StoredSecret(entity, PasswordProperty)!;
            account.UseExistingPassword = true;
        }
        else
            SpaceItems.SetProperties(_db, entity.ItemID, new Dictionary<string, string?> { [PasswordProperty] = Secret(account.Password) });
    }

    public int DeleteMailAccount(int itemId) =>
        DeleteAddress<MailAccount>(itemId, "DELETE_ACCOUNT", (mail, name) => mail.DeleteAccount(name));

    #endregion

    #region Forwardings

    private const string ForwardToProperty = "ForwardTo";

    private MailAlias ToForwarding(ServiceItemsEntity item)
    {
        var alias = SpaceItems.Fill(new MailAlias { Enabled = true, UseExistingPassword = true }, item, Group);
        alias.ForwardTo = SpaceItems.Properties(_db, item.ItemID).GetValueOrDefault(ForwardToProperty)!;
        return alias;
    }

    public List<MailAlias> GetMailForwardings(int packageId, bool recursive) => List<MailAlias>(packageId, recursive, ToForwarding);

    public int GetMailForwardingsCount(int packageId) => CountOf<MailAlias>(packageId);

    public MailAlias GetMailForwarding(int itemId)
    {
        var item = ReadItem<MailAlias>(itemId);
        if (item?.ServiceID == null)
            return null!;
        var alias = Read(item, (mail, name) => mail.GetMailAlias(name));
        alias.ForwardTo ??= ToForwarding(item).ForwardTo;
        alias.Password = null!;
        return alias;
    }

    public int AddMailForwarding(MailAlias item)
    {
        if (item != null && string.IsNullOrWhiteSpace(item.ForwardTo))
            return ErrorInvalidAddress;
        return AddAddress(item!, Quotas.MAIL_FORWARDINGS, "ADD_FORWARDING", (mail, name) => mail.MailAliasExists(name),
            (mail, alias) => mail.CreateMailAlias(alias),
            new Dictionary<string, string?> { [ForwardToProperty] = item?.ForwardTo?.Trim() });
    }

    public int UpdateMailForwarding(MailAlias item) =>
        UpdateAddress(item, "UPDATE_FORWARDING", (entity, alias) =>
        {
            KeepPassword(entity, alias);
            SpaceItems.SetProperties(_db, entity.ItemID, new Dictionary<string, string?> { [ForwardToProperty] = alias.ForwardTo?.Trim() });
        }, (mail, alias) => mail.UpdateMailAlias(alias));

    public int DeleteMailForwarding(int itemId) =>
        DeleteAddress<MailAlias>(itemId, "DELETE_FORWARDING", (mail, name) => mail.DeleteMailAlias(name));

    #endregion

    #region Groups

    public List<MailGroup> GetMailGroups(int packageId, bool recursive) =>
        List<MailGroup>(packageId, recursive, item => SpaceItems.Fill(new MailGroup(), item, Group));

    public int GetMailGroupsCount(int packageId) => CountOf<MailGroup>(packageId);

    public MailGroup GetMailGroup(int itemId)
    {
        var item = ReadItem<MailGroup>(itemId);
        return item?.ServiceID == null ? null! : Read(item, (mail, name) => mail.GetGroup(name));
    }

    public int AddMailGroup(MailGroup item) =>
        AddAddress(item, Quotas.MAIL_GROUPS, "ADD_GROUP", (mail, name) => mail.GroupExists(name),
            (mail, group) => mail.CreateGroup(group), new Dictionary<string, string?>());

    public int UpdateMailGroup(MailGroup item) =>
        UpdateAddress(item, "UPDATE_GROUP", (_, _) => { }, (mail, group) => mail.UpdateGroup(group));

    public int DeleteMailGroup(int itemId) =>
        DeleteAddress<MailGroup>(itemId, "DELETE_GROUP", (mail, name) => mail.DeleteGroup(name));

    #endregion

    #region Lists

    private MailList ToList(ServiceItemsEntity item) =>
        SpaceItems.Fill(new MailList { Enabled = true, UseExistingPassword = true, UseExistingCommandPassword = true }, item, Group);

    public List<MailList> GetMailLists(int packageId, bool recursive) => List<MailList>(packageId, recursive, ToList);

    public int GetMailListsCount(int packageId) => CountOf<MailList>(packageId);

    /// <summary>The list without its passwords; the flags tell the page which ones are stored.</summary>
    public MailList GetMailList(int itemId)
    {
        var item = ReadItem<MailList>(itemId);
        if (item?.ServiceID == null)
            return null!;
        var list = Read(item, (mail, name) => mail.GetList(name));
        var stored = SpaceItems.Properties(_db, item.ItemID);
        list.UseExistingPassword = stored.GetValueOrDefault(PasswordProperty)?.Length > 0;
        list.UseExistingCommandPassword = stored.GetValueOrDefault(CommandPasswordProperty)?.Length > 0;
        list.Password = null!;
        list.CommandPassword = null!;
        return list;
    }

    public int AddMailList(MailList item) =>
        AddAddress(item, Quotas.MAIL_LISTS, "ADD_LIST", (mail, name) => mail.ListExists(name),
            (mail, list) => mail.CreateList(list),
            new Dictionary<string, string?>
            {
                [PasswordProperty] = Secret(item?.Password),
                [CommandPasswordProperty] = Secret(item?.CommandPassword),
            });

    public int UpdateMailList(MailList item) =>
        UpdateAddress(item, "UPDATE_LIST", (entity, list) =>
        {
            var changed = new Dictionary<string, string?>();
            if (list.UseExistingPassword || string.IsNullOrEmpty(list.Password))
                list.Password = StoredSecret(entity, PasswordProperty)!;
            else
                changed[PasswordProperty] = Secret(list.Password);
            if (list.UseExistingCommandPassword || list.CommandPassword == null)
                list.CommandPassword = StoredSecret(entity, CommandPasswordProperty)!;
            else
                changed[CommandPasswordProperty] = Secret(list.CommandPassword);
            if (changed.Count > 0)
                SpaceItems.SetProperties(_db, entity.ItemID, changed);
        }, (mail, list) => mail.UpdateList(list));

    public int DeleteMailList(int itemId) =>
        DeleteAddress<MailList>(itemId, "DELETE_LIST", (mail, name) => mail.DeleteList(name));

    #endregion
}
