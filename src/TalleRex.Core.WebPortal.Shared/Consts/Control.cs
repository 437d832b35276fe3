/*
 * Defines a fixed catalogue of portal pages as static readonly Control instances. Each one is
 * built from three string literals: a page group, an action and an address, with the address
 * stored exactly as written. The private constructor chains to another constructor of the class
 * and passes it PageOfUrl(url) and ViewOfUrl(url). Arguments in a constructor initializer cannot
 * use this, so those two helpers are static. Three static dictionaries keyed by string are
 * declared midway through the list, so field initializers run on both sides of them. The addresses
 * break a plain naming pattern in many places, through case, underscores, plurals, extra segments
 * and unrelated prefixes.
 */
using System.Collections.Generic;
using TalleRex.Core.WebPortal.Shared.Common;

namespace TalleRex.Core.WebPortal.Shared.Consts;
public partial class Control : NamedConstBase
{
    /// <summary>
    /// Arguments are, in order, page group, action and address. The address does not always follow
    /// from the other two: here the group is "Index" and the action "HomeIndex", yet the address is
    /// "home/index". Read the address from this field rather than rebuilding it from the names.
    /// </summary>
    public static readonly Control Home_Index = new Control("Index", "HomeIndex", "home/index");
    /// <summary>
    /// The action here is "UserTasksIndex", not the plain "Index" used by most groups for their
    /// first page, yet the address still ends in "/index". Code that picks a group's index page by
    /// matching the action "Index" would pass over this entry, while a test on the "/index" suffix
    /// of the address would find it.
    /// </summary>
    public static readonly Control UserTasks_Index = new Control("UserTasks", "UserTasksIndex", "usertasks/index");
    /// <summary>
    /// The field name is singular, UserTask_Details, while the group string is the plural
    /// "UserTasks". The address prefix "usertasks/" is shared with the entry above, so the two
    /// pages of this group differ only in the segment after the slash.
    /// </summary>
    public static readonly Control UserTask_Details = new Control("UserTasks", "UserTaskDetails", "usertasks/details");
    /// <summary>
    /// In most entries the address is the group and the action, lowercased and joined by a slash.
    /// For example, "ScheduledTasks" and "Edit" give "scheduledtasks/edit". The exceptions below
    /// are the reason that rule is never applied in code.
    /// </summary>
    public static readonly Control ScheduledTasks_Index = new Control("ScheduledTasks", "Index", "scheduledtasks/index");
    /// <summary>
    /// This entry and the index entry above repeat the same group literal and differ only in the
    /// action and the last address segment. The two entries carry the same group value only as long
    /// as both copies of "ScheduledTasks" are spelled identically.
    /// </summary>
    public static readonly Control ScheduledTasks_Edit = new Control("ScheduledTasks", "Edit", "scheduledtasks/edit");
    /// <summary>
    /// Target-typed new builds the same Control as the explicit form used elsewhere.
    /// </summary>
    public static readonly Control NotificationGroups_Index = new("NotificationGroups", "Index", "notificationgroups/index");
    /// <summary>
    /// Create differs from the Index entry only in its action and in the final address segment
    /// "create". The lowercased prefix "notificationgroups/" stays the same across the block.
    /// </summary>
    public static readonly Control NotificationGroups_Create = new("NotificationGroups", "Create", "notificationgroups/create");
    public static readonly Control NotificationGroups_Edit = new("NotificationGroups", "Edit", "notificationgroups/edit");
    /// <summary>
    /// The action "ScheduledTasks" is the same word as the group of the ScheduledTasks entries
    /// above. Group and action are separate arguments, so one word may appear in either position.
    /// The addresses "notificationgroups/scheduledtasks" and "scheduledtasks/index" keep the two
    /// pages apart.
    /// </summary>
    public static readonly Control NotificationGroups_ScheduledTasks = new("NotificationGroups", "ScheduledTasks", "notificationgroups/scheduledtasks");
    /// <summary>
    /// The action "Devices" also appears under the group SpaceExchangeServer further down. Action
    /// strings are not unique across the class, so only the pairing with a group, or the full
    /// address, singles out one page.
    /// </summary>
    public static readonly Control NotificationGroups_Devices = new("NotificationGroups", "Devices", "notificationgroups/devices");
    /// <summary>
    /// The address segment "loggedinuserdetails" differs from the group name "LoggedUserDetails". A
    /// lookup by group name and a lookup by address therefore cannot be swapped by case folding
    /// alone.
    /// </summary>
    public static readonly Control LoggedUserDetails_Index = new Control("LoggedUserDetails", "Index", "loggedinuserdetails/index");
    public static readonly Control UserDetailsHome_EditDetails = new Control("UserDetailsHome", "EditDetails", "userdetailshome/editdetails");
    public static readonly Control UserDetailsHome_ChangePassword = new Control("UserDetailsHome", "ChangePassword", "userdetailshome/changepassword");
    /// <summary>
    /// Delete is an action in several groups: UserDetailsHome, SpaceHome and UserSpaces. The
    /// address prefix differs in each, for example "userdetailshome/delete" against
    /// "spacehome/delete".
    /// </summary>
    public static readonly Control UserDetailsHome_Delete = new Control("UserDetailsHome", "Delete", "userdetailshome/delete");
    /// <summary>
    /// The action "SummaryLetter" recurs under SpaceHome just below. Telling the two apart takes
    /// the group or the address prefix, "userdetailshome/" versus "spacehome/".
    /// </summary>
    public static readonly Control UserDetailsHome_SummaryLetter = new Control("UserDetailsHome", "SummaryLetter", "userdetailshome/summaryletter");
    /// <summary>
    /// The group "UserCustomersHome" is a different string from "UserCustomers" further down. A
    /// prefix test on "usercustomers" matches both "usercustomershome/createuser" and
    /// "usercustomers/index". Testing for "usercustomers/", with the slash, matches only the
    /// latter.
    /// </summary>
    public static readonly Control UserCustomersHome_CreateUser = new Control("UserCustomersHome", "CreateUser", "usercustomershome/createuser");
    /// <summary>
    /// The SpaceHome entries are split. SummaryLetter, Delete and EditDetails sit here, while
    /// SpaceHome_Index comes later, after the UserSpaces entries. Finding all pages of a group
    /// means scanning the whole list, not one block.
    /// </summary>
    public static readonly Control SpaceHome_SummaryLetter = new Control("SpaceHome", "SummaryLetter", "spacehome/summaryletter");
    public static readonly Control SpaceHome_Delete = new Control("SpaceHome", "Delete", "spacehome/delete");
    public static readonly Control SpaceHome_EditDetails = new Control("SpaceHome", "EditDetails", "spacehome/editdetails");
    /// <summary>
    /// The first SpaceSettings entry uses the action "EditSettings", so its address ends in
    /// "/editsettings" and not in "/index".
    /// </summary>
    public static readonly Control SpaceSettings_EditSettings = new Control("SpaceSettings", "EditSettings", "spacesettings/editsettings");
    /// <summary>
    /// In the action "EditGlobalDns" the capitals mark word breaks, and the address lowercases them
    /// all into "editglobaldns". The case of the action cannot be recovered from the address.
    /// </summary>
    public static readonly Control SpaceSettings_EditGlobalDns = new Control("SpaceSettings", "EditGlobalDns", "spacesettings/editglobaldns");
    /// <summary>
    /// Backup, Restore and Import here reuse action names that the UserSpaces group also uses
    /// further down. The address prefix is what tells "spacetools/backup" apart from
    /// "userspaces/backup".
    /// </summary>
    public static readonly Control SpaceTools_Backup = new Control("SpaceTools", "Backup", "spacetools/backup");
    public static readonly Control SpaceTools_Restore = new Control("SpaceTools", "Restore", "spacetools/restore");
    public static readonly Control SpaceTools_Import = new Control("SpaceTools", "Import", "spacetools/import");
    /// <summary>
    /// A long action is lowercased whole into a single address segment with no separators inserted:
    /// "SendCustomersQuotasReport" becomes "sendcustomersquotasreport".
    /// </summary>
    public static readonly Control SpaceTools_SendCustomersQuotasReport = new Control("SpaceTools", "SendCustomersQuotasReport", "spacetools/sendcustomersquotasreport");
    public static readonly Control SpaceQuotas_ViewQuotas = new Control("SpaceQuotas", "ViewQuotas", "spacequotas/viewquotas");
    /// <summary>
    /// SpaceAddons_Edit is declared before SpaceAddons_Index, which appears further down.
    /// Declaration order within a group has no bearing on the strings. It only fixes the order in
    /// which the static initializers run.
    /// </summary>
    public static readonly Control SpaceAddons_Edit = new Control("SpaceAddons", "Edit", "spaceaddons/edit");
    /// <summary>
    /// UserCustomers uses the action "Create", while the related UserCustomersHome group above uses
    /// "CreateUser". The action wording is chosen per group.
    /// </summary>
    public static readonly Control UserCustomers_Index = new Control("UserCustomers", "Index", "usercustomers/index");
    public static readonly Control UserCustomers_Create = new Control("UserCustomers", "Create", "usercustomers/create");
    /// <summary>
    /// UserSpaces has six actions, from Index to Delete, all under the prefix "userspaces/". Its
    /// Backup, Restore and Import overlap with the actions of SpaceTools.
    /// </summary>
    public static readonly Control UserSpaces_Index = new Control("UserSpaces", "Index", "userspaces/index");
    /// <summary>
    /// The action "CreateSpace" includes the object's name, unlike the bare "Create" used by
    /// UserCustomers, so the address becomes "userspaces/createspace".
    /// </summary>
    public static readonly Control UserSpaces_CreateSpace = new Control("UserSpaces", "CreateSpace", "userspaces/createspace");
    public static readonly Control UserSpaces_Import = new Control("UserSpaces", "Import", "userspaces/import");
    public static readonly Control UserSpaces_Restore = new Control("UserSpaces", "Restore", "userspaces/restore");
    public static readonly Control UserSpaces_Backup = new Control("UserSpaces", "Backup", "userspaces/backup");
    public static readonly Control UserSpaces_Delete = new Control("UserSpaces", "Delete", "userspaces/delete");
    /// <summary>
    /// This index page of SpaceHome sits apart from the other SpaceHome entries. Because static
    /// initializers follow declaration order, it is built after UserSpaces_Delete and before
    /// OverusageReport_Index.
    /// </summary>
    public static readonly Control SpaceHome_Index = new Control("SpaceHome", "Index", "spacehome/index");
    /// <summary>
    /// The address "overusagereport/index" is the group lowercased plus "/index", which is the
    /// common rule at work.
    /// </summary>
    public static readonly Control OverusageReport_Index = new Control("OverusageReport", "Index", "overusagereport/index");
    public static readonly Control SpaceAddons_Index = new Control("SpaceAddons", "Index", "spaceaddons/index");
    /// <summary>
    /// HostingPlans and HostingAddons below use the same four actions: Index, Edit, Add and
    /// InheritedPlans. Their addresses differ only in the prefix, "hostingplans/" versus
    /// "hostingaddons/".
    /// </summary>
    public static readonly Control HostingPlans_Index = new Control("HostingPlans", "Index", "hostingplans/index");
    public static readonly Control HostingPlans_Edit = new Control("HostingPlans", "Edit", "hostingplans/edit");
    public static readonly Control HostingPlans_Add = new Control("HostingPlans", "Add", "hostingplans/add");
    public static readonly Control HostingPlans_InheritedPlans = new Control("HostingPlans", "InheritedPlans", "hostingplans/inheritedplans");
    public static readonly Control HostingAddons_Index = new Control("HostingAddons", "Index", "hostingaddons/index");
    public static readonly Control HostingAddons_Edit = new Control("HostingAddons", "Edit", "hostingaddons/edit");
    public static readonly Control HostingAddons_Add = new Control("HostingAddons", "Add", "hostingaddons/add");
    /// <summary>
    /// Under HostingAddons the action is still "InheritedPlans", so the address reads
    /// "hostingaddons/inheritedplans". The action string does not follow the group's subject.
    /// </summary>
    public static readonly Control HostingAddons_InheritedPlans = new Control("HostingAddons", "InheritedPlans", "hostingaddons/inheritedplans");
    /// <summary>
    /// PeerRoles declares Edit before Create, while NotificationGroups declares Create first. No
    /// fixed order of actions within a group is kept.
    /// </summary>
    public static readonly Control PeerRoles_Index = new Control("PeerRoles", "Index", "peerroles/index");
    public static readonly Control PeerRoles_Edit = new Control("PeerRoles", "Edit", "peerroles/edit");
    public static readonly Control PeerRoles_Create = new Control("PeerRoles", "Create", "peerroles/create");
    /// <summary>
    /// The field names use a double underscore ("UserPeers_Admin"), but the group is
    /// "UserPeersAdmin" with no separator. Field names are not group names.
    /// </summary>
    public static readonly Control UserPeers_Admin_Index = new Control("UserPeersAdmin", "Index", "userpeersadmin/index");
    /// <summary>
    /// UserPeersAdmin repeats most actions of UserPeers below: Index, Create, Edit, Locations and
    /// ResetPassword. Only the group and the address prefix separate, for example,
    /// "userpeersadmin/edit" from "userpeers/edit".
    /// </summary>
    public static readonly Control UserPeers_Admin_Create = new Control("UserPeersAdmin", "Create", "userpeersadmin/create");
    public static readonly Control UserPeers_Admin_Edit = new Control("UserPeersAdmin", "Edit", "userpeersadmin/edit");
    /// <summary>
    /// The action "Locations" lowercases to "locations" here and under UserPeers. The same word is
    /// also an action of SpaceExchangeServer, with yet another prefix.
    /// </summary>
    public static readonly Control UserPeers_Admin_Locations = new Control("UserPeersAdmin", "Locations", "userpeersadmin/locations");
    public static readonly Control UserPeers_Admin_ResetPassword = new Control("UserPeersAdmin", "ResetPassword", "userpeersadmin/resetpassword");
    /// <summary>
    /// A prefix test on "userpeers" matches both "userpeers/index" and "userpeersadmin/index",
    /// because the admin group's address begins with the same letters. Including the slash, as in
    /// "userpeers/", separates them.
    /// </summary>
    public static readonly Control UserPeers_Index = new Control("UserPeers", "Index", "userpeers/index");
    public static readonly Control UserPeers_Create = new Control("UserPeers", "Create", "userpeers/create");
    public static readonly Control UserPeers_Edit = new Control("UserPeers", "Edit", "userpeers/edit");
    public static readonly Control UserPeers_Locations = new Control("UserPeers", "Locations", "userpeers/locations");
    public static readonly Control UserPeers_ResetPassword = new Control("UserPeers", "ResetPassword", "userpeers/resetpassword");
    /// <summary>
    /// SelfAssess exists under UserPeers and has no counterpart among the UserPeersAdmin entries
    /// above. A related action, "SkillsetSelfAssess", appears under UserAccountPolicySettings with
    /// a different address.
    /// </summary>
    public static readonly Control UserPeers_SelfAssess = new Control("UserPeers", "SelfAssess", "userpeers/selfassess");
    /// <summary>
    /// PeersInvitations and PeersInvitationsAdmin split the same way as UserPeers and
    /// UserPeersAdmin. The field name sets "Admin" off with an underscore, while the group string
    /// joins it on.
    /// </summary>
    public static readonly Control PeersInvitations_Index = new Control("PeersInvitations", "Index", "peersinvitations/index");
    public static readonly Control PeersInvitations_Admin_Index = new Control("PeersInvitationsAdmin", "Index", "peersinvitationsadmin/index");
    /// <summary>
    /// UsersInvitations begins with the plural "Users", while the peer groups above begin with
    /// "UserPeers". The address "usersinvitations/index" keeps the plural.
    /// </summary>
    public static readonly Control UsersInvitations_Index = new Control("UsersInvitations", "Index", "usersinvitations/index");
    /// <summary>
    /// CustomerEmailSecurityRoutes and the EmailSecurityRoutes group declared much later share the
    /// actions Index, Create and Edit. The address "customeremailsecurityroutes/index" ends with
    /// "emailsecurityroutes/index", so a suffix test on the latter matches both pages.
    /// </summary>
    public static readonly Control CustomerEmailSecurityRoutes_Index = new Control("CustomerEmailSecurityRoutes", "Index", "customeremailsecurityroutes/index");
    public static readonly Control CustomerEmailSecurityRoutes_Create = new Control("CustomerEmailSecurityRoutes", "Create", "customeremailsecurityroutes/create");
    public static readonly Control CustomerEmailSecurityRoutes_Edit = new Control("CustomerEmailSecurityRoutes", "Edit", "customeremailsecurityroutes/edit");
    public static readonly Control Telrivan_Index = new Control("Telrivan", "Index", "telrivan/index");
    /// <summary>
    /// A test such as StartsWith("auditlog") matches both "auditlog/index" and
    /// "auditlogarchive/index" on the next line. Including the slash, as in "auditlog/", matches
    /// only this entry.
    /// </summary>
    public static readonly Control AuditLog_Index = new Control("AuditLog", "Index", "auditlog/index");
    public static readonly Control AuditLogArchive_Index = new Control("AuditLogArchive", "Index", "auditlogarchive/index");
    public static readonly Control TwoFactorAuth_Index = new Control("TwoFactorAuth", "Index", "twofactorauth/index");
    /// <summary>
    /// CheckIn's first page uses the action "Current", so its address is "checkin/current" and not
    /// "checkin/index". A search for a group's index page by the "/index" suffix finds neither
    /// CheckIn entry.
    /// </summary>
    public static readonly Control CheckIn_Current = new Control("CheckIn", "Current", "checkin/current");
    public static readonly Control CheckIn_Edit = new Control("CheckIn", "Edit", "checkin/edit");
    /// <summary>
    /// Login and Logout share the group "Login" and differ only by action and address. Code that
    /// picks a page by group alone cannot tell them apart.
    /// </summary>
    public static readonly Control Login = new Control("Login", "Login", "login/index");
    /// <summary>
    /// Logout's address "login/logout" shares the "login/" prefix with the Login entry. That
    /// entry's address ends in "/index" even though its action is "Login", so comparing the action
    /// against the last address segment fails for it.
    /// </summary>
    public static readonly Control Logout = new Control("Login", "Logout", "login/logout");
    /// <summary>
    /// The field name PasswordReset has no underscore, and its two halves map to the group
    /// "Password" and the action "Reset". The address "password/reset" is those two, lowercased and
    /// joined.
    /// </summary>
    public static readonly Control PasswordReset = new Control("Password", "Reset", "password/reset");


    /// <summary>
    /// Action segment that many addresses end with, for example "usertasks/index".
    /// </summary>
    public const string Default = "index";
    /// <summary>
    /// Static field initializers run in declaration order, so every Control declared above this
    /// line is constructed before these three dictionaries are assigned.
    /// </summary>
    static readonly Dictionary<string, Control> ByUrl = new();
    /// <summary>
    /// All three dictionaries are created with new() and no comparer, so they use the default
    /// string equality, which is ordinal and case-sensitive: "SpaceHome" and "spacehome" are
    /// distinct keys. Here each value is a List&lt;Control&gt;, so one key can stand for several
    /// pages, and a List also accepts the same Control twice.
    /// </summary>
    static readonly Dictionary<string, List<Control>> ByPageName = new();
    /// <summary>
    /// Each key here holds one Control, not a list. With Dictionary, Add on a key already present
    /// throws ArgumentException, while assignment through the indexer keeps the last value written.
    /// </summary>
    static readonly Dictionary<string, Control> DefaultByPageName = new();

    /// <summary>
    /// This is an instance field and is private, since no access modifier is given. As a bool it
    /// starts as false on every new Control until a member of the class assigns it.
    /// </summary>
    bool _isAccessSpecified;
    /// <summary>
    /// Starts as null on each instance. It is not readonly, so it can change after construction,
    /// but only from inside the class.
    /// </summary>
    string _blazorUrl;
    /// <summary>
    /// Also null until assigned. Being per instance, it lets each Control hold its own value,
    /// unlike the three static dictionaries above, which the whole class shares.
    /// </summary>
    string _lookupKey;

    /// <summary>
    /// The constructor is private, so the set of pages is closed. A new page is added only by
    /// declaring another static field inside this class.
    /// </summary>
    private Control(string name, string value, string url) : this(PageOfUrl(url), ViewOfUrl(url))
    {
    }

    /// <summary>
    /// Fields from here down are still static initializers of this class. They run after the
    /// dictionaries above are assigned, because they come later in declaration order.
    /// </summary>
    public static readonly Control CloudFoldersDashboard_Index = new Control("CloudFoldersDashboard", "Index", "cloudfoldersdashboard/index");
    /// <summary>
    /// DiskspaceReport entries appear in three places: Index here, Edit a little further down, and
    /// Customer and CustomerEdit much later. All share the prefix "diskspacereport/".
    /// </summary>
    public static readonly Control DiskspaceReport_Index = new Control("DiskspaceReport", "Index", "diskspacereport/index");
    /// <summary>
    /// BandwidthReport matches DiskspaceReport entry for entry: Index, Edit, Customer and
    /// CustomerEdit, each under the prefix "bandwidthreport/".
    /// </summary>
    public static readonly Control BandwidthReport_Index = new Control("BandwidthReport", "Index", "bandwidthreport/index");
    /// <summary>
    /// "AzureBackupReport" is a group here, and the same word is also an action of
    /// SpaceExchangeServer further down. One word can therefore name a group in one entry and an
    /// action in another.
    /// </summary>
    public static readonly Control AzureBackupReport_Index = new Control("AzureBackupReport", "Index", "azurebackupreport/index");
    /// <summary>
    /// Event is the group's second page, and its address "azurebackupreport/event" does not end in
    /// "/index".
    /// </summary>
    public static readonly Control AzureBackupReport_Event = new Control("AzureBackupReport", "Event", "azurebackupreport/event");
    public static readonly Control BalanceReport_Index = new Control("BalanceReport", "Index", "balancereport/index");
    public static readonly Control AzureReport_Index = new Control("AzureReport", "Index", "azurereport/index");
    public static readonly Control RiskyUsersReport_Index = new Control("RiskyUsersReport", "Index", "riskyusersreport/index");
    /// <summary>
    /// VeeamBackupReport has the same shape as AzureBackupReport, an Index page and an Event page.
    /// SpaceExchangeServer later has the actions "VeeamBackupReport" and "VeeamBackupReportEvent",
    /// whose addresses begin with "spaceexchangeserver/".
    /// </summary>
    public static readonly Control VeeamBackupReport_Index = new Control("VeeamBackupReport", "Index", "veeambackupreport/index");
    public static readonly Control VeeamBackupReport_Event = new Control("VeeamBackupReport", "Event", "veeambackupreport/event");
    public static readonly Control DiskspaceReport_Edit = new Control("DiskspaceReport", "Edit", "diskspacereport/edit");
    public static readonly Control BandwidthReport_Edit = new Control("BandwidthReport", "Edit", "bandwidthreport/edit");
    /// <summary>
    /// AzureDashboard's entry uses the action "ConsumptionReport". A separate group,
    /// AzureAppDashboard, appears much later with its own "/index" page.
    /// </summary>
    public static readonly Control AzureDashboard_ConsumptionReport = new Control("AzureDashboard", "ConsumptionReport", "azuredashboard/consumptionreport");
    /// <summary>
    /// This address is fully lowercased, "windowsupdatedashboard/index". The SpaceExchangeServer
    /// action "WindowsUpdateDashboard" maps to "spaceexchangeserver/windowsupdateDashboard" with a
    /// capital D, so the two spellings differ in more than their prefix.
    /// </summary>
    public static readonly Control WindowsUpdateDashboard_Index = new Control("WindowsUpdateDashboard", "Index", "windowsupdatedashboard/index");
    /// <summary>
    /// This address is also all lower case, "dexdashboard/index", while the SpaceExchangeServer
    /// action "DexDashboard" maps to "spaceexchangeserver/dexDashboard".
    /// </summary>
    public static readonly Control DexDashboard_Index = new Control("DexDashboard", "Index", "dexdashboard/index");
    /// <summary>
    /// SpaceMsSqlServer, SpaceMsSqlServerUsers, SpaceMsSqlServerLinux and
    /// SpaceMsSqlServerLinuxUsers are four separate groups. StartsWith("spacemssqlserver") matches
    /// addresses of all four, while "spacemssqlserver/" with the slash matches only this group.
    /// </summary>
    public static readonly Control SpaceMsSqlServer_Index = new Control("SpaceMsSqlServer", "Index", "spacemssqlserver/index");
    /// <summary>
    /// This group uses the single action "AddEdit" instead of the Add and Edit pair seen in groups
    /// such as HostingPlans. The address is therefore "spacemssqlserver/addedit".
    /// </summary>
    public static readonly Control SpaceMsSqlServer_AddEdit = new Control("SpaceMsSqlServer", "AddEdit", "spacemssqlserver/addedit");
    public static readonly Control SpaceMsSqlServer_Backup = new Control("SpaceMsSqlServer", "Backup", "spacemssqlserver/backup");
    public static readonly Control SpaceMsSqlServer_Restore = new Control("SpaceMsSqlServer", "Restore", "spacemssqlserver/restore");
    /// <summary>
    /// The users page lives in its own group, SpaceMsSqlServerUsers, whose prefix is
    /// "spacemssqlserverusers/" and not "spacemssqlserver/users".
    /// </summary>
    public static readonly Control SpaceMsSqlServerUsers_AddEdit = new Control("SpaceMsSqlServerUsers", "AddEdit", "spacemssqlserverusers/addedit");
    /// <summary>
    /// The Linux variant repeats the four actions of the group above (Index, AddEdit, Backup and
    /// Restore) under the prefix "spacemssqlserverlinux/".
    /// </summary>
    public static readonly Control SpaceMsSqlServerLinux_Index = new Control("SpaceMsSqlServerLinux", "Index", "spacemssqlserverlinux/index");
    public static readonly Control SpaceMsSqlServerLinux_AddEdit = new Control("SpaceMsSqlServerLinux", "AddEdit", "spacemssqlserverlinux/addedit");
    public static readonly Control SpaceMsSqlServerLinux_Backup = new Control("SpaceMsSqlServerLinux", "Backup", "spacemssqlserverlinux/backup");
    public static readonly Control SpaceMsSqlServerLinux_Restore = new Control("SpaceMsSqlServerLinux", "Restore", "spacemssqlserverlinux/restore");
    public static readonly Control SpaceMsSqlServerLinuxUsers_AddEdit = new Control("SpaceMsSqlServerLinuxUsers", "AddEdit", "spacemssqlserverlinuxusers/addedit");
    /// <summary>
    /// The group keeps "SQL" in capitals, "SpaceMySQL", while the address lowercases it to
    /// "spacemysql". Under the case-sensitive default comparer of the dictionaries, those two
    /// strings are different keys.
    /// </summary>
    public static readonly Control SpaceMySQL_Index = new Control("SpaceMySQL", "Index", "spacemysql/index");
    public static readonly Control SpaceMySQL_AddEdit = new Control("SpaceMySQL", "AddEdit", "spacemysql/addedit");
    public static readonly Control SpaceMySQL_Backup = new Control("SpaceMySQL", "Backup", "spacemysql/backup");
    public static readonly Control SpaceMySQL_Restore = new Control("SpaceMySQL", "Restore", "spacemysql/restore");
    public static readonly Control SpaceMySQLUsers_AddEdit = new Control("SpaceMySQLUsers", "AddEdit", "spacemysqlusers/addedit");
    /// <summary>
    /// SpaceMySQLLinux mirrors SpaceMySQL with Index, AddEdit, Backup and Restore. Because
    /// "spacemysql" is a prefix of "spacemysqllinux", a prefix test needs the trailing slash to
    /// tell the groups apart.
    /// </summary>
    public static readonly Control SpaceMySQLLinux_Index = new Control("SpaceMySQLLinux", "Index", "spacemysqllinux/index");
    public static readonly Control SpaceMySQLLinux_AddEdit = new Control("SpaceMySQLLinux", "AddEdit", "spacemysqllinux/addedit");
    public static readonly Control SpaceMySQLLinux_Backup = new Control("SpaceMySQLLinux", "Backup", "spacemysqllinux/backup");
    public static readonly Control SpaceMySQLLinux_Restore = new Control("SpaceMySQLLinux", "Restore", "spacemysqllinux/restore");
    public static readonly Control SpaceMySQLLinuxUsers_AddEdit = new Control("SpaceMySQLLinuxUsers", "AddEdit", "spacemysqllinuxusers/addedit");
    public static readonly Control SpaceOdbc_Index = new Control("SpaceOdbc", "Index", "spaceodbc/index");
    public static readonly Control DocumentationPhotoGallery_Index = new Control("DocumentationPhotoGallery", "Index", "documentationphotogallery/index");
    /// <summary>
    /// The action "Logs" recurs across the documentation groups: PhotoGallery, Passwords,
    /// Certificates and Notes each have a Logs page under their own prefix.
    /// </summary>
    public static readonly Control DocumentationPhotoGallery_Logs = new Control("DocumentationPhotoGallery", "Logs", "documentationphotogallery/logs");
    /// <summary>
    /// DocumentationPasswords shares Index, Add, Edit, View, History and Logs with
    /// DocumentationCertificates below. It adds ShareHistory, Notes, EditNote and ViewNote.
    /// </summary>
    public static readonly Control DocumentationPasswords_Index = new Control("DocumentationPasswords", "Index", "documentationpasswords/index");
    public static readonly Control DocumentationPasswords_Add = new Control("DocumentationPasswords", "Add", "documentationpasswords/add");
    public static readonly Control DocumentationPasswords_Edit = new Control("DocumentationPasswords", "Edit", "documentationpasswords/edit");
    public static readonly Control DocumentationPasswords_View = new Control("DocumentationPasswords", "View", "documentationpasswords/view");
    /// <summary>
    /// The actions History and ShareHistory end alike. A suffix test for "history" matches both
    /// "documentationpasswords/history" and "documentationpasswords/sharehistory".
    /// </summary>
    public static readonly Control DocumentationPasswords_History = new Control("DocumentationPasswords", "History", "documentationpasswords/history");
    public static readonly Control DocumentationPasswords_ShareHistory = new Control("DocumentationPasswords", "ShareHistory", "documentationpasswords/sharehistory");
    public static readonly Control DocumentationPasswords_Logs = new Control("DocumentationPasswords", "Logs", "documentationpasswords/logs");
    public static readonly Control DocumentationPasswords_Notes = new Control("DocumentationPasswords", "Notes", "documentationpasswords/notes");
    /// <summary>
    /// EditNote and ViewNote appear under DocumentationPasswords here and again under
    /// DocumentationAssetManager later. The address prefix tells which group a note page belongs
    /// to.
    /// </summary>
    public static readonly Control DocumentationPasswords_EditNote = new Control("DocumentationPasswords", "EditNote", "documentationpasswords/editnote");
    public static readonly Control DocumentationPasswords_ViewNote = new Control("DocumentationPasswords", "ViewNote", "documentationpasswords/viewnote");
    public static readonly Control DocumentationCertificates_Index = new Control("DocumentationCertificates", "Index", "documentationcertificates/index");
    public static readonly Control DocumentationCertificates_Add = new Control("DocumentationCertificates", "Add", "documentationcertificates/add");
    public static readonly Control DocumentationCertificates_Edit = new Control("DocumentationCertificates", "Edit", "documentationcertificates/edit");
    public static readonly Control DocumentationCertificates_View = new Control("DocumentationCertificates", "View", "documentationcertificates/view");
    public static readonly Control DocumentationCertificates_History = new Control("DocumentationCertificates", "History", "documentationcertificates/history");
    public static readonly Control DocumentationCertificates_Logs = new Control("DocumentationCertificates", "Logs", "documentationcertificates/logs");
    public static readonly Control DocumentationNotes_Index = new Control("DocumentationNotes", "Index", "documentationnotes/index");
    public static readonly Control DocumentationNotes_Add = new Control("DocumentationNotes", "Add", "documentationnotes/add");
    public static readonly Control DocumentationNotes_Edit = new Control("DocumentationNotes", "Edit", "documentationnotes/edit");
    public static readonly Control DocumentationNotes_View = new Control("DocumentationNotes", "View", "documentationnotes/view");
    public static readonly Control DocumentationNotes_Logs = new Control("DocumentationNotes", "Logs", "documentationnotes/logs");
    /// <summary>
    /// "Passwords" is an action here, while it is also part of the group name
    /// DocumentationPasswords. The address "documentationnotes/passwords" keeps the two apart.
    /// </summary>
    public static readonly Control DocumentationNotes_Passwords = new Control("DocumentationNotes", "Passwords", "documentationnotes/passwords");
    public static readonly Control DocumentationDocuments_Index = new Control("DocumentationDocuments", "Index", "documentationdocuments/index");
    /// <summary>
    /// The group is spelled out in full, and the address lowercases it into one long segment. The
    /// abbreviated group two entries down is a different string.
    /// </summary>
    public static readonly Control DocumentationPrivilegedAccessManagement_Index = new Control("DocumentationPrivilegedAccessManagement", "Index", "documentationprivilegedaccessmanagement/index");
    public static readonly Control DocumentationPrivilegedAccessManagement_RequestConfirm = new Control("DocumentationPrivilegedAccessManagement", "RequestConfirm", "documentationprivilegedaccessmanagement/requestconfirm");
    /// <summary>
    /// This group uses the capitals "PAM", and the address lowercases them to
    /// "documentationpamrequesthistory". Beyond "documentation" it shares no prefix with
    /// "documentationprivilegedaccessmanagement/".
    /// </summary>
    public static readonly Control DocumentationPAMRequestHistory_Index = new Control("DocumentationPAMRequestHistory", "Index", "documentationpamrequesthistory/index");
    /// <summary>
    /// The action "ConfirmRequest" reverses the two words of "RequestConfirm" two entries up. The
    /// two are distinct strings under distinct groups and addresses.
    /// </summary>
    public static readonly Control DocumentationConfirmation_ConfirmRequest = new Control("DocumentationConfirmation", "ConfirmRequest", "documentationconfirmation/confirmrequest");
    /// <summary>
    /// PrivilegedAccessRequestReview has no "Documentation" prefix, so addresses that begin with
    /// "documentation" do not include this review page.
    /// </summary>
    public static readonly Control PrivilegedAccessRequestReview_Index = new Control("PrivilegedAccessRequestReview", "Index", "privilegedaccessrequestreview/index");
    /// <summary>
    /// The address "documentationassetmanager/asset" is a prefix of "assetindex", of each
    /// "assetedit" address and of "assetadd" below. This page can only be matched exactly, since
    /// StartsWith on it also catches the other asset pages.
    /// </summary>
    public static readonly Control DocumentationAssetManager_Asset = new Control("DocumentationAssetManager", "Asset", "documentationassetmanager/asset");
    /// <summary>
    /// The action is "AssetIndex", not "Index", and the address ends in "/assetindex". A search for
    /// the "/index" suffix does not find this page.
    /// </summary>
    public static readonly Control DocumentationAssetManager_AssetIndex = new Control("DocumentationAssetManager", "AssetIndex", "documentationassetmanager/assetindex");
    /// <summary>
    /// The eight "AssetEdit" actions, from General through Logs, each become one lowercased
    /// segment. For example, "AssetEditPredecessors" becomes "asseteditpredecessors".
    /// </summary>
    public static readonly Control DocumentationAssetManager_AssetEditGeneral = new Control("DocumentationAssetManager", "AssetEditGeneral", "documentationassetmanager/asseteditgeneral");
    public static readonly Control DocumentationAssetManager_AssetEditPasswords = new Control("DocumentationAssetManager", "AssetEditPasswords", "documentationassetmanager/asseteditpasswords");
    public static readonly Control DocumentationAssetManager_AssetEditCertificates = new Control("DocumentationAssetManager", "AssetEditCertificates", "documentationassetmanager/asseteditcertificates");
    public static readonly Control DocumentationAssetManager_AssetEditNotes = new Control("DocumentationAssetManager", "AssetEditNotes", "documentationassetmanager/asseteditnotes");
    public static readonly Control DocumentationAssetManager_AssetEditPhotos = new Control("DocumentationAssetManager", "AssetEditPhotos", "documentationassetmanager/asseteditphotos");
    public static readonly Control DocumentationAssetManager_AssetEditDocuments = new Control("DocumentationAssetManager", "AssetEditDocuments", "documentationassetmanager/asseteditdocuments");
    public static readonly Control DocumentationAssetManager_AssetEditPredecessors = new Control("DocumentationAssetManager", "AssetEditPredecessors", "documentationassetmanager/asseteditpredecessors");
    public static readonly Control DocumentationAssetManager_AssetEditLogs = new Control("DocumentationAssetManager", "AssetEditLogs", "documentationassetmanager/asseteditlogs");
    public static readonly Control DocumentationAssetManager_AssetAdd = new Control("DocumentationAssetManager", "AssetAdd", "documentationassetmanager/assetadd");
    /// <summary>
    /// Reassign, Collect, Decommission and Unrecover are plain verbs with no "Asset" prefix, unlike
    /// the asset actions above.
    /// </summary>
    public static readonly Control DocumentationAssetManager_Reassign = new Control("DocumentationAssetManager", "Reassign", "documentationassetmanager/reassign");
    public static readonly Control DocumentationAssetManager_Collect = new Control("DocumentationAssetManager", "Collect", "documentationassetmanager/collect");
    public static readonly Control DocumentationAssetManager_Decommission = new Control("DocumentationAssetManager", "Decommission", "documentationassetmanager/decommission");
    public static readonly Control DocumentationAssetManager_Unrecover = new Control("DocumentationAssetManager", "Unrecover", "documentationassetmanager/unrecover");
    /// <summary>
    /// DeletedAssets and DeletedAsset differ only in the final letter.
    /// "documentationassetmanager/deletedasset" is a prefix of the plural address, so StartsWith on
    /// the singular also matches the plural.
    /// </summary>
    public static readonly Control DocumentationAssetManager_DeletedAssets = new Control("DocumentationAssetManager", "DeletedAssets", "documentationassetmanager/deletedassets");
    public static readonly Control DocumentationAssetManager_DeletedAsset = new Control("DocumentationAssetManager", "DeletedAsset", "documentationassetmanager/deletedasset");
    public static readonly Control DocumentationAssetManager_EditNote = new Control("DocumentationAssetManager", "EditNote", "documentationassetmanager/editnote");
    public static readonly Control DocumentationAssetManager_ViewNote = new Control("DocumentationAssetManager", "ViewNote", "documentationassetmanager/viewnote");
    /// <summary>
    /// SpaceDomains uses the action "EditItem" rather than "Edit". The same action appears under
    /// SpaceWebSites and SpaceFtpAccounts later.
    /// </summary>
    public static readonly Control SpaceDomains_Index = new Control("SpaceDomains", "Index", "spacedomains/index");
    public static readonly Control SpaceDomains_EditItem = new Control("SpaceDomains", "EditItem", "spacedomains/edititem");
    public static readonly Control SpaceDomains_Add = new Control("SpaceDomains", "Add", "spacedomains/add");
    /// <summary>
    /// The action argument is empty, and the address is the single segment "dnszonerecords" with no
    /// slash. Splitting this address on "/" gives one part instead of two.
    /// </summary>
    public static readonly Control DnsZoneRecords = new Control("DnsZoneRecords", "", "dnszonerecords");
    /// <summary>
    /// DomainRegistrar attaches its subject to each verb, as in "DomainsAdd" and "DomainsEdit",
    /// instead of using the bare "Add" and "Edit" of most groups.
    /// </summary>
    public static readonly Control DomainRegistrar_DomainsAdd = new Control("DomainRegistrar", "DomainsAdd", "domainregistrar/domainsadd");
    public static readonly Control DomainRegistrar_DomainsEdit = new Control("DomainRegistrar", "DomainsEdit", "domainregistrar/domainsedit");
    /// <summary>
    /// Ecommerce keeps all its pages in one group, so each action carries its subject.
    /// Subscriptions, Transactions, PaymentProfiles and CreditLimit begin the actions of this
    /// block.
    /// </summary>
    public static readonly Control Ecommerce_Subscriptions = new Control("Ecommerce", "Subscriptions", "ecommerce/subscriptions");
    /// <summary>
    /// Many Ecommerce addresses begin with "ecommerce/subscriptions". StartsWith on that string
    /// matches this "ecommerce/subscriptionsbuy" as well as the list page above.
    /// </summary>
    public static readonly Control Ecommerce_SubscriptionsBuy = new Control("Ecommerce", "SubscriptionsBuy", "ecommerce/subscriptionsbuy");
    public static readonly Control Ecommerce_SubscriptionsEdit = new Control("Ecommerce", "SubscriptionsEdit", "ecommerce/subscriptionsedit");
    public static readonly Control Ecommerce_SubscriptionsAddons = new Control("Ecommerce", "SubscriptionsAddons", "ecommerce/subscriptionsaddons");
    public static readonly Control Ecommerce_SubscriptionsTransactions = new Control("Ecommerce", "SubscriptionsTransactions", "ecommerce/subscriptionstransactions");
    /// <summary>
    /// "SubscriptionsTransactionDetails" has a singular "Transaction", while the next action,
    /// "SubscriptionsTransactionsEdit", has a plural. The addresses carry the same difference.
    /// </summary>
    public static readonly Control Ecommerce_SubscriptionsTransactionDetails = new Control("Ecommerce", "SubscriptionsTransactionDetails", "ecommerce/subscriptionstransactiondetails");
    public static readonly Control Ecommerce_SubscriptionsTransactionsEdit = new Control("Ecommerce", "SubscriptionsTransactionsEdit", "ecommerce/subscriptionstransactionsedit");
    /// <summary>
    /// "ecommerce/transactions" is the list page. The separate pages "ecommerce/transactionsedit"
    /// and "ecommerce/transactiondetails" below use the plural and the singular in turn.
    /// </summary>
    public static readonly Control Ecommerce_Transactions = new Control("Ecommerce", "Transactions", "ecommerce/transactions");
    public static readonly Control Ecommerce_PaymentProfilesEdit = new Control("Ecommerce", "PaymentProfilesEdit", "ecommerce/paymentprofilesedit");
    public static readonly Control Ecommerce_PaymentProfiles = new Control("Ecommerce", "PaymentProfiles", "ecommerce/paymentprofiles");
    public static readonly Control Ecommerce_TransactionsEdit = new Control("Ecommerce", "TransactionsEdit", "ecommerce/transactionsedit");
    public static readonly Control Ecommerce_CreditLimit = new Control("Ecommerce", "CreditLimit", "ecommerce/creditlimit");
    public static readonly Control Ecommerce_SubscriptionsCart = new Control("Ecommerce", "SubscriptionsCart", "ecommerce/subscriptionscart");
    /// <summary>
    /// "ecommerce/subscriptionscancel" is a prefix of "ecommerce/subscriptionscancelsummary", so
    /// only an exact comparison separates the two pages.
    /// </summary>
    public static readonly Control Ecommerce_SubscriptionsCancel = new Control("Ecommerce", "SubscriptionsCancel", "ecommerce/subscriptionscancel");
    public static readonly Control Ecommerce_SubscriptionsCancelSummary = new Control("Ecommerce", "SubscriptionsCancelSummary", "ecommerce/subscriptionscancelsummary");
    public static readonly Control Ecommerce_TransactionDetails = new Control("Ecommerce", "TransactionDetails", "ecommerce/transactiondetails");
    public static readonly Control Ecommerce_SubscriptionsAddSummary = new Control("Ecommerce", "SubscriptionsAddSummary", "ecommerce/subscriptionsaddsummary");
    /// <summary>
    /// Three PaymentProfiles actions follow: Payment, OfflinePayment and Adjustment. The
    /// subscription actions further on have their own OfflinePayment, and they use "Adjust" without
    /// the "-ment" ending.
    /// </summary>
    public static readonly Control Ecommerce_PaymentProfilesPayment = new Control("Ecommerce", "PaymentProfilesPayment", "ecommerce/paymentprofilespayment");
    public static readonly Control Ecommerce_PaymentProfilesOfflinePayment = new Control("Ecommerce", "PaymentProfilesOfflinePayment", "ecommerce/paymentprofilesofflinepayment");
    public static readonly Control Ecommerce_PaymentProfilesAdjustment = new Control("Ecommerce", "PaymentProfilesAdjustment", "ecommerce/paymentprofilesadjustment");
    public static readonly Control Ecommerce_SubscriptionsOfflinePayment = new Control("Ecommerce", "SubscriptionsOfflinePayment", "ecommerce/subscriptionsofflinepayment");
    public static readonly Control Ecommerce_SubscriptionsAdjust = new Control("Ecommerce", "SubscriptionsAdjust", "ecommerce/subscriptionsadjust");
    public static readonly Control Ecommerce_SubscriptionsRefund = new Control("Ecommerce", "SubscriptionsRefund", "ecommerce/subscriptionsrefund");
    public static readonly Control Ecommerce_SubscriptionsReactivate = new Control("Ecommerce", "SubscriptionsReactivate", "ecommerce/subscriptionsreactivate");
    public static readonly Control Ecommerce_SubscriptionsChangeTerm = new Control("Ecommerce", "SubscriptionsChangeTerm", "ecommerce/subscriptionschangeterm");
    /// <summary>
    /// SpaceExchangeServer is the largest group in this list, covering users, domains, devices,
    /// storage, backups and more. Because the group is shared so widely, the action alone names
    /// each page, and the addresses begin with "spaceexchangeserver/".
    /// </summary>
    public static readonly Control SpaceExchangeServer_Organizations = new Control("SpaceExchangeServer", "Organizations", "spaceexchangeserver/organizations");
    /// <summary>
    /// "spaceexchangeserver/users" is a prefix of "spaceexchangeserver/usersreport" further down,
    /// so a StartsWith test on the list address also catches the report.
    /// </summary>
    public static readonly Control SpaceExchangeServer_Users = new Control("SpaceExchangeServer", "Users", "spaceexchangeserver/users");
    public static readonly Control SpaceExchangeServer_UserRoleDefinitions = new Control("SpaceExchangeServer", "UserRoleDefinitions", "spaceexchangeserver/userroledefinitions");
    public static readonly Control SpaceExchangeServer_UserRoles = new Control("SpaceExchangeServer", "UserRoles", "spaceexchangeserver/userroles");
    /// <summary>
    /// ChangeUsersLicenses has a related entry further down, "ChangeO365UsersLicensesBlazor", with
    /// a separate address.
    /// </summary>
    public static readonly Control SpaceExchangeServer_ChangeUsersLicenses = new Control("SpaceExchangeServer", "ChangeUsersLicenses", "spaceexchangeserver/changeuserslicenses");
    /// <summary>
    /// The ActiveUser actions (AuditLog, EntraAuth and RiskHistory) share the "activeuser" start in
    /// both action and address. The DeletedUser actions later take the same form.
    /// </summary>
    public static readonly Control SpaceExchangeServer_ActiveUserAuditLog = new Control("SpaceExchangeServer", "ActiveUserAuditLog", "spaceexchangeserver/activeuserauditlog");
    public static readonly Control SpaceExchangeServer_ActiveUserEntraAuth = new Control("SpaceExchangeServer", "ActiveUserEntraAuth", "spaceexchangeserver/activeuserentraauth");
    public static readonly Control SpaceExchangeServer_ActiveUserRiskHistory = new Control("SpaceExchangeServer", "ActiveUserRiskHistory", "spaceexchangeserver/activeuserriskhistory");
    public static readonly Control SpaceExchangeServer_UsersReport = new Control("SpaceExchangeServer", "UsersReport", "spaceexchangeserver/usersreport");
    /// <summary>
    /// CreateUser here is the same action string as UserCustomersHome_CreateUser near the top.
    /// There the prefix is "usercustomershome/".
    /// </summary>
    public static readonly Control SpaceExchangeServer_EditUser = new Control("SpaceExchangeServer", "EditUser", "spaceexchangeserver/edituser");
    public static readonly Control SpaceExchangeServer_CreateUser = new Control("SpaceExchangeServer", "CreateUser", "spaceexchangeserver/createuser");
    public static readonly Control SpaceExchangeServer_OrganizationUserDelete = new Control("SpaceExchangeServer", "OrganizationUserDelete", "spaceexchangeserver/organizationuserdelete");
    public static readonly Control SpaceExchangeServer_UserPersonalFolder = new Control("SpaceExchangeServer", "UserPersonalFolder", "spaceexchangeserver/userpersonalfolder");
    /// <summary>
    /// The address keeps a capital O in "O365", "spaceexchangeserver/userO365", while its
    /// neighbours are lower case. Under the dictionaries' case-sensitive comparer,
    /// "spaceexchangeserver/usero365" is a different key.
    /// </summary>
    public static readonly Control SpaceExchangeServer_UserO365 = new Control("SpaceExchangeServer", "UserO365", "spaceexchangeserver/userO365");
    /// <summary>
    /// The EntraRoles address is a prefix of the EntraRolesPim address on the next line.
    /// </summary>
    public static readonly Control SpaceExchangeServer_EntraRoles = new Control("SpaceExchangeServer", "EntraRoles", "spaceexchangeserver/entraroles");
    public static readonly Control SpaceExchangeServer_EntraRolesPim = new Control("SpaceExchangeServer", "EntraRolesPim", "spaceexchangeserver/entrarolespim");
    /// <summary>
    /// The action "UserMemberof" has a lower-case o in "of", and the address lowercases the rest.
    /// The same "Memberof" spelling recurs for mailboxes, lists and security groups below.
    /// </summary>
    public static readonly Control SpaceExchangeServer_UserMemberof = new Control("SpaceExchangeServer", "UserMemberof", "spaceexchangeserver/usermemberof");
    public static readonly Control SpaceExchangeServer_UserOneDrive = new Control("SpaceExchangeServer", "UserOneDrive", "spaceexchangeserver/useronedrive");
    public static readonly Control SpaceExchangeServer_UserArchives = new Control("SpaceExchangeServer", "UserArchives", "spaceexchangeserver/userarchives");
    /// <summary>
    /// UserViewNotes, UserViewPhotos, UserViewPasswords and UserViewDocuments are per-user views.
    /// The ViewNotes, ViewPasswords and ViewCertificates actions further down drop the "User"
    /// start.
    /// </summary>
    public static readonly Control SpaceExchangeServer_UserViewNotes = new Control("SpaceExchangeServer", "UserViewNotes", "spaceexchangeserver/userviewnotes");
    public static readonly Control SpaceExchangeServer_UserViewPhotos = new Control("SpaceExchangeServer", "UserViewPhotos", "spaceexchangeserver/userviewphotos");
    public static readonly Control SpaceExchangeServer_UserViewPasswords = new Control("SpaceExchangeServer", "UserViewPasswords", "spaceexchangeserver/userviewpasswords");
    public static readonly Control SpaceExchangeServer_UserResetPassword = new Control("SpaceExchangeServer", "UserResetPassword", "spaceexchangeserver/userresetpassword");
    public static readonly Control SpaceExchangeServer_UserViewDocuments = new Control("SpaceExchangeServer", "UserViewDocuments", "spaceexchangeserver/userviewdocuments");
    public static readonly Control SpaceExchangeServer_UserVerification = new Control("SpaceExchangeServer", "UserVerification", "spaceexchangeserver/userverification");
    public static readonly Control SpaceExchangeServer_BotSettings = new Control("SpaceExchangeServer", "BotSettings", "spaceexchangeserver/botsettings");
    public static readonly Control SpaceExchangeServer_AppDeployments = new Control("SpaceExchangeServer", "AppDeployments", "spaceexchangeserver/appdeployments");
    /// <summary>
    /// UserEditNote and UserViewNote are singular, while UserViewNotes above is plural.
    /// "spaceexchangeserver/userviewnote" is a prefix of "spaceexchangeserver/userviewnotes".
    /// </summary>
    public static readonly Control SpaceExchangeServer_UserEditNote = new Control("SpaceExchangeServer", "UserEditNote", "spaceexchangeserver/usereditnote");
    public static readonly Control SpaceExchangeServer_UserViewNote = new Control("SpaceExchangeServer", "UserViewNote", "spaceexchangeserver/userviewnote");
    public static readonly Control SpaceExchangeServer_ActiveUserRequests = new Control("SpaceExchangeServer", "ActiveUserRequests", "spaceexchangeserver/activeuserrequests");
    public static readonly Control SpaceExchangeServer_UserRequestDetails = new Control("SpaceExchangeServer", "UserRequestDetails", "spaceexchangeserver/userrequestdetails");
    /// <summary>
    /// The deleted-user pages pair the list DeletedUsers with the detail page ViewDeletedUser and
    /// three DeletedUser tabs. "deletedusers" is not a prefix of "deleteduserarchives", since the
    /// letter after "deleteduser" differs.
    /// </summary>
    public static readonly Control SpaceExchangeServer_DeletedUsers = new Control("SpaceExchangeServer", "DeletedUsers", "spaceexchangeserver/deletedusers");
    public static readonly Control SpaceExchangeServer_ViewDeletedUser = new Control("SpaceExchangeServer", "ViewDeletedUser", "spaceexchangeserver/viewdeleteduser");
    public static readonly Control SpaceExchangeServer_DeletedUserArchives = new Control("SpaceExchangeServer", "DeletedUserArchives", "spaceexchangeserver/deleteduserarchives");
    public static readonly Control SpaceExchangeServer_DeletedUserIntegrations = new Control("SpaceExchangeServer", "DeletedUserIntegrations", "spaceexchangeserver/deleteduserintegrations");
    public static readonly Control SpaceExchangeServer_DeletedUserAuditLog = new Control("SpaceExchangeServer", "DeletedUserAuditLog", "spaceexchangeserver/deleteduserauditlog");
    /// <summary>
    /// The action keeps its underscore ("Microsoft365_Groups"), while the address drops it
    /// ("microsoft365groups"). Actions and addresses are matched as separate strings, not by
    /// conversion.
    /// </summary>
    public static readonly Control SpaceExchangeServer_Microsoft365_Groups = new Control("SpaceExchangeServer", "Microsoft365_Groups", "spaceexchangeserver/microsoft365groups");
    /// <summary>
    /// The action is singular, "Microsoft365_Group_Create", and has two underscores. The address
    /// removes both and reads "microsoft365groupcreate".
    /// </summary>
    public static readonly Control SpaceExchangeServer_Microsoft365_Group_Create = new Control("SpaceExchangeServer", "Microsoft365_Group_Create", "spaceexchangeserver/microsoft365groupcreate");
    public static readonly Control SpaceExchangeServer_Microsoft365_Group_Edit = new Control("SpaceExchangeServer", "Microsoft365_Group_Edit", "spaceexchangeserver/microsoft365groupedit");
    public static readonly Control SpaceExchangeServer_Microsoft365_SecuritySettings = new Control("SpaceExchangeServer", "Microsoft365_SecuritySettings", "spaceexchangeserver/microsoft365securitysettings");
    /// <summary>
    /// The address keeps the action's capitals, "spaceexchangeserver/DelegatedAdminRelationships".
    /// The AzureGdap entry among the policy settings has the same action with the lower-case
    /// address "azuregdap/delegatedadminrelationships".
    /// </summary>
    public static readonly Control SpaceExchangeServer_DelegatedAdminRelationships = new Control("SpaceExchangeServer", "DelegatedAdminRelationships", "spaceexchangeserver/DelegatedAdminRelationships");
    public static readonly Control SpaceExchangeServer_Microsoft365_ServiceHealth = new Control("SpaceExchangeServer", "Microsoft365_ServiceHealth", "spaceexchangeserver/microsoft365servicehealth");
    public static readonly Control SpaceExchangeServer_CreateOrganization = new Control("SpaceExchangeServer", "CreateOrganization", "spaceexchangeserver/createorganization");
    public static readonly Control SpaceExchangeServer_AuthorizerSettings = new Control("SpaceExchangeServer", "AuthorizerSettings", "spaceexchangeserver/authorizersettings");
    public static readonly Control SpaceExchangeServer_ChangeUsersServicePlans = new Control("SpaceExchangeServer", "ChangeUsersServicePlans", "spaceexchangeserver/changeusersserviceplans");
    /// <summary>
    /// EmailSignatureManagement and the signature actions further on exist both here and under the
    /// group SpaceExchangeOnline. The strings match but the addresses do not:
    /// "spaceexchangeserver/emailsignaturemanagement" against
    /// "spaceexchangeonline/emailsignaturemanagement".
    /// </summary>
    public static readonly Control SpaceExchangeServer_EmailSignatureManagement = new Control("SpaceExchangeServer", "EmailSignatureManagement", "spaceexchangeserver/emailsignaturemanagement");
    /// <summary>
    /// The Veeam entries run Report, ReportEvent, Settings, while the Azure entries below run
    /// Report, Settings, ReportEvent. The order has no effect on the strings.
    /// </summary>
    public static readonly Control SpaceExchangeServer_VeeamBackupReport = new Control("SpaceExchangeServer", "VeeamBackupReport", "spaceexchangeserver/veeambackupreport");
    public static readonly Control SpaceExchangeServer_VeeamBackupReportEvent = new Control("SpaceExchangeServer", "VeeamBackupReportEvent", "spaceexchangeserver/veeambackupreportevent");
    public static readonly Control SpaceExchangeServer_VeeamBackupSettings = new Control("SpaceExchangeServer", "VeeamBackupSettings", "spaceexchangeserver/veeambackupsettings");
    public static readonly Control SpaceExchangeServer_AzureBackupReport = new Control("SpaceExchangeServer", "AzureBackupReport", "spaceexchangeserver/azurebackupreport");
    public static readonly Control SpaceExchangeServer_AzureBackupSettings = new Control("SpaceExchangeServer", "AzureBackupSettings", "spaceexchangeserver/azurebackupsettings");
    public static readonly Control SpaceExchangeServer_AzureBackupReportEvent = new Control("SpaceExchangeServer", "AzureBackupReportEvent", "spaceexchangeserver/azurebackupreportevent");
    /// <summary>
    /// Each M365Backup action lowercases "M365" to "m365" in its address, unlike "userO365" above,
    /// which keeps its capital.
    /// </summary>
    public static readonly Control SpaceExchangeServer_M365BackupOverview = new Control("SpaceExchangeServer", "M365BackupOverview", "spaceexchangeserver/m365backupoverview");
    public static readonly Control SpaceExchangeServer_M365BackupProtectedItems = new Control("SpaceExchangeServer", "M365BackupProtectedItems", "spaceexchangeserver/m365backupprotecteditems");
    public static readonly Control SpaceExchangeServer_M365BackupPolicies = new Control("SpaceExchangeServer", "M365BackupPolicies", "spaceexchangeserver/m365backuppolicies");
    public static readonly Control SpaceExchangeServer_M365BackupRestore = new Control("SpaceExchangeServer", "M365BackupRestore", "spaceexchangeserver/m365backuprestore");
    /// <summary>
    /// "spaceexchangeserver/m365backuphistory" is a prefix of the HistoryDay address on the next
    /// line.
    /// </summary>
    public static readonly Control SpaceExchangeServer_M365BackupHistory = new Control("SpaceExchangeServer", "M365BackupHistory", "spaceexchangeserver/m365backuphistory");
    public static readonly Control SpaceExchangeServer_M365BackupHistoryDay = new Control("SpaceExchangeServer", "M365BackupHistoryDay", "spaceexchangeserver/m365backuphistoryday");
    public static readonly Control SpaceExchangeServer_M365BackupSettings = new Control("SpaceExchangeServer", "M365BackupSettings", "spaceexchangeserver/m365backupsettings");
    /// <summary>
    /// A prefix test on "o365s" matches both "o365subscriptiondashboard" and
    /// "o365softwaresubscriptiondashboard". They are two different pages.
    /// </summary>
    public static readonly Control SpaceExchangeServer_O365SubscriptionDashboard = new Control("SpaceExchangeServer", "O365SubscriptionDashboard", "spaceexchangeserver/o365subscriptiondashboard");
    public static readonly Control SpaceExchangeServer_O365SoftwareSubscriptionDashboard = new Control("SpaceExchangeServer", "O365SoftwareSubscriptionDashboard", "spaceexchangeserver/o365softwaresubscriptiondashboard");
    /// <summary>
    /// OnedriveUsage spells "Onedrive" with a lower-case d, unlike "UserOneDrive" above. Both
    /// become "onedrive" in the address.
    /// </summary>
    public static readonly Control SpaceExchangeServer_OnedriveUsage = new Control("SpaceExchangeServer", "OnedriveUsage", "spaceexchangeserver/onedriveusage");
    public static readonly Control SpaceExchangeServer_UserAddresses = new Control("SpaceExchangeServer", "UserAddresses", "spaceexchangeserver/useraddresses");
    public static readonly Control SpaceExchangeServer_OrganizationUserSetup = new Control("SpaceExchangeServer", "OrganizationUserSetup", "spaceexchangeserver/organizationusersetup");
    /// <summary>
    /// The action "Archivingmailboxes" is lower case after its first letter, unlike the camel-case
    /// "UserArchives" and "DeletedUserArchives".
    /// </summary>
    public static readonly Control SpaceExchangeServer_Archivingmailboxes = new Control("SpaceExchangeServer", "Archivingmailboxes", "spaceexchangeserver/archivingmailboxes");
    public static readonly Control SpaceExchangeServer_OrganizationDelete = new Control("SpaceExchangeServer", "OrganizationDelete", "spaceexchangeserver/organizationdelete");
    public static readonly Control SpaceExchangeServer_OrganizationUserMove = new Control("SpaceExchangeServer", "OrganizationUserMove", "spaceexchangeserver/organizationusermove");
    public static readonly Control SpaceExchangeServer_UserRdsCollections = new Control("SpaceExchangeServer", "UserRdsCollections", "spaceexchangeserver/userrdscollections");
    public static readonly Control SpaceExchangeServer_UserVoice = new Control("SpaceExchangeServer", "UserVoice", "spaceexchangeserver/uservoice");
    public static readonly Control SpaceExchangeServer_UserIntegrations = new Control("SpaceExchangeServer", "UserIntegrations", "spaceexchangeserver/userintegrations");
    /// <summary>
    /// The ViewNotes, ViewPasswords and ViewCertificates actions come in threes: a "New" page, an
    /// "Edit" page and the list page, declared in that order. Each list address, such as
    /// "spaceexchangeserver/viewnotes", is a prefix of its two companions.
    /// </summary>
    public static readonly Control SpaceExchangeServer_ViewNotesNew = new Control("SpaceExchangeServer", "ViewNotesNew", "spaceexchangeserver/viewnotesnew");
    public static readonly Control SpaceExchangeServer_ViewNotesEditNote = new Control("SpaceExchangeServer", "ViewNotesEditNote", "spaceexchangeserver/viewnoteseditnote");
    public static readonly Control SpaceExchangeServer_ViewNotes = new Control("SpaceExchangeServer", "ViewNotes", "spaceexchangeserver/viewnotes");
    public static readonly Control SpaceExchangeServer_ViewPasswordsNew = new Control("SpaceExchangeServer", "ViewPasswordsNew", "spaceexchangeserver/viewpasswordsnew");
    public static readonly Control SpaceExchangeServer_ViewPasswordsEditPassword = new Control("SpaceExchangeServer", "ViewPasswordsEditPassword", "spaceexchangeserver/viewpasswordseditpassword");
    public static readonly Control SpaceExchangeServer_ViewPasswords = new Control("SpaceExchangeServer", "ViewPasswords", "spaceexchangeserver/viewpasswords");
    public static readonly Control SpaceExchangeServer_ViewCertificatesNew = new Control("SpaceExchangeServer", "ViewCertificatesNew", "spaceexchangeserver/viewcertificatesnew");
    public static readonly Control SpaceExchangeServer_ViewCertificatesEditCertificate = new Control("SpaceExchangeServer", "ViewCertificatesEditCertificate", "spaceexchangeserver/viewcertificateseditcertificate");
    public static readonly Control SpaceExchangeServer_ViewCertificates = new Control("SpaceExchangeServer", "ViewCertificates", "spaceexchangeserver/viewcertificates");
    public static readonly Control SpaceExchangeServer_ViewPhotoGallery = new Control("SpaceExchangeServer", "ViewPhotoGallery", "spaceexchangeserver/viewphotogallery");
    public static readonly Control SpaceExchangeServer_StorageLimits = new Control("SpaceExchangeServer", "StorageLimits", "spaceexchangeserver/storagelimits");
    /// <summary>
    /// EditEmailSignature, AddEmailSignature and EmailSignatureUsers match three actions of
    /// SpaceExchangeOnline. That group adds EmailSignatureGroupEdit.
    /// </summary>
    public static readonly Control SpaceExchangeServer_EditEmailSignature = new Control("SpaceExchangeServer", "EditEmailSignature", "spaceexchangeserver/editemailsignature");
    public static readonly Control SpaceExchangeServer_AddEmailSignature = new Control("SpaceExchangeServer", "AddEmailSignature", "spaceexchangeserver/addemailsignature");
    public static readonly Control SpaceExchangeServer_EmailSignatureUsers = new Control("SpaceExchangeServer", "EmailSignatureUsers", "spaceexchangeserver/emailsignatureusers");
    /// <summary>
    /// The Skype pages come in New and Edit pairs for three objects: Group, Queue and Workflow.
    /// Each object has two entries and no list page in this block.
    /// </summary>
    public static readonly Control SpaceExchangeServer_NewSkypeGroup = new Control("SpaceExchangeServer", "NewSkypeGroup", "spaceexchangeserver/newskypegroup");
    public static readonly Control SpaceExchangeServer_EditSkypeGroup = new Control("SpaceExchangeServer", "EditSkypeGroup", "spaceexchangeserver/editskypegroup");
    public static readonly Control SpaceExchangeServer_NewSkypeQueue = new Control("SpaceExchangeServer", "NewSkypeQueue", "spaceexchangeserver/newskypequeue");
    public static readonly Control SpaceExchangeServer_EditSkypeQueue = new Control("SpaceExchangeServer", "EditSkypeQueue", "spaceexchangeserver/editskypequeue");
    public static readonly Control SpaceExchangeServer_NewSkypeWorkflow = new Control("SpaceExchangeServer", "NewSkypeWorkflow", "spaceexchangeserver/newskypeworkflow");
    public static readonly Control SpaceExchangeServer_EditSkypeWorkflow = new Control("SpaceExchangeServer", "EditSkypeWorkflow", "spaceexchangeserver/editskypeworkflow");
    /// <summary>
    /// These four actions switch between "Location" and "Locations" from one to the next. Each
    /// address follows the spelling of its own action.
    /// </summary>
    public static readonly Control SpaceExchangeServer_LocationsIpAddresses = new Control("SpaceExchangeServer", "LocationsIpAddresses", "spaceexchangeserver/locationsipaddresses");
    public static readonly Control SpaceExchangeServer_LocationAddIp = new Control("SpaceExchangeServer", "LocationAddIp", "spaceexchangeserver/locationaddip");
    public static readonly Control SpaceExchangeServer_LocationsAllocateIp = new Control("SpaceExchangeServer", "LocationsAllocateIp", "spaceexchangeserver/locationsallocateip");
    public static readonly Control SpaceExchangeServer_LocationEditIp = new Control("SpaceExchangeServer", "LocationEditIp", "spaceexchangeserver/locationeditip");
    public static readonly Control SpaceExchangeServer_DeviceScreenConnect = new Control("SpaceExchangeServer", "DeviceScreenConnect", "spaceexchangeserver/devicescreenconnect");
    /// <summary>
    /// The action ends in "Blazor", and the address keeps it as "changeo365userslicensesblazor".
    /// This is a different page from ChangeUsersLicenses above, and the two addresses share only
    /// the "spaceexchangeserver/change" start.
    /// </summary>
    public static readonly Control SpaceExchangeServer_ChangeO365UsersLicensesBlazor = new Control("SpaceExchangeServer", "ChangeO365UsersLicensesBlazor", "spaceexchangeserver/changeo365userslicensesblazor");
    /// <summary>
    /// The action repeats the word "Settings", and the address joins it all into
    /// "organizationsettingsgeneralsettings". The PasswordSettings and O365Settings entries further
    /// down take the same form.
    /// </summary>
    public static readonly Control SpaceExchangeServer_OrganizationSettingsGeneralSettings = new Control("SpaceExchangeServer", "OrganizationSettingsGeneralSettings", "spaceexchangeserver/organizationsettingsgeneralsettings");
    /// <summary>
    /// OrganizationIntegrations and OrganizationIntegrationEdit switch from plural to singular, as
    /// UserIntegrations and DeletedUserIntegrations do.
    /// </summary>
    public static readonly Control SpaceExchangeServer_OrganizationIntegrations = new Control("SpaceExchangeServer", "OrganizationIntegrations", "spaceexchangeserver/organizationintegrations");
    public static readonly Control SpaceExchangeServer_OrganizationIntegrationEdit = new Control("SpaceExchangeServer", "OrganizationIntegrationEdit", "spaceexchangeserver/organizationintegrationedit");
    public static readonly Control SpaceExchangeServer_OrganizationHome = new Control("SpaceExchangeServer", "OrganizationHome", "spaceexchangeserver/organizationhome");
    /// <summary>
    /// DevicesRemoteUsers is a prefix of DevicesRemoteUsersEdit in both action and address.
    /// </summary>
    public static readonly Control SpaceExchangeServer_DevicesRemoteUsers = new Control("SpaceExchangeServer", "DevicesRemoteUsers", "spaceexchangeserver/devicesremoteusers");
    public static readonly Control SpaceExchangeServer_DevicesRemoteUsersEdit = new Control("SpaceExchangeServer", "DevicesRemoteUsersEdit", "spaceexchangeserver/devicesremoteusersedit");
    /// <summary>
    /// The SecurGroup actions keep the shortened "Secur" in their addresses.
    /// "spaceexchangeserver/securgroups" is a prefix of both "securgroupsettings" and
    /// "securgroupsreport", so a StartsWith test on the list address catches those pages too.
    /// </summary>
    public static readonly Control SpaceExchangeServer_SecurGroups = new Control("SpaceExchangeServer", "SecurGroups", "spaceexchangeserver/securgroups");
    public static readonly Control SpaceExchangeServer_SecurGroupSettings = new Control("SpaceExchangeServer", "SecurGroupSettings", "spaceexchangeserver/securgroupsettings");
    public static readonly Control SpaceExchangeServer_CreateSecurGroup = new Control("SpaceExchangeServer", "CreateSecurGroup", "spaceexchangeserver/createsecurgroup");
    public static readonly Control SpaceExchangeServer_SecurGroupMemberof = new Control("SpaceExchangeServer", "SecurGroupMemberof", "spaceexchangeserver/securgroupmemberof");
    public static readonly Control SpaceExchangeServer_SecurGroupsReport = new Control("SpaceExchangeServer", "SecurGroupsReport", "spaceexchangeserver/securgroupsreport");
    public static readonly Control SpaceExchangeServer_OrganizationSettingsPasswordSettings = new Control("SpaceExchangeServer", "OrganizationSettingsPasswordSettings", "spaceexchangeserver/organizationsettingspasswordsettings");
    /// <summary>
    /// "spaceexchangeserver/locations" is a prefix of "locationsdetails" and also of
    /// "locationsipaddresses" and "locationsallocateip" above.
    /// </summary>
    public static readonly Control SpaceExchangeServer_Locations = new Control("SpaceExchangeServer", "Locations", "spaceexchangeserver/locations");
    public static readonly Control SpaceExchangeServer_LocationsDetails = new Control("SpaceExchangeServer", "LocationsDetails", "spaceexchangeserver/locationsdetails");
    /// <summary>
    /// The AllLocations actions form a family separate from the Location actions above.
    /// "alllocationsipaddresses" is a prefix of its AddNew, AllocateIp and Edit variants.
    /// </summary>
    public static readonly Control SpaceExchangeServer_AllLocationsIpAddresses = new Control("SpaceExchangeServer", "AllLocationsIpAddresses", "spaceexchangeserver/alllocationsipaddresses");
    /// <summary>
    /// Note the plural "UnallocatedIpsComments" beside the singular "UnallocatedIpEditComment"; the
    /// addresses follow each action.
    /// </summary>
    public static readonly Control SpaceExchangeServer_AllLocationsUnallocatedIpsComments = new Control("SpaceExchangeServer", "AllLocationsUnallocatedIpsComments", "spaceexchangeserver/alllocationsunallocatedipscomments");
    public static readonly Control SpaceExchangeServer_AllLocationsUnallocatedIpEditComment = new Control("SpaceExchangeServer", "AllLocationsUnallocatedIpEditComment", "spaceexchangeserver/alllocationsunallocatedipeditcomment");
    public static readonly Control SpaceExchangeServer_AllLocationsIpAddressesAddNew = new Control("SpaceExchangeServer", "AllLocationsIpAddressesAddNew", "spaceexchangeserver/alllocationsipaddressesaddnew");
    public static readonly Control SpaceExchangeServer_AllLocationsIpAddressesAllocateIp = new Control("SpaceExchangeServer", "AllLocationsIpAddressesAllocateIp", "spaceexchangeserver/alllocationsipaddressesallocateip");
    public static readonly Control SpaceExchangeServer_AllLocationsIpAddressesEdit = new Control("SpaceExchangeServer", "AllLocationsIpAddressesEdit", "spaceexchangeserver/alllocationsipaddressesedit");
    /// <summary>
    /// Domains and OrgDomains are separate lists, each with its own add action, AddDomain and
    /// OrgAddDomain. They are distinct from the SpaceDomains group near the top, whose add action
    /// is the plain "Add".
    /// </summary>
    public static readonly Control SpaceExchangeServer_Domains = new Control("SpaceExchangeServer", "Domains", "spaceexchangeserver/domains");
    public static readonly Control SpaceExchangeServer_AddDomain = new Control("SpaceExchangeServer", "AddDomain", "spaceexchangeserver/adddomain");
    public static readonly Control SpaceExchangeServer_CheckDomain = new Control("SpaceExchangeServer", "CheckDomain", "spaceexchangeserver/checkdomain");
    public static readonly Control SpaceExchangeServer_DomainRecords = new Control("SpaceExchangeServer", "DomainRecords", "spaceexchangeserver/domainrecords");
    public static readonly Control SpaceExchangeServer_OrgDomains = new Control("SpaceExchangeServer", "OrgDomains", "spaceexchangeserver/orgdomains");
    public static readonly Control SpaceExchangeServer_OrgAddDomain = new Control("SpaceExchangeServer", "OrgAddDomain", "spaceexchangeserver/orgadddomain");
    /// <summary>
    /// The O365 domain actions keep "O365" in capitals, while the addresses lowercase it, as in
    /// "o365domainverification".
    /// </summary>
    public static readonly Control SpaceExchangeServer_O365DomainVerification = new Control("SpaceExchangeServer", "O365DomainVerification", "spaceexchangeserver/o365domainverification");
    public static readonly Control SpaceExchangeServer_O365DomainSettings = new Control("SpaceExchangeServer", "O365DomainSettings", "spaceexchangeserver/o365domainsettings");
    /// <summary>
    /// The address joins "settings" and "o365" with no separator, giving
    /// "organizationsettingso365settings".
    /// </summary>
    public static readonly Control SpaceExchangeServer_OrganizationSettingsO365Settings = new Control("SpaceExchangeServer", "OrganizationSettingsO365Settings", "spaceexchangeserver/organizationsettingso365settings");
    public static readonly Control SpaceExchangeServer_Mailboxes = new Control("SpaceExchangeServer", "Mailboxes", "spaceexchangeserver//mailboxes");
    /// <summary>
    /// Word order varies across the mailbox actions. "createmailbox" does not begin with "mailbox",
    /// while "mailboxsettings" and "mailboxdelete" do.
    /// </summary>
    public static readonly Control SpaceExchangeServer_MailboxSettings = new Control("SpaceExchangeServer", "MailboxSettings", "spaceexchangeserver/mailboxsettings");
    public static readonly Control SpaceExchangeServer_CreateMailbox = new Control("SpaceExchangeServer", "CreateMailbox", "spaceexchangeserver/createmailbox");
    public static readonly Control SpaceExchangeServer_MailboxDelete = new Control("SpaceExchangeServer", "MailboxDelete", "spaceexchangeserver/mailboxdelete");
    /// <summary>
    /// MailboxMobile is a prefix of MailboxMobileDetails in both action and address.
    /// </summary>
    public static readonly Control SpaceExchangeServer_MailboxMobile = new Control("SpaceExchangeServer", "MailboxMobile", "spaceexchangeserver/mailboxmobile");
    public static readonly Control SpaceExchangeServer_MailboxMobileDetails = new Control("SpaceExchangeServer", "MailboxMobileDetails", "spaceexchangeserver/mailboxmobiledetails");
    public static readonly Control SpaceExchangeServer_MailboxAddresses = new Control("SpaceExchangeServer", "MailboxAddresses", "spaceexchangeserver/mailboxaddresses");
    public static readonly Control SpaceExchangeServer_MailboxRules = new Control("SpaceExchangeServer", "MailboxRules", "spaceexchangeserver/mailboxrules");
    public static readonly Control SpaceExchangeServer_MailboxMailflow = new Control("SpaceExchangeServer", "MailboxMailflow", "spaceexchangeserver/mailboxmailflow");
    public static readonly Control SpaceExchangeServer_MailboxPermissions = new Control("SpaceExchangeServer", "MailboxPermissions", "spaceexchangeserver/mailboxpermissions");
    public static readonly Control SpaceExchangeServer_MailboxAdvanced = new Control("SpaceExchangeServer", "MailboxAdvanced", "spaceexchangeserver/mailboxadvanced");
    public static readonly Control SpaceExchangeServer_MailboxSetup = new Control("SpaceExchangeServer", "MailboxSetup", "spaceexchangeserver/mailboxsetup");
    public static readonly Control SpaceExchangeServer_MailboxMemberof = new Control("SpaceExchangeServer", "MailboxMemberof", "spaceexchangeserver/mailboxmemberof");
    /// <summary>
    /// "Outofoffice" is written as one word with only its first letter capitalised. The Eo version
    /// below uses the same spelling.
    /// </summary>
    public static readonly Control SpaceExchangeServer_MailboxOutofoffice = new Control("SpaceExchangeServer", "MailboxOutofoffice", "spaceexchangeserver/mailboxoutofoffice");
    /// <summary>
    /// "spaceexchangeserver/contacts" is a prefix of "spaceexchangeserver/contactsettings" on the
    /// next line, so StartsWith on the list address also matches the settings page.
    /// </summary>
    public static readonly Control SpaceExchangeServer_Contacts = new Control("SpaceExchangeServer", "Contacts", "spaceexchangeserver/contacts");
    public static readonly Control SpaceExchangeServer_ContactSettings = new Control("SpaceExchangeServer", "ContactSettings", "spaceexchangeserver/contactsettings");
    public static readonly Control SpaceExchangeServer_CreateContact = new Control("SpaceExchangeServer", "CreateContact", "spaceexchangeserver/createcontact");
    public static readonly Control SpaceExchangeServer_ContactMailflow = new Control("SpaceExchangeServer", "ContactMailflow", "spaceexchangeserver/contactmailflow");
    /// <summary>
    /// "spaceexchangeserver/dlists" is a prefix of both "dlistsettings" and "dlistsreport", so a
    /// StartsWith test on the list page catches both.
    /// </summary>
    public static readonly Control SpaceExchangeServer_Dlists = new Control("SpaceExchangeServer", "Dlists", "spaceexchangeserver/dlists");
    public static readonly Control SpaceExchangeServer_DlistSettings = new Control("SpaceExchangeServer", "DlistSettings", "spaceexchangeserver/dlistsettings");
    public static readonly Control SpaceExchangeServer_DlistsReport = new Control("SpaceExchangeServer", "DlistsReport", "spaceexchangeserver/dlistsreport");
    public static readonly Control SpaceExchangeServer_CreateDlist = new Control("SpaceExchangeServer", "CreateDlist", "spaceexchangeserver/createdlist");
    public static readonly Control SpaceExchangeServer_DlistAddresses = new Control("SpaceExchangeServer", "DlistAddresses", "spaceexchangeserver/dlistaddresses");
    public static readonly Control SpaceExchangeServer_DlistMailflow = new Control("SpaceExchangeServer", "DlistMailflow", "spaceexchangeserver/dlistmailflow");
    public static readonly Control SpaceExchangeServer_DlistPermissions = new Control("SpaceExchangeServer", "DlistPermissions", "spaceexchangeserver/dlistpermissions");
    public static readonly Control SpaceExchangeServer_DlistMemberof = new Control("SpaceExchangeServer", "DlistMemberof", "spaceexchangeserver/dlistmemberof");
    /// <summary>
    /// The DynamicDistributionLists family has a list page, Create, Edit and five further Edit
    /// tabs. Each tab address extends "dynamicdistributionlistsedit". The Eo family below repeats
    /// these and adds EditAllMembers.
    /// </summary>
    public static readonly Control SpaceExchangeServer_DynamicDistributionLists = new Control("SpaceExchangeServer", "DynamicDistributionLists", "spaceexchangeserver/dynamicdistributionlists");
    public static readonly Control SpaceExchangeServer_DynamicDistributionListsCreate = new Control("SpaceExchangeServer", "DynamicDistributionListsCreate", "spaceexchangeserver/dynamicdistributionlistscreate");
    public static readonly Control SpaceExchangeServer_DynamicDistributionListsEdit = new Control("SpaceExchangeServer", "DynamicDistributionListsEdit", "spaceexchangeserver/dynamicdistributionlistsedit");
    public static readonly Control SpaceExchangeServer_DynamicDistributionListsEditDeliveryManagement = new Control("SpaceExchangeServer", "DynamicDistributionListsEditDeliveryManagement", "spaceexchangeserver/dynamicdistributionlistseditdeliverymanagement");
    public static readonly Control SpaceExchangeServer_DynamicDistributionListsEditMessageApproval = new Control("SpaceExchangeServer", "DynamicDistributionListsEditMessageApproval", "spaceexchangeserver/dynamicdistributionlistseditmessageapproval");
    public static readonly Control SpaceExchangeServer_DynamicDistributionListsEditEmailOptions = new Control("SpaceExchangeServer", "DynamicDistributionListsEditEmailOptions", "spaceexchangeserver/dynamicdistributionlistseditemailoptions");
    public static readonly Control SpaceExchangeServer_DynamicDistributionListsEditMailtip = new Control("SpaceExchangeServer", "DynamicDistributionListsEditMailtip", "spaceexchangeserver/dynamicdistributionlistseditmailtip");
    public static readonly Control SpaceExchangeServer_DynamicDistributionListsEditGroupDelegation = new Control("SpaceExchangeServer", "DynamicDistributionListsEditGroupDelegation", "spaceexchangeserver/dynamicdistributionlistseditgroupdelegation");
    /// <summary>
    /// Jrules and CreateJrules keep a lower-case r. The Eo equivalents later spell the word out as
    /// "EoJournalingRules".
    /// </summary>
    public static readonly Control SpaceExchangeServer_Jrules = new Control("SpaceExchangeServer", "Jrules", "spaceexchangeserver/jrules");
    public static readonly Control SpaceExchangeServer_CreateJrules = new Control("SpaceExchangeServer", "CreateJrules", "spaceexchangeserver/createjrules");
    public static readonly Control SpaceExchangeServer_JrulesSettings = new Control("SpaceExchangeServer", "JrulesSettings", "spaceexchangeserver/jrulessettings");
    /// <summary>
    /// "spaceexchangeserver/publicfolders" is a prefix of "publicfoldersettings" but not of
    /// "publicfolderaddresses", which has no s after "publicfolder".
    /// </summary>
    public static readonly Control SpaceExchangeServer_PublicFolders = new Control("SpaceExchangeServer", "PublicFolders", "spaceexchangeserver/publicfolders");
    public static readonly Control SpaceExchangeServer_PublicFolderSettings = new Control("SpaceExchangeServer", "PublicFolderSettings", "spaceexchangeserver/publicfoldersettings");
    public static readonly Control SpaceExchangeServer_CreatePublicFolder = new Control("SpaceExchangeServer", "CreatePublicFolder", "spaceexchangeserver/createpublicfolder");
    public static readonly Control SpaceExchangeServer_PublicFolderAddresses = new Control("SpaceExchangeServer", "PublicFolderAddresses", "spaceexchangeserver/publicfolderaddresses");
    public static readonly Control SpaceExchangeServer_PublicFolderMailflow = new Control("SpaceExchangeServer", "PublicFolderMailflow", "spaceexchangeserver/publicfoldermailflow");
    public static readonly Control SpaceExchangeServer_PublicFolderMailenable = new Control("SpaceExchangeServer", "PublicFolderMailenable", "spaceexchangeserver/publicfoldermailenable");
    public static readonly Control SpaceExchangeServer_ActivesyncPolicy = new Control("SpaceExchangeServer", "ActivesyncPolicy", "spaceexchangeserver/activesyncpolicy");
    /// <summary>
    /// Mailboxplans, AddMailboxplan and EditMailboxPlan disagree on the case of "plan". Every
    /// address lowercases it, so the addresses agree where the actions do not.
    /// </summary>
    public static readonly Control SpaceExchangeServer_Mailboxplans = new Control("SpaceExchangeServer", "Mailboxplans", "spaceexchangeserver/mailboxplans");
    public static readonly Control SpaceExchangeServer_AddMailboxplan = new Control("SpaceExchangeServer", "AddMailboxplan", "spaceexchangeserver/addmailboxplan");
    public static readonly Control SpaceExchangeServer_EditMailboxPlan = new Control("SpaceExchangeServer", "EditMailboxPlan", "spaceexchangeserver/editmailboxplan");
    /// <summary>
    /// "Exchangemailboxrules" is lower case after its first letter, while the
    /// ExchangeOnlineMailboxRules actions later use camel case. Both forms become lower case in the
    /// address.
    /// </summary>
    public static readonly Control SpaceExchangeServer_Exchangemailboxrules = new Control("SpaceExchangeServer", "Exchangemailboxrules", "spaceexchangeserver/exchangemailboxrules");
    public static readonly Control SpaceExchangeServer_AddExchangemailboxrule = new Control("SpaceExchangeServer", "AddExchangemailboxrule", "spaceexchangeserver/addexchangemailboxrule");
    public static readonly Control SpaceExchangeServer_EditExchangemailboxrule = new Control("SpaceExchangeServer", "EditExchangemailboxrule", "spaceexchangeserver/editexchangemailboxrule");
    /// <summary>
    /// This address keeps a capital R, "spaceexchangeserver/transportRules", and the next one also
    /// keeps a capital E, "transportRulesEdit". The Eo versions further down are all lower case, as
    /// in "eotransportrules".
    /// </summary>
    public static readonly Control SpaceExchangeServer_TransportRules = new Control("SpaceExchangeServer", "TransportRules", "spaceexchangeserver/transportRules");
    public static readonly Control SpaceExchangeServer_TransportRulesEdit = new Control("SpaceExchangeServer", "TransportRulesEdit", "spaceexchangeserver/transportRulesEdit");
    /// <summary>
    /// The action is singular, "Retentionpolicy", while the address is plural, "retentionpolicies".
    /// The tag entry on the next line stays singular in both.
    /// </summary>
    public static readonly Control SpaceExchangeServer_Retentionpolicy = new Control("SpaceExchangeServer", "Retentionpolicy", "spaceexchangeserver/retentionpolicies");
    public static readonly Control SpaceExchangeServer_Retentionpolicytag = new Control("SpaceExchangeServer", "Retentionpolicytag", "spaceexchangeserver/retentionpolicytag");
    /// <summary>
    /// "spaceexchangeserver/storageusage" is a prefix of the StorageUsageDetails address on the
    /// next line.
    /// </summary>
    public static readonly Control SpaceExchangeServer_StorageUsage = new Control("SpaceExchangeServer", "StorageUsage", "spaceexchangeserver/storageusage");
    public static readonly Control SpaceExchangeServer_StorageUsageDetails = new Control("SpaceExchangeServer", "StorageUsageDetails", "spaceexchangeserver/storageusagedetails");
    /// <summary>
    /// Disclaimers comes with Edit, Users and Add. The same four actions appear again under
    /// SpaceExchangeOnline with that group's prefix.
    /// </summary>
    public static readonly Control SpaceExchangeServer_Disclaimers = new Control("SpaceExchangeServer", "Disclaimers", "spaceexchangeserver/disclaimers");
    public static readonly Control SpaceExchangeServer_DisclaimerEdit = new Control("SpaceExchangeServer", "DisclaimerEdit", "spaceexchangeserver/disclaimeredit");
    public static readonly Control SpaceExchangeServer_DisclaimerUsers = new Control("SpaceExchangeServer", "DisclaimerUsers", "spaceexchangeserver/disclaimerusers");
    public static readonly Control SpaceExchangeServer_DisclaimerAdd = new Control("SpaceExchangeServer", "DisclaimerAdd", "spaceexchangeserver/disclaimeradd");
    /// <summary>
    /// The Sharepoint and SharepointEnterprise families mirror each other with six actions each:
    /// Sitecollections, EditSitecollection, BackupSitecollection, RestoreSitecollection,
    /// StorageUsage and StorageSettings.
    /// </summary>
    public static readonly Control SpaceExchangeServer_SharepointSitecollections = new Control("SpaceExchangeServer", "SharepointSitecollections", "spaceexchangeserver/sharepointsitecollections");
    public static readonly Control SpaceExchangeServer_SharepointEditSitecollection = new Control("SpaceExchangeServer", "SharepointEditSitecollection", "spaceexchangeserver/sharepointeditsitecollection");
    public static readonly Control SpaceExchangeServer_SharepointBackupSitecollection = new Control("SpaceExchangeServer", "SharepointBackupSitecollection", "spaceexchangeserver/sharepointbackupsitecollection");
    public static readonly Control SpaceExchangeServer_SharepointRestoreSitecollection = new Control("SpaceExchangeServer", "SharepointRestoreSitecollection", "spaceexchangeserver/sharepointrestoresitecollection");
    public static readonly Control SpaceExchangeServer_SharepointStorageUsage = new Control("SpaceExchangeServer", "SharepointStorageUsage", "spaceexchangeserver/sharepointstorageusage");
    public static readonly Control SpaceExchangeServer_SharepointStorageSettings = new Control("SpaceExchangeServer", "SharepointStorageSettings", "spaceexchangeserver/sharepointstoragesettings");
    public static readonly Control SpaceExchangeServer_SharepointEnterpriseSitecollections = new Control("SpaceExchangeServer", "SharepointEnterpriseSitecollections", "spaceexchangeserver/sharepointenterprisesitecollections");
    public static readonly Control SpaceExchangeServer_SharepointEnterpriseEditSitecollection = new Control("SpaceExchangeServer", "SharepointEnterpriseEditSitecollection", "spaceexchangeserver/sharepointenterpriseeditsitecollection");
    public static readonly Control SpaceExchangeServer_SharepointEnterpriseBackupSitecollection = new Control("SpaceExchangeServer", "SharepointEnterpriseBackupSitecollection", "spaceexchangeserver/sharepointenterprisebackupsitecollection");
    public static readonly Control SpaceExchangeServer_SharepointEnterpriseRestoreSitecollection = new Control("SpaceExchangeServer", "SharepointEnterpriseRestoreSitecollection", "spaceexchangeserver/sharepointenterpriserestoresitecollection");
    public static readonly Control SpaceExchangeServer_SharepointEnterpriseStorageUsage = new Control("SpaceExchangeServer", "SharepointEnterpriseStorageUsage", "spaceexchangeserver/sharepointenterprisestorageusage");
    public static readonly Control SpaceExchangeServer_SharepointEnterpriseStorageSettings = new Control("SpaceExchangeServer", "SharepointEnterpriseStorageSettings", "spaceexchangeserver/sharepointenterprisestoragesettings");
    /// <summary>
    /// The EnterpriseStorage actions mix "EnterpriseStorage" and "Enterprisestorage", as in
    /// EnterprisestorageFolderSettingsOwaEditing and EnterprisestorageDashboard. Their addresses
    /// are lower case, so only the action strings differ in case.
    /// </summary>
    public static readonly Control SpaceExchangeServer_EnterpriseStorageFolders = new Control("SpaceExchangeServer", "EnterpriseStorageFolders", "spaceexchangeserver/enterprisestoragefolders");
    public static readonly Control SpaceExchangeServer_EnterpriseStorageFolderSettings = new Control("SpaceExchangeServer", "EnterpriseStorageFolderSettings", "spaceexchangeserver/enterprisestoragefoldersettings");
    public static readonly Control SpaceExchangeServer_CreateEnterpriseStorageFolder = new Control("SpaceExchangeServer", "CreateEnterpriseStorageFolder", "spaceexchangeserver/createenterprisestoragefolder");
    /// <summary>
    /// "enterprisestoragefoldersettings" is a prefix of both the FolderPermissions and the
    /// OwaEditing addresses.
    /// </summary>
    public static readonly Control SpaceExchangeServer_EnterpriseStorageFolderSettingsFolderPermissions = new Control("SpaceExchangeServer", "EnterpriseStorageFolderSettingsFolderPermissions", "spaceexchangeserver/enterprisestoragefoldersettingsfolderpermissions");
    public static readonly Control SpaceExchangeServer_EnterprisestorageFolderSettingsOwaEditing = new Control("SpaceExchangeServer", "EnterprisestorageFolderSettingsOwaEditing", "spaceexchangeserver/enterprisestoragefoldersettingsowaediting");
    /// <summary>
    /// These CloudFolder reports belong to SpaceExchangeServer. The separate group
    /// CloudFoldersDashboard has its own "/index" address.
    /// </summary>
    public static readonly Control SpaceExchangeServer_CloudFolderFileCheckReport = new Control("SpaceExchangeServer", "CloudFolderFileCheckReport", "spaceexchangeserver/cloudfolderfilecheckreport");
    public static readonly Control SpaceExchangeServer_CloudFoldersReport = new Control("SpaceExchangeServer", "CloudFoldersReport", "spaceexchangeserver/cloudfoldersreport");
    public static readonly Control SpaceExchangeServer_EnterpriseStoragePersonalFolders = new Control("SpaceExchangeServer", "EnterpriseStoragePersonalFolders", "spaceexchangeserver/enterprisestoragepersonalfolders");
    public static readonly Control SpaceExchangeServer_EnterprisestorageDashboard = new Control("SpaceExchangeServer", "EnterprisestorageDashboard", "spaceexchangeserver/enterprisestoragedashboard");
    /// <summary>
    /// The Rds actions cover collections, applications and servers. RdsCollections,
    /// RdsEditCollection and RdsCreateCollection do not share a prefix, because the verb comes
    /// before "Collection" in two of them.
    /// </summary>
    public static readonly Control SpaceExchangeServer_RdsCollections = new Control("SpaceExchangeServer", "RdsCollections", "spaceexchangeserver/rdscollections");
    public static readonly Control SpaceExchangeServer_RdsEditCollection = new Control("SpaceExchangeServer", "RdsEditCollection", "spaceexchangeserver/rdseditcollection");
    public static readonly Control SpaceExchangeServer_RdsCreateCollection = new Control("SpaceExchangeServer", "RdsCreateCollection", "spaceexchangeserver/rdscreatecollection");
    public static readonly Control SpaceExchangeServer_RdsImportCollection = new Control("SpaceExchangeServer", "RdsImportCollection", "spaceexchangeserver/rdsimportcollection");
    public static readonly Control SpaceExchangeServer_RdsCollectionEditApps = new Control("SpaceExchangeServer", "RdsCollectionEditApps", "spaceexchangeserver/rdscollectioneditapps");
    public static readonly Control SpaceExchangeServer_RdsCollectionProfileDisks = new Control("SpaceExchangeServer", "RdsCollectionProfileDisks", "spaceexchangeserver/rdscollectionprofiledisks");
    public static readonly Control SpaceExchangeServer_RdsCollectionEditUsers = new Control("SpaceExchangeServer", "RdsCollectionEditUsers", "spaceexchangeserver/rdscollectioneditusers");
    /// <summary>
    /// The action is plural ("RdsApplicationEditUsers"), but the address ends in "edituser". The
    /// two are not related by a naming rule.
    /// </summary>
    public static readonly Control SpaceExchangeServer_RdsApplicationEditUsers = new Control("SpaceExchangeServer", "RdsApplicationEditUsers", "spaceexchangeserver/rdsapplicationedituser");
    public static readonly Control SpaceExchangeServer_RdsCollectionLocalAdmins = new Control("SpaceExchangeServer", "RdsCollectionLocalAdmins", "spaceexchangeserver/rdscollectionlocaladmins");
    public static readonly Control SpaceExchangeServer_RdsCollectionUserExperience = new Control("SpaceExchangeServer", "RdsCollectionUserExperience", "spaceexchangeserver/rdscollectionuserexperience");
    public static readonly Control SpaceExchangeServer_RdsSetupLetter = new Control("SpaceExchangeServer", "RdsSetupLetter", "spaceexchangeserver/rdssetupletter");
    /// <summary>
    /// RdsEditCollectionSettings, RdsEditCollectionCustomSettings and RdsEditCollectionCustomApps
    /// each extend the "rdseditcollection" address of RdsEditCollection above.
    /// </summary>
    public static readonly Control SpaceExchangeServer_RdsEditCollectionSettings = new Control("SpaceExchangeServer", "RdsEditCollectionSettings", "spaceexchangeserver/rdseditcollectionsettings");
    public static readonly Control SpaceExchangeServer_RdsCollectionUserSessions = new Control("SpaceExchangeServer", "RdsCollectionUserSessions", "spaceexchangeserver/rdscollectionusersessions");
    public static readonly Control SpaceExchangeServer_RdsEditCollectionCustomSettings = new Control("SpaceExchangeServer", "RdsEditCollectionCustomSettings", "spaceexchangeserver/rdseditcollectioncustomsettings");
    public static readonly Control SpaceExchangeServer_RdsEditCollectionCustomApps = new Control("SpaceExchangeServer", "RdsEditCollectionCustomApps", "spaceexchangeserver/rdseditcollectioncustomapps");
    /// <summary>
    /// This address is "spaceexchangeserver/rdsservers", while the standalone RDSServers group
    /// later uses "rdsservers/index". The word "rdsservers" appears in both, but in different
    /// segments.
    /// </summary>
    public static readonly Control SpaceExchangeServer_RdsServers = new Control("SpaceExchangeServer", "RdsServers", "spaceexchangeserver/rdsservers");
    public static readonly Control SpaceExchangeServer_RdsAddServer = new Control("SpaceExchangeServer", "RdsAddServer", "spaceexchangeserver/rdsaddserver");
    /// <summary>
    /// "spaceexchangeserver/devices" is a prefix of the DevicesSettings, DevicesMap,
    /// DevicesRemoteUsers and DevicesT2TMigrationStatus addresses.
    /// </summary>
    public static readonly Control SpaceExchangeServer_Devices = new Control("SpaceExchangeServer", "Devices", "spaceexchangeserver/devices");
    public static readonly Control SpaceExchangeServer_WindowsUpdateDashboard = new Control("SpaceExchangeServer", "WindowsUpdateDashboard", "spaceexchangeserver/windowsupdateDashboard");
    public static readonly Control SpaceExchangeServer_DexDashboard = new Control("SpaceExchangeServer", "DexDashboard", "spaceexchangeserver/dexDashboard");
    /// <summary>
    /// DeviceDetails uses the singular "Device", so its address does not fall under the "devices"
    /// prefix that the nearby device pages share.
    /// </summary>
    public static readonly Control SpaceExchangeServer_DeviceDetails = new Control("SpaceExchangeServer", "DeviceDetails", "spaceexchangeserver/devicedetails");
    public static readonly Control SpaceExchangeServer_DevicesSettings = new Control("SpaceExchangeServer", "DevicesSettings", "spaceexchangeserver/devicessettings");
    public static readonly Control SpaceExchangeServer_DevicesSettingsAdd = new Control("SpaceExchangeServer", "DevicesSettingsAdd", "spaceexchangeserver/devicessettingsadd");
    public static readonly Control SpaceExchangeServer_DevicesSettingsEdit = new Control("SpaceExchangeServer", "DevicesSettingsEdit", "spaceexchangeserver/devicessettingsedit");
    public static readonly Control SpaceExchangeServer_DevicesMap = new Control("SpaceExchangeServer", "DevicesMap", "spaceexchangeserver/devicesmap");
    public static readonly Control SpaceExchangeServer_UnmanagedDevices = new Control("SpaceExchangeServer", "UnmanagedDevices", "spaceexchangeserver/unmanageddevices");
    /// <summary>
    /// AgentlessDevicesProfiles and AgentlessComplianceProfiles each have an Edit companion, and
    /// the two Edit entries are declared in the reverse order of their list pages.
    /// </summary>
    public static readonly Control SpaceExchangeServer_AgentlessDevicesProfiles = new Control("SpaceExchangeServer", "AgentlessDevicesProfiles", "spaceexchangeserver/agentlessdevicesprofiles");
    public static readonly Control SpaceExchangeServer_AgentlessComplianceProfiles = new Control("SpaceExchangeServer", "AgentlessComplianceProfiles", "spaceexchangeserver/agentlesscomplianceprofiles");
    public static readonly Control SpaceExchangeServer_AgentlessComplianceProfilesEdit = new Control("SpaceExchangeServer", "AgentlessComplianceProfilesEdit", "spaceexchangeserver/agentlesscomplianceprofilesedit");
    public static readonly Control SpaceExchangeServer_AgentlessDevicesProfilesEdit = new Control("SpaceExchangeServer", "AgentlessDevicesProfilesEdit", "spaceexchangeserver/agentlessdevicesprofilesedit");
    /// <summary>
    /// WindowsAutopilotProfiles comes with Add and Edit. The standalone WindowsAutopilotTemplates
    /// group later has the same Add and Edit shape under "windowsautopilottemplates/".
    /// </summary>
    public static readonly Control SpaceExchangeServer_WindowsAutopilotProfiles = new Control("SpaceExchangeServer", "WindowsAutopilotProfiles", "spaceexchangeserver/windowsautopilotprofiles");
    public static readonly Control SpaceExchangeServer_WindowsAutopilotProfilesAdd = new Control("SpaceExchangeServer", "WindowsAutopilotProfilesAdd", "spaceexchangeserver/windowsautopilotprofilesadd");
    public static readonly Control SpaceExchangeServer_WindowsAutopilotProfilesEdit = new Control("SpaceExchangeServer", "WindowsAutopilotProfilesEdit", "spaceexchangeserver/windowsautopilotprofilesedit");
    public static readonly Control SpaceExchangeServer_EspProfiles = new Control("SpaceExchangeServer", "EspProfiles", "spaceexchangeserver/espprofiles");
    public static readonly Control SpaceExchangeServer_EspProfilesEdit = new Control("SpaceExchangeServer", "EspProfilesEdit", "spaceexchangeserver/espprofilesedit");
    /// <summary>
    /// "T2T" keeps its capitals in the action, and the address lowercases it, as in
    /// "devicest2tmigrationstatus".
    /// </summary>
    public static readonly Control SpaceExchangeServer_DevicesT2TMigrationStatus = new Control("SpaceExchangeServer", "DevicesT2TMigrationStatus", "spaceexchangeserver/devicest2tmigrationstatus");
    /// <summary>
    /// "spaceexchangeserver/applications" is a prefix of the Add and Edit addresses that follow.
    /// The separate DevicesApplications group later offers the same three actions.
    /// </summary>
    public static readonly Control SpaceExchangeServer_Applications = new Control("SpaceExchangeServer", "Applications", "spaceexchangeserver/applications");
    public static readonly Control SpaceExchangeServer_ApplicationsAdd = new Control("SpaceExchangeServer", "ApplicationsAdd", "spaceexchangeserver/applicationsadd");
    public static readonly Control SpaceExchangeServer_ApplicationsEdit = new Control("SpaceExchangeServer", "ApplicationsEdit", "spaceexchangeserver/applicationsedit");
    public static readonly Control SpaceExchangeServer_DeviceEditNote = new Control("SpaceExchangeServer", "DeviceEditNote", "spaceexchangeserver/deviceeditnote");
    public static readonly Control SpaceExchangeServer_DeviceViewNote = new Control("SpaceExchangeServer", "DeviceViewNote", "spaceexchangeserver/deviceviewnote");
    /// <summary>
    /// LogAnalyticsWorkspaces is a prefix of LogAnalyticsWorkspacesEdit in both action and address.
    /// </summary>
    public static readonly Control SpaceExchangeServer_LogAnalyticsWorkspaces = new Control("SpaceExchangeServer", "LogAnalyticsWorkspaces", "spaceexchangeserver/loganalyticsworkspaces");
    public static readonly Control SpaceExchangeServer_LogAnalyticsWorkspacesEdit = new Control("SpaceExchangeServer", "LogAnalyticsWorkspacesEdit", "spaceexchangeserver/loganalyticsworkspacesedit");
    public static readonly Control SpaceExchangeServer_FederationDomains = new Control("SpaceExchangeServer", "FederationDomains", "spaceexchangeserver/federationdomains");
    /// <summary>
    /// EnterprisestorageDriveMaps keeps the lower-case s, while CreateEnterpriseStorageDriveMap
    /// uses a capital S and the singular "Map".
    /// </summary>
    public static readonly Control SpaceExchangeServer_EnterprisestorageDriveMaps = new Control("SpaceExchangeServer", "EnterprisestorageDriveMaps", "spaceexchangeserver/enterprisestoragedrivemaps");
    public static readonly Control SpaceExchangeServer_CreateEnterpriseStorageDriveMap = new Control("SpaceExchangeServer", "CreateEnterpriseStorageDriveMap", "spaceexchangeserver/createenterprisestoragedrivemap");
    /// <summary>
    /// TeamsUsers and EditTeamsUser switch from plural to singular, as TeamsUserPlans and
    /// AddTeamsUserPlan do.
    /// </summary>
    public static readonly Control SpaceExchangeServer_TeamsUsers = new Control("SpaceExchangeServer", "TeamsUsers", "spaceexchangeserver/teamsusers");
    public static readonly Control SpaceExchangeServer_EditTeamsUser = new Control("SpaceExchangeServer", "EditTeamsUser", "spaceexchangeserver/editteamsuser");
    public static readonly Control SpaceExchangeServer_TeamsUserPlans = new Control("SpaceExchangeServer", "TeamsUserPlans", "spaceexchangeserver/teamsuserplans");
    public static readonly Control SpaceExchangeServer_AddTeamsUserPlan = new Control("SpaceExchangeServer", "AddTeamsUserPlan", "spaceexchangeserver/addteamsuserplan");
    /// <summary>
    /// SharepointOnline is a third family beside Sharepoint and SharepointEnterprise above. It has
    /// its own actions, including the permissions reports and the OneDrive shortcuts.
    /// </summary>
    public static readonly Control SpaceExchangeServer_SharepointOnlineSitecollections = new Control("SpaceExchangeServer", "SharepointOnlineSitecollections", "spaceexchangeserver/sharepointonlinesitecollections");
    public static readonly Control SpaceExchangeServer_SharepointOnlineEditSitecollection = new Control("SpaceExchangeServer", "SharepointOnlineEditSitecollection", "spaceexchangeserver/sharepointonlineeditsitecollection");
    public static readonly Control SpaceExchangeServer_SharepointOnlinePermissionsReport = new Control("SpaceExchangeServer", "SharepointOnlinePermissionsReport", "spaceexchangeserver/sharepointonlinepermissionsreport");
    public static readonly Control SpaceExchangeServer_SharepointOnlineListPermissions = new Control("SpaceExchangeServer", "SharepointOnlineListPermissions", "spaceexchangeserver/sharepointonlinelistpermissions");
    public static readonly Control SpaceExchangeServer_SharepointOnlineStorageUsage = new Control("SpaceExchangeServer", "SharepointOnlineStorageUsage", "spaceexchangeserver/sharepointonlinestorageusage");
    /// <summary>
    /// The OneDrive shortcuts address is a prefix of the Create address on the next line.
    /// </summary>
    public static readonly Control SpaceExchangeServer_SharepointOnlineOneDriveShortcuts = new Control("SpaceExchangeServer", "SharepointOnlineOneDriveShortcuts", "spaceexchangeserver/sharepointonlineonedriveshortcuts");
    public static readonly Control SpaceExchangeServer_SharepointOnlineOneDriveShortcutsCreate = new Control("SpaceExchangeServer", "SharepointOnlineOneDriveShortcutsCreate", "spaceexchangeserver/sharepointonlineonedriveshortcutscreate");
    /// <summary>
    /// The Eo actions mirror many earlier actions with an "Eo" prefix, which appears as "eo" in the
    /// address. "spaceexchangeserver/eomailboxrules" and "spaceexchangeserver/mailboxrules" share
    /// nothing past the slash.
    /// </summary>
    public static readonly Control SpaceExchangeServer_EoMailboxes = new Control("SpaceExchangeServer", "EoMailboxes", "spaceexchangeserver/eomailboxes");
    /// <summary>
    /// EoMailboxesEdit is plural, while the tabs that follow use the singular "EoMailboxEdit".
    /// "eomailboxesedit" and "eomailboxedit" are different prefixes.
    /// </summary>
    public static readonly Control SpaceExchangeServer_EoMailboxesEdit = new Control("SpaceExchangeServer", "EoMailboxesEdit", "spaceexchangeserver/eomailboxesedit");
    public static readonly Control SpaceExchangeServer_EoMailboxEditFeatures = new Control("SpaceExchangeServer", "EoMailboxEditFeatures", "spaceexchangeserver/eomailboxeditfeatures");
    public static readonly Control SpaceExchangeServer_EoMailboxEditUsage = new Control("SpaceExchangeServer", "EoMailboxEditUsage", "spaceexchangeserver/eomailboxeditusage");
    public static readonly Control SpaceExchangeServer_EoMailboxEditGeneralAttributes = new Control("SpaceExchangeServer", "EoMailboxEditGeneralAttributes", "spaceexchangeserver/eomailboxeditgeneralattributes");
    public static readonly Control SpaceExchangeServer_EoMailboxEditGeneral = new Control("SpaceExchangeServer", "EoMailboxEditGeneral", "spaceexchangeserver/eomailboxeditgeneral");
    public static readonly Control SpaceExchangeServer_EoMailboxEditContactinfo = new Control("SpaceExchangeServer", "EoMailboxEditContactinfo", "spaceexchangeserver/eomailboxeditcontactinfo");
    public static readonly Control SpaceExchangeServer_EoMailboxEditOrganization = new Control("SpaceExchangeServer", "EoMailboxEditOrganization", "spaceexchangeserver/eomailboxeditorganization");
    public static readonly Control SpaceExchangeServer_EoMailboxEditEmailaddresses = new Control("SpaceExchangeServer", "EoMailboxEditEmailaddresses", "spaceexchangeserver/eomailboxeditemailaddresses");
    /// <summary>
    /// EoMailboxRules sits among the EoMailboxEdit tabs but does not share their "eomailboxedit"
    /// prefix.
    /// </summary>
    public static readonly Control SpaceExchangeServer_EoMailboxRules = new Control("SpaceExchangeServer", "EoMailboxRules", "spaceexchangeserver/eomailboxrules");
    public static readonly Control SpaceExchangeServer_EoMailboxEditMemberof = new Control("SpaceExchangeServer", "EoMailboxEditMemberof", "spaceexchangeserver/eomailboxeditmemberof");
    public static readonly Control SpaceExchangeServer_EoMailboxEditMailtip = new Control("SpaceExchangeServer", "EoMailboxEditMailtip", "spaceexchangeserver/eomailboxeditmailtip");
    public static readonly Control SpaceExchangeServer_EoMailboxEditDelegation = new Control("SpaceExchangeServer", "EoMailboxEditDelegation", "spaceexchangeserver/eomailboxeditdelegation");
    public static readonly Control SpaceExchangeServer_EoMailboxOutofoffice = new Control("SpaceExchangeServer", "EoMailboxOutofoffice", "spaceexchangeserver/eomailboxoutofoffice");
    public static readonly Control SpaceExchangeServer_EoMailboxMailflow = new Control("SpaceExchangeServer", "EoMailboxMailflow", "spaceexchangeserver/eomailboxmailflow");
    public static readonly Control SpaceExchangeServer_EoMailboxMobile = new Control("SpaceExchangeServer", "EoMailboxMobile", "spaceexchangeserver/eomailboxmobile");
    public static readonly Control SpaceExchangeServer_EoMailboxMobileDetails = new Control("SpaceExchangeServer", "EoMailboxMobileDetails", "spaceexchangeserver/eomailboxmobiledetails");
    public static readonly Control SpaceExchangeServer_EoMailboxSignatures = new Control("SpaceExchangeServer", "EoMailboxSignatures", "spaceexchangeserver/eomailboxsignatures");
    /// <summary>
    /// EoContactCreate puts the verb last, unlike CreateContact among the earlier contact actions.
    /// </summary>
    public static readonly Control SpaceExchangeServer_EoContacts = new Control("SpaceExchangeServer", "EoContacts", "spaceexchangeserver/eocontacts");
    public static readonly Control SpaceExchangeServer_EoContactCreate = new Control("SpaceExchangeServer", "EoContactCreate", "spaceexchangeserver/eocontactcreate");
    public static readonly Control SpaceExchangeServer_EoContactGeneralSettings = new Control("SpaceExchangeServer", "EoContactGeneralSettings", "spaceexchangeserver/eocontactgeneralsettings");
    public static readonly Control SpaceExchangeServer_EoContactMailFlow = new Control("SpaceExchangeServer", "EoContactMailFlow", "spaceexchangeserver/eocontactmailflow");
    /// <summary>
    /// EoDlists, EoDlistsGeneralSettings, EoDlistsCreate and EoDlistsReport use the plural, while
    /// EoDlistAddresses through EoDlistMailflow use the singular. "eodlists" is a prefix of the
    /// plural forms only.
    /// </summary>
    public static readonly Control SpaceExchangeServer_EoDlists = new Control("SpaceExchangeServer", "EoDlists", "spaceexchangeserver/eodlists");
    public static readonly Control SpaceExchangeServer_EoDlistsGeneralSettings = new Control("SpaceExchangeServer", "EoDlistsGeneralSettings", "spaceexchangeserver/eodlistsgeneralsettings");
    public static readonly Control SpaceExchangeServer_EoDlistsCreate = new Control("SpaceExchangeServer", "EoDlistsCreate", "spaceexchangeserver/eodlistscreate");
    public static readonly Control SpaceExchangeServer_EoDlistAddresses = new Control("SpaceExchangeServer", "EoDlistAddresses", "spaceexchangeserver/eodlistaddresses");
    public static readonly Control SpaceExchangeServer_EoDlistMemberof = new Control("SpaceExchangeServer", "EoDlistMemberof", "spaceexchangeserver/eodlistmemberof");
    public static readonly Control SpaceExchangeServer_EoDlistPermissions = new Control("SpaceExchangeServer", "EoDlistPermissions", "spaceexchangeserver/eodlistpermissions");
    public static readonly Control SpaceExchangeServer_EoDlistMailflow = new Control("SpaceExchangeServer", "EoDlistMailflow", "spaceexchangeserver/eodlistmailflow");
    public static readonly Control SpaceExchangeServer_EoDlistsReport = new Control("SpaceExchangeServer", "EoDlistsReport", "spaceexchangeserver/eodlistsreport");
    /// <summary>
    /// Each of these eight addresses begins with "eomailenabledsecuritygroups", the Report page
    /// included. StartsWith on the list address therefore matches all eight.
    /// </summary>
    public static readonly Control SpaceExchangeServer_EoMailEnabledSecurityGroups = new Control("SpaceExchangeServer", "EoMailEnabledSecurityGroups", "spaceexchangeserver/eomailenabledsecuritygroups");
    public static readonly Control SpaceExchangeServer_EoMailEnabledSecurityGroupsGeneralSettings = new Control("SpaceExchangeServer", "EoMailEnabledSecurityGroupsGeneralSettings", "spaceexchangeserver/eomailenabledsecuritygroupsgeneralsettings");
    public static readonly Control SpaceExchangeServer_EoMailEnabledSecurityGroupsCreate = new Control("SpaceExchangeServer", "EoMailEnabledSecurityGroupsCreate", "spaceexchangeserver/eomailenabledsecuritygroupscreate");
    public static readonly Control SpaceExchangeServer_EoMailEnabledSecurityGroupsAddresses = new Control("SpaceExchangeServer", "EoMailEnabledSecurityGroupsAddresses", "spaceexchangeserver/eomailenabledsecuritygroupsaddresses");
    public static readonly Control SpaceExchangeServer_EoMailEnabledSecurityGroupsMemberof = new Control("SpaceExchangeServer", "EoMailEnabledSecurityGroupsMemberof", "spaceexchangeserver/eomailenabledsecuritygroupsmemberof");
    public static readonly Control SpaceExchangeServer_EoMailEnabledSecurityGroupsPermissions = new Control("SpaceExchangeServer", "EoMailEnabledSecurityGroupsPermissions", "spaceexchangeserver/eomailenabledsecuritygroupspermissions");
    public static readonly Control SpaceExchangeServer_EoMailEnabledSecurityGroupsMailflow = new Control("SpaceExchangeServer", "EoMailEnabledSecurityGroupsMailflow", "spaceexchangeserver/eomailenabledsecuritygroupsmailflow");
    public static readonly Control SpaceExchangeServer_EoMailEnabledSecurityGroupsReport = new Control("SpaceExchangeServer", "EoMailEnabledSecurityGroupsReport", "spaceexchangeserver/eomailenabledsecuritygroupsreport");
    /// <summary>
    /// SpaceExchangeOnline is its own group, and its actions repeat the signature and disclaimer
    /// actions of SpaceExchangeServer. Its addresses start "spaceexchangeonline/", so
    /// "spaceexchangeserver/disclaimers" and "spaceexchangeonline/disclaimers" are different pages.
    /// </summary>
    public static readonly Control SpaceExchangeOnline_EmailSignatureManagement = new Control("SpaceExchangeOnline", "EmailSignatureManagement", "spaceexchangeonline/emailsignaturemanagement");
    public static readonly Control SpaceExchangeOnline_EditEmailSignature = new Control("SpaceExchangeOnline", "EditEmailSignature", "spaceexchangeonline/editemailsignature");
    public static readonly Control SpaceExchangeOnline_AddEmailSignature = new Control("SpaceExchangeOnline", "AddEmailSignature", "spaceexchangeonline/addemailsignature");
    public static readonly Control SpaceExchangeOnline_EmailSignatureUsers = new Control("SpaceExchangeOnline", "EmailSignatureUsers", "spaceexchangeonline/emailsignatureusers");
    /// <summary>
    /// EmailSignatureGroupEdit has no twin among the SpaceExchangeServer signature entries above.
    /// </summary>
    public static readonly Control SpaceExchangeOnline_EmailSignatureGroupEdit = new Control("SpaceExchangeOnline", "EmailSignatureGroupEdit", "spaceexchangeonline/emailsignaturegroupedit");
    public static readonly Control SpaceExchangeOnline_Disclaimers = new Control("SpaceExchangeOnline", "Disclaimers", "spaceexchangeonline/disclaimers");
    public static readonly Control SpaceExchangeOnline_DisclaimerEdit = new Control("SpaceExchangeOnline", "DisclaimerEdit", "spaceexchangeonline/disclaimeredit");
    public static readonly Control SpaceExchangeOnline_DisclaimerUsers = new Control("SpaceExchangeOnline", "DisclaimerUsers", "spaceexchangeonline/disclaimerusers");
    public static readonly Control SpaceExchangeOnline_DisclaimerAdd = new Control("SpaceExchangeOnline", "DisclaimerAdd", "spaceexchangeonline/disclaimeradd");
    /// <summary>
    /// After the SpaceExchangeOnline block, the entries return to the SpaceExchangeServer group.
    /// This family repeats the earlier dynamic list actions with the "Eo" prefix and adds
    /// EditAllMembers.
    /// </summary>
    public static readonly Control SpaceExchangeServer_EoDynamicDistributionLists = new Control("SpaceExchangeServer", "EoDynamicDistributionLists", "spaceexchangeserver/eodynamicdistributionlists");
    public static readonly Control SpaceExchangeServer_EoDynamicDistributionListsCreate = new Control("SpaceExchangeServer", "EoDynamicDistributionListsCreate", "spaceexchangeserver/eodynamicdistributionlistscreate");
    public static readonly Control SpaceExchangeServer_EoDynamicDistributionListsEdit = new Control("SpaceExchangeServer", "EoDynamicDistributionListsEdit", "spaceexchangeserver/eodynamicdistributionlistsedit");
    public static readonly Control SpaceExchangeServer_EoDynamicDistributionListsEditDeliveryManagement = new Control("SpaceExchangeServer", "EoDynamicDistributionListsEditDeliveryManagement", "spaceexchangeserver/eodynamicdistributionlistseditdeliverymanagement");
    public static readonly Control SpaceExchangeServer_EoDynamicDistributionListsEditMessageApproval = new Control("SpaceExchangeServer", "EoDynamicDistributionListsEditMessageApproval", "spaceexchangeserver/eodynamicdistributionlistseditmessageapproval");
    public static readonly Control SpaceExchangeServer_EoDynamicDistributionListsEditEmailOptions = new Control("SpaceExchangeServer", "EoDynamicDistributionListsEditEmailOptions", "spaceexchangeserver/eodynamicdistributionlistseditemailoptions");
    public static readonly Control SpaceExchangeServer_EoDynamicDistributionListsEditMailtip = new Control("SpaceExchangeServer", "EoDynamicDistributionListsEditMailtip", "spaceexchangeserver/eodynamicdistributionlistseditmailtip");
    public static readonly Control SpaceExchangeServer_EoDynamicDistributionListsEditGroupDelegation = new Control("SpaceExchangeServer", "EoDynamicDistributionListsEditGroupDelegation", "spaceexchangeserver/eodynamicdistributionlistseditgroupdelegation");
    public static readonly Control SpaceExchangeServer_EoDynamicDistributionListsEditAllMembers = new Control("SpaceExchangeServer", "EoDynamicDistributionListsEditAllMembers", "spaceexchangeserver/eodynamicdistributionlistseditallmembers");
    /// <summary>
    /// EoJournalingRules spells out what the earlier Jrules actions abbreviate. Its Create and Edit
    /// actions put the verb after "Rule".
    /// </summary>
    public static readonly Control SpaceExchangeServer_EoJournalingRules = new Control("SpaceExchangeServer", "EoJournalingRules", "spaceexchangeserver/eojournalingrules");
    public static readonly Control SpaceExchangeServer_EoJournalingRuleCreate = new Control("SpaceExchangeServer", "EoJournalingRuleCreate", "spaceexchangeserver/eojournalingrulecreate");
    public static readonly Control SpaceExchangeServer_EoJournalingRuleEdit = new Control("SpaceExchangeServer", "EoJournalingRuleEdit", "spaceexchangeserver/eojournalingruleedit");
    /// <summary>
    /// Add and Edit come first in the other two actions, so "exchangeonlinemailboxrules" is not a
    /// prefix of either of them.
    /// </summary>
    public static readonly Control SpaceExchangeServer_ExchangeOnlineMailboxRules = new Control("SpaceExchangeServer", "ExchangeOnlineMailboxRules", "spaceexchangeserver/exchangeonlinemailboxrules");
    public static readonly Control SpaceExchangeServer_AddExchangeOnlineMailboxRule = new Control("SpaceExchangeServer", "AddExchangeOnlineMailboxRule", "spaceexchangeserver/addexchangeonlinemailboxrule");
    public static readonly Control SpaceExchangeServer_EditExchangeOnlineMailboxRule = new Control("SpaceExchangeServer", "EditExchangeOnlineMailboxRule", "spaceexchangeserver/editexchangeonlinemailboxrule");
    /// <summary>
    /// The lower-case address "eotransportrules" is a prefix of both its Edit and Add companions.
    /// </summary>
    public static readonly Control SpaceExchangeServer_EoTransportRules = new Control("SpaceExchangeServer", "EoTransportRules", "spaceexchangeserver/eotransportrules");
    public static readonly Control SpaceExchangeServer_EoTransportRulesEdit = new Control("SpaceExchangeServer", "EoTransportRulesEdit", "spaceexchangeserver/eotransportrulesedit");
    public static readonly Control SpaceExchangeServer_EoTransportRulesAdd = new Control("SpaceExchangeServer", "EoTransportRulesAdd", "spaceexchangeserver/eotransportrulesadd");
    /// <summary>
    /// Here the policy is singular and the tags plural. Above, the policy address was plural and
    /// the tag singular.
    /// </summary>
    public static readonly Control SpaceExchangeServer_EoRetentionPolicy = new Control("SpaceExchangeServer", "EoRetentionPolicy", "spaceexchangeserver/eoretentionpolicy");
    public static readonly Control SpaceExchangeServer_EoRetentionPolicyCreate = new Control("SpaceExchangeServer", "EoRetentionPolicyCreate", "spaceexchangeserver/eoretentionpolicycreate");
    public static readonly Control SpaceExchangeServer_EoRetentionPolicyEdit = new Control("SpaceExchangeServer", "EoRetentionPolicyEdit", "spaceexchangeserver/eoretentionpolicyedit");
    public static readonly Control SpaceExchangeServer_EoRetentionPolicyTags = new Control("SpaceExchangeServer", "EoRetentionPolicyTags", "spaceexchangeserver/eoretentionpolicytags");
    public static readonly Control SpaceExchangeServer_EoStorageUsage = new Control("SpaceExchangeServer", "EoStorageUsage", "spaceexchangeserver/eostorageusage");
    public static readonly Control SpaceExchangeServer_EoStorageUsageDetails = new Control("SpaceExchangeServer", "EoStorageUsageDetails", "spaceexchangeserver/eostorageusagedetails");
    /// <summary>
    /// Many Azure actions in this group start with "Azure". The Organization and EditSettings ones
    /// carry the word further in.
    /// </summary>
    public static readonly Control SpaceExchangeServer_AzureSecuritySettings = new Control("SpaceExchangeServer", "AzureSecuritySettings", "spaceexchangeserver/azuresecuritysettings");
    /// <summary>
    /// "AzureAppRegistrations" is also the group of AzureAppRegistrations_Index much later, whose
    /// address is "azureappregistrations/index".
    /// </summary>
    public static readonly Control SpaceExchangeServer_AzureAppRegistrations = new Control("SpaceExchangeServer", "AzureAppRegistrations", "spaceexchangeserver/azureappregistrations");
    public static readonly Control SpaceExchangeServer_OrganizationAzureDashboard = new Control("SpaceExchangeServer", "OrganizationAzureDashboard", "spaceexchangeserver/organizationazuredashboard");
    /// <summary>
    /// The field and action say "EditSettingsAzureAlerts", while the address is
    /// "organizationazurealerts". The same pattern appears under UserAccountPolicySettings, with a
    /// different address prefix.
    /// </summary>
    public static readonly Control SpaceExchangeServer_EditSettingsAzureAlerts = new Control("SpaceExchangeServer", "EditSettingsAzureAlerts", "spaceexchangeserver/organizationazurealerts");
    public static readonly Control SpaceExchangeServer_OrganizationAzureGuestUsers = new Control("SpaceExchangeServer", "OrganizationAzureGuestUsers", "spaceexchangeserver/organizationazureguestusers");
    /// <summary>
    /// The address ends in a capital R, "organizationazureguestusersReport", while the list page
    /// above is all lower case. With case-sensitive string keys,
    /// "organizationazureguestusersreport" does not match it.
    /// </summary>
    public static readonly Control SpaceExchangeServer_OrganizationAzureGuestUsersReport = new Control("SpaceExchangeServer", "OrganizationAzureGuestUsersReport", "spaceexchangeserver/organizationazureguestusersReport");
    /// <summary>
    /// AzureSubscriptions and AzureSubscriptionEdit switch from plural to singular.
    /// </summary>
    public static readonly Control SpaceExchangeServer_AzureSubscriptions = new Control("SpaceExchangeServer", "AzureSubscriptions", "spaceexchangeserver/azuresubscriptions");
    public static readonly Control SpaceExchangeServer_AzureSubscriptionEdit = new Control("SpaceExchangeServer", "AzureSubscriptionEdit", "spaceexchangeserver/azuresubscriptionedit");
    public static readonly Control SpaceExchangeServer_AzureDomainService = new Control("SpaceExchangeServer", "AzureDomainService", "spaceexchangeserver/azuredomainservice");

    /// <summary>
    /// This address keeps upper-case letters and uses a prefix unrelated to the group name
    /// "GuestUserRedirect". Any comparison against it depends on how the caller treats case.
    /// </summary>
    public static readonly Control GuestUserRedirectPage = new Control("GuestUserRedirect", "GuestUserRedirectPage", "Workplace/GuestUserRedirectPage");


    /// <summary>
    /// Entries for one group are kept together. The group string is repeated on every line, so
    /// renaming a group means changing each entry in the block.
    /// </summary>
    public static readonly Control SpaceVPS2016_Index = new Control("SpaceVPS2016", "Index", "spacevps2016/index");
    /// <summary>
    /// The group name contains digits, "SpaceVPS2016", and the address lowercases only its letters,
    /// giving "spacevps2016". The actions split into a "Vdc" family and a "Vpc" family that differ
    /// by one letter, so a prefix test on "vdc" does not catch the "vpc" pages.
    /// </summary>
    public static readonly Control SpaceVPS2016_VdcExternalNetwork = new Control("SpaceVPS2016", "VdcExternalNetwork", "spacevps2016/vdcexternalnetwork");
    public static readonly Control SpaceVPS2016_VdcManagementNetwork = new Control("SpaceVPS2016", "VdcManagementNetwork", "spacevps2016/vdcmanagementnetwork");
    public static readonly Control SpaceVPS2016_VdcPrivateNetwork = new Control("SpaceVPS2016", "VdcPrivateNetwork", "spacevps2016/vdcprivatenetwork");
    /// <summary>
    /// VdcVirtualNetwork is a prefix of VdcVirtualNetworkEdit in both action and address.
    /// </summary>
    public static readonly Control SpaceVPS2016_VdcVirtualNetwork = new Control("SpaceVPS2016", "VdcVirtualNetwork", "spacevps2016/vdcvirtualnetwork");
    public static readonly Control SpaceVPS2016_VdcVirtualNetworkEdit = new Control("SpaceVPS2016", "VdcVirtualNetworkEdit", "spacevps2016/vdcvirtualnetworkedit");
    /// <summary>
    /// "VpsTools" is a third prefix, distinct from Vdc and Vpc, and both tools actions begin with
    /// it.
    /// </summary>
    public static readonly Control SpaceVPS2016_VpsToolsMove = new Control("SpaceVPS2016", "VpsToolsMove", "spacevps2016/vpstoolsmove");
    public static readonly Control SpaceVPS2016_VpsToolsDelete = new Control("SpaceVPS2016", "VpsToolsDelete", "spacevps2016/vpstoolsdelete");
    public static readonly Control SpaceVPS2016_VpcGeneral = new Control("SpaceVPS2016", "VpcGeneral", "spacevps2016/vpcgeneral");
    public static readonly Control SpaceVPS2016_VpcConfig = new Control("SpaceVPS2016", "VpcConfig", "spacevps2016/vpcconfig");
    public static readonly Control SpaceVPS2016_VpcEditConfig = new Control("SpaceVPS2016", "VpcEditConfig", "spacevps2016/vpceditconfig");
    public static readonly Control SpaceVPS2016_VpcDvd = new Control("SpaceVPS2016", "VpcDvd", "spacevps2016/vpcdvd");
    public static readonly Control SpaceVPS2016_VpcSnapshots = new Control("SpaceVPS2016", "VpcSnapshots", "spacevps2016/vpcsnapshots");
    public static readonly Control SpaceVPS2016_VpcNetwork = new Control("SpaceVPS2016", "VpcNetwork", "spacevps2016/vpcnetwork");
    public static readonly Control SpaceVPS2016_VpcReplication = new Control("SpaceVPS2016", "VpcReplication", "spacevps2016/vpcreplication");
    /// <summary>
    /// Each family has its own audit log. VdcAuditLog and VpcAuditLog differ only in their third
    /// letter.
    /// </summary>
    public static readonly Control SpaceVPS2016_VdcAuditLog = new Control("SpaceVPS2016", "VdcAuditLog", "spacevps2016/vdcauditlog");
    public static readonly Control SpaceVPS2016_VpcAuditLog = new Control("SpaceVPS2016", "VpcAuditLog", "spacevps2016/vpcauditlog");
    /// <summary>
    /// "vdccreateserver" is a prefix of "vdccreateserverbytemplate", so only an exact comparison
    /// tells the two create pages apart.
    /// </summary>
    public static readonly Control SpaceVPS2016_VdcCreateServerByTemplate = new Control("SpaceVPS2016", "VdcCreateServerByTemplate", "spacevps2016/vdccreateserverbytemplate");
    public static readonly Control SpaceVPS2016_VdcCreateServer = new Control("SpaceVPS2016", "VdcCreateServer", "spacevps2016/vdccreateserver");
    public static readonly Control SpaceVPS2016_VdcImportServer = new Control("SpaceVPS2016", "VdcImportServer", "spacevps2016/vdcimportserver");
    /// <summary>
    /// VirtualNetworkAllocation begins with neither Vdc nor Vpc.
    /// </summary>
    public static readonly Control SpaceVPS2016_VirtualNetworkAllocation = new Control("SpaceVPS2016", "VirtualNetworkAllocation", "spacevps2016/virtualnetworkallocation");

    /// <summary>
    /// Mail entries follow the usual group/action pattern. Each group has an Index page and an Edit
    /// page.
    /// </summary>
    public static readonly Control SpaceMailAccounts_Index = new Control("SpaceMailAccounts", "Index", "spacemailaccounts/index");
    public static readonly Control SpaceMailAccounts_Edit = new Control("SpaceMailAccounts", "Edit", "spacemailaccounts/edit");
    public static readonly Control SpaceMailForwardings_Index = new Control("SpaceMailForwardings", "Index", "spacemailforwardings/index");
    public static readonly Control SpaceMailForwardings_Edit = new Control("SpaceMailForwardings", "Edit", "spacemailforwardings/edit");
    public static readonly Control SpaceMailGroups_Index = new Control("SpaceMailGroups", "Index", "spacemailgroups/index");
    public static readonly Control SpaceMailGroups_Edit = new Control("SpaceMailGroups", "Edit", "spacemailgroups/edit");
    public static readonly Control SpaceMailLists_Index = new Control("SpaceMailLists", "Index", "spacemaillists/index");
    public static readonly Control SpaceMailLists_Edit = new Control("SpaceMailLists", "Edit", "spacemaillists/edit");
    /// <summary>
    /// SpaceMailDomains has an AddPointer action beyond Index and Edit, declared right after this
    /// pair.
    /// </summary>
    public static readonly Control SpaceMailDomains_Index = new Control("SpaceMailDomains", "Index", "spacemaildomains/index");
    public static readonly Control SpaceMailDomains_Edit = new Control("SpaceMailDomains", "Edit", "spacemaildomains/edit");
    /// <summary>
    /// The field name says "AddPoinder", but the action and address say "AddPointer". Code refers
    /// to the field name, while lookups by action or address use "AddPointer".
    /// </summary>
    public static readonly Control SpaceMailDomains_AddPoinder = new Control("SpaceMailDomains", "AddPointer", "spacemaildomains/addpointer");

    /// <summary>
    /// The Customer pages of DiskspaceReport and BandwidthReport are declared far from their
    /// groups' other entries. "diskspacereport/customer" is a prefix of
    /// "diskspacereport/customeredit".
    /// </summary>
    public static readonly Control DiskspaceReport_Customer = new Control("DiskspaceReport", "Customer", "diskspacereport/customer");
    public static readonly Control BandwidthReport_Customer = new Control("BandwidthReport", "Customer", "bandwidthreport/customer");
    public static readonly Control DiskspaceReport_CustomerEdit = new Control("DiskspaceReport", "CustomerEdit", "diskspacereport/customeredit");
    public static readonly Control BandwidthReport_CustomerEdit = new Control("BandwidthReport", "CustomerEdit", "bandwidthreport/customeredit");
    public static readonly Control PublicLinks_Index = new Control("PublicLinks", "Index", "publiclinks/index");
    /// <summary>
    /// The address prefix keeps an upper-case letter ("chocoSources"), unlike most addresses.
    /// </summary>
    public static readonly Control ChocoSources_Index = new Control("ChocoSources", "Index", "chocoSources/index");
    /// <summary>
    /// The Add and Edit entries repeat the capital S of "chocoSources/". Under the case-sensitive
    /// default comparer, "chocosources/add" does not equal this address.
    /// </summary>
    public static readonly Control ChocoSources_Add = new Control("ChocoSources", "Add", "chocoSources/add");
    public static readonly Control ChocoSources_Edit = new Control("ChocoSources", "Edit", "chocoSources/edit");
    /// <summary>
    /// The group "RDSServers" keeps RDS in capitals, and the address lowercases it to "rdsservers".
    /// </summary>
    public static readonly Control RDSServers_Index = new Control("RDSServers", "Index", "rdsservers/index");
    /// <summary>
    /// The field names carry "_Index_", but the actions are just "Add", "Edit" and so on. The field
    /// name does not show the action.
    /// </summary>
    public static readonly Control RDSServers_Index_Add = new Control("RDSServers", "Add", "rdsservers/add");
    public static readonly Control RDSServers_Index_Edit = new Control("RDSServers", "Edit", "rdsservers/edit");
    /// <summary>
    /// BrowseApplication and InstalledApplication are singular, while ApplicationUpdates is plural.
    /// </summary>
    public static readonly Control RDSServers_Index_BrowseApplication = new Control("RDSServers", "BrowseApplication", "rdsservers/browseapplication");
    public static readonly Control RDSServers_Index_InstalledApplication = new Control("RDSServers", "InstalledApplication", "rdsservers/installedapplication");
    public static readonly Control RDSServers_Index_ApplicationUpdates = new Control("RDSServers", "ApplicationUpdates", "rdsservers/applicationupdates");
    public static readonly Control RDSUsers_Index = new Control("RDSUsers", "Index", "rdsusers/index");
    public static readonly Control DevicesGrid_Index = new Control("DevicesGrid", "Index", "devicesgrid/index");
    /// <summary>
    /// The group is written "DevicesGLobalMap" with a capital L, while the address is
    /// "devicesglobalmap/index". Under ordinal comparison, "DevicesGlobalMap" does not equal the
    /// group string.
    /// </summary>
    public static readonly Control DevicesGLobalMap_Index = new Control("DevicesGLobalMap", "Index", "devicesglobalmap/index");
    /// <summary>
    /// DevicesApplications has Index, Add and Edit. Its neighbour DeviceAppGroups uses the singular
    /// "Device" and the short "App".
    /// </summary>
    public static readonly Control DevicesApplications_Index = new Control("DevicesApplications", "Index", "devicesapplications/index");
    public static readonly Control DevicesApplications_Add = new Control("DevicesApplications", "Add", "devicesapplications/add");
    public static readonly Control DevicesApplications_Edit = new Control("DevicesApplications", "Edit", "devicesapplications/edit");
    /// <summary>
    /// "devicesapplications/" and "deviceappgroups/" share only "device", so neither group's prefix
    /// matches the other's addresses.
    /// </summary>
    public static readonly Control DeviceAppGroups_Index = new Control("DeviceAppGroups", "Index", "deviceappgroups/index");
    public static readonly Control DeviceAppGroups_Add = new Control("DeviceAppGroups", "Add", "deviceappgroups/add");
    public static readonly Control DeviceAppGroups_Edit = new Control("DeviceAppGroups", "Edit", "deviceappgroups/edit");
    public static readonly Control AzureApplicationGroups_Index = new Control("AzureApplicationGroups", "Index", "azureapplicationgroups/index");
    public static readonly Control AzureApplicationGroups_Add = new Control("AzureApplicationGroups", "Add", "azureapplicationgroups/add");
    public static readonly Control AzureApplicationGroups_Edit = new Control("AzureApplicationGroups", "Edit", "azureapplicationgroups/edit");
    /// <summary>
    /// AzureConsentApprovals uses the singular action "Detail", where groups such as UserTasks use
    /// "Details".
    /// </summary>
    public static readonly Control AzureConsentApprovals_Index = new Control("AzureConsentApprovals", "Index", "azureconsentapprovals/index");
    public static readonly Control AzureConsentApprovals_Detail = new Control("AzureConsentApprovals", "Detail", "azureconsentapprovals/detail");
    public static readonly Control EmailActionApprovals_Index = new Control("EmailActionApprovals", "Index", "emailactionapprovals/index");
    /// <summary>
    /// This standalone group has the same name as the SpaceExchangeServer action
    /// "AzureAppRegistrations". The addresses are "azureappregistrations/index" and
    /// "spaceexchangeserver/azureappregistrations".
    /// </summary>
    public static readonly Control AzureAppRegistrations_Index = new Control("AzureAppRegistrations", "Index", "azureappregistrations/index");
    public static readonly Control AzureAppDashboard_Index = new Control("AzureAppDashboard", "Index", "azureappdashboard/index");
    /// <summary>
    /// The group name itself contains an underscore, "Settings_DevicesSettings". The actions use
    /// hyphens ("DevicesSettings-Add"), which also appear in the address.
    /// </summary>
    public static readonly Control Settings_DevicesSettings = new Control("Settings_DevicesSettings", "DevicesSettings", "settings_devicessettings/devicessettings");
    /// <summary>
    /// The hyphen stays in the address, "devicessettings-add". An action with a hyphen cannot be a
    /// C# identifier, so field names and actions cannot match one to one here.
    /// </summary>
    public static readonly Control Settings_DevicesSettings_Add = new Control("Settings_DevicesSettings", "DevicesSettings-Add", "settings_devicessettings/devicessettings-add");
    public static readonly Control Settings_DevicesSettings_Edit = new Control("Settings_DevicesSettings", "DevicesSettings-Edit", "settings_devicessettings/devicessettings-edit");
    /// <summary>
    /// PolicySettings holds these two Intune template actions and a CustomFields action declared
    /// among the UserAccountPolicySettings entries below.
    /// </summary>
    public static readonly Control PolicySettings_IntuneDeviceTemplates = new Control("PolicySettings", "IntuneDeviceTemplates", "policysettings/intunedevicetemplates");
    public static readonly Control PolicySettings_IntuneDeviceTemplateEdit = new Control("PolicySettings", "IntuneDeviceTemplateEdit", "policysettings/intunedevicetemplateedit");
    /// <summary>
    /// Like DnsZoneRecords, this entry has an empty action, but its address still has two segments,
    /// "intunecompliancetemplates/index". The edit page on the next line pairs the long action
    /// "IntuneComplianceTemplatesEdit" with the short segment "edit".
    /// </summary>
    public static readonly Control IntuneComplianceTemplates = new Control("IntuneComplianceTemplates", "", "intunecompliancetemplates/index");
    public static readonly Control IntuneComplianceTemplatesEdit = new Control("IntuneComplianceTemplates", "IntuneComplianceTemplatesEdit", "intunecompliancetemplates/edit");
    public static readonly Control VirtualMachinesGrid_Index = new Control("VirtualMachinesGrid", "Index", "virtualmachinesgrid/index");
    /// <summary>
    /// StorageSpaces, StorageSpaceLevels and StorageSpaceVolumes are three groups.
    /// StartsWith("storagespace") matches all their addresses, while "storagespaces/" matches only
    /// this group's.
    /// </summary>
    public static readonly Control StorageSpaces_Index = new Control("StorageSpaces", "Index", "storagespaces/index");
    public static readonly Control StorageSpaces_Add = new Control("StorageSpaces", "Add", "storagespaces/add");
    public static readonly Control StorageSpaces_Edit = new Control("StorageSpaces", "Edit", "storagespaces/edit");
    public static readonly Control StorageSpaceLevels_Index = new Control("StorageSpaceLevels", "Index", "storagespacelevels/index");
    public static readonly Control StorageSpaceLevels_Add = new Control("StorageSpaceLevels", "Add", "storagespacelevels/add");
    public static readonly Control StorageSpaceLevels_Edit = new Control("StorageSpaceLevels", "Edit", "storagespacelevels/edit");
    public static readonly Control StorageSpaceVolumes_Index = new Control("StorageSpaceVolumes", "Index", "storagespacevolumes/index");
    public static readonly Control StorageSpaceVolumes_Add = new Control("StorageSpaceVolumes", "Add", "storagespacevolumes/add");
    public static readonly Control StorageSpaceVolumes_Edit = new Control("StorageSpaceVolumes", "Edit", "storagespacevolumes/edit");
    public static readonly Control StorageMigrations_Index = new Control("StorageMigrations", "Index", "storagemigrations/index");
    /// <summary>
    /// The group keeps "IP" in capitals, "IPAddresses", and the address lowercases it to
    /// "ipaddresses".
    /// </summary>
    public static readonly Control IPAddresses_Index = new Control("IPAddresses", "Index", "ipaddresses/index");
    public static readonly Control IPAddresses_Add = new Control("IPAddresses", "Add", "ipaddresses/add");
    public static readonly Control IPAddresses_Edit = new Control("IPAddresses", "Edit", "ipaddresses/edit");
    /// <summary>
    /// VirtualNetworks offers Import beside Edit, and this block has no Add entry for it.
    /// </summary>
    public static readonly Control VirtualNetworks_Index = new Control("VirtualNetworks", "Index", "virtualnetworks/index");
    public static readonly Control VirtualNetworks_Edit = new Control("VirtualNetworks", "Edit", "virtualnetworks/edit");
    public static readonly Control VirtualNetworks_Import = new Control("VirtualNetworks", "Import", "virtualnetworks/import");
    /// <summary>
    /// SystemSettings has Index, Security and Backup. Backup is also an action of SpaceTools,
    /// UserSpaces and other groups, and the prefix "systemsettings/" singles out this one.
    /// </summary>
    public static readonly Control SystemSettings_Index = new Control("SystemSettings", "Index", "systemsettings/index");
    public static readonly Control SystemSettings_Security = new Control("SystemSettings", "Security", "systemsettings/security");
    public static readonly Control SystemSettings_Backup = new Control("SystemSettings", "Backup", "systemsettings/backup");
    /// <summary>
    /// These two entries have the same shape as the Intune compliance entries: an empty action with
    /// an "/index" address, then an edit page whose action repeats the group name.
    /// </summary>
    public static readonly Control IntuneEspTemplates = new Control("IntuneEspTemplates", "", "intuneesptemplates/index");
    public static readonly Control IntuneEspTemplatesEdit = new Control("IntuneEspTemplates", "IntuneEspTemplatesEdit", "intuneesptemplates/edit");
    public static readonly Control AzureGdap_DelegatedAdminRelationships = new Control("AzureGdap", "DelegatedAdminRelationships", "azuregdap/delegatedadminrelationships");
    /// <summary>
    /// The UserAccountPolicySettings entries run as one long block, broken only by
    /// PolicySettings_CustomFields.
    /// </summary>
    public static readonly Control UserAccountPolicySettings_Index = new Control("UserAccountPolicySettings", "Index", "useraccountpolicysettings/index");
    public static readonly Control UserAccountPolicySettings_EditSettings = new Control("UserAccountPolicySettings", "EditSettings", "useraccountpolicysettings/editsettings");
    /// <summary>
    /// ProductCategories and InvoiceTerms are plain nouns, while several actions after them end in
    /// "Policy", from MicrosoftTeamsUserplanPolicy to SchedulingInvitationsPolicy.
    /// </summary>
    public static readonly Control UserAccountPolicySettings_ProductCategories = new Control("UserAccountPolicySettings", "ProductCategories", "useraccountpolicysettings/productcategories");
    public static readonly Control UserAccountPolicySettings_InvoiceTerms = new Control("UserAccountPolicySettings", "InvoiceTerms", "useraccountpolicysettings/invoiceterms");
    /// <summary>
    /// "Userplan" has a lower-case p here. Compare "TeamsUserPlans" under SpaceExchangeServer.
    /// </summary>
    public static readonly Control UserAccountPolicySettings_MicrosoftTeamsUserplanPolicy = new Control("UserAccountPolicySettings", "MicrosoftTeamsUserplanPolicy", "useraccountpolicysettings/microsoftteamsuserplanpolicy");
    public static readonly Control UserAccountPolicySettings_IpAddressesSyncPolicy = new Control("UserAccountPolicySettings", "IpAddressesSyncPolicy", "useraccountpolicysettings/ipaddressessyncpolicy");
    /// <summary>
    /// "skillsetdefinitionspolicy" is not the start of the related edit address further down, which
    /// is the short "edituserskills".
    /// </summary>
    public static readonly Control UserAccountPolicySettings_SkillsetDefinitionsPolicy = new Control("UserAccountPolicySettings", "SkillsetDefinitionsPolicy", "useraccountpolicysettings/skillsetdefinitionspolicy");
    /// <summary>
    /// The action "SkillsetDefinitionsPolicy_EditUserSkills" is long, while the address is the
    /// short "useraccountpolicysettings/edituserskills".
    /// </summary>
    public static readonly Control UserAccountPolicySettings_SkillsetDefinitionsPolicy_EditUserSkills = new Control("UserAccountPolicySettings", "SkillsetDefinitionsPolicy_EditUserSkills", "useraccountpolicysettings/edituserskills");
    /// <summary>
    /// The review address uses the singular "request", so "skillsetupdaterequests" is not its
    /// prefix.
    /// </summary>
    public static readonly Control UserAccountPolicySettings_SkillsetUpdateRequests = new Control("UserAccountPolicySettings", "SkillsetUpdateRequests", "useraccountpolicysettings/skillsetupdaterequests");
    public static readonly Control UserAccountPolicySettings_SkillsetUpdateRequestReview = new Control("UserAccountPolicySettings", "SkillsetUpdateRequestReview", "useraccountpolicysettings/skillsetupdaterequestreview");
    /// <summary>
    /// SkillsetSelfAssess is this group's counterpart to the SelfAssess action under UserPeers. The
    /// two addresses differ in both prefix and segment.
    /// </summary>
    public static readonly Control UserAccountPolicySettings_SkillsetSelfAssess = new Control("UserAccountPolicySettings", "SkillsetSelfAssess", "useraccountpolicysettings/skillsetselfassess");
    public static readonly Control UserAccountPolicySettings_BoardRoutingPolicy = new Control("UserAccountPolicySettings", "BoardRoutingPolicy", "useraccountpolicysettings/boardroutingpolicy");
    public static readonly Control UserAccountPolicySettings_SchedulingInvitationsPolicy = new Control("UserAccountPolicySettings", "SchedulingInvitationsPolicy", "useraccountpolicysettings/schedulinginvitationspolicy");
    /// <summary>
    /// These three addresses mix case ("AgentModelsPolicy", "agentModelsPolicyAdd"), unlike their
    /// neighbours.
    /// </summary>
    public static readonly Control UserAccountPolicySettings_AgentModelsPolicy = new Control("UserAccountPolicySettings", "AgentModelsPolicy", "useraccountpolicysettings/AgentModelsPolicy");
    public static readonly Control UserAccountPolicySettings_AgentModelsPolicyAdd = new Control("UserAccountPolicySettings", "AgentModelsPolicyAdd", "useraccountpolicysettings/agentModelsPolicyAdd");
    public static readonly Control UserAccountPolicySettings_AgentModelsPolicyEdit = new Control("UserAccountPolicySettings", "AgentModelsPolicyEdit", "useraccountpolicysettings/agentModelsPolicyEdit");
    /// <summary>
    /// The "Global" prefix in these field names is absent from the actions (for example
    /// "ExchangeMailboxRules"). The addresses use yet another form ("globalmailboxrules").
    /// </summary>
    public static readonly Control UserAccountPolicySettings_GlobalExchangeMailboxRules = new Control("UserAccountPolicySettings", "ExchangeMailboxRules", "useraccountpolicysettings/globalmailboxrules");
    /// <summary>
    /// "ExchangeMailboxRules" here and the SpaceExchangeServer action "Exchangemailboxrules" differ
    /// in case after the E. Under ordinal comparison the two action strings are unequal.
    /// </summary>
    public static readonly Control UserAccountPolicySettings_GlobalExchangeMailboxRulesEdit = new Control("UserAccountPolicySettings", "ExchangeMailboxRulesEdit", "useraccountpolicysettings/globalmailboxrulesedit");
    public static readonly Control UserAccountPolicySettings_GlobalExchangeMailboxRulesAdd = new Control("UserAccountPolicySettings", "ExchangeMailboxRulesAdd", "useraccountpolicysettings/globalmailboxrulesadd");
    /// <summary>
    /// The transport rule actions keep "ExchangeOnline", while the addresses drop "exchange" and
    /// keep "online": "ExchangeOnlineTransportRules" becomes "globalonlinetransportrules".
    /// </summary>
    public static readonly Control UserAccountPolicySettings_GlobalExchangeOnlineTransportRules = new Control("UserAccountPolicySettings", "ExchangeOnlineTransportRules", "useraccountpolicysettings/globalonlinetransportrules");
    public static readonly Control UserAccountPolicySettings_GlobalExchangeOnlineTransportRulesAdd = new Control("UserAccountPolicySettings", "ExchangeOnlineTransportRulesAdd", "useraccountpolicysettings/globalonlinetransportrulesadd");
    public static readonly Control UserAccountPolicySettings_GlobalExchangeOnlineTransportRulesEdit = new Control("UserAccountPolicySettings", "ExchangeOnlineTransportRulesEdit", "useraccountpolicysettings/globalonlinetransportrulesedit");
    public static readonly Control UserAccountPolicySettings_GlobalExchangeMailboxPlans = new Control("UserAccountPolicySettings", "ExchangeMailboxPlans", "useraccountpolicysettings/globalmailboxplans");
    /// <summary>
    /// ExchangePolicy keeps "exchange" in its address, unlike the Global entries above.
    /// </summary>
    public static readonly Control UserAccountPolicySettings_ExchangePolicy = new Control("UserAccountPolicySettings", "ExchangePolicy", "useraccountpolicysettings/exchangepolicy");
    /// <summary>
    /// HostedOrganizationServiceLevelsPolicy is a prefix of its Add and Edit forms in both action
    /// and address. ServiceLevels, a few entries down, is a separate action.
    /// </summary>
    public static readonly Control UserAccountPolicySettings_HostedOrganizationServiceLevelsPolicy = new Control("UserAccountPolicySettings", "HostedOrganizationServiceLevelsPolicy", "useraccountpolicysettings/hostedorganizationservicelevelspolicy");
    public static readonly Control UserAccountPolicySettings_HostedOrganizationServiceLevelsPolicyAdd = new Control("UserAccountPolicySettings", "HostedOrganizationServiceLevelsPolicyAdd", "useraccountpolicysettings/hostedorganizationservicelevelspolicyadd");
    public static readonly Control UserAccountPolicySettings_HostedOrganizationServiceLevelsPolicyEdit = new Control("UserAccountPolicySettings", "HostedOrganizationServiceLevelsPolicyEdit", "useraccountpolicysettings/hostedorganizationservicelevelspolicyedit");
    /// <summary>
    /// Here the action itself keeps "Global", as in "GlobalRetentionPolicy". In the Exchange
    /// entries above, only the field names carry it.
    /// </summary>
    public static readonly Control UserAccountPolicySettings_GlobalRetentionPolicy = new Control("UserAccountPolicySettings", "GlobalRetentionPolicy", "useraccountpolicysettings/globalretentionpolicy");
    public static readonly Control UserAccountPolicySettings_GlobalRetentionPolicyTags = new Control("UserAccountPolicySettings", "GlobalRetentionPolicyTags", "useraccountpolicysettings/globalretentionpolicytags");
    public static readonly Control UserAccountPolicySettings_ServiceLevels = new Control("UserAccountPolicySettings", "ServiceLevels", "useraccountpolicysettings/servicelevels");
    /// <summary>
    /// "editsettingso365", and "editsettingsproducts" on the next line, both extend the
    /// "editsettings" address of UserAccountPolicySettings_EditSettings.
    /// </summary>
    public static readonly Control UserAccountPolicySettings_EditSettingsO365 = new Control("UserAccountPolicySettings", "EditSettingsO365", "useraccountpolicysettings/editsettingso365");
    public static readonly Control UserAccountPolicySettings_EditSettingsProducts = new Control("UserAccountPolicySettings", "EditSettingsProducts", "useraccountpolicysettings/editsettingsproducts");
    /// <summary>
    /// This PolicySettings entry is declared among the UserAccountPolicySettings entries. Its group
    /// and its "policysettings/" prefix match the two PolicySettings entries near the Intune
    /// templates.
    /// </summary>
    public static readonly Control PolicySettings_CustomFields = new Control("PolicySettings", "CustomFields", "policysettings/customfields");
    public static readonly Control UserAccountPolicySettings_EditSettingsAzureAlerts = new Control("UserAccountPolicySettings", "EditSettingsAzureAlerts", "useraccountpolicysettings/organizationazurealerts");
    /// <summary>
    /// "useraccountpolicysettings/assetmanager" is a prefix of each AssetManager address in this
    /// group, so StartsWith on it reaches the categories, sections, asset types and device
    /// mappings.
    /// </summary>
    public static readonly Control UserAccountPolicySettings_AssetManager = new Control("UserAccountPolicySettings", "AssetManager", "useraccountpolicysettings/assetmanager");
    /// <summary>
    /// The field ends in "Index", but the action is "AssetManagerCategories" and the address
    /// "assetmanagercategories". The Sections and AssetTypes index fields below follow the same
    /// pattern.
    /// </summary>
    public static readonly Control UserAccountPolicySettings_AssetManagerCategoriesIndex = new Control("UserAccountPolicySettings", "AssetManagerCategories", "useraccountpolicysettings/assetmanagercategories");
    public static readonly Control UserAccountPolicySettings_AssetManagerCategoriesEdit = new Control("UserAccountPolicySettings", "AssetManagerCategoriesEdit", "useraccountpolicysettings/assetmanagercategoriesedit");
    public static readonly Control UserAccountPolicySettings_AssetManagerCategoriesAdd = new Control("UserAccountPolicySettings", "AssetManagerCategoriesAdd", "useraccountpolicysettings/assetmanagercategoriesadd");
    public static readonly Control UserAccountPolicySettings_AssetManagerSectionsIndex = new Control("UserAccountPolicySettings", "AssetManagerSections", "useraccountpolicysettings/assetmanagersections");
    public static readonly Control UserAccountPolicySettings_AssetManagerSectionsEdit = new Control("UserAccountPolicySettings", "AssetManagerSectionsEdit", "useraccountpolicysettings/assetmanagersectionsedit");
    public static readonly Control UserAccountPolicySettings_AssetManagerSectionsAdd = new Control("UserAccountPolicySettings", "AssetManagerSectionsAdd", "useraccountpolicysettings/assetmanagersectionsadd");
    public static readonly Control UserAccountPolicySettings_AssetManagerAssetTypesIndex = new Control("UserAccountPolicySettings", "AssetManagerAssetTypes", "useraccountpolicysettings/assetmanagerassettypes");
    public static readonly Control UserAccountPolicySettings_AssetManagerAssetTypesEdit = new Control("UserAccountPolicySettings", "AssetManagerAssetTypesEdit", "useraccountpolicysettings/assetmanagerassettypesedit");
    public static readonly Control UserAccountPolicySettings_AssetManagerAssetTypesAdd = new Control("UserAccountPolicySettings", "AssetManagerAssetTypesAdd", "useraccountpolicysettings/assetmanagerassettypesadd");
    /// <summary>
    /// CopyProperties is a fourth asset-type action beside the Index, Edit and Add entries.
    /// </summary>
    public static readonly Control UserAccountPolicySettings_AssetManagerAssetTypesCopyProperties = new Control("UserAccountPolicySettings", "AssetManagerAssetTypesCopyProperties", "useraccountpolicysettings/assetmanagerassettypescopyproperties");
    /// <summary>
    /// The index field carries the workstation action, "AssetManagerDeviceMappingWorkstation".
    /// </summary>
    public static readonly Control UserAccountPolicySettings_AssetManagerDeviceMappingIndex = new Control("UserAccountPolicySettings", "AssetManagerDeviceMappingWorkstation", "useraccountpolicysettings/assetmanagerdevicemapping");
    /// <summary>
    /// The server mapping address extends "assetmanagerdevicemapping", the address of the index
    /// entry above.
    /// </summary>
    public static readonly Control UserAccountPolicySettings_AssetManagerDeviceMappingServer = new Control("UserAccountPolicySettings", "AssetManagerDeviceMappingServer", "useraccountpolicysettings/assetmanagerdevicemappingserver");
    /// <summary>
    /// This entry has the same group and action as
    /// UserAccountPolicySettings_AssetManagerDeviceMappingIndex, but a different address,
    /// "assetmanagerdevicemappingworkstation". Here group and action together do not single out a
    /// page; only the address does.
    /// </summary>
    public static readonly Control UserAccountPolicySettings_AssetManagerDeviceMappingWorkstation = new Control("UserAccountPolicySettings", "AssetManagerDeviceMappingWorkstation", "useraccountpolicysettings/assetmanagerdevicemappingworkstation");
    public static readonly Control SchedulingGroupsSettings_Index = new Control("SchedulingGroupsSettings", "Index", "schedulinggroupssettings/index");
    public static readonly Control SchedulingGroupsSettings_Add = new Control("SchedulingGroupsSettings", "Add", "schedulinggroupssettings/add");
    public static readonly Control SchedulingGroupsSettings_Edit = new Control("SchedulingGroupsSettings", "Edit", "schedulinggroupssettings/edit");
    public static readonly Control UserRoleTemplates_Index = new Control("UserRoleTemplates", "Index", "userroletemplates/index");
    public static readonly Control UserAccountMailTemplateSettings_Index = new Control("UserAccountMailTemplateSettings", "Index", "useraccountmailtemplatesettings/index");
    /// <summary>
    /// The actions start with "EditSettings…", but the addresses use "mailtemplate…" segments.
    /// </summary>
    public static readonly Control UserAccountMailTemplateSettings_EditSettingsTemplateCss = new Control("UserAccountMailTemplateSettings", "EditSettingsTemplateCss", "useraccountmailtemplatesettings/mailtemplatecss");
    /// <summary>
    /// "mailtemplatecss" and "mailtemplatefooter" share the "mailtemplate" start with
    /// "mailtemplatesettings" on the next line.
    /// </summary>
    public static readonly Control UserAccountMailTemplateSettings_EditSettingsTemplateFooter = new Control("UserAccountMailTemplateSettings", "EditSettingsTemplateFooter", "useraccountmailtemplatesettings/mailtemplatefooter");
    /// <summary>
    /// The action is the plain "EditSettings", the same string as in
    /// UserAccountPolicySettings_EditSettings, but the address ends in "mailtemplatesettings"
    /// rather than "editsettings".
    /// </summary>
    public static readonly Control UserAccountMailTemplateSettings_EditSettings = new Control("UserAccountMailTemplateSettings", "EditSettings", "useraccountmailtemplatesettings/mailtemplatesettings");
    public static readonly Control UpdateDashboard_Index = new Control("UpdateDashboard", "Index", "updatedashboard/index");
    public static readonly Control Licensing_Index = new Control("Licensing", "Index", "licensing/index");
    public static readonly Control Licensing_GetLicense = new Control("Licensing", "GetLicense", "licensing/getlicense");
    /// <summary>
    /// EmailSecurityRoutes has the same three actions as CustomerEmailSecurityRoutes near the top.
    /// "emailsecurityroutes/index" is the tail of "customeremailsecurityroutes/index", so EndsWith
    /// tests cannot separate them.
    /// </summary>
    public static readonly Control EmailSecurityRoutes_Index = new Control("EmailSecurityRoutes", "Index", "emailsecurityroutes/index");
    public static readonly Control EmailSecurityRoutes_Create = new Control("EmailSecurityRoutes", "Create", "emailsecurityroutes/create");
    public static readonly Control EmailSecurityRoutes_Edit = new Control("EmailSecurityRoutes", "Edit", "emailsecurityroutes/edit");
    /// <summary>
    /// Servers uses EditServer and AddServer rather than the plain Edit and Add of the
    /// VirtualServers group below.
    /// </summary>
    public static readonly Control Servers_Index = new Control("Servers", "Index", "servers/index");
    public static readonly Control Servers_EditServer = new Control("Servers", "EditServer", "servers/editserver");
    public static readonly Control Servers_AddServer = new Control("Servers", "AddServer", "servers/addserver");
    /// <summary>
    /// These server-tool pages belong to the group "Servers", yet their addresses start with
    /// "server_tools/". Addresses cannot be grouped by prefix to find a page's group.
    /// </summary>
    public static readonly Control Servers_ServerTools_EventViewer = new Control("Servers", "ServerTools_EventViewer", "server_tools/eventviewer");
    public static readonly Control Servers_ServerTools_SystemService = new Control("Servers", "ServerTools_SystemService", "server_tools/systemservice");
    public static readonly Control Servers_ServerTools_SystemProcesses = new Control("Servers", "ServerTools_SystemProcesses", "server_tools/systemprocesses");
    public static readonly Control Servers_ServerTools_ServerReboot = new Control("Servers", "ServerTools_ServerReboot", "server_tools/serverreboot");
    public static readonly Control Servers_ServerTools_RemoteDesktopSessions = new Control("Servers", "ServerTools_RemoteDesktopSessions", "server_tools/remotedesktopsessions");
    /// <summary>
    /// EditService and AddService return to the "servers/" prefix after the "server_tools/"
    /// entries.
    /// </summary>
    public static readonly Control Servers_EditService = new Control("Servers", "EditService", "servers/editservice");
    public static readonly Control Servers_AddService = new Control("Servers", "AddService", "servers/addservice");
    /// <summary>
    /// This address has three segments. Code that splits addresses into group and action by a
    /// single slash gets "servers" and "editservice/checksecurity".
    /// </summary>
    public static readonly Control Servers_EditService_CheckSecurity = new Control("Servers", "EditService_CheckSecurity", "servers/editservice/checksecurity");
    /// <summary>
    /// VirtualServers has the plural AddServices beside Add. "virtualservers/add" is a prefix of
    /// "virtualservers/addservices".
    /// </summary>
    public static readonly Control VirtualServers_Index = new Control("VirtualServers", "Index", "virtualservers/index");
    public static readonly Control VirtualServers_Edit = new Control("VirtualServers", "Edit", "virtualservers/edit");
    public static readonly Control VirtualServers_AddServices = new Control("VirtualServers", "AddServices", "virtualservers/addservices");
    public static readonly Control VirtualServers_Add = new Control("VirtualServers", "Add", "virtualservers/add");
    public static readonly Control VmTemplates_Index = new Control("VmTemplates", "Index", "vmtemplates/index");
    public static readonly Control VmTemplates_Edit = new Control("VmTemplates", "Edit", "vmtemplates/edit");
    public static readonly Control VmTemplates_Add = new Control("VmTemplates", "Add", "vmtemplates/add");
    /// <summary>
    /// DnsSoaEditor's only action is "DnsSoarec", with a lower-case r.
    /// </summary>
    public static readonly Control DnsSoaEditor_DnsSoarec = new Control("DnsSoaEditor", "DnsSoarec", "dnssoaeditor/dnssoarec");
    public static readonly Control WindowsAutopilotTemplates_Index = new Control("WindowsAutopilotTemplates", "Index", "windowsautopilottemplates/index");
    public static readonly Control WindowsAutopilotTemplates_Add = new Control("WindowsAutopilotTemplates", "Add", "windowsautopilottemplates/add");
    public static readonly Control WindowsAutopilotTemplates_Edit = new Control("WindowsAutopilotTemplates", "Edit", "windowsautopilottemplates/edit");
    /// <summary>
    /// These groups write "SharePoint" with a capital P, unlike the "Sharepoint" actions under
    /// SpaceExchangeServer. Both forms become "sharepoint" in the address.
    /// </summary>
    public static readonly Control SpaceSharePointSites_Index = new Control("SpaceSharePointSites", "Index", "spacesharepointsites/index");
    public static readonly Control SpaceSharePointUsers_Index = new Control("SpaceSharePointUsers", "Index", "spacesharepointusers/index");
    public static readonly Control SpaceVoicePbxTenants_Index = new Control("SpaceVoicePbxTenants", "Index", "spacevoicepbxtenants/index");
    public static readonly Control SpaceVoicePbxTenants_Edit = new Control("SpaceVoicePbxTenants", "Edit", "spacevoicepbxtenants/edit");
    /// <summary>
    /// SpaceWebSites has eleven entries, and AddPointer is declared after the unrelated
    /// SpaceWebIPAddresses_Index. The group uses EditItem instead of Edit, as SpaceDomains does.
    /// </summary>
    public static readonly Control SpaceWebSites_Index = new Control("SpaceWebSites", "Index", "spacewebsites/index");
    public static readonly Control SpaceWebSites_Add = new Control("SpaceWebSites", "Add", "spacewebsites/add");
    public static readonly Control SpaceWebSites_EditItem = new Control("SpaceWebSites", "EditItem", "spacewebsites/edititem");
    public static readonly Control SpaceWebIPAddresses_Index = new Control("SpaceWebIPAddresses", "Index", "spacewebipaddresses/index");
    /// <summary>
    /// AddPointer is the same action string as in SpaceMailDomains_AddPoinder, whose field name
    /// differs. Here the field, the action and the address all say "Pointer".
    /// </summary>
    public static readonly Control SpaceWebSites_AddPointer = new Control("SpaceWebSites", "AddPointer", "spacewebsites/addpointer");
    /// <summary>
    /// VirDir stays abbreviated in both action and address, as "addvirdir" and "editvirdir".
    /// "spacewebsites/add" is a prefix of each Add address in this group.
    /// </summary>
    public static readonly Control SpaceWebSites_AddVirDir = new Control("SpaceWebSites", "AddVirDir", "spacewebsites/addvirdir");
    public static readonly Control SpaceWebSites_EditVirDir = new Control("SpaceWebSites", "EditVirDir", "spacewebsites/editvirdir");
    public static readonly Control SpaceWebSites_AddIpSecureFolder = new Control("SpaceWebSites", "AddIpSecureFolder", "spacewebsites/addipsecurefolder");
    public static readonly Control SpaceWebSites_EditIpSecureFolder = new Control("SpaceWebSites", "EditIpSecureFolder", "spacewebsites/editipsecurefolder");
    /// <summary>
    /// Each AddEdit action puts both verbs into one page per object, the same pattern the database
    /// groups use with their AddEdit action.
    /// </summary>
    public static readonly Control SpaceWebSites_AddEditWebUser = new Control("SpaceWebSites", "AddEditWebUser", "spacewebsites/addeditwebuser");
    public static readonly Control SpaceWebSites_AddEditWebFolder = new Control("SpaceWebSites", "AddEditWebFolder", "spacewebsites/addeditwebfolder");
    public static readonly Control SpaceWebSites_AddEditWebGroup = new Control("SpaceWebSites", "AddEditWebGroup", "spacewebsites/addeditwebgroup");
    /// <summary>
    /// SpaceFtpAccounts uses Add and EditItem, the same pair as SpaceDomains.
    /// </summary>
    public static readonly Control SpaceFtpAccounts_Index = new Control("SpaceFtpAccounts", "Index", "spaceftpaccounts/index");
    public static readonly Control SpaceFtpAccounts_Add = new Control("SpaceFtpAccounts", "Add", "spaceftpaccounts/add");
    public static readonly Control SpaceFtpAccounts_EditItem = new Control("SpaceFtpAccounts", "EditItem", "spaceftpaccounts/edititem");
    /// <summary>
    /// The field names repeat "Space" ("SpaceSpaceSharedSSL"), while the group is "SpaceSharedSSL".
    /// </summary>
    public static readonly Control SpaceSpaceSharedSSL_Add = new Control("SpaceSharedSSL", "Add", "spacesharedssl/add");
    /// <summary>
    /// The Add and Edit fields of SpaceSharedSSL are declared before its Index field on the next
    /// line.
    /// </summary>
    public static readonly Control SpaceSpaceSharedSSL_Edit = new Control("SpaceSharedSSL", "Edit", "spacesharedssl/edit");
    public static readonly Control SpaceSharedSSL_Index = new Control("SpaceSharedSSL", "Index", "spacesharedssl/index");
    public static readonly Control SpaceAdvancedStatistics_Index = new Control("SpaceAdvancedStatistics", "Index", "spaceadvancedstatistics/index");
    public static readonly Control SpaceAdvancedStatistics_AddEdit = new Control("SpaceAdvancedStatistics", "AddEdit", "spaceadvancedstatistics/addedit");
    /// <summary>
    /// SpaceFileManager_Index is the last field of the list, so its initializer is the last of
    /// these to run in declaration order.
    /// </summary>
    public static readonly Control SpaceFileManager_Index = new Control("SpaceFileManager", "Index", "spacefilemanager/index");
}
