using System.Security.Cryptography;
using System.Text;
using Microsoft.Web.Administration;
using Microsoft.Win32;
using TalleRex.Providers.Base.OS;
using TalleRex.Providers.Base.ResultObjects;
using TalleRex.Providers.Base.Web;
using BaseServer = TalleRex.Base.OS.Server;

namespace TalleRex.Core.Providers.Web.IIs
{
    /// <summary>
    /// The host, and delegated management of sites: IIS Manager users (the management service's credentials,
    /// passwords kept as SHA-256 hashes) and their IIS Manager permissions on a site, which both the management
    /// service and Web Deploy publishing go by.
    /// </summary>
    public partial class IIs10
    {
        private const string CredentialsSection = "system.webServer/management/authentication/credentials";
        private const string AuthorizationSection = "system.webServer/management/authorization/authorizationRules";

        public bool IsUnixHost() => !OperatingSystem.IsWindows();

        public bool IsWindowsHost() => OperatingSystem.IsWindows();

        public Platforms HostPlatform() =>
            OperatingSystem.IsWindows() ? Platforms.Windows : OperatingSystem.IsLinux() ? Platforms.Linux : OperatingSystem.IsMacOS() ? Platforms.Mac : Platforms.Unknown;

        public HttpServers HostServer() => BaseServer.Host;

        public Version HostVersion() => BaseServer.HostVersion;

        /// <summary>The major version of IIS (InetStp's MajorVersion); 0 where IIS is not installed.</summary>
        public int GetInstalledIisVersion()
        {
            if (!OperatingSystem.IsWindows())
                return 0;
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\InetStp"))
                return key?.GetValue("MajorVersion") is int major ? major : 0;
        }

        /// <summary>Web Deploy 3 is installed when its msdeploy.exe is in its Program Files folder.</summary>
        public bool IsMsDeployInstalled() =>
            File.Exists(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), "IIS", "Microsoft Web Deploy V3", "msdeploy.exe"));

        public bool CheckWebManagementAccountExists(string accountName)
        {
            using var srvman = webObjectsSvc.GetServerManager();
            return FindElement(Credentials(srvman), "add", "name", accountName) != null;
        }

        /// <summary>The Windows complexity rule: at least 8 characters, of 3 of upper case, lower case, digits and other signs.</summary>
        public ResultObject CheckWebManagementPasswordComplexity(string accountPassword)
        {
            var result = new ResultObject { IsSuccess = true };
            var password = accountPassword ?? "";
            if (password.Length < 8)
                result.AddError("Password must be at least 8 characters long.");
            int kinds = new[] { password.Any(char.IsUpper), password.Any(char.IsLower), password.Any(char.IsDigit), password.Any(c => !char.IsLetterOrDigit(c)) }.Count(k => k);
            if (kinds < 3)
                result.AddError("Password must hold three of: upper case letters, lower case letters, digits, other signs.");
            return result;
        }

        public void GrantWebManagementAccess(string siteId, string accountName, string accountPassword)
        {
            using var srvman = webObjectsSvc.GetServerManager();
            SetCredential(srvman, accountName, accountPassword);
            var rules = Scope(srvman, siteId).GetCollection();
            if (FindElement(rules, "add", "name", accountName) is null)
            {
                var rule = rules.CreateElement("add");
                rule["name"] = accountName;
                rules.Add(rule);
            }
            srvman.CommitChanges();
        }

        /// <summary>Takes the user's permission on the site away, and the user too when no other site is left to it.</summary>
        public void RevokeWebManagementAccess(string siteId, string accountName)
        {
            using var srvman = webObjectsSvc.GetServerManager();
            var rules = Scope(srvman, siteId).GetCollection();
            if (FindElement(rules, "add", "name", accountName) is { } rule)
                rules.Remove(rule);
            var scopes = srvman.GetAdministrationConfiguration().GetSection(AuthorizationSection).GetCollection();
            if (!scopes.Any(s => FindElement(s.GetCollection(), "add", "name", accountName) != null)
                && FindElement(Credentials(srvman), "add", "name", accountName) is { } user)
                Credentials(srvman).Remove(user);
            srvman.CommitChanges();
        }

        public void ChangeWebManagementAccessPassword(string accountName, string accountPassword)
        {
            using var srvman = webObjectsSvc.GetServerManager();
            SetCredential(srvman, accountName, accountPassword);
            srvman.CommitChanges();
        }

        /// <summary>Web Deploy publishes through the management service as an IIS Manager user with permission on the site.</summary>
        public void GrantWebDeployPublishingAccess(string siteId, string accountName, string accountPassword) =>
            GrantWebManagementAccess(siteId, accountName, accountPassword);

        public void RevokeWebDeployPublishingAccess(string siteId, string accountName) =>
            RevokeWebManagementAccess(siteId, accountName);

        private static ConfigurationElementCollection Credentials(ServerManager srvman) =>
            srvman.GetAdministrationConfiguration().GetSection(CredentialsSection).GetCollection();

        private static void SetCredential(ServerManager srvman, string accountName, string accountPassword)
        {
            var users = Credentials(srvman);
            var user = FindElement(users, "add", "name", accountName);
            if (user is null)
            {
                user = users.CreateElement("add");
                user["name"] = accountName;
                users.Add(user);
            }
            user["password"] = Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(accountPassword ?? "")));
            user["enabled"] = true;
        }

        /// <summary>The site's scope of IIS Manager permissions (path "/site"), made when missing.</summary>
        private static ConfigurationElement Scope(ServerManager srvman, string siteId)
        {
            var scopes = srvman.GetAdministrationConfiguration().GetSection(AuthorizationSection).GetCollection();
            var scope = FindElement(scopes, "scope", "path", "/" + siteId);
            if (scope is null)
            {
                scope = scopes.CreateElement("scope");
                scope["path"] = "/" + siteId;
                scopes.Add(scope);
            }
            return scope;
        }
    }
}
