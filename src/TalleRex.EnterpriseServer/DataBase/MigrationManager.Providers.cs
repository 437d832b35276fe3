using System.Linq;
using TalleRex.EnterpriseServer.Base.Servers;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

namespace TalleRex.EnterpriseServer.DataBase
{
    public partial class MigrationManager
    {
        /// <summary>
        /// The providers that Core.Server serves (the provider classes of the assemblies it references), under the
        /// names the portal's service pages key their settings editors by (ProvidersNames), with the resource groups
        /// they belong to. A service is added for one of these. Saved by the caller.
        /// </summary>
        private void SeedProviders()
        {
            if (_db.Providers.Any())
                return;

            (string Group, string Name, string Display, string Type)[] providers =
            [
                (ResourceGroups.Os, "Unix", "Unix", "TalleRex.Core.Providers.OS.Unix, TalleRex.Core.Providers.OS"),
                (ResourceGroups.Web, "IIS10", "Internet Information Services 10", "TalleRex.Core.Providers.Web.IIs.IIs10, TalleRex.Core.Providers.Web.IIs"),
                (ResourceGroups.Ftp, "MSFTP10", "Microsoft FTP Server 10", "TalleRex.Core.Providers.Web.IIs.IIs10, TalleRex.Core.Providers.Web.IIs"),
                (ResourceGroups.MySQL, "MySQL", "MySQL Server", "TalleRex.Core.Providers.Database.MySQL.MySqlServer, TalleRex.Core.Providers.Database.MySQL"),
                (ResourceGroups.MySQLLinux, "MySQL", "MySQL Server (Linux)", "TalleRex.Core.Providers.Database.MySQL.MySqlServer, TalleRex.Core.Providers.Database.MySQL"),
                (ResourceGroups.Dns, "AzureDNS", "Azure DNS", "TalleRex.Core.Providers.DNS.Azure.AzureDns, TalleRex.Core.Providers.DNS.Azure"),
                (ResourceGroups.Dns, "CloudflareDNS", "Cloudflare DNS", "TalleRex.Core.Providers.DNS.Cloudflare.CloudflareDns, TalleRex.Core.Providers.DNS.Cloudflare"),
                (ResourceGroups.Dns, "SimpleDNS", "SimpleDNS Plus", "TalleRex.Core.Providers.DNS.SimpleDNS.SimpleDnsPlus, TalleRex.Core.Providers.DNS.SimpleDNS"),
                (ResourceGroups.Mail, "SmarterMail100", "SmarterMail 100.x", "TalleRex.Core.Providers.Mail.SmarterMail.SmarterMail100, TalleRex.Core.Providers.Mail.SmarterMail"),
                (ResourceGroups.Statistics, "MatomoStatistics", "Matomo", "TalleRex.Core.Providers.Statistics.Matomo.MatomoProvider, TalleRex.Core.Providers.Statistics.Matomo"),
                (ResourceGroups.Statistics, "SmarterStats", "SmarterStats", "TalleRex.Core.Providers.Statistics.SmarterStats.SmarterStatsProvider, TalleRex.Core.Providers.Statistics.SmarterStats"),
                (ResourceGroups.VirtualPrivateServers, "HyperV2012R2", "Microsoft Hyper-V 2012 R2", "TalleRex.Core.Providers.Virtualization.HyperV.HyperV2012R2, TalleRex.Core.Providers.Virtualization.HyperV"),
                (ResourceGroups.VirtualPrivateServers, "HyperV2016", "Microsoft Hyper-V 2016", "TalleRex.Core.Providers.Virtualization.HyperV.HyperV2016, TalleRex.Core.Providers.Virtualization.HyperV"),
                (ResourceGroups.Wsus, "Wsus", "Windows Server Update Services", "TalleRex.Core.Providers.Wsus.WsusServer, TalleRex.Core.Providers.Wsus"),
                (ResourceGroups.Pbx, "RenvedorPBX", "Renvedor PBX", "TalleRex.Core.Providers.PBX.Renvedor.RenvedorPbxProvider, TalleRex.Core.Providers.PBX.Renvedor"),
                (ResourceGroups.ElraLia, "ElraLia2016", "ElraLia", "TalleRex.Core.Providers.HostedSolution.ElraLia.ElraLia2016, TalleRex.Core.Providers.HostedSolution.ElraLia"),
                (ResourceGroups.ExchangeOnline, "ExchangeOnline", "Exchange Online", "TalleRex.Core.Providers.MicrosoftOnline.MicrosoftOnlineServices, TalleRex.Core.Providers.MicrosoftOnline"),
                (ResourceGroups.MicrosoftOnlineServices, "MicrosoftOnlineServices", "Microsoft 365", "TalleRex.Core.Providers.MicrosoftOnline.MicrosoftOnlineServices, TalleRex.Core.Providers.MicrosoftOnline"),
                (ResourceGroups.Exchange, "Exchange", "Microsoft Exchange Server SE", "TalleRex.Providers.HostedSolution.ExchangeSE, TalleRex.Providers.HostedSolution"),
                (ResourceGroups.CynedexCloudFolders, "CynedexCloudFolders", "Cloud Folders (IIS WebDAV)", "TalleRex.Core.Providers.Web.IIs.IIs10, TalleRex.Core.Providers.Web.IIs"),
                (ResourceGroups.SharepointEnterpriseServer, "HostedSharePoint30", "SharePoint Server", "TalleRex.Core.Providers.SharePoint.HostedSharePointServer, TalleRex.Core.Providers.SharePoint"),
                (ResourceGroups.RDS, "RDS", "Remote Desktop Services", "TalleRex.Core.Providers.RemoteDesktopServices.Windows.RemoteDesktopServicesProvider, TalleRex.Core.Providers.RemoteDesktopServices.Windows"),
                (ResourceGroups.DomainRegistrar, "GoDaddy", "GoDaddy", "TalleRex.Core.Providers.DomainRegistrar.GoDaddy.GoDaddyRegistrar, TalleRex.Core.Providers.DomainRegistrar.GoDaddy"),
                (ResourceGroups.EmailSecurity, "SpamExperts", "SpamExperts", "TalleRex.Core.Providers.EmailSecurity.SpamExperts.SpamExpertsFilter, TalleRex.Core.Providers.EmailSecurity.SpamExperts"),
                (ResourceGroups.HostedOrganizations, "Organizations", "Hosted Organizations (Active Directory)", "TalleRex.Providers.HostedSolution.OrganizationProvider, TalleRex.Providers.HostedSolution"),
            ];

            var groups = _db.ResourceGroups.ToDictionary(g => g.GroupName);
            var order = groups.Count == 0 ? 0 : groups.Values.Max(g => g.GroupOrder);
            foreach (var name in providers.Select(p => p.Group).Distinct())
            {
                if (groups.ContainsKey(name))
                    continue;
                // The storage spaces page asks for the ElraLia services by the group's id, 49.
                var group = new ResourceGroupsEntity { GroupID = name == ResourceGroups.ElraLia ? 49 : 0, GroupName = name, GroupOrder = ++order, ShowGroup = true };
                _db.ResourceGroups.Add(group);
                groups[name] = group;
            }
            _db.SaveChanges();

            foreach (var p in providers)
                _db.Providers.Add(new ProvidersEntity
                {
                    GroupID = groups[p.Group].GroupID, ProviderName = p.Name, DisplayName = p.Display,
                    ProviderType = p.Type, EditorControl = p.Name,
                });
        }
    }
}
