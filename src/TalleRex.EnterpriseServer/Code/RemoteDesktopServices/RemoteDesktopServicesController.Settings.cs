using TalleRex.EnterpriseServer.Code.Common;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base.RDS.Chocolatey;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.Providers.Base.RemoteDesktopServices;
using TalleRex.Providers.Base.RemoteDesktopServices.Chocolatey;
using TalleRex.Providers.Base.ResultObjects;
using Os = TalleRex.EnterpriseServer.Code.OperatingSystems.OperatingSystemController;
using Web = TalleRex.EnterpriseServer.Code.WebServers.WebServerController;

namespace TalleRex.EnterpriseServer.Code.RemoteDesktopServices;

/// <summary>
/// The collections' settings (RDP custom settings, profile disks, group policy settings), RDS certificates, setup
/// letters, the import of a collection the host already has, and the Chocolatey packages installed on session hosts.
/// </summary>
public partial class RemoteDesktopServicesController
{
    private const string ServerSettingsProperty = "RdsServerSettings:";

    #region Custom and RDP settings

    private static RdpCollectionSetting ToRdp(RDPSettingsEntity s) => new()
    {
        Id = s.ID,
        Code = s.Code,
        Type = s.Type,
        Name = s.Name,
        DefaultValue = s.DefaultValue,
        HideSetting = s.HideSetting,
    };

    public List<RdpCollectionSetting> GetRdpSettings() => _db.RDPSettings.OrderBy(s => s.Code).AsEnumerable().Select(ToRdp).ToList();

    /// <summary>Keeps the administrator's defaults of the RDP settings (matched by id, else by code; a new code is added).</summary>
    public void UpdateRdpSettings(List<RdpCollectionSetting> rdpSettings)
    {
        DemandAdmin();
        var rows = _db.RDPSettings.ToList();
        foreach (var s in rdpSettings ?? [])
        {
            var row = rows.FirstOrDefault(r => s.Id != 0 && r.ID == s.Id) ?? rows.FirstOrDefault(r => r.Code == s.Code);
            if (row == null)
            {
                row = new RDPSettingsEntity { Code = s.Code, Name = s.Name ?? "", Type = s.Type ?? "", Description = "" };
                _db.RDPSettings.Add(row);
                rows.Add(row);
            }
            row.DefaultValue = s.DefaultValue ?? "";
            row.HideSetting = s.HideSetting;
        }
        _db.SaveChanges();
    }

    /// <summary>Every RDP setting with the collection's value where it has one, else the default.</summary>
    public List<RdsCollectionCustomSetting> GetRdsCollectionCustomSettings(int collectionId)
    {
        var row = DemandCollection(collectionId);
        var values = _db.RDSCollectionCustomSettings.Where(s => s.RdsCollectionID == row.ID).ToList()
            .GroupBy(s => s.RDPSettingId).ToDictionary(g => g.Key, g => g.Last().Value);
        return _db.RDPSettings.OrderBy(s => s.Code).AsEnumerable()
            .Select(s => new RdsCollectionCustomSetting { RdpSetting = ToRdp(s), Value = values.TryGetValue(s.ID, out var v) ? v : s.DefaultValue })
            .ToList();
    }

    /// <summary>Sends the collection's custom settings to its hosts and keeps them, so the page reads them back.</summary>
    public ResultObject UpdateRdsCollectionCustomSettings(int itemId, RdsCollection collection)
    {
        var denied = CheckCollectionWrite(collection?.Id ?? 0, out var row, out _);
        if (denied != null || row.ItemID != itemId)
            return Fail<ResultObject>(denied ?? ErrorCollectionNotFound);
        collection!.Name = row.Name;
        var result = Try(() => OrgProxy(itemId).UpdateRdsCollectionCustomSettings(collection));
        if (result.IsSuccess)
        {
            var settings = _db.RDPSettings.ToDictionary(s => s.Code, s => s.ID);
            _db.RDSCollectionCustomSettings.RemoveRange(_db.RDSCollectionCustomSettings.Where(s => s.RdsCollectionID == row.ID));
            foreach (var setting in collection.CustomSettings.Where(s => s.RdpSetting != null && settings.ContainsKey(s.RdpSetting.Code)))
                _db.RDSCollectionCustomSettings.Add(new RDSCollectionCustomSettingsEntity { RdsCollectionID = row.ID, RDPSettingId = settings[setting.RdpSetting.Code], Value = setting.Value ?? "" });
            _db.SaveChanges();
        }
        return result;
    }

    /// <summary>
    /// The group policy settings kept under a name for a server or collection (the pages pass a collection's id and
    /// "Collection-{id}-Settings"); kept on the collection's organization, since the settings table has no columns.
    /// </summary>
    public RdsServerSettings GetRdsServerSettings(int serverId, string settingsName)
    {
        var itemId = SettingsOwner(serverId);
        Org(itemId);
        var json = SpaceItems.Properties(_db, itemId).GetValueOrDefault(ServerSettingsProperty + settingsName);
        return string.IsNullOrEmpty(json) ? new RdsServerSettings() : JsonSerializer.Deserialize<RdsServerSettings>(json) ?? new RdsServerSettings();
    }

    /// <summary>The organization of the collection (or of the session host) that the settings are of.</summary>
    private int SettingsOwner(int serverId) =>
        _db.RDSCollections.Where(c => c.ID == serverId).Select(c => (int?)c.ItemID).FirstOrDefault()
        ?? _db.RDSServers.Where(s => s.ID == serverId).Select(s => s.ItemID).FirstOrDefault()
        ?? throw new InvalidOperationException($"No RDS collection or organization's session host {serverId}.");

    /// <summary>Keeps the settings and applies them as the collection's group policy on the host; 0 or a negative code.</summary>
    public int UpdateRdsServerSettings(int serverId, string settingsName, RdsServerSettings rdsServerSettings)
    {
        if (string.IsNullOrWhiteSpace(settingsName) || rdsServerSettings == null)
            return CodeInvalidData;
        int itemId;
        try
        {
            itemId = SettingsOwner(serverId);
        }
        catch (InvalidOperationException)
        {
            return CodeCollectionNotFound;
        }
        if (CheckOrgWrite(itemId, out _, out var orgId) != null)
            return CodeAccessDenied;
        var collection = _db.RDSCollections.FirstOrDefault(c => c.ID == serverId && c.ItemID == itemId);
        if (collection != null)
        {
            try
            {
                OrgProxy(itemId).ApplyGpo(orgId, collection.Name, rdsServerSettings, O365(itemId), ToCollection(collection));
            }
            catch (Exception)
            {
                return CodeProvider;
            }
        }
        SpaceItems.SetProperties(_db, itemId, new Dictionary<string, string?> { [ServerSettingsProperty + settingsName] = JsonSerializer.Serialize(rdsServerSettings) });
        return 0;
    }

    public RdsCollectionProfileDisk GetRdsCollectionProfileDisk(int collectionId)
    {
        var row = DemandCollection(collectionId);
        var disk = _db.RDSCollectionProfileDisks.FirstOrDefault(d => d.RdsCollectionID == row.ID);
        return disk == null ? null! : new RdsCollectionProfileDisk
        {
            Id = disk.ID,
            OrgItemId = row.ItemID,
            RdsCollectionId = row.ID,
            Enabled = true,
            MaxUserProfileDiskSizeGB = disk.MaxUserProfileDiskSizeGB ?? 0,
            StorageSpaceId = disk.StorageSpaceId,
            StorageFolderId = disk.StorageFolderId,
            DiskPath = disk.DiskPath,
            IncludeFilePath = disk.IncludeFilePath,
            IncludeFolderPath = disk.IncludeFolderPath,
            ExcludeFilePath = disk.ExcludeFilePath,
            ExcludeFolderPath = disk.ExcludeFolderPath,
            StoreSetup = string.IsNullOrEmpty(disk.IncludeFilePath) && string.IsNullOrEmpty(disk.IncludeFolderPath) ? ProfileDiskStoreSetup.StoreAll : ProfileDiskStoreSetup.StoreFolders,
        };
    }

    /// <summary>Turns the collection's user profile disks on (kept with their path and limits) or off (record removed).</summary>
    public ResultObject SetRdsCollectionProfileDisk(int itemId, RdsCollectionProfileDisk profileDisk, bool enable)
    {
        var denied = CheckCollectionWrite(profileDisk?.RdsCollectionId ?? 0, out var row, out _);
        if (denied != null || row.ItemID != itemId)
            return Fail<ResultObject>(denied ?? ErrorCollectionNotFound);
        if (enable && string.IsNullOrWhiteSpace(profileDisk!.DiskPath))
            return Fail<ResultObject>("REMOTE_DESKTOP_SERVICES_PROFILE_DISK_PATH_MISSING");
        var result = Try(() => OrgProxy(itemId).SetRdsCollectionUserProfileDisk(profileDisk!, row.Name, enable));
        if (!result.IsSuccess)
            return result;
        var disk = _db.RDSCollectionProfileDisks.FirstOrDefault(d => d.RdsCollectionID == row.ID);
        if (!enable)
        {
            if (disk != null)
                _db.RDSCollectionProfileDisks.Remove(disk);
        }
        else
        {
            if (disk == null)
            {
                disk = new RDSCollectionProfileDisksEntity { RdsCollectionID = row.ID };
                _db.RDSCollectionProfileDisks.Add(disk);
            }
            disk.DiskPath = profileDisk!.DiskPath;
            disk.MaxUserProfileDiskSizeGB = profileDisk.MaxUserProfileDiskSizeGB;
            disk.StorageSpaceId = profileDisk.StorageSpaceId;
            disk.StorageFolderId = profileDisk.StorageFolderId;
            disk.IncludeFilePath = profileDisk.IncludeFilePath ?? "";
            disk.IncludeFolderPath = profileDisk.IncludeFolderPath ?? "";
            disk.ExcludeFilePath = profileDisk.ExcludeFilePath ?? "";
            disk.ExcludeFolderPath = profileDisk.ExcludeFolderPath ?? "";
        }
        _db.SaveChanges();
        return result;
    }

    #endregion

    #region Certificates

    private static RdsCertificate ToCertificate(RDSCertificatesEntity c) => new()
    {
        Id = c.ID,
        ServiceId = c.ServiceId,
        FileName = c.FileName,
        Content = c.Content,
        Hash = c.Hash,
        ExpiryDate = c.ExpiryDate,
    };

    /// <summary>The service's newest certificate.</summary>
    public RdsCertificate GetRdsCertificateByServiceId(int serviceId)
    {
        DemandAdmin();
        var row = _db.RDSCertificates.Where(c => c.ServiceId == serviceId).OrderByDescending(c => c.ID).FirstOrDefault();
        return row == null ? null! : ToCertificate(row);
    }

    public RdsCertificate GetRdsCertificateByItemId(int? itemId, int? serverId, int? azureServiceId)
    {
        if (itemId is > 0)
            Org(itemId.Value);
        else
            DemandAdmin();
        var serviceId = ServiceFor(itemId, azureServiceId, serverId);
        var row = _db.RDSCertificates.Where(c => c.ServiceId == serviceId).OrderByDescending(c => c.ID).FirstOrDefault();
        if (row == null)
            return null!;
        var certificate = ToCertificate(row);
        certificate.Content = null!;
        certificate.Hash = null!;
        return certificate;
    }

    /// <summary>
    /// Keeps a PFX (Base64 content, its password in Hash) for the service's session hosts; the file must open with
    /// the password, and its validity, issuer and names are read from it.
    /// </summary>
    public ResultObject AddRdsCertificate(RdsCertificate certificate)
    {
        DemandAdmin();
        if (certificate == null || string.IsNullOrEmpty(certificate.Content) || certificate.ServiceId <= 0)
            return Fail<ResultObject>("REMOTE_DESKTOP_SERVICES_CERTIFICATE_MISSING");
        X509Certificate2 x509;
        try
        {
            x509 = X509CertificateLoader.LoadPkcs12(Convert.FromBase64String(certificate.Content), certificate.Hash);
        }
        catch (Exception ex) when (ex is FormatException or CryptographicException)
        {
            return Fail<ResultObject>("REMOTE_DESKTOP_SERVICES_CERTIFICATE_INVALID", ex);
        }
        using (x509)
        {
            _db.RDSCertificates.Add(new RDSCertificatesEntity
            {
                ServiceId = certificate.ServiceId,
                Content = certificate.Content,
                Hash = certificate.Hash ?? "",
                FileName = certificate.FileName ?? "",
                ValidFrom = x509.NotBefore.ToUniversalTime(),
                ExpiryDate = x509.NotAfter.ToUniversalTime(),
            });
            _db.SaveChanges();
            certificate.ExpiryDate = x509.NotAfter.ToUniversalTime();
            certificate.IssuedBy = x509.Issuer;
            certificate.SubjectName = x509.Subject;
        }
        return Ok();
    }

    /// <summary>Installs the service's newest certificate on the session host.</summary>
    public ResultObject InstallSessionHostsCertificate(RdsServer rdsServer)
    {
        DemandAdmin();
        var row = _db.RDSServers.FirstOrDefault(s => s.ID == (rdsServer == null ? 0 : rdsServer.Id));
        if (row == null)
            return Fail<ResultObject>(ErrorServerNotFound);
        var serviceId = ServiceFor(row.ItemID, row.AzureServiceId);
        var certificate = _db.RDSCertificates.Where(c => c.ServiceId == serviceId).OrderByDescending(c => c.ID).FirstOrDefault();
        if (certificate == null)
            return Fail<ResultObject>("REMOTE_DESKTOP_SERVICES_CERTIFICATE_MISSING");
        return Try(() => Proxy(serviceId).InstallCertificate(Convert.FromBase64String(certificate.Content), certificate.Hash, [row.FqdName]));
    }

    #endregion

    #region Setup letter

    /// <summary>How the user reaches the organization's collections: its sign-in name, the gateway and each collection.</summary>
    public string GetRdsSetupLetter(int itemId, int? accountId)
    {
        var (_, orgId) = Org(itemId);
        var account = accountId is int a ? _db.ExchangeAccounts.FirstOrDefault(x => x.AccountID == a && x.ItemID == itemId) : null;
        var collectionIds = account == null
            ? _db.RDSCollections.Where(c => c.ItemID == itemId).Select(c => c.ID).ToList()
            : _db.RDSCollectionUsers.Where(u => u.AccountID == account.AccountID && u.NewRecord != true).Select(u => u.RdsCollectionID).ToList();
        var collections = _db.RDSCollections.Where(c => collectionIds.Contains(c.ID)).OrderBy(c => c.Name).ToList();
        string gateway;
        try
        {
            gateway = OrgProxy(itemId).GetGatewayExternalFqdn() ?? "";
        }
        catch (Exception ex) when (ex is not UnauthorizedAccessException)
        {
            gateway = "";
        }
        var text = new StringBuilder();
        text.Append("<p>Remote desktop access for ").Append(account?.DisplayName ?? orgId).Append("</p>\r\n");
        if (account != null)
            text.Append("<p>User name: ").Append(account.UserPrincipalName ?? account.PrimaryEmailAddress).Append("</p>\r\n");
        if (gateway.Length > 0)
            text.Append("<p>Remote Desktop Gateway: ").Append(gateway).Append("</p>\r\n");
        text.Append("<p>Collections:</p>\r\n<ul>\r\n");
        foreach (var c in collections)
            text.Append("<li>").Append(string.IsNullOrEmpty(c.DisplayName) ? c.Name : c.DisplayName).Append("</li>\r\n");
        text.Append("</ul>\r\n");
        return text.ToString();
    }

    public int SendRdsSetupLetter(int itemId, int? accountId, string to, string cc)
    {
        if (CheckOrgWrite(itemId, out _, out _) != null)
            return CodeAccessDenied;
        if (string.IsNullOrWhiteSpace(to))
            return CodeInvalidData;
        var recipients = string.IsNullOrWhiteSpace(cc) ? to : $"{to};{cc}";
        var body = GetRdsSetupLetter(itemId, accountId);
        var account = accountId is int a ? _db.ExchangeAccounts.FirstOrDefault(x => x.AccountID == a && x.ItemID == itemId) : null;
        return Users.MailTemplateLetters.Send(_db, _system, Users.MailTemplateLetters.ItemOwner(_db, itemId), "RDSSetupLetter", recipients,
            new Dictionary<string, string?>
            {
                ["DisplayName"] = account?.DisplayName, ["UserPrincipalName"] = account?.UserPrincipalName, ["Email"] = account?.PrimaryEmailAddress,
                ["SetupInstructions"] = body,
            }, "Remote desktop setup", body, true);
    }

    #endregion

    #region Import

    /// <summary>Whether the RDS service lets collections that its host already has be imported (its AllowCollectionsImport setting).</summary>
    public bool ImportCollectionAllowed(int serviceId) =>
        serviceId > 0 && bool.TryParse(Os.ServiceSettings(_db, serviceId).GetValueOrDefault("AllowCollectionsImport"), out var allowed) && allowed;

    /// <summary>
    /// Records a collection that the host already has: its session hosts (recorded where new) join the organization,
    /// the organization's users in its user groups become its users, and the host moves it under the organization.
    /// </summary>
    public Task<ResultObject> ImportCollection(int itemId, string collectionName, int? serviceId)
    {
        var denied = CheckOrgWrite(itemId, out var item, out var orgId);
        if (denied != null)
            return Task.FromResult(Fail<ResultObject>(denied));
        var name = (collectionName ?? "").Trim();
        if (name.Length == 0)
            return Task.FromResult(Fail<ResultObject>(ErrorCollectionNameMissing));
        if (_db.RDSCollections.Any(c => c.Name == name))
            return Task.FromResult(Fail<ResultObject>(ErrorCollectionExists));
        var service = serviceId is > 0 ? serviceId.Value : ServiceFor(itemId, null);
        if (!ImportCollectionAllowed(service))
            return Task.FromResult(Fail<ResultObject>("IMPORT_COLLECTION_NOT_ALLOWED"));
        if (!QuotaAllows(item.PackageID ?? 0, QuotaCollections, SpaceCollections(item.PackageID ?? 0).Count(), 1))
            return Task.FromResult(Fail<ResultObject>(ErrorCollectionsQuota));
        var proxy = Proxy(service);
        try
        {
            var existing = proxy.GetExistingCollection(name);
            if (existing == null)
                return Task.FromResult(Fail<ResultObject>(ErrorCollectionNotFound));
            var hosts = (existing.SessionHosts ?? []).Select(h => h.Trim().ToLowerInvariant()).Where(h => h.Length > 0).ToList();
            var servers = _db.RDSServers.Where(s => hosts.Contains(s.FqdName)).ToList();
            if (servers.Any(s => (s.ItemID != null && s.ItemID != itemId) || s.RdsCollectionID != null))
                return Task.FromResult(Fail<ResultObject>(ErrorServerNotFree));
            foreach (var fqdn in hosts.Where(h => servers.All(s => s.FqdName != h)))
            {
                var row = new RDSServersEntity { FqdName = fqdn, Name = fqdn.Split('.')[0], NetBiosName = fqdn.Split('.')[0].ToUpperInvariant(), Description = "", ConnectionEnabled = true };
                _db.RDSServers.Add(row);
                servers.Add(row);
            }
            var groups = (existing.UserGroups ?? []).ToHashSet(StringComparer.OrdinalIgnoreCase);
            var accounts = _db.ExchangeAccounts.Where(a => a.ItemID == itemId).AsEnumerable()
                .Where(a => groups.Contains(a.AccountName ?? "") || groups.Contains(a.SamAccountName ?? "")).ToList();
            var collection = new RdsCollection
            {
                Name = existing.Name ?? name,
                DisplayName = existing.Name ?? name,
                Description = existing.Description ?? "",
                ItemId = itemId,
                Servers = servers.Select(s => ToServer(s)).ToList(),
            };
            proxy.ImportCollection(orgId, collection, accounts.Select(HostName), O365(itemId));
            var record = new RDSCollectionsEntity
            {
                ItemID = itemId,
                Name = collection.Name,
                DisplayName = collection.DisplayName,
                Description = collection.Description,
                Alias = collection.Name,
                CollectionStatus = (int)RdsCollectionStatus.Active,
            };
            _db.RDSCollections.Add(record);
            _db.SaveChanges();
            foreach (var s in servers)
            {
                s.ItemID = itemId;
                s.RdsCollectionID = record.ID;
            }
            foreach (var a in accounts)
                _db.RDSCollectionUsers.Add(new RDSCollectionUsersEntity { RdsCollectionID = record.ID, AccountID = a.AccountID, NewRecord = false, IsLocalAdmin = false });
            _db.SaveChanges();
            return Task.FromResult(new ResultObject { IsSuccess = true, AdditionalInfo = record.ID.ToString(CultureInfo.InvariantCulture) });
        }
        catch (Exception ex) when (ex is not UnauthorizedAccessException)
        {
            return Task.FromResult(Fail<ResultObject>(ErrorProvider, ex));
        }
    }

    #endregion

    #region Chocolatey

    private static ChocoSource ToSource(ChocoSourcesEntity s) => new() { Id = s.ID, Name = s.Name, Url = s.Url, Status = (ChocoPackageStatus)s.Status };

    private static ChocoPackage ToPackage(ChocoSourcePackagesEntity p) => new()
    {
        Id = p.ID,
        Name = p.Name,
        Title = p.Title,
        Version = p.Version,
        PublishedDate = p.PublishedDate,
        Description = p.Description,
        Status = (ChocoPackageStatus)p.Status,
        SourceId = p.SourceID,
    };

    public List<ChocoSource> GetChocoSources() => _db.ChocoSources.OrderBy(s => s.Name).AsEnumerable().Select(ToSource).ToList();

    public ChocoSource GetChocoSource(int id)
    {
        var row = _db.ChocoSources.FirstOrDefault(s => s.ID == id);
        return row == null ? null! : ToSource(row);
    }

    private static void CheckSource(ChocoSource source)
    {
        if (string.IsNullOrWhiteSpace(source?.Name) || !Uri.TryCreate(source.Url, UriKind.Absolute, out _))
            throw new ArgumentException("A Chocolatey source needs a name and an absolute URL.", nameof(source));
    }

    public int AddChocoSource(ChocoSource chocoSource)
    {
        DemandAdmin();
        CheckSource(chocoSource);
        var row = new ChocoSourcesEntity { Name = chocoSource.Name.Trim(), Url = chocoSource.Url.Trim(), Status = (int)chocoSource.Status };
        _db.ChocoSources.Add(row);
        _db.SaveChanges();
        return row.ID;
    }

    public void UpdateChocoSource(ChocoSource chocoSource)
    {
        DemandAdmin();
        CheckSource(chocoSource);
        var row = _db.ChocoSources.FirstOrDefault(s => s.ID == chocoSource.Id) ?? throw new InvalidOperationException($"Chocolatey source {chocoSource.Id} is not found.");
        row.Name = chocoSource.Name.Trim();
        row.Url = chocoSource.Url.Trim();
        row.Status = (int)chocoSource.Status;
        _db.SaveChanges();
    }

    /// <summary>Removes the source with its packages; a package still installed on a session host keeps the source.</summary>
    public void RemoveChocoSource(int id)
    {
        DemandAdmin();
        var packages = _db.ChocoSourcePackages.Where(p => p.SourceID == id).Select(p => p.ID).ToList();
        if (_db.RDSServerApplications.Any(a => packages.Contains(a.PackageID)))
            throw new InvalidOperationException("Packages of the source are installed on session hosts.");
        _db.ChocoSourcePackages.RemoveRange(_db.ChocoSourcePackages.Where(p => p.SourceID == id));
        _db.ChocoSources.RemoveRange(_db.ChocoSources.Where(s => s.ID == id));
        _db.SaveChanges();
    }

    public ChocoPackagesPaged GetChocoPackagesPaged(int sourceId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows, ChocoPackageStatus? status)
    {
        DemandAdmin();
        var query = _db.ChocoSourcePackages.Where(p => p.SourceID == sourceId);
        if (status is ChocoPackageStatus s)
            query = query.Where(p => p.Status == (int)s);
        var (count, page) = Paged(query.AsEnumerable().Select(ToPackage), filterColumn, filterValue, sortColumn, startRow, maximumRows,
            (p, column) => column switch
            {
                nameof(ChocoPackage.Title) => p.Title,
                nameof(ChocoPackage.Version) => p.Version,
                nameof(ChocoPackage.Description) => p.Description,
                _ => p.Name,
            }, nameof(ChocoPackage.Name));
        return new ChocoPackagesPaged { Count = count, Items = page };
    }

    public void UpdateChocoPackages(int[] packageIds, ChocoPackageStatus status)
    {
        DemandAdmin();
        var ids = packageIds ?? [];
        foreach (var p in _db.ChocoSourcePackages.Where(p => ids.Contains(p.ID)))
            p.Status = (int)status;
        _db.SaveChanges();
    }

    /// <summary>The packages that may be installed: active ones of active sources.</summary>
    private List<ChocoSourcePackagesEntity> ActivePackages() =>
        (from p in _db.ChocoSourcePackages
         join s in _db.ChocoSources on p.SourceID equals s.ID
         where p.Status == (int)ChocoPackageStatus.Active && s.Status == (int)ChocoPackageStatus.Active
         select p).ToList();

    /// <summary>
    /// The servers' applications: installed ones (None), installed ones with a newer version (Outdated), or the
    /// installable ones not on every server (UnInstalled). An installed version is the oldest among the servers.
    /// </summary>
    private ChocoApplicationsPaged Applications(List<int> serverIds, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows, ChocoOperationType operationType)
    {
        var installed = (from a in _db.RDSServerApplications
                         join p in _db.ChocoSourcePackages on a.PackageID equals p.ID
                         where serverIds.Contains(a.ServerID)
                         select new { a.ServerID, a.Version, Package = p }).ToList();
        IEnumerable<ChocoApplication> apps = operationType switch
        {
            ChocoOperationType.UnInstalled => ActivePackages()
                .Where(p => installed.Count(i => i.Package.ID == p.ID) < serverIds.Count)
                .Select(p => new ChocoApplication { PackageId = p.ID, Name = p.Name, Title = p.Title, Version = p.Version, InstalledVersion = "" }),
            _ => installed.GroupBy(i => i.Package.ID).Select(g => new ChocoApplication
            {
                PackageId = g.Key,
                Name = g.First().Package.Name,
                Title = g.First().Package.Title,
                Version = g.First().Package.Version,
                InstalledVersion = g.Select(i => i.Version ?? "").OrderBy(v => v, StringComparer.Ordinal).First(),
            }).Where(a => operationType != ChocoOperationType.Outdated || a.Version != a.InstalledVersion),
        };
        var (count, page) = Paged(apps, filterColumn, filterValue, sortColumn ?? "", startRow, maximumRows,
            (a, column) => column == nameof(ChocoApplication.Title) ? a.Title : a.Name, nameof(ChocoApplication.Name));
        return new ChocoApplicationsPaged { Count = count, Items = page };
    }

    /// <summary>A session host that the caller may manage: an administrator's any, else one of an organization it changes.</summary>
    private RDSServersEntity? ManagedServer(int serverId)
    {
        var row = _db.RDSServers.FirstOrDefault(s => s.ID == serverId);
        if (row == null)
            return null;
        if (row.ItemID is int itemId)
        {
            if (CheckOrgWrite(itemId, out _, out _) != null)
                throw new UnauthorizedAccessException($"The signed-in user may not manage session host {serverId}.");
        }
        else
        {
            DemandAdmin();
        }
        return row;
    }

    public ChocoApplicationsPaged GetRdsServerChocoApplications(int serverId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows, ChocoOperationType operationType)
    {
        var row = ManagedServer(serverId) ?? throw new InvalidOperationException($"Session host {serverId} is not found.");
        return Applications([row.ID], filterColumn, filterValue, sortColumn, startRow, maximumRows, operationType);
    }

    public ChocoApplicationsPaged GetRdsCollectionChocoApplications(int collectionId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows, ChocoOperationType operationType)
    {
        var row = DemandCollection(collectionId);
        var servers = _db.RDSServers.Where(s => s.RdsCollectionID == row.ID).Select(s => s.ID).ToList();
        return Applications(servers, filterColumn, filterValue, sortColumn, startRow, maximumRows, operationType);
    }

    private enum ChocoWork { Install, Uninstall, Upgrade }

    /// <summary>Installs, removes or upgrades the packages on the servers through the host, recording each server's version.</summary>
    private ResultObject OnServers(IEnumerable<RDSServersEntity> servers, int[] packageIds, ChocoWork work)
    {
        var ids = packageIds ?? [];
        var packages = _db.ChocoSourcePackages.Where(p => ids.Contains(p.ID)).ToList();
        if (packages.Count != ids.Distinct().Count())
            return Fail<ResultObject>("REMOTE_DESKTOP_SERVICES_CHOCO_PACKAGE_NOT_FOUND");
        if (work == ChocoWork.Install && packages.Any(p => p.Status != (int)ChocoPackageStatus.Active))
            return Fail<ResultObject>("REMOTE_DESKTOP_SERVICES_CHOCO_PACKAGE_INACTIVE");
        var result = Ok();
        foreach (var server in servers)
        {
            var proxy = Proxy(ServiceFor(server.ItemID, server.AzureServiceId));
            foreach (var p in packages)
            {
                var installed = _db.RDSServerApplications.FirstOrDefault(a => a.ServerID == server.ID && a.PackageID == p.ID);
                if ((work == ChocoWork.Install) == (installed != null) && work != ChocoWork.Upgrade)
                    continue;
                if (work == ChocoWork.Upgrade && (installed == null || installed.Version == p.Version))
                    continue;
                var step = Try(() =>
                {
                    var package = ToPackage(p);
                    switch (work)
                    {
                        case ChocoWork.Install:
                            proxy.InstallChocoPackageOnServer(server.FqdName, package);
                            _db.RDSServerApplications.Add(new RDSServerApplicationsEntity { ServerID = server.ID, PackageID = p.ID, Version = p.Version });
                            break;
                        case ChocoWork.Uninstall:
                            proxy.UninstallChocoPackageOnServer(server.FqdName, package);
                            _db.RDSServerApplications.Remove(installed!);
                            break;
                        default:
                            proxy.UpgradeChocoPackageOnServer(server.FqdName, package);
                            installed!.Version = p.Version;
                            break;
                    }
                    _db.SaveChanges();
                });
                if (!step.IsSuccess)
                {
                    result.IsSuccess = false;
                    result.ErrorCodes.AddRange(step.ErrorCodes.Select(e => $"{server.FqdName}/{p.Name}: {e}"));
                }
            }
        }
        return result;
    }

    private ResultObject OnServer(int serverId, int packageId, ChocoWork work)
    {
        var row = ManagedServer(serverId);
        return row == null ? Fail<ResultObject>(ErrorServerNotFound) : OnServers([row], [packageId], work);
    }

    private ResultObject OnCollection(int collectionId, int[] packageIds, ChocoWork work)
    {
        var denied = CheckCollectionWrite(collectionId, out var row, out _);
        if (denied != null)
            return Fail<ResultObject>(denied);
        return OnServers(_db.RDSServers.Where(s => s.RdsCollectionID == row.ID).ToList(), packageIds, work);
    }

    public ResultObject InstallChocoPackageOnRdsServer(int serverId, int packageId) => OnServer(serverId, packageId, ChocoWork.Install);

    public ResultObject UninstallChocoPackageOnRdsServer(int serverId, int packageId) => OnServer(serverId, packageId, ChocoWork.Uninstall);

    public ResultObject UpgradeChocoPackageOnRdsServer(int serverId, int packageId) => OnServer(serverId, packageId, ChocoWork.Upgrade);

    public ResultObject InstallChocoPackagesOnRdsCollectionServers(int collectionId, int[] packageIds) => OnCollection(collectionId, packageIds, ChocoWork.Install);

    public ResultObject UninstallChocoPackagesOnRdsCollectionServers(int collectionId, int[] packageIds) => OnCollection(collectionId, packageIds, ChocoWork.Uninstall);

    public ResultObject UpgradeChocoPackagesOnRdsCollectionServers(int collectionId, int[] packageIds) => OnCollection(collectionId, packageIds, ChocoWork.Upgrade);

    #endregion
}
