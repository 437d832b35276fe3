/*
 * Holds the shared fields and fixed identifiers of a service that implements several Microsoft
 * online service interfaces, and grants admin consent for an application in a tenant.
 * GrantAdminConsent builds a Graph applications client from the tenant id and the service's own
 * client credentials, then ensures the application has a service principal and reads the
 * permissions its registration requests. For each requested resource, it assigns application
 * permissions to the resource's service principal and combines delegated permissions into a single
 * permission grant. The static tables map permission names to identifiers and labels, and the
 * other constants hold retry limits, URL templates and operation names for the class's members.
 */
using TalleRex.Base.Extensions;
using TalleRex.Core.Providers.MicrosoftOnline.Api;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi.Applications;
using TalleRex.Core.Providers.MicrosoftOnline.TeamsRunspacesHelpers;
using TalleRex.Providers.Base.Common;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TalleRex.Core.Providers.MicrosoftOnline
{
    public partial class MicrosoftOnlineServices : Core.Providers.MicrosoftOnline.ExchangeOnline.ExchangeOnlineService,
                                                          TalleRex.Providers.Base.MicrosoftOnlineServices.IMicrosoftOnlineServices,
                                                          TalleRex.Providers.Base.SharePointOnlineServices.ISharePointOnlineService,
                                                          TalleRex.Providers.Base.ExchangeOnlineServices.IExchangeOnlineServer,
                                                          TalleRex.Providers.Base.MicrosoftOnlineServices.Teams.ITeamsService
    {
        /// <summary>
        /// This Lazy holder has the same client type as the protected PartnerCenterApiClientAzure
        /// but is a separate object, so each builds its own client on its first Value access and
        /// the two never share an instance.
        /// </summary>
        private readonly Lazy<PartnerCenterApiClientAzure> _partnerCenterApiClient;
        /// <summary>
        /// The Teams runspace cache is private, while the IPPS cache below is protected, so only
        /// the IPPS cache is reachable from derived classes.
        /// </summary>
        private readonly TeamsRunspaceCache _teamsRunspaceCache;
        protected readonly SecurityCompliance.IppsRunspaceCache _ippsRunspaceCache;

        // Helpers
        protected readonly O365RunspaceHelper RunspaceHelper;

        //API's
        protected readonly Lazy<PartnerCenterApiClientAzure> PartnerCenterApiClientAzure;
        /// <summary>
        /// Each Partner Center client sits behind Lazy, so it is created only on first Value access
        /// and not when the service is constructed.
        /// </summary>
        protected readonly Lazy<PartnerCenterApiClientCustomers> PartnerCenterApiClientCustomers;
        protected readonly Lazy<PartnerCenterApiClientSubscriptions> PartnerCenterApiClientSubscriptions;
        protected readonly Lazy<PartnerCenterRestApiClientAzurePlan> PartnerCenterRestApiClientAzurePlan;
        protected readonly Lazy<PartnerCenterRestApiClientNewCommerce> PartnerCenterRestApiClientNewCommerce;

        /// <summary>
        /// Graph permission identifiers used by the Teams presence tables below; an identifier only
        /// has meaning when paired with the Graph resource application.
        /// </summary>
        private const string GraphPresenceReadAllRoleId = "a70e0c2d-e793-494c-94c4-118fa0a67f42";
        private const string GraphUserReadScopeId = "e1fe6dd8-ba31-4d61-89e7-88639da4683d";

        /// <summary>
        /// Maps application-permission names to the role identifiers that grant them. The comparer
        /// ignores case, so "presence.read.all" finds the same entry.
        /// </summary>
        private static readonly Dictionary<string, string[]> TeamsPresenceAppApplicationPermissions =
            new(StringComparer.OrdinalIgnoreCase)
            {
                ["Presence.Read.All"] = [GraphPresenceReadAllRoleId] // Organization-wide presence status
            };

        /// <summary>
        /// Maps delegated-permission names to the scope identifiers that grant them, with keys that
        /// ignore case in the same way as the application table.
        /// </summary>
        private static readonly Dictionary<string, string[]> TeamsPresenceAppDelegatedPermissions =
            new(StringComparer.OrdinalIgnoreCase)
            {
                ["User.Read"] = [GraphUserReadScopeId] // Current signed-in user's profile
            };

        /// <summary>
        /// Holds display text for every permission named in the two tables above. A permission
        /// added to either table without a label here has no entry to show.
        /// </summary>
        private static readonly Dictionary<string, string> TeamsPresenceAppPermissionLabels =
            new(StringComparer.OrdinalIgnoreCase)
            {
                ["Presence.Read.All"] = "Read presence information of users (application permission — organization-wide presence status)",
                ["User.Read"] = "Sign in and read user profile (delegated permission)"
            };

        /// <summary>
        /// Fixed message text for the case where a tenant has no SharePoint Online license. Code
        /// that matches on this string depends on its exact wording.
        /// </summary>
        private const string TenantDoesNotHaveASpoLicense = "Tenant does not have a SPO license";
        /// <summary>
        /// Bounds reads of risk data to 2 attempts, with any wait between them capped at 15000 ms,
        /// which is 15 seconds.
        /// </summary>
        private const int RiskReadMaxAttempts = 2;
        private const int RiskReadMaxRetryDelayMs = 15000;

        private const string WcdAppId = "de0853a1-ab20-47bd-990b-71ad5077ac7b";
        private const string IntuneAppId = "0000000a-0000-0000-c000-000000000000";
        /// <summary>
        /// Two space-separated OpenID Connect scopes. offline_access asks for a refresh token and
        /// openid asks for a sign-in ID token.
        /// </summary>
        private const string BprtConsentScope = "offline_access openid";
        /// <summary>
        /// The target group id and its display name for the system-preferred MFA policy are kept as
        /// a pair, and both should change together.
        /// </summary>
        private const string SystemPreferredMfaPolicyTargetGroupAllUsersId = "all_users";
        private const string SystemPreferredMfaPolicyTargetGroupAllUsersName = "All users";
        /// <summary>
        /// Constants ending in ApplicationId identify resource applications. The RoleId or
        /// permission-named constants after them identify app roles or scopes published by one of
        /// those resources, so each identifier is only meaningful together with its resource
        /// application.
        /// </summary>
        private const string ExchangeOnlineApplicationId = "00000002-0000-0ff1-ce00-000000000000";
        private const string SharePointOnlineApplicationId = "00000003-0000-0ff1-ce00-000000000000";
        private const string GraphApplicationId = "00000003-0000-0000-c000-000000000000";
        private const string DeviceRegistrationServiceApplicationId = "01cb2876-7ebd-4aa4-9cc9-d28bd4d359a9";
        private const string ExchangeFullAccessAsAppRoleId = "dc890d15-9560-4a4c-9b7f-a736ec74ec40";
        private const string ExchangeManageAsAppRoleId = "dc50a0fb-09a3-484d-be87-e023b12c6440";
        private const string SharePointSitesFullControlRoleId = "678536fe-1083-478a-9c59-b99265e6b0d3";
        private const string GraphSitesFullControlRoleId = "a82116e5-55eb-4c41-a434-62fe8a61c773";
        private const string GraphSitesReadWriteAllRoleId = "9492366f-7969-46a4-8d15-ed1a20078fff";
        private const string GraphUserReadWriteAllRoleId = "741f803b-c850-494e-b5df-cde7c675a1ca";
        private const string GraphDirectoryReadWriteAllRoleId = "19dbc75e-c2e2-444c-a770-ec69d8559fc7";
        private const string GraphServiceHealthReadAllRoleId = "79c261e0-fe76-4144-aad5-bdc68fbe4037";
        private const string GraphReportSettingsReadWriteAllRoleId = "2a60023f-3219-47ad-baa4-40e17cd02a1d";
        private const string DeviceManagementManagedDevicesReadWriteAll = "243333ab-4d21-40cb-a475-36241daa0842";
        private const string GraphPolicyReadAllRoleId = "246dd0d5-5bd0-4def-940b-0421030a5b68";
        private const string GraphPolicyReadWriteAuthorizationRoleId = "fb221be6-99f2-473f-bd32-01c6a0e9ca3b";
        private const string GraphPolicyReadWriteAuthenticationFlowsRoleId = "25f85f3c-f66c-4205-8cd5-de92dd7f0cec";
        private const string GraphPolicyReadWriteDeviceConfigurationRoleId = "230fb2d5-aa21-49c1-bfa7-ae1be179d867";
        private const string GraphDeviceManagementServiceConfigReadWriteAllRoleId = "5ac13192-7ace-4fcf-b828-1a26f28068ee";
        private const string GraphDeviceManagementManagedDevicesReadAllRoleId = "2f51be20-0bb4-4fed-bf7b-db946066c75e";
        private const string GraphDeviceManagementConfigurationReadAllRoleId = "dc377aa6-52d8-4e23-b271-2a7ae04cedf3";
        private const string GraphDeviceManagementConfigurationReadWriteAllRoleId = "9241abd9-d0e6-425a-bd4f-47ba86e767a4";
        private const string GraphPolicyReadWriteConditionalAccessRoleId = "01c0a623-fc9b-48e9-b794-0756f8e8f067";
        private const string GraphApplicationReadAllRoleId = "9a5d68dd-52b0-4cc2-bd40-abcf44ac3a30";
        private const string GraphAuditLogReadAllRoleId = "b0afded3-3588-46d8-8b3d-9842eff778da";
        private const string GraphIdentityRiskEventReadAllRoleId = "6e472fd1-ad78-48da-a0f0-97ab2c6b769e";
        private const string GraphIdentityRiskyUserReadAllRoleId = "dc5007c0-2d7d-4c42-879c-2dab87571379";
        private const string GraphIdentityRiskyUserReadWriteAllRoleId = "656f6061-f9fe-4807-9708-6a2e0934df76";
        private const string GraphDirectoryReadAllRoleId = "7ab1d382-f21e-4acd-a863-ba3e13f7da61";
        private const string GraphReportsReadAllRoleId = "230c1aed-a721-4c5d-9cb4-a90514e508ef";
        private const string GraphSecurityEventsReadAllRoleId = "bf394140-e372-4bf9-a898-299cfc7564e5";
        private const string GraphSecurityEventsReadWriteAllRoleId = "d903a879-88e0-4c09-b0c9-82f6a1333f84";
        private const string GraphSecurityIncidentReadAllRoleId = "45cc0394-e837-488b-a098-1918f48d186c";
        private const string GraphSecurityIncidentReadWriteAllRoleId = "34bf0e97-1971-4929-b999-9e2442d941d7";
        private const string GraphSecurityAlertReadAllRoleId = "472e4a4d-bb4a-4026-98d1-0b0d74cb74a5";
        private const string GraphSecurityAlertReadWriteAllRoleId = "ed4fca05-be46-441f-9803-1873825f8fdb";
        private const string GraphCalendarsReadBasicAllRoleId = "8ba4a692-bc31-4128-9094-475872af8a53";
        private const string GraphCalendarsReadRoleId = "798ee544-9d2d-430c-a058-570e29e34338";
        private const string GraphMailReadBasicAllRoleId = "693c5e45-0940-467d-9b8a-1022fb9d42ef";
        private const string GraphMailReadRoleId = "810c84a8-4a9e-49e6-bf7d-12d183f40d01";
        private const string GraphTasksReadAllRoleId = "f10e1f91-74ed-437f-a6fd-d6ae88e26c1f";
        private const string GraphContactsReadRoleId = "089fe4d0-434a-44c5-8827-41ba8a0b17f5";
        private const string GraphMailboxFolderReadAllRoleId = "99280d24-a782-4793-93cc-0888549957f6";
        private const string GraphMailboxItemReadAllRoleId = "7d9f353d-a7bd-4fbb-822a-26d5dd39a3ce";
        private const string GraphMailboxItemExportAllRoleId = "937550e9-33a3-494b-88ae-d9cd394b1fbb";
        private const string GraphRoleManagementReadWriteDirectoryRoleId = "9e3f62cf-ca93-4989-b6ce-bf83c28f9fe8";
        private const string GraphOrganizationReadAllRoleId = "498476ce-e0fe-48b0-b801-37ba7e2685c6";
        private const string GraphAppCatalogReadWriteAllRoleId = "dc149144-f292-421e-b185-5953f2e98d7f";
        private const string GraphAppTeamsAppInstallationReadWriteAndConsentSelfForUserAllRoleId = "a87076cf-6abd-4e56-8559-4dbdf41bef96";
        private const string GraphAppTeamsAppInstallationReadWriteAndConsentForUserAllRoleId = "32ca478f-f89e-41d0-aaf8-101deb7da510";
        private const string GraphThreatHuntingReadAll = "dd98c7f5-2d42-42d3-a0e4-633161547251";
        private const string MicrosoftThreatProtectionApplicationId = "8ee8fdad-f234-4243-8f3b-15c294843740";
        private const string MicrosoftThreatProtectionIncidentReadAllRoleId = "a9790345-4595-42e4-971a-ccdc79f19b7c";
        private const string MicrosoftThreatProtectionIncidentReadWriteAllRoleId = "8d90f441-09cf-4fdc-ab45-e874fa3a28e8";
        private const string GraphMailboxSettingsReadRoleId = "40f97065-369a-49f4-947c-6a255697ae91";
        private const string WindowsDefenderAtpApplicationId = "fc780465-2017-40d4-a0c5-307022471b92";
        private const string WindowsDefenderAtpSecurityRecommendationReadAllRoleId = "6443965c-7dd2-4cfd-b38f-bb7772bee163";
        private const string WindowsDefenderAtpMachineOffboardRoleId = "594435bf-36dd-4548-83bd-1bdafe157d7a";
        private const string WindowsDefenderAtpMachineReadAllRoleId = "ea8291d3-4b9a-44b5-bc3a-6cea3026dc79";
        private const string WindowsDefenderAtVulnerabilityReadAllRoleId = "41269fc5-d04d-4bfd-bce7-43a51cea049a";
        private const string WindowsDefenderAtpFileReadAllRoleId = "8788f1a9-beca-4e26-ba58-10513f3b896f";
        private const string WindowsDefenderAtpIpReadAllRoleId = "47bf842d-354b-49ef-b741-3a6dd815bc13";
        private const string WindowsDefenderAtpRemediationTasksReadAllRoleId = "6a33eedf-ba73-4e5a-821b-f057ef63853a";
        private const string WindowsDefenderAtpAlertReadWriteAllRoleId = "0f7000ec-157b-497f-b70e-ef0b0584f140";
        private const string WindowsDefenderAtpTiReadWriteAllRoleId = "fc511a58-3adf-4d71-af24-00f13e35e479";
        private const string WindowsDefenderAtpMachineReadWriteAllRoleId = "aa027352-232b-4ed4-b963-a705fc4d6d2c";
        private const string GraphPolicyReadWriteAuthenticationMethodRoleId = "29c18626-4985-4dcd-85c0-193eef327366";
        private const string GraphPrivilegedAssignmentScheduleReadWriteAzureAdGroupRoleId = "41202f2c-f7ab-45be-b001-85c9728b9d69";
        private const string GraphPrivilegedEligibilityScheduleReadWriteAzureAdGroupRoleId = "618b6020-bca8-4de6-99f6-ef445fa4d857";
        private const string GraphUserRevokeSessionsAllRoleId = "77f3a031-c388-4f99-b373-dc68676a979e";
        private const string GraphDeviceReadWriteAllRoleId = "1138cb37-bd11-4084-a2b7-9f71582aeddb";
        private const string GraphAuditLogsQueryReadAllRoleId = "5e1e9171-754d-478c-812c-f1755a9a4c2d";
        private const string GraphSecurityAnalyzedMessageReadAllRoleId = "b48f7ac2-044d-4281-b02f-75db744d6f5f";
        private const string GraphSecurityAnalyzedMessageReadWriteAllRoleId = "04c55753-2244-4c25-87fc-704ab82a4f69";
        private const string GraphThreatSubmissionReadWriteAllRoleId = "d72bdbf4-a59b-405c-8b04-5995895819ac";
        private const string GraphSharePointTenantSettingsReadAllRoleId = "83d4163d-a2d8-4d3b-9695-4ae3ca98f888";
        private const string GraphGetListOfAllTeams = "2280dda6-0bfd-44ee-a2f4-cb867cfc4c1e";
        private const string GraphCreateTeams = "23fc2474-f741-46ce-8465-674744c5c361";
        private const string GraphReadAndWriteAllGroups = "62a82d76-70ea-41e2-9197-370581804d09";
        private const string GraphUserPasswordProfileReadWriteAllRoleId = "cc117bb9-00cf-4eb8-b580-ea2a878fe8f7";
        private const string GraphDeviceManagementAppsReadWriteAllRoleId = "78145de6-330d-4800-a6ce-494ff2d33d07";
        private const string GraphDeviceManagementAppsReadAllRoleId = "7a6ee1e7-141e-4cec-ae74-d9db155731ff";
        private const string BackupRestoreConfigurationReadAll = "5fbb5982-3230-4882-93c0-2167523ce0c2";
        private const string BackupRestoreControlReadWriteAll = "fb240865-88f8-4a1d-923f-98dbc7920860";
        private const string BackupRestoreControlReadWriteAllDelegated = "96d46335-d92d-41b8-bc9f-273a692381ea";
        private const string BackupRestoreSearchReadAll = "f6135c51-c766-4be1-9638-ed90c2ed2443";
        private const string BackupRestoreConfigurationReadWriteAll = "18133149-5489-40ac-80f0-4b6fa85f6cdc";
        private const string BackupRestoreRestoreReadWriteAll = "bebd0841-a3d8-4313-a51d-731112c8ee41";
        private const string BackupRestoreRestoreReadAll = "87853aa5-0372-4710-b34b-cef27bb7156e";
        private const string BackupRestoreMonitorReadAll = "ecae8511-f2d7-4be4-bdbf-91f244d45986";
        private const string DrsSelfServiceDeviceDelete = "086327cd-9afe-4777-8341-b136a1866bb3";
        /// <summary>
        /// Fixed redirect URI required for EWS sign-in. A client whose registered redirect does not
        /// match this string exactly will fail token requests that use it.
        /// </summary>
        private const string EwsRequiredRedirectAddress = "https://login.microsoftonline.com/common/oauth2/nativeclient";
        private const string GlobalAdministratorRoleId = "62e90394-69f5-4237-9190-012177145e10";

        /// <summary>
        /// Grants admin consent (appRoleAssignedTo + oauth2PermissionGrant) for an application's
        /// requested permissions in the target tenant.
        /// </summary>
        public void GrantAdminConsent(string tenantId, string appId)
        {
            // The work runs as a lambda under RunWithProcessException, with the operation name
            // passed as a label. The lambda returns a bool only to fit the generic signature, and
            // the method discards that result.
            RunWithProcessException<bool>(() =>
            {
                // The client authenticates to the target tenant with the service's own client id
                // and secret, not with credentials belonging to appId.
                GraphRestApiClientApplications client = new(tenantId,
                                                             TalleRexTenantApplicationClientId,
                                                             TalleRexTenantApplicationClientSecret,
                                                             HttpClientFactory);

                // createIfMissing makes the call add the application's service principal when the
                // tenant has none. A null result still becomes a BusinessErrorException, because
                // every assignment below needs clientSp.Id.
                ServicePrincipal clientSp = client.GetOrCreateServicePrincipal(appId, createIfMissing: true)
                    ?? throw new BusinessErrorException(new BusinessError
                    {
                        Message = $"Service principal for application {appId} could not be created in tenant {tenantId}.",
                        Code = nameof(GrantAdminConsent)
                    });

                // The ?. operator turns a missing application registration into a null permission
                // list, so "no registration" and "registration with no requested permissions" both
                // reach the same error below.
                RequiredResourceAccess[] requiredResourceAccess = client.GetApplication(appId)?.RequiredResourceAccess;

                // This throws instead of returning quietly, so the caller learns that nothing was
                // granted. The error message points to the admin-consent link as the alternative
                // path.
                if (requiredResourceAccess == null || requiredResourceAccess.Length == 0)
                {
                    throw new BusinessErrorException(new BusinessError
                    {
                        Message = $"The requested permissions for application {appId} are not available in tenant {tenantId} (no in-tenant app registration). Use the Microsoft admin-consent link instead.",
                        Code = nameof(GrantAdminConsent)
                    });
                }

                // Each entry describes one resource application and the permissions requested on
                // it, and entries are handled independently in list order.
                foreach (RequiredResourceAccess resourceAccess in requiredResourceAccess)
                {
                    // Entries with no permissions or no resource app id are skipped without error,
                    // because they cannot produce any assignment.
                    if (resourceAccess?.ResourceAccess == null
                        || resourceAccess.ResourceAccess.Length == 0
                        || string.IsNullOrEmpty(resourceAccess.ResourceAppId))
                    {
                        continue;
                    }

                    // Each resource service principal is looked up but not created. Only the
                    // client principal is created on demand.
                    ServicePrincipal resourceSp =
                        client.GetServicePrincipal(resourceAccess.ResourceAppId);

                    // When a resource has no service principal in the tenant, its permissions are
                    // skipped without error. The method still returns normally, so a partial grant
                    // looks the same as a full one to the caller.
                    if (resourceSp == null)
                    {
                        continue;
                    }

                    // Application permissions (Role) -> appRoleAssignedTo on the resource service principal
                    foreach (ResourceAccess role in resourceAccess.ResourceAccess
                        .Where(a => a != null && a.Type.EqualsCI("Role")))
                    {
                        // Entries with Type "Role", matched via EqualsCI, are application
                        // permissions. Each one becomes its own assignment from clientSp to
                        // resourceSp for that role id, one call per role.
                        client.AddAppRoleAssignment(appServicePrincipalId: clientSp.Id,
                                                     resourceServicePrincipalId: resourceSp.Id,
                                                     appRoleId: role.Id);
                    }

                    // Delegated permissions (Scope) -> oauth2PermissionGrant on the resource SP
                    string[] scopeIds = resourceAccess.ResourceAccess
                        .Where(a => a != null && a.Type.EqualsCI("Scope"))
                        .Select(a => a.Id)
                        .ToArray();

                    // Delegated permissions are requested by scope id, but a permission grant
                    // takes scope names. The ids therefore have to be translated through the
                    // resource's published scopes before any grant can be made.
                    if (scopeIds.Length > 0)
                    {
                        // Scope ids are turned into scope values by matching them against
                        // resourceSp's Oauth2PermissionScopes, with ids compared
                        // case-insensitively and blank values dropped. For example, if ids X and Y
                        // are requested and the resource publishes X as "User.Read" but not Y, the
                        // result is ["User.Read"], and Y is dropped without error. A null scope
                        // list counts as empty.
                        string[] scopeValues = (resourceSp.Oauth2PermissionScopes ?? Array.Empty<Oauth2PermissionScope>())
                            .Where(s => scopeIds.Contains(s.Id, StringComparer.OrdinalIgnoreCase))
                            .Select(s => s.Value)
                            .Where(v => !string.IsNullOrWhiteSpace(v))
                            .ToArray();

                        // If none of the requested scope ids match a published scope, no grant is
                        // created for this resource.
                        if (scopeValues.Length > 0)
                        {
                            // All delegated scopes for one resource are joined with single spaces
                            // into one grant, such as "User.Read Mail.Read", instead of one grant
                            // per scope.
                            client.AddOAuth2PermissionGrant(clientServicePrincipalId: clientSp.Id,
                                                             resourceServicePrincipalId: resourceSp.Id,
                                                             scopes: string.Join(" ", scopeValues));
                        }
                    }
                }

                // Reaching this line means every usable entry was processed. It does not mean
                // every requested permission was granted, because entries and resources can be
                // skipped above.
                return true;
            }, nameof(GrantAdminConsent));
        }

        /// <summary>
        /// Declared without an initializer, so by language rules it holds null unless a static
        /// constructor assigns it.
        /// </summary>
        private static readonly Dictionary<string, string[]> _delegatedPermissions;
        private const string DomainServicesAppId = "2565bd9d-da50-47d4-8b85-4c97f669dc36";
        private const string DomainServiceProviderNameSpace = "Microsoft.AAD";
        private const string DomainServiceType = "DomainServices";
        /// <summary>
        /// The administrator group's name, description and mail nickname are kept together as one
        /// definition for that group.
        /// </summary>
        private const string AdministratorGroup = "AAD DC Administrators";
        private const string AdministratorGroupDescription = "Delegated group to administer Azure AD Domain Services";
        private const string AdministratorGroupMailNikname = "AADDCAdministrators";
        private const string AzureTenantIsNotConfiguredForOrganization = "Azure Tenant is not configured for Organization";
        /// <summary>
        /// Day counts for the M365 backup takeover grace period and billing exposure, 7 and 37, are
        /// kept as plain integers. Any date arithmetic that uses them has to add them as days.
        /// </summary>
        private const int M365BackupTakeoverGracePeriodDays = 7;
        private const int M365BackupBillingExposureDays = 37;
        /// <summary>
        /// Defaults for Azure log alerts: "Count" is the time aggregation and 3 is the severity
        /// number.
        /// </summary>
        private const string DefaultLogAlertTimeAggregation = "Count";
        private const int DefaultAzureSeverity = 3;

        /// <summary>
        /// Severity names are listed from Critical to Verbose, built with nameof so they follow the
        /// AzureAlertSeverity member names. Their positions are fixed by this order, so reordering
        /// the array changes any lookup by index.
        /// </summary>
        private static readonly string[] AzureSeverityNames =
        [
            nameof(AzureAlertSeverity.Critical),
            nameof(AzureAlertSeverity.Error),
            nameof(AzureAlertSeverity.Warning),
            nameof(AzureAlertSeverity.Informational),
            nameof(AzureAlertSeverity.Verbose)
        ];

        /// <summary>
        /// A look-back window of 48 hours for storage tier checks.
        /// </summary>
        private const int StorageTierLookBackHours = 48;
        /// <summary>
        /// Fixed strings for backup billing, covering the charge model, identity type, scope and
        /// service. They are sent as literal values, so their spelling must match exactly what the
        /// receiving API expects.
        /// </summary>
        private const string BackupUsageCharges = "AppOwnerIsCharged";
        /// <summary>
        /// The Syntex resource type, provider namespace and accounts resource type go together with
        /// the dated preview API version below, and a request that combines them targets that exact
        /// API version.
        /// </summary>
        private const string SyntexResourceType = "Microsoft.Syntex/documentProcessors";
        private const string SyntexProviderNamespace = "Microsoft.Syntex";
        private const string SyntexAccountsResourceType = "accounts";
        private const string SyntexAccountsApiVersion = "2023-01-04-preview";
        private const string BackupBillingIdentityType = "App";
        private const string BackupBillingScope = "Global";
        private const string BackupBillingService = "SPO";
        /// <summary>
        /// Permission names checked for a takeover. Their casing is kept as written, so any
        /// comparison against granted permissions should ignore case. "User.Revokesessions.All",
        /// for example, differs in case from the usual "User.RevokeSessions.All" form.
        /// </summary>
        private static readonly string[] RequiredTakeoverRoles =
        {
            "User.Revokesessions.All",
            "Application.ReadWrite.All",
            "RoleManagement.ReadWrite.Directory",
            "DelegatedPermissionGrant.ReadWrite.All",
            "Mail.Send",
            "Calendars.Read",
            "Mail.ReadBasic",
            "Contacts.Read",
            "IdentityRiskyUser.Read.All",
            "IdentityRiskEvent.Read.All",
        };
        /// <summary>
        /// Unlike the array above, these entries are "&gt;"-separated navigation paths rather than
        /// bare permission names, so they read as instructions and cannot be compared directly with
        /// permission names.
        /// </summary>
        private static readonly string[] RecommendedBackupRoles =
        {
            "API apps access > Microsoft Graph > Application Permissions > Mail > Mail.Read",
            "API apps access > Microsoft Graph > Application Permissions > Files > Files.ReadWrite.All",
            "API apps access > Microsoft Graph > Application Permissions > Calendars > Calendars.Read"
        };


        #region Previous backup

        /// <summary>
        /// Azure Blob container names must be lowercase, which this name satisfies. Any replacement
        /// value must stay lowercase too.
        /// </summary>
        private const string ContainerName = "pstarchives";
        private const string GetCustomerSnapshotReportDataName = "GetCustomerSnapshotReportData";
        /// <summary>
        /// Six history items are kept, compared on the "TotalSeats" basis named below.
        /// </summary>
        private const int HistoryItemsCount = 6;
        private const string BasisToCompare = "TotalSeats";

        #endregion

        #region Manage Intune

        private const string IdentityControlCategory = "Identity";

        #endregion

        #region Azure Monitoring

        /// <summary>
        /// Operation names for data collection rules, kept as string constants so the same text is
        /// used wherever each operation is labelled.
        /// </summary>
        private const string AssociateDataCollectionRuleName = "AssociateDataCollectionRule";
        private const string UpdateDataCollectionRuleName = "UpdateDataCollectionRule";
        private const string GetDataCollectionRulesName = "GetDataCollectionRules";
        private const string RemoveDataCollectionRuleAssociationName = "RemoveDataCollectionRuleAssociation";
        private const string RemoveDataCollectionRuleName = "RemoveDataCollectionRule";

        #endregion


        #region Mailbox permission management

        /// <summary>
        /// Name of the mailbox folder for search results, with searches processed in batches of 50.
        /// For example, 120 items would take three batches of 50, 50 and 20.
        /// </summary>
        private const string SearchResultsFolderName = "Search Results";
        private const int SearchBatchSize = 50;

        #endregion

        #region Group management

        /// <summary>
        /// The group type string that marks a group as having dynamic membership.
        /// </summary>
        private const string DynamicMembershipGroupType = "DynamicMembership";
        /// <summary>
        /// Adding a new group member allows 5 attempts spaced 2000 ms apart. Depending on whether a
        /// wait follows the last attempt, that is about 8 to 10 seconds in total.
        /// </summary>
        private const int NewGroupMemberAttempts = 5;
        private const int NewGroupMemberDelayMs = 2000;
        /// <summary>
        /// 404 is the HTTP Not Found status. Together with the "Request_ResourceNotFound" error
        /// code, it recognizes an object that Azure AD has not yet propagated.
        /// </summary>
        private const int GraphNotFoundStatusCode = 404;
        /// <summary>
        /// Azure AD propagation retries allow up to 5 tries with a 5000 ms delay, so up to about 25
        /// seconds of waiting.
        /// </summary>
        private const int AzureAdPropagationMaxRetries = 5;
        private const int AzureAdPropagationRetryDelayMs = 5000;
        private const string AzureAdResourceNotFoundCode = "Request_ResourceNotFound";
        private static readonly string microsoftDomainTemplate = "https://graph.microsoft.com{0}";

        #endregion

        #region Files Management

        private static readonly string sharepointOnlineUrlTemplate = @"https://{0}.sharepoint.com";
        private static readonly string spOnlineAdminSiteTemplate = @"{0}-admin.sharepoint.com";

        /// <summary>
        /// The marker text is all lowercase, so a case-sensitive search only finds it in error text
        /// that is also lowercase.
        /// </summary>
        private const string GraphMySiteNotFoundMarker = "mysite not found";

        #endregion

        /// <summary>
        /// Fixed identifier for the password authentication method, kept as a string constant.
        /// </summary>
        private const string PasswordsAuthenticationMethodId = "28c10230-6103-485e-b985-444c60001490";
    }
}
