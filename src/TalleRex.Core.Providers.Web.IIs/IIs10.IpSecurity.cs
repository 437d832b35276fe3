using Microsoft.Web.Administration;
using TalleRex.Providers.Base.Web;

namespace TalleRex.Core.Providers.Web.IIs
{
    /// <summary>
    /// IP restrictions of a site's folder (e.g. "wp-admin"): the ipSecurity section of the location "site/folder"
    /// lets in only the addresses it lists; with none listed, every address is let in again.
    /// </summary>
    public partial class IIs10
    {
        private const string IpSecuritySection = "system.webServer/security/ipSecurity";

        private ConfigurationSection IpSecurity(ServerManager srvman, string websiteName, string location)
        {
            FindSite(srvman, websiteName);
            return srvman.GetWebConfiguration(websiteName, location ?? "/").GetSection(IpSecuritySection);
        }

        private static void AddAddresses(ConfigurationSection section, IEnumerable<WebIpSecurityAddress> addresses)
        {
            var entries = section.GetCollection();
            foreach (var ip in addresses.Select(a => a?.IpAddress?.Trim()).Where(ip => !string.IsNullOrEmpty(ip)))
            {
                if (!global::System.Net.IPAddress.TryParse(ip, out _))
                    throw new ArgumentException($"'{ip}' is not an IP address.");
                if (entries.Any(e => string.Equals(e["ipAddress"]?.ToString(), ip, StringComparison.OrdinalIgnoreCase)))
                    continue;
                var entry = entries.CreateElement("add");
                entry["ipAddress"] = ip;
                entry["allowed"] = true;
                entries.Add(entry);
            }
            section["allowUnlisted"] = entries.Count == 0;
        }

        public Task AddIpSecurityToLocation(string websiteName, string location, WebIpSecurityAddress ipSecurityAddress)
        {
            return AddIpSecurityRangeToLocation(websiteName, location, [ipSecurityAddress]);
        }

        public Task AddIpSecurityRangeToLocation(string websiteName, string location, WebIpSecurityAddress[] ipSecurityAddresses)
        {
            using (var srvman = webObjectsSvc.GetServerManager())
            {
                AddAddresses(IpSecurity(srvman, websiteName, location), ipSecurityAddresses ?? []);
                srvman.CommitChanges();
            }
            return Task.CompletedTask;
        }

        public Task RemoveIpSecurityFromLocation(string websiteName, string location, WebIpSecurityAddress ipSecurityAddress)
        {
            using (var srvman = webObjectsSvc.GetServerManager())
            {
                var section = IpSecurity(srvman, websiteName, location);
                var entries = section.GetCollection();
                foreach (var entry in entries.Where(e => string.Equals(e["ipAddress"]?.ToString(), ipSecurityAddress?.IpAddress?.Trim(), StringComparison.OrdinalIgnoreCase)).ToList())
                    entries.Remove(entry);
                section["allowUnlisted"] = entries.Count == 0;
                srvman.CommitChanges();
            }
            return Task.CompletedTask;
        }

        public Task RemoveAllIpSecurityFromLocation(string websiteName, string location)
        {
            using (var srvman = webObjectsSvc.GetServerManager())
            {
                var section = IpSecurity(srvman, websiteName, location);
                section.GetCollection().Clear();
                section["allowUnlisted"] = true;
                srvman.CommitChanges();
            }
            return Task.CompletedTask;
        }

        public Task<WebIpSecurityAddress[]> GetIpSecurityFromLocation(string websiteName, string location)
        {
            using (var srvman = webObjectsSvc.GetServerManager())
                return Task.FromResult(IpSecurity(srvman, websiteName, location).GetCollection()
                    .Select(e => new WebIpSecurityAddress { IpAddress = e["ipAddress"]?.ToString() }).ToArray());
        }

        /// <summary>The folders of the site whose location lists addresses.</summary>
        public Task<IpSecureFolder[]> GetIpSecureFolders(string websiteName)
        {
            using (var srvman = webObjectsSvc.GetServerManager())
            {
                var site = FindSite(srvman, websiteName);
                var prefix = site.Name + "/";
                return Task.FromResult(srvman.GetApplicationHostConfiguration().GetLocationPaths()
                    .Where(p => p.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                    .Where(p => srvman.GetWebConfiguration(p).GetSection(IpSecuritySection).GetCollection().Count > 0)
                    .Select(p => new IpSecureFolder { Name = p.Substring(prefix.Length), Path = "/" + p.Substring(prefix.Length) })
                    .ToArray());
            }
        }
    }
}
