using Microsoft.Web.Administration;
using TalleRex.Base.Log;
using TalleRex.Providers.Base.FTP;

namespace TalleRex.Core.Providers.Web.IIs
{
    /// <summary>
    /// The FTP service of IIS. An FTP site is a site bound on the ftp protocol (its id is its name, and its state,
    /// existence and start/stop are the sites' own); its user isolation mode and root folder are its
    /// "UserIsolationMode" and "ContentPath" settings. The accounts live in the site that the service's SiteId names
    /// (the first FTP site where it names none): each an IIS Manager user (the credentials that the FTP service's
    /// IisManagerAuth checks, kept as the management users are) whose home is the site's virtual directory of its
    /// name, with the FTP authorization rule of that directory giving it read and/or write.
    /// </summary>
    public partial class IIs10 : IFtpServer
    {
        private const int FtpPort = 21;
        private const string FtpAuthorizationSection = "system.ftpServer/security/authorization";

        private static bool IsFtpSite(Site site) => site.Bindings.Any(b => b.Protocol == "ftp");

        private static ConfigurationElement FtpServerElement(Site site, string child) =>
            site.GetChildElement("ftpServer").GetChildElement("security").GetChildElement(child);

        private static FtpSite ToFtpSite(Site site)
        {
            var ftpSite = new FtpSite { Name = site.Name, SiteId = site.Name };
            ftpSite["ContentPath"] = site.Applications["/"]?.VirtualDirectories["/"]?.PhysicalPath;
            ftpSite["UserIsolationMode"] = FtpServerElement(site, "userIsolation")["mode"] as string is { Length: > 0 } mode ? mode : "None";
            return ftpSite;
        }

        FtpSite[] IFtpServer.GetSites()
        {
            using (var srvman = webObjectsSvc.GetServerManager())
                return srvman.Sites.Where(IsFtpSite).Select(ToFtpSite).ToArray();
        }

        FtpSite IFtpServer.GetSite(string siteId)
        {
            using (var srvman = webObjectsSvc.GetServerManager())
                return srvman.Sites[siteId ?? string.Empty] is { } site && IsFtpSite(site) ? ToFtpSite(site) : null;
        }

        /// <summary>Makes the FTP site on port 21 of all addresses, over its ContentPath folder; answers its id.</summary>
        public string CreateSite(FtpSite site)
        {
            using (var srvman = webObjectsSvc.GetServerManager())
            {
                if (string.IsNullOrWhiteSpace(site?.Name))
                    throw new ArgumentException("The FTP site has no name.", nameof(site));
                if (srvman.Sites[site.Name] != null)
                    throw new InvalidOperationException($"Site '{site.Name}' already exists.");
                var created = srvman.Sites.Add(site.Name, "ftp", $"*:{FtpPort}:", site["ContentPath"]);
                if (!string.IsNullOrEmpty(site["ContentPath"]))
                    Directory.CreateDirectory(LocalPath(site["ContentPath"]));
                WriteFtpSettings(created, site);
                srvman.CommitChanges();
                return created.Name;
            }
        }

        /// <summary>Writes the root folder and user isolation mode that the site gives.</summary>
        public void UpdateSite(FtpSite site)
        {
            using (var srvman = webObjectsSvc.GetServerManager())
            {
                var ftpSite = FindFtpSite(srvman, string.IsNullOrEmpty(site.SiteId) ? site.Name : site.SiteId);
                if (!string.IsNullOrEmpty(site["ContentPath"]))
                    ftpSite.Applications["/"].VirtualDirectories["/"].PhysicalPath = site["ContentPath"];
                WriteFtpSettings(ftpSite, site);
                srvman.CommitChanges();
            }
        }

        private static void WriteFtpSettings(Site ftpSite, FtpSite site)
        {
            if (!string.IsNullOrEmpty(site["UserIsolationMode"]))
                FtpServerElement(ftpSite, "userIsolation")["mode"] = site["UserIsolationMode"];
        }

        /// <summary>Deletes the FTP site with its configuration; its folders stay.</summary>
        public void DeleteSite(string siteId)
        {
            using (var srvman = webObjectsSvc.GetServerManager())
            {
                var site = FindFtpSite(srvman, siteId);
                srvman.Sites.Remove(site);
                var config = srvman.GetApplicationHostConfiguration();
                foreach (var location in config.GetLocationPaths().Where(p =>
                    string.Equals(p, site.Name, StringComparison.OrdinalIgnoreCase) || p.StartsWith(site.Name + "/", StringComparison.OrdinalIgnoreCase)))
                    config.RemoveLocationPath(location);
                srvman.CommitChanges();
            }
        }

        private static Site FindFtpSite(ServerManager srvman, string siteId) =>
            srvman.Sites[siteId ?? string.Empty] is { } site && IsFtpSite(site) ? site : throw new InvalidOperationException($"FTP site '{siteId}' is not found.");

        /// <summary>The site of the service's SiteId; the first FTP site where it names none (the settings page's default).</summary>
        private Site AccountsSite(ServerManager srvman) =>
            (srvman.Sites[ProviderSettings["SiteId"] ?? string.Empty] is { } site && IsFtpSite(site) ? site : srvman.Sites.FirstOrDefault(IsFtpSite))
            ?? throw new InvalidOperationException("The server has no FTP site for the accounts.");

        private static VirtualDirectory HomeDirectory(Site site, string accountName) =>
            site.Applications["/"]?.VirtualDirectories["/" + accountName];

        /// <summary>Whether an IIS Manager user of the name exists (FTP and management users share the names).</summary>
        public bool AccountExists(string accountName)
        {
            using (var srvman = webObjectsSvc.GetServerManager())
                return FindElement(Credentials(srvman), "add", "name", accountName) != null;
        }

        public FtpAccount[] GetAccounts()
        {
            using (var srvman = webObjectsSvc.GetServerManager())
            {
                var site = AccountsSite(srvman);
                return site.Applications["/"].VirtualDirectories.Where(v => v.Path != "/")
                    .Select(v => ReadAccount(srvman, site, v.Path.TrimStart('/'))).Where(a => a != null).ToArray();
            }
        }

        /// <summary>The account with its folder, rights and state (no password); null when there is none.</summary>
        public FtpAccount GetAccount(string accountName)
        {
            using (var srvman = webObjectsSvc.GetServerManager())
                return ReadAccount(srvman, AccountsSite(srvman), accountName);
        }

        private static FtpAccount ReadAccount(ServerManager srvman, Site site, string accountName)
        {
            var home = HomeDirectory(site, accountName);
            var user = FindElement(Credentials(srvman), "add", "name", accountName);
            if (home == null || user == null)
                return null;
            var permissions = FindElement(FtpRules(srvman, site, accountName), "add", "users", accountName)?["permissions"] as string ?? string.Empty;
            return new FtpAccount
            {
                Name = accountName,
                Folder = home.PhysicalPath,
                CanRead = permissions.Contains("Read", StringComparison.OrdinalIgnoreCase),
                CanWrite = permissions.Contains("Write", StringComparison.OrdinalIgnoreCase),
                Enabled = user["enabled"] is true,
            };
        }

        private static ConfigurationElementCollection FtpRules(ServerManager srvman, Site site, string accountName) =>
            srvman.GetWebConfiguration(site.Name, "/" + accountName).GetSection(FtpAuthorizationSection).GetCollection();

        /// <summary>
        /// Makes the IIS Manager user with its password, its home directory on its folder (made where missing) and its
        /// rights; the site lets IIS Manager users sign in. Refused where the name is taken.
        /// </summary>
        public void CreateAccount(FtpAccount account)
        {
            Log.WriteStart(nameof(CreateAccount));
            using (var srvman = webObjectsSvc.GetServerManager())
            {
                if (FindElement(Credentials(srvman), "add", "name", account.Name) != null)
                    throw new InvalidOperationException($"FTP account '{account.Name}' already exists.");
                var site = AccountsSite(srvman);
                var providers = site.GetChildElement("ftpServer").GetChildElement("security").GetChildElement("authentication")
                    .GetChildElement("customAuthentication").GetCollection("providers");
                if (FindElement(providers, "add", "name", "IisManagerAuth") == null)
                {
                    var provider = providers.CreateElement("add");
                    provider["name"] = "IisManagerAuth";
                    provider["enabled"] = true;
                    providers.Add(provider);
                }
                SetCredential(srvman, account.Name, account.Password);
                site.Applications["/"].VirtualDirectories.Add("/" + account.Name, account.Folder);
                WriteAccount(srvman, site, account);
                srvman.CommitChanges();
            }
            Log.WriteEnd(nameof(CreateAccount));
        }

        /// <summary>Writes the account's folder, rights and state, and its password unless the existing one is kept.</summary>
        public void UpdateAccount(FtpAccount account)
        {
            using (var srvman = webObjectsSvc.GetServerManager())
            {
                var site = AccountsSite(srvman);
                var home = HomeDirectory(site, account.Name) ?? throw new InvalidOperationException($"FTP account '{account.Name}' is not found.");
                if (!account.UseExistingPassword)
                    SetCredential(srvman, account.Name, account.Password);
                if (!string.IsNullOrEmpty(account.Folder))
                    home.PhysicalPath = account.Folder;
                else
                    account.Folder = home.PhysicalPath;
                WriteAccount(srvman, site, account);
                srvman.CommitChanges();
            }
        }

        private static void WriteAccount(ServerManager srvman, Site site, FtpAccount account)
        {
            if (!string.IsNullOrEmpty(account.Folder))
                Directory.CreateDirectory(LocalPath(account.Folder));
            var rules = FtpRules(srvman, site, account.Name);
            rules.Clear();
            var permissions = string.Join(", ", new[] { account.CanRead ? "Read" : null, account.CanWrite ? "Write" : null }.Where(p => p != null));
            if (permissions.Length > 0)
            {
                var rule = rules.CreateElement("add");
                rule["accessType"] = "Allow";
                rule["users"] = account.Name;
                rule["permissions"] = permissions;
                rules.Add(rule);
            }
            FindElement(Credentials(srvman), "add", "name", account.Name)["enabled"] = account.Enabled;
        }

        /// <summary>The account's IIS Manager user may no longer sign in.</summary>
        public void DisableAccount(FtpAccount account) => SetAccountEnabled(account.Name, false);

        private void SetAccountEnabled(string accountName, bool enabled)
        {
            using (var srvman = webObjectsSvc.GetServerManager())
            {
                var user = FindElement(Credentials(srvman), "add", "name", accountName) ?? throw new InvalidOperationException($"FTP account '{accountName}' is not found.");
                user["enabled"] = enabled;
                srvman.CommitChanges();
            }
        }

        /// <summary>Deletes the account's user, home directory and rules; its folder stays.</summary>
        public void DeleteAccount(string accountName)
        {
            using (var srvman = webObjectsSvc.GetServerManager())
            {
                var site = AccountsSite(srvman);
                if (HomeDirectory(site, accountName) is { } home)
                    site.Applications["/"].VirtualDirectories.Remove(home);
                srvman.GetApplicationHostConfiguration().RemoveLocationPath(site.Name + "/" + accountName);
                if (FindElement(Credentials(srvman), "add", "name", accountName) is { } user)
                    Credentials(srvman).Remove(user);
                srvman.CommitChanges();
            }
        }

        public bool[] GetAccountsIsEnabledList(string[] accountNames)
        {
            using (var srvman = webObjectsSvc.GetServerManager())
                return (accountNames ?? []).Select(name => FindElement(Credentials(srvman), "add", "name", name)?["enabled"] is true).ToArray();
        }
    }
}
