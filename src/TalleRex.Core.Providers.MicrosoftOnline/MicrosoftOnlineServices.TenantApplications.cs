/*
 * Exposes per-tenant directory and cloud operations through one service: administrative units and
 * their members, Azure Advisor recommendations, and the lifecycle of the tenant application
 * (creation or update, API permission scopes, credentials, directory roles). Each public method
 * builds a fresh API client per call, from one of two credential sets. The first is the partner
 * application plus a refresh token, either the partner's ApiAuthRefreshToken or a tenant admin's
 * token. The second is the tenant application's own client id and secret. The method then hands
 * that client to a private helper or to a same-named overload. Most calls go through a
 * RunWithProcessException wrapper, so failures reach callers as BusinessErrorException carrying an
 * operation code.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Microsoft.Graph.Models.ODataErrors;
using TalleRex.Base.Log;
using TalleRex.Core.Providers.MicrosoftOnline.Api;
using TalleRex.Providers.Base;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.MicrosoftOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAdvisor;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Teams;

namespace TalleRex.Core.Providers.MicrosoftOnline
{
    public partial class MicrosoftOnlineServices : ExchangeOnline.ExchangeOnlineService, IMicrosoftOnlineServices
    {
        #region Api Client

        /// <summary>
        /// Maps a Graph assignment item into the provider model, returning null for a null input.
        /// </summary>
        private IntuneEnrollmentStatusPageAssignment ParseEnrollmentStatusPageAssignment(Api.Entities.GraphRestApi.GraphEnrollmentStatusPageAssignmentItem assignment)
        {
            if (assignment == null)
                return null;

            // Target is always a new object, even when assignment.Target is null; Type and GroupId
            // then end up null through the null-conditional reads.
            return new IntuneEnrollmentStatusPageAssignment
            {
                Id = assignment.Id,
                Source = assignment.Source,
                SourceId = assignment.SourceId,
                Target = new IntuneWindowsAutopilotProfileAssignmentTarget
                {
                    Type = assignment.Target?.OdataType,
                    GroupId = assignment.Target?.GroupId
                }
            };
        }

        /// <summary>
        /// The client is created inside the error wrapper, but the listing call itself is not
        /// wrapped, so its exceptions reach the caller as thrown.
        /// </summary>
        public List<AadAdministrativeUnit> GetAllAdministrativeUnits(string tenantId)
        {
            return GetAdministrativeUnitsClient(tenantId).GetAllAdministrativeUnits();
        }

        public AadAdministrativeUnit CreateAdministrativeUnit(string tenantId, AadAdministrativeUnit administrativeUnit)
        {
            return RunWithProcessException(() =>
            {
                return GetAdministrativeUnitsClient(tenantId).CreateAdministrativeUnit(administrativeUnit);
            });
        }

        public void UpdateAdministrativeUnit(string tenantId, AadAdministrativeUnit administrativeUnit)
        {
            RunWithProcessException(() =>
            {
                GetAdministrativeUnitsClient(tenantId).UpdateAdministrativeUnit(administrativeUnit);
            });
        }

        public void DeleteAdministrativeUnit(string tenantId, string administrativeUnitId)
        {
            RunWithProcessException(() =>
            {
                GetAdministrativeUnitsClient(tenantId).DeleteAdministrativeUnit(administrativeUnitId);
            });
        }

        /// <summary>
        /// Returns only the ObjectId of each member; an administrative unit with no members gives
        /// an empty array.
        /// </summary>
        public string[] GetAdministrativeUnitUsers(string tenantId, string administrativeUnitId)
        {
            return RunWithProcessException(() =>
            {
                var adminUnitUsers = GetAdministrativeUnitsClient(tenantId).GetAdministrativeUnitUsers(administrativeUnitId);
                var adminUnitUsersIds = adminUnitUsers.Select(u => u.ObjectId).ToArray();

                return adminUnitUsersIds;
            });
        }

        public void AddAdministrativeUnitMember(string tenantId, string administrativeUnitId, string userPrincipalName, string azureObjectId)
        {
            RunWithProcessException(() =>
            {
                GetAdministrativeUnitsClient(tenantId).AddAdministrativeUnitMember(administrativeUnitId, userPrincipalName, azureObjectId);
            });
        }

        public void RemoveMemberFromAdministrativeUnit(string tenantId, string administrativeUnitId, string userPrincipalName, string azureObjectId)
        {
            RunWithProcessException(() =>
            {
                GetAdministrativeUnitsClient(tenantId).RemoveMemberFromAdministrativeUnit(administrativeUnitId, userPrincipalName, azureObjectId);
            });
        }

        // Private methods to support Administrative Units operations

        private MicrosoftGraphApiClientAdminUnits GetAdministrativeUnitsClient(string tenantId)
        {
            // A failure while constructing the client is converted here, before the caller's own
            // wrapper sees it.
            return RunWithProcessException(() =>
            {
                // Each call builds a new client authenticated as the TalleRex tenant application
                // in the given tenant, so no client state carries over between tenants.
                return new MicrosoftGraphApiClientAdminUnits(TalleRexTenantApplicationClientId, TalleRexTenantApplicationClientSecret, tenantId);
            });
        }



        #region Azure Advisor

        /// <summary>
        /// Builds a new Advisor client for each call from the tenant application credentials and
        /// the shared HttpClientFactory; this call is not run through the error wrapper.
        /// </summary>
        public Recommendation[] GetAdvisorRecommendations(string tenantId, string subscriptionId)
        {
            var advisorApiClient = new AzureRestApiClientAdvisor(tenantId, subscriptionId,
                TalleRexTenantApplicationClientId, TalleRexTenantApplicationClientSecret, HttpClientFactory);

            // The response's Value list is projected to its Recommendation entries, one per item,
            // keeping the service's order.
            var recommendations = advisorApiClient.GetRecommendationsList().Value
                .Select(r => r.Recommendation).ToArray();

            return recommendations;
        }

        #endregion

        #endregion

        #region Tenant Applications

        /// <summary>
        /// Name used to look up existing applications by name when regenerating credentials.
        /// </summary>
        public static string TalleRexApplicationName => "TalleRex-Application";

        /// <summary>
        /// Combines permission maps key by key; arrays under the same key are concatenated in
        /// argument order without removing duplicates. Example: {A:[x]} then {A:[y], B:[z]} gives
        /// {A:[x,y], B:[z]}.
        /// </summary>
        private static Dictionary<string, string[]> MergePermissions(params Dictionary<string, string[]>[] dicts)
        {
            var result = new Dictionary<string, string[]>();
            foreach (var dict in dicts)
            {
                foreach (var pair in dict)
                {
                    // The first array seen for a key is stored as the same instance; later merges
                    // replace it with a new concatenated array.
                    result[pair.Key] = result.TryGetValue(pair.Key, out var existing)
                        ? existing.Concat(pair.Value).ToArray()
                        : pair.Value;
                }
            }
            return result;
        }

        // 🔹 Assign AzureAD roles & permissions to the main TalleRex tenant application
        public void AssignRolesForTenantApplication(Guid tenantId)
        {
            // Uses the partner application with the partner refresh token. The Guid is formatted
            // with "D", the 32 hex digits in hyphenated groups, which is the form the client
            // receives as its tenant.
            RunWithProcessException(() =>
            {
                var partnerTenantApiClient = new GraphRestApiClientApplications(TalleRexApplicationDisplayName,
                    CSPartnerId,
                    tenantId.ToString("D", CultureInfo.InvariantCulture),
                    TalleRexApplicationClientId,
                    TalleRexApplicationClientSecret,
                    ApiAuthRefreshToken, HttpClientFactory
                );

                AssignAadRolesForTenantApplication(partnerTenantApiClient);
            });
        }

        // 🔹 Remove roles if needed
        public void DeleteRolesForTenantApplication(Guid tenantId)
        {
            // Same client setup as AssignRolesForTenantApplication, but removes the role
            // assignment instead of adding it.
            RunWithProcessException(() =>
            {
                var partnerTenantApiClient = new GraphRestApiClientApplications(TalleRexApplicationDisplayName,
                    CSPartnerId,
                    tenantId.ToString("D", CultureInfo.InvariantCulture),
                    TalleRexApplicationClientId,
                    TalleRexApplicationClientSecret,
                    ApiAuthRefreshToken, HttpClientFactory
                );

                DeleteAadRolesForTenantApplication(partnerTenantApiClient);
            });
        }

        // 🔹 Remove roles if needed
        public void DeleteRolesForTenantApplication(Guid tenantId, string tenantAdminRefreshToken)
        {
            // This overload authenticates with a tenant admin's refresh token and passes false as
            // the extra constructor argument. That argument is how every admin-token overload here
            // differs from its partner-token twin.
            RunWithProcessException(() =>
            {
                var partnerTenantApiClient = new GraphRestApiClientApplications(TalleRexApplicationDisplayName,
                    CSPartnerId,
                    tenantId.ToString("D", CultureInfo.InvariantCulture),
                    TalleRexApplicationClientId,
                    TalleRexApplicationClientSecret,
                    tenantAdminRefreshToken, false, HttpClientFactory
                );

                DeleteAadRolesForTenantApplication(partnerTenantApiClient);
            });
        }

        /// <summary>
        /// Admin-token counterpart of AssignRolesForTenantApplication; the role work is shared
        /// through AssignAadRolesForTenantApplication.
        /// </summary>
        public void AssignRolesForTenantApplicationOnBehalfOfTenantAdmin(Guid tenantId, string tenantAdminRefreshToken)
        {
            RunWithProcessException(() =>
            {
                var partnerTenantApiClient = new GraphRestApiClientApplications(TalleRexApplicationDisplayName, 
                    CSPartnerId,
                    tenantId.ToString("D", CultureInfo.InvariantCulture), 
                    TalleRexApplicationClientId,
                    TalleRexApplicationClientSecret,
                    tenantAdminRefreshToken, false, HttpClientFactory);

                AssignAadRolesForTenantApplication(partnerTenantApiClient);
            });
        }

        /// <summary>
        /// Looks the application up by appId and deletes it by the Id of the object found. Those
        /// are two different identifiers, so the lookup must come first. If nothing is found, the
        /// method returns without error.
        /// </summary>
        public void DeleteTenantApplication(string tenantId, string appId)
        {
            try
            {
                var apiClient = new GraphRestApiClientApplications(tenantId, TalleRexTenantApplicationClientId, TalleRexTenantApplicationClientSecret, HttpClientFactory);
                var tenantApplication = apiClient.GetApplication(appId);
                if (tenantApplication != null)
                {
                    apiClient.DeleteApplication(tenantApplication.Id);
                }
            }
            catch (Exception ex)
            {
                Log.WriteError("DeleteTenantApplication", ex);
                // Unlike the wrapped methods, the original exception is logged and rethrown
                // unchanged, with its stack trace kept, instead of becoming a
                // BusinessErrorException.
                throw;
            }
        }

        /// <summary>
        /// Partner-token entry point. The admin-token and tenant-app variants below reuse the same
        /// private overload and the same operation code.
        /// </summary>
        public TenantAppCredentials CreateOrUpdateApplication(string tenantId, TenantAppCredentials tenantAppCredentials, string[] webRedirectUris)
        {
            return RunWithProcessException(() =>
            {
                var partnerTenantApiClient = new GraphRestApiClientApplications(TalleRexApplicationDisplayName, 
                    CSPartnerId, 
                    tenantId, 
                    TalleRexApplicationClientId, 
                    TalleRexApplicationClientSecret, 
                    ApiAuthRefreshToken, HttpClientFactory);

                return CreateOrUpdateApplication(tenantId, tenantAppCredentials, partnerTenantApiClient, webRedirectUris);
            }, nameof(CreateOrUpdateApplication));
        }

        /// <summary>
        /// Existence check through the partner client; failures surface as BusinessErrorException
        /// with this method's name as the code.
        /// </summary>
        public bool CheckApplicationExists(string tenantId, TenantAppCredentials tenantAppCredentials)
        {
            return RunWithProcessException(() =>
            {
                var partnerTenantApiClient = new GraphRestApiClientApplications(TalleRexApplicationDisplayName, 
                    CSPartnerId, 
                    tenantId, 
                    TalleRexApplicationClientId, 
                    TalleRexApplicationClientSecret, 
                    ApiAuthRefreshToken, HttpClientFactory);

                return CheckApplicationExists(tenantAppCredentials, partnerTenantApiClient);
            }, nameof(CheckApplicationExists));
        }

        /// <summary>
        /// Partner-token version; the scope argument selects which permission set the private
        /// overload applies.
        /// </summary>
        public void AddApplicationApiPermissions(string tenantId, TenantAppCredentials tenantAppCredentials, TenantAppPermissionsScope permissionsScope)
        {
            RunWithProcessException(() =>
            {
                var partnerTenantApiClient = new GraphRestApiClientApplications(TalleRexApplicationDisplayName, 
                    CSPartnerId, 
                    tenantId, 
                    TalleRexApplicationClientId, 
                    TalleRexApplicationClientSecret, 
                    ApiAuthRefreshToken, HttpClientFactory);

                AddApplicationApiPermissions(tenantAppCredentials, partnerTenantApiClient, permissionsScope);
            }, nameof(AddApplicationApiPermissions));
        }

        /// <summary>
        /// Admin-token version of AddApplicationApiPermissions; only the refresh token and the
        /// false flag differ.
        /// </summary>
        public void AddApplicationApiPermissions(string tenantId, TenantAppCredentials tenantAppCredentials, TenantAppPermissionsScope permissionsScope, string tenantAdminRefreshToken)
        {
            RunWithProcessException(() =>
            {
                var partnerTenantApiClient = new GraphRestApiClientApplications(TalleRexApplicationDisplayName, 
                    CSPartnerId, 
                    tenantId, 
                    TalleRexApplicationClientId, 
                    TalleRexApplicationClientSecret, 
                    tenantAdminRefreshToken, false, HttpClientFactory);

                AddApplicationApiPermissions(tenantAppCredentials, partnerTenantApiClient, permissionsScope);
            }, nameof(AddApplicationApiPermissions));
        }

        /// <summary>
        /// Scopes are tested in a fixed order (CspExplicit, then Delegated, then Application) and
        /// the first match wins. If the application matches several sets, the earlier one is
        /// reported. None is returned when no set matches.
        /// </summary>
        public TenantAppPermissionsScope GetApiPermissionsScope(string tenantId, TenantAppCredentials tenantAppCredentials)
        {
            return RunWithProcessException(() =>
            {
                var partnerTenantApiClient = new GraphRestApiClientApplications(TalleRexApplicationDisplayName, 
                    CSPartnerId, 
                    tenantId, 
                    TalleRexApplicationClientId, 
                    TalleRexApplicationClientSecret, 
                    ApiAuthRefreshToken, HttpClientFactory);

                // Check Application API Permissions for Explicit Access
                if (CheckMatchingApplicationApiPermissions(tenantAppCredentials, partnerTenantApiClient, TenantAppPermissionsScope.CspExplicit))
                    return TenantAppPermissionsScope.CspExplicit;

                // Check Application API Permissions for Delegated Access
                if (CheckMatchingApplicationApiPermissions(tenantAppCredentials, partnerTenantApiClient, TenantAppPermissionsScope.Delegated))
                    return TenantAppPermissionsScope.Delegated;

                // Check Application API Permissions for Application (MS Graph Higher Level) Access
                if (CheckMatchingApplicationApiPermissions(tenantAppCredentials, partnerTenantApiClient, TenantAppPermissionsScope.Application))
                    return TenantAppPermissionsScope.Application;

                return TenantAppPermissionsScope.None;
            }, nameof(GetApiPermissionsScope));
        }

        /// <summary>
        /// Admin-token twin of the method above with the same ordered checks; the two must be kept
        /// in step when scopes change.
        /// </summary>
        public TenantAppPermissionsScope GetApiPermissionsScope(string tenantId, TenantAppCredentials tenantAppCredentials, string tenantAdminRefreshToken)
        {
            return RunWithProcessException(() =>
            {
                var partnerTenantApiClient = new GraphRestApiClientApplications(TalleRexApplicationDisplayName, 
                    CSPartnerId, 
                    tenantId, 
                    TalleRexApplicationClientId, 
                    TalleRexApplicationClientSecret, 
                    tenantAdminRefreshToken, false, HttpClientFactory);

                // Check Application API Permissions for Explicit Access
                if (CheckMatchingApplicationApiPermissions(tenantAppCredentials, partnerTenantApiClient, TenantAppPermissionsScope.CspExplicit))
                    return TenantAppPermissionsScope.CspExplicit;

                // Check Application API Permissions for Delegated Access
                if (CheckMatchingApplicationApiPermissions(tenantAppCredentials, partnerTenantApiClient, TenantAppPermissionsScope.Delegated))
                    return TenantAppPermissionsScope.Delegated;

                // Check Application API Permissions for Application (MS Graph Higher Level) Access
                if (CheckMatchingApplicationApiPermissions(tenantAppCredentials, partnerTenantApiClient, TenantAppPermissionsScope.Application))
                    return TenantAppPermissionsScope.Application;

                return TenantAppPermissionsScope.None;
            }, nameof(GetApiPermissionsScope));
        }

        /// <summary>
        /// The boolean result comes straight from the private overload; errors become
        /// BusinessErrorException under this method's name.
        /// </summary>
        public bool RemoveApplicationApiPermissions(string tenantId, TenantAppCredentials tenantAppCredentials)
        {
            return RunWithProcessException(() =>
            {
                var partnerTenantApiClient = new GraphRestApiClientApplications(
                    TalleRexApplicationDisplayName, 
                    CSPartnerId, 
                    tenantId, 
                    TalleRexApplicationClientId, 
                    TalleRexApplicationClientSecret, 
                    ApiAuthRefreshToken, HttpClientFactory);

                return RemoveApplicationApiPermissions(tenantAppCredentials, partnerTenantApiClient);
            }, nameof(RemoveApplicationApiPermissions));
        }

        /// <summary>
        /// Admin-token variant; same helper, different refresh token.
        /// </summary>
        public bool RemoveApplicationApiPermissions(string tenantId, TenantAppCredentials tenantAppCredentials, string tenantAdminRefreshToken)
        {
            return RunWithProcessException(() =>
            {
                var partnerTenantApiClient = new GraphRestApiClientApplications(
                    TalleRexApplicationDisplayName, 
                    CSPartnerId, 
                    tenantId, 
                    TalleRexApplicationClientId, 
                    TalleRexApplicationClientSecret, 
                    tenantAdminRefreshToken, false, HttpClientFactory);

                return RemoveApplicationApiPermissions(tenantAppCredentials, partnerTenantApiClient);
            }, nameof(RemoveApplicationApiPermissions));
        }

        /// <summary>
        /// Sets or renews a password on the service principal identified by the constant below,
        /// using the tenant application's own credentials. The returned value is turned into a
        /// string for the caller.
        /// </summary>
        public string AddOrUpdateMfaClientPassword(string tenantId, string secret)
        {
            const string applicationId = "981f26a1-7f43-403b-a875-f8b09b8cd720"; // Multi-Factor Authentication Client (981f26a1-7f43-403b-a875-f8b09b8cd720) Application

            return RunWithProcessException(() =>
            {
                var tenantClient = new GraphRestApiClientApplications(tenantId, TalleRexTenantApplicationClientId, TalleRexTenantApplicationClientSecret, HttpClientFactory);
                // DaysBeforeCredentialsExpire is passed to the helper together with the secret for
                // the new password.
                return AddOrUpdateServicePrincipalPassword(applicationId, secret, tenantClient, DaysBeforeCredentialsExpire);
            }, "AddOrUpdateMFAAuthClientPassword").ToString();
        }

        /// <summary>
        /// The operation code stays nameof(CreateOrUpdateApplication), so errors from this path
        /// carry the same code as the partner-token path.
        /// </summary>
        public TenantAppCredentials CreateOrUpdateApplicationByAdminCredentials(string tenantId, 
            TenantAppCredentials tenantAppCredentials, 
            string tenantAdminRefreshToken, string[] webRedirectUris)
        {
            return RunWithProcessException(() =>
            {
                var partnerTenantApiClient = new GraphRestApiClientApplications(TalleRexApplicationDisplayName, 
                    CSPartnerId, 
                    tenantId, 
                    TalleRexApplicationClientId, 
                    TalleRexApplicationClientSecret, 
                    tenantAdminRefreshToken, false, HttpClientFactory);

                return CreateOrUpdateApplication(tenantId, tenantAppCredentials, partnerTenantApiClient, webRedirectUris);
            }, nameof(CreateOrUpdateApplication));
        }

        /// <summary>
        /// Also reports failures under the CreateOrUpdateApplication code.
        /// </summary>
        public TenantAppCredentials UpdateApplicationByTenantAppCredentials(string tenantId, TenantAppCredentials tenantAppCredentials, string[] webRedirectUris)
        {
            return RunWithProcessException(() =>
            {
                // Authenticates as the TalleRex tenant application itself rather than through the
                // partner, so it can update an application without the partner or tenant admin
                // refresh tokens.
                var tenantApiClient = new GraphRestApiClientApplications(tenantId, 
                    TalleRexTenantApplicationClientId, 
                    TalleRexTenantApplicationClientSecret, HttpClientFactory);

                return CreateOrUpdateApplication(tenantId, tenantAppCredentials, tenantApiClient, webRedirectUris);
            }, nameof(CreateOrUpdateApplication));
        }

        /// <summary>
        /// Authenticates with the stored application's own AppId and AppSecret rather than the
        /// partner or tenant application, so the result reflects what that application was actually
        /// granted.
        /// </summary>
        public string[] GetTenantApplicationGrantedGraphRoles(string  tenantId, TenantAppCredentials tenantAppCredentials)
        {
            return RunWithProcessException(() =>
            {
                // GetAwaiter().GetResult() blocks on the async helper and rethrows its original
                // exception rather than an AggregateException; a null tenantAppCredentials fails
                // here when its properties are read.
                return Api.Helpers.TenantApplicationRoles.GetGrantedGraphRolesAsync(tenantId, tenantAppCredentials.AppId, tenantAppCredentials.AppSecret).GetAwaiter().GetResult();

            }, nameof(GetTenantApplicationGrantedGraphRoles));
        }

        /// <summary>
        /// Partner-token client; the private overload below does the lookup and credential
        /// rotation.
        /// </summary>
        public TenantAppCredentials RegenerateApplicationCredentials(string tenantId, TenantAppCredentials tenantAppCredentials)
        {
            return RunWithProcessException(() =>
            {
                var partnerTenantApiClient = new GraphRestApiClientApplications(
                    TalleRexApplicationDisplayName, 
                    CSPartnerId, 
                    tenantId, 
                    TalleRexApplicationClientId, 
                    TalleRexApplicationClientSecret, 
                    ApiAuthRefreshToken, HttpClientFactory);

                return RegenerateApplicationCredentials(tenantAppCredentials, partnerTenantApiClient);
            }, nameof(RegenerateApplicationCredentials));
        }
        
        /// <summary>
        /// Reuses the application named by the stored AppId when that is set and still found,
        /// otherwise falls back to the first application carrying the TalleRex application name. If
        /// neither exists, tenantApplication stays null and the null-conditional calls below pass
        /// null on to the helpers.
        /// </summary>
        private TenantAppCredentials RegenerateApplicationCredentials(TenantAppCredentials tenantAppCredentials, GraphRestApiClientApplications client)
        {
            // A null tenantAppCredentials gives a null appId and an empty starting secret rather
            // than throwing.
            var appId = tenantAppCredentials?.AppId;
            var appSecret = tenantAppCredentials?.AppSecret ?? "";

            // Fetched on every call, even when appId resolves, so the name-based fallback is
            // ready.
            var applications = client.GetApplications(TalleRexApplicationName);
            // An empty or missing appId skips the direct lookup and leaves the choice to the name
            // search.
            var tenantApplication = string.IsNullOrEmpty(appId) ? null : client.GetApplication(appId);
            tenantApplication ??= applications.FirstOrDefault();

            // The helper's return value replaces the secret, and that value is what goes back to
            // the caller.
            appSecret = AddOrUpdateApplicationPassword(tenantApplication, appSecret, client, DaysBeforeCredentialsExpire);

            // Expired passwords are pruned only after the add or update step has run.
            RemoveExpiredPasswords(tenantApplication, client);

            // The application's current KeyCredentials are passed back for the same object Id;
            // both are null when no application was found.
            UpdateApplicationKeyCredentials(tenantApplication?.Id, client, tenantApplication?.KeyCredentials);

            // AppId comes from the application actually used, so after a fallback it can differ
            // from the AppId passed in.
            var result = new TenantAppCredentials
            {
                AppId = tenantApplication?.ApplicationId,
                AppSecret = appSecret
            };

            return result;
        }

        /// <summary>
        /// Uses the tenant application's own credentials. It checks whether the enterprise
        /// application principal for ExchangeOnlineApplicationId exists, with tenantAppId passed to
        /// the check.
        /// </summary>
        public bool IsExchangeOnlinePrincipalExists(string tenantId, string tenantAppId)
        {
            return RunWithProcessException(() =>
            {
                var partnerTenantApiClient = new GraphRestApiClientApplications(tenantId, 
                    TalleRexTenantApplicationClientId, 
                    TalleRexTenantApplicationClientSecret, HttpClientFactory);

                return IsEnterpriseApplicationPrincipalExists(partnerTenantApiClient, ExchangeOnlineApplicationId, tenantAppId);
            });
        }

        #region Private Methods

        /// <summary>
        /// Grants the Global Administrator directory role to the tenant application's service
        /// principal in the client's tenant. It checks first, so repeated calls do not request the
        /// assignment again.
        /// </summary>
        private void AssignAadRolesForTenantApplication(GraphRestApiClientApplications client)
        {
            Log.WriteStart(nameof(AssignAadRolesForTenantApplication));
            // Resolved before the try block, so a failure here is not logged by this method's
            // catch and reaches the caller's wrapper directly.
            var talleRexServicePrincipal = client.GetServicePrincipal(TalleRexTenantApplicationClientId);

            try
            {
                // Check the role assignments 
                if (!client.CheckAadRoleAssignment(talleRexServicePrincipal.Id, GlobalAdministratorRoleId))
                {
                    client.AssignAadRole(talleRexServicePrincipal.Id, GlobalAdministratorRoleId);
                }
            }
            catch (Exception ex)
            {
                Log.WriteError(nameof(AssignAadRolesForTenantApplication), ex);
                // Rethrows the inner exception when there is one, so a wrapper exception surfaces
                // as its first cause; otherwise the original is rethrown.
                throw ex.InnerException ?? ex;
            }
            finally
            {
                // Logs the end under the same name used in WriteStart.
                Log.WriteEnd(nameof(AssignAadRolesForTenantApplication));
            }
        }

        /// <summary>
        /// Mirror of AssignAadRolesForTenantApplication. The assignment Id is looked up only when
        /// the check reports an assignment, and deletion is skipped if no Id comes back.
        /// </summary>
        private void DeleteAadRolesForTenantApplication(GraphRestApiClientApplications client)
        {
            Log.WriteStart(nameof(DeleteAadRolesForTenantApplication));

            var talleRexServicePrincipal = client.GetServicePrincipal(TalleRexTenantApplicationClientId);

            try
            {
                // Check the role assignments 
                if (client.CheckAadRoleAssignment(talleRexServicePrincipal.Id, GlobalAdministratorRoleId))
                {
                    var roleAssignmentId = client.GetAadRoleAssignmentId(talleRexServicePrincipal.Id,
                        GlobalAdministratorRoleId);

                    if (roleAssignmentId != null)
                        client.DeleteAadRoleAssignment(roleAssignmentId);
                }
            }
            catch (Exception ex)
            {
                Log.WriteError(nameof(DeleteAadRolesForTenantApplication), ex);
                throw ex.InnerException ?? ex;
            }
            finally
            {
                Log.WriteEnd(nameof(DeleteAadRolesForTenantApplication));
            }
        }

        /// <summary>
        /// Wrapper for calls returning TenantAppCredentials. The catch order matters: the specific
        /// HTTP exception first, then AggregateException, then ODataError, then everything else, so
        /// each failure is turned into a BusinessErrorException exactly once.
        /// </summary>
        private static TenantAppCredentials RunWithProcessException(Func<TenantAppCredentials> function, string operationCode)
        {
            try
            {
                return function.Invoke();
            }
            catch (Api.Extensions.HttpRequestExceptionExt ex)
            {
                // The HTTP exception's ShortMessage becomes the business message and operationCode
                // becomes its Code.
                Log.WriteError(operationCode, ex);
                throw new BusinessErrorException(new BusinessError
                {
                    Message = ex.ShortMessage,
                    Code = operationCode
                });
            }
            catch (AggregateException aex)
            {
                Log.WriteError(operationCode, aex);

                // The first inner HttpRequestExceptionExt, in InnerExceptions order, decides the
                // message; any later ones are ignored.
                foreach (Exception ex in aex.InnerExceptions)
                {
                    if (ex is Api.Extensions.HttpRequestExceptionExt)
                    {
                        throw new BusinessErrorException(new BusinessError
                        {
                            Message = ((Api.Extensions.HttpRequestExceptionExt)ex).ShortMessage,
                            Code = operationCode
                        });
                    }
                }

                // Reached when no inner exception is an HTTP exception; the aggregate's own
                // message is used, with null replaced by an empty string.
                throw new BusinessErrorException(new BusinessError
                {
                    Message = aex.Message ?? "",
                    Code = operationCode
                });
            }
            catch (ODataError ex)
            {
                // Graph OData errors are converted by the shared helper and are not written to the
                // log here, and operationCode is not passed along.
                throw Api.Helpers.BusinessErrorExceptionHelper.GetBusinessErrorException(ex);
            }
            catch (Exception ex)
            {
                // Any other exception is logged and wrapped with its Message; the original
                // exception is not attached to the BusinessError built here.
                Log.WriteError(operationCode, ex);
                throw new BusinessErrorException(new BusinessError
                {
                    Message = ex.Message,
                    Code = operationCode
                });
            }
        }

        #endregion
        #endregion
    }
}
