using System.Collections.ObjectModel;
using System.IO.Compression;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using System.Security;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.OS;
using TalleRex.Providers.Base.SharePoint;

namespace TalleRex.Core.Providers.SharePoint;

/// <summary>
/// SharePoint Server (provider HostedSharePoint30): site collections, web applications and solutions through
/// SharePoint's PowerShell cmdlets (Get-/New-/Set-/Remove-/Backup-/Restore-SPSite, New-/Remove-SPWebApplication,
/// the SPSolution cmdlets) in a local runspace on the farm's server; the server's users and groups through the local
/// accounts cmdlets. Backups and uploaded chunks are files in this machine's temp folder.
/// </summary>
public class HostedSharePointServer : HostingServiceProviderBase, IHostedSharePointServerEnt, ISharePointServer
{
    /// <summary>The root web application of the farm (the service's RootWebApplicationUri setting).</summary>
    protected string? RootWebApplicationUri => ProviderSettings["RootWebApplicationUri"];

    /// <summary>Installed where SharePoint's site cmdlets can be run.</summary>
    public override bool IsInstalled() =>
        Run("Get-Command", ("Name", "Get-SPSite"), ("ErrorAction", "SilentlyContinue")).Count > 0;

    // ---- PowerShell ----

    /// <summary>Runs the cmdlet in a new local runspace and returns its output; an error it writes throws.</summary>
    protected virtual Collection<PSObject> Run(string cmdlet, params (string Name, object? Value)[] parameters)
    {
        using var runspace = RunspaceFactory.CreateRunspace();
        runspace.Open();
        using var powerShell = PowerShell.Create();
        powerShell.Runspace = runspace;
        var command = new Command(cmdlet);
        foreach (var (name, value) in parameters)
            if (value != null)
                command.Parameters.Add(name, value);
        powerShell.Commands.AddCommand(command);
        var results = powerShell.Invoke();
        if (powerShell.HadErrors && powerShell.Streams.Error.Count > 0)
        {
            var error = powerShell.Streams.Error[0];
            throw new InvalidOperationException($"{cmdlet} failed: {error.Exception?.Message ?? error.ToString()}", error.Exception);
        }
        return results;
    }

    private static object? Value(PSObject? o, string name) =>
        o?.Properties[name]?.Value is { } value ? (value is PSObject ps ? ps.BaseObject is PSCustomObject ? ps : ps.BaseObject : value) : null;

    private static PSObject? Child(PSObject o, string name) => Value(o, name) as PSObject;

    private static string? Str(PSObject? o, string name) => Value(o, name)?.ToString();

    private static long Long(PSObject? o, string name) => Value(o, name) is { } v ? LanguagePrimitives.ConvertTo<long>(v) : 0;

    // ---- site collections ----

    /// <summary>The languages of the farm's site templates.</summary>
    public int[] Enterprise_GetSupportedLanguages() =>
        Run("Get-SPWebTemplate").Select(t => (int)Long(t, "LocaleId")).Where(l => l > 0).Distinct().OrderBy(l => l).ToArray();

    public SharePointEnterpriseSiteCollection[] Enterprise_GetSiteCollections() =>
        Run("Get-SPSite", ("Limit", "All")).Select(ToSiteCollection).ToArray();

    /// <summary>The collection at the url; null when there is none.</summary>
    public SharePointEnterpriseSiteCollection Enterprise_GetSiteCollection(string url) =>
        Run("Get-SPSite", ("Identity", url), ("ErrorAction", "SilentlyContinue")).Select(ToSiteCollection).FirstOrDefault()!;

    private static SharePointEnterpriseSiteCollection ToSiteCollection(PSObject site)
    {
        var owner = Child(site, "Owner");
        var web = Child(site, "RootWeb");
        var quota = Child(site, "Quota");
        var url = Str(site, "Url")!;
        return new SharePointEnterpriseSiteCollection
        {
            Name = url, Url = url, Title = Str(web, "Title")!, Description = Str(web, "Description")!, LocaleId = (int)Long(web, "Language"),
            OwnerLogin = Str(owner, "UserLogin")!, OwnerName = Str(owner, "DisplayName")!, OwnerEmail = Str(owner, "Email")!,
            MaxSiteStorage = Long(quota, "StorageMaximumLevel") / Mb, WarningStorage = Long(quota, "StorageWarningLevel") / Mb,
        };
    }

    private const long Mb = 1024 * 1024;

    /// <summary>Made with the team site template, in its language, with its quota (MB; none when not above 0).</summary>
    public void Enterprise_CreateSiteCollection(SharePointEnterpriseSiteCollection siteCollection)
    {
        if (string.IsNullOrWhiteSpace(siteCollection?.Url))
            throw new ArgumentException("The site collection has no url.", nameof(siteCollection));
        Run("New-SPSite", ("Url", siteCollection.Url), ("OwnerAlias", siteCollection.OwnerLogin), ("OwnerEmail", siteCollection.OwnerEmail),
            ("Name", siteCollection.Title), ("Description", siteCollection.Description),
            ("Language", siteCollection.LocaleId > 0 ? siteCollection.LocaleId : null), ("Template", "STS#0"));
        if (siteCollection.MaxSiteStorage > 0 || siteCollection.WarningStorage > 0)
            Enterprise_UpdateQuotas(siteCollection.Url, siteCollection.MaxSiteStorage, siteCollection.WarningStorage);
    }

    /// <summary>The quota in MB; 0 or less is no limit.</summary>
    public void Enterprise_UpdateQuotas(string url, long maxSize, long warningSize) =>
        Run("Set-SPSite", ("Identity", url), ("MaxSize", Math.Max(maxSize, 0) * Mb), ("WarningSize", Math.Max(warningSize, 0) * Mb));

    /// <summary>The storage that each collection uses, in MB (rounded up).</summary>
    public SharePointSiteDiskSpace[] Enterprise_CalculateSiteCollectionsDiskSpace(string[] urls) =>
        (urls ?? []).Select(u => new SharePointSiteDiskSpace { Url = u, DiskSpace = (Enterprise_GetSiteCollectionSize(u) + Mb - 1) / Mb }).ToArray();

    /// <summary>The storage that the collection uses, in bytes.</summary>
    public long Enterprise_GetSiteCollectionSize(string url) =>
        Long(Child(Run("Get-SPSite", ("Identity", url)).First(), "Usage"), "Storage");

    public void Enterprise_DeleteSiteCollection(SharePointEnterpriseSiteCollection siteCollection) =>
        Run("Remove-SPSite", ("Identity", siteCollection.Url), ("Confirm", false));

    /// <summary>Backs the collection up into the temp folder (a .bak, zipped to a .zip when asked); returns the file's path.</summary>
    public string Enterprise_BackupSiteCollection(string url, string filename, bool zip) => Backup(url, filename, zip);

    public void Enterprise_RestoreSiteCollection(SharePointEnterpriseSiteCollection siteCollection, string filename) =>
        Restore(siteCollection.Url, filename);

    public byte[] Enterprise_GetTempFileBinaryChunk(string path, long offset, int length) => GetTempFileBinaryChunk(path, offset, length);

    public string Enterprise_AppendTempFileBinaryChunk(string fileName, string path, byte[] chunk) => AppendTempFileBinaryChunk(fileName, path, chunk);

    /// <summary>The people picker of the collection searches only that OU.</summary>
    public void Enterprise_SetPeoplePickerOu(string site, string ou) =>
        Run("Set-SPSite", ("Identity", site), ("UserAccountDirectoryPath", ou ?? ""));

    // ---- backups and temp files ----

    private static string TempFolder()
    {
        var folder = Path.Combine(Path.GetTempPath(), "TalleRex.SharePoint");
        Directory.CreateDirectory(folder);
        return folder;
    }

    private string Backup(string url, string fileName, bool zip)
    {
        var name = Path.GetFileNameWithoutExtension(string.IsNullOrWhiteSpace(fileName) ? new Uri(url).Host : Path.GetFileName(fileName));
        var bak = Path.Combine(TempFolder(), name + ".bak");
        Run("Backup-SPSite", ("Identity", url), ("Path", bak), ("Force", true));
        if (!zip)
            return bak;
        var zipPath = Path.Combine(TempFolder(), name + ".zip");
        File.Delete(zipPath);
        using (var archive = ZipFile.Open(zipPath, ZipArchiveMode.Create))
            archive.CreateEntryFromFile(bak, Path.GetFileName(bak));
        File.Delete(bak);
        return zipPath;
    }

    /// <summary>Restores the collection at the url from a .bak file (or the first .bak in a .zip), replacing what is there.</summary>
    private void Restore(string url, string fileName)
    {
        var path = fileName;
        if (string.Equals(Path.GetExtension(fileName), ".zip", StringComparison.OrdinalIgnoreCase))
        {
            using var archive = ZipFile.OpenRead(fileName);
            var entry = archive.Entries.FirstOrDefault(e => e.Name.EndsWith(".bak", StringComparison.OrdinalIgnoreCase))
                ?? throw new InvalidDataException($"'{fileName}' holds no site backup.");
            path = Path.Combine(TempFolder(), Guid.NewGuid().ToString("N") + ".bak");
            entry.ExtractToFile(path);
        }
        try
        {
            Run("Restore-SPSite", ("Identity", url), ("Path", path), ("Force", true), ("Confirm", false));
        }
        finally
        {
            if (path != fileName)
                File.Delete(path);
        }
    }

    public byte[] GetTempFileBinaryChunk(string path, long offset, int length)
    {
        using var stream = File.OpenRead(path);
        stream.Seek(offset, SeekOrigin.Begin);
        var buffer = new byte[Math.Max(0, Math.Min(length, stream.Length - offset))];
        stream.ReadExactly(buffer);
        return buffer;
    }

    /// <summary>The first chunk (no path) starts a new file of that name in the temp folder.</summary>
    public string AppendTempFileBinaryChunk(string fileName, string path, byte[] chunk)
    {
        if (string.IsNullOrEmpty(path))
        {
            var folder = Path.Combine(TempFolder(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            path = Path.Combine(folder, Path.GetFileName(fileName));
        }
        using (var stream = new FileStream(path, FileMode.Append, FileAccess.Write))
            stream.Write(chunk ?? []);
        return path;
    }

    // ---- sites over web applications ----

    /// <summary>The site becomes a web application at http://name with its root site collection.</summary>
    public void ExtendVirtualServer(SharePointSite site)
    {
        var url = "http://" + site.Name;
        Run("New-SPWebApplication", ("Name", site.Name), ("Url", url), ("ApplicationPool", site.Name));
        Run("New-SPSite", ("Url", url), ("OwnerAlias", site.GetValue<string>("OwnerLogin") ?? site.Name), ("Name", site.Name), ("Template", "STS#0"));
    }

    public void UnextendVirtualServer(string url, bool deleteContent) =>
        Run("Remove-SPWebApplication", ("Identity", url), ("RemoveContentDatabases", deleteContent), ("Confirm", false));

    public string BackupVirtualServer(string url, string fileName, bool zipBackup) => Backup(url, fileName, zipBackup);

    public void RestoreVirtualServer(string url, string fileName) => Restore(url, fileName);

    public string[] GetInstalledWebParts(string url) =>
        Run("Get-SPSolution").Where(s => Value(s, "DeployedWebApplications") is { } apps
                && LanguagePrimitives.ConvertTo<string[]>(apps).Contains(url, StringComparer.OrdinalIgnoreCase))
            .Select(s => Str(s, "Name")!).ToArray();

    /// <summary>Adds the package (a .wsp file) to the farm where it is new and deploys it to the web application.</summary>
    public void InstallWebPartsPackage(string url, string packageName)
    {
        var name = Path.GetFileName(packageName);
        if (Run("Get-SPSolution", ("Identity", name), ("ErrorAction", "SilentlyContinue")).Count == 0)
            Run("Add-SPSolution", ("LiteralPath", packageName));
        Run("Install-SPSolution", ("Identity", name), ("WebApplication", url), ("GACDeployment", true));
    }

    public void DeleteWebPartsPackage(string url, string packageName)
    {
        var name = Path.GetFileName(packageName);
        Run("Uninstall-SPSolution", ("Identity", name), ("WebApplication", url), ("Confirm", false));
        if (Run("Get-SPSolution", ("Identity", name)).All(s => Value(s, "DeployedWebApplications") is not { } apps || LanguagePrimitives.ConvertTo<string[]>(apps).Length == 0))
            Run("Remove-SPSolution", ("Identity", name), ("Confirm", false));
    }

    // ---- users and groups of the server ----

    public bool UserExists(string username) => Run("Get-LocalUser", ("Name", username), ("ErrorAction", "SilentlyContinue")).Count > 0;

    public string[] GetUsers() => Run("Get-LocalUser").Select(u => Str(u, "Name")!).ToArray();

    public SystemUser GetUser(string username) => Run("Get-LocalUser", ("Name", username), ("ErrorAction", "SilentlyContinue"))
        .Select(u => new SystemUser { Name = Str(u, "Name")!, Properties = { ["FullName"] = Str(u, "FullName") ?? "", ["Description"] = Str(u, "Description") ?? "" } })
        .FirstOrDefault()!;

    private static SecureString? Secure(string? password)
    {
        if (string.IsNullOrEmpty(password))
            return null;
        var secure = new SecureString();
        foreach (var c in password) secure.AppendChar(c);
        secure.MakeReadOnly();
        return secure;
    }

    /// <summary>The user's FullName, Description and Password come from its properties.</summary>
    public void CreateUser(SystemUser user) =>
        Run("New-LocalUser", ("Name", user.Name), ("FullName", user.Properties.GetValueOrDefault("FullName")),
            ("Description", user.Properties.GetValueOrDefault("Description")), ("Password", Secure(user.Properties.GetValueOrDefault("Password"))),
            ("NoPassword", string.IsNullOrEmpty(user.Properties.GetValueOrDefault("Password")) ? true : null));

    public void UpdateUser(SystemUser user) =>
        Run("Set-LocalUser", ("Name", user.Name), ("FullName", user.Properties.GetValueOrDefault("FullName")),
            ("Description", user.Properties.GetValueOrDefault("Description")));

    public void ChangeUserPassword(string username, string password) =>
        Run("Set-LocalUser", ("Name", username), ("Password", Secure(password) ?? throw new ArgumentException("The password is empty.", nameof(password))));

    public void DeleteUser(string username) => Run("Remove-LocalUser", ("Name", username));

    public bool GroupExists(string groupName) => Run("Get-LocalGroup", ("Name", groupName), ("ErrorAction", "SilentlyContinue")).Count > 0;

    public string[] GetGroups() => Run("Get-LocalGroup").Select(g => Str(g, "Name")!).ToArray();

    /// <summary>The group with its Description and its Members (names, comma-separated) as properties.</summary>
    public SystemGroup GetGroup(string groupName)
    {
        var group = Run("Get-LocalGroup", ("Name", groupName), ("ErrorAction", "SilentlyContinue")).FirstOrDefault();
        if (group == null)
            return null!;
        var members = Run("Get-LocalGroupMember", ("Group", groupName)).Select(m => Str(m, "Name"));
        return new SystemGroup { Name = Str(group, "Name")!, Properties = { ["Description"] = Str(group, "Description") ?? "", ["Members"] = string.Join(",", members) } };
    }

    public void CreateGroup(SystemGroup group)
    {
        Run("New-LocalGroup", ("Name", group.Name), ("Description", group.Properties.GetValueOrDefault("Description")));
        SetMembers(group);
    }

    public void UpdateGroup(SystemGroup group)
    {
        Run("Set-LocalGroup", ("Name", group.Name), ("Description", group.Properties.GetValueOrDefault("Description") ?? ""));
        SetMembers(group);
    }

    /// <summary>The group's members become those its Members property names, where it names them.</summary>
    private void SetMembers(SystemGroup group)
    {
        if (!group.Properties.TryGetValue("Members", out var list))
            return;
        var wanted = list.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
        var current = Run("Get-LocalGroupMember", ("Group", group.Name)).Select(m => Str(m, "Name")!).ToArray();
        var gone = current.Except(wanted, StringComparer.OrdinalIgnoreCase).ToArray();
        var added = wanted.Except(current, StringComparer.OrdinalIgnoreCase).ToArray();
        if (gone.Length > 0) Run("Remove-LocalGroupMember", ("Group", group.Name), ("Member", gone));
        if (added.Length > 0) Run("Add-LocalGroupMember", ("Group", group.Name), ("Member", added));
    }

    public void DeleteGroup(string groupName) => Run("Remove-LocalGroup", ("Name", groupName));
}
