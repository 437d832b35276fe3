/*
 * Declares Page constants that each hold only the path-like name given to NamedConstBase. Every
 * public static Page field is gathered by reflection into Pages, and Parse searches that array to
 * map a name back to an instance. Several fields share a name and several have a null name, so a
 * name does not always identify a single field. Equality and hashing come from NamedConstBase,
 * with a null-safe == and != on top. Control.Parse relies on Page.Parse when it builds an
 * unregistered control.
 */
using System.Linq;
using TalleRex.Core.WebPortal.Shared.Common;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Shared.Consts
{
  /// <summary>
  /// Has no instance fields of its own; the name lives in NamedConstBase.
  /// </summary>
  public sealed class Page : NamedConstBase
  {
    //-----------------------------------------------------------------------------
    private const string _account = "account";
    /// <summary>
    /// The prefixes are joined to path tails by plain string concatenation, so _account + "/peers"
    /// gives "account/peers".
    /// </summary>
    private const string _settings = "settings";
    //-----------------------------------------------------------------------------
    #region Static Fields
    //-----------------------------------------------------------------------------
    public static readonly Page Home = new Page(_account);
    /// <summary>
    /// Most names are "/"-separated paths. Some are built from the _account or _settings prefix,
    /// and others spell the prefix out, like the "settings/..." literals further down.
    /// </summary>
    public static readonly Page UserTasks = new Page(_account + "/running-tasks");
    public static readonly Page ScheduledTasks = new Page(_account + "/scheduled-tasks");
    public static readonly Page NotificationGroups = new Page(_account + "/notification-groups");
    //-----------------------------------------------------------------------------
    public static readonly Page LoggedUserDetails = new Page("user");
    /// <summary>
    /// UserDetailsHome and UserCustomersHome reuse "account", the name Home has, so three distinct
    /// objects carry one name. Parse("account") returns whichever of them comes first in Pages, and
    /// reflection does not guarantee field order.
    /// </summary>
    public static readonly Page UserDetailsHome = new Page(_account);
    public static readonly Page UserCustomersHome = new Page(_account);
    //-----------------------------------------------------------------------------
    public static readonly Page SpaceExchangeServer = new Page("organizations");
    public static readonly Page SpaceReports = new Page("reports");
    /// <summary>
    /// SpaceWebIPAddresses further down uses this same "web/websites" name.
    /// </summary>
    public static readonly Page SpaceWebSites = new Page("web/websites");
    public static readonly Page SpaceDomains = new Page(_account + "/domains");
    //-----------------------------------------------------------------------------
    public static readonly Page Ecommerce = new Page(_account + "/ecommerce");
    //-----------------------------------------------------------------------------
    public static readonly Page Servers = new Page(_settings + "/servers");
    //-----------------------------------------------------------------------------
    public static readonly Page ServerToolsSystemServices = new Page("servers/server-tools/system-services");
    /// <summary>
    /// GlobalExchangeMailboxRules, GlobalExchangeOnlineTransportRules and UserAccountPolicySettings
    /// all use "settings/policies". A Control built on any of them with the same control name
    /// therefore gets the same LookupKey and compares equal.
    /// </summary>
    public static readonly Page GlobalExchangeMailboxRules = new Page(_settings + "/policies");
    public static readonly Page GlobalExchangeOnlineTransportRules = new Page(_settings + "/policies");
    public static readonly Page UserAccountPolicySettings = new Page(_settings + "/policies");
    //-----------------------------------------------------------------------------
    public static readonly Page SpaceHome = new Page(_account + "/space-statistics");
    /// <summary>
    /// SpaceHome, SpaceQuotas and SpaceSettings share "account/space-statistics"; the backup,
    /// restore and import-resources pages use deeper paths under it.
    /// </summary>
    public static readonly Page SpaceQuotas = new Page(_account + "/space-statistics");
    public static readonly Page SpaceSettings = new Page(_account + "/space-statistics");
    public static readonly Page SpaceBackup = new Page(_account + "/space-statistics/backup");
    public static readonly Page SpaceRestore = new Page(_account + "/space-statistics/restore");
    public static readonly Page SpaceImportResources = new Page(_account + "/space-statistics/import-resources");
    /// <summary>
    /// SpaceTools is the first of several pages built with a null name. Control.GetDefault caches a
    /// null name under "", the same entry Root uses.
    /// </summary>
    public static readonly Page SpaceTools = new Page(null);
    public static readonly Page OverusageReport = new Page("reports/overusage-report");
    //-----------------------------------------------------------------------------
    public static readonly Page UserCustomers = new Page(_account + "/customers");
    public static readonly Page UserSpaces = new Page(_account + "/user-spaces");
    public static readonly Page SpaceAddons = new Page(_account + "/space-addons");
    //-----------------------------------------------------------------------------
    public static readonly Page HostingPlans = new Page(_account + "/hosting-plans");
    public static readonly Page HostingAddons = new Page(_account + "/hosting-addons");
    //-----------------------------------------------------------------------------
    public static readonly Page UserPeers = new Page(_account + "/peers");
    /// <summary>
    /// Admin variants are separate pages with their own names, such as "account/peers-admin" next
    /// to "account/peers".
    /// </summary>
    public static readonly Page UserPeersAdmin = new Page(_account + "/peers-admin");
    public static readonly Page PeerRoles = new Page(_account + "/peer-roles");
    public static readonly Page PeersInvitations = new Page(_account + "/peers-invitations");
    public static readonly Page PeersInvitationsAdmin = new Page(_account + "/peers-invitations-admin");
    //-----------------------------------------------------------------------------
    public static readonly Page Auth = new Page("auth");
    /// <summary>
    /// UsersInvitations also has a null name, so its name does not tell it apart from the other
    /// null-named pages.
    /// </summary>
    public static readonly Page UsersInvitations = new Page(null);
    public static readonly Page CustomerEmailSecurityRoutes = new Page(_account + "/email-routes");
    public static readonly Page AuditLog = new Page(_account + "/audit-log");
    public static readonly Page AuditLogArchive = new Page(_account + "/audit-log-archive");
    public static readonly Page Telrivan = new Page(_account + "/telrivan");
    //-----------------------------------------------------------------------------
    public static readonly Page DocumentationNotes = new Page("documentation/notes");
    public static readonly Page DocumentationPhotoGallery = new Page("documentation/photo-gallery");
    public static readonly Page DocumentationPasswords = new Page("documentation/passwords");
    public static readonly Page DocumentationCertificates = new Page("documentation/certificates");
    public static readonly Page DocumentationPAMRequestHistory = new Page("documentation/pam-access-history");
    /// <summary>
    /// DocumentationConfirmation and DocumentationDocuments both use "documentation", the parent
    /// path of the other documentation pages.
    /// </summary>
    public static readonly Page DocumentationConfirmation = new Page("documentation");
    public static readonly Page DocumentationAssetManager = new Page("documentation/assets");
    /// <summary>
    /// Same name as DocumentationAssetManager.
    /// </summary>
    public static readonly Page DocumentationAssetManagerAssets = new Page("documentation/assets");
    public static readonly Page DocumentationDocuments = new Page("documentation");
    /// <summary>
    /// Target-typed new, equivalent to new Page(...) because the field type is Page.
    /// </summary>
    public static readonly Page PrivilegedAccessRequestReview = new ("documentation/privileged-access-request-review");
    //-----------------------------------------------------------------------------
    public static readonly Page SpaceVPS2016 = new Page("hyper-v");
    //-----------------------------------------------------------------------------
    public static readonly Page DiskspaceReport = new Page("dashboards/diskspace-dashboard");
    /// <summary>
    /// The dashboard pages share the "dashboards/" prefix, written out in each literal.
    /// </summary>
    public static readonly Page BandwidthReport = new Page("dashboards/bandwidth-dashboard");
    public static readonly Page AzureBackupReport = new Page("dashboards/azure-backup-dashboard");
    public static readonly Page BalanceReport = new Page("dashboards/receivables-dashboard");
    //-----------------------------------------------------------------------------
    public static readonly Page CloudFoldersDashboard = new Page(null);
    //-----------------------------------------------------------------------------
    public static readonly Page WindowsUpdateDashboard = new Page("dashboards/windows-update-dashboard");
    public static readonly Page DexDashboard = new Page("dashboards/dex-dashboard");
    /// <summary>
    /// VirtualServers, like CloudFoldersDashboard above, has a null name.
    /// </summary>
    public static readonly Page VirtualServers = new Page(null);
    //-----------------------------------------------------------------------------
    public static readonly Page ChocoSources = new Page("settings/choco-feeds");
    //-----------------------------------------------------------------------------
    public static readonly Page RDSServers = new Page("settings/rds-servers");
    public static readonly Page RDSUsers = new Page("settings/rds-users");
    //-----------------------------------------------------------------------------
    public static readonly Page DevicesGrid = new Page("settings/devices");
    /// <summary>
    /// This path sits under DevicesGrid's "settings/devices", but Parse compares names, not path
    /// prefixes, so "settings/devices" resolves to DevicesGrid.
    /// </summary>
    public static readonly Page DevicesSettings = new Page("settings/devices/settings");
    public static readonly Page AzureGdapSettings = new Page("settings/azure-gdap");
    public static readonly Page DevicesGLobalMap = new Page("settings/devices-map");
    public static readonly Page DevicesApplications = new Page("settings/applications");
    public static readonly Page DeviceAppGroups = new Page("settings/application-groups");
    public static readonly Page AzureApplicationGroups = new Page("settings/azure-application-groups");
    public static readonly Page AzureConsentApprovals = new Page("settings/azure-consent-approvals");
    public static readonly Page EmailActionApprovals = new Page("settings/soc-action-approvals");
    public static readonly Page AzureAppRegistrations = new Page("settings/azure-app-registrations");
    public static readonly Page AzureAppDashboard = new Page("settings/azure-app-dashboard");
    public static readonly Page IntuneDeviceTemplates = new Page("settings/intune-device-templates");
    public static readonly Page IntuneComplianceTemplates = new Page("settings/intune-compliance-templates");
    //-----------------------------------------------------------------------------
    public static readonly Page VirtualMachinesGrid = new Page("settings/virtual-machines");
    public static readonly Page StorageSpaces = new Page("settings/storage-spaces");
    public static readonly Page StorageSpaceLevels = new Page("settings/storage-levels");
    public static readonly Page StorageSpaceVolumes = new Page("settings/storage-volumes");
    public static readonly Page StorageMigrations = new Page("settings/storage-migrations");
    public static readonly Page IPAddresses = new Page("settings/ip-addresses");
    public static readonly Page VirtualNetworks = new Page("settings/virtual-networks");
    public static readonly Page VmTemplates = new Page("settings/vm-templates");
    //-----------------------------------------------------------------------------
    public static readonly Page SystemSettings = new Page(_settings + "/system-settings");
    public static readonly Page SystemSettingsSecurity = new Page("settings/system-settings-security");
    /// <summary>
    /// Uses the bare "settings" name, the same as Settings further down.
    /// </summary>
    public static readonly Page UserAccountMailTemplateSettings = new Page(_settings);
    public static readonly Page UpdateDashboard = new Page("settings/update-dashboard");
    public static readonly Page Licensing = new Page("settings/licensing");
    //-----------------------------------------------------------------------------
    public static readonly Page SpaceMailAccounts = new Page("mail/accounts");
    public static readonly Page SpaceMailForwardings = new Page("mail/forwardings");
    public static readonly Page SpaceMailGroups = new Page("mail/groups");
    public static readonly Page SpaceMailLists = new Page("mail/lists");
    public static readonly Page SpaceMailDomains = new Page("mail/domains");
    //-----------------------------------------------------------------------------
    public static readonly Page SpaceMsSqlServer = new Page("databases/sql-server");
    /// <summary>
    /// Each database page is paired with a Users page of the same name, for example
    /// SpaceMsSqlServer and SpaceMsSqlServerUsers on "databases/sql-server".
    /// </summary>
    public static readonly Page SpaceMsSqlServerUsers = new Page("databases/sql-server");
    public static readonly Page SpaceMsSqlServerLinux = new Page("databases/sql-server-linux");
    public static readonly Page SpaceMsSqlServerLinuxUsers = new Page("databases/sql-server-linux");
    public static readonly Page SpaceMySQL = new Page("databases/my-sql");
    public static readonly Page SpaceMySQLUsers = new Page("databases/my-sql");
    public static readonly Page SpaceMySQLLinux = new Page("databases/my-sql-linux");
    public static readonly Page SpaceMySQLLinuxUsers = new Page("databases/my-sql-linux");
    /// <summary>
    /// SpaceOdbc has a null name, as do SpaceSharePointSites, SpaceSharePointUsers and
    /// SpaceWebApplicationsGallery below.
    /// </summary>
    public static readonly Page SpaceOdbc = new Page(null);
    //-----------------------------------------------------------------------------
    public static readonly Page SpaceWebIPAddresses = new Page("web/websites");
    public static readonly Page SpaceFtpAccounts = new Page("web/ftp-accounts");
    public static readonly Page SpaceSharePointSites = new Page(null);
    public static readonly Page SpaceSharePointUsers = new Page(null);
    public static readonly Page SpaceSharedSSL = new Page("web/shared-ssl-folders");
    public static readonly Page SpaceAdvancedStatistics = new Page("web/advanced-statistics");
    public static readonly Page SpaceFileManager = new Page("web/file-manager");
    public static readonly Page SpaceWebApplicationsGallery = new Page(null);
    //-----------------------------------------------------------------------------
    public static readonly Page AzureReport = new Page("dashboards/azure-dashboard");
    public static readonly Page RiskyUsersReport = new Page("dashboards/risky-users-dashboard");
    public static readonly Page VeeamBackupReport = new Page("dashboards/veeam-backup-dashboard");
    //-----------------------------------------------------------------------------
    public static readonly Page DocumentationPrivilegedAccessManagement = new Page("documentation/privileged-access-management");
    public static readonly Page EmailSecurityRoutes = new Page("settings/email-routes");
    public static readonly Page SchedulingGroupsSettings = new Page("settings/scheduling-groups");
    /// <summary>
    /// Sits under "settings/", apart from the "documentation/assets" pages.
    /// </summary>
    public static readonly Page DocumentationSettingsAssetManager = new Page("settings/documentation/asset-manager");
    //-----------------------------------------------------------------------------
    public static readonly Page Settings = new Page(_settings);
    public static readonly Page SiteSurvey = new Page("site-survey");
    /// <summary>
    /// DnsSoaEditor through SpaceDomainsRegister all have null names.
    /// </summary>
    public static readonly Page DnsSoaEditor = new Page(null);
    public static readonly Page TwoFactorAuth = new Page(null);
    public static readonly Page DomainRegistrar = new Page(null);
    public static readonly Page SpaceDomainsRegister = new Page(null);
    /// <summary>
    /// Root is "", not null; Control.GetDefault still puts it in the same cache entry as the
    /// null-named pages.
    /// </summary>
    public static readonly Page Root = new Page("");
    public static readonly Page IntuneEspTemplates = new Page("settings/intune-esp-templates");
    public static readonly Page WindowsAutopilotTemplates = new Page("settings/windows-autopilot-templates");
    public static readonly Page PublicLinks = new Page("x");
    public static readonly Page CheckIn = new Page("checkin");
    /// <summary>
    /// This is the last field before Pages. Static field initializers run in textual order, so
    /// Pages, declared below, sees every field already assigned; moved above them, it would collect
    /// nulls. Its reflection keeps public static fields whose declared type is exactly Page, so the
    /// private const strings are left out.
    /// </summary>
    public static readonly Page SpaceVoicePbxTenants = new Page("voice/pbx-tenants");
    //-----------------------------------------------------------------------------
    #endregion Static Fields
    //-----------------------------------------------------------------------------
    public static Page[] Pages { get; } = typeof(Page).GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static).Where(o => o.FieldType == typeof(Page)).Select(o => o.GetValue(null)).Cast<Page>().ToArray();
    //-----------------------------------------------------------------------------
    public static Page Parse(string name)
    {
      // Scans Pages in order, compares names with EqualsIgnoreCase and returns the first match. An
      // unmatched name gets a new Page that is not added to Pages, so each such call yields a new
      // instance. For example, Parse("account/peers") returns UserPeers, while
      // Parse("account/unknown") returns a fresh page.
      return Pages.FirstOrDefault(field => StringHelper.EqualsIgnoreCase(field.Name, name)) ?? new Page(name);
    }
    //-----------------------------------------------------------------------------
    public static bool operator ==(Page lhs, Page rhs)
    {
      bool nullL = ReferenceEquals(lhs, null);
      bool nullR = ReferenceEquals(rhs, null);
      // Both null gives true, one null gives false, otherwise Equals decides. The ReferenceEquals
      // checks avoid using == on the operands inside this operator, which would call the operator
      // again.
      return nullL | nullR ? nullL == nullR : lhs.Equals(rhs);
    }
    //-----------------------------------------------------------------------------
    public static bool operator !=(Page lhs, Page rhs) => !(lhs == rhs);
    //-----------------------------------------------------------------------------
    public override bool Equals(object obj) => base.Equals(obj);
    //-----------------------------------------------------------------------------
    public override int GetHashCode() => base.GetHashCode();
    //-----------------------------------------------------------------------------
    public Page(string name)
      : base(name)
    {
    }
  }
}
