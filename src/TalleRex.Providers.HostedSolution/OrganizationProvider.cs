using System.Collections;
using System.Collections.ObjectModel;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using System.Net;
using System.Security;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.ResultObjects;

namespace TalleRex.Providers.HostedSolution;

/// <summary>
/// The hosted organizations provider ("Organizations"): an organization is an OU below the service's RootOu setting
/// ("OU=&lt;organization id&gt;,&lt;RootOu&gt;") with a security group of the organization's id, its users and groups
/// are objects in that OU (a location is an OU below it), its domains the OU's UPN suffixes. The directory is reached
/// through the ActiveDirectory module's cmdlets (and GroupPolicy's for drive maps and full-desktop policies) in a
/// local PowerShell runspace on Core.Server, as the RDS provider reaches it. The domain is the RootDomain setting,
/// else the DC= parts of RootOu; ImportOu is where an import looks when the organization's own OU is not asked.
/// A user or group is looked up by its SamAccountName inside the organization's OU, so an account of another
/// organization is not found through this one.
/// </summary>
public partial class OrganizationProvider : HostingServiceProviderBase, IOrganization
{
    protected string RootOu => ProviderSettings["RootOu"];

    protected string ImportOu => ProviderSettings["ImportOu"];

    /// <summary>The directory's DNS name: the RootDomain setting, else the DC= parts of RootOu.</summary>
    protected string RootDomain => !string.IsNullOrEmpty(ProviderSettings["RootDomain"]) ? ProviderSettings["RootDomain"]
        : string.Join('.', (RootOu ?? "").Split(',').Select(p => p.Trim()).Where(p => p.StartsWith("DC=", StringComparison.OrdinalIgnoreCase)).Select(p => p[3..]));

    public override bool IsInstalled()
        => Run("Get-Module", ("ListAvailable", true), ("Name", "ActiveDirectory")).Count > 0;

    // ---------------------------------------------------------------
    // PowerShell
    // ---------------------------------------------------------------

    /// <summary>Runs the command in a new local runspace and returns its output; an error it writes throws.</summary>
    protected virtual Collection<PSObject> Execute(Command command)
    {
        using var runspace = RunspaceFactory.CreateRunspace();
        runspace.Open();
        using var powerShell = PowerShell.Create();
        powerShell.Runspace = runspace;
        powerShell.Commands.AddCommand(command);
        var results = powerShell.Invoke();
        if (powerShell.HadErrors && powerShell.Streams.Error.Count > 0)
        {
            var error = powerShell.Streams.Error[0];
            throw new InvalidOperationException($"{command.CommandText} failed: {error.Exception?.Message ?? error.ToString()}", error.Exception);
        }
        return results;
    }

    /// <summary>A cmdlet (or a script whose param block takes the parameters) with the parameters whose value is not null.</summary>
    protected Collection<PSObject> Run(string cmdlet, params (string Name, object Value)[] parameters) => Execute(Cmd(cmdlet, false, parameters));

    protected Collection<PSObject> RunScript(string script, params (string Name, object Value)[] parameters) => Execute(Cmd(script, true, parameters));

    private static Command Cmd(string name, bool isScript, (string Name, object Value)[] parameters)
    {
        var command = new Command(name, isScript);
        foreach (var (parameter, value) in parameters)
            if (value != null)
                command.Parameters.Add(parameter, value);
        return command;
    }

    private static object Value(PSObject o, string name)
        => o?.Properties[name]?.Value is { } value ? (value is PSObject ps ? ps.BaseObject : value) : null;

    private static string Str(PSObject o, string name) => Value(o, name) is { } v and not ICollection ? v.ToString() : Strings(o, name).FirstOrDefault();

    private static bool Bool(PSObject o, string name) => Value(o, name) is { } v && LanguagePrimitives.ConvertTo<bool>(v);

    private static string[] Strings(PSObject o, string name) => Value(o, name) is { } v ? LanguagePrimitives.ConvertTo<string[]>(v) : [];

    private static DateTime? Date(PSObject o, string name) => Value(o, name) is { } v && !(v is string s && s.Length == 0) ? LanguagePrimitives.ConvertTo<DateTime>(v) : null;

    /// <summary>A value for a filter string between single quotes.</summary>
    private static string Q(string value) => "'" + (value ?? "").Replace("'", "''") + "'";

    private static SecureString Secure(string password) => new NetworkCredential("", password ?? "").SecurePassword;

    private static string Parent(string dn) => dn[(dn.IndexOf(',') + 1)..];

    private static string Escape(string name) => name.Replace("\\", "\\\\").Replace(",", "\\,").Replace("+", "\\+").Replace("=", "\\=");

    protected string OrgOu(string organizationId) => $"OU={Escape(organizationId)},{RootOu}";

    /// <summary>The objects of the cmdlet (Get-ADUser, Get-ADGroup, Get-ADObject) below the search base whose filter matches.</summary>
    private Collection<PSObject> Find(string cmdlet, string filter, string searchBase, params string[] properties)
        => Run(cmdlet, ("Filter", filter), ("SearchBase", searchBase), ("Properties", properties.Length == 0 ? null : properties));

    private PSObject FindUser(string loginName, string organizationId, params string[] properties)
        => Find("Get-ADUser", $"SamAccountName -eq {Q(loginName)}", OrgOu(organizationId), properties.Length == 0 ? ["*"] : properties).FirstOrDefault()
            ?? throw new InvalidOperationException($"The user {loginName} was not found in organization {organizationId}.");

    private string UserDn(string loginName, string organizationId) => Str(FindUser(loginName, organizationId, "SamAccountName"), "DistinguishedName");

    private PSObject FindGroup(string groupName, string organizationId, params string[] properties)
        => Find("Get-ADGroup", $"SamAccountName -eq {Q(groupName)}", OrgOu(organizationId), properties).FirstOrDefault()
            ?? throw new InvalidOperationException($"The group {groupName} was not found in organization {organizationId}.");

    /// <summary>A user or group of the organization by its SamAccountName.</summary>
    private string ObjectDn(string accountName, string organizationId)
        => Str(Find("Get-ADObject", $"SamAccountName -eq {Q(accountName)}", OrgOu(organizationId)).FirstOrDefault()
            ?? throw new InvalidOperationException($"The account {accountName} was not found in organization {organizationId}."), "DistinguishedName");

    /// <summary>Writes the LDAP attributes: a value replaces, an empty one clears.</summary>
    private void SetAttributes(string cmdlet, string dn, IEnumerable<(string Name, object Value)> attributes)
    {
        var replace = new Hashtable();
        var clear = new List<string>();
        foreach (var (name, value) in attributes)
            if (value == null || value is string { Length: 0 } || value is Array { Length: 0 })
                clear.Add(name);
            else
                replace[name] = value;
        if (replace.Count > 0 || clear.Count > 0)
            Run(cmdlet, ("Identity", dn), ("Replace", replace.Count > 0 ? replace : null), ("Clear", clear.Count > 0 ? clear.ToArray() : null));
    }

    // ---------------------------------------------------------------
    // Organizations
    // ---------------------------------------------------------------

    public bool OrganizationExists(string organizationId)
        => Run("Get-ADOrganizationalUnit", ("Filter", $"DistinguishedName -eq {Q(OrgOu(organizationId))}")).Count > 0;

    /// <summary>The organization's OU (a taken one is refused) and its security group, named like the organization.</summary>
    public Organization CreateOrganization(string organizationId)
    {
        if (string.IsNullOrEmpty(RootOu))
            throw new InvalidOperationException("The service's RootOu setting is empty.");
        if (OrganizationExists(organizationId))
            throw new InvalidOperationException($"The organization {organizationId} already exists in {RootOu}.");
        var ou = OrgOu(organizationId);
        Run("New-ADOrganizationalUnit", ("Name", organizationId), ("Path", RootOu), ("ProtectedFromAccidentalDeletion", false));
        Run("New-ADGroup", ("Name", organizationId), ("SamAccountName", organizationId), ("GroupScope", "Global"), ("GroupCategory", "Security"), ("Path", ou));
        return new Organization { OrganizationId = organizationId, Name = organizationId, DistinguishedName = ou, SecurityGroup = organizationId };
    }

    /// <summary>The OU with everything in it.</summary>
    public void DeleteOrganization(string organizationId)
    {
        if (OrganizationExists(organizationId))
            Run("Remove-ADOrganizationalUnit", ("Identity", OrgOu(organizationId)), ("Recursive", true), ("Confirm", false));
    }

    public string[] GetPropertyValuesForAllUsersInOrganization(string organizationId, string propertyName)
        => Find("Get-ADUser", "*", OrgOu(organizationId), propertyName).SelectMany(u => Strings(u, propertyName))
            .Where(v => !string.IsNullOrEmpty(v)).Distinct().ToArray();

    public string[] GetUsersForJobTitleAndDepartment(string organizationId, string jobTitle, string department)
        => Find("Get-ADUser", $"title -eq {Q(jobTitle)} -and department -eq {Q(department)}", OrgOu(organizationId)).Select(u => Str(u, "SamAccountName")).ToArray();

    public void CreateOrganizationDomain(string organizationDistinguishedName, string domain)
        => Run("Set-ADOrganizationalUnit", ("Identity", organizationDistinguishedName), ("Add", new Hashtable { ["uPNSuffixes"] = domain }));

    public void DeleteOrganizationDomain(string organizationDistinguishedName, string domain)
        => Run("Set-ADOrganizationalUnit", ("Identity", organizationDistinguishedName), ("Remove", new Hashtable { ["uPNSuffixes"] = domain }));

    // ---------------------------------------------------------------
    // Users
    // ---------------------------------------------------------------

    /// <summary>The user in the organization's OU (a taken login or principal name is refused by the directory), a member of the organization's group.</summary>
    public int CreateUser(string organizationId, string loginName, string displayName, string upn, string password, bool enabled)
    {
        var ou = OrgOu(organizationId);
        Run("New-ADUser", ("Name", loginName), ("SamAccountName", loginName), ("UserPrincipalName", upn), ("DisplayName", displayName),
            ("Path", ou), ("AccountPassword", Secure(password)), ("Enabled", enabled));
        if (Find("Get-ADGroup", $"SamAccountName -eq {Q(organizationId)}", ou).FirstOrDefault() is { } group)
            Run("Add-ADGroupMember", ("Identity", Str(group, "DistinguishedName")), ("Members", $"CN={Escape(loginName)},{ou}"));
        return 0;
    }

    public void AddProxyAddresses(string organizationId, string accountName, string primaryEmail, string[] alternativeEmails)
    {
        var addresses = new[] { "SMTP:" + primaryEmail }.Concat((alternativeEmails ?? []).Where(a => !string.Equals(a, primaryEmail, StringComparison.OrdinalIgnoreCase)).Select(a => "smtp:" + a));
        SetAttributes("Set-ADUser", UserDn(accountName, organizationId), [("mail", primaryEmail), ("proxyAddresses", addresses.ToArray())]);
    }

    public void EnableUser(string loginName, string organizationId) => Run("Enable-ADAccount", ("Identity", UserDn(loginName, organizationId)));

    public void DisableUser(string loginName, string organizationId) => Run("Disable-ADAccount", ("Identity", UserDn(loginName, organizationId)));

    public void DeleteUser(string loginName, string organizationId) => Run("Remove-ADUser", ("Identity", UserDn(loginName, organizationId)), ("Confirm", false));

    /// <summary>An account that a protected group holds (adminCount 1): the directory keeps its own permissions on it.</summary>
    public bool IsUserAdminProtected(string loginName, string organizationId) => Str(FindUser(loginName, organizationId, "adminCount"), "adminCount") == "1";

    public OrganizationUser GetUserGeneralSettings(string loginName, string organizationId) => ToUser(FindUser(loginName, organizationId));

    public IDictionary<string, bool?> GetUserDisableStatuses(string organizationId, string[] accountNames)
    {
        var users = Find("Get-ADUser", "*", OrgOu(organizationId)).ToDictionary(u => Str(u, "SamAccountName"), u => !Bool(u, "Enabled"), StringComparer.OrdinalIgnoreCase);
        return (accountNames ?? []).Distinct().ToDictionary(n => n, n => users.TryGetValue(n, out var disabled) ? disabled : (bool?)null);
    }

    public byte[] GetUserThumbnailPhoto(string accountName, string organizationId)
        => Value(FindUser(accountName, organizationId, "thumbnailPhoto"), "thumbnailPhoto") is { } photo ? LanguagePrimitives.ConvertTo<byte[]>(photo) : null;

    public OrganizationUser[] GetUsersGeneralSettings(string[] loginNames, string organizationId)
        => (loginNames ?? []).Select(n => GetUserGeneralSettings(n, organizationId)).ToArray();

    public OrganizationUser[] GetUsersGeneralSettingsByPath(string[] usersAdPaths)
        => (usersAdPaths ?? []).Select(p => ToUser(Run("Get-ADUser", ("Identity", p), ("Properties", new[] { "*" })).First())).ToArray();

    /// <summary>The directory's user as the panel reads it (the LDAP attributes that SetUserGeneralSettings writes).</summary>
    private OrganizationUser ToUser(PSObject u)
    {
        var passwordSet = Date(u, "PasswordLastSet");
        // msDS-UserPasswordExpiryTimeComputed: a file time; 0 or the largest value for a password that doesn't expire.
        var expires = Value(u, "msDS-UserPasswordExpiryTimeComputed") is { } ft && LanguagePrimitives.ConvertTo<long>(ft) is > 0 and < long.MaxValue and var t ? DateTime.FromFileTime(t) : (DateTime?)null;
        var manager = Str(u, "manager");
        return new OrganizationUser
        {
            SamAccountName = Str(u, "SamAccountName"), AccountName = Str(u, "SamAccountName"), UserPrincipalName = Str(u, "UserPrincipalName"),
            DistinguishedName = Str(u, "DistinguishedName"), DisplayName = Str(u, "DisplayName"), DomainUserName = $"{RootDomain.Split('.')[0].ToUpperInvariant()}\\{Str(u, "SamAccountName")}",
            Guid = Value(u, "ObjectGUID") is { } g && Guid.TryParse(g.ToString(), out var guid) ? guid : null,
            FirstName = Str(u, "givenName"), Initials = Str(u, "initials"), LastName = Str(u, "sn"),
            Address = Str(u, "streetAddress"), City = Str(u, "l"), State = Str(u, "st"), Zip = Str(u, "postalCode"), Country = Str(u, "c"),
            JobTitle = Str(u, "title"), Company = Str(u, "company"), Department = Str(u, "department"), Office = Str(u, "physicalDeliveryOfficeName"),
            Manager = string.IsNullOrEmpty(manager) ? null : Run("Get-ADUser", ("Identity", manager), ("Properties", new[] { "displayName" })).Select(m => new OrganizationUser
            { SamAccountName = Str(m, "SamAccountName"), AccountName = Str(m, "SamAccountName"), DisplayName = Str(m, "displayName"), DistinguishedName = manager }).FirstOrDefault(),
            BusinessPhone = Str(u, "telephoneNumber"), Fax = Str(u, "facsimileTelephoneNumber"), HomePhone = Str(u, "homePhone"), MobilePhone = Str(u, "mobile"),
            Pager = Str(u, "pager"), Extension1 = Str(u, "ipPhone"), DirectPhone = Str(u, "otherTelephone"), Extension2 = Str(u, "otherIpPhone"),
            WebPage = Str(u, "wWWHomePage"), Notes = Str(u, "info"), ExternalEmail = Str(u, "otherMailbox"), PrimaryEmailAddress = Str(u, "mail"),
            Custom1 = Str(u, "extensionAttribute1"), Custom2 = Str(u, "extensionAttribute2"), Custom3 = Str(u, "extensionAttribute3"), Custom4 = Str(u, "extensionAttribute4"),
            Custom5 = Str(u, "extensionAttribute5"), Custom6 = Str(u, "extensionAttribute6"), Custom7 = Str(u, "extensionAttribute7"), Custom8 = Str(u, "extensionAttribute8"),
            Custom9 = Str(u, "extensionAttribute9"), Custom10 = Str(u, "extensionAttribute10"),
            Disabled = !Bool(u, "Enabled"), Locked = Bool(u, "LockedOut"), PasswordNeverExpires = Bool(u, "PasswordNeverExpires"),
            UserMustChangePassword = Str(u, "pwdLastSet") == "0",
            PasswordSetDateTime = passwordSet ?? DateTime.MinValue, PasswordExpirationDateTime = expires ?? DateTime.MaxValue, RealPasswordExpirationDateTime = expires ?? DateTime.MaxValue,
        };
    }

    public void UpdateUserCustomData(string organizationId, string accountName,
        string custom1, string custom2, string custom3, string custom4, string custom5,
        string custom6, string custom7, string custom8, string custom9, string custom10)
    {
        string[] values = [custom1, custom2, custom3, custom4, custom5, custom6, custom7, custom8, custom9, custom10];
        SetAttributes("Set-ADUser", UserDn(accountName, organizationId), values.Select((v, i) => ($"extensionAttribute{i + 1}", (object)v)));
    }

    public void SetUserThumbnailPhoto(string organizationId, string accountName, byte[] photo)
        => SetAttributes("Set-ADUser", UserDn(accountName, organizationId), [("thumbnailPhoto", photo)]);

    /// <summary>The attributes, the password (when given), the account's state and the password flags.</summary>
    public void SetUserGeneralSettings(string organizationId, string accountName,
        string displayName, string password, bool hideFromAddressBook, bool disabled, bool locked,
        string firstName, string initials, string lastName,
        string address, string city, string state, string zip, string country,
        string jobTitle, string company, string department, string office, string managerAccountName,
        string businessPhone, string fax, string homePhone, string mobilePhone,
        string extension1, string directPhone, string extension2, string pager,
        string webPage, string notes, string externalEmail, bool userMustChangePassword, bool passwordNeverExpires)
    {
        var user = FindUser(accountName, organizationId, "LockedOut");
        var dn = Str(user, "DistinguishedName");
        var manager = string.IsNullOrEmpty(managerAccountName) ? null : UserDn(managerAccountName, organizationId);
        SetAttributes("Set-ADUser", dn, [("displayName", displayName), ("givenName", firstName), ("initials", initials), ("sn", lastName),
            ("streetAddress", address), ("l", city), ("st", state), ("postalCode", zip), ("c", country),
            ("title", jobTitle), ("company", company), ("department", department), ("physicalDeliveryOfficeName", office), ("manager", manager),
            ("telephoneNumber", businessPhone), ("facsimileTelephoneNumber", fax), ("homePhone", homePhone), ("mobile", mobilePhone),
            ("ipPhone", extension1), ("otherTelephone", directPhone), ("otherIpPhone", extension2), ("pager", pager),
            ("wWWHomePage", webPage), ("info", notes), ("otherMailbox", externalEmail), ("msExchHideFromAddressLists", hideFromAddressBook ? "TRUE" : null)]);
        if (!string.IsNullOrEmpty(password))
            Run("Set-ADAccountPassword", ("Identity", dn), ("Reset", true), ("NewPassword", Secure(password)));
        Run(disabled ? "Disable-ADAccount" : "Enable-ADAccount", ("Identity", dn));
        if (!locked && Bool(user, "LockedOut"))
            Run("Unlock-ADAccount", ("Identity", dn));
        Run("Set-ADUser", ("Identity", dn), ("ChangePasswordAtLogon", userMustChangePassword && !passwordNeverExpires), ("PasswordNeverExpires", passwordNeverExpires));
    }

    public void SetUserPasswordNeverExpires(string organizationId, string accountName, bool passwordNeverExpires)
        => Run("Set-ADUser", ("Identity", UserDn(accountName, organizationId)), ("PasswordNeverExpires", passwordNeverExpires));

    public void SetUserGeneralSettingsNameOnly(string organizationId, string accountName, string firstName, string lastName)
        => SetAttributes("Set-ADUser", UserDn(accountName, organizationId), [("givenName", firstName), ("sn", lastName)]);

    public void SetUserGeneralSettingsExternalEmailOnly(string organizationId, string accountName, string externalEmail)
        => SetAttributes("Set-ADUser", UserDn(accountName, organizationId), [("otherMailbox", externalEmail)]);

    public void SetUserGeneralSettingsOfficeOnly(string organizationId, string accountName, string office)
        => SetAttributes("Set-ADUser", UserDn(accountName, organizationId), [("physicalDeliveryOfficeName", office)]);

    /// <summary>The attributes that the directory synchronizes to Entra ID; in test mode the changes are told, not written.</summary>
    public ResultObject SetUserAzureAttributesSettings(string organizationId, string accountName,
        string displayName, string firstName, string lastName,
        string address, string city, string state, string zip, string country,
        string jobTitle, string department, string office, string managerAccountName,
        string businessPhone, string extension, string fax, string mobilePhone, bool isTestMode)
    {
        var user = FindUser(accountName, organizationId);
        var manager = string.IsNullOrEmpty(managerAccountName) ? null : UserDn(managerAccountName, organizationId);
        (string Name, object Value)[] wanted = [("displayName", displayName), ("givenName", firstName), ("sn", lastName), ("streetAddress", address), ("l", city),
            ("st", state), ("postalCode", zip), ("c", country), ("title", jobTitle), ("department", department), ("physicalDeliveryOfficeName", office),
            ("manager", manager), ("telephoneNumber", businessPhone), ("ipPhone", extension), ("facsimileTelephoneNumber", fax), ("mobile", mobilePhone)];
        var changed = wanted.Where(a => (Str(user, a.Name) ?? "") != ((string)a.Value ?? "")).ToArray();
        var result = new ResultObject { IsSuccess = true };
        foreach (var (name, value) in changed)
            result.InfoMessages.Add($"{name}: '{Str(user, name)}' -> '{value}'");
        if (!isTestMode)
            SetAttributes("Set-ADUser", Str(user, "DistinguishedName"), changed);
        return result;
    }

    public void SetUserPassword(string organizationId, string accountName, string password)
        => Run("Set-ADAccountPassword", ("Identity", UserDn(accountName, organizationId)), ("Reset", true), ("NewPassword", Secure(password)));

    public void SetUserPrincipalName(string organizationId, string accountName, string userPrincipalName)
        => Run("Set-ADUser", ("Identity", UserDn(accountName, organizationId)), ("UserPrincipalName", userPrincipalName));

    public void SetUsersManager(string organizationId, string[] accountNames, string managerAccountName)
    {
        var manager = string.IsNullOrEmpty(managerAccountName) ? null : UserDn(managerAccountName, organizationId);
        foreach (var name in accountNames ?? [])
            SetAttributes("Set-ADUser", UserDn(name, organizationId), [("manager", manager)]);
    }

    public string GetSamAccountNameByUserPrincipalName(string organizationId, string userPrincipalName)
        => Str(Find("Get-ADUser", $"UserPrincipalName -eq {Q(userPrincipalName)}", OrgOu(organizationId)).FirstOrDefault(), "SamAccountName");

    /// <summary>Whether any object of the domain holds the name (logon names are unique in the domain).</summary>
    public bool DoesSamAccountNameExist(string accountName) => DoesSamAccountNameExist(accountName, null);

    /// <summary>As above, the known object (its name or distinguished name) not counted.</summary>
    public bool DoesSamAccountNameExist(string accountName, string knownObject)
        => Run("Get-ADObject", ("Filter", $"SamAccountName -eq {Q(accountName)}"))
            .Any(o => knownObject == null || !(string.Equals(Str(o, "DistinguishedName"), knownObject, StringComparison.OrdinalIgnoreCase)
                || string.Equals(Str(o, "SamAccountName"), knownObject, StringComparison.OrdinalIgnoreCase)));

    public bool DoesSamAccountNameExistInOrg(string accountName, string orgDistinguishedName)
        => Find("Get-ADObject", $"SamAccountName -eq {Q(accountName)}", orgDistinguishedName).Count > 0;

    public bool CheckPhoneNumberIsInUse(string phoneNumber, string userSamAccountName = null)
        => Find("Get-ADUser", $"telephoneNumber -eq {Q(phoneNumber)}", RootOu).Concat(Find("Get-ADUser", $"mobile -eq {Q(phoneNumber)}", RootOu))
            .Any(u => !string.Equals(Str(u, "SamAccountName"), userSamAccountName, StringComparison.OrdinalIgnoreCase));

    /// <summary>A logon with the credentials (the user's principal name or logon name): the directory answers the user itself only to them.</summary>
    public bool ValidateCredentials(string login, string password, string orgDistinguishedName)
    {
        try
        {
            var filter = login.Contains('@') ? $"UserPrincipalName -eq {Q(login)}" : $"SamAccountName -eq {Q(login)}";
            return Run("Get-ADUser", ("Filter", filter), ("SearchBase", orgDistinguishedName), ("Credential", new PSCredential(login, Secure(password)))).Count > 0;
        }
        catch (Exception ex) when (ex is InvalidOperationException or RuntimeException)
        {
            return false;
        }
    }

    // ---------------------------------------------------------------
    // Security groups
    // ---------------------------------------------------------------

    public int CreateSecurityGroup(string organizationId, string groupName)
    {
        Run("New-ADGroup", ("Name", groupName), ("SamAccountName", groupName), ("GroupScope", "Global"), ("GroupCategory", "Security"), ("Path", OrgOu(organizationId)));
        return 0;
    }

    public OrganizationSecurityGroup GetSecurityGroupGeneralSettings(string groupName, string organizationId, bool notesOnly)
    {
        var group = FindGroup(groupName, organizationId, "info");
        return new OrganizationSecurityGroup
        {
            DisplayName = Str(group, "Name"), AccountName = Str(group, "SamAccountName"), SAMAccountName = Str(group, "SamAccountName"), Notes = Str(group, "info"),
            MembersAccounts = notesOnly ? [] : Run("Get-ADGroupMember", ("Identity", Str(group, "DistinguishedName"))).Select(m => new ExchangeAccount
            {
                AccountName = Str(m, "SamAccountName"), SamAccountName = Str(m, "SamAccountName"), DisplayName = Str(m, "Name"),
                AccountType = Str(m, "objectClass") == "group" ? ExchangeAccountType.SecurityGroup : ExchangeAccountType.User,
            }).ToArray(),
        };
    }

    /// <summary>The names of the organization's groups that hold the account.</summary>
    public string[] GetSecurityGroupsByMember(string accountName, string orgDistinguishedName)
    {
        var member = Find("Get-ADObject", $"SamAccountName -eq {Q(accountName)}", orgDistinguishedName).FirstOrDefault();
        if (member == null)
            return [];
        return Run("Get-ADPrincipalGroupMembership", ("Identity", Str(member, "DistinguishedName")))
            .Where(g => (Str(g, "DistinguishedName") ?? "").EndsWith("," + orgDistinguishedName, StringComparison.OrdinalIgnoreCase))
            .Select(g => Str(g, "SamAccountName")).ToArray();
    }

    public void DeleteSecurityGroup(string groupName, string organizationId)
        => Run("Remove-ADGroup", ("Identity", Str(FindGroup(groupName, organizationId), "DistinguishedName")), ("Confirm", false));

    /// <summary>The notes, and the members made the given accounts of the organization.</summary>
    public void SetSecurityGroupGeneralSettings(string organizationId, string groupName, string[] memberAccounts, string notes)
    {
        var dn = Str(FindGroup(groupName, organizationId), "DistinguishedName");
        SetAttributes("Set-ADGroup", dn, [("info", notes)]);
        var current = Run("Get-ADGroupMember", ("Identity", dn)).Select(m => Str(m, "SamAccountName")).ToList();
        var wanted = (memberAccounts ?? []).ToList();
        var removed = current.Where(c => !wanted.Contains(c, StringComparer.OrdinalIgnoreCase)).Select(n => ObjectDn(n, organizationId)).ToArray();
        var added = wanted.Where(w => !current.Contains(w, StringComparer.OrdinalIgnoreCase)).Select(n => ObjectDn(n, organizationId)).ToArray();
        if (removed.Length > 0)
            Run("Remove-ADGroupMember", ("Identity", dn), ("Members", removed), ("Confirm", false));
        if (added.Length > 0)
            Run("Add-ADGroupMember", ("Identity", dn), ("Members", added));
    }

    public void AddObjectToSecurityGroup(string organizationId, string accountName, string groupName)
        => Run("Add-ADGroupMember", ("Identity", Str(FindGroup(groupName, organizationId), "DistinguishedName")), ("Members", ObjectDn(accountName, organizationId)));

    public void DeleteObjectFromSecurityGroup(string organizationId, string accountName, string groupName)
        => Run("Remove-ADGroupMember", ("Identity", Str(FindGroup(groupName, organizationId), "DistinguishedName")), ("Members", ObjectDn(accountName, organizationId)), ("Confirm", false));
}
