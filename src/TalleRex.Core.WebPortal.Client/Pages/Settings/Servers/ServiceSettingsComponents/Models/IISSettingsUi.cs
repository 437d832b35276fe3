/*
 * Plain holder for the IIS service form: shared IP and group names, ASP.NET paths and application
 * pools, PHP, Perl and folder protection settings, Active Directory locations, WmSvc, web deploy,
 * SSL, HSTS and scan settings. Only the four WmSvc properties carry
 * ServiceSettingsPropertyNameAttribute, which gives each a dotted name such as WmSvc.Port that
 * differs from its C# property name. Nothing here validates values.
 */
namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.Models
{
    public class IISSettingsUi
    {
        /// <summary>
        /// SharedIp is an int, while PublicSharedIp beside it is a string.
        /// </summary>
        public int SharedIp { get; set; }
        public string PublicSharedIp { get; set; }
        public string WebGroupName { get; set; }
        public string WebServerFarmGroupName { get; set; }
        public bool AutoAssignDedicatedIp { get; set; }
        public string PublicHostname { get; set; }
        public string AspNet20Path { get; set; }
        public string AspNet20X64Path { get; set; }
        public string AspNet40Path { get; set; }
        public string AspNet40X64Path { get; set; }
        /// <summary>
        /// Each of the five pools has a name, a display name and an Install flag, all set
        /// independently of each other here.
        /// </summary>
        public string ClassicAspNet20Pool { get; set; }
        public string ClassicAspNet20PoolDisplayName { get; set; }
        public bool InstallClassicAspNet20Pool { get; set; }
        public string IntegratedAspNet20Pool { get; set; }
        public string IntegratedAspNet20PoolDisplayName { get; set; }
        public bool InstallIntegratedAspNet20Pool { get; set; }
        public string ClassicAspNet40Pool { get; set; }
        public string ClassicAspNet40PoolDisplayName { get; set; }
        public bool InstallClassicAspNet40Pool { get; set; }
        public string IntegratedAspNet40Pool { get; set; }
        public string IntegratedAspNet40PoolDisplayName { get; set; }
        public bool InstallIntegratedAspNet40Pool { get; set; }
        public string AspNoManagedCodePool { get; set; }
        public string AspNoManagedCodePoolDisplayName { get; set; }
        public bool InstallAspNoManagedCodePool { get; set; }
        /// <summary>
        /// AspNetBitnessMode is a plain int with no range check here.
        /// </summary>
        public int AspNetBitnessMode { get; set; }
        public string AspPath { get; set; }
        public string PhpPath { get; set; }
        public bool EnableSiteLevelPhpSessions { get; set; }
        public bool EnableSiteLevelPhpErrorLogs { get; set; }
        /// <summary>
        /// PhpMode is a free string rather than an enum or int.
        /// </summary>
        public string PhpMode { get; set; }
        public string PerlPath { get; set; }
        public string ProtectedUsersFile { get; set; }
        public string ProtectedGroupsFile { get; set; }
        public string SecureFoldersModuleAssembly { get; set; }
        public bool SecureFoldersModuleInstalled { get; set; }
        public string SharedSslSites { get; set; }
        public string AdGroupsOu { get; set; }
        public string AdUsersOu { get; set; }
        public string NetbiosName { get; set; }
        /// <summary>
        /// UseStorageSpace, UseStorageSpaceWithUnc and HostedOrganizationServiceId also appear on
        /// the MsFtp10 settings model.
        /// </summary>
        public bool UseStorageSpace { get; set; }
        public bool UseStorageSpaceWithUnc { get; set; }
        public int HostedOrganizationServiceId { get; set; }
        public bool MapWebsiteIpAddressInHosts { get; set; }

        // WmSvc
        [ServiceSettingsPropertyName("WmSvc.Port")]
        public string WmSvcPort { get; set; }
        /// <summary>
        /// Records the dotted key WmSvc.NETBIOS, whose casing differs from the property name
        /// WmSvcNetbios.
        /// </summary>
        [ServiceSettingsPropertyName("WmSvc.NETBIOS")]
        public string WmSvcNetbios { get; set; }
        [ServiceSettingsPropertyName("WmSvc.ServiceUrl")]
        public string WmSvcServiceUrl { get; set; }
        [ServiceSettingsPropertyName("WmSvc.CredentialsMode")]
        public string WmSvcCredentialsMode { get; set; }

        // Deploy over Web
        public bool WDeployEnabled { get; set; }
        /// <summary>
        /// Both deploy flags are plain booleans; nothing here ties WDeployRepair to WDeployEnabled.
        /// </summary>
        public bool WDeployRepair { get; set; }

        public bool SslUseCcs { get; set; }
        public bool SslUseSni { get; set; }
        /// <summary>
        /// SslccsuncPath and SslccsCommonPassword are unvalidated strings beside the two SSL flags.
        /// </summary>
        public string SslccsuncPath { get; set; }
        public string SslccsCommonPassword { get; set; }

        // HSTS settings
        public bool HstsEnable { get; set; }
        /// <summary>
        /// HstsMaxAge is an int with no range check; it is zero when never set.
        /// </summary>
        public int HstsMaxAge { get; set; }
        public bool HstsIncludeSubDomains { get; set; }
        public bool HstsPreload { get; set; }
        public bool HstsRedirectHttpToHttps { get; set; }

        // Security scan
        public int ScanHistoryLimit { get; set; }
    }
}
