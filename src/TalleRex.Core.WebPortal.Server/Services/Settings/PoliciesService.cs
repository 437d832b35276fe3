/*
 * Builds the list of policy-settings links that a settings page shows for one selected user
 * account, grouped by area and filtered by the installed providers and by user roles. GetPolicies
 * fetches the supported provider names once and hands them to ConstructPolicies. ConstructPolicies
 * resolves the logged-in, effective and selected users, turns them into boolean flags, and calls
 * nine group builders in a fixed order. Each builder returns a fresh group with every link, and
 * each link's URL comes from GetSettingsLink, scoped to the selected user id. GetPolicies then
 * drops hidden groups and hidden links, so the builders never filter anything themselves. Nothing
 * is kept between calls except the injected services, and every call builds new group and link
 * objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Dto.Settings;
using TalleRex.Core.WebPortal.Shared.Url;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Server.Services.Settings;

/// <summary>
/// Builds the grouped policy-settings links for one selected user account. Groups and links are
/// built in full first; the visibility flags decide which ones are returned.
/// </summary>
public class PoliciesService : IScopedService {
    /// <summary>
    /// Supplies three things used in one call: the installed provider names from the servers proxy,
    /// the selected user from the users proxy, and the shop-owner check from the ecommerce proxy.
    /// </summary>
    private readonly IProxyProvider _proxyProvider;
    /// <summary>
    /// Supplies both the logged-in user and the effective user. ConstructPolicies reads each of
    /// them separately, and the two can differ, so role flags must be taken from the right one.
    /// </summary>
    private readonly AuthorizedUserProvider _authorizedUser;
    private readonly PeerRoleService _peerRoleService;

    /// <summary>
    /// Only stores the injected services. No call is made here, so the users and providers are read
    /// fresh on every GetPolicies call and are never cached on the instance.
    /// </summary>
    public PoliciesService(IProxyProvider proxyProvider, AuthorizedUserProvider authorizedUser,
        PeerRoleService peerRoleService) {
        _proxyProvider = proxyProvider;
        _authorizedUser = authorizedUser;
        _peerRoleService = peerRoleService;
    }

    /// <summary>
    /// Returns only the visible groups, and within each of those only the visible links. The order
    /// is the order in which ConstructPolicies lists them. A group whose links are all hidden is
    /// still returned, with an empty PolicyItems list.
    /// </summary>
    public async Task<IEnumerable<SettingPolicyGoupUi>> GetPolicies(int selectedUserId) {
        var loggedUser = await _authorizedUser.GetUser();
        // The provider names are fetched once here and passed down, so every visibility check in
        // ConstructPolicies tests the same snapshot. Adding a provider-gated group needs no extra
        // service call, only another check against this array.
        var supportedProviders = await _proxyProvider.Servers.GetSupportedProvidersAsync();
        // ConstructPolicies always returns all nine groups, hidden ones included. Visibility is
        // only stored in the IsVisible flags at that point, and the filtering below is what
        // removes anything.
        IEnumerable<SettingPolicyGoupUi> policies = await ConstructPolicies(supportedProviders, selectedUserId);
        // ToList fixes the filtered groups once. The loop below then changes the same group
        // objects that are returned, and later enumeration does not re-run the filter.
        policies = policies
            .Where(x => x.IsVisible).ToList();

        // Hidden links are dropped per group. Links that never set IsVisible follow the default
        // value of SettingPolicyItemUi.IsVisible.
        foreach (var group in policies) {
            // PolicyItems is replaced with a new filtered list rather than edited in place. The
            // group objects were created for this call alone, so the change cannot reach another
            // request. For example, take the TalleRex group of 27 links when the effective user is
            // not an administrator, the selected user owns no shop and no godaddy provider is
            // installed. Nine gated links are dropped: product categories, invoice terms, domain
            // registrar, JWT, both chat beacon links, ConnectWise, ManageEngine and scheduled
            // tasks. That leaves 18 links, provided that the default IsVisible of the ungated
            // links is true.
            group.PolicyItems = group.PolicyItems.Where(x => x.IsVisible).ToList();
        }
        
        // The value is a materialized List typed as IEnumerable. A caller can enumerate it more
        // than once, and it will not call the proxies again or rebuild the groups.
        return policies;
    }
    
    /// <summary>
    /// Decides the visibility of every group and of the role-dependent links. Three users are
    /// involved: the logged-in user, the effective user and the selected user. Different flags come
    /// from different ones of them, so take care when swapping one for another.
    /// </summary>
    private async Task<IEnumerable<SettingPolicyGoupUi>> ConstructPolicies(string[] supportedProviders, int selectedUserId) {
        // The provider check is a case-insensitive substring match against every installed
        // provider name. For example, "mail" matches any name that contains "mail", and "sql"
        // would match both the MySQL and the MSSQL providers. If supportedProviders is empty,
        // every provider-gated group is hidden.
        var anyProvider = new Func<string, bool>((providerName) =>
        {
            // Each call scans the whole provider array and stops at the first match. As a worked
            // case, take the providers "MSSQL2019" and "IIS10". anyProvider("iis") is true and
            // anyProvider("mssql") is true, so the web and database groups are shown.
            // anyProvider("mysql"), "hyperv", "organizations" and "microsoftonlineservices" are
            // all false, so those groups are built but later dropped.
            return supportedProviders.Any(p => p.Contains(providerName, StringComparison.InvariantCultureIgnoreCase));
        });
        // Only the Azure group receives a value from this user, and it receives just its UserId.
        // The rest of the role and ownership decisions come from the effective or selected user
        // below.
        var loggedInUser = await _authorizedUser.GetUser();
        // This is a separate lookup from the logged-in user. The code allows its result to be
        // null, and the administrator check below handles that case.
        var effectiveUser = await _authorizedUser.GetEffectiveUser();
        // The selected user is the account whose policies the links edit. The shop-owner check and
        // the isAdmin flag below are both read from this user.
        var selectedUser = await _proxyProvider.Users.GetUserByIdAsync(selectedUserId);

        // A null effective user counts as a non-administrator, so the admin-only links in the
        // TalleRex group are hidden rather than failing.
        bool eUserIsAdmin = effectiveUser != null && effectiveUser.Role == UserRole.Administrator;

        // Shop ownership is checked for the selected user, not for the one who is logged in. It
        // gates the product-category and invoice-terms links.
        bool isEcommerceOwner = await _proxyProvider.Ecommerce.IsEcommerceOwnerAsync(selectedUser.UserId);
        // This is the selected user's role. It is used by the hosted-organization and Azure
        // groups. The TalleRex group instead receives eUserIsAdmin, the effective user's role.
        bool isAdmin = selectedUser.Role == UserRole.Administrator;

        // The order of this list is the order of the groups on the page. The TalleRex, bot, system
        // and documentation groups are always visible. The others appear only when a matching
        // provider is installed.
        var policies = new List<SettingPolicyGoupUi> {

           CreateTalleRexGroup(isVisible: true,
                domainRegistrarEnabled: anyProvider("godaddy"),
                isAdmin: eUserIsAdmin,
                isEcommerceOwner: isEcommerceOwner,
                selectedUserId: selectedUserId),

            CreateHostedOrganizationGroup(isVisible: anyProvider("organizations"),
                isAdmin: isAdmin,
                selectedUserId: selectedUserId),

            CreateWebPolicyGroup(isVisible: anyProvider("iis") || anyProvider("mail") ||
                                             anyProvider("ftp") || anyProvider("dns"),
                selectedUserId: selectedUserId),

            CreateDatabaseGroup(isVisible: anyProvider("mysql") || anyProvider("mssql"),
                selectedUserId: selectedUserId),
            CreateVPSGroup(isVisible: anyProvider("hyperv") || anyProvider("remotedesktopservices"),
                selectedUserId: selectedUserId),
            CreateAzureGroup(isVisible: anyProvider("microsoftonlineservices"),
                isAdmin: isAdmin,
                loggedUserId: loggedInUser.UserId,
                selectedUserId: selectedUserId),
            CreateBotPolicyGroup(isVisible: true, selectedUserId: selectedUserId),
            CreateSystemGroup(isVisible: true, selectedUserId: selectedUserId),
            CreateDocumentationGroup(isVisible: true, selectedUserId: selectedUserId)
        };

        // The groups come back in builder order and unfiltered. Moving an entry in the initializer
        // list moves the group on the page, because GetPolicies keeps the order while filtering.
        return policies;
    }

    /// <summary>
    /// Builds the general TalleRex policy group. Here isAdmin means the effective user is an
    /// administrator, and it hides the integration and scheduled-task links from everyone else.
    /// Item order is display order.
    /// </summary>
    private SettingPolicyGoupUi CreateTalleRexGroup(bool isVisible, bool domainRegistrarEnabled, bool isAdmin, bool isEcommerceOwner, int selectedUserId) {
        // The TalleRex group's own visibility is passed in as true, so only its links can be
        // hidden. Nine links are gated: product categories on isEcommerceOwner, invoice terms on
        // isEcommerceOwner and isAdmin together, domain registrar on domainRegistrarEnabled, and
        // six links on isAdmin alone. For example, say the effective user is an administrator but
        // the selected user owns no shop. Then both ecommerce links are hidden, while the six
        // admin links and the other 18 links stay. The product-category and invoice-terms names
        // come from the Control's Title rather than a localization key.
        return new SettingPolicyGoupUi
        {
            Name = LocalizationHelper.Localize<PoliciesService>(this, "titleTalleRex"),
            IsVisible = isVisible,
            PolicyItems = new List<SettingPolicyItemUi>
            {
                new()
                {
                    // Most links open the generic edit-settings page. They carry the settings name
                    // and the settings control as query parameters, so both must match what that
                    // page expects for the policy.
                    Name = LocalizationHelper.Localize<PoliciesService>(this, "lnkTalleRexPolicy"),
                    Url = GetSettingsLink(Shared.Consts.Control.UserAccountPolicySettings_EditSettings,
                        UserSettings.TalleRex_POLICY, "SettingsTalleRexPolicy", selectedUserId)
                },
                new()
                {
                    Name = LocalizationHelper.Localize<PoliciesService>(this, "lnkExternalLoginSettings"),
                    Url = GetSettingsLink(Shared.Consts.Control.UserAccountPolicySettings_EditSettings,
                        UserSettings.EXTERNAL_LOGIN_PORTAL, "SettingsExternalLogin", selectedUserId)
                },
                new()
                {
                    Name = LocalizationHelper.Localize<PoliciesService>(this, "lblBrandingPolicy"),
                    Url = GetSettingsLink(Shared.Consts.Control.UserAccountPolicySettings_EditSettings,
                        UserSettings.BRANDING_POLICY, "SettingsBrandingPolicy", selectedUserId)
                },
                new()
                {
                    Name = LocalizationHelper.Localize<PoliciesService>(this, "lnkSubscriptionsPolicy"),
                    Url = GetSettingsLink(Shared.Consts.Control.UserAccountPolicySettings_EditSettings,
                        UserSettings.ECOMMERCE_POLICY, "Ecommerce/SettingsEcommercePolicy", selectedUserId)
                },
                new()
                {
                    Name = Shared.Consts.Control.UserAccountPolicySettings_ProductCategories.Title,
                    Url = GetSettingsLink(Shared.Consts.Control.UserAccountPolicySettings_ProductCategories,
                        null, null, selectedUserId),
                    IsVisible = isEcommerceOwner
                },
                new()
                {
                    Name = Shared.Consts.Control.UserAccountPolicySettings_InvoiceTerms.Title,
                    Url = GetSettingsLink(Shared.Consts.Control.UserAccountPolicySettings_InvoiceTerms, null, null,
                        selectedUserId),
                    IsVisible = isEcommerceOwner && isAdmin
                },
                new()
                {
                    Name = LocalizationHelper.Localize<PoliciesService>(this, "domainRegistrarPolicy"),
                    Url = GetSettingsLink(Shared.Consts.Control.UserAccountPolicySettings_EditSettings,
                        UserSettings.DEVICE_DOMAIN_REGISTRAR_POLICY,
                        "DomainRegistrar/SettingsDomainRegistrarPolicy", selectedUserId),
                    IsVisible = domainRegistrarEnabled
                },
                new()
                {
                    Name = LocalizationHelper.Localize<PoliciesService>(this, "linkMailchimpPolicy"),
                    Url = GetSettingsLink(Shared.Consts.Control.UserAccountPolicySettings_EditSettings,
                        UserSettings.MAILCHIMP_POLICY, "Mailchimp/SettingsMailchimpPolicy", selectedUserId)
                },
                new()
                {
                    Name = LocalizationHelper.Localize<PoliciesService>(this, "linkCheckInPolicy"),
                    Url = GetSettingsLink(Shared.Consts.Control.UserAccountPolicySettings_EditSettings,
                        UserSettings.CHECK_IN_POLICY, "SettingsCheckInPolicy", selectedUserId)
                },                
                new()
                {
                    Name = LocalizationHelper.Localize<PoliciesService>(this, "linkJwtAuthPolicy"),
                    Url = GetSettingsLink(Shared.Consts.Control.UserAccountPolicySettings_EditSettings,
                        UserSettings.JWT_AUTH_POLICY, "SettingsJwtAuthPolicy", selectedUserId),
                    IsVisible = isAdmin
                },
                new()
                {
                    Name = LocalizationHelper.Localize<PoliciesService>(this, "linkSelfCreatedCustomersPolicy"),
                    Url = GetSettingsLink(Shared.Consts.Control.UserAccountPolicySettings_EditSettings,
                        UserSettings.SELF_CREATED_CUSTOMERS_POLICY, "Customers/SettingsSelfCreatedCustomersPolicy",
                        selectedUserId)
                },
                new()
                {
                    Name = LocalizationHelper.Localize<PoliciesService>(this, "lnkChatBeaconPolicy"),
                    Url = GetSettingsLink(Shared.Consts.Control.UserAccountPolicySettings_EditSettings,
                        UserSettings.CHAT_BEACON_POLICY, "SettingsChatBeaconPolicy", selectedUserId),
                    IsVisible = isAdmin
                },
                new()
                {
                    Name = LocalizationHelper.Localize<PoliciesService>(this, "lnkChatBeaconPolicyWebDavPortal"),
                    Url = GetSettingsLink(Shared.Consts.Control.UserAccountPolicySettings_EditSettings,
                        UserSettings.CHAT_BEACON_POLICY_WEB_DAV_PORTAL, "SettingsChatBeaconPolicyWebDavPortal",
                        selectedUserId),
                    IsVisible = isAdmin
                },
                new()
                {
                    Name = LocalizationHelper.Localize<PoliciesService>(this, "lnkConnectWisePolicy"),
                    Url = GetSettingsLink(Shared.Consts.Control.UserAccountPolicySettings_EditSettings,
                        UserSettings.CONNECT_WISE_POLICY, "SettingsConnectWisePolicy", selectedUserId),
                    IsVisible = isAdmin
                },
                new()
                {
                    Name = LocalizationHelper.Localize<PoliciesService>(this, "lnkManageEngineSdpPolicy"),
                    Url = GetSettingsLink(Shared.Consts.Control.UserAccountPolicySettings_EditSettings,
                        UserSettings.MANAGE_ENGINE_SDP_POLICY, "SettingsManageEngineSdpPolicy", selectedUserId),
                    IsVisible = isAdmin
                },
                new()
                {
                    Name = LocalizationHelper.Localize<PoliciesService>(this, "lnkSmileBackPolicy"),
                    Url = GetSettingsLink(Shared.Consts.Control.UserAccountPolicySettings_EditSettings,
                        UserSettings.SMILE_BACK_POLICY, "SettingsSmileBackPolicy", selectedUserId)
                },
                new()
                {
                    Name = LocalizationHelper.Localize<PoliciesService>(this, "CustomerAccountProfilePolicy"),
                    Url = GetSettingsLink(Shared.Consts.Control.UserAccountPolicySettings_EditSettings,
                        UserSettings.TALLEREX_CUSTOMER_ACCOUNT_PROFILE_POLICY,
                        Shared.Users.UserSettingsControl.TalleRex_CUSTOMER_ACCOUNT_PROFILE_POLICY,
                        selectedUserId)
                },
                new()
                {
                    Name = LocalizationHelper.Localize<PoliciesService>(this, "ResellerAccountProfilePolicy"),
                    Url = GetSettingsLink(Shared.Consts.Control.UserAccountPolicySettings_EditSettings,
                        UserSettings.TALLEREX_RESELLER_ACCOUNT_PROFILE_POLICY,
                        Shared.Users.UserSettingsControl.TalleRex_RESELLER_ACCOUNT_PROFILE_POLICY,
                        selectedUserId)
                },
                new()
                {
                    Name = LocalizationHelper.Localize<PoliciesService>(this, "PeerAccountProfilePolicy"),
                    Url = GetSettingsLink(Shared.Consts.Control.UserAccountPolicySettings_EditSettings,
                        UserSettings.TALLEREX_PEER_ACCOUNT_PROFILE_POLICY,
                        Shared.Users.UserSettingsControl.TalleRex_PEER_ACCOUNT_PROFILE_POLICY,
                        selectedUserId)
                },
                new()
                {
                    Name = LocalizationHelper.Localize<PoliciesService>(this, "SpaceAddonsPolicy"),
                    Url = GetSettingsLink(Shared.Consts.Control.UserAccountPolicySettings_EditSettings,
                        UserSettings.TALLEREX_SPACE_ADDONS_POLICY,
                        Shared.Users.UserSettingsControl.TalleRex_SPACE_ADDONS_POLICY,
                        selectedUserId)
                },
                new()
                {
                    Name = LocalizationHelper.Localize<PoliciesService>(this, "BoardRoutingPolicy"),
                    Url = GetSettingsLink(Shared.Consts.Control.UserAccountPolicySettings_BoardRoutingPolicy,
                        null, null,
                        selectedUserId)
                },
                new()
                {
                    Name = LocalizationHelper.Localize<PoliciesService>(this, "SchedulingInvitationsPolicy"),
                    Url = GetSettingsLink(Shared.Consts.Control.UserAccountPolicySettings_SchedulingInvitationsPolicy,
                        null, null,
                        selectedUserId)
                },
                new()
                {
                    Name = LocalizationHelper.Localize<PoliciesService>(this, "SkillsetDefinitionsPolicy"),
                    Url = GetSettingsLink(Shared.Consts.Control.UserAccountPolicySettings_SkillsetDefinitionsPolicy,
                        null, null,
                        selectedUserId)
                },
                new()
                {
                    Name = LocalizationHelper.Localize<PoliciesService>(this, "IpAddressesSyncPolicy"),
                    Url = GetSettingsLink(Shared.Consts.Control.UserAccountPolicySettings_EditSettings,
                        UserSettings.TALLEREX_IPADDRESSES_SYNC_POLICY,
                        Shared.Users.UserSettingsControl.TalleRex_IPADDRESSES_SYNC_POLICY,
                        selectedUserId)
                },
                new()
                {
                    Name = LocalizationHelper.Localize<PoliciesService>(this, "ScheduledTasksParametersPolicy"),
                    Url = GetSettingsLink(Shared.Consts.Control.UserAccountPolicySettings_EditSettings,
                        UserSettings.SCHEDULED_TASKS_PARAMETERS_POLICY,
                        Shared.Users.UserSettingsControl.SCHEDULED_TASKS_PARAMETERS_POLICY,
                        selectedUserId),
                    IsVisible = isAdmin
                },
                new()
                {
                    Name = LocalizationHelper.Localize<PoliciesService>(this, "linkAutomationIntegrationPolicy"),
                    Url = GetSettingsLink(Shared.Consts.Control.UserAccountPolicySettings_EditSettings,
                        UserSettings.USER_AUTOMATION_INTEGRATION_POLICY,
                        "SettingsUserAutomationIntegrationPolicy",
                        selectedUserId)
                },
                new()
                {
                    Name = LocalizationHelper.Localize<PoliciesService>(this, "linkPortalLetsEncryptPolicy"),
                    Url = GetSettingsLink(Shared.Consts.Control.UserAccountPolicySettings_EditSettings,
                        UserSettings.PORTAL_LETS_ENCRYPT_POLICY,
                        Shared.Users.UserSettingsControl.TalleRex_PORTAL_LETS_ENCRYPT_POLICY,
                        selectedUserId)
                }
            }
        };
    }

    /// <summary>
    /// Builds the hosted-organization group. It is shown only when an "organizations" provider is
    /// installed. Here isAdmin is the selected user's role, and it gates the transport-rules and
    /// service-level links.
    /// </summary>
    private SettingPolicyGoupUi CreateHostedOrganizationGroup(bool isVisible, bool isAdmin, int selectedUserId) {
        // This group has 18 links, and three of them are gated on isAdmin: the online transport
        // rules and both service-level links. Several names are read from the Title of the target
        // Control instead of a localization key, so renaming that Control's Title also renames the
        // link here. Most links point at dedicated pages and pass null for both settings values,
        // so only the selected user id scopes them. The custom-fields link uses a Control with a
        // different prefix from the other links.
        return new SettingPolicyGoupUi {
            Name = LocalizationHelper.Localize<PoliciesService>(this, "titleHostedOrganization"),
            IsVisible = isVisible,
            PolicyItems = new List<SettingPolicyItemUi> {
                new()
                { Name = LocalizationHelper.Localize<PoliciesService>(this, "lnkExchangeMailboxPlansPolicy"),
                    Url = GetSettingsLink(Shared.Consts.Control.UserAccountPolicySettings_GlobalExchangeMailboxPlans, null, null, selectedUserId) 
                },
                new()
                { Name = LocalizationHelper.Localize<PoliciesService>(this, "lnkExchangeRetentionPolicy"),
                    Url = GetSettingsLink(Shared.Consts.Control.UserAccountPolicySettings_GlobalRetentionPolicy, null, null, selectedUserId) 
                },
                new()
                { Name = LocalizationHelper.Localize<PoliciesService>(this, "lnkExchangeRetentionPolicyTag"),
                    Url = GetSettingsLink(Shared.Consts.Control.UserAccountPolicySettings_GlobalRetentionPolicyTags, null, null, selectedUserId)
                },
                new()
                { Name = Shared.Consts.Control.UserAccountPolicySettings_GlobalExchangeMailboxRules.Title,
                    Url = GetSettingsLink(Shared.Consts.Control.UserAccountPolicySettings_GlobalExchangeMailboxRules, null, null, selectedUserId)
                },
                new()
                { Name = Shared.Consts.Control.UserAccountPolicySettings_GlobalExchangeOnlineTransportRules.Title,
                    Url = GetSettingsLink(Shared.Consts.Control.UserAccountPolicySettings_GlobalExchangeOnlineTransportRules, null, null, selectedUserId),
                    IsVisible = isAdmin
                },
                new()
                { Name = Shared.Consts.Control.UserAccountPolicySettings_MicrosoftTeamsUserplanPolicy.Title,
                    Url = GetSettingsLink(Shared.Consts.Control.UserAccountPolicySettings_MicrosoftTeamsUserplanPolicy,
                        null, null, selectedUserId) 
                },
                new()
                { Name = LocalizationHelper.Localize<PoliciesService>(this, "lnkSharePointPolicy"),
                    Url = GetSettingsLink(Shared.Consts.Control.UserAccountPolicySettings_EditSettings,
                        UserSettings.SHAREPOINT_POLICY, "SettingsSharePointPolicy", selectedUserId)
                },
                new()
                { Name = Shared.Consts.Control.UserAccountPolicySettings_ExchangePolicy.Title,
                    Url = GetSettingsLink(Shared.Consts.Control.UserAccountPolicySettings_ExchangePolicy, null, null, selectedUserId) 
                },
                new()
                { Name = Shared.Consts.Control.UserAccountPolicySettings_HostedOrganizationServiceLevelsPolicy.Title,
                    Url = GetSettingsLink(Shared.Consts.Control.UserAccountPolicySettings_HostedOrganizationServiceLevelsPolicy, null, null, selectedUserId),
                    IsVisible = isAdmin
                },
                new()
                { Name = Shared.Consts.Control.UserAccountPolicySettings_ServiceLevels.Title,
                    Url = GetSettingsLink(Shared.Consts.Control.UserAccountPolicySettings_ServiceLevels, null, null, selectedUserId),
                    IsVisible = isAdmin
                },
                new()
                { Name = LocalizationHelper.Localize<PoliciesService>(this, "linkBackupReportSettingsPolicy"),
                    Url = GetSettingsLink(Shared.Consts.Control.UserAccountPolicySettings_EditSettings,
                        UserSettings.DEVICE_BACKUP_REPORT_POLICY,
                        "ExchangeServer/Devices/SettingsBackupReportPolicy",
                        selectedUserId)
                },
                new()
                { Name = LocalizationHelper.Localize<PoliciesService>(this, "linkDeviceAutoDeepDivePolicy"),
                    Url = GetSettingsLink(Shared.Consts.Control.UserAccountPolicySettings_EditSettings,
                        UserSettings.DEVICE_AUTO_DEEPDIVE_POLICY,
                        "ExchangeServer/Devices/SettingsAutoDeepDivePolicy",
                        selectedUserId)
                },
                new()
                { Name = LocalizationHelper.Localize<PoliciesService>(this, "linkAzureBackupReportSettingsPolicy"),
                    Url = GetSettingsLink(Shared.Consts.Control.UserAccountPolicySettings_EditSettings,
                        UserSettings.AZURE_BACKUP_REPORT_POLICY,
                        "Azure/Backups/AzureBackupReportPolicy",
                        selectedUserId)
                },
                new()
                { Name = LocalizationHelper.Localize<PoliciesService>(this, "linkAzureSecurityPolicy"),
                    Url = GetSettingsLink(Shared.Consts.Control.UserAccountPolicySettings_EditSettings,
                        UserSettings.AZURE_SECURITY_POLICY,
                        "Azure/Security/AzureSecurityPolicy", selectedUserId)
                },
                new()
                { Name = LocalizationHelper.Localize<PoliciesService>(this, "lnkEMSCompliancePolicy"),
                    Url = GetSettingsLink(Shared.Consts.Control.UserAccountPolicySettings_EditSettings,
                        UserSettings.SECURITY_COMPLIANCE_POLICY, "SettingsEMSCompliancePolicy", selectedUserId)
                },
                new()
                { Name = LocalizationHelper.Localize<PoliciesService>(this, "lnkGlobalExchangeOnlineSecurityPolicy"),
                    Url = GetSettingsLink(Shared.Consts.Control.UserAccountPolicySettings_EditSettings,
                        UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY,
                        "SettingsGlobalExchangeOnlineSecurityPolicy", selectedUserId)
                },
                new()
                { Name = LocalizationHelper.Localize<PoliciesService>(this, "lnkEDiscoveryPolicy"),
                    Url = GetSettingsLink(Shared.Consts.Control.UserAccountPolicySettings_EditSettings,
                        UserSettings.EDISCOVERY_POLICY,
                        "HostedOrganization/EDiscoveryPolicy",
                        selectedUserId)
                },
                new() { Name = LocalizationHelper.Localize<PoliciesService>(this, "Link.CustomFields"),
                    Url = GetSettingsLink(Shared.Consts.Control.PolicySettings_CustomFields, null, null,
                        selectedUserId)
                }
            }
        };
    }

    /// <summary>
    /// Builds the web group. It is shown when any IIS, mail, FTP or DNS provider is installed, and
    /// all four links then appear together, whichever of those providers is present.
    /// </summary>
    private SettingPolicyGoupUi CreateWebPolicyGroup(bool isVisible, int selectedUserId) {
        // None of the four links is gated, so once the group is visible all four are returned.
        // They differ only in the settings name and settings control passed to the generic edit
        // page.
        return new SettingPolicyGoupUi {
            Name = LocalizationHelper.Localize<PoliciesService>(this, "titleWEBPolicy"),
            IsVisible = isVisible,
            PolicyItems = new List<SettingPolicyItemUi> {
                new()
                { Name = LocalizationHelper.Localize<PoliciesService>(this, "lnkDomainPolicy"),
                    Url = GetSettingsLink(Shared.Consts.Control.UserAccountPolicySettings_EditSettings,
                        UserSettings.DOMAIN_POLICY,
                        "SettingsDomainPolicy", selectedUserId)
                },
                new()
                { Name = LocalizationHelper.Localize<PoliciesService>(this, "lnkFtpPolicy"),
                    Url = GetSettingsLink(Shared.Consts.Control.UserAccountPolicySettings_EditSettings,
                        UserSettings.FTP_POLICY,"SettingsFtpPolicy", selectedUserId)
                },
                new()
                { Name = LocalizationHelper.Localize<PoliciesService>(this, "lnkMailPolicy"),
                    Url = GetSettingsLink(Shared.Consts.Control.UserAccountPolicySettings_EditSettings,
                        UserSettings.MAIL_POLICY,"SettingsMailPolicy", selectedUserId)
                },
                new()
                { Name = LocalizationHelper.Localize<PoliciesService>(this, "lnkWebPolicy"),
                    Url = GetSettingsLink(Shared.Consts.Control.UserAccountPolicySettings_EditSettings,
                        UserSettings.WEB_POLICY,"SettingsWebPolicy", selectedUserId)
                }
            }
        };
    }

    /// <summary>
    /// Builds the database group. It is shown when either a MySQL or an MSSQL provider is
    /// installed, and both links then appear even if only one of the two providers is present.
    /// </summary>
    private SettingPolicyGoupUi CreateDatabaseGroup(bool isVisible, int selectedUserId) {
        // The MSSQL link is listed before the MySQL link, and that is the order on the page.
        // Neither link has its own provider check. With only "mysql" installed, for example, the
        // group is visible and the MSSQL link still appears.
        return new SettingPolicyGoupUi {
            Name = LocalizationHelper.Localize<PoliciesService>(this, "titleDatabase"),
            IsVisible = isVisible,
            PolicyItems = new List<SettingPolicyItemUi> {
                new()
                { Name = LocalizationHelper.Localize<PoliciesService>(this, "lnkMsSqlPolicy"),
                    Url = GetSettingsLink(Shared.Consts.Control.UserAccountPolicySettings_EditSettings,
                        UserSettings.MSSQL_POLICY, "SettingsMsSqlPolicy", selectedUserId)
                },
                new()
                { Name = LocalizationHelper.Localize<PoliciesService>(this, "lnkMySqlPolicy"),
                    Url = GetSettingsLink(Shared.Consts.Control.UserAccountPolicySettings_EditSettings,
                        UserSettings.MYSQL_POLICY, "SettingsMySqlPolicy", selectedUserId)
                }
            }
        };
    }

    /// <summary>
    /// Builds the bot group, which is always visible.
    /// </summary>
    private SettingPolicyGoupUi CreateBotPolicyGroup(bool isVisible, int selectedUserId) {
        // CreateBotPolicyGroup receives isVisible as true from ConstructPolicies, and none of its
        // links sets IsVisible. The agent-models link goes to its own page with null settings
        // values, so its URL carries only the selected user id.
        return new SettingPolicyGoupUi {
            Name = LocalizationHelper.Localize<PoliciesService>(this, "titleTelrivan"),
            IsVisible = isVisible,
            PolicyItems = new List<SettingPolicyItemUi> {
                new()
                {
                    // The first three links share UserSettings.BOT_POLICY and differ only in the
                    // settings control. So they edit the same stored settings through different
                    // editor views.
                    Name = LocalizationHelper.Localize<PoliciesService>(this, "linkBotPolicy"),
                    Url = GetSettingsLink(Shared.Consts.Control.UserAccountPolicySettings_EditSettings,
                        UserSettings.BOT_POLICY, "Bot/SettingsBotPolicy", selectedUserId)
                },
                new()
                {
                    Name = LocalizationHelper.Localize<PoliciesService>(this, "linkServiceTicketsPolicy"),
                    Url = GetSettingsLink(Shared.Consts.Control.UserAccountPolicySettings_EditSettings,
                        UserSettings.BOT_POLICY, "Bot/SettingsServiceTicketsBotPolicy", selectedUserId)
                },
                new()
                {
                    Name = LocalizationHelper.Localize<PoliciesService>(this, "linkMcpServerPolicy"),
                    Url = GetSettingsLink(Shared.Consts.Control.UserAccountPolicySettings_EditSettings,
                        UserSettings.BOT_POLICY, "Bot/SettingsMcpServerPolicy", selectedUserId)
                },
                new()
                {
                    Name = LocalizationHelper.Localize<PoliciesService>(this, "AgentModelsPolicy"),
                    Url = GetSettingsLink(Shared.Consts.Control.UserAccountPolicySettings_AgentModelsPolicy,
                        null, null, selectedUserId)
                }
            }
        };
    }

    /// <summary>
    /// Builds the virtualization group. It is shown when a Hyper-V or a Remote Desktop Services
    /// provider is installed, and then both links appear.
    /// </summary>
    private SettingPolicyGoupUi CreateVPSGroup(bool isVisible, int selectedUserId) {
        // Both links use the generic edit page with their own settings name, and neither is gated.
        // The group's visibility alone decides whether the VPS and RDS links appear.
        return new SettingPolicyGoupUi {
            Name = LocalizationHelper.Localize<PoliciesService>(this, "titleVirtualization"),
            IsVisible = isVisible,
            PolicyItems = new List<SettingPolicyItemUi> {
                new()
                { Name = LocalizationHelper.Localize<PoliciesService>(this, "lnkVpsPolicy"),
                    Url = GetSettingsLink(Shared.Consts.Control.UserAccountPolicySettings_EditSettings,
                        UserSettings.VPS_POLICY,
                        "SettingsVpsPolicy", selectedUserId)
                },
                new()
                { Name = LocalizationHelper.Localize<PoliciesService>(this, "lnkRdsPolicy"),
                    Url = GetSettingsLink(Shared.Consts.Control.UserAccountPolicySettings_EditSettings,
                        UserSettings.RDS_POLICY, "SettingsRdsPolicy", selectedUserId)
                }
            }
        };
    }

    /// <summary>
    /// Builds the Azure group. It is shown only when a "microsoftonlineservices" provider is
    /// installed. The loggedUserId parameter is accepted, but the links do not use it. Every link
    /// is scoped to selectedUserId.
    /// </summary>
    private SettingPolicyGoupUi CreateAzureGroup(bool isVisible, bool isAdmin, int loggedUserId, int selectedUserId) {
        // Only the offers and products links are gated, on the selected user's role as passed in
        // isAdmin. Those two links still pass both a settings name and a settings control, so
        // their dedicated pages get the same query values as the generic edit page. The alerts
        // link passes null for both, so its URL carries only the selected user id. The other four
        // links go through the generic edit page.
        return new SettingPolicyGoupUi {
            Name = LocalizationHelper.Localize<PoliciesService>(this, "titleAzure"),
            IsVisible = isVisible,
            PolicyItems = new List<SettingPolicyItemUi> {
                new()
                {
                    // The offers and products links use their own dedicated pages rather than the
                    // generic edit page. They are limited to an administrator as the selected
                    // user.
                    Name = Shared.Consts.Control.UserAccountPolicySettings_EditSettingsO365.Title,
                    Url = GetSettingsLink(Shared.Consts.Control.UserAccountPolicySettings_EditSettingsO365,
                        UserSettings.OFFICE365_OFFERS,
                        "SettingsO365Offers", selectedUserId),
                    IsVisible = isAdmin
                },
                new()
                {
                    Name = Shared.Consts.Control.UserAccountPolicySettings_EditSettingsProducts.Title,
                    Url = GetSettingsLink(Shared.Consts.Control.UserAccountPolicySettings_EditSettingsProducts,
                        UserSettings.MICROSOFT_PRODUCTS,
                        "Azure/MicrosoftProductsList", selectedUserId),
                    IsVisible = isAdmin
                },
                new()
                { Name = LocalizationHelper.Localize<PoliciesService>(this, "lnkAzurePolicy"),
                    Url = GetSettingsLink(Shared.Consts.Control.UserAccountPolicySettings_EditSettings,
                        UserSettings.AZURE_POLICY, "SettingsAzurePolicy", selectedUserId)
                },
                new()
                { Name = LocalizationHelper.Localize<PoliciesService>(this, "lnkAzureGdapPolicy"),
                    Url = GetSettingsLink(Shared.Consts.Control.UserAccountPolicySettings_EditSettings,
                        UserSettings.AZURE_GDAP_POLICY, "SettingsGdapPolicy", selectedUserId)
                },
                new()
                { Name = LocalizationHelper.Localize<PoliciesService>(this, "lnkRiskDetectionPolicy"),
                    Url = GetSettingsLink(Shared.Consts.Control.UserAccountPolicySettings_EditSettings,
                        UserSettings.RISK_DETECTION_POLICY, "SettingsRiskDetectionPolicy", selectedUserId)
                },
                new()
                { Name = Shared.Consts.Control.UserAccountPolicySettings_EditSettingsAzureAlerts.Title,
                    Url = GetSettingsLink(Shared.Consts.Control.UserAccountPolicySettings_EditSettingsAzureAlerts, null, null, selectedUserId) 
                },
                new()
                { Name = LocalizationHelper.Localize<PoliciesService>(this, "lnkCloudAgreementPolicy"),
                    Url = GetSettingsLink(Shared.Consts.Control.UserAccountPolicySettings_EditSettings,
                        UserSettings.CLOUD_AGREEMENT_POLICY, "Azure/SettingsCloudAgreementPolicy", selectedUserId)
                }
            }
        };
    }

    /// <summary>
    /// Builds the system group, which is always visible and has no role-gated links.
    /// </summary>
    private SettingPolicyGoupUi CreateSystemGroup(bool isVisible, int selectedUserId) {
        // Both links go to the generic edit page. The group has no parameter that could hide them,
        // so the list is fixed at these two entries in this order.
        return new SettingPolicyGoupUi {
            Name = LocalizationHelper.Localize<PoliciesService>(this, "titleSystem"),
            IsVisible = isVisible,
            PolicyItems = new List<SettingPolicyItemUi> {
                new()
                { Name = LocalizationHelper.Localize<PoliciesService>(this, "lnkIPGeolocationPolicy"),
                    Url = GetSettingsLink(Shared.Consts.Control.UserAccountPolicySettings_EditSettings,
                        UserSettings.IP_GEOLOCATION_POLICY,
                        "SettingsIPGeolocationPolicy", selectedUserId)
                },
                new()
                { Name = LocalizationHelper.Localize<PoliciesService>(this, "lnkOsPolicy"),
                    Url = GetSettingsLink(Shared.Consts.Control.UserAccountPolicySettings_EditSettings,
                        UserSettings.OS_POLICY,
                        "SettingsOperatingSystemPolicy", selectedUserId)
                }
            }
        };
    }
    
    /// <summary>
    /// Builds the documentation group, which is always visible and has no role-gated links.
    /// </summary>
    private SettingPolicyGoupUi CreateDocumentationGroup(bool isVisible, int selectedUserId) {
        // All seven links go through the generic edit page with their own settings name and
        // control. They are listed in display order, and none of them can be hidden on its own.
        return new SettingPolicyGoupUi {
            Name = LocalizationHelper.Localize<PoliciesService>(this, "titleDocumentation"),
            IsVisible = isVisible,
            PolicyItems = new List<SettingPolicyItemUi> {
                new()
                { Name = LocalizationHelper.Localize<PoliciesService>(this, "lnkAuthorizerPolicy"),
                    Url = GetSettingsLink(Shared.Consts.Control.UserAccountPolicySettings_EditSettings,
                        UserSettings.AUTHORIZER_POLICY, "SettingsAuthorizerPolicy", selectedUserId)
                },
                new()
                { Name = LocalizationHelper.Localize<PoliciesService>(this, "lnkNotes"),
                    Url = GetSettingsLink(Shared.Consts.Control.UserAccountPolicySettings_EditSettings,
                        UserSettings.NOTES_POLICY, "SettingsNotesPolicy", selectedUserId)
                },
                new()
                { Name = LocalizationHelper.Localize<PoliciesService>(this, "lnkAzureBlobConnectionPolicy"),
                    Url = GetSettingsLink(Shared.Consts.Control.UserAccountPolicySettings_EditSettings,
                        UserSettings.AZURE_BLOB_CONNECTION_POLICY,
                        "SettingsAzureBlobConnectionPolicy", selectedUserId)
                },
                new()
                { Name = LocalizationHelper.Localize<PoliciesService>(this, "lnkAzureKeyVaultPolicy"),
                    Url = GetSettingsLink(Shared.Consts.Control.UserAccountPolicySettings_EditSettings,
                        UserSettings.AZURE_KEY_VAULT_POLICY,
                        "SettingsAzureKeyVaultPolicy", selectedUserId)
                },
                new()
                { Name = LocalizationHelper.Localize<PoliciesService>(this, "lnkDocumentsPolicy"),
                    Url = GetSettingsLink(Shared.Consts.Control.UserAccountPolicySettings_EditSettings,
                        UserSettings.DOCUMENTS_POLICY,
                        "SettingsDocumentsPolicy", selectedUserId)
                },
                new()
                { Name = LocalizationHelper.Localize<PoliciesService>(this, "lnkDocumentIndexingPolicy"),
                    Url = GetSettingsLink(Shared.Consts.Control.UserAccountPolicySettings_EditSettings,
                        UserSettings.DOCUMENT_INDEXING_POLICY,
                        "SettingsDocumentIndexingPolicy", selectedUserId)
                },
                new()
                { Name = LocalizationHelper.Localize<PoliciesService>(this, "lnkAiReportingPolicy"),
                    Url = GetSettingsLink(Shared.Consts.Control.UserAccountPolicySettings_EditSettings,
                        UserSettings.AI_REPORTING_POLICY,
                        "SettingsAiReportingPolicy", selectedUserId)
                }
            }
        };
    }

    /// <summary>
    /// Builds the URL for a policy settings page for the selected user. A null, empty or whitespace
    /// settingsName or settingsControl is left out of the query. Dedicated pages pass null for
    /// both, so only the selected user id scopes them. For example, the bot policy link adds the
    /// settings control "Bot/SettingsBotPolicy" first and then the name from BOT_POLICY.
    /// </summary>
    private static string GetSettingsLink(Shared.Consts.Control control, string settingsName,
        string settingsControl, int selectedUserId) {
        
        // A new parameter set is made on every call, so links never share query values.
        var qParams = new QueryParams();
        // IsNullOrWhiteSpace rejects null, the empty string and blank strings, so a value like "
        // " adds no parameter. Every dedicated-page call in this class passes null here and skips
        // this branch.
        if (!string.IsNullOrWhiteSpace(settingsControl)) {
            // The control value is passed as given. Values such as
            // "Ecommerce/SettingsEcommercePolicy" keep their slash-separated path, and that path
            // must match a control the target page can load.
            qParams.Add(QueryParam.UserAccountPolicySettings_SettingsControl, settingsControl);
        }

        // This is checked on its own, apart from the control value. A call could pass a name
        // without a control, and the URL would then carry only the name.
        if (!string.IsNullOrWhiteSpace(settingsName)) {
            // The name comes from a UserSettings constant. Several links can share one name, as
            // the three bot links do, and the stored settings they edit depend on this value.
            qParams.Add(QueryParam.UserAccountPolicySettings_SettingsName, settingsName);
        }

        // The selected user id is passed separately from the query parameters, so every link
        // carries it even when both optional values are missing.
        string link = UrlInfo.BuildUrl(control, userId: selectedUserId, queryParams: qParams);
        // The string from UrlInfo.BuildUrl is returned unchanged and becomes the link's Url. How
        // the control, the user id and the query are joined into the final address is decided
        // entirely by BuildUrl.
        return link;
    }
}
