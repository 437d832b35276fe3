/*
 * Reads and updates security settings of a hosted Microsoft 365 tenant through Microsoft Graph:
 * identity secure score figures, comparative scores, assigned SKU plans, the system-preferred MFA
 * policy and security alerts. Each Graph call goes through a client created for that call from the
 * tenant id, formatted as a hyphenated GUID, and the shared application client id and secret. The
 * public methods return early, without any network call, when the tenant id is missing. Failures
 * are logged under the method name and rethrown, and the MFA methods first unwrap an
 * AggregateException. Reading the MFA policy also resolves a display name for each target group
 * through a second Graph client.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Security.Cryptography.X509Certificates;
using TalleRex.Core.Providers.MicrosoftOnline.Api;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphApi;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Helpers;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Interfaces;
using TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline;
using TalleRex.Core.Providers.MicrosoftOnline.ProvisioningPackages;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Teams;
using TalleRex.Providers.Base.SharePointOnlineServices;
using TalleRex.Base.Log;

namespace TalleRex.Core.Providers.MicrosoftOnline
{
    public partial class MicrosoftOnlineServices : ExchangeOnlineService, IMicrosoftOnlineServices, ISharePointOnlineService, IExchangeOnlineServer, ITeamsService
    {
        /// <summary>
        /// Fills IdentityCurrentScore and IdentityMaxScore from the identity-category controls.
        /// Both fields are left untouched if there are no controls, no identity controls, or no
        /// control profiles. The caller must make sure TenantId has a value, because it is
        /// dereferenced without a check.
        /// </summary>
        private void PopulateSecureScoreModelByIdentityScore(OrganizationO365Settings o365Settings, SecureScoreModel secureScore, GraphSecureScoresItem graphSecureScoreItem)
        {
            if (graphSecureScoreItem?.ControlScores == null || graphSecureScoreItem.ControlScores.Length == 0)
            {
                return;
            }

            // The category is matched case-insensitively. An empty result stops here, before the
            // profile request.
            var identityControlCategories = graphSecureScoreItem.ControlScores.Where(x =>
                string.Equals(MicrosoftOnlineServices.IdentityControlCategory, x.ControlCategory, StringComparison.InvariantCultureIgnoreCase)).ToList();
            if (identityControlCategories.Count == 0)
            {
                return;
            }

            var apiClient = new GraphRestApiClientSecureScoreControlProfiles(
                o365Settings.TenantId!.Value.ToString("D"),
                TalleRexTenantApplicationClientId,
                TalleRexTenantApplicationClientSecret,
                HttpClientFactory);
            // Only identity-category profiles are requested, because they supply the MaxScore
            // values summed below.
            var identityControlCategoriesProfiles = apiClient.GetSecureScoreControlProfiles(MicrosoftOnlineServices.IdentityControlCategory)?.Items;
            if (identityControlCategoriesProfiles == null || identityControlCategoriesProfiles.Length == 0)
            {
                return;
            }

            // The current score is the sum of the scores the tenant has earned. The maximum is the
            // sum of each control's profile MaxScore, matched by profile Id to ControlName and
            // counting 0 when no profile matches. For example, controls A scoring 3 and B scoring
            // 2, with a profile only for A (max 5), give a current score of 5 and a maximum of 5.
            secureScore.IdentityCurrentScore = identityControlCategories.Sum(x => x.Score);
            secureScore.IdentityMaxScore = identityControlCategories.Select(x =>
                identityControlCategoriesProfiles.FirstOrDefault(p => string.Equals(p.Id, x.ControlName, StringComparison.InvariantCultureIgnoreCase))
                    ?.MaxScore ?? 0).Sum();
        }

        /// <summary>
        /// Copies the overall and identity average scores of one comparison basis into the model.
        /// It prefers the entry whose Basis equals BasisToCompare, ignoring case.
        /// </summary>
        private static void PopulateSecureScoreModelByComparativeScores(SecureScoreModel secureScore, GraphSecureScoresItem graphSecureScoreItem)
        {
            if (graphSecureScoreItem?.AverageComparativeScores == null || graphSecureScoreItem.AverageComparativeScores.Length == 0)
            {
                return;
            }

            var comparativeScore = graphSecureScoreItem.AverageComparativeScores.FirstOrDefault(s =>
                string.Equals(s.Basis, MicrosoftOnlineServices.BasisToCompare, StringComparison.InvariantCultureIgnoreCase));
            // If no entry has the preferred basis, the first entry is used. The length check above
            // guarantees that one exists.
            if (comparativeScore == null)
            {
                comparativeScore = graphSecureScoreItem.AverageComparativeScores[0];
            }

            secureScore.ComparisonScore = comparativeScore.AverageScore;
            secureScore.IdentityComparisonScore = comparativeScore.IdentityScore;
        }

        /// <summary>
        /// Returns null when the tenant id is missing. Otherwise it converts the tenant's assigned
        /// plans into the SKU model.
        /// </summary>
        public TenantSkuInfoModel GetTenantSkuInfo(OrganizationO365Settings settings)
        {
            if (settings.TenantId is null)
            {
                return null;
            }

            try
            {
                var client = new MicrosoftGraphApiClientOrganization(TalleRexTenantApplicationClientId,
                    TalleRexTenantApplicationClientSecret, settings.TenantId.Value.ToString("D", System.Globalization.CultureInfo.InvariantCulture));
                var assignedPlans = client.GetAssignedPlans();

                return TenantSkuInfoModel.FromAssignedPlans(assignedPlans);
            }
            catch (Exception ex)
            {
                Log.WriteError(nameof(GetTenantSkuInfo), ex);
                throw;
            }
        }

        /// <summary>
        /// Returns null when the settings, the tenant id, or the policy's system credential
        /// preferences are missing.
        /// </summary>
        public SystemPreferredMfaPolicy? GetSystemPreferredMfaPolicy(OrganizationO365Settings settings)
        {
            if (settings?.TenantId is null)
            {
                return null;
            }

            try
            {
                var client = new GraphRestApiClientAuthenticationMethodsPolicy(settings.TenantId.Value.ToString("D", System.Globalization.CultureInfo.InvariantCulture), TalleRexTenantApplicationClientId, TalleRexTenantApplicationClientSecret, HttpClientFactory);
                var data = client.GetAuthenticationMethodsPolicy();
                if (data?.SystemCredentialPreferences is null)
                {
                    return null;
                }

                // This client is used only to look up group display names. It makes one lookup for
                // each target that is not the all-users group.
                var apiClient = GetGraphApiClient(settings);
                var result = new SystemPreferredMfaPolicy
                {
                    State = GraphRestApiParsingHelper.ParseEnum(data.SystemCredentialPreferences.State, SystemPreferredMfaPolicyState.Default),
                    IncludeAllUsers = IsSystemPreferredMfaPolicyIncludeAllUsers(data.SystemCredentialPreferences),
                    IncludeTargets = data.SystemCredentialPreferences.IncludeTargets?
                        .Select(x => BuildSystemPreferredMfaPolicyTarget(apiClient, x)).ToArray(),
                    ExcludeTargets = data.SystemCredentialPreferences.ExcludeTargets?
                        .Select(x => BuildSystemPreferredMfaPolicyTarget(apiClient, x)).ToArray()
                };

                return result;
            }
            catch (AggregateException aex)
            {
                Log.WriteError(nameof(GetSystemPreferredMfaPolicy), aex);
                // Rethrows the first inner exception with its original stack trace, so callers see
                // the underlying Graph failure instead of the wrapper. The plain throw after it
                // never runs, but it lets the compiler see that the catch block ends the method.
                ExceptionDispatchInfo.Capture(aex.InnerException ?? aex).Throw();
                throw;
            }
            catch (Exception ex)
            {
                Log.WriteError(nameof(GetSystemPreferredMfaPolicy), ex);
                throw;
            }
        }

        /// <summary>
        /// Writes the policy back as a single system credential preferences object. A null settings
        /// object, tenant id or policy makes it return silently without sending anything.
        /// </summary>
        public void UpdateSystemPreferredMfaPolicy(OrganizationO365Settings settings, SystemPreferredMfaPolicy policy)
        {
            if (settings?.TenantId is null || policy is null)
            {
                return;
            }

            try
            {
                var client = new GraphRestApiClientAuthenticationMethodsPolicy(settings.TenantId.Value.ToString("D", System.Globalization.CultureInfo.InvariantCulture), TalleRexTenantApplicationClientId, TalleRexTenantApplicationClientSecret, HttpClientFactory);
                // Every included and excluded target is sent with the group target type.
                var targetType = SystemPreferredMfaPolicyTargetType.group.ToString();
                var data = new GraphAuthenticationMethodsPolicy
                {
                    SystemCredentialPreferences = new GraphAuthenticationMethodsPolicySystemCredentialPreferences
                    {
                        State = policy.State.ToString(),
                        IncludeTargets = !policy.IncludeAllUsers
                            ? policy.IncludeTargets?.Select(x => new GraphAuthenticationMethodsPolicySystemCredentialPreferencesTarget
                            {
                                Id = x.Id,
                                TargetType = targetType
                            }).ToArray()
                            : [
                            new GraphAuthenticationMethodsPolicySystemCredentialPreferencesTarget
                                {
                                    Id = SystemPreferredMfaPolicyTargetGroupAllUsersId,
                                    TargetType = targetType
                                }
                            ],
                        ExcludeTargets = policy.ExcludeTargets?.Select(x => new GraphAuthenticationMethodsPolicySystemCredentialPreferencesTarget
                        {
                            Id = x.Id,
                            TargetType = targetType
                        }).ToArray()
                    }
                };

                client.UpdateAuthenticationMethodsPolicy(data);
            }
            catch (AggregateException aex)
            {
                Log.WriteError(nameof(UpdateSystemPreferredMfaPolicy), aex);
                ExceptionDispatchInfo.Capture(aex.InnerException ?? aex).Throw();
                throw;
            }
            catch (Exception ex)
            {
                Log.WriteError(nameof(UpdateSystemPreferredMfaPolicy), ex);
                throw;
            }
        }

        /// <summary>
        /// Reports the all-users case only when the first include target carries the all-users
        /// group id, compared without case. Later entries are not examined, so the include list
        /// [groupX, allUsers] yields false.
        /// </summary>
        private static bool IsSystemPreferredMfaPolicyIncludeAllUsers(GraphAuthenticationMethodsPolicySystemCredentialPreferences data)
        {
            return data is not null && data.IncludeTargets is not null && data.IncludeTargets.Length > 0 &&
                   string.Equals(data.IncludeTargets[0].Id, SystemPreferredMfaPolicyTargetGroupAllUsersId, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Builds the model target. The all-users id gets the fixed all-users name without a Graph
        /// call. Any other id is looked up as a group object id, and GroupName stays unset if no
        /// group is found.
        /// </summary>
        private SystemPreferredMfaPolicyTarget BuildSystemPreferredMfaPolicyTarget(IGraphApiClient graphApiClient,
            GraphAuthenticationMethodsPolicySystemCredentialPreferencesTarget target)
        {
            var result = new SystemPreferredMfaPolicyTarget
            {
                Id = target.Id,
            };

            if (string.Equals(target.Id, MicrosoftOnlineServices.SystemPreferredMfaPolicyTargetGroupAllUsersId, StringComparison.InvariantCultureIgnoreCase))
            {
                result.GroupName = MicrosoftOnlineServices.SystemPreferredMfaPolicyTargetGroupAllUsersName;
                return result;
            }

            var group = graphApiClient.GetGroupByObjectId(target.Id);
            if (group is not null)
            {
                result.GroupName = group.DisplayName;
            }

            return result;
        }

        /// <summary>
        /// Always returns a model rather than null. It is empty when the tenant id is missing or no
        /// alerts come back. When the API reports errors, it is a separate model carrying the
        /// request URL, error content and status code, with no alerts.
        /// </summary>
        public SecurityAlertsModel GetSecurityAlerts(OrganizationO365Settings settings, int? startWithinLastXDays, string vendorProvider, SecurityAlertStatus? status)
        {
            var result = new SecurityAlertsModel();
            if (settings?.TenantId is null)
            {
                return result;
            }

            try
            {
                var client = new GraphRestApiClientSecurityAlerts(settings.TenantId.Value.ToString("D", System.Globalization.CultureInfo.InvariantCulture), TalleRexTenantApplicationClientId,
                    TalleRexTenantApplicationClientSecret, HttpClientFactory);

                // The optional status is converted to a string before it is passed to the client,
                // together with the day window and vendor filter.
                var data = client.GetSecurityAlerts(startWithinLastXDays, vendorProvider, status.ToString());
                if (data is not null && data.HasErrors)
                {
                    var apiError = new SecurityAlertsModel
                    {
                        ApiUrl = data.Url,
                        ErrorResponseContent = data.ErrorResponseContent,
                        ErrorStatusCode = data.ErrorStatusCode,
                        HasErrors = data.HasErrors
                    };
                    return apiError;
                }

                // An empty or missing item list leaves SecurityAlerts unset on the returned model.
                if (data?.Items is null || !data.Items.Any())
                {
                    return result;
                }

                var list = new List<SecurityAlert>();
                // Each item is converted one by one, so the alerts keep the order in which the API
                // returned them.
                foreach (var item in data.Items)
                {
                    list.Add(ParseSecurityAlert(item));
                }

                result.SecurityAlerts = list.ToArray();
            }
            catch (Exception ex)
            {
                Log.WriteError(nameof(GetSecurityAlerts), ex);
                throw;
            }

            return result;
        }

        /// <summary>
        /// Returns null when the settings, the tenant id or the response is missing. It returns an
        /// alert that holds only error details when the API reports an error, and the parsed alert
        /// otherwise.
        /// </summary>
        public SecurityAlert GetSecurityAlertById(OrganizationO365Settings settings, string alertId)
        {
            if (settings is null || settings.TenantId is null)
            {
                return null;
            }

            try
            {
                var client = new GraphRestApiClientSecurityAlerts(settings.TenantId.Value.ToString("D", System.Globalization.CultureInfo.InvariantCulture), TalleRexTenantApplicationClientId,
                    TalleRexTenantApplicationClientSecret, HttpClientFactory);

                var data = client.GetSecurityAlertById(alertId);
                if (data is null)
                {
                    return null;
                }

                // The error is reported through the returned object rather than thrown, matching
                // GetSecurityAlerts. Callers must check HasErrors before they use the alert
                // fields.
                if (data.HasErrors)
                {
                    var apiError = new SecurityAlert
                    {
                        ApiUrl = data.Url,
                        ErrorResponseContent = data.ErrorResponseContent,
                        ErrorStatusCode = data.ErrorStatusCode,
                        HasErrors = data.HasErrors
                    };
                    return apiError;
                }

                return ParseSecurityAlert(data);
            }
            catch (Exception ex)
            {
                Log.WriteError(nameof(GetSecurityAlertById), ex);
                throw;
            }
        }
    }
}
