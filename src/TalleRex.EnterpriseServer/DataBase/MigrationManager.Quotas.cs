using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using TalleRex.EnterpriseServer.Base.Servers;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.Providers.Base.Database;
using TalleRex.Providers.Base.FTP;
using TalleRex.Providers.Base.Statistics;
using TalleRex.Providers.Base.Virtualization;
using TalleRex.Providers.Base.Web;

namespace TalleRex.EnterpriseServer.DataBase
{
    public partial class MigrationManager
    {
        private const int OnOff = 1, Count = 2, SizeMb = 3;

        /// <summary>
        /// The quota catalogue that plans, add-ons and spaces set values for: the quota names that the services and
        /// the portal read, in the resource groups that those names' prefixes stand for. Items count against a quota
        /// through its service (the item types are added as the services first make items). Saved by the caller.
        /// </summary>
        private void SeedQuotas()
        {
            if (_db.Quotas.Any())
                return;

            (string Group, string Name, int Type)[] quotas =
            [
                (ResourceGroups.Os, "OS.Diskspace", SizeMb),
                (ResourceGroups.Os, "OS.Bandwidth", SizeMb),
                (ResourceGroups.Os, "OS.Domains", Count),
                (ResourceGroups.Os, "OS.SubDomains", Count),
                (ResourceGroups.Os, "OS.DomainPointers", Count),
                (ResourceGroups.Os, "OS.ODBC", Count),
                (ResourceGroups.Os, "OS.FileManager", OnOff),
                (ResourceGroups.Os, "OS.MinimumTaskInterval", Count),
                (ResourceGroups.Os, "OS.BrandingPolicyImagesAllow", OnOff),
                // A reseller's customers are given per space on the plan, add-on and space editors, which leave out the System group.
                (ResourceGroups.Os, "AccountManagement.Customers", Count),
                (ResourceGroups.Web, "Web.Sites", Count),
                (ResourceGroups.Web, "Web.IPAddresses", Count),
                (ResourceGroups.Web, "Web.SharedSSL", Count),
                (ResourceGroups.Web, "Web.EnableHostNameSupport", OnOff),
                (ResourceGroups.Ftp, "FTP.Accounts", Count),
                (ResourceGroups.Statistics, "Stats.Sites", Count),
                (ResourceGroups.Mail, "Mail.Accounts", Count),
                (ResourceGroups.Mail, "Mail.Forwardings", Count),
                (ResourceGroups.Mail, "Mail.Groups", Count),
                (ResourceGroups.Mail, "Mail.Lists", Count),
                (ResourceGroups.MsSqlServer, "MsSqlServer.Databases", Count),
                (ResourceGroups.MsSqlServer, "MsSqlServer.Users", Count),
                (ResourceGroups.MsSqlServerLinux, "MsSqlServerLinux.Databases", Count),
                (ResourceGroups.MsSqlServerLinux, "MsSqlServerLinux.Users", Count),
                (ResourceGroups.MySQL, "MySQL.Databases", Count),
                (ResourceGroups.MySQL, "MySQL.Users", Count),
                (ResourceGroups.MySQL, "MySQL.ShowServiceName", OnOff),
                (ResourceGroups.MySQLLinux, "MySQLLinux.Databases", Count),
                (ResourceGroups.MySQLLinux, "MySQLLinux.Users", Count),
                (ResourceGroups.Dns, "DNS.CustomCredentials", OnOff),
                (ResourceGroups.HostedOrganizations, "HostedSolution.Organizations", Count),
                (ResourceGroups.HostedOrganizations, "HostedSolution.Users", Count),
                (ResourceGroups.HostedOrganizations, "HostedSolution.Domains", Count),
                (ResourceGroups.HostedOrganizations, "HostedSolution.SecurityGroups", Count),
                (ResourceGroups.HostedOrganizations, "HostedSolution.Locations", Count),
                (ResourceGroups.HostedOrganizations, "HostedSolution.Devices", Count),
                (ResourceGroups.HostedOrganizations, "HostedSolution.DeletedUsers", Count),
                (ResourceGroups.HostedOrganizations, "HostedSolution.DeletedUsersBackupStorageSpace", SizeMb),
                (ResourceGroups.HostedOrganizations, "HostedSolution.AdSyncUsers", OnOff),
                (ResourceGroups.HostedOrganizations, "HostedSolution.AllowChangeUPN", OnOff),
                (ResourceGroups.HostedOrganizations, "HostedSolution.ManageExchangeMailboxPlans", OnOff),
                (ResourceGroups.HostedOrganizations, "HostedSolution.ForceUserArchivingOnDeletion", OnOff),
                (ResourceGroups.HostedOrganizations, "HostedSolution.SendNewUserWelcomeLetter", OnOff),
                (ResourceGroups.HostedOrganizations, "HostedSolution.DeviceBackupReportEnabled", OnOff),
                (ResourceGroups.HostedOrganizations, "HostedSolution.DeviceBackupSettingsOverride", OnOff),
                (ResourceGroups.HostedOrganizations, "HostedSolution.LinksEnabled", OnOff),
                (ResourceGroups.HostedOrganizations, "HostedSolution.AzureBackupReportPolicy", OnOff),
                // The bot's switch: a user's tabs read it by indexer, so it stands with the organizations' quotas.
                (ResourceGroups.HostedOrganizations, "Bot.*", OnOff),
                (ResourceGroups.Exchange, "Exchange2007.Mailboxes", Count),
                (ResourceGroups.Exchange, "Exchange2007.Contacts", Count),
                (ResourceGroups.Exchange, "Exchange2007.DistributionLists", Count),
                (ResourceGroups.Exchange, "Exchange2007.PublicFolders", Count),
                (ResourceGroups.Exchange, "Exchange2007.MailEnabledPublicFolders", OnOff),
                (ResourceGroups.Exchange, "Exchange2007.DiskSpace", SizeMb),
                (ResourceGroups.Exchange, "Exchange2007.ActiveSyncAllowed", OnOff),
                (ResourceGroups.Exchange, "Exchange2007.DisclaimersAllowed", OnOff),
                (ResourceGroups.Exchange, "Exchange2007.IsConsumer", OnOff),
                (ResourceGroups.Exchange, "Exchange2013.SharedMailboxes", Count),
                (ResourceGroups.Exchange, "Exchange2013.ResourceMailboxes", Count),
                (ResourceGroups.Exchange, "Exchange2013.DynamicDistributionLists", Count),
                (ResourceGroups.Exchange, "Exchange2013.MailboxRulesCount", Count),
                (ResourceGroups.Exchange, "Exchange2013.TransportRules", Count),
                (ResourceGroups.Exchange, "Exchange2013.JournalingRulesUsers", Count),
                (ResourceGroups.Exchange, "Exchange2013.AllowRetentionPolicy", OnOff),
                (ResourceGroups.Exchange, "Exchange2013.EmailForwardingOnDeletion", OnOff),
                (ResourceGroups.Exchange, "Exchange2013.EnableMailboxArchivingOnDeletion", OnOff),
                (ResourceGroups.Exchange, "Exchange2013.ForceEmailForwardingOnUserDeletion", OnOff),
                (ResourceGroups.Exchange, "Exchange2013.ForceMailboxArchivingOnUserDeletion", OnOff),
                (ResourceGroups.Exchange, "Exchange2013.SendMailboxSetupLetter", OnOff),
                (ResourceGroups.Exchange, "Exchange2013.AllowLitigationHold", OnOff),
                (ResourceGroups.Exchange, "Exchange2013.RecoverableItemsSpace", SizeMb),
                (ResourceGroups.Exchange, "Exchange2007.HostedDomains", OnOff),
                (ResourceGroups.ExchangeOnline, "ExchangeOnline.ArchiveExportMailbox", OnOff),
                (ResourceGroups.ExchangeOnline, "ExchangeOnline.ArchiveOnlineMailbox", OnOff),
                (ResourceGroups.SharePoint, "HostedSharePoint.Sites", Count),
                (ResourceGroups.SharepointEnterpriseServer, "HostedSharePointEnterprise.Sites", Count),
                (ResourceGroups.VirtualPrivateServers, "VPS2016.ServersNumber", Count),
                (ResourceGroups.VirtualPrivateServers, "VPS2016.ManagingAllowed", OnOff),
                (ResourceGroups.VirtualPrivateServers, "VPS2016.CpuNumber", Count),
                (ResourceGroups.VirtualPrivateServers, "VPS2016.Ram", SizeMb),
                (ResourceGroups.VirtualPrivateServers, "VPS2016.Hdd", Count),
                (ResourceGroups.VirtualPrivateServers, "VPS2016.SnapshotsNumber", Count),
                (ResourceGroups.VirtualPrivateServers, "VPS2016.StartShutdownAllowed", OnOff),
                (ResourceGroups.VirtualPrivateServers, "VPS2016.PauseResumeAllowed", OnOff),
                (ResourceGroups.VirtualPrivateServers, "VPS2016.RebootAllowed", OnOff),
                (ResourceGroups.VirtualPrivateServers, "VPS2016.ResetAlowed", OnOff),
                (ResourceGroups.VirtualPrivateServers, "VPS2016.ExternalNetworkEnabled", OnOff),
                (ResourceGroups.VirtualPrivateServers, "VPS2016.ExternalIPAddressesNumber", Count),
                (ResourceGroups.VirtualPrivateServers, "VPS2016.PrivateNetworkEnabled", OnOff),
                (ResourceGroups.VirtualPrivateServers, "VPS2016.PrivateIPAddressesNumber", Count),
                (ResourceGroups.VirtualPrivateServers, "VPS2016.ManagementNetworkEnabled", OnOff),
                (ResourceGroups.VirtualPrivateServers, "VPS2016.ReplicationEnabled", OnOff),
                (ResourceGroups.VirtualPrivateServers, "VPS2016.NumberOfVirtualNetworks", Count),
                (ResourceGroups.CynedexCloudFolders, "EnterpriseStorage.Folders", Count),
                (ResourceGroups.CynedexCloudFolders, "EnterpriseStorage.DiskStorageSpace", SizeMb),
                (ResourceGroups.CynedexCloudFolders, "EnterpriseStorage.PersonalFolders", OnOff),
                (ResourceGroups.CynedexCloudFolders, "EnterpriseStorage.PersonalFoldersDiskStorageSpace", SizeMb),
                (ResourceGroups.CynedexCloudFolders, "EnterpriseStorage.DriveMaps", OnOff),
                (ResourceGroups.RDS, "RDS.Users", Count),
                (ResourceGroups.RDS, "RDS.Servers", Count),
                (ResourceGroups.RDS, "RDS.Collections", Count),
                (ResourceGroups.Pbx, "PBX.Tenants", Count),
                (ResourceGroups.EmailSecurity, "EmailSecurity.Emails", Count),
                (ResourceGroups.EmailSecurity, "EmailSecurity.DailyJournalEmails", Count),
                (ResourceGroups.EmailSecurity, "EmailSecurity.InboundCustomerRoutesAllowed", OnOff),
                (ResourceGroups.EmailSecurity, "EmailSecurity.OutboundCustomerRoutesAllowed", OnOff),
                (ResourceGroups.EmailSecurity, "EmailSecurity.ForceEnableEmailSecurityOnCreation", OnOff),
                (ResourceGroups.EmailSecurity, "EmailSecurity.ForceEnableDailyEmailJournalOnCreation", OnOff),
                (ResourceGroups.Mail, "Mail.DisableSizeEditing", OnOff),
                (ResourceGroups.Mail, "Mail.MaxBoxSize", SizeMb),
                (ResourceGroups.Web, "Web.StartStop", OnOff),
                (ResourceGroups.Web, "Web.AppPoolsRestart", OnOff),
                (ResourceGroups.Web, "Web.SslOnCreation", OnOff),
                (ResourceGroups.Web, "Web.WordPress", OnOff),
                (ResourceGroups.Os, "OS.ScheduledIntervalTasks", OnOff),
                (ResourceGroups.Os, "OS.DomainAutomaticRenewal", OnOff),
                (ResourceGroups.Os, "OS.DomainDnsServicesDisabled", OnOff),
                (ResourceGroups.Os, "OS.DomainRegistrarInfoServicesDisabled", OnOff),
                (ResourceGroups.Dns, "DNS.ZoneTransferAllowed", OnOff),
                (ResourceGroups.Dns, "DNS.AddEditRecords", OnOff),
                (ResourceGroups.Dns, "DNS.CloudFlare", OnOff),
                (ResourceGroups.Dns, "DNS.Editor", OnOff),
                (ResourceGroups.Web, "Web.SecuredApplication", OnOff),
                (ResourceGroups.Web, "Web.Redirections", OnOff),
                (ResourceGroups.Web, "Web.AllowFileLookup", OnOff),
                (ResourceGroups.Web, "Web.HideAuthentication", OnOff),
                (ResourceGroups.Web, "Web.DedicatedApplicationPool", OnOff),
                (ResourceGroups.Web, "Web.DefaultDocuments", OnOff),
                (ResourceGroups.Web, "Web.Asp", OnOff),
                (ResourceGroups.Web, "Web.Perl", OnOff),
                (ResourceGroups.Web, "Web.CgiBin", OnOff),
                (ResourceGroups.Web, "Web.Python", OnOff),
                (ResourceGroups.Web, "Web.CustomErrors", OnOff),
                (ResourceGroups.Web, "Web.HttpHeaders", OnOff),
                (ResourceGroups.Web, "Web.MimeTypes", OnOff),
                // The web site edit page's quota tabs (a number each), PHP versions, ASP.NET pools and common headers.
                (ResourceGroups.Web, "Web.SiteAliases", Count),
                (ResourceGroups.Web, "Web.DirectoryProtections", Count),
                (ResourceGroups.Web, "Web.FileExtensionsHeaders", Count),
                (ResourceGroups.Web, "Web.ExpirationHeaders", Count),
                (ResourceGroups.Web, "Web.IpAddressesAccessRestrictions", Count),
                (ResourceGroups.Web, "Web.KeysAndCertificates", Count),
                (ResourceGroups.Web, "Web.Webmail", Count),
                (ResourceGroups.Web, "Web.WordpressPlugins", Count),
                (ResourceGroups.Web, "Web.WordpressThemes", Count),
                (ResourceGroups.Web, "Web.Metrics", Count),
                (ResourceGroups.Web, "Web.Php4", OnOff),
                (ResourceGroups.Web, "Web.Php5", OnOff),
                (ResourceGroups.Web, "Web.Php7", OnOff),
                (ResourceGroups.Web, "Web.Php8", OnOff),
                (ResourceGroups.Web, "Web.AspNet20", OnOff),
                (ResourceGroups.Web, "Web.AspNet40", OnOff),
                (ResourceGroups.Web, "Web.AspNoManagedCode", OnOff),
                (ResourceGroups.Web, "Web.CommonHeaders", OnOff),
                (ResourceGroups.Mail, "Mail.Domains", Count),
                (ResourceGroups.Mail, "Mail.IsDomainAdmin", OnOff),
                (ResourceGroups.Mail, "Mail.ForwardingAddresses", Count),
                (ResourceGroups.Mail, "Mail.DiskSpace", SizeMb),
                // A user's documentation tabs read these from the organization's space, so they stand with its quotas.
                (ResourceGroups.HostedOrganizations, "Documentation.Notes", OnOff),
                (ResourceGroups.HostedOrganizations, "Documentation.Photos", OnOff),
                (ResourceGroups.HostedOrganizations, "Documentation.Passwords", OnOff),
                (ResourceGroups.HostedOrganizations, "Documentation.Documents", OnOff),
                (ResourceGroups.VirtualPrivateServers, "VPS2016.DvdEnabled", OnOff),
                (ResourceGroups.VirtualPrivateServers, "VPS2016.BootFromCdEnabled", OnOff),
                (ResourceGroups.VirtualPrivateServers, "VPS2016.SecureBootEnabled", OnOff),
                (ResourceGroups.MicrosoftOnlineServices, "O365.AllocatedUsers", Count),
                (ResourceGroups.MicrosoftOnlineServices, "O365.ProjectedUsers", Count),
                (ResourceGroups.MicrosoftOnlineServices, "Mos.EnableAzureSubscriptions", OnOff),
                // The cart's and the domain DNS buttons' switches.
                (ResourceGroups.DomainRegistrar, "DomainRegistrar.PurchaseDomains", OnOff),
                (ResourceGroups.DomainRegistrar, "DomainRegistrar.DomainTransfer", OnOff),
                (ResourceGroups.Ecommerce, "Azure.Billing", OnOff),
                // The documentation menu's and the asset, location and device pages' Certificates tab (after the rest, so the others keep their ids).
                (ResourceGroups.HostedOrganizations, "Documentation.Certificates", OnOff),
                // The MySQL database edit page's Backup, Restore and Truncate actions.
                (ResourceGroups.MySQL, "MySQL.Backup", OnOff),
                (ResourceGroups.MySQL, "MySQL.Restore", OnOff),
                (ResourceGroups.MySQL, "MySQL.Truncate", OnOff),
            ];

            var groups = _db.ResourceGroups.ToDictionary(g => g.GroupName);
            var order = groups.Count == 0 ? 0 : groups.Values.Max(g => g.GroupOrder);
            foreach (var name in quotas.Select(q => q.Group).Distinct())
            {
                if (groups.ContainsKey(name))
                    continue;
                var group = new ResourceGroupsEntity { GroupName = name, GroupOrder = ++order, ShowGroup = true };
                _db.ResourceGroups.Add(group);
                groups[name] = group;
            }
            _db.SaveChanges();

            // The packages service counts a quota's use by its item type: the sites, FTP accounts and statistics sites that their services check.
            var itemTypes = new Dictionary<string, int>
            {
                ["Web.Sites"] = SpaceItems.TypeId(_db, typeof(WebSite), ResourceGroups.Web),
                ["FTP.Accounts"] = SpaceItems.TypeId(_db, typeof(FtpAccount), ResourceGroups.Ftp),
                ["Stats.Sites"] = SpaceItems.TypeId(_db, typeof(StatsSite), ResourceGroups.Statistics),
                ["VPS2016.ServersNumber"] = SpaceItems.TypeId(_db, typeof(VirtualMachine), ResourceGroups.VirtualPrivateServers),
                ["MySQL.Databases"] = SpaceItems.TypeId(_db, typeof(SqlDatabase), ResourceGroups.MySQL),
                ["MySQL.Users"] = SpaceItems.TypeId(_db, typeof(SqlUser), ResourceGroups.MySQL),
                ["MySQLLinux.Databases"] = SpaceItems.TypeId(_db, typeof(SqlDatabase), ResourceGroups.MySQL),
                ["MySQLLinux.Users"] = SpaceItems.TypeId(_db, typeof(SqlUser), ResourceGroups.MySQL),
            };
            var orderInGroup = 0;
            foreach (var q in quotas)
                _db.Quotas.Add(new QuotasEntity
                {
                    GroupID = groups[q.Group].GroupID, QuotaName = q.Name, QuotaTypeID = q.Type, QuotaOrder = ++orderInGroup,
                    ItemTypeID = itemTypes.TryGetValue(q.Name, out var itemType) ? itemType : null,
                    // The portal shows "Quota.<name>" from its resources, else this: the name's last part in words.
                    QuotaDescription = Regex.Replace(q.Name[(q.Name.IndexOf('.') + 1)..], "(?<=[a-z])(?=[A-Z])", " "),
                });
        }
    }
}
