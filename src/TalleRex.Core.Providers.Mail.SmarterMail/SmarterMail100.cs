using Newtonsoft.Json.Linq;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.Mail;

namespace TalleRex.Core.Providers.Mail.SmarterMail;

/// <summary>
/// TalleRex mail provider for SmarterMail 100.x, managed through its web API (api/v1) with the HttpClient of this
/// assembly: the system administrator's token (AdminUsername/AdminPassword at ServiceUrl) for the domains, and the
/// token that the administrator takes to manage one domain for its domain aliases, users, aliases and mailing lists.
/// Forwardings (MailAlias) and groups (MailGroup) are both SmarterMail aliases: one target, or the group's members.
/// </summary>
public class SmarterMail100 : HostingServiceProviderBase, IMailServer
{
    private string ServiceUrl => ProviderSettings["ServiceUrl"] ?? "http://127.0.0.1:9998";
    private string AdminUsername => ProviderSettings["AdminUsername"] ?? string.Empty;
    private string AdminPassword => ProviderSettings["AdminPassword"] ?? string.Empty;
    private string DomainsPath => ProviderSettings["DomainsPath"] ?? string.Empty;

    /// <summary>A reply with success false (or a failed request's body) becomes an error with the host's message.</summary>
    private static void Validate(JToken reply)
    {
        if (reply is JObject o && o.Value<bool?>("success") == false)
            throw new SmarterMailRequestException(o.Value<string>("message") ?? "SmarterMail refused the request", o);
    }

    private static Exception Error(string body)
    {
        try { return new SmarterMailException(JObject.Parse(body).Value<string>("message") ?? body); }
        catch (Newtonsoft.Json.JsonException) { return new SmarterMailException(body); }
    }

    /// <summary>A client signed in as the system administrator.</summary>
    private HttpClient Admin() => new(ServiceUrl, c => c.Post<JObject>("api/v1/auth/authenticate-user",
        new { username = AdminUsername, password = AdminPassword }).Value<string>("accessToken"), Validate, Error);

    /// <summary>A client on the domain's own API, with the token the administrator takes to manage it.</summary>
    private HttpClient Domain(string domainName) => new(ServiceUrl, _ =>
    {
        using var admin = Admin();
        return admin.Post<JObject>($"api/v1/settings/sysadmin/manage-domain/{domainName}", null).Value<string>("impersonateAccessToken");
    }, Validate, Error);

    private static string DomainOf(string address) => address[(address.IndexOf('@') + 1)..];

    private static string LocalPart(string address) => address.Contains('@') ? address[..address.IndexOf('@')] : address;

    private static string[] Strings(JToken token) => token?.Values<string>().ToArray() ?? [];

    public override bool IsInstalled()
    {
        using var admin = Admin();
        return !string.IsNullOrEmpty(admin.Token);
    }

    /// <summary>A space's mail accounts follow its status: enabled or disabled on the host.</summary>
    public override void ChangeServiceItemsState(ServiceProviderItem[] items, bool enabled)
    {
        foreach (var item in (items ?? []).OfType<MailAccount>())
        {
            if (GetAccount(item.Name) is not { } account)
                continue;
            account.Enabled = enabled;
            account.UseExistingPassword = true;
            UpdateAccount(account);
        }
    }

    /// <summary>A deleted space's mail domains go with their users; accounts in a domain that stays go one by one.</summary>
    public override void DeleteServiceItems(ServiceProviderItem[] items)
    {
        var domains = (items ?? []).OfType<MailDomain>().Select(d => d.Name).Where(DomainExists).ToList();
        foreach (var account in (items ?? []).OfType<MailAccount>())
            if (!domains.Contains(DomainOf(account.Name), StringComparer.OrdinalIgnoreCase) && AccountExists(account.Name))
                DeleteAccount(account.Name);
        foreach (var domain in domains)
            DeleteDomain(domain);
    }

    #region Domains

    public bool DomainExists(string domainName) =>
        GetDomains().Contains(domainName, StringComparer.OrdinalIgnoreCase);

    public string[] GetDomains()
    {
        using var admin = Admin();
        return admin.Get<JObject>("api/v1/settings/sysadmin/domains")["domains"]?.Select(d => d.Value<string>("name")).ToArray() ?? [];
    }

    public MailDomain GetDomain(string domainName)
    {
        using var admin = Admin();
        var s = (JObject)admin.Get<JObject>($"api/v1/settings/sysadmin/domain-settings/{domainName}")["domainSettings"];
        return new MailDomain
        {
            Name = domainName,
            Enabled = s.Value<bool>("isEnabled"),
            Path = s.Value<string>("path"),
            ServerIP = s.Value<string>("hostname"),
            PrimaryDomainAdminUserName = s.Value<string>("mainDomainAdmin"),
            CatchAllAccount = s.Value<string>("catchAll"),
            MaxDomainUsers = s.Value<int>("maxUsers"),
            MaxAliases = s.Value<int>("maxAliases"),
            MaxDomainAliases = s.Value<int>("maxDomainAliases"),
            MaxLists = s.Value<int>("maxLists"),
            MaxDomainSizeInMB = s.Value<int>("maxDomainSizeInMB"),
            MaxMessageSize = s.Value<int>("maxMessageSize"),
            MaxRecipients = s.Value<int>("maxRecipients"),
            RequireSmtpAuthentication = s.Value<bool>("requireSmtpAuthentication"),
            ShowDomainAliasMenu = s.Value<bool>("showDomainAliasMenu"),
            ShowListMenu = s.Value<bool>("showListMenu"),
            ShowSpamMenu = s.Value<bool>("showSpamMenu"),
            ShowsStatsMenu = s.Value<bool>("showStatsMenu"),
            EnableDKIM = s.Value<bool>("enableDkim"),
        };
    }

    private static JObject DomainSettings(MailDomain domain) => new()
    {
        ["isEnabled"] = domain.Enabled,
        ["catchAll"] = domain.CatchAllAccount,
        ["maxUsers"] = domain.MaxDomainUsers,
        ["maxAliases"] = domain.MaxAliases,
        ["maxDomainAliases"] = domain.MaxDomainAliases,
        ["maxLists"] = domain.MaxLists,
        ["maxDomainSizeInMB"] = domain.MaxDomainSizeInMB,
        ["maxMessageSize"] = domain.MaxMessageSize,
        ["maxRecipients"] = domain.MaxRecipients,
        ["requireSmtpAuthentication"] = domain.RequireSmtpAuthentication,
        ["showDomainAliasMenu"] = domain.ShowDomainAliasMenu,
        ["showListMenu"] = domain.ShowListMenu,
        ["showSpamMenu"] = domain.ShowSpamMenu,
        ["showStatsMenu"] = domain.ShowsStatsMenu,
    };

    /// <summary>The domain's folder is its name under the service's DomainsPath; its administrator is the given one, else postmaster.</summary>
    public void CreateDomain(MailDomain domain)
    {
        var data = DomainSettings(domain);
        data["name"] = domain.Name;
        data["path"] = string.IsNullOrEmpty(DomainsPath) ? domain.Name : DomainsPath.TrimEnd('\\', '/') + "\\" + domain.Name;
        data["hostname"] = "mail." + domain.Name;
        using var admin = Admin();
        admin.Post<JObject>("api/v1/settings/sysadmin/domain-put", new JObject
        {
            ["domainData"] = data,
            ["adminUsername"] = domain.PrimaryDomainAdminUserName ?? "postmaster",
            ["adminPassword"] = domain.PrimaryDomainAdminPassword ?? Guid.NewGuid().ToString("N"),
        });
    }

    public void UpdateDomain(MailDomain domain)
    {
        using var admin = Admin();
        admin.Post<JObject>($"api/v1/settings/sysadmin/domain-settings/{domain.Name}", new JObject { ["domainSettings"] = DomainSettings(domain) });
    }

    /// <summary>The domain goes with its files.</summary>
    public void DeleteDomain(string domainName)
    {
        using var admin = Admin();
        admin.Post<JObject>($"api/v1/settings/sysadmin/domain-delete/{domainName}/true", null);
    }

    public string GetDKIMCert(string domainName)
    {
        using var client = Domain(domainName);
        return client.Get<JObject>("api/v1/settings/domain/dkim-settings")["dkimSettings"]?.Value<string>("publicKey");
    }

    public string GenerateDKIMCert(string domainName)
    {
        using var client = Domain(domainName);
        return client.Post<JObject>("api/v1/settings/domain/dkim-generate", new { keySize = 2048 }).Value<string>("publicKey");
    }

    public bool SetEnableDKIMSigning(string domainName)
    {
        using var client = Domain(domainName);
        return client.Post<JObject>("api/v1/settings/domain/dkim-enable", null).Value<bool>("enabled");
    }

    public bool SetDisableDKIMSigning(string domainName)
    {
        using var client = Domain(domainName);
        return !client.Post<JObject>("api/v1/settings/domain/dkim-disable", null).Value<bool>("enabled");
    }

    public bool DomainAliasExists(string domainName, string aliasName) =>
        GetDomainAliases(domainName).Contains(aliasName, StringComparer.OrdinalIgnoreCase);

    public string[] GetDomainAliases(string domainName)
    {
        using var client = Domain(domainName);
        return client.Get<JObject>("api/v1/settings/domain/domain-aliases")["domainAliasData"]?.Select(a => a.Value<string>("name")).ToArray() ?? [];
    }

    public void AddDomainAlias(string domainName, string aliasName)
    {
        using var client = Domain(domainName);
        client.Post<JObject>($"api/v1/settings/domain/domain-alias-put/{aliasName}", null);
    }

    public void DeleteDomainAlias(string domainName, string aliasName)
    {
        using var client = Domain(domainName);
        client.Post<JObject>($"api/v1/settings/domain/domain-alias-delete/{aliasName}", null);
    }

    #endregion

    #region Accounts

    private JArray Users(string domainName)
    {
        using var client = Domain(domainName);
        return (JArray)client.Get<JObject>("api/v1/settings/domain/list-users")["userData"] ?? new JArray();
    }

    private static MailAccount ToAccount(JToken u, string domainName) => new()
    {
        Name = u.Value<string>("userName") + "@" + domainName,
        FullName = u.Value<string>("fullName"),
        Enabled = u.Value<bool>("isEnabled"),
        IsDomainAdmin = u.Value<bool>("isDomainAdmin"),
        MaxMailboxSize = u.Value<int>("maxMailboxSize"),
        UnlimitedSize = u.Value<int>("maxMailboxSize") == 0,
        ReplyTo = u.Value<string>("replyToAddress"),
        ForwardingEnabled = u["forwardList"]?.HasValues == true,
        ForwardingAddresses = Strings(u["forwardList"]),
        DeleteOnForward = u.Value<bool>("deleteOnForward"),
        SignatureEnabled = !string.IsNullOrEmpty(u.Value<string>("signature")),
        Signature = u.Value<string>("signature"),
        UseExistingPassword = true,
    };

    /// <summary>The user's data; a password only when a new one is given.</summary>
    private static JObject UserData(MailAccount account)
    {
        var data = new JObject
        {
            ["userName"] = LocalPart(account.Name),
            ["fullName"] = account.FullName ?? $"{account.FirstName} {account.LastName}".Trim(),
            ["isEnabled"] = account.Enabled,
            ["isDomainAdmin"] = account.IsDomainAdmin,
            ["maxMailboxSize"] = account.UnlimitedSize ? 0 : account.MaxMailboxSize,
            ["replyToAddress"] = account.ReplyTo,
            ["forwardList"] = new JArray(account.ForwardingEnabled ? account.ForwardingAddresses ?? [] : []),
            ["deleteOnForward"] = account.DeleteOnForward,
            ["signature"] = account.SignatureEnabled ? account.Signature : null,
        };
        if (!account.UseExistingPassword && !string.IsNullOrEmpty(account.Password))
            data["password"] = account.Password;
        return data;
    }

    public bool AccountExists(string accountName) =>
        DomainExists(DomainOf(accountName)) && Users(DomainOf(accountName)).Any(u =>
            string.Equals(u.Value<string>("userName"), LocalPart(accountName), StringComparison.OrdinalIgnoreCase));

    public MailAccount[] GetAccounts(string domainName) => Users(domainName).Select(u => ToAccount(u, domainName)).ToArray();

    /// <summary>Null when the domain has no such user.</summary>
    public MailAccount GetAccount(string accountName)
    {
        if (!AccountExists(accountName))
            return null;
        using var client = Domain(DomainOf(accountName));
        return ToAccount(client.Post<JObject>("api/v1/settings/domain/get-user", new { email = accountName })["userData"], DomainOf(accountName));
    }

    public void CreateAccount(MailAccount account)
    {
        using var client = Domain(DomainOf(account.Name));
        var data = UserData(account);
        data["password"] = account.Password;
        client.Post<JObject>("api/v1/settings/domain/user-put", new JObject { ["userData"] = data });
    }

    public void UpdateAccount(MailAccount account)
    {
        using var client = Domain(DomainOf(account.Name));
        client.Post<JObject>("api/v1/settings/domain/post-user", new JObject { ["email"] = account.Name, ["userData"] = UserData(account) });
    }

    public void DeleteAccount(string accountName)
    {
        using var client = Domain(DomainOf(accountName));
        client.Post<JObject>($"api/v1/settings/domain/user-delete/{accountName}", null);
    }

    #endregion

    #region Aliases (forwardings and groups)

    private JArray Aliases(string domainName)
    {
        using var client = Domain(domainName);
        return (JArray)client.Get<JObject>("api/v1/settings/domain/aliases")["aliases"] ?? new JArray();
    }

    private JToken Alias(string address) => DomainExists(DomainOf(address))
        ? Aliases(DomainOf(address)).FirstOrDefault(a => string.Equals(a.Value<string>("name"), LocalPart(address), StringComparison.OrdinalIgnoreCase))
        : null;

    private void PutAlias(string address, string[] targets)
    {
        using var client = Domain(DomainOf(address));
        client.Post<JObject>("api/v1/settings/domain/alias-put",
            new JObject { ["alias"] = new JObject { ["name"] = LocalPart(address), ["aliasTargetList"] = new JArray(targets ?? []) } });
    }

    private void DeleteAlias(string address)
    {
        using var client = Domain(DomainOf(address));
        client.Post<JObject>($"api/v1/settings/domain/alias-delete/{LocalPart(address)}", null);
    }

    private static MailAlias ToMailAlias(JToken a, string domainName) => new()
    {
        Name = a.Value<string>("name") + "@" + domainName,
        ForwardTo = Strings(a["aliasTargetList"]).FirstOrDefault(),
        Enabled = true,
    };

    private static MailGroup ToGroup(JToken a, string domainName) => new()
    {
        Name = a.Value<string>("name") + "@" + domainName,
        Members = Strings(a["aliasTargetList"]),
    };

    public bool MailAliasExists(string mailAliasName) => Alias(mailAliasName) != null;

    public MailAlias[] GetMailAliases(string domainName) =>
        Aliases(domainName).Where(a => a["aliasTargetList"]?.Count() == 1).Select(a => ToMailAlias(a, domainName)).ToArray();

    public MailAlias GetMailAlias(string mailAliasName) =>
        Alias(mailAliasName) is { } a ? ToMailAlias(a, DomainOf(mailAliasName)) : null;

    public void CreateMailAlias(MailAlias mailAlias) => PutAlias(mailAlias.Name, [mailAlias.ForwardTo]);

    public void UpdateMailAlias(MailAlias mailAlias) => PutAlias(mailAlias.Name, [mailAlias.ForwardTo]);

    public void DeleteMailAlias(string mailAliasName) => DeleteAlias(mailAliasName);

    public bool GroupExists(string groupName) => Alias(groupName) != null;

    public MailGroup[] GetGroups(string domainName) =>
        Aliases(domainName).Where(a => a["aliasTargetList"]?.Count() != 1).Select(a => ToGroup(a, domainName)).ToArray();

    public MailGroup GetGroup(string groupName) => Alias(groupName) is { } a ? ToGroup(a, DomainOf(groupName)) : null;

    public void CreateGroup(MailGroup group) => PutAlias(group.Name, group.Members);

    public void UpdateGroup(MailGroup group) => PutAlias(group.Name, group.Members);

    public void DeleteGroup(string groupName) => DeleteAlias(groupName);

    #endregion

    #region Mailing lists

    private JArray Lists(string domainName)
    {
        using var client = Domain(domainName);
        return (JArray)client.Get<JObject>("api/v1/settings/domain/mailing-lists/list")["items"] ?? new JArray();
    }

    private JToken ListOf(string listName) => DomainExists(DomainOf(listName))
        ? Lists(DomainOf(listName)).FirstOrDefault(l => string.Equals(l.Value<string>("listAddress"), LocalPart(listName), StringComparison.OrdinalIgnoreCase))
        : null;

    private MailList ToList(JToken l, string domainName)
    {
        using var client = Domain(domainName);
        var subscribers = client.Get<JObject>($"api/v1/settings/domain/mailing-lists/{l.Value<string>("id")}/subscribers")["subscribers"];
        return new MailList
        {
            Name = l.Value<string>("listAddress") + "@" + domainName,
            Description = l.Value<string>("description"),
            ModeratorAddress = l.Value<string>("moderatorAddress"),
            Moderated = !string.IsNullOrEmpty(l.Value<string>("moderatorAddress")),
            MaxMessageSize = l.Value<int>("maxMessageSize"),
            MaxMessageSizeEnabled = l.Value<int>("maxMessageSize") > 0,
            SubjectPrefix = l.Value<string>("subjectPrefix"),
            EnableSubjectPrefix = !string.IsNullOrEmpty(l.Value<string>("subjectPrefix")),
            Members = Strings(subscribers),
            Enabled = true,
        };
    }

    private static JObject ListData(MailList list) => new()
    {
        ["listAddress"] = LocalPart(list.Name),
        ["description"] = list.Description,
        ["moderatorAddress"] = list.ModeratorAddress,
        ["maxMessageSize"] = list.MaxMessageSizeEnabled ? list.MaxMessageSize : 0,
        ["subjectPrefix"] = list.EnableSubjectPrefix ? list.SubjectPrefix : null,
    };

    private void PutList(MailList list, string id)
    {
        using var client = Domain(DomainOf(list.Name));
        var data = ListData(list);
        if (id != null)
            data["id"] = id;
        var saved = client.Post<JObject>(id == null ? "api/v1/settings/domain/mailing-lists/add" : "api/v1/settings/domain/mailing-lists/edit",
            new JObject { ["mailingList"] = data });
        client.Post<JObject>($"api/v1/settings/domain/mailing-lists/{id ?? saved.Value<string>("id")}/subscribers",
            new JObject { ["subscribers"] = new JArray(list.Members ?? []) });
    }

    public bool ListExists(string listName) => ListOf(listName) != null;

    public MailList[] GetLists(string domainName) => Lists(domainName).Select(l => ToList(l, domainName)).ToArray();

    public MailList GetList(string listName) => ListOf(listName) is { } l ? ToList(l, DomainOf(listName)) : null;

    public void CreateList(MailList list) => PutList(list, null);

    public void UpdateList(MailList list) => PutList(list, ListOf(list.Name)?.Value<string>("id"));

    public void DeleteList(string listName)
    {
        var id = ListOf(listName)?.Value<string>("id");
        if (id == null)
            return;
        using var client = Domain(DomainOf(listName));
        client.Post<JObject>($"api/v1/settings/domain/mailing-lists/{id}/delete", null);
    }

    #endregion
}
