using System.Management.Automation;
using System.Xml.Linq;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.FTP;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.HostedSolution.ACL;
using TalleRex.Providers.Base.HostedSolution.Import;
using TalleRex.Providers.Base.OS;
using TalleRex.Providers.Base.RemoteDesktopServices;
using TalleRex.Providers.Base.ResultObjects;
using TalleRex.Providers.Base.Web;

namespace TalleRex.Providers.HostedSolution;

/// <summary>
/// The rest of the organization provider: password policies (the domain's, and a fine-grained one per organization
/// applied to its group), logons and password ages, import lookups, OU permissions, privileged access (time-limited
/// membership of a shadow group), locations (OUs below the organization's), accounts of web sites and FTP, and the
/// group policies: an organization's mapped drives are the Drives.xml preferences of its GPO
/// ("&lt;organization id&gt;-DriveMaps", linked to its OU) in the domain's SYSVOL.
/// </summary>
public partial class OrganizationProvider
{
    // ---------------------------------------------------------------
    // Passwords and logons
    // ---------------------------------------------------------------

    public PasswordPolicyResult GetPasswordPolicy()
    {
        var p = Run("Get-ADDefaultDomainPasswordPolicy").First();
        int Minutes(string name) => Value(p, name) is { } v ? (int)LanguagePrimitives.ConvertTo<TimeSpan>(v).TotalMinutes : 0;
        int Int(string name) => Value(p, name) is { } v ? LanguagePrimitives.ConvertTo<int>(v) : 0;
        return new PasswordPolicyResult
        {
            IsSuccess = true,
            Value = new OrganizationPasswordSettings
            {
                Enabled = true, MinimumLength = Int("MinPasswordLength"), PasswordComplexityEnabled = Bool(p, "ComplexityEnabled"),
                EnforcePasswordHistory = Int("PasswordHistoryCount"), MaxPasswordAge = Minutes("MaxPasswordAge") / 1440, MinPasswordAge = Minutes("MinPasswordAge") / 1440,
                AccountLockoutThreshold = Int("LockoutThreshold"), LockoutSettingsEnabled = Int("LockoutThreshold") > 0,
                AccountLockoutDuration = Minutes("LockoutDuration"), ResetAccountLockoutCounterAfter = Minutes("LockoutObservationWindow"),
            },
        };
    }

    /// <summary>The organization's fine-grained password policy ("&lt;organization id&gt;-PSO", applied to its group); off, it is removed.</summary>
    public void ApplyPasswordSettings(string organizationId, OrganizationPasswordSettings passwordSettings)
    {
        var name = organizationId + "-PSO";
        var existing = Run("Get-ADFineGrainedPasswordPolicy", ("Filter", $"Name -eq {Q(name)}")).Count > 0;
        if (passwordSettings == null || !passwordSettings.Enabled)
        {
            if (existing)
                Run("Remove-ADFineGrainedPasswordPolicy", ("Identity", name), ("Confirm", false));
            return;
        }
        var s = passwordSettings;
        (string, object)[] values = [("MinPasswordLength", s.MinimumLength), ("ComplexityEnabled", s.PasswordComplexityEnabled),
            ("PasswordHistoryCount", s.EnforcePasswordHistory), ("MaxPasswordAge", TimeSpan.FromDays(s.MaxPasswordAge)), ("MinPasswordAge", TimeSpan.FromDays(s.MinPasswordAge)),
            ("LockoutThreshold", s.LockoutSettingsEnabled ? s.AccountLockoutThreshold : 0),
            ("LockoutDuration", TimeSpan.FromMinutes(s.AccountLockoutDuration)), ("LockoutObservationWindow", TimeSpan.FromMinutes(s.ResetAccountLockoutCounterAfter))];
        if (existing)
            Run("Set-ADFineGrainedPasswordPolicy", [("Identity", name), .. values]);
        else
        {
            Run("New-ADFineGrainedPasswordPolicy", [("Name", name), ("Precedence", 10), .. values]);
            Run("Add-ADFineGrainedPasswordPolicySubject", ("Identity", name), ("Subjects", Str(FindGroup(organizationId, organizationId), "DistinguishedName")));
        }
    }

    /// <summary>Enabled users whose password is older than the policy's (the default maximum age when the domain's is none).</summary>
    public IEnumerable<OrganizationUser> GetOrganizationUsersWithExpiredPassword(string organizationId, int defaultMaxDays)
    {
        var maxDays = GetPasswordPolicy().Value.MaxPasswordAge is > 0 and var d ? d : defaultMaxDays;
        return Find("Get-ADUser", "Enabled -eq 'True'", OrgOu(organizationId), ["*"]).Select(ToUser)
            .Where(u => !u.PasswordNeverExpires && u.PasswordSetDateTime.AddDays(maxDays) < DateTime.Now)
            .Select(u => { u.PasswordExpirationDateTime = u.PasswordSetDateTime.AddDays(maxDays); return u; }).ToList();
    }

    public OrganizationUser[] GetOrganizationUsersPasswordNeverExpires(UserWithOrganizationId[] loginNamesByOrganizations)
        => GetOrganizationUsersWithExtraData(loginNamesByOrganizations).Where(u => u.PasswordNeverExpires).ToArray();

    public string[] GetOrganizationPasswordNeverExpiresAccounts(string organizationId)
        => Find("Get-ADUser", "PasswordNeverExpires -eq 'True'", OrgOu(organizationId)).Select(u => Str(u, "SamAccountName")).ToArray();

    public OrganizationUser GetOrganizationUserWithExtraData(string loginName, string organizationId) => GetUserGeneralSettings(loginName, organizationId);

    public OrganizationUser[] GetOrganizationUsersWithExtraData(UserWithOrganizationId[] loginNamesByOrganizations)
        => (loginNamesByOrganizations ?? []).Select(u => Find("Get-ADUser", $"SamAccountName -eq {Q(u.LoginName)}", OrgOu(u.OrganizationId), ["*"]).FirstOrDefault())
            .Where(u => u != null).Select(ToUser).ToArray();

    public OrganizationUserWhenChanged[] GetOrganizationUsersWhenChanged(string orgDistinguishedName)
        => Find("Get-ADUser", "*", orgDistinguishedName, "whenChanged").Select(u => new OrganizationUserWhenChanged
        { SamAccountName = Str(u, "SamAccountName"), WhenChanged = Date(u, "whenChanged") ?? DateTime.MinValue }).ToArray();

    private static UserWithLastLogonDate Logon(PSObject u) => new()
    {
        SamAccountName = Str(u, "SamAccountName"), UserPrincipalName = Str(u, "UserPrincipalName"),
        LastLogonDate = Date(u, "LastLogonDate") is DateTime d ? new DateTimeOffset(d) : null,
    };

    public IEnumerable<UserWithLastLogonDate> GetOrganizationUserLastLogons(string organizationId) => GetOrganizationUsersByPath(OrgOu(organizationId));

    public UserWithLastLogonDate GetOrganizationUserLastLogon(string organizationId, string userPrincipalName)
        => Find("Get-ADUser", $"UserPrincipalName -eq {Q(userPrincipalName)}", OrgOu(organizationId), "LastLogonDate").Select(Logon).FirstOrDefault();

    public List<UserWithLastLogonDate> GetOrganizationUsersByPath(string adPath)
        => Find("Get-ADUser", "*", adPath, "LastLogonDate").Select(Logon).ToList();

    public DateTimeOffset? GetUserLastLogonDate(string userName)
        => Run("Get-ADUser", ("Identity", userName), ("Properties", new[] { "LastLogonDate" })).Select(Logon).FirstOrDefault()?.LastLogonDate;

    // ---------------------------------------------------------------
    // Import
    // ---------------------------------------------------------------

    /// <summary>The users and groups below the location's OU (the organization's when none) that the panel doesn't hold yet.</summary>
    public IEnumerable<DirectoryEntryForImport> FindOrgEntriesForImport(string organizationId, string locationId, string[] excludeNames)
        => EntriesForImport(string.IsNullOrEmpty(locationId) ? OrgOu(organizationId) : $"OU={Escape(locationId)},{OrgOu(organizationId)}", excludeNames);

    /// <summary>As above, below the ImportOu setting (the organization's OU when it is empty).</summary>
    public IEnumerable<DirectoryEntryForImport> FindAllEntriesForImport(string organizationId, string[] excludeNames)
        => EntriesForImport(string.IsNullOrEmpty(ImportOu) ? OrgOu(organizationId) : ImportOu, excludeNames);

    private List<DirectoryEntryForImport> EntriesForImport(string searchBase, string[] excludeNames)
    {
        var excluded = new HashSet<string>(excludeNames ?? [], StringComparer.OrdinalIgnoreCase);
        DirectoryEntryForImport Entry(PSObject o, ExchangeAccountType type)
        {
            var addresses = Strings(o, "proxyAddresses").Select(a => a.StartsWith("smtp:", StringComparison.OrdinalIgnoreCase) ? a[5..] : a).ToList();
            return new DirectoryEntryForImport
            {
                DisplayName = Str(o, "displayName") ?? Str(o, "Name"), AccountName = Str(o, "SamAccountName"), UserPrincipalName = Str(o, "UserPrincipalName"),
                PrimaryEmailAddress = Str(o, "mail"), EmailAddresses = addresses, Path = Str(o, "DistinguishedName"), Type = type,
            };
        }
        return Find("Get-ADUser", "*", searchBase, "displayName", "mail", "proxyAddresses").Select(u => Entry(u, ExchangeAccountType.User))
            .Concat(Find("Get-ADGroup", "*", searchBase, "displayName", "mail", "proxyAddresses").Select(g => Entry(g, ExchangeAccountType.SecurityGroup)))
            .Where(e => !excluded.Contains(e.AccountName)).ToList();
    }

    // ---------------------------------------------------------------
    // OU permissions: an organization's OU is read by its own group only, not by every signed-in account
    // ---------------------------------------------------------------

    private const string AclScript = "param($Ou, $Group, [bool]$Fix) " +
        "$acl = Get-Acl -Path \"AD:$Ou\"; $open = @($acl.Access | Where-Object { $_.IdentityReference -like '*Authenticated Users' -and -not $_.IsInherited }); " +
        "if ($Fix) { $open | ForEach-Object { [void]$acl.RemoveAccessRule($_) }; $sid = (Get-ADGroup -Identity $Group).SID; " +
        "$acl.AddAccessRule([System.DirectoryServices.ActiveDirectoryAccessRule]::new($sid, 'GenericRead', 'Allow', 'All')); Set-Acl -Path \"AD:$Ou\" -AclObject $acl; 0 } " +
        "else { $open.Count }";

    /// <summary>The OU's check: an error reading its permissions is told as the issue.</summary>
    private AclTestResult TestOu(string name, string ou, string group)
    {
        var result = new AclTestResult { Name = name, OuPath = ou, Issues = [] };
        try
        {
            if (LanguagePrimitives.ConvertTo<int>(RunScript(AclScript, ("Ou", ou), ("Group", group), ("Fix", false)).Last().BaseObject) > 0)
                result.Issues.Add(AclTestIssues.InternalError);
        }
        catch (Exception ex) when (ex is InvalidOperationException or RuntimeException)
        {
            result.Issues.Add(AclTestIssues.InternalError);
        }
        return result;
    }

    public AclTestResult[] GetAdAclIssues()
        => Run("Get-ADOrganizationalUnit", ("Filter", "*"), ("SearchBase", RootOu), ("SearchScope", "OneLevel"))
            .Select(o => TestOu(Str(o, "Name"), Str(o, "DistinguishedName"), Str(o, "Name"))).Where(r => r.Issues.Count > 0).ToArray();

    public void FixAdAclIssue(string ouPath)
        => RunScript(AclScript, ("Ou", ouPath), ("Group", ouPath.Split(',')[0][3..]), ("Fix", true));

    /// <summary>The organization's OU and those of its RDS collections.</summary>
    public AclTestResult GetAclIssues(string organizationId, string[] rdsCollections)
    {
        var result = TestOu(organizationId, OrgOu(organizationId), organizationId);
        foreach (var collection in rdsCollections ?? [])
            result.Issues.AddRange(TestOu(collection, $"OU={Escape(collection)},{OrgOu(organizationId)}", organizationId).Issues);
        return result;
    }

    public void FixAclIssues(string organizationId, string[] rdsCollections)
    {
        foreach (var ou in new[] { OrgOu(organizationId) }.Concat((rdsCollections ?? []).Select(c => $"OU={Escape(c)},{OrgOu(organizationId)}")))
            RunScript(AclScript, ("Ou", ou), ("Group", organizationId), ("Fix", true));
    }

    // ---------------------------------------------------------------
    // Privileged access: a time-limited membership of the shadow group
    // ---------------------------------------------------------------

    public UserShadowGroupMembership GetUserShadowGroupMembership(string pamIdentity, string shadowGroupDistinguishedName)
    {
        var user = Str(Run("Get-ADUser", ("Identity", pamIdentity)).First(), "DistinguishedName");
        var members = Strings(Run("Get-ADGroup", ("Identity", shadowGroupDistinguishedName), ("Properties", new[] { "member" }), ("ShowMemberTimeToLive", true)).First(), "member");
        // A member with a time to live reads "<TTL=seconds>,CN=...".
        var entry = members.FirstOrDefault(m => m.EndsWith(user, StringComparison.OrdinalIgnoreCase));
        var ttl = entry != null && entry.StartsWith("<TTL=") ? int.Parse(entry[5..entry.IndexOf('>')]) / 60 : (int?)null;
        return new UserShadowGroupMembership { IsMember = entry != null, TimeToLeave = ttl };
    }

    public void SetPrivilegedAccessManagement(string pamIdentity, string shadowGroupDistinguishedName, int timeToLeave)
        => Run("Add-ADGroupMember", ("Identity", shadowGroupDistinguishedName), ("Members", pamIdentity), ("MemberTimeToLive", TimeSpan.FromMinutes(timeToLeave)));

    public void RemovePrivilegedAccessManagement(string pamIdentity, string shadowGroupDistinguishedName)
        => Run("Remove-ADGroupMember", ("Identity", shadowGroupDistinguishedName), ("Members", pamIdentity), ("Confirm", false));

    // ---------------------------------------------------------------
    // Locations: OUs below the organization's
    // ---------------------------------------------------------------

    private string LocationOu(string organizationId, string locationId) => $"OU={Escape(locationId)},{OrgOu(organizationId)}";

    public OrganizationLocation CreateLocation(string organizationId, string locationId)
    {
        Run("New-ADOrganizationalUnit", ("Name", locationId), ("Path", OrgOu(organizationId)), ("ProtectedFromAccidentalDeletion", false));
        return new OrganizationLocation { LocationId = locationId, LocationName = locationId };
    }

    public OrganizationLocation GetLocationSettings(string organizationId, string locationId)
    {
        var ou = Run("Get-ADOrganizationalUnit", ("Identity", LocationOu(organizationId, locationId)), ("Properties", new[] { "*" })).First();
        return new OrganizationLocation
        {
            LocationId = locationId, LocationName = Str(ou, "description") ?? locationId, Address = Str(ou, "streetAddress"), City = Str(ou, "l"),
            State = Str(ou, "st"), Zip = Str(ou, "postalCode"), Country = Str(ou, "c"), WebsiteUrl = Str(ou, "wWWHomePage"),
            PhoneNumber = Str(ou, "telephoneNumber"), Fax = Str(ou, "facsimileTelephoneNumber"),
        };
    }

    /// <summary>The location's address on its OU, and on its users when asked.</summary>
    public void SetLocationSettings(string organizationId, OrganizationLocation location)
    {
        var ou = LocationOu(organizationId, location.LocationId);
        (string, object)[] address = [("streetAddress", location.Address), ("l", location.City), ("st", location.State), ("postalCode", location.Zip), ("c", location.Country)];
        SetAttributes("Set-ADOrganizationalUnit", ou, [.. address, ("description", location.LocationName), ("wWWHomePage", location.WebsiteUrl),
            ("telephoneNumber", location.PhoneNumber), ("facsimileTelephoneNumber", location.Fax)]);
        if (location.UpdateAddressOfAllAssociatedLocationUsers)
            foreach (var user in Find("Get-ADUser", "*", ou))
                SetAttributes("Set-ADUser", Str(user, "DistinguishedName"), address);
    }

    /// <summary>The location's accounts go back to the organization's OU, then the OU is removed.</summary>
    public void DeleteLocation(string organizationId, string locationId)
    {
        var ou = LocationOu(organizationId, locationId);
        foreach (var o in Find("Get-ADObject", "*", ou).Where(o => Str(o, "DistinguishedName") != ou))
            Run("Move-ADObject", ("Identity", Str(o, "DistinguishedName")), ("TargetPath", OrgOu(organizationId)));
        Run("Remove-ADOrganizationalUnit", ("Identity", ou), ("Recursive", true), ("Confirm", false));
    }

    /// <summary>The user into the location's OU (the organization's when none), renamed when a new name is given.</summary>
    public void MoveUserToLocation(string loginName, string organizationId, string locationId, string newName)
    {
        var dn = UserDn(loginName, organizationId);
        var target = string.IsNullOrEmpty(locationId) ? OrgOu(organizationId) : LocationOu(organizationId, locationId);
        if (!string.Equals(Parent(dn), target, StringComparison.OrdinalIgnoreCase))
        {
            Run("Move-ADObject", ("Identity", dn), ("TargetPath", target));
            dn = $"{dn.Split(',')[0]},{target}";
        }
        if (!string.IsNullOrEmpty(newName))
            Run("Rename-ADObject", ("Identity", dn), ("NewName", newName));
    }

    // ---------------------------------------------------------------
    // Accounts of web sites and FTP
    // ---------------------------------------------------------------

    /// <summary>A service account that can't change its password or sign in elsewhere, a member of its group (made when missing).</summary>
    private string CreateServiceAccount(string name, string password, bool enabled, string groupName, string usersOU, string groupsOU, string userWorkstations)
    {
        Run("New-ADUser", ("Name", name), ("SamAccountName", name), ("Path", usersOU), ("AccountPassword", Secure(password)), ("Enabled", enabled),
            ("PasswordNeverExpires", true), ("CannotChangePassword", true), ("LogonWorkstations", string.IsNullOrEmpty(userWorkstations) ? null : userWorkstations));
        if (!string.IsNullOrEmpty(groupName))
        {
            if (Find("Get-ADGroup", $"SamAccountName -eq {Q(groupName)}", groupsOU).Count == 0)
                Run("New-ADGroup", ("Name", groupName), ("SamAccountName", groupName), ("GroupScope", "Global"), ("GroupCategory", "Security"), ("Path", groupsOU));
            Run("Add-ADGroupMember", ("Identity", $"CN={Escape(groupName)},{groupsOU}"), ("Members", $"CN={Escape(name)},{usersOU}"));
        }
        return name;
    }

    public string CreateUserForWebsite(WebSite site, string webGroupName, string usersOU, string groupsOU, string userWorkstations)
        => CreateServiceAccount(site.AnonymousUsername, site.AnonymousUserPassword, true, webGroupName, usersOU, groupsOU, userWorkstations);

    public void CreateUserForFtp(FtpAccount ftpAccount, string groupName, string usersOU, string groupsOU, string userWorkstations)
        => CreateServiceAccount(ftpAccount.Name, ftpAccount.Password, ftpAccount.Enabled, groupName, usersOU, groupsOU, userWorkstations);

    public void DeleteUserInOU(string accountName, string ou)
    {
        foreach (var user in Find("Get-ADUser", $"SamAccountName -eq {Q(accountName)}", ou))
            Run("Remove-ADUser", ("Identity", Str(user, "DistinguishedName")), ("Confirm", false));
    }

    // ---------------------------------------------------------------
    // Group policies
    // ---------------------------------------------------------------

    /// <summary>The GPO by name (made and linked to the target when asked and missing), or null.</summary>
    private PSObject Gpo(string name, string linkTarget, bool create)
    {
        var gpo = Run("Get-GPO", ("All", true)).FirstOrDefault(g => string.Equals(Str(g, "DisplayName"), name, StringComparison.OrdinalIgnoreCase));
        if (gpo == null && create)
        {
            gpo = Run("New-GPO", ("Name", name), ("Domain", RootDomain)).First();
            if (linkTarget != null)
                Run("New-GPLink", ("Name", name), ("Target", linkTarget), ("LinkEnabled", "Yes"));
        }
        return gpo;
    }

    private string DriveMapsGpoName(string organizationId) => organizationId + "-DriveMaps";

    /// <summary>The domain's SYSVOL share: the SysvolPath setting, else \\&lt;RootDomain&gt;\SYSVOL.</summary>
    private string Sysvol => !string.IsNullOrEmpty(ProviderSettings["SysvolPath"]) ? ProviderSettings["SysvolPath"] : $@"\\{RootDomain}\SYSVOL";

    /// <summary>The Drives.xml of the organization's drive-map GPO in SYSVOL (null when the GPO isn't there and isn't made).</summary>
    private string DrivesXmlPath(string organizationId, bool create)
        => Gpo(DriveMapsGpoName(organizationId), OrgOu(organizationId), create) is { } gpo
            ? Path.Combine(Sysvol, RootDomain, "Policies", "{" + Str(gpo, "Id") + "}", "User", "Preferences", "Drives", "Drives.xml")
            : null;

    private XDocument LoadDrives(string path)
        => path != null && File.Exists(path) ? XDocument.Load(path) : new XDocument(new XElement("Drives", new XAttribute("clsid", "{8FDDCC1A-0C3C-43cd-A6B4-71A6DF20DA8C}")));

    private void SaveDrives(string organizationId, string path, XDocument doc)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(path)!);
        doc.Save(path);
        // A user-side policy change, so that clients apply the preferences again.
        Run("Set-GPRegistryValue", ("Name", DriveMapsGpoName(organizationId)), ("Key", @"HKCU\Software\TalleRex\DriveMaps"), ("ValueName", "Changed"),
            ("Type", "String"), ("Value", DateTime.UtcNow.ToString("O")));
    }

    private static IEnumerable<XElement> Drives(XDocument doc) => doc.Root!.Elements("Drive");

    public MappedDrive[] GetDriveMaps(string organizationId)
        => Drives(LoadDrives(DrivesXmlPath(organizationId, false))).Select(d => d.Element("Properties")!).Select(p => new MappedDrive
        {
            DriveLetter = (string)p.Attribute("letter"), LabelAs = (string)p.Attribute("label"), Path = (string)p.Attribute("path"),
            Folder = new SystemFile { Name = ((string)p.Attribute("path") ?? "").TrimEnd('\\').Split('\\').Last(), FullName = (string)p.Attribute("path"), IsDirectory = true },
        }).ToArray();

    public int CreateMappedDrive(string organizationId, string drive, string labelAs, string path)
    {
        var file = DrivesXmlPath(organizationId, true);
        var doc = LoadDrives(file);
        var letter = drive.TrimEnd(':').ToUpperInvariant();
        Drives(doc).Where(d => (string)d.Element("Properties")!.Attribute("letter") == letter).Remove();
        doc.Root!.Add(new XElement("Drive", new XAttribute("clsid", "{935D1B74-9CB8-4e3c-9914-7DD559B7A417}"), new XAttribute("name", letter + ":"),
            new XAttribute("status", letter + ":"), new XAttribute("image", 2), new XAttribute("changed", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")),
            new XAttribute("uid", "{" + Guid.NewGuid().ToString().ToUpperInvariant() + "}"), new XAttribute("bypassErrors", 1),
            new XElement("Properties", new XAttribute("action", "U"), new XAttribute("thisDrive", "NOCHANGE"), new XAttribute("allDrives", "NOCHANGE"),
                new XAttribute("userName", ""), new XAttribute("path", path), new XAttribute("label", labelAs ?? ""), new XAttribute("persistent", 1),
                new XAttribute("useLetter", 1), new XAttribute("letter", letter)),
            new XElement("Filters")));
        SaveDrives(organizationId, file, doc);
        return 0;
    }

    private void RemoveDrives(string organizationId, Func<XElement, bool> which)
    {
        var file = DrivesXmlPath(organizationId, false);
        if (file == null)
            return;
        var doc = LoadDrives(file);
        Drives(doc).Where(d => which(d.Element("Properties")!)).Remove();
        SaveDrives(organizationId, file, doc);
    }

    public void DeleteMappedDrive(string organizationId, string drive)
        => RemoveDrives(organizationId, p => string.Equals((string)p.Attribute("letter"), drive.TrimEnd(':'), StringComparison.OrdinalIgnoreCase));

    public void DeleteMappedDriveByPath(string organizationId, string path)
        => RemoveDrives(organizationId, p => string.Equals((string)p.Attribute("path"), path, StringComparison.OrdinalIgnoreCase));

    public void DeleteMappedDrivesGPO(string organizationId)
    {
        if (Gpo(DriveMapsGpoName(organizationId), null, false) != null)
            Run("Remove-GPO", ("Name", DriveMapsGpoName(organizationId)));
    }

    /// <summary>The drives of the folder's path reach the given accounts only (item-level targeting by user).</summary>
    public void SetDriveMapsTargetingFilter(string organizationId, ExchangeAccount[] accounts, string folderName)
    {
        var file = DrivesXmlPath(organizationId, false);
        if (file == null)
            return;
        var doc = LoadDrives(file);
        var netbios = RootDomain.Split('.')[0].ToUpperInvariant();
        var users = (accounts ?? []).Select(a => a.SamAccountName ?? a.AccountName).Select(n => new XElement("FilterUser", new XAttribute("bool", "OR"), new XAttribute("not", 0),
            new XAttribute("name", $"{netbios}\\{n}"), new XAttribute("sid", Str(Find("Get-ADObject", $"SamAccountName -eq {Q(n)}", OrgOu(organizationId), "objectSid").FirstOrDefault(), "objectSid") ?? ""))).ToList();
        foreach (var drive in Drives(doc).Where(d => string.Equals(((string)d.Element("Properties")!.Attribute("path") ?? "").TrimEnd('\\', '/').Split('\\', '/').Last(), folderName, StringComparison.OrdinalIgnoreCase)))
        {
            drive.Element("Filters")?.Remove();
            drive.Add(new XElement("Filters", users));
        }
        SaveDrives(organizationId, file, doc);
    }

    public void ChangeDriveMapFolderPath(string organizationId, string oldFolder, string newFolder)
    {
        var file = DrivesXmlPath(organizationId, false);
        if (file == null)
            return;
        var doc = LoadDrives(file);
        foreach (var p in Drives(doc).Select(d => d.Element("Properties")!).Where(p => string.Equals((string)p.Attribute("path"), oldFolder, StringComparison.OrdinalIgnoreCase)))
            p.SetAttributeValue("path", newFolder);
        SaveDrives(organizationId, file, doc);
    }

    private const string TerminalServicesKey = @"HKLM\SOFTWARE\Policies\Microsoft\Windows NT\Terminal Services";

    /// <summary>The collection's full-desktop policy on its hosts: the GPO (made when missing) applies to their computer accounts only, with the monitors allowed.</summary>
    public ExternalLog SetGpoFullDesktopSettings(string collectionAlias, RdsFullDesktopSettings settings, string gpoName, string[] servers)
    {
        var log = new ExternalLog();
        var computers = (servers ?? []).Select(s => Run("Get-ADComputer", ("Identity", s.Split('.')[0])).First()).ToList();
        var gpo = Gpo(gpoName, computers.Select(c => Parent(Str(c, "DistinguishedName"))).FirstOrDefault(), true);
        Run("Set-GPRegistryValue", ("Name", gpoName), ("Key", TerminalServicesKey), ("ValueName", "MaxMonitors"), ("Type", "DWord"), ("Value", settings?.UseMultimoninor == true ? 16 : 1));
        Run("Set-GPRegistryValue", ("Name", gpoName), ("Key", TerminalServicesKey), ("ValueName", "fDenyTSConnections"), ("Type", "DWord"), ("Value", settings?.Enabled == false ? 1 : 0));
        Run("Set-GPPermission", ("Name", gpoName), ("TargetName", "Authenticated Users"), ("TargetType", "Group"), ("PermissionLevel", "GpoRead"), ("Replace", true));
        foreach (var c in computers)
            Run("Set-GPPermission", ("Name", gpoName), ("TargetName", Str(c, "Name")), ("TargetType", "Computer"), ("PermissionLevel", "GpoApply"));
        log.Info($"Full desktop policy {gpoName} of {collectionAlias} set for {computers.Count} host(s).");
        log.Records.AddRange(InvokeGpUpdate(servers).Records);
        return log;
    }

    public ExternalLog RemoveGpoFullDesktopSettings(string collectionAlias, string gpoName, string[] servers)
    {
        var log = new ExternalLog();
        if (Gpo(gpoName, null, false) != null)
        {
            Run("Remove-GPO", ("Name", gpoName));
            log.Info($"Full desktop policy {gpoName} of {collectionAlias} removed.");
        }
        log.Records.AddRange(InvokeGpUpdate(servers).Records);
        return log;
    }

    public ExternalLog InvokeGpUpdate(string[] servers)
    {
        var log = new ExternalLog();
        foreach (var server in servers ?? [])
            try
            {
                Run("Invoke-GPUpdate", ("Computer", server), ("Force", true), ("RandomDelayInMinutes", 0));
                log.Info($"Group policies refreshed on {server}.");
            }
            catch (Exception ex) when (ex is InvalidOperationException or RuntimeException)
            {
                log.Error($"Group policies not refreshed on {server}: {ex.Message}");
            }
        return log;
    }
}
