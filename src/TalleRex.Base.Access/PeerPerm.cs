/*
 * Declares the integer identifiers of the permissions that can be granted to team members. Each
 * member's PeerPermAttribute carries the group, page string, action string and grant type, and may
 * add a context, a linked quota and a linked user setting, so code that needs those details reads
 * them from the attribute of a member. A page-and-action pair is not unique here: several later
 * members repeat the strings of earlier ones, sometimes with identical arguments and sometimes
 * with a different group or context, so a search by strings can match more than one member. Values
 * run from 0 to 423 without gaps and then continue at 440 to 455, with 430 and 434 placed among
 * them. That leaves 424 to 429, 431 to 433 and 435 to 439 unused.
 */
namespace TalleRex.Base.Access
{
    using TalleRex.Base.Access;

    /// <summary>
    /// Catalogue of grantable team-member permissions. Each member's attribute carries its group,
    /// page name, action name, grant type and, where given, the account context, a linked quota and
    /// a linked user setting. Every member has an explicit integer value, so renumbering or reusing
    /// a value changes what any stored or cast integer maps to. New members are appended with the
    /// next free number rather than inserted beside their group.
    /// </summary>
    public enum PeerPerm
    {
        /// <summary>
        /// The first five entries form the AdminAccount group, and each is limited to
        /// AdminOrReseller. An empty action string marks a permission over the whole page rather
        /// than one action on it.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.AdminAccount, "UserCustomers", "", PeerPermType.RoleAccessType, PeerPermContext.AdminOrReseller)]
        UserCustomers = 0,
        /// <summary>
        /// HostingPlans is the only member that uses this page string, so it has no action-level
        /// siblings, and its value 1 is the whole grant for that page.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.AdminAccount, "HostingPlans", "", PeerPermType.RoleAccessType, PeerPermContext.AdminOrReseller)]
        HostingPlans = 1,
        /// <summary>
        /// HostingAddons is a separate page string from SpaceAddons (8) in the Account group. The
        /// two are separate members with their own values and contexts.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.AdminAccount, "HostingAddons", "", PeerPermType.RoleAccessType, PeerPermContext.AdminOrReseller)]
        HostingAddons = 2,
        /// <summary>
        /// UserPeersAdmin is the admin-side counterpart of UserPeers (9). It has a distinct page
        /// string and value, and it is limited to AdminOrReseller, while UserPeers passes no
        /// context.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.AdminAccount, "UserPeersAdmin", "", PeerPermType.RoleAccessType, PeerPermContext.AdminOrReseller)]
        UserPeersAdmin = 3,
        /// <summary>
        /// PeersInvitationsAdmin pairs with PeersInvitations (11) in the same way. Only this one
        /// carries the AdminOrReseller limit, and the page strings differ, so a page lookup never
        /// confuses them.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.AdminAccount, "PeersInvitationsAdmin", "", PeerPermType.RoleAccessType, PeerPermContext.AdminOrReseller)]
        PeersInvitationsAdmin = 4,
        /// <summary>
        /// Entries that pass no context argument take whatever default the attribute constructor
        /// declares for it.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Account, "Ecommerce", "subscriptions", PeerPermType.RoleAccessType)]
        EcommerceSubscriptions = 5,
        /// <summary>
        /// This is the whole-page UserSpaces grant. DomainSpace (388) and
        /// HostedHostingSpacesCreated (392) reuse this page string with the actions domain_space
        /// and hosted_hosting_spaces_created, and each of them passes a context.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Account, "UserSpaces", "", PeerPermType.RoleAccessType)]
        UserSpaces = 6,
        /// <summary>
        /// This is the whole-page SpaceHome grant with an empty action. The action-level SpaceHome
        /// members (19 to 22) and SpaceHomeEditDetails (96) are separate values, so holding this
        /// value is not the same stored integer as any of them.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Account, "SpaceHome", "", PeerPermType.RoleAccessType)]
        SpaceHome = 7,
        /// <summary>
        /// SpaceAddons passes no context, unlike HostingAddons (2), which is limited to
        /// AdminOrReseller.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Account, "SpaceAddons", "", PeerPermType.RoleAccessType)]
        SpaceAddons = 8,
        /// <summary>
        /// UserPeers is the Account-group peer page. It passes no context, so it takes the
        /// constructor's default rather than the AdminOrReseller limit of UserPeersAdmin (3).
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Account, "UserPeers", "", PeerPermType.RoleAccessType)]
        UserPeers = 9,
        /// <summary>
        /// This is the whole-page PeerRoles grant. Role_AssignActiveUserPeers (363) adds the
        /// assign_active_user_peers action on this same page, with context All.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Account, "PeerRoles", "", PeerPermType.RoleAccessType)]
        PeerRoles = 10,
        [PeerPermAttribute(PeerPermGroup.Account, "PeersInvitations", "", PeerPermType.RoleAccessType)]
        PeersInvitations = 11,
        /// <summary>
        /// UsersInvitations sits in the Account group but is limited to AdminOrReseller.
        /// PeersInvitations, just above it, has no context argument.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Account, "UsersInvitations", "", PeerPermType.RoleAccessType, PeerPermContext.AdminOrReseller)]
        UsersInvitations = 12,
        /// <summary>
        /// SpaceScheduledTasks uses its own page string. ScheduledTasks (364) and ScheduledTask
        /// (387) use the page string ScheduledTasks, so neither matches this entry by page.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Account, "SpaceScheduledTasks", "", PeerPermType.RoleAccessType)]
        SpaceScheduledTasks = 13,
        /// <summary>
        /// UserTasks is a whole-page grant that passes no context. It is unrelated by strings to
        /// TasksRunningView (365), which is on the RunningTasks page.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Account, "UserTasks", "", PeerPermType.RoleAccessType)]
        UserTasks = 14,
        /// <summary>
        /// CustomerEmailSecurityRoutes is an Account-group page that passes no context.
        /// EmailSecurityRoutes (56) is a separate Configuration page limited to Admin.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Account, "CustomerEmailSecurityRoutes", "", PeerPermType.RoleAccessType)]
        CustomerEmailSecurityRoutes = 15,
        /// <summary>
        /// This is the whole-page AuditLog grant. AuditLogAccess (313) is a different pair, with
        /// page UserTabs and action audit_log, in the Org group.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Account, "AuditLog", "", PeerPermType.RoleAccessType)]
        AuditLog = 16,
        /// <summary>
        /// AuditLogArchive has its own page string, and no action-level members reuse it.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Account, "AuditLogArchive", "", PeerPermType.RoleAccessType)]
        AuditLogArchive = 17,
        /// <summary>
        /// ManageTwoFactorAuth (381) reuses this page string with the action manage. Neither entry
        /// passes a context.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Account, "TwoFactorAuth", "", PeerPermType.RoleAccessType)]
        TwoFactorAuth = 18,
        /// <summary>
        /// Several members share the page "SpaceHome" and differ only by action. The
        /// page-and-action pair, not the page alone, tells these entries apart.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Account, "SpaceHome", "backup", PeerPermType.RoleAccessType)]
        SpaceHomeBackup = 19,
        /// <summary>
        /// This entry shares the action string delete with HomeDelete (24). Only the page string,
        /// SpaceHome versus Home, separates the two pairs.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Account, "SpaceHome", "delete", PeerPermType.RoleAccessType)]
        SpaceHomeDelete = 20,
        /// <summary>
        /// Of the SpaceHome actions, only import is limited to Admin. Backup, delete and restore
        /// take the default context.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Account, "SpaceHome", "import", PeerPermType.RoleAccessType, PeerPermContext.Admin)]
        SpaceHomeImport = 21,
        /// <summary>
        /// Restore passes no context, like backup (19) and delete (20), unlike import (21).
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Account, "SpaceHome", "restore", PeerPermType.RoleAccessType)]
        SpaceHomeRestore = 22,
        /// <summary>
        /// The Home page entries 23 to 25 sit in the Account group and pass no context.
        /// HomeEditSettings (65) reuses the same page in the Configuration group.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Account, "Home", "change_password", PeerPermType.RoleAccessType)]
        HomeChangePassword = 23,
        /// <summary>
        /// HomeDelete and SpaceHomeDelete (20) match on their action string and differ only by page
        /// string.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Account, "Home", "delete", PeerPermType.RoleAccessType)]
        HomeDelete = 24,
        /// <summary>
        /// The edit_details action also appears on SpaceHome at 96, in the OverrideQuota group. The
        /// page string is what separates that entry from this one.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Account, "Home", "edit_details", PeerPermType.RoleAccessType)]
        HomeEditDetails = 25,
        /// <summary>
        /// This is the whole-page Note grant. Comments (446) adds the comments action on this same
        /// page with context All.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Account, "Note", "", PeerPermType.RoleAccessType)]
        Note = 26,
        /// <summary>
        /// AccountSuspension is granted as a Bool rather than a RoleAccessType, so it is a single
        /// switch rather than a graded access level.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Account, "AccountSuspension", "", PeerPermType.Bool, PeerPermContext.AdminOrReseller)]
        AccountSuspension = 27,
        [PeerPermAttribute(PeerPermGroup.Account, "Telrivan", "", PeerPermType.RoleAccessType)]
        Telrivan = 28,
        /// <summary>
        /// This is the whole-page NotificationGroups grant. NotificationGroupReseller (297) reuses
        /// this page with the action reseller, limited to AdminOrReseller.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Account, "NotificationGroups", "", PeerPermType.RoleAccessType)]
        NotificationGroups = 29,
        /// <summary>
        /// NotificationGroupSending is a Bool grant on its own page string, not an action of the
        /// NotificationGroups page above. It passes no context.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Account, "NotificationGroupSending", "", PeerPermType.Bool)]
        NotificationGroupSending = 30,
        /// <summary>
        /// Some page strings here are lower-case with underscores ("edit_peer"), unlike the
        /// PascalCase page names elsewhere. The strings are kept exactly as written, because the
        /// attribute carries them verbatim.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.PeerFunctions, "edit_peer", "reinvite_peer", PeerPermType.Bool)]
        EditPeerReinvitePeer = 31,
        /// <summary>
        /// The member name differs from its page string, SkillsetSelfService. This Bool grant is
        /// limited to AdminOrReseller, while EditPeerReinvitePeer (31), the other PeerFunctions
        /// entry, passes no context.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.PeerFunctions, "SkillsetSelfService", "approve_requests", PeerPermType.Bool, PeerPermContext.AdminOrReseller)]
        SkillsetApproveRequests = 32,
        /// <summary>
        /// The Configuration entries 33 to 69 are all RoleAccessType grants limited to Admin,
        /// except 38, 58, 59, 65 and 69, which are limited to AdminOrReseller.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Configuration, "VirtualServers", "", PeerPermType.RoleAccessType, PeerPermContext.Admin)]
        VirtualServers = 33,
        /// <summary>
        /// ServerConnectToCpanel (404) reuses this page string with the connect_to_cpanel action.
        /// Server (368) is a different page string and a Bool grant.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Configuration, "Servers", "", PeerPermType.RoleAccessType, PeerPermContext.Admin)]
        Servers = 34,
        /// <summary>
        /// ChocoSources is a whole-page grant limited to Admin, and no other member reuses this
        /// page string.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Configuration, "ChocoSources", "", PeerPermType.RoleAccessType, PeerPermContext.Admin)]
        ChocoSources = 35,
        /// <summary>
        /// RDSServers is the Configuration page. SpaceExchangeServerRdsServers (220) is a separate
        /// organization-level entry, the rds_servers action on SpaceExchangeServer, which passes no
        /// context.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Configuration, "RDSServers", "", PeerPermType.RoleAccessType, PeerPermContext.Admin)]
        RDSServers = 36,
        /// <summary>
        /// RDSUsers is limited to Admin and has no action-level siblings on its page.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Configuration, "RDSUsers", "", PeerPermType.RoleAccessType, PeerPermContext.Admin)]
        RDSUsers = 37,
        /// <summary>
        /// The member name DevicesAdmin differs from its page string "DevicesGrid". Code that looks
        /// up by name and code that looks up by page will see different text for this entry.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Configuration, "DevicesGrid", "", PeerPermType.RoleAccessType, PeerPermContext.AdminOrReseller)]
        DevicesAdmin = 38,
        /// <summary>
        /// The page string keeps the casing "DevicesGLobalMap" exactly, matching the member name.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Configuration, "DevicesGLobalMap", "", PeerPermType.RoleAccessType, PeerPermContext.Admin)]
        DevicesGLobalMap = 39,
        /// <summary>
        /// DevicesApplications is the Configuration page grant.
        /// SpaceExchangeServerDevicesApplications (228) is the devices_applications action on
        /// SpaceExchangeServer in the OrgDevices group, with its own value.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Configuration, "DevicesApplications", "", PeerPermType.RoleAccessType, PeerPermContext.Admin)]
        DevicesApplications = 40,
        /// <summary>
        /// AzureApplicationGroups is a whole-page grant limited to Admin.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Configuration, "AzureApplicationGroups", "", PeerPermType.RoleAccessType, PeerPermContext.Admin)]
        AzureApplicationGroups = 41,
        /// <summary>
        /// AzureConsentApprovals is a whole-page grant limited to Admin.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Configuration, "AzureConsentApprovals", "", PeerPermType.RoleAccessType, PeerPermContext.Admin)]
        AzureConsentApprovals = 42,
        /// <summary>
        /// The Intune template pages 43 to 45 are three separate page strings, each limited to
        /// Admin.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Configuration, "IntuneDevicesTemplates", "", PeerPermType.RoleAccessType, PeerPermContext.Admin)]
        IntuneDevicesTemplates = 43,
        /// <summary>
        /// The member name says Templates while the page string says "IntuneComplianceProfiles".
        /// The attribute carries the page string.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Configuration, "IntuneComplianceProfiles", "", PeerPermType.RoleAccessType, PeerPermContext.Admin)]
        IntuneComplianceTemplates = 44,
        /// <summary>
        /// IntuneEspTemplates is a Configuration page. It is separate from windows_esp_profiles
        /// (229), an action on SpaceExchangeServer in OrgDevices that passes no context.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Configuration, "IntuneEspTemplates", "", PeerPermType.RoleAccessType, PeerPermContext.Admin)]
        IntuneEspTemplates = 45,
        /// <summary>
        /// SettingsAssetManager is a Configuration page limited to Admin. It does not share strings
        /// with DocumentationAssetManagerAssetsIndex (100), whose page is
        /// documentation/asset-manager.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Configuration, "SettingsAssetManager", "", PeerPermType.RoleAccessType, PeerPermContext.Admin)]
        SettingsAssetManager = 46,
        /// <summary>
        /// DevicesSettings is the Admin-only Configuration page. SpaceExchangeServerDevicesSettings
        /// (222) is the organization-level devices_settings action, limited to AdminOrReseller.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Configuration, "DevicesSettings", "", PeerPermType.RoleAccessType, PeerPermContext.Admin)]
        DevicesSettings = 47,
        /// <summary>
        /// VirtualMachinesGrid is a whole-page grant limited to Admin.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Configuration, "VirtualMachinesGrid", "", PeerPermType.RoleAccessType, PeerPermContext.Admin)]
        VirtualMachinesGrid = 48,
        /// <summary>
        /// SpaceStorages and SpaceStorageLevels (50) are separate page strings, each limited to
        /// Admin.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Configuration, "SpaceStorages", "", PeerPermType.RoleAccessType, PeerPermContext.Admin)]
        SpaceStorages = 49,
        [PeerPermAttribute(PeerPermGroup.Configuration, "SpaceStorageLevels", "", PeerPermType.RoleAccessType, PeerPermContext.Admin)]
        SpaceStorageLevels = 50,
        /// <summary>
        /// StorageVolumes differs from PERM_STORAGE_SPACE_VOLUMES (357), whose page string is
        /// StorageSpaceVolumes, although both are Admin-limited Configuration pages.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Configuration, "StorageVolumes", "", PeerPermType.RoleAccessType, PeerPermContext.Admin)]
        StorageVolumes = 51,
        /// <summary>
        /// StorageMigrations is a whole-page grant limited to Admin.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Configuration, "StorageMigrations", "", PeerPermType.RoleAccessType, PeerPermContext.Admin)]
        StorageMigrations = 52,
        /// <summary>
        /// IPAddresses is the Admin-only Configuration page. SpaceWebIPAddresses (120) is a
        /// separate Web-group page that passes no context.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Configuration, "IPAddresses", "", PeerPermType.RoleAccessType, PeerPermContext.Admin)]
        IPAddresses = 53,
        /// <summary>
        /// VirtualNetworks is separate from the vdc_virtual_network action on SpaceVPS2016 (140) in
        /// the HyperV group.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Configuration, "VirtualNetworks", "", PeerPermType.RoleAccessType, PeerPermContext.Admin)]
        VirtualNetworks = 54,
        /// <summary>
        /// VmTemplates is a whole-page grant limited to Admin.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Configuration, "VmTemplates", "", PeerPermType.RoleAccessType, PeerPermContext.Admin)]
        VmTemplates = 55,
        /// <summary>
        /// EmailSecurityRoutes is the Admin-only page. AT_View_email_security (312) is a Bool view
        /// action on a different page string, EmailSecurity.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Configuration, "EmailSecurityRoutes", "", PeerPermType.RoleAccessType, PeerPermContext.Admin)]
        EmailSecurityRoutes = 56,
        /// <summary>
        /// SystemSettings does not share its page string with SettingsSystemSettingsSecurityIndex
        /// (62), which uses the path-like page settings/system-settings-security.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Configuration, "SystemSettings", "", PeerPermType.RoleAccessType, PeerPermContext.Admin)]
        SystemSettings = 57,
        /// <summary>
        /// The two user account settings pages, 58 and 59, are the Configuration entries among 33
        /// to 64 limited to AdminOrReseller, along with 38.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Configuration, "UserAccountPolicySettings", "", PeerPermType.RoleAccessType, PeerPermContext.AdminOrReseller)]
        UserAccountPolicySettings = 58,
        [PeerPermAttribute(PeerPermGroup.Configuration, "UserAccountMailTemplateSettings", "", PeerPermType.RoleAccessType, PeerPermContext.AdminOrReseller)]
        UserAccountMailTemplateSettings = 59,
        /// <summary>
        /// UpdateDashboard is a Configuration page limited to Admin. WindowsUpdateDashboard (80) is
        /// a separate Dashboards page limited to AdminOrReseller.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Configuration, "UpdateDashboard", "", PeerPermType.RoleAccessType, PeerPermContext.Admin)]
        UpdateDashboard = 60,
        /// <summary>
        /// Licensing is a whole-page grant limited to Admin.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Configuration, "Licensing", "", PeerPermType.RoleAccessType, PeerPermContext.Admin)]
        Licensing = 61,
        /// <summary>
        /// Some page strings are path-like ("settings/system-settings-security") and carry an
        /// action such as "index", unlike the bare page names used elsewhere.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Configuration, "settings/system-settings-security", "index", PeerPermType.RoleAccessType, PeerPermContext.Admin)]
        SettingsSystemSettingsSecurityIndex = 62,
        /// <summary>
        /// This is the Configuration-group counterpart of
        /// OrganizationsAzureGdapDelegatedAdminRelationships (170). The two use different page and
        /// action strings and are separate grants.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Configuration, "settings/azure-gdap", "delegated-admin-relationships", PeerPermType.RoleAccessType, PeerPermContext.Admin)]
        SettingsAzureGdapDelegatedAdminRelationships = 63,
        /// <summary>
        /// PhoneNumbers is a whole-page grant limited to Admin.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Configuration, "PhoneNumbers", "", PeerPermType.RoleAccessType, PeerPermContext.Admin)]
        PhoneNumbers = 64,
        /// <summary>
        /// The page "Home" also appears under the Account group with other actions. This
        /// edit_settings action is placed in the Configuration group and limited to
        /// AdminOrReseller.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Configuration, "Home", "edit_settings", PeerPermType.RoleAccessType, PeerPermContext.AdminOrReseller)]
        HomeEditSettings = 65,
        /// <summary>
        /// SchedulingGroups and SchedulingInvitations (67) are separate page strings, each limited
        /// to Admin.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Configuration, "SchedulingGroups", "", PeerPermType.RoleAccessType, PeerPermContext.Admin)]
        SchedulingGroups = 66,
        [PeerPermAttribute(PeerPermGroup.Configuration, "SchedulingInvitations", "", PeerPermType.RoleAccessType, PeerPermContext.Admin)]
        SchedulingInvitations = 67,
        /// <summary>
        /// User_AutomationConnectorManagement (372) reuses this page string with the
        /// connector_management action. That entry is in the Account group and passes no context.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Configuration, "AutomationIntegration", "", PeerPermType.RoleAccessType, PeerPermContext.Admin)]
        AutomationIntegration = 68,
        /// <summary>
        /// UserRoleTemplates is distinct from OrganizationUserRoleTemplate (355), which uses a
        /// different page string in the Org group. Both are limited to AdminOrReseller.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Configuration, "UserRoleTemplates", "", PeerPermType.RoleAccessType, PeerPermContext.AdminOrReseller)]
        UserRoleTemplates = 69,
        /// <summary>
        /// Several reports come in pairs, a base page limited to AdminOrReseller and a "customer"
        /// action with the default context. The pair is DiskspaceReport (70) and
        /// DiskspaceReportCustomer (71); the same pattern follows for Bandwidth and Dex.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Dashboards, "DiskspaceReport", "", PeerPermType.RoleAccessType, PeerPermContext.AdminOrReseller)]
        DiskspaceReport = 70,
        [PeerPermAttribute(PeerPermGroup.Dashboards, "DiskspaceReport", "customer", PeerPermType.RoleAccessType)]
        DiskspaceReportCustomer = 71,
        [PeerPermAttribute(PeerPermGroup.Dashboards, "BandwidthReport", "", PeerPermType.RoleAccessType, PeerPermContext.AdminOrReseller)]
        BandwidthReport = 72,
        [PeerPermAttribute(PeerPermGroup.Dashboards, "BandwidthReport", "customer", PeerPermType.RoleAccessType)]
        BandwidthReportCustomer = 73,
        /// <summary>
        /// AzureReport has no paired customer action. It is limited to AdminOrReseller like
        /// DiskspaceReport (70).
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Dashboards, "AzureReport", "", PeerPermType.RoleAccessType, PeerPermContext.AdminOrReseller)]
        AzureReport = 74,
        /// <summary>
        /// RiskyUsersReport is a whole-page report that passes no context, and no AdminOrReseller
        /// base page sits alongside it.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Dashboards, "RiskyUsersReport", "", PeerPermType.RoleAccessType)]
        RiskyUsersReport = 75,
        /// <summary>
        /// BackupReport is the Dashboards page. SpaceExchangeServerBackupReport (257) is the
        /// organization-level backup_report action, with its own value.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Dashboards, "BackupReport", "", PeerPermType.RoleAccessType, PeerPermContext.AdminOrReseller)]
        BackupReport = 76,
        /// <summary>
        /// AzureBackupReport is separate from the azure_backup_report action on SpaceExchangeServer
        /// (259).
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Dashboards, "AzureBackupReport", "", PeerPermType.RoleAccessType, PeerPermContext.AdminOrReseller)]
        AzureBackupReport = 77,
        /// <summary>
        /// BalanceReport is the only Dashboards entry limited to Admin.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Dashboards, "BalanceReport", "", PeerPermType.RoleAccessType, PeerPermContext.Admin)]
        BalanceReport = 78,
        /// <summary>
        /// Unlike the other Dashboards entries, whose actions are empty or "customer", this action
        /// repeats the page name in lower case with underscores.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Dashboards, "CloudFoldersDashboard", "cloud_folders_dashboard", PeerPermType.RoleAccessType)]
        CloudFoldersDashboardCloudFoldersDashboard = 79,
        /// <summary>
        /// WindowsUpdateDashboard is limited to AdminOrReseller. Its customer counterpart (81) uses
        /// a separate page string.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Dashboards, "WindowsUpdateDashboard", "", PeerPermType.RoleAccessType, PeerPermContext.AdminOrReseller)]
        WindowsUpdateDashboard = 80,
        /// <summary>
        /// Unlike the other customer report variants, this one uses a separate page name with an
        /// empty action, rather than the base page with a "customer" action.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Dashboards, "WindowsUpdateDashboardCustomer", "", PeerPermType.RoleAccessType)]
        WindowsUpdateDashboardCustomer = 81,
        [PeerPermAttribute(PeerPermGroup.Dashboards, "DexDashboard", "", PeerPermType.RoleAccessType, PeerPermContext.AdminOrReseller)]
        DexDashboard = 82,
        [PeerPermAttribute(PeerPermGroup.Dashboards, "DexDashboard", "customer", PeerPermType.RoleAccessType)]
        DexDashboardCustomer = 83,
        /// <summary>
        /// The dashboard widget entries share the page "DashboardWidget" and are told apart by
        /// action. Each is a Bool grant, and all except documentation (93) are Admin-only.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.DashboardsWidgets, "DashboardWidget", "employees", PeerPermType.Bool, PeerPermContext.Admin)]
        DashboardWidgetEmployees = 84,
        /// <summary>
        /// Each widget action is unique within the DashboardWidget page, so a page-and-action pair
        /// finds one member. The view entries 300 to 311 use a different page string,
        /// Documentation_Dashboard_Widgets.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.DashboardsWidgets, "DashboardWidget", "employees_timecard", PeerPermType.Bool, PeerPermContext.Admin)]
        DashboardWidgetEmployeesTimecard = 85,
        /// <summary>
        /// The sla and sla_all_employees actions (86, 87) are separate Bool members with their own
        /// values.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.DashboardsWidgets, "DashboardWidget", "sla", PeerPermType.Bool, PeerPermContext.Admin)]
        DashboardWidgetSLA = 86,
        /// <summary>
        /// All-employees variants exist for sla (87) and tickets (90). Each is its own value beside
        /// the single-employee widget.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.DashboardsWidgets, "DashboardWidget", "sla_all_employees", PeerPermType.Bool, PeerPermContext.Admin)]
        DashboardWidgetSLAAllEmployees = 87,
        /// <summary>
        /// This widget is a Bool grant limited to Admin. Its view counterpart (304) is a
        /// RoleAccessType grant, also limited to Admin.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.DashboardsWidgets, "DashboardWidget", "smile_back_csat_score", PeerPermType.Bool, PeerPermContext.Admin)]
        DashboardWidgetSmileBackCSATScore = 88,
        /// <summary>
        /// The tickets action (89) and tickets_all_employees (90) are separate members on the
        /// DashboardWidget page.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.DashboardsWidgets, "DashboardWidget", "tickets", PeerPermType.Bool, PeerPermContext.Admin)]
        DashboardWidgetTickets = 89,
        [PeerPermAttribute(PeerPermGroup.DashboardsWidgets, "DashboardWidget", "tickets_all_employees", PeerPermType.Bool, PeerPermContext.Admin)]
        DashboardWidgetTicketsAllEmployees = 90,
        /// <summary>
        /// The two top-ticket widgets, 91 and 92, differ only by action string.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.DashboardsWidgets, "DashboardWidget", "top_customers_by_tickets", PeerPermType.Bool, PeerPermContext.Admin)]
        DashboardWidgetTopCustomersByTickets = 91,
        [PeerPermAttribute(PeerPermGroup.DashboardsWidgets, "DashboardWidget", "top_tickets_by_type", PeerPermType.Bool, PeerPermContext.Admin)]
        DashboardWidgetTopTicketsByType = 92,
        /// <summary>
        /// The documentation widget is the only widget with no context argument.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.DashboardsWidgets, "DashboardWidget", "documentation", PeerPermType.Bool)]
        DashboardWidgetDocumentation = 93,
        /// <summary>
        /// The sentiment_grading widget is limited to Admin here, while its view entry (310) is
        /// limited to AdminOrReseller.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.DashboardsWidgets, "DashboardWidget", "sentiment_grading", PeerPermType.Bool, PeerPermContext.Admin)]
        DashboardWidgetSentimentGrading = 94,
        /// <summary>
        /// service_watch is limited to Admin, and so is its view entry (311).
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.DashboardsWidgets, "DashboardWidget", "service_watch", PeerPermType.Bool, PeerPermContext.Admin)]
        DashboardWidgetServiceWatch = 95,
        /// <summary>
        /// The OverrideQuota group holds a single entry. Its page and action differ from the
        /// Account-group SpaceHome entries by action only.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.OverrideQuota, "SpaceHome", "edit_details", PeerPermType.RoleAccessType, PeerPermContext.AdminOrReseller)]
        SpaceHomeEditDetails = 96,
        /// <summary>
        /// The SpaceStatistics entries 97 to 99 pass no context. ExchangeGetDomain (333) and
        /// DomainContactsUpdated (391) reuse the SpaceDomains page in the Web group.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.SpaceStatistics, "SpaceDomains", "", PeerPermType.RoleAccessType)]
        SpaceDomains = 97,
        /// <summary>
        /// SpaceFtpAccounts is a whole-page grant that passes no context. FTPAccountsCreated (393)
        /// is on the SpaceWebSites page, not this one.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.SpaceStatistics, "SpaceFtpAccounts", "", PeerPermType.RoleAccessType)]
        SpaceFtpAccounts = 98,
        /// <summary>
        /// SpaceFileManager is a whole-page grant that passes no context.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.SpaceStatistics, "SpaceFileManager", "", PeerPermType.RoleAccessType)]
        SpaceFileManager = 99,
        /// <summary>
        /// Both the page and the action are path-like strings here, and the entry passes no
        /// context.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Documentation, "documentation/asset-manager", "assets/index", PeerPermType.RoleAccessType)]
        DocumentationAssetManagerAssetsIndex = 100,
        /// <summary>
        /// The page string "DeletedAsset" differs from the member name DocumentationDeletedAssets.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Documentation, "DeletedAsset", "deleted-asset", PeerPermType.RoleAccessType)]
        DocumentationDeletedAssets = 101,
        /// <summary>
        /// DocumentationDocuments is the Documentation page. DocumentsAccess (314) is a separate
        /// pair, the documents action on UserTabs in the Org group.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Documentation, "DocumentationDocuments", "", PeerPermType.RoleAccessType)]
        DocumentationDocuments = 102,
        /// <summary>
        /// The PhotoGallery page also carries the linked_item_log action (108).
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Documentation, "DocumentationPhotoGallery", "", PeerPermType.RoleAccessType)]
        DocumentationPhotoGallery = 103,
        /// <summary>
        /// The DocumentationNotes page also carries linked_item_log (110). NotesAccess (315) is on
        /// UserTabs instead.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Documentation, "DocumentationNotes", "", PeerPermType.RoleAccessType)]
        DocumentationNotes = 104,
        /// <summary>
        /// The DocumentationPasswords page carries five action-level members: linked_item_log
        /// (111), allow_show_password (115), allow_show_tot_password (116),
        /// allow_sending_password_in_email (117) and create (380).
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Documentation, "DocumentationPasswords", "", PeerPermType.RoleAccessType)]
        DocumentationPasswords = 105,
        /// <summary>
        /// The DocumentationCertificates page carries two action-level members, linked_item_log
        /// (109) and allow_show_password (114).
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Documentation, "DocumentationCertificates", "", PeerPermType.RoleAccessType)]
        DocumentationCertificates = 106,
        /// <summary>
        /// The page is "SpaceExchangeServer", yet this entry sits in the Documentation group and
        /// uses the ViewEdit grant type.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Documentation, "SpaceExchangeServer", "authorizer_settings", PeerPermType.ViewEdit)]
        SpaceExchangeServerAuthorizerSettings = 107,
        /// <summary>
        /// The linked_item_log action appears on four Documentation pages (108 to 111). Each
        /// pairing is its own member.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Documentation, "DocumentationPhotoGallery", "linked_item_log", PeerPermType.RoleAccessType)]
        DocumentationPhotoGalleryLinkedItemLog = 108,
        [PeerPermAttribute(PeerPermGroup.Documentation, "DocumentationCertificates", "linked_item_log", PeerPermType.RoleAccessType)]
        DocumentationCertificatesLinkedItemLog = 109,
        [PeerPermAttribute(PeerPermGroup.Documentation, "DocumentationNotes", "linked_item_log", PeerPermType.RoleAccessType)]
        DocumentationNotesLinkedItemLog = 110,
        [PeerPermAttribute(PeerPermGroup.Documentation, "DocumentationPasswords", "linked_item_log", PeerPermType.RoleAccessType)]
        DocumentationPasswordsLinkedItemLog = 111,
        /// <summary>
        /// This is the whole-page grant for privileged access management. PamPending (358) and
        /// PamResult (359) reuse this page with the actions pending and result, with context All.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Documentation, "DocumentationPrivilegedAccessManagement", "", PeerPermType.RoleAccessType)]
        DocumentationPrivilegedAccessManagement = 112,
        /// <summary>
        /// DocumentationPAMRequestHistory is a page string separate from PrivilegedAccessHistory,
        /// which carries the actions at 118, 360 and 361.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Documentation, "DocumentationPAMRequestHistory", "", PeerPermType.RoleAccessType)]
        DocumentationPAMRequestHistory = 113,
        /// <summary>
        /// The allow_show_password actions are Bool switches layered on top of the RoleAccessType
        /// page grants for the same pages (106 and 105).
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Documentation, "DocumentationCertificates", "allow_show_password", PeerPermType.Bool)]
        DocumentationCertificatesAllowShowPassword = 114,
        [PeerPermAttribute(PeerPermGroup.Documentation, "DocumentationPasswords", "allow_show_password", PeerPermType.Bool)]
        DocumentationPasswordsAllowShowPassword = 115,
        /// <summary>
        /// The tot password switch is a separate Bool member from allow_show_password (115) on the
        /// same page.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Documentation, "DocumentationPasswords", "allow_show_tot_password", PeerPermType.Bool)]
        DocumentationPasswordsAllowShowTotPassword = 116,
        /// <summary>
        /// The email-sending switch is a Bool grant that passes no context, like the other
        /// DocumentationPasswords switches.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Documentation, "DocumentationPasswords", "allow_sending_password_in_email", PeerPermType.Bool)]
        DocumentationPasswordsAllowSendingPasswordInEmail = 117,
        /// <summary>
        /// PrivilegedAccessHistory has no whole-page member. This entry and 360 and 361 are its
        /// only members, and those two pass context All.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Documentation, "PrivilegedAccessHistory", "show_full_history", PeerPermType.Bool)]
        PrivilegedAccessHistoryShowFullHistory = 118,
        /// <summary>
        /// SpaceWebSites is reused with the actions ftp_accounts_created (393),
        /// enable_auto_apply_edit_website_changes (422) and stop_start_restart_edit_delete (448).
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Web, "SpaceWebSites", "", PeerPermType.RoleAccessType)]
        SpaceWebSites = 119,
        /// <summary>
        /// SpaceWebIPAddresses is a whole-page Web grant that passes no context.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Web, "SpaceWebIPAddresses", "", PeerPermType.RoleAccessType)]
        SpaceWebIPAddresses = 120,
        /// <summary>
        /// SpaceSharedSSL is a whole-page Web grant that passes no context.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Web, "SpaceSharedSSL", "", PeerPermType.RoleAccessType)]
        SpaceSharedSSL = 121,
        [PeerPermAttribute(PeerPermGroup.Web, "SpaceAdvancedStatistics", "", PeerPermType.RoleAccessType)]
        SpaceAdvancedStatistics = 122,
        /// <summary>
        /// The two Web-group entries limited to Admin are this one and SpaceApplicationsInstaller
        /// (124).
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Web, "SpaceApplyEnableHardQuotaFeature", "", PeerPermType.RoleAccessType, PeerPermContext.Admin)]
        SpaceApplyEnableHardQuotaFeature = 123,
        [PeerPermAttribute(PeerPermGroup.Web, "SpaceApplicationsInstaller", "", PeerPermType.RoleAccessType, PeerPermContext.Admin)]
        SpaceApplicationsInstaller = 124,
        /// <summary>
        /// DomainRegistrar is reused by two Bool actions with context All:
        /// system_get_registered_domain (328) and whois_own (329).
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Web, "DomainRegistrar", "", PeerPermType.RoleAccessType)]
        DomainRegistrar = 125,
        /// <summary>
        /// The SpaceMailAccounts page is reused by RDGatewayCreated (398) with the action
        /// rd_gateway_created, in the Mail group.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Mail, "SpaceMailAccounts", "", PeerPermType.RoleAccessType)]
        SpaceMailAccounts = 126,
        /// <summary>
        /// The Mail entries 126 to 130 are whole-page grants that pass no context.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Mail, "SpaceMailForwardings", "", PeerPermType.RoleAccessType)]
        SpaceMailForwardings = 127,
        [PeerPermAttribute(PeerPermGroup.Mail, "SpaceMailGroups", "", PeerPermType.RoleAccessType)]
        SpaceMailGroups = 128,
        [PeerPermAttribute(PeerPermGroup.Mail, "SpaceMailLists", "", PeerPermType.RoleAccessType)]
        SpaceMailLists = 129,
        [PeerPermAttribute(PeerPermGroup.Mail, "SpaceMailDomains", "", PeerPermType.RoleAccessType)]
        SpaceMailDomains = 130,
        /// <summary>
        /// The SpaceMsSqlServer page is reused by the actions mssql_server_created (394) and
        /// mssql_backups_location_created (397).
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Databases, "SpaceMsSqlServer", "", PeerPermType.RoleAccessType)]
        SpaceMsSqlServer = 131,
        /// <summary>
        /// The Linux database pages (132, 134) are separate page strings from their counterparts
        /// (131, 133).
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Databases, "SpaceMsSqlServerLinux", "", PeerPermType.RoleAccessType)]
        SpaceMsSqlServerLinux = 132,
        /// <summary>
        /// The SpaceMySQL page is reused by the actions mysql_server_created (395) and
        /// mariadb_server_created (396).
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Databases, "SpaceMySQL", "", PeerPermType.RoleAccessType)]
        SpaceMySQL = 133,
        [PeerPermAttribute(PeerPermGroup.Databases, "SpaceMySQLLinux", "", PeerPermType.RoleAccessType)]
        SpaceMySQLLinux = 134,
        /// <summary>
        /// SpaceOdbc is a whole-page Databases grant that passes no context.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Databases, "SpaceOdbc", "", PeerPermType.RoleAccessType)]
        SpaceOdbc = 135,
        /// <summary>
        /// The vdc_* actions 137 to 141 and fax (390) reuse this page. Among 137 to 141, only
        /// vdc_management_network (138) is limited to Admin.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.HyperV, "SpaceVPS2016", "", PeerPermType.RoleAccessType)]
        SpaceVPS2016 = 136,
        /// <summary>
        /// The ViewEdit grant type is used here and at 107, 286 and 291. OnlyAdd is used only at
        /// 142.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.HyperV, "SpaceVPS2016", "vdc_external_network", PeerPermType.RoleAccessType)]
        SpaceVPS2016VdcExternalNetwork = 137,
        [PeerPermAttribute(PeerPermGroup.HyperV, "SpaceVPS2016", "vdc_management_network", PeerPermType.RoleAccessType, PeerPermContext.Admin)]
        SpaceVPS2016VdcManagementNetwork = 138,
        /// <summary>
        /// The private network action passes no context, like the external and virtual network
        /// actions.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.HyperV, "SpaceVPS2016", "vdc_private_network", PeerPermType.RoleAccessType)]
        SpaceVPS2016VdcPrivateNetwork = 139,
        [PeerPermAttribute(PeerPermGroup.HyperV, "SpaceVPS2016", "vdc_virtual_network", PeerPermType.RoleAccessType)]
        SpaceVPS2016VdcVirtualNetwork = 140,
        /// <summary>
        /// The vdc_audit_log action is separate from AuditLog (16) and AuditLogAccess (313).
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.HyperV, "SpaceVPS2016", "vdc_audit_log", PeerPermType.RoleAccessType)]
        SpaceVPS2016VdcAuditLog = 141,
        /// <summary>
        /// SpaceExchangeOrganizationCreate is the only entry granted as OnlyAdd.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Org, "SpaceExchangeServer", "create_organization", PeerPermType.OnlyAdd)]
        SpaceExchangeOrganizationCreate = 142,
        /// <summary>
        /// PeerOrgUserBinding is a whole-page Org grant that passes no context.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Org, "PeerOrgUserBinding", "", PeerPermType.RoleAccessType)]
        PeerOrgUserBinding = 143,
        /// <summary>
        /// SpaceExchangeServer is the page string of a long run of organization-level members
        /// across the Org, OrgAzure, OrgOffice, OrgExch, OrgExchOnline, SharePoint, Teams, Cloud,
        /// RDS, Devices and Backups groups. The action string tells them apart.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Org, "SpaceExchangeServer", "users", PeerPermType.RoleAccessType)]
        SpaceExchangeServerUsers = 144,
        /// <summary>
        /// The member name says UserRoles while the action string is "user_creation_rules". The
        /// attribute carries the action string.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Org, "SpaceExchangeServer", "user_creation_rules", PeerPermType.RoleAccessType)]
        SpaceExchangeServerUserRoles = 145,
        /// <summary>
        /// active_user_password passes no context, like the other early Org actions on
        /// SpaceExchangeServer.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Org, "SpaceExchangeServer", "active_user_password", PeerPermType.RoleAccessType)]
        SpaceExchangeServerActiveUserPassword = 146,
        /// <summary>
        /// The deleted_users action is separate from users (144) on the same page.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Org, "SpaceExchangeServer", "deleted_users", PeerPermType.RoleAccessType)]
        SpaceExchangeServerDeletedUsers = 147,
        /// <summary>
        /// The organizations action on SpaceExchangeServer is not the page string "organizations"
        /// used by 168 to 170, 202 and 207.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Org, "SpaceExchangeServer", "organizations", PeerPermType.RoleAccessType)]
        SpaceExchangeServerOrganizations = 148,
        /// <summary>
        /// The general settings action is a separate member from the O365 settings action (162),
        /// which sits in the OrgAzure group.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Org, "SpaceExchangeServer", "organization_settings_general_settings", PeerPermType.RoleAccessType)]
        SpaceExchangeServerOrganizationSettingsGeneralSettings = 149,
        /// <summary>
        /// organization_integrations has the default context and no relation by strings to
        /// IntegrationsAccess (323) on UserTabs.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Org, "SpaceExchangeServer", "organization_integrations", PeerPermType.RoleAccessType)]
        SpaceExchangeServerOrganizationIntegrations = 150,
        /// <summary>
        /// This action uses hyphens ("organization-statistics"), while neighbouring
        /// SpaceExchangeServer actions use underscores. The strings are kept exactly as written.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Org, "SpaceExchangeServer", "organization-statistics", PeerPermType.RoleAccessType)]
        SpaceExchangeServerOrganizationStatistics = 151,
        /// <summary>
        /// users_report is a separate action from users (144).
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Org, "SpaceExchangeServer", "users_report", PeerPermType.RoleAccessType)]
        SpaceExchangeServerUsersReport = 152,
        /// <summary>
        /// devices_remote_users sits in the Org group, not in OrgDevices with the other device
        /// actions.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Org, "SpaceExchangeServer", "devices_remote_users", PeerPermType.RoleAccessType)]
        SpaceExchangeServerDevicesRemoteUsers = 153,
        /// <summary>
        /// The action is written secur_groups and is carried as written.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Org, "SpaceExchangeServer", "secur_groups", PeerPermType.RoleAccessType)]
        SpaceExchangeServerSecurGroups = 154,
        /// <summary>
        /// The locations action is separate from all_locations_ip_addresses (156).
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Org, "SpaceExchangeServer", "locations", PeerPermType.RoleAccessType)]
        SpaceExchangeServerLocations = 155,
        /// <summary>
        /// The manage variant of this action is at 293 and has its own value.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Org, "SpaceExchangeServer", "all_locations_ip_addresses", PeerPermType.RoleAccessType)]
        SpaceExchangeServerAllLocationsIpAddresses = 156,
        /// <summary>
        /// The domains action on SpaceExchangeServer is separate from the SpaceDomains page (97).
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Org, "SpaceExchangeServer", "domains", PeerPermType.RoleAccessType)]
        SpaceExchangeServerDomains = 157,
        /// <summary>
        /// bot_settings is limited to Admin, unlike most neighbouring Org actions, which pass no
        /// context.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Org, "SpaceExchangeServer", "bot_settings", PeerPermType.RoleAccessType, PeerPermContext.Admin)]
        SpaceExchangeServerBotSettings = 158,
        /// <summary>
        /// Like 151, this action uses a hyphen, password-policy, rather than an underscore.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Org, "SpaceExchangeServer", "password-policy", PeerPermType.RoleAccessType)]
        SpaceExchangeServerPasswordPolicy = 159,
        /// <summary>
        /// federation_domains is the other Admin-limited Org action in this run, besides
        /// bot_settings (158).
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Org, "SpaceExchangeServer", "federation_domains", PeerPermType.RoleAccessType, PeerPermContext.Admin)]
        SpaceExchangeServerFederationDomains = 160,
        /// <summary>
        /// The page and action differ here, OrganizationsOnBoarding and onboarding. QuotaUpdated
        /// (399) reuses the page with quota_updated.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Org, "OrganizationsOnBoarding", "onboarding", PeerPermType.RoleAccessType)]
        OrganizationsOnBoarding = 161,
        /// <summary>
        /// The OrgAzure group opens with six SpaceExchangeServer actions, 162 to 167, none of which
        /// passes a context.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.OrgAzure, "SpaceExchangeServer", "organization_settings_o365_settings", PeerPermType.RoleAccessType)]
        SpaceExchangeServerOrganizationSettingsO365Settings = 162,
        /// <summary>
        /// The Azure security settings action is separate from the Office 365 security settings
        /// action (174) in OrgOffice.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.OrgAzure, "SpaceExchangeServer", "organization_azure_security_settings", PeerPermType.RoleAccessType)]
        SpaceExchangeServerOrganizationAzureSecuritySettings = 163,
        /// <summary>
        /// The app registrations action passes no context.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.OrgAzure, "SpaceExchangeServer", "organization_azure_app_registrations", PeerPermType.RoleAccessType)]
        SpaceExchangeServerOrganizationAzureAppRegistrations = 164,
        /// <summary>
        /// The Azure dashboard action is separate from the Dashboards-group AzureReport (74).
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.OrgAzure, "SpaceExchangeServer", "organization_azure_dashboard", PeerPermType.RoleAccessType)]
        SpaceExchangeServerOrganizationAzureDashboard = 165,
        /// <summary>
        /// This action name starts with edit_settings_ but it is still one action on
        /// SpaceExchangeServer, not the Home edit_settings pair (65).
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.OrgAzure, "SpaceExchangeServer", "edit_settings_azure_alerts", PeerPermType.RoleAccessType)]
        SpaceExchangeServerEditSettingsAzureAlerts = 166,
        /// <summary>
        /// The guest users action passes no context.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.OrgAzure, "SpaceExchangeServer", "organization_azure_guest_users", PeerPermType.RoleAccessType)]
        SpaceExchangeServerOrganizationAzureGuestUsers = 167,
        /// <summary>
        /// This action string begins with "/", while the other "organizations" actions (169, 170)
        /// do not.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.OrgAzure, "organizations", "/azure/azure-subscriptions/index", PeerPermType.RoleAccessType)]
        OrganizationsAzureAzureSubscriptionsIndex = 168,
        /// <summary>
        /// This action has no leading slash, unlike 168, although both are on the page
        /// "organizations".
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.OrgAzure, "organizations", "microsoft-365/microsoft365-groups/index", PeerPermType.RoleAccessType)]
        OrganizationsMicrosoft365Microsoft365GroupsIndex = 169,
        /// <summary>
        /// This is the only OrgAzure entry limited to Admin.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.OrgAzure, "organizations", "azure/gdap/delegated-admin-relationships", PeerPermType.RoleAccessType, PeerPermContext.Admin)]
        OrganizationsAzureGdapDelegatedAdminRelationships = 170,
        /// <summary>
        /// The whole-page domain service grant passes no context. AzureAdDomainServices_Manage
        /// (447) adds the manage action with All.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.OrgAzure, "OrganizationsAzureDomainService", "", PeerPermType.RoleAccessType)]
        OrganizationsAzureDomainService = 171,
        /// <summary>
        /// Office365ServicesView (409) repeats this page-and-action pair in the same group with
        /// context All, as a separate value.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.OrgOffice, "SpaceExchangeServer", "organization_o365_licenses", PeerPermType.RoleAccessType)]
        SpaceExchangeServerOrganizationO365Licenses = 172,
        /// <summary>
        /// onedrive_usage passes no context, like the other OrgOffice actions 172 to 175.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.OrgOffice, "SpaceExchangeServer", "onedrive_usage", PeerPermType.RoleAccessType)]
        SpaceExchangeServerOnedriveUsage = 173,
        /// <summary>
        /// The Office 365 security settings action sits in OrgOffice, while the Azure security
        /// settings action (163) sits in OrgAzure.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.OrgOffice, "SpaceExchangeServer", "organization_office_365_security_settings", PeerPermType.RoleAccessType)]
        SpaceExchangeServerOrganizationOffice365SecuritySettings = 174,
        /// <summary>
        /// The O365 health action passes no context.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.OrgOffice, "SpaceExchangeServer", "organization_o365_health", PeerPermType.RoleAccessType)]
        SpaceExchangeServerOrganizationO365Health = 175,
        /// <summary>
        /// From here on, the OrgExch entries pass a context explicitly, in order to reach the quota
        /// argument that follows it. PeerPermContext.All is written out for entries meant to keep
        /// full scope.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.OrgExch, "SpaceExchangeServer", "mailboxes", PeerPermType.RoleAccessType, PeerPermContext.All, Quota.Exchange2007Mailboxes)]
        SpaceExchangeServerMailboxes = 176,
        /// <summary>
        /// The contacts action is linked to the Exchange2007Contacts quota with context All.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.OrgExch, "SpaceExchangeServer", "contacts", PeerPermType.RoleAccessType, PeerPermContext.All, Quota.Exchange2007Contacts)]
        SpaceExchangeServerContacts = 177,
        /// <summary>
        /// dlists links Exchange2007DistributionLists. The dynamic lists (179) link a separate 2013
        /// quota.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.OrgExch, "SpaceExchangeServer", "dlists", PeerPermType.RoleAccessType, PeerPermContext.All, Quota.Exchange2007DistributionLists)]
        SpaceExchangeServerDlists = 178,
        /// <summary>
        /// Each OrgExch entry links exactly one quota value, and the quota prefixes mix 2007 and
        /// 2013.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.OrgExch, "SpaceExchangeServer", "dynamic_distribution_lists", PeerPermType.RoleAccessType, PeerPermContext.All, Quota.Exchange2013DynamicDistributionLists)]
        SpaceExchangeServerDynamicDistributionLists = 179,
        /// <summary>
        /// The jrules action links Exchange2013JournalingRulesUsers. Its Exchange Online
        /// counterpart is eo_journaling_rules (196), with no quota.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.OrgExch, "SpaceExchangeServer", "jrules", PeerPermType.RoleAccessType, PeerPermContext.All, Quota.Exchange2013JournalingRulesUsers)]
        SpaceExchangeServerJrules = 180,
        /// <summary>
        /// public_folders links Exchange2007PublicFolders with context All.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.OrgExch, "SpaceExchangeServer", "public_folders", PeerPermType.RoleAccessType, PeerPermContext.All, Quota.Exchange2007PublicFolders)]
        SpaceExchangeServerPublicFolders = 181,
        /// <summary>
        /// This is the first OrgExch entry limited to AdminOrReseller. Entries 182 to 188 keep that
        /// limit, and 189 and 190 go back to All.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.OrgExch, "SpaceExchangeServer", "activesync_policy", PeerPermType.RoleAccessType, PeerPermContext.AdminOrReseller, Quota.Exchange2007ActiveSyncAllowed)]
        SpaceExchangeServerActivesyncPolicy = 182,
        /// <summary>
        /// Exchange2007Mailboxes is linked to several entries (176, 183, 188, 190). Several
        /// permissions therefore share that one quota.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.OrgExch, "SpaceExchangeServer", "mailboxplans", PeerPermType.RoleAccessType, PeerPermContext.AdminOrReseller, Quota.Exchange2007Mailboxes)]
        SpaceExchangeServerMailboxplans = 183,
        /// <summary>
        /// exchangemailboxrules links Exchange2013MailboxRulesCount. Its online counterpart (197)
        /// has no quota.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.OrgExch, "SpaceExchangeServer", "exchangemailboxrules", PeerPermType.RoleAccessType, PeerPermContext.AdminOrReseller, Quota.Exchange2013MailboxRulesCount)]
        SpaceExchangeServerExchangemailboxrules = 184,
        /// <summary>
        /// transport_rules links Exchange2013TransportRules, limited to AdminOrReseller.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.OrgExch, "SpaceExchangeServer", "transport_rules", PeerPermType.RoleAccessType, PeerPermContext.AdminOrReseller, Quota.Exchange2013TransportRules)]
        SpaceExchangeServerTransportRules = 185,
        /// <summary>
        /// Retentionpolicy (186) and retentionpolicytag (187) share the quota
        /// Exchange2013AllowRetentionPolicy.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.OrgExch, "SpaceExchangeServer", "retentionpolicy", PeerPermType.RoleAccessType, PeerPermContext.AdminOrReseller, Quota.Exchange2013AllowRetentionPolicy)]
        SpaceExchangeServerRetentionpolicy = 186,
        [PeerPermAttribute(PeerPermGroup.OrgExch, "SpaceExchangeServer", "retentionpolicytag", PeerPermType.RoleAccessType, PeerPermContext.AdminOrReseller, Quota.Exchange2013AllowRetentionPolicy)]
        SpaceExchangeServerRetentionpolicytag = 187,
        /// <summary>
        /// storage_usage links Exchange2007Mailboxes, the same quota as mailboxes (176) and
        /// mailboxplans (183).
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.OrgExch, "SpaceExchangeServer", "storage_usage", PeerPermType.RoleAccessType, PeerPermContext.AdminOrReseller, Quota.Exchange2007Mailboxes)]
        SpaceExchangeServerStorageUsage = 188,
        /// <summary>
        /// The disclaimers action links Exchange2007DisclaimersAllowed with context All.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.OrgExch, "SpaceExchangeServer", "disclaimers", PeerPermType.RoleAccessType, PeerPermContext.All, Quota.Exchange2007DisclaimersAllowed)]
        SpaceExchangeServerDisclaimers = 189,
        /// <summary>
        /// This action is separate from OrganizationsExchangeOnlineSignatureManagement (202), which
        /// uses the page "organizations" and a path-like action.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.OrgExch, "SpaceExchangeServer", "email_signature_management", PeerPermType.RoleAccessType, PeerPermContext.All, Quota.Exchange2007Mailboxes)]
        SpaceExchangeServerEmailSignatureManagement = 190,
        /// <summary>
        /// The Exchange Online counterparts of the OrgExch entries carry no quota argument.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.OrgExchOnline, "SpaceExchangeServer", "eo_mailboxes", PeerPermType.RoleAccessType)]
        SpaceExchangeServerEoMailboxes = 191,
        /// <summary>
        /// eo_contacts passes no context and no quota.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.OrgExchOnline, "SpaceExchangeServer", "eo_contacts", PeerPermType.RoleAccessType)]
        SpaceExchangeServerEoContacts = 192,
        [PeerPermAttribute(PeerPermGroup.OrgExchOnline, "SpaceExchangeServer", "eo_dlists", PeerPermType.RoleAccessType)]
        SpaceExchangeServerEoDlists = 193,
        /// <summary>
        /// The member name drops the Eo prefix that the action string
        /// eo_mail_enabled_security_groups carries.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.OrgExchOnline, "SpaceExchangeServer", "eo_mail_enabled_security_groups", PeerPermType.RoleAccessType)]
        SpaceExchangeServerMailEnabledSecurityGroups = 194,
        [PeerPermAttribute(PeerPermGroup.OrgExchOnline, "SpaceExchangeServer", "eo_dynamic_distribution_lists", PeerPermType.RoleAccessType)]
        SpaceExchangeServerEoDynamicDistributionLists = 195,
        /// <summary>
        /// eo_journaling_rules pairs by name with jrules (180), but the strings differ.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.OrgExchOnline, "SpaceExchangeServer", "eo_journaling_rules", PeerPermType.RoleAccessType)]
        SpaceExchangeServerEoJournalingRules = 196,
        /// <summary>
        /// This action has no eo_ prefix. Like 199 to 201, it is limited to AdminOrReseller.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.OrgExchOnline, "SpaceExchangeServer", "exchangeonlinemailboxrules", PeerPermType.RoleAccessType, PeerPermContext.AdminOrReseller)]
        SpaceExchangeServerExchangeonlinemailboxrules = 197,
        [PeerPermAttribute(PeerPermGroup.OrgExchOnline, "SpaceExchangeServer", "eo_transport_rules", PeerPermType.RoleAccessType)]
        SpaceExchangeServerEoTransportRules = 198,
        /// <summary>
        /// The retention policy actions 199 and 200 are limited to AdminOrReseller, like their
        /// OrgExch counterparts 186 and 187, but they carry no quota.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.OrgExchOnline, "SpaceExchangeServer", "eo_retention_policy", PeerPermType.RoleAccessType, PeerPermContext.AdminOrReseller)]
        SpaceExchangeServerEoRetentionPolicy = 199,
        [PeerPermAttribute(PeerPermGroup.OrgExchOnline, "SpaceExchangeServer", "eo_retention_policy_tags", PeerPermType.RoleAccessType, PeerPermContext.AdminOrReseller)]
        SpaceExchangeServerEoRetentionPolicyTags = 200,
        /// <summary>
        /// eo_storage_usage is limited to AdminOrReseller and links no quota.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.OrgExchOnline, "SpaceExchangeServer", "eo_storage_usage", PeerPermType.RoleAccessType, PeerPermContext.AdminOrReseller)]
        SpaceExchangeServerEoStorageUsage = 201,
        /// <summary>
        /// The page here is "organizations" with a path-like action, not SpaceExchangeServer.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.OrgExchOnline, "organizations", "exchange-online/signature-management", PeerPermType.RoleAccessType)]
        OrganizationsExchangeOnlineSignatureManagement = 202,
        /// <summary>
        /// The Exchange Online disclaimers grant uses its own page string with an empty action, not
        /// an eo_ action on SpaceExchangeServer.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.OrgExchOnline, "SpaceExchangeServerEoDisclaimers", "", PeerPermType.RoleAccessType)]
        SpaceExchangeServerEoDisclaimers = 203,
        /// <summary>
        /// The OrgSharePoint (204 to 206) and OrgSharePointServer (208 to 210) actions are limited
        /// to Admin. OrgSharePointOnline (211, 212) and the OneDrive shortcuts (207) pass no
        /// context.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.OrgSharePoint, "SpaceExchangeServer", "sharepoint_sitecollections", PeerPermType.RoleAccessType, PeerPermContext.Admin)]
        SpaceExchangeServerSharepointSitecollections = 204,
        [PeerPermAttribute(PeerPermGroup.OrgSharePoint, "SpaceExchangeServer", "sharepoint_storage_usage", PeerPermType.RoleAccessType, PeerPermContext.Admin)]
        SpaceExchangeServerSharepointStorageUsage = 205,
        [PeerPermAttribute(PeerPermGroup.OrgSharePoint, "SpaceExchangeServer", "sharepoint_storage_settings", PeerPermType.RoleAccessType, PeerPermContext.Admin)]
        SpaceExchangeServerSharepointStorageSettings = 206,
        /// <summary>
        /// This is the only OrgSharePoint entry on the page "organizations", and it passes no
        /// context.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.OrgSharePoint, "organizations", "share-point-online/onedrive-shortcuts", PeerPermType.RoleAccessType)]
        OrganizationsSharePointOnlineOnedriveShortcuts = 207,
        /// <summary>
        /// The enterprise actions repeat the SharePoint actions with an enterprise_ infix, so each
        /// string pair is distinct.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.OrgSharePointServer, "SpaceExchangeServer", "sharepoint_enterprise_sitecollections", PeerPermType.RoleAccessType, PeerPermContext.Admin)]
        SpaceExchangeServerSharepointEnterpriseSitecollections = 208,
        [PeerPermAttribute(PeerPermGroup.OrgSharePointServer, "SpaceExchangeServer", "sharepoint_enterprise_storage_usage", PeerPermType.RoleAccessType, PeerPermContext.Admin)]
        SpaceExchangeServerSharepointEnterpriseStorageUsage = 209,
        [PeerPermAttribute(PeerPermGroup.OrgSharePointServer, "SpaceExchangeServer", "sharepoint_enterprise_storage_settings", PeerPermType.RoleAccessType, PeerPermContext.Admin)]
        SpaceExchangeServerSharepointEnterpriseStorageSettings = 210,
        /// <summary>
        /// The SharePoint Online actions pass no context.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.OrgSharePointOnline, "SpaceExchangeServer", "sharepoint_online_sitecollections", PeerPermType.RoleAccessType)]
        SpaceExchangeServerSharepointOnlineSitecollections = 211,
        [PeerPermAttribute(PeerPermGroup.OrgSharePointOnline, "SpaceExchangeServer", "sharepoint_online_storage_usage", PeerPermType.RoleAccessType)]
        SpaceExchangeServerSharepointOnlineStorageUsage = 212,
        /// <summary>
        /// The OrgMicrosoftTeams entries 213 and 214 pass no context.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.OrgMicrosoftTeams, "SpaceExchangeServer", "teams_users", PeerPermType.RoleAccessType)]
        SpaceExchangeServerTeamsUsers = 213,
        [PeerPermAttribute(PeerPermGroup.OrgMicrosoftTeams, "SpaceExchangeServer", "teams_user_plans", PeerPermType.RoleAccessType)]
        SpaceExchangeServerTeamsUserPlans = 214,
        /// <summary>
        /// The OrgCloud actions 215 to 218 pass no context. ORGANIZATION_CLOUD_FOLDERS_READ (348)
        /// joins this group on the page Organization.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.OrgCloud, "SpaceExchangeServer", "enterprisestorage_folders", PeerPermType.RoleAccessType)]
        SpaceExchangeServerEnterprisestorageFolders = 215,
        [PeerPermAttribute(PeerPermGroup.OrgCloud, "SpaceExchangeServer", "enterprisestorage_personal_folders", PeerPermType.RoleAccessType)]
        SpaceExchangeServerEnterprisestoragePersonalFolders = 216,
        [PeerPermAttribute(PeerPermGroup.OrgCloud, "SpaceExchangeServer", "enterprisestorage_dashboard", PeerPermType.RoleAccessType)]
        SpaceExchangeServerEnterprisestorageDashboard = 217,
        [PeerPermAttribute(PeerPermGroup.OrgCloud, "SpaceExchangeServer", "enterprisestorage_drive_maps", PeerPermType.RoleAccessType)]
        SpaceExchangeServerEnterprisestorageDriveMaps = 218,
        /// <summary>
        /// The OrgRDS entries here pass no context. The later RDS actions 440 to 445 use the rds_
        /// prefix and pass explicit contexts.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.OrgRDS, "SpaceExchangeServer", "rds_collections", PeerPermType.RoleAccessType)]
        SpaceExchangeServerRdsCollections = 219,
        [PeerPermAttribute(PeerPermGroup.OrgRDS, "SpaceExchangeServer", "rds_servers", PeerPermType.RoleAccessType)]
        SpaceExchangeServerRdsServers = 220,
        /// <summary>
        /// The devices action passes no context. devices_settings (222) is limited to
        /// AdminOrReseller.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.OrgDevices, "SpaceExchangeServer", "devices", PeerPermType.RoleAccessType)]
        SpaceExchangeServerDevices = 221,
        [PeerPermAttribute(PeerPermGroup.OrgDevices, "SpaceExchangeServer", "devices_settings", PeerPermType.RoleAccessType, PeerPermContext.AdminOrReseller)]
        SpaceExchangeServerDevicesSettings = 222,
        /// <summary>
        /// The agentless profiles actions 223 and 224 pass no context.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.OrgDevices, "SpaceExchangeServer", "agentless_profiles", PeerPermType.RoleAccessType)]
        SpaceExchangeServerAgentlessProfiles = 223,
        [PeerPermAttribute(PeerPermGroup.OrgDevices, "SpaceExchangeServer", "compliance_agentless_profiles", PeerPermType.RoleAccessType)]
        SpaceExchangeServerComplianceAgentlessProfiles = 224,
        /// <summary>
        /// devices_map is separate from DevicesGLobalMap (39) in Configuration.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.OrgDevices, "SpaceExchangeServer", "devices_map", PeerPermType.RoleAccessType)]
        SpaceExchangeServerDevicesMap = 225,
        /// <summary>
        /// The unmanaged devices grant has its own page string with an empty action.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.OrgDevices, "SpaceExchangeServerUnmanagedDevices", "", PeerPermType.RoleAccessType)]
        SpaceExchangeServerUnmanagedDevices = 226,
        /// <summary>
        /// The Autopilot templates action passes no context.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.OrgDevices, "SpaceExchangeServer", "windows_autopilot_templates", PeerPermType.RoleAccessType)]
        SpaceExchangeServerWindowsAutopilotTemplates = 227,
        [PeerPermAttribute(PeerPermGroup.OrgDevices, "SpaceExchangeServer", "devices_applications", PeerPermType.RoleAccessType)]
        SpaceExchangeServerDevicesApplications = 228,
        [PeerPermAttribute(PeerPermGroup.OrgDevices, "SpaceExchangeServer", "windows_esp_profiles", PeerPermType.RoleAccessType)]
        SpaceExchangeServerWindowsEspProfiles = 229,
        /// <summary>
        /// Quota.None is passed here only so that the following argument, the user setting
        /// UserSettingProp.AzureDeviceLogAnalytics, can be supplied. This is the only entry with a
        /// linked user setting.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.OrgDevices, "SpaceExchangeServer", "log_analytics_workspaces", PeerPermType.RoleAccessType, PeerPermContext.AdminOrReseller, Quota.None, UserSettingProp.AzureDeviceLogAnalytics)]
        SpaceExchangeServerLogAnalyticsWorkspaces = 230,
        /// <summary>
        /// These are the first members on the page string Devices. The OrgDevices entries on
        /// Devices (231, 232, 418, 419) are RoleAccessType, while the OrgDevicesFunc actions from
        /// 233 are Bool.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.OrgDevices, "Devices", "UserlessKeyExpiration", PeerPermType.RoleAccessType)]
        DevicesUserlessKeyExpiration = 231,
        /// <summary>
        /// IntuneDeploySettings is a PascalCase action on the Devices page and passes no context.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.OrgDevices, "Devices", "IntuneDeploySettings", PeerPermType.RoleAccessType)]
        DevicesIntuneDeploySettings = 232,
        /// <summary>
        /// The OrgDevicesFunc entries are Bool switches for individual device actions. They are
        /// separate from the page grants in the OrgDevices group above.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.OrgDevicesFunc, "Devices", "reboot_machines", PeerPermType.Bool)]
        DevicesRebootMachines = 233,
        /// <summary>
        /// firewall_access is a Bool switch that passes no context.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.OrgDevicesFunc, "Devices", "firewall_access", PeerPermType.Bool)]
        DevicesFirewallAccess = 234,
        /// <summary>
        /// Of the Devices Bool actions, 235, 238, 243 and 251 are limited to AdminOrReseller, 249
        /// and 250 to Admin, and the rest pass no context.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.OrgDevicesFunc, "Devices", "repair_settings", PeerPermType.Bool, PeerPermContext.AdminOrReseller)]
        DevicesRepairSettings = 235,
        [PeerPermAttribute(PeerPermGroup.OrgDevicesFunc, "Devices", "screenconnect_connection", PeerPermType.Bool)]
        DevicesScreenconnectConnection = 236,
        /// <summary>
        /// delete_device is a Bool switch that passes no context.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.OrgDevicesFunc, "Devices", "delete_device", PeerPermType.Bool)]
        DevicesDeleteDevice = 237,
        [PeerPermAttribute(PeerPermGroup.OrgDevicesFunc, "Devices", "update_agent", PeerPermType.Bool, PeerPermContext.AdminOrReseller)]
        DevicesUpdateAgent = 238,
        /// <summary>
        /// install_win_updates is separate from RemediateWindowsUpdate (252) and hide_win_update
        /// (253).
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.OrgDevicesFunc, "Devices", "install_win_updates", PeerPermType.Bool)]
        DevicesInstallWinUpdates = 239,
        /// <summary>
        /// unmap (240) and remap (242) are separate switches.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.OrgDevicesFunc, "Devices", "unmap", PeerPermType.Bool)]
        DevicesUnmap = 240,
        [PeerPermAttribute(PeerPermGroup.OrgDevicesFunc, "Devices", "reset_aip_settings", PeerPermType.Bool)]
        DevicesResetAipSettings = 241,
        [PeerPermAttribute(PeerPermGroup.OrgDevicesFunc, "Devices", "remap", PeerPermType.Bool)]
        DevicesRemap = 242,
        [PeerPermAttribute(PeerPermGroup.OrgDevicesFunc, "Devices", "reinstall_screenconnect", PeerPermType.Bool, PeerPermContext.AdminOrReseller)]
        DevicesReinstallScreenconnect = 243,
        /// <summary>
        /// send_logs and send_logs_full (245) are separate switches.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.OrgDevicesFunc, "Devices", "send_logs", PeerPermType.Bool)]
        DevicesSendLogs = 244,
        [PeerPermAttribute(PeerPermGroup.OrgDevicesFunc, "Devices", "send_logs_full", PeerPermType.Bool)]
        DevicesSendLogsFull = 245,
        /// <summary>
        /// The action strings on Devices switch between snake_case and PascalCase. They are matched
        /// as written.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.OrgDevicesFunc, "Devices", "AddRemoteAccessUsers", PeerPermType.Bool)]
        DevicesAddRemoteAccessUsers = 246,
        [PeerPermAttribute(PeerPermGroup.OrgDevicesFunc, "Devices", "RemoveRemoteAccessUsers", PeerPermType.Bool)]
        DevicesRemoveRemoteAccessUsers = 247,
        /// <summary>
        /// RunWindowsDiskCleanup is a Bool switch that passes no context.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.OrgDevicesFunc, "Devices", "RunWindowsDiskCleanup", PeerPermType.Bool)]
        DevicesRunWindowsDiskCleanup = 248,
        /// <summary>
        /// CreateAsset and LinkAsset (250) are the only Devices switches limited to Admin.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.OrgDevicesFunc, "Devices", "CreateAsset", PeerPermType.Bool, PeerPermContext.Admin)]
        DevicesCreateAsset = 249,
        [PeerPermAttribute(PeerPermGroup.OrgDevicesFunc, "Devices", "LinkAsset", PeerPermType.Bool, PeerPermContext.Admin)]
        DevicesLinkAsset = 250,
        /// <summary>
        /// The action string repeats the Devices prefix, DevicesEnableAzureAdMigration, unlike its
        /// neighbours.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.OrgDevicesFunc, "Devices", "DevicesEnableAzureAdMigration", PeerPermType.Bool, PeerPermContext.AdminOrReseller)]
        DevicesEnableAzureAdMigration = 251,
        [PeerPermAttribute(PeerPermGroup.OrgDevicesFunc, "Devices", "RemediateWindowsUpdate", PeerPermType.Bool)]
        DevicesRemediateWindowsUpdate = 252,
        /// <summary>
        /// hide_win_update is a Bool switch that passes no context.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.OrgDevicesFunc, "Devices", "hide_win_update", PeerPermType.Bool)]
        DevicesHideWinUpdate = 253,
        /// <summary>
        /// These three share the page "Applications" but belong to the OrgDevicesFunc group,
        /// alongside the "Devices" actions.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.OrgDevicesFunc, "Applications", "RunWingetUpdates", PeerPermType.Bool)]
        RunWingetUpdates = 254,
        /// <summary>
        /// DisableApplicationUpdates and EnableApplicationUpdates (256) are separate switches on
        /// the Applications page.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.OrgDevicesFunc, "Applications", "DisableApplicationUpdates", PeerPermType.Bool)]
        DisableApplicationUpdates = 255,
        [PeerPermAttribute(PeerPermGroup.OrgDevicesFunc, "Applications", "EnableApplicationUpdates", PeerPermType.Bool)]
        EnableApplicationUpdates = 256,
        /// <summary>
        /// The OrgBackups entries 257 to 260 pass no context. The Dashboards BackupReport (76) and
        /// AzureBackupReport (77) are separate AdminOrReseller pages.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.OrgBackups, "SpaceExchangeServer", "backup_report", PeerPermType.RoleAccessType)]
        SpaceExchangeServerBackupReport = 257,
        [PeerPermAttribute(PeerPermGroup.OrgBackups, "SpaceExchangeServer", "backup_settings", PeerPermType.RoleAccessType)]
        SpaceExchangeServerBackupSettings = 258,
        [PeerPermAttribute(PeerPermGroup.OrgBackups, "SpaceExchangeServer", "azure_backup_report", PeerPermType.RoleAccessType)]
        SpaceExchangeServerAzureBackupReport = 259,
        [PeerPermAttribute(PeerPermGroup.OrgBackups, "SpaceExchangeServer", "azure_backup_settings", PeerPermType.RoleAccessType)]
        SpaceExchangeServerAzureBackupSettings = 260,
        /// <summary>
        /// The Subscriptions entries are Bool switches on the "Ecommerce" page. Some action strings
        /// are in camelCase ("rowCancelImmediately", "ddlInvoiceTerms") rather than snake_case, and
        /// they are kept exactly as written.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Subscriptions, "Ecommerce", "credit_limit", PeerPermType.Bool, PeerPermContext.AdminOrReseller)]
        EcommerceCreditLimit = 261,
        /// <summary>
        /// This switch is limited to Admin, as are subscriptions_adjust (263), rowOfflineMode (270)
        /// and subscriptions_refund (272).
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Subscriptions, "Ecommerce", "ImportAuthorizePaymentProfile", PeerPermType.Bool, PeerPermContext.Admin)]
        EcommerceImportAuthorizePaymentProfile = 262,
        /// <summary>
        /// EcommerceSubscriptionAdjust (450) repeats every argument of this entry under another
        /// value.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Subscriptions, "Ecommerce", "subscriptions_adjust", PeerPermType.Bool, PeerPermContext.Admin)]
        EcommerceSubscriptionsAdjust = 263,
        /// <summary>
        /// subscriptions_cancel passes no context here. The later members 451 and 452 repeat it
        /// with context All.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Subscriptions, "Ecommerce", "subscriptions_cancel", PeerPermType.Bool)]
        EcommerceSubscriptionsCancel = 264,
        [PeerPermAttribute(PeerPermGroup.Subscriptions, "Ecommerce", "rowCancelImmediately", PeerPermType.Bool, PeerPermContext.AdminOrReseller)]
        EcommerceRowCancelImmediately = 265,
        [PeerPermAttribute(PeerPermGroup.Subscriptions, "Ecommerce", "ddlInvoiceTerms", PeerPermType.Bool, PeerPermContext.AdminOrReseller)]
        EcommerceDdlInvoiceTerms = 266,
        /// <summary>
        /// EcommerceSubscriptionPriceChange (449) repeats this page-and-action pair with context
        /// All.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Subscriptions, "Ecommerce", "subscriptions_change_term", PeerPermType.Bool)]
        EcommerceSubscriptionsChangeTerm = 267,
        /// <summary>
        /// rowCommentPayment passes no context here. OfflinePayment_Comment (417) repeats it with
        /// All.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Subscriptions, "Ecommerce", "rowCommentPayment", PeerPermType.Bool)]
        EcommerceRowCommentPayment = 268,
        /// <summary>
        /// subscriptions_offline_payment now has three members: this one with no context, 415 with
        /// AdminOrReseller and 454 with All.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Subscriptions, "Ecommerce", "subscriptions_offline_payment", PeerPermType.Bool)]
        EcommerceSubscriptionsOfflinePayment = 269,
        /// <summary>
        /// OfflinePayment_OfflineMode (416) repeats every argument of this entry.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Subscriptions, "Ecommerce", "rowOfflineMode", PeerPermType.Bool, PeerPermContext.Admin)]
        EcommerceRowOfflineMode = 270,
        /// <summary>
        /// EcommerceSubscriptionReactivation (455) repeats this pair with context All.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Subscriptions, "Ecommerce", "subscriptions_reactivate", PeerPermType.Bool)]
        EcommerceSubscriptionsReactivate = 271,
        /// <summary>
        /// EcommerceSubscriptionBalanceProcess (453) repeats every argument of this refund entry.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Subscriptions, "Ecommerce", "subscriptions_refund", PeerPermType.Bool, PeerPermContext.Admin)]
        EcommerceSubscriptionsRefund = 272,
        [PeerPermAttribute(PeerPermGroup.Subscriptions, "Ecommerce", "txtStartBillingAt", PeerPermType.Bool, PeerPermContext.AdminOrReseller)]
        EcommerceTxtStartBillingAt = 273,
        /// <summary>
        /// price_override_allowed is a Bool switch limited to AdminOrReseller.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Subscriptions, "Ecommerce", "price_override_allowed", PeerPermType.Bool, PeerPermContext.AdminOrReseller)]
        EcommercePriceOverrideAllowed = 274,
        [PeerPermAttribute(PeerPermGroup.Subscriptions, "Ecommerce", "attach_space_addon", PeerPermType.Bool, PeerPermContext.AdminOrReseller)]
        EcommerceAttachSpaceAddon = 275,
        /// <summary>
        /// This is the only member in the DNS group.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.DNS, "DnsSOAEditor", "dnssoarec", PeerPermType.RoleAccessType, PeerPermContext.AdminOrReseller)]
        DnsSOAEditorDnssoarec = 276,
        /// <summary>
        /// The Voice page SpaceVoicePbxTenants passes no context, and its import action (278) is
        /// limited to Admin. Vo_PS_09_QW (378) uses a different page string, VoicePbx.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Voice, "SpaceVoicePbxTenants", "", PeerPermType.RoleAccessType)]
        SpaceVoicePbxTenants = 277,
        [PeerPermAttribute(PeerPermGroup.Voice, "SpaceVoicePbxTenants", "import", PeerPermType.RoleAccessType, PeerPermContext.Admin)]
        SpaceVoicePbxTenantsImport = 278,
        /// <summary>
        /// Both ConnectWise entries are RoleAccessType grants limited to Admin.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.ConnectWise, "ConnectWise", "edit_connect_wise_company_id", PeerPermType.RoleAccessType, PeerPermContext.Admin)]
        ConnectWiseEditConnectWiseCompanyId = 279,
        /// <summary>
        /// Later members on the ConnectWise page are association_edition (373), which passes no
        /// context, and the whole-page ConnectWiseControl (385), limited to Admin.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.ConnectWise, "ConnectWise", "access_all_ticket_history", PeerPermType.RoleAccessType, PeerPermContext.Admin)]
        ConnectWiseAccessAllTicketHistory = 280,
        /// <summary>
        /// The Bot group mixes grant types. users and policy_options are Bool, connectwise_tickets
        /// is RoleAccessType and email_action_approvals (291) is ViewEdit, and all four are limited
        /// to Admin.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Bot, "Bot", "users", PeerPermType.Bool, PeerPermContext.Admin)]
        BotUsers = 281,
        [PeerPermAttribute(PeerPermGroup.Bot, "Bot", "policy_options", PeerPermType.Bool, PeerPermContext.Admin)]
        BotPolicyOptions = 282,
        [PeerPermAttribute(PeerPermGroup.Bot, "Bot", "connectwise_tickets", PeerPermType.RoleAccessType, PeerPermContext.Admin)]
        BotConnectwiseTickets = 283,
        /// <summary>
        /// Every CheckIn entry is limited to Admin, and the group mixes the RoleAccessType,
        /// ViewEdit and Bool grant types.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.CheckIn, "CheckIn", "check_in", PeerPermType.RoleAccessType, PeerPermContext.Admin)]
        CheckInCheckIn = 284,
        /// <summary>
        /// CheckInManualTimeEntry is a ViewEdit grant, separate from manage_my_time_entries (341),
        /// which is RoleAccessType.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.CheckIn, "CheckIn", "CheckInManualTimeEntry", PeerPermType.ViewEdit, PeerPermContext.Admin)]
        CheckInManualTimeEntry = 285,
        /// <summary>
        /// CheckInPtoRequest is a ViewEdit grant, separate from view_pto_request_list (343).
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.CheckIn, "CheckIn", "PtoRequest", PeerPermType.ViewEdit, PeerPermContext.Admin)]
        CheckInPtoRequest = 286,
        /// <summary>
        /// LockTimesheet and Lock (339) use different action strings, LockTimesheet and lock, so
        /// they are separate pairs.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.CheckIn, "CheckIn", "LockTimesheet", PeerPermType.Bool, PeerPermContext.Admin)]
        LockTimesheet = 287,
        [PeerPermAttribute(PeerPermGroup.CheckIn, "CheckIn", "UnlockTimesheet", PeerPermType.Bool, PeerPermContext.Admin)]
        UnlockTimesheet = 288,
        /// <summary>
        /// This is the only WebDav member: a whole-page Bool grant limited to Admin.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.WebDav, "WebDav", "", PeerPermType.Bool, PeerPermContext.Admin)]
        WebDav = 289,
        /// <summary>
        /// Appended after the last group with the next free value, although it belongs to the
        /// Account group. Group membership comes from the attribute, not from where the member sits
        /// in the list.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Account, "AiApiKeys", "", PeerPermType.Bool)]
        AiApiKeys = 290,
        /// <summary>
        /// Appended out of group order for the same reason. It belongs to the Bot group beside 281
        /// to 283.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Bot, "Bot", "email_action_approvals", PeerPermType.ViewEdit, PeerPermContext.Admin)]
        BotEmailActionApprovals = 291,
        /// <summary>
        /// subscriptions_remove_azure is a Bool switch limited to AdminOrReseller.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Subscriptions, "Ecommerce", "subscriptions_remove_azure", PeerPermType.Bool, PeerPermContext.AdminOrReseller)]
        EcommerceSubscriptionsRemoveAzure = 292,
        /// <summary>
        /// This manage action is a separate grant from all_locations_ip_addresses (156), and it
        /// takes the default context like that entry.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Org, "SpaceExchangeServer", "all_locations_ip_addresses_manage", PeerPermType.RoleAccessType)]
        SpaceExchangeServerAllLocationsIpAddressesManage = 293,
        /// <summary>
        /// The highest value in use is 294, so the next member appended takes 295.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.OrgDevicesFunc, "Devices", "RebuildWmiRepository", PeerPermType.Bool)]
        DevicesRebuildWmiRepository = 294,
        /// <summary>
        /// Appended with the next free values for the notification group components: the groups picker
        /// and its wrapper on the report and scheduled task pages, which every account's notification
        /// groups serve, and a reseller's notification groups.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Account, "settings", "messaging-and-notifications", PeerPermType.RoleAccessType, PeerPermContext.All)]
        Settings_MessagingAndNotifications = 295,
        /// <summary>
        /// SiteSystemMessageGroups is a whole-page Account grant with context All.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Account, "SiteSystemMessageGroups", "", PeerPermType.RoleAccessType, PeerPermContext.All)]
        SiteSystemMessageGroups = 296,
        /// <summary>
        /// This is the reseller action on the NotificationGroups page (29), limited to
        /// AdminOrReseller.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Account, "NotificationGroups", "reseller", PeerPermType.RoleAccessType, PeerPermContext.AdminOrReseller)]
        NotificationGroupReseller = 297,
        /// <summary>
        /// Whether a peer may override the authorizer settings of documentation access (the override right
        /// the user settings service grants to peers).
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Configuration, "settings", "auth-security-access", PeerPermType.RoleAccessType)]
        SettingsAuthSecurityAccess = 298,
        /// <summary>
        /// The action mailbox_plans differs from mailboxplans (183) by an underscore, so the two
        /// pairs do not match. This one is in the Org group with All and no quota.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Org, "SpaceExchangeServer", "mailbox_plans", PeerPermType.RoleAccessType, PeerPermContext.All)]
        PortalPermissions_Organizations_ExchangeOnline_ExchangeMailboxPlans = 299,
        /// <summary>
        /// Appended from 300 for the names the WebPortal server checks (menus, user tabs, dashboard
        /// widgets, check-in, PAM, e-commerce, VM actions). Each is its own grant: the widget and
        /// check-in entries here are RoleAccessType grants checked at View/Read, distinct from the
        /// Bool widget and timesheet entries above.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.DashboardsWidgets, "Documentation_Dashboard_Widgets", "employees_view", PeerPermType.RoleAccessType, PeerPermContext.Admin)]
        Documentation_Dashboard_Widgets_Employees_View = 300,
        /// <summary>
        /// The view entries 300 to 311 are RoleAccessType grants on
        /// Documentation_Dashboard_Widgets. Each is its own value, apart from the Bool widget
        /// switches 84 to 95.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.DashboardsWidgets, "Documentation_Dashboard_Widgets", "employees_timecard_view", PeerPermType.RoleAccessType, PeerPermContext.Admin)]
        Documentation_Dashboard_Widgets_Employees_Timecard_View = 301,
        /// <summary>
        /// sla_view and sla_view_all_employees (303) are separate view members.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.DashboardsWidgets, "Documentation_Dashboard_Widgets", "sla_view", PeerPermType.RoleAccessType, PeerPermContext.Admin)]
        Documentation_Dashboard_Widgets_SLA_View = 302,
        [PeerPermAttribute(PeerPermGroup.DashboardsWidgets, "Documentation_Dashboard_Widgets", "sla_view_all_employees", PeerPermType.RoleAccessType, PeerPermContext.Admin)]
        Documentation_Dashboard_Widgets_SLA_ViewAllEmployees = 303,
        [PeerPermAttribute(PeerPermGroup.DashboardsWidgets, "Documentation_Dashboard_Widgets", "smile_back_csat_score_view", PeerPermType.RoleAccessType, PeerPermContext.Admin)]
        Documentation_Dashboard_Widgets_SmileBackCSAT_Score_View = 304,
        /// <summary>
        /// tickets_view and tickets_view_all_employees (306) are separate view members.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.DashboardsWidgets, "Documentation_Dashboard_Widgets", "tickets_view", PeerPermType.RoleAccessType, PeerPermContext.Admin)]
        Documentation_Dashboard_Widgets_Tickets_View = 305,
        [PeerPermAttribute(PeerPermGroup.DashboardsWidgets, "Documentation_Dashboard_Widgets", "tickets_view_all_employees", PeerPermType.RoleAccessType, PeerPermContext.Admin)]
        Documentation_Dashboard_Widgets_Tickets_ViewAllEmployees = 306,
        [PeerPermAttribute(PeerPermGroup.DashboardsWidgets, "Documentation_Dashboard_Widgets", "top_customers_by_tickets_view", PeerPermType.RoleAccessType, PeerPermContext.Admin)]
        Documentation_Dashboard_Widgets_TopCustomersByTickets_View = 307,
        [PeerPermAttribute(PeerPermGroup.DashboardsWidgets, "Documentation_Dashboard_Widgets", "top_tickets_by_type_view", PeerPermType.RoleAccessType, PeerPermContext.Admin)]
        Documentation_Dashboard_Widgets_TopTicketsByType_View = 308,
        /// <summary>
        /// This is the one widget view entry with context All. Entries 300 to 308 are limited to
        /// Admin and 310 to AdminOrReseller.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.DashboardsWidgets, "Documentation_Dashboard_Widgets", "documentation_view", PeerPermType.RoleAccessType, PeerPermContext.All)]
        Documentation_Dashboard_Widgets_Documentation_View = 309,
        [PeerPermAttribute(PeerPermGroup.DashboardsWidgets, "Documentation_Dashboard_Widgets", "sentiment_grading_view", PeerPermType.RoleAccessType, PeerPermContext.AdminOrReseller)]
        Documentation_Dashboard_Widgets_SentimentGrading_View = 310,
        [PeerPermAttribute(PeerPermGroup.DashboardsWidgets, "Documentation_Dashboard_Widgets", "service_watch_view", PeerPermType.RoleAccessType, PeerPermContext.Admin)]
        Documentation_Dashboard_Widgets_ServiceWatch_View = 311,
        /// <summary>
        /// The member name differs from its strings: page EmailSecurity, action view, a Bool grant
        /// with All.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Account, "EmailSecurity", "view", PeerPermType.Bool, PeerPermContext.All)]
        AT_View_email_security = 312,
        /// <summary>
        /// The UserTabs entries 313 to 324 are RoleAccessType actions on one page in the Org group,
        /// each with context All.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Org, "UserTabs", "audit_log", PeerPermType.RoleAccessType, PeerPermContext.All)]
        AuditLogAccess = 313,
        [PeerPermAttribute(PeerPermGroup.Org, "UserTabs", "documents", PeerPermType.RoleAccessType, PeerPermContext.All)]
        DocumentsAccess = 314,
        [PeerPermAttribute(PeerPermGroup.Org, "UserTabs", "notes", PeerPermType.RoleAccessType, PeerPermContext.All)]
        NotesAccess = 315,
        [PeerPermAttribute(PeerPermGroup.Org, "UserTabs", "passwords", PeerPermType.RoleAccessType, PeerPermContext.All)]
        PasswordsAccess = 316,
        [PeerPermAttribute(PeerPermGroup.Org, "UserTabs", "photos", PeerPermType.RoleAccessType, PeerPermContext.All)]
        PhotosAccess = 317,
        /// <summary>
        /// personal_folder on UserTabs is separate from the enterprisestorage_personal_folders
        /// action (216).
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Org, "UserTabs", "personal_folder", PeerPermType.RoleAccessType, PeerPermContext.All)]
        PersonalFolderAccess = 318,
        [PeerPermAttribute(PeerPermGroup.Org, "UserTabs", "member_of", PeerPermType.RoleAccessType, PeerPermContext.All)]
        MemberOfAccess = 319,
        /// <summary>
        /// o365_licenses on UserTabs is separate from organization_o365_licenses on
        /// SpaceExchangeServer (172, 409).
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Org, "UserTabs", "o365_licenses", PeerPermType.RoleAccessType, PeerPermContext.All)]
        O365LicensesAccess = 320,
        [PeerPermAttribute(PeerPermGroup.Org, "UserTabs", "entra_roles", PeerPermType.RoleAccessType, PeerPermContext.All)]
        EntraRolesAccess = 321,
        [PeerPermAttribute(PeerPermGroup.Org, "UserTabs", "user_roles", PeerPermType.RoleAccessType, PeerPermContext.All)]
        UserRolesAccess = 322,
        [PeerPermAttribute(PeerPermGroup.Org, "UserTabs", "integrations", PeerPermType.RoleAccessType, PeerPermContext.All)]
        IntegrationsAccess = 323,
        [PeerPermAttribute(PeerPermGroup.Org, "UserTabs", "app_deployment", PeerPermType.RoleAccessType, PeerPermContext.All)]
        AppDeploymentAccess = 324,
        /// <summary>
        /// The member name ends in Read, while the action string is general.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Configuration, "AzurePolicy", "general", PeerPermType.RoleAccessType, PeerPermContext.Admin)]
        AzurePolicy_General_Read = 325,
        /// <summary>
        /// global_full_access on the page Common is limited to Admin.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Configuration, "Common", "global_full_access", PeerPermType.RoleAccessType, PeerPermContext.Admin)]
        Common_GlobalFullAccess = 326,
        /// <summary>
        /// Connectors has one member here, action_assign_license, with All.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Org, "Connectors", "action_assign_license", PeerPermType.RoleAccessType, PeerPermContext.All)]
        Connectors_ActionAssignLicense = 327,
        /// <summary>
        /// The member name says Registrator while the page string is DomainRegistrar.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Web, "DomainRegistrar", "system_get_registered_domain", PeerPermType.Bool, PeerPermContext.All)]
        DomainRegistratorSystemGetRegisteredDomain = 328,
        [PeerPermAttribute(PeerPermGroup.Web, "DomainRegistrar", "whois_own", PeerPermType.Bool, PeerPermContext.All)]
        DomainWhoisOwn = 329,
        /// <summary>
        /// The action subscriptions_view differs from subscriptions on EcommerceSubscriptions (5).
        /// This entry sits in the Subscriptions group with All.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Subscriptions, "Ecommerce", "subscriptions_view", PeerPermType.RoleAccessType, PeerPermContext.All)]
        ECommerce_Subscriptions = 330,
        /// <summary>
        /// This is the whole-page grant on Ecommerce, with an empty action and context All. The
        /// Ecommerce actions are separate members.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Subscriptions, "Ecommerce", "", PeerPermType.RoleAccessType, PeerPermContext.All)]
        Ecommerce = 331,
        /// <summary>
        /// credit_management is a RoleAccessType grant, separate from the Bool credit_limit switch
        /// (261).
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Subscriptions, "Ecommerce", "credit_management", PeerPermType.RoleAccessType, PeerPermContext.AdminOrReseller)]
        Ecommerce_CreditManagement = 332,
        /// <summary>
        /// ExchangeGetDomain is a Bool action on the SpaceDomains page in the Web group, with
        /// context All.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Web, "SpaceDomains", "exchange_get_domain", PeerPermType.Bool, PeerPermContext.All)]
        ExchangeGetDomain = 333,
        /// <summary>
        /// The HostingSolution actions 334 to 337 are in HyperV. Only
        /// detach_and_move_vm_to_another_area is limited to Admin, and the rest pass All.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.HyperV, "HostingSolution", "add_virtual_machine_networks", PeerPermType.RoleAccessType, PeerPermContext.All)]
        HostingSolution_AddVirtualMachineNetworks = 334,
        [PeerPermAttribute(PeerPermGroup.HyperV, "HostingSolution", "assign_external_ip_address_to_virtual_machine", PeerPermType.RoleAccessType, PeerPermContext.All)]
        HostingSolution_AssignExternalIPAddressToVirtualMachine = 335,
        [PeerPermAttribute(PeerPermGroup.HyperV, "HostingSolution", "assign_private_ip_address_to_virtual_machine", PeerPermType.RoleAccessType, PeerPermContext.All)]
        HostingSolution_AssignPrivateIPAddressToVirtualMachine = 336,
        [PeerPermAttribute(PeerPermGroup.HyperV, "HostingSolution", "detach_and_move_vm_to_another_area", PeerPermType.RoleAccessType, PeerPermContext.Admin)]
        HostingSolution_DetachAndMoveVmToAnotherArea = 337,
        /// <summary>
        /// email_send on DocumentationListView is separate from allow_sending_password_in_email
        /// (117).
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Documentation, "DocumentationListView", "email_send", PeerPermType.RoleAccessType, PeerPermContext.All)]
        ListViewEmailSend = 338,
        /// <summary>
        /// Lock and Unlock (340) are Bool switches limited to Admin.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.CheckIn, "CheckIn", "lock", PeerPermType.Bool, PeerPermContext.Admin)]
        Lock = 339,
        [PeerPermAttribute(PeerPermGroup.CheckIn, "CheckIn", "unlock", PeerPermType.Bool, PeerPermContext.Admin)]
        Unlock = 340,
        /// <summary>
        /// manage_my_time_entries and manage_time_backwards (342) are separate RoleAccessType
        /// grants.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.CheckIn, "CheckIn", "manage_my_time_entries", PeerPermType.RoleAccessType, PeerPermContext.Admin)]
        ManageMyTimeEntries = 341,
        [PeerPermAttribute(PeerPermGroup.CheckIn, "CheckIn", "manage_time_backwards", PeerPermType.RoleAccessType, PeerPermContext.Admin)]
        ManageTimeBackwards = 342,
        [PeerPermAttribute(PeerPermGroup.CheckIn, "CheckIn", "view_pto_request_list", PeerPermType.RoleAccessType, PeerPermContext.Admin)]
        PERM_VIEW_PTO_REQUEST_LIST = 343,
        /// <summary>
        /// The member name says Locations while the page string is PeersLocations.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Account, "PeersLocations", "", PeerPermType.RoleAccessType, PeerPermContext.All)]
        ManagePeerLocations = 344,
        /// <summary>
        /// This action is separate from log_analytics_workspaces (230), which alone links a user
        /// setting.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.OrgDevices, "ManagedDevices", "azure_log_analytics", PeerPermType.RoleAccessType, PeerPermContext.AdminOrReseller)]
        ManagedDevices_AzureLogAnalytics = 345,
        /// <summary>
        /// The page string Organization is shared by 346 to 351, 402 and 411 across five groups
        /// (Org, OrgDevices, OrgCloud, OrgRDS, OrgAzure), so the group cannot be derived from the
        /// page.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Org, "Organization", "active_users_read", PeerPermType.RoleAccessType, PeerPermContext.All)]
        ORGANIZATION_ACTIVE_USERS_READ = 346,
        [PeerPermAttribute(PeerPermGroup.OrgDevices, "Organization", "application_access_read", PeerPermType.RoleAccessType, PeerPermContext.All)]
        ORGANIZATION_APPLICATION_ACCESS_READ = 347,
        [PeerPermAttribute(PeerPermGroup.OrgCloud, "Organization", "cloud_folders_read", PeerPermType.RoleAccessType, PeerPermContext.All)]
        ORGANIZATION_CLOUD_FOLDERS_READ = 348,
        [PeerPermAttribute(PeerPermGroup.Org, "Organization", "user_roles_manage", PeerPermType.RoleAccessType, PeerPermContext.All)]
        ORGANIZATION_USER_ROLES_MANAGE = 349,
        /// <summary>
        /// use_rds_admin is the Bool member among the Organization-page entries.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.OrgRDS, "Organization", "use_rds_admin", PeerPermType.Bool, PeerPermContext.All)]
        ORGANIZATION_USE_RDS_ADMIN = 350,
        [PeerPermAttribute(PeerPermGroup.OrgAzure, "Organization", "azure_settings", PeerPermType.RoleAccessType, PeerPermContext.All)]
        ORG_AZURE_SETTINGS = 351,
        /// <summary>
        /// On the ActiveUsers page, 352, 353 and 356 are Bool grants and 406, 420 and 421 are
        /// RoleAccessType grants.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Org, "ActiveUsers", "view_connector_licenses", PeerPermType.Bool, PeerPermContext.All)]
        Org_ViewConnectorLicensesInActiveUsers = 352,
        [PeerPermAttribute(PeerPermGroup.Org, "ActiveUsers", "view_user_roles", PeerPermType.Bool, PeerPermContext.All)]
        Org_ViewUserRolesInActiveUsers = 353,
        /// <summary>
        /// The member name ends in View, but the entry is a whole-page RoleAccessType grant with an
        /// empty action.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Org, "OrganizationADSync", "", PeerPermType.RoleAccessType, PeerPermContext.All)]
        OrganizationADSyncView = 354,
        [PeerPermAttribute(PeerPermGroup.Org, "OrganizationUserRoleTemplate", "", PeerPermType.RoleAccessType, PeerPermContext.AdminOrReseller)]
        OrganizationUserRoleTemplate = 355,
        /// <summary>
        /// This ActiveUsers action is in the OrgDevices group, while its page neighbours are in
        /// Org.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.OrgDevices, "ActiveUsers", "device_app_management", PeerPermType.Bool, PeerPermContext.All)]
        OrganizationUsersDeviceAppManagement = 356,
        /// <summary>
        /// The member name differs from its page string, StorageSpaceVolumes.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Configuration, "StorageSpaceVolumes", "", PeerPermType.RoleAccessType, PeerPermContext.Admin)]
        PERM_STORAGE_SPACE_VOLUMES = 357,
        /// <summary>
        /// pending and result (359) are actions on the privileged access management page, each with
        /// All.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Documentation, "DocumentationPrivilegedAccessManagement", "pending", PeerPermType.RoleAccessType, PeerPermContext.All)]
        PamPending = 358,
        [PeerPermAttribute(PeerPermGroup.Documentation, "DocumentationPrivilegedAccessManagement", "result", PeerPermType.RoleAccessType, PeerPermContext.All)]
        PamResult = 359,
        /// <summary>
        /// user_requests_management and view_audit_logs_user_requests (361) join show_full_history
        /// (118) on PrivilegedAccessHistory.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Documentation, "PrivilegedAccessHistory", "user_requests_management", PeerPermType.RoleAccessType, PeerPermContext.All)]
        UserPamRequestsManagement = 360,
        [PeerPermAttribute(PeerPermGroup.Documentation, "PrivilegedAccessHistory", "view_audit_logs_user_requests", PeerPermType.RoleAccessType, PeerPermContext.All)]
        ViewAuditLogsUserRequests = 361,
        /// <summary>
        /// PeerPermissions is a whole-page Account grant with context All.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Account, "PeerPermissions", "", PeerPermType.RoleAccessType, PeerPermContext.All)]
        PeerPermissions = 362,
        [PeerPermAttribute(PeerPermGroup.Account, "PeerRoles", "assign_active_user_peers", PeerPermType.RoleAccessType, PeerPermContext.All)]
        Role_AssignActiveUserPeers = 363,
        /// <summary>
        /// ScheduledTasks is a different page string from SpaceScheduledTasks (13). ScheduledTask
        /// (387) adds the scheduled_task action here.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Account, "ScheduledTasks", "", PeerPermType.RoleAccessType, PeerPermContext.All)]
        ScheduledTasks = 364,
        /// <summary>
        /// The page RunningTasks has this single view action with All.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Account, "RunningTasks", "view", PeerPermType.RoleAccessType, PeerPermContext.All)]
        TasksRunningView = 365,
        /// <summary>
        /// The member name is written SecuritySChangeOrgPassword. Its strings are page Security and
        /// action change_org_password.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Org, "Security", "change_org_password", PeerPermType.RoleAccessType, PeerPermContext.All)]
        SecuritySChangeOrgPassword = 366,
        [PeerPermAttribute(PeerPermGroup.Org, "Security", "reset_org_password", PeerPermType.RoleAccessType, PeerPermContext.All)]
        SecuritySResetOrgPassword = 367,
        /// <summary>
        /// Server is a whole-page Bool grant limited to Admin, separate from the Servers page (34).
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Configuration, "Server", "", PeerPermType.Bool, PeerPermContext.Admin)]
        Server = 368,
        /// <summary>
        /// TenantAdminRelationships passes no context and shares no strings with the GDAP entries
        /// 63 and 170.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.OrgAzure, "TenantAdminRelationships", "", PeerPermType.RoleAccessType)]
        TenantAdminRelationships = 369,
        /// <summary>
        /// UserAccounts is a whole-page AdminAccount grant limited to AdminOrReseller.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.AdminAccount, "UserAccounts", "", PeerPermType.RoleAccessType, PeerPermContext.AdminOrReseller)]
        UserAccounts = 370,
        /// <summary>
        /// view_action_users is on the page UserRoles, separate from user_roles on UserTabs (322).
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Org, "UserRoles", "view_action_users", PeerPermType.RoleAccessType, PeerPermContext.All)]
        UserRoles_ViewActionUsers = 371,
        [PeerPermAttribute(PeerPermGroup.Account, "AutomationIntegration", "connector_management", PeerPermType.RoleAccessType)]
        User_AutomationConnectorManagement = 372,
        /// <summary>
        /// This is the only ConnectWise entry that passes no context.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.ConnectWise, "ConnectWise", "association_edition", PeerPermType.RoleAccessType)]
        User_ConnectWiseAssociationEdition = 373,
        /// <summary>
        /// The Users page carries the actions 374 to 376 with All in the Org group. The whole-page
        /// Users entry (384) is in AdminAccount, limited to Admin.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Org, "Users", "action_change_settings", PeerPermType.RoleAccessType, PeerPermContext.All)]
        Users_ActionChangeSettings = 374,
        [PeerPermAttribute(PeerPermGroup.Org, "Users", "action_display_and_enable_organization_private_folders", PeerPermType.RoleAccessType, PeerPermContext.All)]
        Users_ActionDisplayAndEnableOrganizationPrivateFolders = 375,
        [PeerPermAttribute(PeerPermGroup.Org, "Users", "action_set_signatures", PeerPermType.RoleAccessType, PeerPermContext.All)]
        Users_ActionSetSignatures = 376,
        /// <summary>
        /// The member named View is the view action on the MicrosoftOnline page in OrgOffice, with
        /// no context. view_tasks (389) and admin_portals (400) reuse that page with All.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.OrgOffice, "MicrosoftOnline", "view", PeerPermType.RoleAccessType)]
        View = 377,
        /// <summary>
        /// The member name stands as written. Its strings are page VoicePbx and action
        /// system_admin_read, limited to Admin.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Voice, "VoicePbx", "system_admin_read", PeerPermType.RoleAccessType, PeerPermContext.Admin)]
        Vo_PS_09_QW = 378,
        /// <summary>
        /// This is a whole-page Bool grant in OrgDevices limited to Admin.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.OrgDevices, "WindowsSecurityAndOrchestration", "", PeerPermType.Bool, PeerPermContext.Admin)]
        WindowsSecurityAndOrchestration = 379,
        /// <summary>
        /// create is a RoleAccessType action on DocumentationPasswords that passes no context.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Documentation, "DocumentationPasswords", "create", PeerPermType.RoleAccessType)]
        pwCreate = 380,
        /// <summary>
        /// The manage action on TwoFactorAuth passes no context, like the page grant (18).
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Account, "TwoFactorAuth", "manage", PeerPermType.RoleAccessType)]
        ManageTwoFactorAuth = 381,
        /// <summary>
        /// The action authorizer_settings_access differs from authorizer_settings (107), which is a
        /// ViewEdit grant, so the two are separate pairs.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Documentation, "SpaceExchangeServer", "authorizer_settings_access", PeerPermType.RoleAccessType)]
        AuthorizerSettings = 382,
        /// <summary>
        /// The account home page's widget grants: the administrator's home checks the first three, the
        /// reseller's home the next three and the customer's home ViewTasks to QuotaUpdated, each
        /// available to the account types that can open that home; the last three gate parts of the
        /// widgets that every home shows.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.AdminAccount, "UserCustomers", "accessible_to", PeerPermType.RoleAccessType, PeerPermContext.Admin)]
        AccessibleTo = 383,
        /// <summary>
        /// Users is a whole-page AdminAccount grant limited to Admin.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.AdminAccount, "Users", "", PeerPermType.RoleAccessType, PeerPermContext.Admin)]
        Users = 384,
        /// <summary>
        /// This is the whole-page ConnectWise grant, limited to Admin.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.ConnectWise, "ConnectWise", "", PeerPermType.RoleAccessType, PeerPermContext.Admin)]
        ConnectWiseControl = 385,
        /// <summary>
        /// The account action on UserCustomers is limited to AdminOrReseller, while accessible_to
        /// (383) is limited to Admin.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.AdminAccount, "UserCustomers", "account", PeerPermType.RoleAccessType, PeerPermContext.AdminOrReseller)]
        Account = 386,
        /// <summary>
        /// The action scheduled_task on the ScheduledTasks page is limited to AdminOrReseller.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Account, "ScheduledTasks", "scheduled_task", PeerPermType.RoleAccessType, PeerPermContext.AdminOrReseller)]
        ScheduledTask = 387,
        /// <summary>
        /// domain_space on UserSpaces is limited to AdminOrReseller.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Account, "UserSpaces", "domain_space", PeerPermType.RoleAccessType, PeerPermContext.AdminOrReseller)]
        DomainSpace = 388,
        /// <summary>
        /// view_tasks is on the MicrosoftOnline page with context All.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.OrgOffice, "MicrosoftOnline", "view_tasks", PeerPermType.RoleAccessType, PeerPermContext.All)]
        ViewTasks = 389,
        /// <summary>
        /// The fax action is on the SpaceVPS2016 page in HyperV, with context All.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.HyperV, "SpaceVPS2016", "fax", PeerPermType.RoleAccessType, PeerPermContext.All)]
        Fax = 390,
        /// <summary>
        /// domain_contacts_updated is on the SpaceDomains page in the Web group.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Web, "SpaceDomains", "domain_contacts_updated", PeerPermType.RoleAccessType, PeerPermContext.All)]
        DomainContactsUpdated = 391,
        /// <summary>
        /// hosted_hosting_spaces_created is on the UserSpaces page in the Account group.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Account, "UserSpaces", "hosted_hosting_spaces_created", PeerPermType.RoleAccessType, PeerPermContext.All)]
        HostedHostingSpacesCreated = 392,
        /// <summary>
        /// ftp_accounts_created is on the SpaceWebSites page, not on SpaceFtpAccounts (98).
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Web, "SpaceWebSites", "ftp_accounts_created", PeerPermType.RoleAccessType, PeerPermContext.All)]
        FTPAccountsCreated = 393,
        /// <summary>
        /// mssql_server_created is on the SpaceMsSqlServer page in Databases.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Databases, "SpaceMsSqlServer", "mssql_server_created", PeerPermType.RoleAccessType, PeerPermContext.All)]
        MSSQLServerCreated = 394,
        /// <summary>
        /// mysql_server_created and mariadb_server_created (396) are both on the SpaceMySQL page.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Databases, "SpaceMySQL", "mysql_server_created", PeerPermType.RoleAccessType, PeerPermContext.All)]
        MySQLServerCreated = 395,
        [PeerPermAttribute(PeerPermGroup.Databases, "SpaceMySQL", "mariadb_server_created", PeerPermType.RoleAccessType, PeerPermContext.All)]
        MariaDBServerCreated = 396,
        /// <summary>
        /// mssql_backups_location_created is on the SpaceMsSqlServer page.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Databases, "SpaceMsSqlServer", "mssql_backups_location_created", PeerPermType.RoleAccessType, PeerPermContext.All)]
        MSSQLBackupsLocationCreated = 397,
        /// <summary>
        /// rd_gateway_created is on the SpaceMailAccounts page in the Mail group.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Mail, "SpaceMailAccounts", "rd_gateway_created", PeerPermType.RoleAccessType, PeerPermContext.All)]
        RDGatewayCreated = 398,
        /// <summary>
        /// quota_updated is on the OrganizationsOnBoarding page in Org.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Org, "OrganizationsOnBoarding", "quota_updated", PeerPermType.RoleAccessType, PeerPermContext.All)]
        QuotaUpdated = 399,
        /// <summary>
        /// The admin_portals action is on the MicrosoftOnline page with context All.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.OrgOffice, "MicrosoftOnline", "admin_portals", PeerPermType.RoleAccessType, PeerPermContext.All)]
        OrgMicrosoftAdmPortals = 400,
        /// <summary>
        /// ServiceLevelsView (410) carries exactly the same attribute arguments as this entry.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Org, "ServiceLevels", "access", PeerPermType.RoleAccessType, PeerPermContext.All)]
        ServiceLevel_Access = 401,
        /// <summary>
        /// meta_read is another action on the Organization page in Org, with All.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Org, "Organization", "meta_read", PeerPermType.RoleAccessType, PeerPermContext.All)]
        ORGPG_METAREAD = 402,
        /// <summary>
        /// Named by the account's edit-details page: moving a customer to another reseller, and the DNS host
        /// credentials that the account's domains use.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.AdminAccount, "UserCustomers", "customer_networks", PeerPermType.RoleAccessType, PeerPermContext.AdminOrReseller)]
        CustomerNetworks = 403,
        /// <summary>
        /// connect_to_cpanel is an action on the Servers page (34), limited to Admin.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Configuration, "Servers", "connect_to_cpanel", PeerPermType.RoleAccessType, PeerPermContext.Admin)]
        ServerConnectToCpanel = 404,
        /// <summary>Named by the account home's status change of a customer (Perms.Users.ChangeUserStatus), which asks for Edit.</summary>
        [PeerPermAttribute(PeerPermGroup.AdminAccount, "UserCustomers", "change_user_status", PeerPermType.RoleAccessType, PeerPermContext.AdminOrReseller)]
        UserChangeStatus = 405,
        /// <summary>
        /// Named by the organization's users list: editing a user, sending the organization's reports, and the columns
        /// it shows. EoMailboxesView, Office365ServicesView, ServiceLevelsView and UserRolesView are the grants of those
        /// pages (eo_mailboxes, organization_o365_licenses, ServiceLevels access, user_roles_manage) under the list's names.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Org, "ActiveUsers", "edit_user", PeerPermType.RoleAccessType, PeerPermContext.All)]
        UsersEditUser = 406,
        /// <summary>
        /// send_organization_reports is on the Reports page in Org with All.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Org, "Reports", "send_organization_reports", PeerPermType.RoleAccessType, PeerPermContext.All)]
        ReportsSendOrganizationReports = 407,
        /// <summary>
        /// This page-and-action pair matches SpaceExchangeServerEoMailboxes (191). This entry
        /// passes context All while 191 passes none.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.OrgExchOnline, "SpaceExchangeServer", "eo_mailboxes", PeerPermType.RoleAccessType, PeerPermContext.All)]
        EoMailboxesView = 408,
        /// <summary>
        /// This pair matches SpaceExchangeServerOrganizationO365Licenses (172) in the same group.
        /// Only the context, All here, differs.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.OrgOffice, "SpaceExchangeServer", "organization_o365_licenses", PeerPermType.RoleAccessType, PeerPermContext.All)]
        Office365ServicesView = 409,
        /// <summary>
        /// Every attribute argument matches ServiceLevel_Access (401). Only the member name and
        /// value differ, so reading attributes cannot tell the two apart.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Org, "ServiceLevels", "access", PeerPermType.RoleAccessType, PeerPermContext.All)]
        ServiceLevelsView = 410,
        /// <summary>
        /// Every attribute argument matches ORGANIZATION_USER_ROLES_MANAGE (349). Only the name and
        /// value separate them.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Org, "Organization", "user_roles_manage", PeerPermType.RoleAccessType, PeerPermContext.All)]
        UserRolesView = 411,
        /// <summary>
        /// Named by the subscriptions pages: writing off a customer's balance (the billing admin menu, full access),
        /// removing a subscription's Azure entitlements (the Azure subscriptions and cloud agreement entitlements
        /// pages), and recording offline payments (the grants of subscriptions_offline_payment, rowOfflineMode and
        /// rowCommentPayment under that page's names).
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Subscriptions, "Ecommerce", "billing_admin_menu", PeerPermType.RoleAccessType, PeerPermContext.AdminOrReseller)]
        BRILALINBilling_BillingAdminMenu = 412,
        /// <summary>
        /// Every attribute argument matches OrganizationsAzureAzureSubscriptionsIndex (168),
        /// including the leading slash and the missing context.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.OrgAzure, "organizations", "/azure/azure-subscriptions/index", PeerPermType.RoleAccessType)]
        ViewAzureSubscriptions = 413,
        /// <summary>
        /// CloudAgreementEntitlements is a whole-page OrgAzure grant that passes no context.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.OrgAzure, "CloudAgreementEntitlements", "", PeerPermType.RoleAccessType)]
        ViewCloudAgreementEntitlements = 414,
        /// <summary>
        /// This pair matches EcommerceSubscriptionsOfflinePayment (269), with AdminOrReseller where
        /// 269 passes no context.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Subscriptions, "Ecommerce", "subscriptions_offline_payment", PeerPermType.Bool, PeerPermContext.AdminOrReseller)]
        OfflinePayment_Enable = 415,
        /// <summary>
        /// Every argument matches EcommerceRowOfflineMode (270), including the Admin limit.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Subscriptions, "Ecommerce", "rowOfflineMode", PeerPermType.Bool, PeerPermContext.Admin)]
        OfflinePayment_OfflineMode = 416,
        /// <summary>
        /// This pair matches EcommerceRowCommentPayment (268), with All where 268 passes no
        /// context.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Subscriptions, "Ecommerce", "rowCommentPayment", PeerPermType.Bool, PeerPermContext.All)]
        OfflinePayment_Comment = 417,
        /// <summary>Named by the device settings' cloud update summary: either grant lets it load the update figures.</summary>
        [PeerPermAttribute(PeerPermGroup.OrgDevices, "Devices", "update_general_settings", PeerPermType.RoleAccessType, PeerPermContext.AdminOrReseller)]
        OrganizationsUpdateOrganizationDeviceGeneralSettings = 418,
        /// <summary>
        /// update_general_settings (418) and update_timezone_settings are separate members, each
        /// limited to AdminOrReseller.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.OrgDevices, "Devices", "update_timezone_settings", PeerPermType.RoleAccessType, PeerPermContext.AdminOrReseller)]
        OrganizationsUpdateOrganizationDeviceTimezoneSettings = 419,
        /// <summary>Named by the user detail and peer panels of the organization's users: the peers shown beside a user.</summary>
        [PeerPermAttribute(PeerPermGroup.Org, "ActiveUsers", "integrate_phone_system", PeerPermType.RoleAccessType, PeerPermContext.All)]
        IntegratePhoneSystem = 420,
        /// <summary>
        /// The member name is written o365Peer. Its action o365_peer is on the ActiveUsers page
        /// with All.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Org, "ActiveUsers", "o365_peer", PeerPermType.RoleAccessType, PeerPermContext.All)]
        o365Peer = 421,
        /// <summary>Named by the web sites list: a peer edits a site's settings only with Edit on it.</summary>
        [PeerPermAttribute(PeerPermGroup.Web, "SpaceWebSites", "enable_auto_apply_edit_website_changes", PeerPermType.RoleAccessType, PeerPermContext.All)]
        WEB_EnableAutoApplyEditWebsiteChanges = 422,
        /// <summary>Named by the device applications' actions: Update on the device app groups adds applications to a group.</summary>
        [PeerPermAttribute(PeerPermGroup.Configuration, "DeviceAppGroups", "", PeerPermType.RoleAccessType, PeerPermContext.Admin)]
        DeviceAppGroups = 423,
        /// <summary>Named by the RDS collection editor's access (RdsCollectionEditAccess): sessions and the organization's users and groups offered, messages and shadowing, server power and the user experience tab, custom applications, setup instructions.</summary>
        [PeerPermAttribute(PeerPermGroup.OrgRDS, "SpaceExchangeServer", "rds_session_list", PeerPermType.RoleAccessType, PeerPermContext.All)]
        SESSION_LIST = 440,
        /// <summary>
        /// The RDS actions 440 to 445 all pass All except rds_machine_restart (442).
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.OrgRDS, "SpaceExchangeServer", "rds_message_send", PeerPermType.RoleAccessType, PeerPermContext.All)]
        MESSAGE_SEND = 441,
        /// <summary>
        /// This is the one RDS action here limited to AdminOrReseller.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.OrgRDS, "SpaceExchangeServer", "rds_machine_restart", PeerPermType.RoleAccessType, PeerPermContext.AdminOrReseller)]
        MACHINE_RESTART = 442,
        /// <summary>
        /// rds_machine_list is separate from the rds_servers action (220).
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.OrgRDS, "SpaceExchangeServer", "rds_machine_list", PeerPermType.RoleAccessType, PeerPermContext.All)]
        MACHINE_LIST = 443,
        /// <summary>
        /// rds_usergroup_user_show is an Org-level RDS action with All.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.OrgRDS, "SpaceExchangeServer", "rds_usergroup_user_show", PeerPermType.RoleAccessType, PeerPermContext.All)]
        USERGROUP_USER_SHOW = 444,
        /// <summary>
        /// The action string is carried verbatim with its rds_ prefix.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.OrgRDS, "SpaceExchangeServer", "rds_user_profile_sharefolder_user_close", PeerPermType.RoleAccessType, PeerPermContext.All)]
        USER_PROFILE_SHAREFOLDER_USER_CLOSE = 445,
        /// <summary>
        /// Named by the comments panel (the space statistics page's notes tab): reading, adding and deleting the
        /// item's comments; and by the organization's domain names page: the Entra domain services domain it marks.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Account, "Note", "comments", PeerPermType.RoleAccessType, PeerPermContext.All)]
        Comments = 446,
        /// <summary>
        /// manage on OrganizationsAzureDomainService adds to the whole-page grant (171) with
        /// context All.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.OrgAzure, "OrganizationsAzureDomainService", "manage", PeerPermType.RoleAccessType, PeerPermContext.All)]
        AzureAdDomainServices_Manage = 447,
        /// <summary>
        /// Named by the user's general settings form, which shows a user's migration options (the destination account
        /// in the organization's migration) only with the grant four places after the bulk Exchange settings
        /// (SpaceExchange_BulkExchangeSettings + 4); 431 to 433 are left free for that block.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Org, "SpaceExchangeServer", "bulk_exchange_settings", PeerPermType.RoleAccessType)]
        SpaceExchange_BulkExchangeSettings = 430,
        /// <summary>
        /// Value 434 is exactly SpaceExchange_BulkExchangeSettings (430) + 4, so changing either
        /// number without the other breaks that offset. This entry passes All, while 430 passes no
        /// context.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Org, "SpaceExchangeServer", "user_migration", PeerPermType.RoleAccessType, PeerPermContext.All)]
        SpaceExchange_UserMigration = 434,
        /// <summary>Named by the web site edit page: a peer edits a site with Read and Write on it, and deletes it with Delete and Execute too.</summary>
        [PeerPermAttribute(PeerPermGroup.Web, "SpaceWebSites", "stop_start_restart_edit_delete", PeerPermType.RoleAccessType, PeerPermContext.All)]
        Websites_StopStartRestart_EditDelete = 448,
        /// <summary>
        /// Named by the subscription details tab, which offers each action with Read on it: the same switches of the
        /// "Ecommerce" page as the EcommerceSubscriptions* entries above (undoing a pending cancellation goes with the
        /// cancel switch).
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Subscriptions, "Ecommerce", "subscriptions_change_term", PeerPermType.Bool, PeerPermContext.All)]
        EcommerceSubscriptionPriceChange = 449,
        /// <summary>
        /// Every argument matches EcommerceSubscriptionsAdjust (263).
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Subscriptions, "Ecommerce", "subscriptions_adjust", PeerPermType.Bool, PeerPermContext.Admin)]
        EcommerceSubscriptionAdjust = 450,
        /// <summary>
        /// This matches subscriptions_cancel (264) but passes context All.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Subscriptions, "Ecommerce", "subscriptions_cancel", PeerPermType.Bool, PeerPermContext.All)]
        EcommerceSubscriptionCancellation = 451,
        /// <summary>
        /// Every argument matches EcommerceSubscriptionCancellation (451). Only the value separates
        /// them.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Subscriptions, "Ecommerce", "subscriptions_cancel", PeerPermType.Bool, PeerPermContext.All)]
        EcommerceSubscriptionCancellationDiscard = 452,
        /// <summary>
        /// Every argument matches EcommerceSubscriptionsRefund (272).
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Subscriptions, "Ecommerce", "subscriptions_refund", PeerPermType.Bool, PeerPermContext.Admin)]
        EcommerceSubscriptionBalanceProcess = 453,
        /// <summary>
        /// This is the third member on subscriptions_offline_payment, after 269 and 415, and here
        /// it carries context All.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Subscriptions, "Ecommerce", "subscriptions_offline_payment", PeerPermType.Bool, PeerPermContext.All)]
        EcommerceOfflinePayment = 454,
        /// <summary>
        /// This matches subscriptions_reactivate (271), with context All instead of no context.
        /// </summary>
        [PeerPermAttribute(PeerPermGroup.Subscriptions, "Ecommerce", "subscriptions_reactivate", PeerPermType.Bool, PeerPermContext.All)]
        EcommerceSubscriptionReactivation = 455,
    }
}
