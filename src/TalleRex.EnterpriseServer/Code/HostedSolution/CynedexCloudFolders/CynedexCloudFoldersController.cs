using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.Server.Client;
using TalleRex.EnterpriseServer.Base.HostedSolution;
using TalleRex.EnterpriseServer.Base.ResourcesChart;
using TalleRex.EnterpriseServer.Base.Servers;
using TalleRex.EnterpriseServer.Base.StorageSpaces;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.HostedSolution.ElraLia;
using TalleRex.EnterpriseServer.Code.HostedSolution.ElraLia.S2D;
using TalleRex.EnterpriseServer.Code.Servers;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.HostedSolution.ElraLia;
using TalleRex.Providers.Base.OS;
using WebDavFolderRule = TalleRex.Providers.Base.Web.WebDavFolderRule;
using ExchangeAccount = TalleRex.Providers.Base.HostedSolution.ExchangeAccount;
using OrganizationStatistics = TalleRex.EnterpriseServer.Base.HostedSolution.OrganizationStatistics;
using OrganizationUser = TalleRex.Providers.Base.HostedSolution.OrganizationUser;
using ResultObject = TalleRex.Providers.Base.ResultObjects.ResultObject;
using Os = TalleRex.EnterpriseServer.Code.OperatingSystems.OperatingSystemController;

namespace TalleRex.EnterpriseServer.Code.HostedSolution.CynedexCloudFolders;

/// <summary>
/// Cloud folders of organizations: a StorageSpaceFolders row for each folder (shared, or personal with its
/// AccountId), kept on the organization's storage space: an ElraLia space, where the folder is made and given its
/// quota through the ElraLia provider, else a root of the space's cloud folders service; its files on that
/// service's server through Core.Server's OS provider. Folder permissions are recorded on the organization's item
/// (ServiceItemProperties) and written as the folder's WebDAV rules through the cloud folders provider (on the WebDAV
/// site that the service's UsersDomain names), which also moves a renamed folder; share settings are recorded the same way. Drive maps are recorded too, and
/// written as the organization's drive-map GPO through its organizations service (the directory), with the folder's path. The WebDavPortal's
/// calls name the organization user by its login; they are taken without a panel user only in a WebDavPortal
/// process (<see cref="SecurityContext.IsWebDav"/>).
/// </summary>
public class CynedexCloudFoldersController : ICynedexCloudFoldersController
{
    private const int SharedFolder = 0;
    private const int PersonalFolder = 1;
    private const string OsGroup = "OS";
    private const string UsersHomeSetting = "UsersHome";
    private const string UsersDomainSetting = "UsersDomain";
    private const string GroupSetting = "CloudFolderGroup";
    private const string PermProp = "CF.Perm.";
    private const string DriveProp = "CF.Drive.";
    private const string ShareProp = "CF.Share.";
    private const string BrowseProp = "CF.Browse.";
    private const string ReadAccess = "Read-Only";
    private const string WriteAccess = "Read-Write";
    private static readonly int[] UserTypes = [(int)ExchangeAccountType.Mailbox, (int)ExchangeAccountType.User];
    private static readonly int[] GroupTypes = [(int)ExchangeAccountType.SecurityGroup, (int)ExchangeAccountType.DefaultSecurityGroup];

    private readonly EnterpriseServerContext _db;
    private readonly SecurityContext _security;
    private readonly IServiceProvider _services;

    public CynedexCloudFoldersController(EnterpriseServerContext db, SecurityContext security, IServiceProvider services)
    {
        _db = db;
        _security = security;
        _services = services;
    }

    // ---- organizations, roots and hosts ----

    private sealed record Org(int ItemId, int PackageId, string OrganizationId);

    private Org DemandOrg(int itemId)
    {
        var org = (from i in _db.ServiceItems
                   join o in _db.ExchangeOrganizations on i.ItemID equals o.ItemID
                   where i.ItemID == itemId
                   select new { i.ItemID, i.PackageID, o.OrganizationID }).FirstOrDefault()
            ?? throw new InvalidOperationException($"Organization {itemId} is not found.");
        if (!CanReach(org.PackageID))
            throw new UnauthorizedAccessException($"The signed-in user may not access organization {itemId}.");
        return new Org(org.ItemID, org.PackageID ?? 0, org.OrganizationID);
    }

    /// <summary>A panel user who reaches the space's owner, or the WebDavPortal, which has signed its user in itself.</summary>
    private bool CanReach(int? packageId)
    {
        if (!_security.IsAuthenticated)
            return SecurityContext.IsWebDav;
        var owner = _db.Packages.Where(p => p.PackageID == packageId).Select(p => (int?)p.UserID).FirstOrDefault();
        return owner == null ? _security.IsAdministrator : _security.CanAccessUser(_db, owner.Value);
    }

    private int CloudServiceId(int packageId) =>
        ServiceProxyFactory.GetPackageServiceId(_db, packageId, Base.Servers.ResourceGroups.CynedexCloudFolders) is var id and > 0
            ? id : throw new InvalidOperationException($"Space {packageId} has no cloud folders service.");

    /// <summary>The OS service on the server of the cloud folders service (else the space's own OS service).</summary>
    private OperatingSystemProxy OsProxy(int packageId)
    {
        var serviceId = CloudServiceId(packageId);
        var serverId = _db.Services.Where(s => s.ServiceID == serviceId).Select(s => s.ServerID).First();
        var osId = (from s in _db.Services
                    join p in _db.Providers on s.ProviderID equals p.ProviderID
                    join g in _db.ResourceGroups on p.GroupID equals g.GroupID
                    where s.ServerID == serverId && g.GroupName == OsGroup
                    select s.ServiceID).FirstOrDefault();
        if (osId == 0)
            osId = ServiceProxyFactory.GetPackageServiceId(_db, packageId, OsGroup);
        if (osId == 0)
            throw new InvalidOperationException($"The server of the cloud folders of space {packageId} has no OS service.");
        return ServiceProxyFactory.GetServiceProxy<OperatingSystemProxy>(_db, osId);
    }

    /// <summary>
    /// The organization's storage space: the one that its folders are on, else the first enabled space (by name) that a
    /// level offers to the cloud folders group; with none, the root of the service's folders, made on first use from
    /// the service's UsersHome (else the OS service's).
    /// </summary>
    private StorageSpacesEntity Root(int itemId, int packageId)
    {
        var spaceId = Folders(itemId).Select(f => (int?)f.StorageSpaceId).FirstOrDefault()
            ?? (from sp in _db.StorageSpaces
                join lg in _db.StorageSpaceLevelResourceGroups on sp.LevelId equals lg.LevelId
                join g in _db.ResourceGroups on lg.GroupID equals g.GroupID
                where !sp.IsDisabled && g.GroupName == Base.Servers.ResourceGroups.CynedexCloudFolders
                orderby sp.Name
                select (int?)sp.Id).FirstOrDefault();
        var serviceId = CloudServiceId(packageId);
        var root = _db.StorageSpaces.FirstOrDefault(s => spaceId == null ? s.ServiceId == serviceId : s.Id == spaceId);
        if (root != null)
            return root;
        var path = Os.ServiceSettings(_db, serviceId).GetValueOrDefault(UsersHomeSetting);
        if (string.IsNullOrWhiteSpace(path))
        {
            var osId = ServiceProxyFactory.GetPackageServiceId(_db, packageId, OsGroup);
            path = osId > 0 ? Os.ServiceSettings(_db, osId).GetValueOrDefault(UsersHomeSetting) : null;
        }
        if (string.IsNullOrWhiteSpace(path))
            throw new InvalidOperationException($"The cloud folders service {serviceId} names no {UsersHomeSetting} folder.");
        root = new StorageSpacesEntity
        {
            ServiceId = serviceId, Path = path.TrimEnd('\\', '/'),
            Name = _db.Services.Where(s => s.ServiceID == serviceId).Select(s => s.ServiceName).FirstOrDefault(),
        };
        _db.StorageSpaces.Add(root);
        _db.SaveChanges();
        return root;
    }

    private static string Combine(string root, params string[] parts)
    {
        var sep = root.Contains('\\') || !root.Contains('/') ? '\\' : '/';
        return string.Join(sep, new[] { root.TrimEnd('\\', '/') }.Concat(parts.Where(p => !string.IsNullOrEmpty(p))
            .Select(p => p.Replace('/', sep).Replace('\\', sep).Trim(sep))));
    }

    private string UsersDomain(int packageId)
    {
        var serviceId = ServiceProxyFactory.GetPackageServiceId(_db, packageId, Base.Servers.ResourceGroups.CynedexCloudFolders);
        return serviceId > 0 ? Os.ServiceSettings(_db, serviceId).GetValueOrDefault(UsersDomainSetting) ?? "" : "";
    }

    private static void CheckName(string name)
    {
        if (string.IsNullOrWhiteSpace(name) || name.IndexOfAny(['\\', '/', ':', '*', '?', '"', '<', '>', '|']) >= 0 || name.Trim('.').Length == 0)
            throw new ArgumentException($"'{name}' is not a folder name.");
    }

    // ---- folder rows ----

    private IQueryable<StorageSpaceFoldersEntity> Folders(int itemId) => _db.StorageSpaceFolders.Where(f => f.ItemId == itemId);

    private StorageSpaceFoldersEntity? FindFolder(int itemId, string folderName) =>
        Folders(itemId).FirstOrDefault(f => f.Name == folderName && (f.FolderType ?? SharedFolder) == SharedFolder)
        ?? Folders(itemId).FirstOrDefault(f => f.Name == folderName);

    private StorageSpaceFoldersEntity DemandFolder(int itemId, string folderName) =>
        FindFolder(itemId, folderName) ?? throw new InvalidOperationException($"Cloud folder {folderName} is not in organization {itemId}.");

    private string? Prop(int itemId, string name) =>
        _db.ServiceItemProperties.Where(p => p.ItemID == itemId && p.PropertyName == name).Select(p => p.PropertyValue).FirstOrDefault();

    private void SetProp(int itemId, string name, string? value)
    {
        var row = _db.ServiceItemProperties.FirstOrDefault(p => p.ItemID == itemId && p.PropertyName == name);
        if (string.IsNullOrEmpty(value))
        {
            if (row != null) _db.ServiceItemProperties.Remove(row);
            return;
        }
        if (row == null)
            _db.ServiceItemProperties.Add(new ServiceItemPropertiesEntity { ItemID = itemId, PropertyName = name, PropertyValue = value });
        else
            row.PropertyValue = value;
    }

    private SystemFile ToFile(StorageSpaceFoldersEntity f, Org org, string? domain = null)
    {
        domain ??= UsersDomain(org.PackageId);
        var drive = Prop(org.ItemId, DriveProp + f.ID)?.Split('|');
        var share = Prop(org.ItemId, ShareProp + f.ID)?.Split('|');
        var relative = $"/{org.OrganizationId}/{f.Name}";
        return new SystemFile
        {
            Id = f.ID, Name = f.Name, FullName = f.Path, IsDirectory = true, UncPath = f.UncPath, Domain = domain,
            Url = string.IsNullOrEmpty(domain) ? relative : $"https://{domain}{relative}", RelativeUrl = relative,
            FRSMQuotaMB = (int)(f.FsrmQuotaSizeBytes / (1024 * 1024)), FsrmQuotaType = (QuotaType)f.FsrmQuotaType,
            LimitPercent = f.LimitPercent ?? 0, AdministratorEmail = f.AdministratorEmail, AccountID = f.AccountId ?? 0,
            PackageId = org.PackageId, Changed = f.UpdatedAt, DriveLetter = drive?[0], ResourceName = drive?.ElementAtOrDefault(1),
            FolderAbeStatus = share?[0] == "1", FolderEncryptDataAccessStatus = share?.ElementAtOrDefault(1) == "1",
        };
    }

    /// <summary>The used size from the host's quota, in MB (Size) and bytes; a host that can't be read leaves them 0.</summary>
    private void LoadUsage(SystemFile file, OperatingSystemProxy os)
    {
        try
        {
            var quota = os.GetQuotaOnFolder(file.FullName, "", "");
            file.Size = quota?.Usage ?? 0;
            file.SizeInBytes = quota?.UsageInBytes ?? 0;
        }
        catch (Exception)
        {
            // usage is optional on the pages that ask for it
        }
    }

    /// <summary>The ElraLia provider of a space on an ElraLia service and the file server of the path; none for a root of the cloud folders service.</summary>
    private (ElraLiaProxy Proxy, string FileServer)? ElraLiaOf(int storageSpaceId, string path)
    {
        var serviceId = (from sp in _db.StorageSpaces
                         join s in _db.Services on sp.ServiceId equals s.ServiceID
                         join p in _db.Providers on s.ProviderID equals p.ProviderID
                         join g in _db.ResourceGroups on p.GroupID equals g.GroupID
                         where sp.Id == storageSpaceId && g.GroupName == Base.Servers.ResourceGroups.ElraLia
                         select (int?)s.ServiceID).FirstOrDefault();
        return serviceId is int id ? (StorageSpaceDirectController.ServiceProxy(_db, id), ElraLiaController.FileServerOf(_db, id, path)) : null;
    }

    /// <summary>Sets the folder's quota: through the ElraLia provider (FSRM) of its space (ElraLiaOf), else the OS service.</summary>
    private void ApplyQuota(int packageId, (ElraLiaProxy Proxy, string FileServer)? elraLia, string path, int quotaMb, QuotaType type)
    {
        if (quotaMb <= 0 || type == QuotaType.NoQuota)
            return;
        if (elraLia is ({ } space, var fileServer))
            space.UpdateStorageSettings(fileServer, path, quotaMb * 1024L * 1024L, type);
        else
            OsProxy(packageId).SetQuotaLimitOnFolder(path, type, $"{quotaMb}MB", 0, "", "");
    }

    private static ResultObject Ok() => new() { IsSuccess = true };

    private static ResultObject Fail(string code, Exception? ex = null)
    {
        var r = new ResultObject { IsSuccess = false };
        r.AddError(code, ex!);
        return r;
    }

    // ---- permissions ----

    private static List<(string Account, string Access)> ParsePerms(string? value) =>
        (value ?? "").Split(';', StringSplitOptions.RemoveEmptyEntries).Select(p => p.Split('|'))
            .Select(p => (p[0], p.Length > 1 ? p[1] : ReadAccess)).ToList();

    private List<(string Account, string Access)> Perms(int itemId, int folderId) => ParsePerms(Prop(itemId, PermProp + folderId));

    private static bool CanWrite(string? access) => access != null && access.Contains("Write", StringComparison.OrdinalIgnoreCase);

    private ESPermission[] ToEsPermissions(int itemId, IEnumerable<(string Account, string Access)> perms)
    {
        var list = perms.ToList();
        var names = list.Select(p => p.Account).ToList();
        var accounts = _db.ExchangeAccounts.Where(a => a.ItemID == itemId && names.Contains(a.AccountName!)).ToList()
            .GroupBy(a => a.AccountName!, StringComparer.OrdinalIgnoreCase).ToDictionary(g => g.Key, g => g.First(), StringComparer.OrdinalIgnoreCase);
        return list.Select(p =>
        {
            var a = accounts.GetValueOrDefault(p.Account);
            var isGroup = a != null && GroupTypes.Contains(a.AccountType);
            return new ESPermission
            {
                Account = p.Account, Access = p.Access, AccessRights = p.Access, DisplayName = a?.DisplayName ?? p.Account,
                UserPrincipalName = a?.UserPrincipalName, IsGroup = isGroup, AccountID = a?.AccountID ?? 0,
                UserAccointId = isGroup ? null : a?.AccountID, GroupAccountId = isGroup ? a?.AccountID : null,
                IsAccountDeleted = a == null || a.AccountType == (int)ExchangeAccountType.DeletedUser,
                IsDomainAccountExists = a != null, IsDomainGroupAccountExists = isGroup, GroupType = isGroup ? "SecurityGroup" : null,
            };
        }).ToArray();
    }

    private static string HashOf(IEnumerable<(string Account, string Access)> perms) =>
        Convert.ToHexString(global::System.Security.Cryptography.SHA256.HashData(global::System.Text.Encoding.UTF8.GetBytes(
            string.Join(";", perms.OrderBy(p => p.Account, StringComparer.OrdinalIgnoreCase).Select(p => $"{p.Account}|{p.Access}")))));

    /// <summary>Records the folder's permissions and writes them to its ACL at the host.</summary>
    private void WritePerms(Org org, StorageSpaceFoldersEntity folder, IEnumerable<(string Account, string Access)> perms)
    {
        var list = perms.Where(p => !string.IsNullOrWhiteSpace(p.Account))
            .GroupBy(p => p.Account, StringComparer.OrdinalIgnoreCase).Select(g => (g.Key, g.Any(x => CanWrite(x.Access)) ? WriteAccess : ReadAccess)).ToList();
        SetProp(org.ItemId, PermProp + folder.ID, string.Join(";", list.Select(p => $"{p.Item1}|{p.Item2}")));
        folder.UpdatedAt = DateTime.UtcNow;
        _db.SaveChanges();
        PushAcl(org, folder, list);
    }

    /// <summary>The cloud folders provider of the service (the space's when none is named) and its WebDAV site.</summary>
    private (CynedexCloudFoldersProxy Proxy, string Domain) Cloud(int serviceId) =>
        (ServiceProxyFactory.GetServiceProxy<CynedexCloudFoldersProxy>(_db, serviceId), Os.ServiceSettings(_db, serviceId).GetValueOrDefault(UsersDomainSetting) ?? "");

    /// <summary>The organization's directory: the provider of its organizations service (none for an organization without one).</summary>
    private OrganizationsProxy? Directory(Org org) =>
        _db.ServiceItems.Where(i => i.ItemID == org.ItemId).Select(i => i.ServiceID).FirstOrDefault() is int id and > 0
            ? ServiceProxyFactory.GetServiceProxy<OrganizationsProxy>(_db, id) : null;

    /// <summary>Records the folder's drive map and writes it to the drive-map GPO; an empty letter removes it (the letter it had from the GPO).</summary>
    private void MapDrive(Org org, StorageSpaceFoldersEntity folder, string? letter, string? label)
    {
        letter = (letter ?? "").TrimEnd(':').ToUpperInvariant();
        var old = Prop(org.ItemId, DriveProp + folder.ID)?.Split('|')[0];
        SetProp(org.ItemId, DriveProp + folder.ID, letter.Length == 0 ? null : $"{letter}|{(string.IsNullOrWhiteSpace(label) ? folder.Name : label)}");
        var directory = Directory(org);
        if (!string.IsNullOrEmpty(old) && old != letter)
            directory?.DeleteMappedDrive(org.OrganizationId, old);
        if (letter.Length > 0)
            directory?.CreateMappedDrive(org.OrganizationId, letter, string.IsNullOrWhiteSpace(label) ? folder.Name : label, folder.UncPath ?? folder.Path);
    }

    /// <summary>Writes the folder's permissions (its owner's too) as its WebDAV rules: accounts as users, groups as roles.</summary>
    private void PushAcl(Org org, StorageSpaceFoldersEntity folder, List<(string Account, string Access)> list, int? cloudServiceId = null)
    {
        if (folder.AccountId is int owner)
        {
            var name = _db.ExchangeAccounts.Where(a => a.AccountID == owner).Select(a => a.AccountName).FirstOrDefault();
            if (name != null)
                list = list.Append((name, WriteAccess)).ToList();
        }
        var names = list.Select(p => p.Account).ToList();
        var groups = _db.ExchangeAccounts.Where(a => a.ItemID == org.ItemId && names.Contains(a.AccountName!) && GroupTypes.Contains(a.AccountType))
            .Select(a => a.AccountName!).ToList();
        var rules = list.Select(p => groups.Contains(p.Account, StringComparer.OrdinalIgnoreCase)
            ? new WebDavFolderRule { Roles = [p.Account], Write = CanWrite(p.Access) }
            : new WebDavFolderRule { Users = [p.Account], Write = CanWrite(p.Access) }).ToArray();
        var (cloud, domain) = Cloud(cloudServiceId ?? CloudServiceId(org.PackageId));
        if (!cloud.SetFolderWebDavRules(org.OrganizationId, folder.Name, domain, rules))
            throw new InvalidOperationException($"The WebDAV site '{domain}' of the cloud folders is not found.");
    }

    private EsPermissionsWithHash PermissionsOf(int itemId, string folderName, bool withMembers)
    {
        DemandOrg(itemId);
        var folder = DemandFolder(itemId, folderName);
        var perms = Perms(itemId, folder.ID);
        var result = ToEsPermissions(itemId, perms).ToList();
        if (withMembers)
        {
            // A group's members come from the organization service (the directory).
            var orgs = _services.GetService<IOrganizationController>();
            foreach (var g in result.Where(p => p.IsGroup && p.GroupAccountId != null).ToList())
            {
                try
                {
                    foreach (var m in orgs?.GetSecurityGroupGeneralSettings(itemId, g.GroupAccountId!.Value)?.MembersAccounts ?? [])
                        if (!result.Any(r => string.Equals(r.Account, m.AccountName, StringComparison.OrdinalIgnoreCase)))
                            result.Add(new ESPermission
                            {
                                Account = m.AccountName, DisplayName = m.DisplayName, UserPrincipalName = m.UserPrincipalName, Access = g.Access,
                                AccessRights = g.Access, AccountID = m.AccountId, UserAccointId = m.AccountId, GroupAccountId = g.GroupAccountId,
                                IsDomainAccountExists = true,
                            });
                }
                catch (Exception)
                {
                    // the group's own entry stays; its members are unknown while the directory can't be read
                }
            }
        }
        return new EsPermissionsWithHash { Permissions = result.ToArray(), Hash = HashOf(perms) };
    }

    // ---- access tokens and portal settings ----

    public int AddWebDavAccessToken(WebDavAccessToken webDavAccessToken)
    {
        var account = _db.ExchangeAccounts.FirstOrDefault(a => a.AccountID == webDavAccessToken.AccountId)
            ?? throw new InvalidOperationException($"Account {webDavAccessToken.AccountId} is not found.");
        var itemId = webDavAccessToken.ItemId > 0 ? webDavAccessToken.ItemId : account.ItemID;
        DemandOrg(itemId);
        var row = new WebDavAccessTokensEntity
        {
            AccessToken = webDavAccessToken.AccessToken == Guid.Empty ? Guid.NewGuid() : webDavAccessToken.AccessToken,
            AccountID = account.AccountID, ItemID = itemId, ExpirationDate = webDavAccessToken.ExpirationDate, FilePath = webDavAccessToken.FilePath ?? "",
        };
        _db.WebDavAccessTokens.Add(row);
        _db.SaveChanges();
        return row.ID;
    }

    public void DeleteExpiredWebDavAccessTokens()
    {
        var now = DateTime.UtcNow;
        _db.WebDavAccessTokens.RemoveRange(_db.WebDavAccessTokens.Where(t => t.ExpirationDate < now));
        _db.SaveChanges();
    }

    private WebDavAccessToken? ToToken(WebDavAccessTokensEntity? t) => t == null || !CanReachItem(t.ItemID) ? null : new WebDavAccessToken
    { Id = t.ID, AccessToken = t.AccessToken, AccountId = t.AccountID, ItemId = t.ItemID, ExpirationDate = t.ExpirationDate, FilePath = t.FilePath };

    private bool CanReachItem(int itemId) =>
        CanReach(_db.ServiceItems.Where(i => i.ItemID == itemId).Select(i => i.PackageID).FirstOrDefault());

    public WebDavAccessToken GetWebDavAccessTokenById(int id) => ToToken(_db.WebDavAccessTokens.FirstOrDefault(t => t.ID == id))!;

    /// <summary>Only a token that has not expired is found.</summary>
    public WebDavAccessToken GetWebDavAccessTokenByAccessToken(Guid accessToken)
    {
        var now = DateTime.UtcNow;
        return ToToken(_db.WebDavAccessTokens.FirstOrDefault(t => t.AccessToken == accessToken && t.ExpirationDate > now))!;
    }

    public string GetWebDavPortalUserSettingsByAccountId(int accountId)
    {
        DemandAccount(accountId);
        return _db.WebDavPortalUsersSettings.Where(s => s.AccountID == accountId).Select(s => s.Settings).FirstOrDefault()!;
    }

    public void UpdateWebDavPortalUserSettings(int accountId, string settings)
    {
        DemandAccount(accountId);
        var row = _db.WebDavPortalUsersSettings.FirstOrDefault(s => s.AccountID == accountId);
        if (row == null)
            _db.WebDavPortalUsersSettings.Add(new WebDavPortalUsersSettingsEntity { AccountID = accountId, Settings = settings });
        else
            row.Settings = settings;
        _db.SaveChanges();
    }

    private ExchangeAccountsEntity DemandAccount(int accountId)
    {
        var account = _db.ExchangeAccounts.FirstOrDefault(a => a.AccountID == accountId)
            ?? throw new InvalidOperationException($"Account {accountId} is not found.");
        DemandOrg(account.ItemID);
        return account;
    }

    public bool CheckFileServicesInstallation(int serviceId)
    {
        if (!_security.IsAdministrator)
            throw new UnauthorizedAccessException("Only an administrator checks a server's file services.");
        return ServiceProxyFactory.GetServiceProxy<CynedexCloudFoldersProxy>(_db, serviceId).CheckFileServicesInstallation();
    }

    public bool CheckUsersDomainExists(int itemId) => !string.IsNullOrWhiteSpace(UsersDomain(DemandOrg(itemId).PackageId));

    // ---- shared folders ----

    public SystemFile GetEnterpriseFolder(int itemId, string folderName)
    {
        var org = DemandOrg(itemId);
        var f = FindFolder(itemId, folderName);
        return f == null ? null! : ToFile(f, org);
    }

    public SystemFile GetEnterpriseFolderV2(int itemId, string folderName, bool loadMappedDriveInfo, bool loadUsages, bool loadRules)
    {
        var org = DemandOrg(itemId);
        var f = FindFolder(itemId, folderName);
        if (f == null)
            return null!;
        var file = ToFile(f, org);
        if (loadUsages)
            LoadUsage(file, OsProxy(org.PackageId));
        if (!loadMappedDriveInfo)
            file.DriveLetter = null!;
        if (loadRules)
            file.Rules = Perms(itemId, f.ID).Select(p => new WebDavFolderRule { Users = [p.Account], Write = CanWrite(p.Access) }).ToArray();
        return file;
    }

    public SystemFile GetEnterpriseFolderWithExtraData(int itemId, string folderName, bool loadDriveMapInfo) =>
        GetEnterpriseFolderV2(itemId, folderName, loadDriveMapInfo, true, true);

    public FolderStats GetEnterpriseFolderStats(int itemId, string folderName)
    {
        var org = DemandOrg(itemId);
        return Stats(OsProxy(org.PackageId), DemandFolder(itemId, folderName).Path);
    }

    private static FolderStats Stats(OperatingSystemProxy os, string path)
    {
        var files = os.GetFilesRecursive(path, "") ?? [];
        return new FolderStats { FilesCount = files.Count(f => !f.IsDirectory), SizeInBytes = files.Where(f => !f.IsDirectory).Sum(f => f.SizeInBytes > 0 ? f.SizeInBytes : f.Size) };
    }

    public int GetEnterpriseFolderFilesCount(int itemId, string folderName) => GetEnterpriseFolderStats(itemId, folderName).FilesCount;

    public ResultObject CreateEnterpriseFolder(int itemId, string folderName, int quota, QuotaType quotaType, bool addDefaultGroup, string driveLetter) =>
        CreateFolder(itemId, null, folderName, quota, quotaType, addDefaultGroup, driveLetter);

    private ResultObject CreateFolder(int itemId, int? accountId, string folderName, int quota, QuotaType quotaType, bool addDefaultGroup, string? driveLetter)
    {
        var org = DemandOrg(itemId);
        try
        {
            CheckName(folderName);
        }
        catch (ArgumentException ex)
        {
            return Fail("ENTERPRISE_STORAGE_FOLDER_NAME_INVALID", ex);
        }
        if (Folders(itemId).Any(f => f.Name == folderName))
            return Fail("ENTERPRISE_STORAGE_FOLDER_EXISTS");
        try
        {
            var root = Root(itemId, org.PackageId);
            var path = Combine(root.Path!, org.OrganizationId, folderName);
            var elraLia = ElraLiaOf(root.Id, path);
            if (elraLia is ({ } space, var fileServer))
                space.CreateFolder(fileServer, path);
            else
            {
                var os = OsProxy(org.PackageId);
                if (!os.DirectoryExists(path))
                    os.CreateDirectory(path);
            }
            ApplyQuota(org.PackageId, elraLia, path, quota, quotaType);
            var domain = UsersDomain(org.PackageId);
            var folder = new StorageSpaceFoldersEntity
            {
                Name = folderName, StorageSpaceId = root.Id, Path = path, ItemId = itemId, AccountId = accountId,
                FolderType = accountId == null ? SharedFolder : PersonalFolder, Domain = domain, AdministratorEmail = "",
                UncPath = path, FsrmQuotaType = (int)quotaType, FsrmQuotaSizeBytes = Math.Max(quota, 0) * 1024L * 1024L, UpdatedAt = DateTime.UtcNow,
            };
            _db.StorageSpaceFolders.Add(folder);
            _db.SaveChanges();
            if (!string.IsNullOrWhiteSpace(driveLetter))
                MapDrive(org, folder, driveLetter, folderName);
            var perms = new List<(string, string)>();
            if (addDefaultGroup)
            {
                var group = Os.ServiceSettings(_db, CloudServiceId(org.PackageId)).GetValueOrDefault(GroupSetting);
                group = string.IsNullOrWhiteSpace(group)
                    ? _db.ExchangeAccounts.Where(a => a.ItemID == itemId && a.AccountType == (int)ExchangeAccountType.DefaultSecurityGroup).Select(a => a.AccountName).FirstOrDefault()
                    : group;
                if (!string.IsNullOrWhiteSpace(group))
                    perms.Add((group!, WriteAccess));
            }
            WritePerms(org, folder, perms);
            // The personal folder page maps its drive to the path that this answers.
            return new ResultObject { IsSuccess = true, AdditionalInfo = folder.UncPath };
        }
        catch (Exception ex) when (ex is not UnauthorizedAccessException)
        {
            return Fail("ENTERPRISE_STORAGE_CREATE_CLOUD_FOLDER", ex);
        }
    }

    public ResultObject DeleteEnterpriseFolder(int itemId, string folderName)
    {
        var org = DemandOrg(itemId);
        var folder = FindFolder(itemId, folderName);
        if (folder == null)
            return Fail("ENTERPRISE_STORAGE_FOLDER_NOT_FOUND");
        try
        {
            var os = OsProxy(org.PackageId);
            if (os.DirectoryExists(folder.Path))
                os.DeleteDirectoryRecursive(folder.Path);
            var (cloud, domain) = Cloud(CloudServiceId(org.PackageId));
            cloud.DeleteAllWebDavRules(org.OrganizationId, folder.Name, domain);
            MapDrive(org, folder, null, null);
            Forget(org, folder);
            return Ok();
        }
        catch (Exception ex) when (ex is not UnauthorizedAccessException)
        {
            return Fail("ENTERPRISE_STORAGE_DELETE_CLOUD_FOLDER", ex);
        }
    }

    private void Forget(Org org, StorageSpaceFoldersEntity folder)
    {
        foreach (var p in new[] { PermProp, DriveProp, ShareProp, BrowseProp })
            SetProp(org.ItemId, p + folder.ID, null);
        _db.EnterpriseFoldersOwaPermissions.RemoveRange(_db.EnterpriseFoldersOwaPermissions.Where(o => o.FolderID == folder.ID));
        _db.StorageMigrationFolders.RemoveRange(_db.StorageMigrationFolders.Where(m => m.FolderId == folder.ID));
        _db.StorageSpaceFolders.Remove(folder);
        _db.SaveChanges();
    }

    public SystemFile RenameEnterpriseFolder(int itemId, string oldName, string newName)
    {
        var org = DemandOrg(itemId);
        CheckName(newName);
        var folder = DemandFolder(itemId, oldName);
        if (Folders(itemId).Any(f => f.Name == newName && f.ID != folder.ID))
            throw new InvalidOperationException($"Organization {itemId} has a cloud folder {newName} already.");
        var parent = folder.Path[..Math.Max(folder.Path.LastIndexOfAny(['\\', '/']), 0)];
        var path = Combine(parent, newName);
        var (cloud, domain) = Cloud(CloudServiceId(org.PackageId));
        cloud.MoveFolder(folder.Path, path);
        cloud.DeleteAllWebDavRules(org.OrganizationId, oldName, domain);
        Directory(org)?.ChangeDriveMapFolderPath(org.OrganizationId, folder.UncPath ?? folder.Path, path);
        folder.Name = newName;
        folder.Path = path;
        folder.UncPath = path;
        folder.UpdatedAt = DateTime.UtcNow;
        _db.SaveChanges();
        PushAcl(org, folder, Perms(itemId, folder.ID));
        return ToFile(folder, org);
    }

    public EsPermissionsWithHash GetEnterpriseFolderPermissions(int itemId, string folderName) => PermissionsOf(itemId, folderName, false);

    public EsPermissionsWithHash GetEnterpriseFolderPermissionsWithMembers(int itemId, string folderName) => PermissionsOf(itemId, folderName, true);

    /// <summary>Refused when the permissions were changed since the caller read them (the hash it sends differs).</summary>
    public ResultObject SetEnterpriseFolderPermissionSettings(int itemId, string folderName, EsPermissionsWithHash folderPermissions)
    {
        var org = DemandOrg(itemId);
        var folder = FindFolder(itemId, folderName);
        if (folder == null)
            return Fail("ENTERPRISE_STORAGE_FOLDER_NOT_FOUND");
        if (!string.IsNullOrEmpty(folderPermissions?.Hash) && folderPermissions.Hash != HashOf(Perms(itemId, folder.ID)))
            return Fail("ENTERPRISE_STORAGE_PERMISSIONS_CHANGED");
        try
        {
            WritePerms(org, folder, (folderPermissions?.Permissions ?? []).Select(p => (p.Account, p.Access ?? p.AccessRights ?? ReadAccess)));
            // The folder's drive maps reach the accounts that get access.
            var names = Perms(itemId, folder.ID).Select(p => p.Account).ToList();
            Directory(org)?.SetDriveMapsTargetingFilter(org.OrganizationId, _db.ExchangeAccounts.Where(a => a.ItemID == itemId && names.Contains(a.AccountName!))
                .Select(a => new ExchangeAccount { AccountName = a.AccountName, SamAccountName = a.SamAccountName }).ToArray(), folder.Name);
            return Ok();
        }
        catch (Exception ex) when (ex is not UnauthorizedAccessException)
        {
            return Fail("ENTERPRISE_STORAGE_SET_PERMISSIONS", ex);
        }
    }

    public void SetEnterpriseFolderPermissionSettingsBackground(int itemId, string folderName, EsPermissionsWithHash folderPermissions)
    {
        var result = SetEnterpriseFolderPermissionSettings(itemId, folderName, folderPermissions);
        if (result.IsSuccess)
            return;
        // The user who saved the permissions is told that they were not set.
        Users.UserTaskLetter.Send(_db, _services.GetRequiredService<System.ISystemController>(), _services.GetRequiredService<Tasks.ITaskManager>(), _security.UserId,
            "FaultSetFolderPermissionsLetter", $"The permissions of the folder {folderName} were not set", ["Folder", "Error"], [[folderName, string.Join(", ", result.ErrorCodes)]],
            new Dictionary<string, string?> { ["Folder"] = folderName });
        throw new InvalidOperationException(string.Join(", ", result.ErrorCodes));
    }

    public ResultObject RemoveSharedFoldersAccess(int itemId, string[] selectedFolders, string accountName)
    {
        var org = DemandOrg(itemId);
        var result = Ok();
        foreach (var name in selectedFolders ?? [])
        {
            var folder = FindFolder(itemId, name);
            if (folder == null)
            {
                result.AddError("ENTERPRISE_STORAGE_FOLDER_NOT_FOUND");
                continue;
            }
            try
            {
                WritePerms(org, folder, Perms(itemId, folder.ID).Where(p => !string.Equals(p.Account, accountName, StringComparison.OrdinalIgnoreCase)));
            }
            catch (Exception ex) when (ex is not UnauthorizedAccessException)
            {
                result.AddError("ENTERPRISE_STORAGE_SET_PERMISSIONS", ex);
            }
        }
        result.IsSuccess = result.ErrorCodes.Count == 0;
        return result;
    }

    /// <summary>Writes the recorded permissions to the host's ACL again.</summary>
    public void FixFolderPermissions(int itemId, string folderName)
    {
        var org = DemandOrg(itemId);
        var folder = DemandFolder(itemId, folderName);
        PushAcl(org, folder, Perms(itemId, folder.ID));
    }

    public void FixFolderPermissionsBackground(int itemId, string folderName) => FixFolderPermissions(itemId, folderName);

    public void FixFoldersPermissions(int itemId)
    {
        var org = DemandOrg(itemId);
        foreach (var folder in Folders(itemId).ToList())
            PushAcl(org, folder, Perms(itemId, folder.ID));
    }

    public void SetEsFolderShareSettings(int itemId, string folderName, bool abeIsEnabled, bool edaIsEnabled)
    {
        DemandOrg(itemId);
        var folder = DemandFolder(itemId, folderName);
        if (ElraLiaOf(folder.StorageSpaceId, folder.Path) is ({ } elraLia, var fileServer))
        {
            elraLia.ShareSetAbeState(fileServer, folder.Path, abeIsEnabled);
            elraLia.ShareSetEncyptDataAccess(fileServer, folder.Path, edaIsEnabled);
        }
        SetProp(itemId, ShareProp + folder.ID, $"{(abeIsEnabled ? 1 : 0)}|{(edaIsEnabled ? 1 : 0)}");
        _db.SaveChanges();
    }

    public void SetEnterpriseFolderGeneralSettings(int itemId, SystemFile folder, bool directoyBrowsingEnabled, int quota, QuotaType quotaType, string driveLetter)
    {
        var org = DemandOrg(itemId);
        var row = (folder.Id > 0 ? Folders(itemId).FirstOrDefault(f => f.ID == folder.Id) : null) ?? DemandFolder(itemId, folder.Name);
        ApplyQuota(org.PackageId, ElraLiaOf(row.StorageSpaceId, row.Path), row.Path, quota, quotaType);
        row.FsrmQuotaType = (int)quotaType;
        row.FsrmQuotaSizeBytes = Math.Max(quota, 0) * 1024L * 1024L;
        row.UpdatedAt = DateTime.UtcNow;
        SetProp(itemId, BrowseProp + row.ID, directoyBrowsingEnabled ? "1" : null);
        if (driveLetter != null)
            MapDrive(org, row, driveLetter, row.Name);
        _db.SaveChanges();
    }

    public SystemFilesPaged GetEnterpriseFoldersPaged(int itemId, bool loadUsagesData, bool loadMappedDrives, int personalFolderAccountId, string filterValue, string sortColumn, int startRow, int maximumRows, bool getWebDavRules)
    {
        var org = DemandOrg(itemId);
        var q = Folders(itemId).Where(f => (f.FolderType ?? SharedFolder) == SharedFolder || (personalFolderAccountId > 0 && f.AccountId == personalFolderAccountId));
        // The pages send the filter as a LIKE pattern ("%%" for none, "%text%").
        filterValue = filterValue?.Trim('%');
        if (!string.IsNullOrWhiteSpace(filterValue))
            q = q.Where(f => f.Name.Contains(filterValue));
        q = (sortColumn ?? "").Contains("DESC", StringComparison.OrdinalIgnoreCase) ? q.OrderByDescending(f => f.Name) : q.OrderBy(f => f.Name);
        var count = q.Count();
        var page = q.Skip(Math.Max(startRow, 0)).Take(maximumRows > 0 ? maximumRows : int.MaxValue).ToList();
        var domain = UsersDomain(org.PackageId);
        var files = page.Select(f => ToFile(f, org, domain)).ToArray();
        if (loadUsagesData && files.Length > 0)
        {
            var os = OsProxy(org.PackageId);
            foreach (var f in files) LoadUsage(f, os);
        }
        var cloud = getWebDavRules && files.Length > 0 ? Cloud(CloudServiceId(org.PackageId)) : default;
        foreach (var f in files)
        {
            if (!loadMappedDrives) f.DriveLetter = null!;
            if (getWebDavRules)
                f.Rules = cloud.Proxy.GetFolderWebDavRules(org.OrganizationId, f.Name, cloud.Domain);
        }
        return new SystemFilesPaged { RecordsCount = count, PageItems = files };
    }

    public List<SystemFile> GetEnterpriseSharedFoldersFast(int itemId, bool getWebDavRules) =>
        GetEnterpriseFoldersPaged(itemId, false, true, 0, "", "", 0, int.MaxValue, getWebDavRules).PageItems.ToList();

    public SystemFile[] GetNotMappedEnterpriseFolders(int itemId) =>
        GetEnterpriseSharedFoldersFast(itemId, false).Where(f => string.IsNullOrEmpty(f.DriveLetter)).ToArray();

    // ---- accounts ----

    private List<ExchangeAccount> SearchAccounts(int itemId, string filterColumn, string filterValue, string sortColumn)
    {
        DemandOrg(itemId);
        var types = UserTypes.Concat(GroupTypes).ToArray();
        var q = _db.ExchangeAccounts.Where(a => a.ItemID == itemId && types.Contains(a.AccountType));
        q = sortColumn == "PrimaryEmailAddress" ? q.OrderBy(a => a.PrimaryEmailAddress) : q.OrderBy(a => a.DisplayName);
        // The filter value is a LIKE pattern: the pickers ask for all with "%".
        return q.AsEnumerable().Where(a => (filterColumn ?? "") switch
        {
            "PrimaryEmailAddress" => Rows.Like(a.PrimaryEmailAddress, filterValue),
            "AccountName" => Rows.Like(a.AccountName, filterValue),
            _ => Rows.Like(a.DisplayName, filterValue) || Rows.Like(a.PrimaryEmailAddress, filterValue),
        }).Select(a => new ExchangeAccount
        {
            AccountId = a.AccountID, ItemId = a.ItemID, AccountType = (ExchangeAccountType)a.AccountType, AccountName = a.AccountName,
            DisplayName = a.DisplayName, PrimaryEmailAddress = a.PrimaryEmailAddress, UserPrincipalName = a.UserPrincipalName,
        }).ToList();
    }

    public List<ExchangeAccount> SearchESAccounts(int itemId, string filterColumn, string filterValue, string sortColumn) =>
        SearchAccounts(itemId, filterColumn, filterValue, sortColumn);

    /// <summary>The accounts named in some folder's permissions.</summary>
    public List<ExchangeAccount> SearchESAccountsWithPermissions(int itemId, string filterColumn, string filterValue, string sortColumn)
    {
        var named = _db.ServiceItemProperties.Where(p => p.ItemID == itemId && p.PropertyName.StartsWith(PermProp)).Select(p => p.PropertyValue).AsEnumerable()
            .SelectMany(v => ParsePerms(v).Select(p => p.Account)).ToHashSet(StringComparer.OrdinalIgnoreCase);
        return SearchAccounts(itemId, filterColumn, filterValue, sortColumn).Where(a => named.Contains(a.AccountName)).ToList();
    }

    // ---- a user's folders (WebDavPortal) ----

    private ExchangeAccountsEntity? AccountByLogin(string login)
    {
        if (string.IsNullOrWhiteSpace(login))
            return null;
        var account = _db.ExchangeAccounts.FirstOrDefault(a => UserTypes.Contains(a.AccountType)
            && (a.UserPrincipalName == login || a.PrimaryEmailAddress == login || a.AccountName == login));
        if (account != null && !CanReachItem(account.ItemID))
            throw new UnauthorizedAccessException($"The caller may not reach the folders of {login}.");
        return account;
    }

    /// <summary>The account's groups from the organization service; none while the directory can't be read.</summary>
    private HashSet<string> GroupsOf(ExchangeAccountsEntity account)
    {
        try
        {
            var groups = _services.GetService<IOrganizationController>()?.GetSecurityGroupsByMemberFast(account.ItemID, account.AccountID) ?? [];
            return groups.Select(g => g.AccountName).Where(n => n != null).ToHashSet(StringComparer.OrdinalIgnoreCase);
        }
        catch (Exception)
        {
            return new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        }
    }

    /// <summary>The folders the account reaches with their access: its personal folder (read-write) and the shared ones its permissions name.</summary>
    private List<(StorageSpaceFoldersEntity Folder, string Access)> Reachable(ExchangeAccountsEntity account)
    {
        var names = GroupsOf(account);
        names.Add(account.AccountName ?? "");
        var result = new List<(StorageSpaceFoldersEntity, string)>();
        foreach (var f in Folders(account.ItemID).OrderBy(f => f.Name).ToList())
        {
            if (f.AccountId == account.AccountID)
            {
                result.Add((f, WriteAccess));
                continue;
            }
            if ((f.FolderType ?? SharedFolder) != SharedFolder)
                continue;
            var mine = Perms(account.ItemID, f.ID).Where(p => names.Contains(p.Account)).ToList();
            if (mine.Count > 0)
                result.Add((f, mine.Any(p => CanWrite(p.Access)) ? WriteAccess : ReadAccess));
        }
        return result;
    }

    private Org OrgOf(ExchangeAccountsEntity account)
    {
        var orgId = _db.ExchangeOrganizations.Where(o => o.ItemID == account.ItemID).Select(o => o.OrganizationID).FirstOrDefault() ?? "";
        var packageId = _db.ServiceItems.Where(i => i.ItemID == account.ItemID).Select(i => i.PackageID).FirstOrDefault() ?? 0;
        return new Org(account.ItemID, packageId, orgId);
    }

    public List<SystemFile> GetUserFolders(string login, bool onlyMappedDriveFolders) =>
        GetUserFoldersWithErrors(login, onlyMappedDriveFolders, [], false).Folders;

    public bool HasAnyFolderAssigned(string login)
    {
        var account = AccountByLogin(login);
        return account != null && Reachable(account).Count > 0;
    }

    /// <summary>
    /// With only mapped-drive folders asked, the folders that have a drive map or whose URL is among the caller's
    /// mapped drives; a folder whose usage can't be read from the host is listed among the errors.
    /// </summary>
    public UserFoldersOutcome GetUserFoldersWithErrors(string login, bool onlyMappedDriveFolders, string[] mappedDrivesUrls, bool throwOnError)
    {
        var outcome = new UserFoldersOutcome { Folders = [], Errors = [] };
        var account = AccountByLogin(login);
        if (account == null)
            return outcome;
        var org = OrgOf(account);
        var domain = UsersDomain(org.PackageId);
        OperatingSystemProxy? os = null;
        foreach (var (folder, access) in Reachable(account))
        {
            var file = ToFile(folder, org, domain);
            file.RuleAccess = access;
            if (onlyMappedDriveFolders && string.IsNullOrEmpty(file.DriveLetter) && folder.AccountId != account.AccountID
                && !(mappedDrivesUrls ?? []).Any(u => string.Equals(u?.TrimEnd('/'), file.Url, StringComparison.OrdinalIgnoreCase)))
                continue;
            try
            {
                os ??= OsProxy(org.PackageId);
                var quota = os.GetQuotaOnFolder(file.FullName, "", "");
                file.Size = quota?.Usage ?? 0;
                file.SizeInBytes = quota?.UsageInBytes ?? 0;
            }
            catch (Exception) when (!throwOnError)
            {
                outcome.Errors.Add(file);
            }
            outcome.Folders.Add(file);
        }
        return outcome;
    }

    /// <summary>
    /// A path of the WebDavPortal ("Folder/sub/file", optionally led by the organization's id) as the folder it lies
    /// in, the user's access to it and the full path at the host.
    /// </summary>
    private (Org Org, StorageSpaceFoldersEntity Folder, string Access, string FullPath, string Relative, OperatingSystemProxy Os) Resolve(string login, string path, bool write)
    {
        var account = AccountByLogin(login) ?? throw new UnauthorizedAccessException($"{login} is not an organization user.");
        var org = OrgOf(account);
        var parts = (path ?? "").Replace('\\', '/').Split('/', StringSplitOptions.RemoveEmptyEntries).ToList();
        if (parts.Count > 0 && string.Equals(parts[0], org.OrganizationId, StringComparison.OrdinalIgnoreCase))
            parts.RemoveAt(0);
        if (parts.Count == 0 || parts.Any(p => p == ".." || p == "."))
            throw new ArgumentException($"'{path}' names no cloud folder.");
        var (folder, access) = Reachable(account).FirstOrDefault(r => string.Equals(r.Folder.Name, parts[0], StringComparison.OrdinalIgnoreCase));
        if (folder == null)
            throw new UnauthorizedAccessException($"{login} has no access to the cloud folder {parts[0]}.");
        if (write && !CanWrite(access))
            throw new UnauthorizedAccessException($"{login} may only read the cloud folder {folder.Name}.");
        var relative = string.Join('/', parts.Skip(1));
        return (org, folder, access, Combine(folder.Path, relative), relative, OsProxy(org.PackageId));
    }

    private SystemFile WithUrl(SystemFile file, Org org, StorageSpaceFoldersEntity folder, string parentRelative)
    {
        var folderUrl = ToFile(folder, org).Url;
        file.RelativeUrl = string.Join('/', new[] { $"/{org.OrganizationId}/{folder.Name}", parentRelative, file.Name }.Where(s => !string.IsNullOrEmpty(s)));
        file.Url = string.Join('/', new[] { folderUrl, parentRelative, file.Name }.Where(s => !string.IsNullOrEmpty(s)));
        return file;
    }

    public SystemFile[] GetFolderChildItems(string login, string path)
    {
        var r = Resolve(login, path, false);
        return (r.Os.GetFiles(r.FullPath) ?? []).Select(f => WithUrl(f, r.Org, r.Folder, r.Relative)).ToArray();
    }

    public void UploadFile(string login, string path, byte[] bytes)
    {
        var r = Resolve(login, path, true);
        if (r.Relative.Length == 0)
            throw new ArgumentException("A file is uploaded into a cloud folder, not in its place.");
        r.Os.UpdateFileBinaryContent(r.FullPath, bytes ?? []);
    }

    public byte[] GetFileBytes(string login, string path)
    {
        var r = Resolve(login, path, false);
        return r.Os.GetFileBinaryContent(r.FullPath);
    }

    public bool FileExist(string login, string path)
    {
        var r = Resolve(login, path, false);
        return r.Os.FileExists(r.FullPath) || r.Os.DirectoryExists(r.FullPath);
    }

    public SystemFile GetFile(string login, string path)
    {
        var r = Resolve(login, path, false);
        var file = r.Os.GetFile(r.FullPath);
        if (file == null)
            return null!;
        var parent = r.Relative.Contains('/') ? r.Relative[..r.Relative.LastIndexOf('/')] : "";
        return WithUrl(file, r.Org, r.Folder, parent);
    }

    /// <summary>Deletes a file or folder inside a cloud folder; the cloud folder itself goes through DeleteEnterpriseFolder.</summary>
    public void DeleteItem(string login, string path)
    {
        var r = Resolve(login, path, true);
        if (r.Relative.Length == 0)
            throw new UnauthorizedAccessException("A cloud folder is deleted from its organization, not by a user.");
        if (r.Os.DirectoryExists(r.FullPath))
            r.Os.DeleteDirectoryRecursive(r.FullPath);
        else
            r.Os.DeleteFile(r.FullPath);
    }

    public void CreateSubFolder(string login, string path)
    {
        var r = Resolve(login, path, true);
        if (r.Relative.Length == 0)
            throw new ArgumentException($"'{path}' names a cloud folder, which a user does not make.");
        r.Os.CreateDirectory(r.FullPath);
    }

    public void RenameItem(string login, string path, string newName)
    {
        CheckName(newName);
        var r = Resolve(login, path, true);
        if (r.Relative.Length == 0)
            throw new UnauthorizedAccessException("A cloud folder is renamed by its organization, not by a user.");
        var parent = r.FullPath[..r.FullPath.LastIndexOfAny(['\\', '/'])];
        r.Os.MoveFile(r.FullPath, Combine(parent, newName));
    }

    /// <summary>Files whose name matches the text (a "*" pattern or a part of the name) in the named cloud folders that the user reaches.</summary>
    public SystemFile[] SearchFiles(int itemId, string[] searchPaths, string searchText, string userPrincipalName, bool recursive)
    {
        var org = DemandOrg(itemId);
        var account = AccountByLogin(userPrincipalName);
        var reachable = account == null || account.ItemID != itemId ? [] : Reachable(account);
        var pattern = string.IsNullOrWhiteSpace(searchText) ? "*" : searchText.Contains('*') || searchText.Contains('?') ? searchText : $"*{searchText}*";
        var os = OsProxy(org.PackageId);
        var result = new List<SystemFile>();
        foreach (var searchPath in (searchPaths ?? []).Where(p => !string.IsNullOrWhiteSpace(p)).Distinct())
        {
            var parts = searchPath.Replace('\\', '/').Split('/', StringSplitOptions.RemoveEmptyEntries).ToList();
            if (parts.Count > 0 && string.Equals(parts[0], org.OrganizationId, StringComparison.OrdinalIgnoreCase))
                parts.RemoveAt(0);
            if (parts.Count == 0)
                continue;
            var folder = reachable.FirstOrDefault(r => string.Equals(r.Folder.Name, parts[0], StringComparison.OrdinalIgnoreCase)).Folder;
            if (folder == null)
                continue;
            var relative = string.Join('/', parts.Skip(1));
            var start = Combine(folder.Path, relative);
            var found = recursive ? os.GetFilesRecursiveByPattern(start, "", pattern) ?? [] : (os.GetFiles(start) ?? []).Where(f => Like(f.Name, pattern)).ToArray();
            foreach (var f in found)
            {
                var full = f.FullName ?? Combine(start, f.Name);
                var inside = full.StartsWith(folder.Path, StringComparison.OrdinalIgnoreCase) ? full[folder.Path.Length..].Replace('\\', '/').Trim('/') : f.Name;
                var parent = inside.Contains('/') ? inside[..inside.LastIndexOf('/')] : "";
                result.Add(WithUrl(f, org, folder, parent));
            }
        }
        return result.ToArray();
    }

    private static bool Like(string name, string pattern) =>
        global::System.Text.RegularExpressions.Regex.IsMatch(name ?? "", "^" + global::System.Text.RegularExpressions.Regex.Escape(pattern).Replace("\\*", ".*").Replace("\\?", ".") + "$",
            global::System.Text.RegularExpressions.RegexOptions.IgnoreCase);

    // ---- personal folders ----

    private StorageSpaceFoldersEntity? PersonalOf(int itemId, int accountId) =>
        Folders(itemId).FirstOrDefault(f => f.AccountId == accountId && f.FolderType == PersonalFolder);

    public ResultObject CreatePersonalFolder(int itemId, int accountId, string folderName, int quota, QuotaType quotaType)
    {
        DemandOrg(itemId);
        if (!_db.ExchangeAccounts.Any(a => a.AccountID == accountId && a.ItemID == itemId))
            return Fail("ENTERPRISE_STORAGE_ACCOUNT_NOT_FOUND");
        if (PersonalOf(itemId, accountId) != null)
            return Fail("ENTERPRISE_STORAGE_PERSONAL_FOLDER_EXISTS");
        return CreateFolder(itemId, accountId, folderName, quota, quotaType, false, null);
    }

    public ResultObject DeletePersonalFolder(int itemId, int accountId, string folderName)
    {
        DemandOrg(itemId);
        var folder = PersonalOf(itemId, accountId);
        return folder == null || (!string.IsNullOrEmpty(folderName) && folder.Name != folderName)
            ? Fail("ENTERPRISE_STORAGE_FOLDER_NOT_FOUND")
            : DeleteEnterpriseFolder(itemId, folder.Name);
    }

    public SystemFile GetPersonalFolder(int itemId, int accountId, bool loadUsage)
    {
        var org = DemandOrg(itemId);
        var folder = PersonalOf(itemId, accountId);
        if (folder == null)
            return null!;
        var file = ToFile(folder, org);
        if (loadUsage)
            LoadUsage(file, OsProxy(org.PackageId));
        return file;
    }

    public FolderStats GetPersonalFolderStats(int itemId, int accountId)
    {
        var org = DemandOrg(itemId);
        var folder = PersonalOf(itemId, accountId);
        return folder == null ? new FolderStats() : Stats(OsProxy(org.PackageId), folder.Path);
    }

    public SystemFilesPaged GetPersonalFoldersPaged(int itemId, string filterValue, string sortColumn, int startRow, int maximumRows, bool loadUsage)
    {
        var org = DemandOrg(itemId);
        var q = Folders(itemId).Where(f => f.FolderType == PersonalFolder);
        filterValue = filterValue?.Trim('%');
        if (!string.IsNullOrWhiteSpace(filterValue))
            q = q.Where(f => f.Name.Contains(filterValue) || f.Account.DisplayName!.Contains(filterValue));
        q = (sortColumn ?? "").Contains("DESC", StringComparison.OrdinalIgnoreCase) ? q.OrderByDescending(f => f.Name) : q.OrderBy(f => f.Name);
        var count = q.Count();
        var files = q.Skip(Math.Max(startRow, 0)).Take(maximumRows > 0 ? maximumRows : int.MaxValue).ToList().Select(f => ToFile(f, org)).ToArray();
        if (loadUsage && files.Length > 0)
        {
            var os = OsProxy(org.PackageId);
            foreach (var f in files) LoadUsage(f, os);
        }
        return new SystemFilesPaged { RecordsCount = count, PageItems = files };
    }

    /// <summary>Makes a shared folder the account's personal folder, renamed when a new name is given.</summary>
    public ResultObject SetFolderAsPersonal(int itemId, int accountId, string sourceFolderName, string personalFolderName)
    {
        var org = DemandOrg(itemId);
        var folder = FindFolder(itemId, sourceFolderName);
        if (folder == null)
            return Fail("ENTERPRISE_STORAGE_FOLDER_NOT_FOUND");
        if (PersonalOf(itemId, accountId) != null)
            return Fail("ENTERPRISE_STORAGE_PERSONAL_FOLDER_EXISTS");
        try
        {
            if (!string.IsNullOrWhiteSpace(personalFolderName) && personalFolderName != folder.Name)
                RenameEnterpriseFolder(itemId, folder.Name, personalFolderName);
            folder.AccountId = accountId;
            folder.FolderType = PersonalFolder;
            _db.SaveChanges();
            WritePerms(org, folder, []);
            return Ok();
        }
        catch (Exception ex) when (ex is not UnauthorizedAccessException)
        {
            return Fail("ENTERPRISE_STORAGE_SET_PERSONAL_FOLDER", ex);
        }
    }

    /// <summary>Gives the personal folder to another account of the organization (newAccountId is its id).</summary>
    public ResultObject ReassignPersonalFolderPermissions(int itemId, string driveLetter, SystemFile folder, int accountId, string newAccountId)
    {
        var org = DemandOrg(itemId);
        if (!int.TryParse(newAccountId, out var target) || !_db.ExchangeAccounts.Any(a => a.AccountID == target && a.ItemID == itemId))
            return Fail("ENTERPRISE_STORAGE_ACCOUNT_NOT_FOUND");
        var row = PersonalOf(itemId, accountId) ?? (folder?.Id > 0 ? Folders(itemId).FirstOrDefault(f => f.ID == folder.Id) : null);
        if (row == null)
            return Fail("ENTERPRISE_STORAGE_FOLDER_NOT_FOUND");
        if (PersonalOf(itemId, target) != null)
            return Fail("ENTERPRISE_STORAGE_PERSONAL_FOLDER_EXISTS");
        try
        {
            row.AccountId = target;
            row.FolderType = PersonalFolder;
            if (!string.IsNullOrWhiteSpace(driveLetter))
                SetProp(itemId, DriveProp + row.ID, $"{driveLetter.TrimEnd(':').ToUpperInvariant()}|{row.Name}");
            _db.SaveChanges();
            WritePerms(org, row, Perms(itemId, row.ID));
            return Ok();
        }
        catch (Exception ex) when (ex is not UnauthorizedAccessException)
        {
            return Fail("ENTERPRISE_STORAGE_SET_PERMISSIONS", ex);
        }
    }

    private StorageSpaceFoldersEntity DemandFolderById(int folderId, out Org org)
    {
        var folder = _db.StorageSpaceFolders.FirstOrDefault(f => f.ID == folderId && f.ItemId != null)
            ?? throw new InvalidOperationException($"Cloud folder {folderId} is not found.");
        org = DemandOrg(folder.ItemId!.Value);
        return folder;
    }

    /// <summary>Takes the personal folder from its account and makes it a shared folder (the files stay).</summary>
    public void DetachFolder(int folderId)
    {
        var folder = DemandFolderById(folderId, out var org);
        var owner = folder.AccountId == null ? null : _db.ExchangeAccounts.Where(a => a.AccountID == folder.AccountId).Select(a => a.AccountName).FirstOrDefault();
        folder.AccountId = null;
        folder.FolderType = SharedFolder;
        _db.SaveChanges();
        var perms = Perms(org.ItemId, folder.ID);
        if (owner != null) perms.Add((owner, WriteAccess));
        WritePerms(org, folder, perms);
    }

    public void MakeFolderShared(int folderId) => DetachFolder(folderId);

    public bool IsPersonalFolderMissingInFileSystem(int accountId)
    {
        var account = DemandAccount(accountId);
        var folder = PersonalOf(account.ItemID, accountId);
        return folder != null && !OsProxy(OrgOf(account).PackageId).DirectoryExists(folder.Path);
    }

    // ---- OWA access ----

    public OrganizationUser[] GetFolderOwaAccounts(int itemId, SystemFile folder)
    {
        DemandOrg(itemId);
        var row = (folder?.Id > 0 ? Folders(itemId).FirstOrDefault(f => f.ID == folder.Id) : null) ?? DemandFolder(itemId, folder!.Name);
        return _db.EnterpriseFoldersOwaPermissions.Where(o => o.FolderID == row.ID).Select(o => o.Account).AsEnumerable()
            .Select(a => new OrganizationUser
            {
                AccountId = a.AccountID, AccountName = a.AccountName, DisplayName = a.DisplayName, PrimaryEmailAddress = a.PrimaryEmailAddress,
                UserPrincipalName = a.UserPrincipalName, AccountType = (ExchangeAccountType)a.AccountType, ItemId = a.ItemID,
            }).OrderBy(u => u.DisplayName).ToArray();
    }

    public void SetFolderOwaAccounts(int itemId, SystemFile folder, OrganizationUser[] users)
    {
        DemandOrg(itemId);
        var row = (folder?.Id > 0 ? Folders(itemId).FirstOrDefault(f => f.ID == folder.Id) : null) ?? DemandFolder(itemId, folder!.Name);
        var ids = (users ?? []).Select(u => u.AccountId).Distinct().ToList();
        var valid = _db.ExchangeAccounts.Where(a => a.ItemID == itemId && ids.Contains(a.AccountID)).Select(a => a.AccountID).ToList();
        _db.EnterpriseFoldersOwaPermissions.RemoveRange(_db.EnterpriseFoldersOwaPermissions.Where(o => o.FolderID == row.ID));
        _db.EnterpriseFoldersOwaPermissions.AddRange(valid.Select(id => new EnterpriseFoldersOwaPermissionsEntity { FolderID = row.ID, AccountID = id }));
        _db.SaveChanges();
    }

    public List<string> GetUserEnterpriseFolderWithOwaEditPermission(int itemId, List<int> accountIds)
    {
        DemandOrg(itemId);
        var ids = accountIds ?? [];
        return _db.EnterpriseFoldersOwaPermissions.Where(o => ids.Contains(o.AccountID) && o.Folder.ItemId == itemId)
            .Select(o => o.Folder.Name).Distinct().OrderBy(n => n).ToList();
    }

    // ---- drive maps ----

    private List<MappedDrive> DriveMaps(Org org) =>
        Folders(org.ItemId).ToList().Select(f => (Folder: f, Map: Prop(org.ItemId, DriveProp + f.ID)?.Split('|')))
            .Where(x => x.Map != null).Select(x => new MappedDrive
            { DriveLetter = x.Map![0], LabelAs = x.Map.ElementAtOrDefault(1) ?? x.Folder.Name, Path = ToFile(x.Folder, org).Url, Folder = ToFile(x.Folder, org) })
            .OrderBy(m => m.DriveLetter).ToList();

    public ResultObject CreateMappedDrive(int itemId, string driveLetter, string labelAs, string folderName)
    {
        var org = DemandOrg(itemId);
        // The personal folder page names its new folder by the path that the creation answered.
        var folder = FindFolder(itemId, folderName) ?? Folders(itemId).FirstOrDefault(f => f.UncPath == folderName);
        if (folder == null)
            return Fail("ENTERPRISE_STORAGE_FOLDER_NOT_FOUND");
        var letter = (driveLetter ?? "").TrimEnd(':').ToUpperInvariant();
        if (letter.Length != 1 || letter[0] < 'A' || letter[0] > 'Z')
            return Fail("ENTERPRISE_STORAGE_DRIVE_LETTER_INVALID");
        if (DriveMaps(org).Any(m => m.DriveLetter == letter && m.Folder.Id != folder.ID))
            return Fail("ENTERPRISE_STORAGE_DRIVE_LETTER_USED");
        try
        {
            MapDrive(org, folder, letter, labelAs);
            _db.SaveChanges();
            return Ok();
        }
        catch (Exception ex) when (ex is not UnauthorizedAccessException)
        {
            return Fail("ENTERPRISE_STORAGE_CREATE_MAPPED_DRIVE", ex);
        }
    }

    public ResultObject DeleteMappedDrive(int itemId, string folderName)
    {
        var org = DemandOrg(itemId);
        var folder = FindFolder(itemId, folderName);
        if (folder == null)
            return Fail("ENTERPRISE_STORAGE_FOLDER_NOT_FOUND");
        try
        {
            MapDrive(org, folder, null, null);
            _db.SaveChanges();
            return Ok();
        }
        catch (Exception ex) when (ex is not UnauthorizedAccessException)
        {
            return Fail("ENTERPRISE_STORAGE_DELETE_MAPPED_DRIVE", ex);
        }
    }

    public MappedDrivesPaged GetDriveMapsPaged(int itemId, string filterValue, string sortColumn, int startRow, int maximumRows)
    {
        var maps = DriveMaps(DemandOrg(itemId)).Where(m => string.IsNullOrWhiteSpace(filterValue)
            || m.LabelAs.Contains(filterValue, StringComparison.OrdinalIgnoreCase) || m.Folder.Name.Contains(filterValue, StringComparison.OrdinalIgnoreCase)).ToList();
        if ((sortColumn ?? "").StartsWith("LabelAs", StringComparison.OrdinalIgnoreCase))
            maps = maps.OrderBy(m => m.LabelAs).ToList();
        return new MappedDrivesPaged
        { RecordsCount = maps.Count, PageItems = maps.Skip(Math.Max(startRow, 0)).Take(maximumRows > 0 ? maximumRows : int.MaxValue).ToArray() };
    }

    /// <summary>The drive-map GPO's maps whose path no folder of the organization holds (the filter as the page sends it, in %), sorted by the column named (its path by default).</summary>
    public MappedDrivesPaged GetEnterpriseAbandonedDriveMapsPaged(int itemId, string filterValue, string sortColumn, int startRow, int maximumRows)
    {
        var org = DemandOrg(itemId);
        filterValue = filterValue?.Trim('%')!;
        var held = Folders(itemId).Select(f => f.UncPath ?? f.Path).ToList().ToHashSet(StringComparer.OrdinalIgnoreCase);
        var maps = (Directory(org)?.GetDriveMaps(org.OrganizationId) ?? []).Where(m => !held.Contains(m.Path ?? ""))
            .Where(m => string.IsNullOrWhiteSpace(filterValue) || (m.LabelAs ?? "").Contains(filterValue, StringComparison.OrdinalIgnoreCase)
                || (m.Path ?? "").Contains(filterValue, StringComparison.OrdinalIgnoreCase)).ToList();
        Func<MappedDrive, string?> key = (sortColumn ?? "").Split(' ')[0] switch
        {
            var c when c.Equals("DriveLetter", StringComparison.OrdinalIgnoreCase) => m => m.DriveLetter,
            var c when c.Equals("LabelAs", StringComparison.OrdinalIgnoreCase) => m => m.LabelAs,
            _ => m => m.Path,
        };
        maps = (sortColumn ?? "").Contains("DESC", StringComparison.OrdinalIgnoreCase) ? maps.OrderByDescending(key).ToList() : maps.OrderBy(key).ToList();
        return new MappedDrivesPaged { RecordsCount = maps.Count, PageItems = maps.Skip(Math.Max(startRow, 0)).Take(maximumRows > 0 ? maximumRows : int.MaxValue).ToArray() };
    }

    /// <summary>Removes the drive-map GPO's maps of these paths.</summary>
    public ResultObject DeleteEnterpriseAbandonedDriveMaps(int itemId, string[] foldersPath)
    {
        var org = DemandOrg(itemId);
        try
        {
            foreach (var path in (foldersPath ?? []).Where(p => !string.IsNullOrEmpty(p)))
                Directory(org)?.DeleteMappedDriveByPath(org.OrganizationId, path);
            return Ok();
        }
        catch (Exception ex) when (ex is not UnauthorizedAccessException)
        {
            return Fail("ENTERPRISE_STORAGE_DELETE_MAPPED_DRIVE", ex);
        }
    }

    public string[] GetUsedDriveLetters(int itemId) => DriveMaps(DemandOrg(itemId)).Select(m => m.DriveLetter).Distinct().ToArray();

    // ---- statistics ----

    private OrganizationStatistics StatsOf(IEnumerable<int> itemIds, int? current)
    {
        var ids = itemIds.ToList();
        var folders = _db.StorageSpaceFolders.Where(f => f.ItemId != null && ids.Contains(f.ItemId.Value))
            .Select(f => new { f.ItemId, f.FolderType, f.FsrmQuotaSizeBytes }).ToList();
        int Mb(IEnumerable<long> bytes) => (int)(bytes.Sum() / (1024 * 1024));
        var shared = folders.Where(f => (f.FolderType ?? SharedFolder) == SharedFolder).ToList();
        var personal = folders.Where(f => f.FolderType == PersonalFolder).ToList();
        return new OrganizationStatistics
        {
            CreatedEnterpriseStorageFolders = shared.Count, AllocatedEnterpriseStorageFolders = -1,
            CreatedEnterpriseStorageFoldersCurrentOrganization = shared.Count(f => f.ItemId == current),
            UsedEnterpriseStorageSpace = Mb(shared.Select(f => f.FsrmQuotaSizeBytes)), AllocatedEnterpriseStorageSpace = -1,
            UsedEnterpriseStorageSpaceCurrentOrganization = Mb(shared.Where(f => f.ItemId == current).Select(f => f.FsrmQuotaSizeBytes)),
            CreatedEnterpriseStoragePersonalFolders = personal.Count, AllocatedEnterpriseStoragePersonalFolders = -1,
            CreatedEnterpriseStoragePersonalFoldersCurrentOrganization = personal.Count(f => f.ItemId == current),
            UsedEnterpriseStoragePersonalFoldersSpaces = Mb(personal.Select(f => f.FsrmQuotaSizeBytes)), AllocatedEnterpriseStoragePersonalFoldersSpaces = -1,
        };
    }

    public OrganizationStatistics GetStatistics(int itemId) => GetStatisticsByOrganization(itemId);

    public OrganizationStatistics GetStatisticsByOrganization(int itemId)
    {
        var org = DemandOrg(itemId);
        var stats = StatsOf([itemId], itemId);
        Allocate(stats, org.PackageId);
        return stats;
    }

    /// <summary>The space's organizations together; the allocations from the space's cloud folders quotas.</summary>
    public OrganizationStatistics GetStatisticsByPackage(int packageId)
    {
        if (!CanReach(packageId))
            throw new UnauthorizedAccessException($"The signed-in user may not access space {packageId}.");
        var items = _db.ServiceItems.Where(i => i.PackageID == packageId && _db.ExchangeOrganizations.Any(o => o.ItemID == i.ItemID)).Select(i => i.ItemID).ToList();
        var stats = StatsOf(items, null);
        Allocate(stats, packageId);
        return stats;
    }

    private void Allocate(OrganizationStatistics stats, int packageId)
    {
        var quotas = (from q in _db.Quotas
                      join r in _db.HostingPlanQuotas on q.QuotaID equals r.QuotaID
                      join p in _db.Packages on (int?)r.PlanID equals p.PlanID
                      where p.PackageID == packageId && q.QuotaName.StartsWith("EnterpriseStorage.")
                      select new { q.QuotaName, r.QuotaValue }).ToList();
        int Q(string suffix, int current) => quotas.FirstOrDefault(q => q.QuotaName.EndsWith("." + suffix))?.QuotaValue ?? current;
        stats.AllocatedEnterpriseStorageFolders = Q("Folders", stats.AllocatedEnterpriseStorageFolders);
        stats.AllocatedEnterpriseStorageSpace = Q("DiskStorageSpace", stats.AllocatedEnterpriseStorageSpace);
        stats.AllocatedEnterpriseStoragePersonalFolders = Q("PersonalFolders", stats.AllocatedEnterpriseStoragePersonalFolders);
        stats.AllocatedEnterpriseStoragePersonalFoldersSpaces = Q("PersonalFoldersDiskStorageSpace", stats.AllocatedEnterpriseStoragePersonalFoldersSpaces);
    }

    /// <summary>The used space of the organization's folders by kind (shared/personal) and by folder, in GB.</summary>
    public CloudFoldersResourcesDataChart GetResourcesData(int itemId, string resourceCategory, string resourceGroup, bool isSystemLevelMode)
    {
        var org = DemandOrg(itemId);
        var folders = Folders(itemId).ToList();
        var os = folders.Count > 0 ? OsProxy(org.PackageId) : null;
        var items = new List<ResourcesItemChart>();
        foreach (var kind in folders.GroupBy(f => (f.FolderType ?? SharedFolder) == PersonalFolder ? "Personal folders" : "Shared folders"))
        {
            if (!string.IsNullOrEmpty(resourceCategory) && resourceCategory != kind.Key)
                continue;
            var children = kind.Select(f =>
            {
                var file = ToFile(f, org);
                LoadUsage(file, os!);
                return new ResourcesItemChart { ResourceCategory = kind.Key, ResourceGroup = f.Name, Resource = f.Name, Value = Math.Round(file.SizeInBytes / 1073741824m, 3) };
            }).ToList();
            items.Add(new ResourcesItemChart { ResourceCategory = kind.Key, Items = children, Value = children.Sum(c => c.Value) });
        }
        return new CloudFoldersResourcesDataChart { Dimension = "GB", Items = items, UsedSpaceGb = items.Sum(i => i.Value) };
    }

    // ---- moves between roots ----

    public List<PackageServiceInfo> GetWebServices()
    {
        if (!_security.IsAdministrator)
            throw new UnauthorizedAccessException("Only an administrator moves cloud folders between services.");
        return (from ps in _db.PackageServices
                join s in _db.Services on ps.ServiceID equals s.ServiceID
                join sv in _db.Servers on s.ServerID equals sv.ServerID
                join p in _db.Providers on s.ProviderID equals p.ProviderID
                join g in _db.ResourceGroups on p.GroupID equals g.GroupID
                join pk in _db.Packages on ps.PackageID equals pk.PackageID
                where g.GroupName == Base.Servers.ResourceGroups.CynedexCloudFolders || g.GroupName == "Web"
                orderby sv.ServerName, s.ServiceName
                select new PackageServiceInfo { ServiceId = s.ServiceID, ServiceName = s.ServiceName, ServerName = sv.ServerName, PackageId = pk.PackageID, PackageName = pk.PackageName })
            .ToList();
    }

    public List<SpaceMigrationFolder> GetMigrationFolders(int orgId, int destinationCloudServiceId, int destinationSpaceId, string filter, string sort)
    {
        var org = DemandOrg(orgId);
        var q = Folders(orgId);
        if (!string.IsNullOrWhiteSpace(filter))
            q = q.Where(f => f.Name.Contains(filter));
        var rows = q.Select(f => new { f, SpaceName = f.StorageSpace.Name, Steps = f.StorageMigrationFolders.Count(m => m.StorageSpaceId == destinationSpaceId) }).ToList();
        var list = rows.Select(r => new SpaceMigrationFolder
        {
            Id = r.f.ID, PackageId = org.PackageId, Name = r.f.Name, Domain = r.f.Domain, UncPath = r.f.UncPath, StorageSpaceId = r.f.StorageSpaceId,
            StorageSpaceName = r.SpaceName, StepsDone = r.f.StorageSpaceId == destinationSpaceId ? 2 : r.Steps,
            StepsDoneText = r.f.StorageSpaceId == destinationSpaceId ? "Moved" : r.Steps > 0 ? "Files copied" : "",
        });
        return ((sort ?? "").Contains("DESC", StringComparison.OrdinalIgnoreCase) ? list.OrderByDescending(f => f.Name) : list.OrderBy(f => f.Name)).ToList();
    }

    private StorageSpacesEntity DestinationRoot(int destinationCloudServiceId, int destinationSpaceId)
    {
        if (!_security.IsAdministrator)
            throw new UnauthorizedAccessException("Only an administrator moves cloud folders between services.");
        return _db.StorageSpaces.FirstOrDefault(s => s.Id == destinationSpaceId)
            ?? _db.StorageSpaces.FirstOrDefault(s => s.ServiceId == destinationCloudServiceId)
            ?? throw new InvalidOperationException($"Storage root {destinationSpaceId} is not found.");
    }

    /// <summary>Step 1: the folders are made under the destination root (files are copied by the host's sync) and the step recorded.</summary>
    public void MigrationStep1FileStructure(int[] folderIds, int destinationCloudServiceId, int destinationSpaceId)
    {
        var root = DestinationRoot(destinationCloudServiceId, destinationSpaceId);
        var os = ServiceProxyFactory.GetServiceProxy<OperatingSystemProxy>(_db, OsServiceOnServerOf(root.ServiceId ?? destinationCloudServiceId));
        foreach (var id in folderIds ?? [])
        {
            var folder = DemandFolderById(id, out var org);
            var path = Combine(root.Path!, org.OrganizationId, folder.Name);
            if (!os.DirectoryExists(path))
                os.CreateDirectory(path);
            if (!_db.StorageMigrationFolders.Any(m => m.FolderId == id && m.StorageSpaceId == root.Id))
                _db.StorageMigrationFolders.Add(new StorageMigrationFoldersEntity { FolderId = id, StorageSpaceId = root.Id, Domain = folder.Domain });
            _db.SaveChanges();
        }
    }

    /// <summary>Step 2: the folder's record moves to the destination root, with its permissions written there.</summary>
    public void MigrationStep2ShareAndWebapp(int[] folderIds, int destinationCloudServiceId, int destinationSpaceId)
    {
        var root = DestinationRoot(destinationCloudServiceId, destinationSpaceId);
        foreach (var id in folderIds ?? [])
        {
            var folder = DemandFolderById(id, out var org);
            if (!_db.StorageMigrationFolders.Any(m => m.FolderId == id && m.StorageSpaceId == root.Id))
                throw new InvalidOperationException($"Cloud folder {folder.Name} has not had its files moved (step 1) yet.");
            folder.StorageSpaceId = root.Id;
            folder.Path = folder.UncPath = Combine(root.Path!, org.OrganizationId, folder.Name);
            folder.UpdatedAt = DateTime.UtcNow;
            _db.StorageMigrationFolders.RemoveRange(_db.StorageMigrationFolders.Where(m => m.FolderId == id));
            _db.SaveChanges();
            PushAcl(org, folder, Perms(org.ItemId, folder.ID), root.ServiceId ?? destinationCloudServiceId);
        }
    }

    private int OsServiceOnServerOf(int serviceId)
    {
        var serverId = _db.Services.Where(s => s.ServiceID == serviceId).Select(s => s.ServerID).FirstOrDefault();
        var osId = (from s in _db.Services
                    join p in _db.Providers on s.ProviderID equals p.ProviderID
                    join g in _db.ResourceGroups on p.GroupID equals g.GroupID
                    where s.ServerID == serverId && g.GroupName == OsGroup
                    select s.ServiceID).FirstOrDefault();
        return osId > 0 ? osId : throw new InvalidOperationException($"The server of service {serviceId} has no OS service.");
    }

    /// <summary>Moves the organization's cloud folders root to another space's cloud folders root (folders created from now on go there).</summary>
    public void SwitchRootWebDavFolderToSpace(int organizationId, int destinationSpaceId, int destinationServiceId)
    {
        var root = DestinationRoot(destinationServiceId, destinationSpaceId);
        var org = DemandOrg(organizationId);
        var ids = Folders(organizationId).Select(f => f.ID).ToArray();
        MigrationStep1FileStructure(ids, destinationServiceId, root.Id);
        MigrationStep2ShareAndWebapp(ids, destinationServiceId, root.Id);
        var own = _db.PackageServices.FirstOrDefault(ps => ps.PackageID == org.PackageId && ps.ServiceID == CloudServiceId(org.PackageId));
        if (own != null && root.ServiceId is int target && own.ServiceID != target)
        {
            _db.PackageServices.Remove(own);
            _db.SaveChanges();
            _db.PackageServices.Add(new PackageServicesEntity { PackageID = org.PackageId, ServiceID = target });
            _db.SaveChanges();
        }
    }

    /// <summary>The space's web sites with their folders as their records hold them; a site already under the destination root is marked moved.</summary>
    public List<SpaceMigrationWebsite> GetMigrationWebsites(int packageId, int destinationSpaceId, int destServiceId)
    {
        if (!_security.IsAdministrator)
            throw new UnauthorizedAccessException("Only an administrator moves web sites between services.");
        var root = _db.StorageSpaces.Where(s => s.Id == destinationSpaceId).Select(s => s.Path).FirstOrDefault();
        var typeName = typeof(global::TalleRex.Providers.Base.Web.WebSite).FullName;
        var sites = (from i in _db.ServiceItems
                     join t in _db.ServiceItemTypes on i.ItemTypeID equals t.ItemTypeID
                     where i.PackageID == packageId && t.TypeName!.StartsWith(typeName!)
                     orderby i.ItemName
                     select new { i.ItemID, i.ItemName }).ToList();
        return sites.Select(site =>
        {
            string? P(string name) => Prop(site.ItemID, name);
            var content = P("ContentPath");
            var moved = root != null && content != null && content.StartsWith(root, StringComparison.OrdinalIgnoreCase);
            return new SpaceMigrationWebsite
            {
                Id = site.ItemID, Name = site.ItemName, PackageId = packageId, StorageSpaceId = destinationSpaceId, ContentPath = content,
                LogsPath = P("LogsPath"), DataPath = P("DataPath"), StatusText = moved ? "Moved" : "",
            };
        }).ToList();
    }

    private const string MigrationWebServiceProp = "MigrationWebServiceId";
    private static readonly string[] SiteFolderProps = ["ContentPath", "LogsPath", "DataPath"];

    private ServiceItemsEntity DemandWebSite(int siteId)
    {
        var typeName = typeof(global::TalleRex.Providers.Base.Web.WebSite).FullName!;
        return (from i in _db.ServiceItems
                join t in _db.ServiceItemTypes on i.ItemTypeID equals t.ItemTypeID
                where i.ItemID == siteId && (t.TypeName == typeName || t.TypeName!.StartsWith(typeName + ","))
                select i).FirstOrDefault() ?? throw new InvalidOperationException($"Web site {siteId} is not found.");
    }

    private bool IsWebService(int serviceId) =>
        (from s in _db.Services
         join p in _db.Providers on s.ProviderID equals p.ProviderID
         join g in _db.ResourceGroups on p.GroupID equals g.GroupID
         where s.ServiceID == serviceId && g.GroupName == Base.Servers.ResourceGroups.Web
         select s.ServiceID).Any();

    /// <summary>
    /// The site's folders are made under the destination root (files are copied by the host's sync), its record and
    /// the web server's site then point there. The web service that is to serve the site (the destination service
    /// where it is a web service, else the destination space's) is kept for the DNS switch.
    /// </summary>
    public void MigrateWebsites(int[] siteIds, int destinationSpaceId, int destinationPackageId, int destinationServiceId)
    {
        var root = DestinationRoot(destinationServiceId, destinationSpaceId);
        var os = ServiceProxyFactory.GetServiceProxy<OperatingSystemProxy>(_db, OsServiceOnServerOf(root.ServiceId ?? destinationServiceId));
        var webServiceId = IsWebService(destinationServiceId) ? destinationServiceId
            : destinationPackageId > 0 ? ServiceProxyFactory.GetPackageServiceId(_db, destinationPackageId, Base.Servers.ResourceGroups.Web) : 0;
        foreach (var id in siteIds ?? [])
        {
            var site = DemandWebSite(id);
            var props = SpaceItems.Properties(_db, site.ItemID);
            var siteRoot = Combine(root.Path!, site.ItemName!);
            var moved = new Dictionary<string, string?>(StringComparer.OrdinalIgnoreCase);
            foreach (var name in SiteFolderProps)
            {
                var old = props.GetValueOrDefault(name);
                if (string.IsNullOrWhiteSpace(old) || old.StartsWith(root.Path!, StringComparison.OrdinalIgnoreCase))
                    continue;
                var leaf = old.TrimEnd('\\', '/').Split('\\', '/').Last();
                var path = string.Equals(leaf, site.ItemName, StringComparison.OrdinalIgnoreCase) ? siteRoot : Combine(siteRoot, leaf);
                if (!os.DirectoryExists(path))
                    os.CreateDirectory(path);
                moved[name] = path;
            }
            if (moved.TryGetValue("ContentPath", out var content) && site.ServiceID is int serviceId)
            {
                var web = ServiceProxyFactory.GetServiceProxy<WebServerProxy>(_db, serviceId);
                var provided = web.GetSite(props.GetValueOrDefault("SiteId") is { Length: > 0 } siteKey ? siteKey : site.ItemName!);
                if (provided != null)
                {
                    provided.ContentPath = content;
                    web.UpdateSite(provided);
                }
            }
            if (webServiceId > 0)
                moved[MigrationWebServiceProp] = webServiceId.ToString(global::System.Globalization.CultureInfo.InvariantCulture);
            SpaceItems.SetProperties(_db, site.ItemID, moved);
        }
    }

    /// <summary>The public address of a web service: its SharedIP setting (an address or an address id), else its server's first address.</summary>
    private string WebServiceAddress(int serviceId)
    {
        var shared = Os.ServiceSettings(_db, serviceId).GetValueOrDefault("SharedIP")?.Trim();
        if (global::System.Net.IPAddress.TryParse(shared, out _))
            return shared!;
        if (int.TryParse(shared, out var addressId)
            && _db.IPAddresses.Where(a => a.AddressID == addressId).Select(a => a.ExternalIP).FirstOrDefault() is { Length: > 0 } byId)
            return byId;
        var serverId = _db.Services.Where(s => s.ServiceID == serviceId).Select(s => s.ServerID).FirstOrDefault();
        return _db.IPAddresses.Where(a => a.ServerID == serverId).OrderBy(a => a.AddressID).Select(a => a.ExternalIP).FirstOrDefault()
            ?? throw new InvalidOperationException($"Web service {serviceId} has no address (SharedIP setting or server address).");
    }

    /// <summary>
    /// The A records of the names the site answers to (its domains, with their www) are pointed at the address of
    /// the web service that the move chose (else the site's own service); a name without an A record gets one.
    /// </summary>
    public void MigrationWebSiteSwitchDNS(int[] siteIds)
    {
        if (!_security.IsAdministrator)
            throw new UnauthorizedAccessException("Only an administrator moves web sites between services.");
        foreach (var id in siteIds ?? [])
        {
            var site = DemandWebSite(id);
            var props = SpaceItems.Properties(_db, site.ItemID);
            var serviceId = int.TryParse(props.GetValueOrDefault(MigrationWebServiceProp), out var chosen) ? chosen : site.ServiceID ?? 0;
            var address = WebServiceAddress(serviceId);
            var names = _db.Domains.Where(d => d.WebSiteID == site.ItemID).Select(d => d.DomainName).ToList();
            foreach (var name in names.Append(site.ItemName!).Distinct(StringComparer.OrdinalIgnoreCase))
            {
                var zone = ZoneOf(name);
                if (zone == null)
                    continue;
                var (zoneName, dns) = zone.Value;
                var relative = name.Length > zoneName.Length ? name[..^(zoneName.Length + 1)].ToLowerInvariant() : "";
                var hosts = relative.Length == 0 ? new[] { "", "www" } : [relative];
                var records = dns.GetZoneRecords(zoneName) ?? [];
                foreach (var host in hosts)
                {
                    var fqdn = host.Length == 0 ? zoneName.ToLowerInvariant() : $"{host}.{zoneName}".ToLowerInvariant();
                    var current = records.Where(r => r.RecordType == global::TalleRex.Providers.Base.DNS.DnsRecordType.A
                        && (r.RecordName ?? "").Trim().TrimEnd('.').ToLowerInvariant() is var key
                        && (key == fqdn || key == host || (host.Length == 0 && key == "@"))).ToArray();
                    if (current.Length == 1 && current[0].RecordData == address)
                        continue;
                    if (current.Length > 0)
                        dns.DeleteZoneRecords(zoneName, current);
                    dns.AddZoneRecord(zoneName, new global::TalleRex.Providers.Base.DNS.DnsRecord
                    {
                        RecordName = host, RecordType = global::TalleRex.Providers.Base.DNS.DnsRecordType.A, RecordData = address,
                        TimeToLive = current.FirstOrDefault()?.TimeToLive ?? 0,
                    });
                }
            }
        }
    }

    /// <summary>The zone that holds the name: the zone item of the name's own domain or of the nearest parent domain that has one.</summary>
    private (string Zone, DNSServerProxy Dns)? ZoneOf(string name)
    {
        var candidates = new List<string>();
        for (var n = name; n.Contains('.'); n = n[(n.IndexOf('.') + 1)..])
            candidates.Add(n);
        var domains = _db.Domains.Where(d => candidates.Contains(d.DomainName) && d.ZoneItemID != null)
            .Select(d => new { d.DomainName, d.ZoneItemID }).ToList();
        foreach (var candidate in candidates)
        {
            var domain = domains.FirstOrDefault(d => string.Equals(d.DomainName, candidate, StringComparison.OrdinalIgnoreCase));
            var item = domain == null ? null : _db.ServiceItems.FirstOrDefault(i => i.ItemID == domain.ZoneItemID && i.ServiceID != null);
            if (item != null)
                return (item.ItemName ?? domain!.DomainName, ServiceProxyFactory.GetServiceProxy<DNSServerProxy>(_db, item.ServiceID!.Value));
        }
        return null;
    }
}
