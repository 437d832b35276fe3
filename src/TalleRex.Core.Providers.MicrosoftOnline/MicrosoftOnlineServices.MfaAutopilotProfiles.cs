/*
 * Wraps Microsoft Graph REST clients so that tenant settings and app-level models can be used to
 * work with security alerts, per-user MFA state, Intune Apple VPP tokens and Windows Autopilot
 * deployment profiles. Each public method follows the same path: it returns an empty result when
 * the settings or their TenantId are missing, builds a new Graph client from the tenant id, the
 * shared application client id and secret and the HttpClientFactory, calls it, and maps the Graph
 * entity onto a model. Failures are logged under the method's name and rethrown, and most methods
 * unwrap an AggregateException to its inner exception first. No state is kept between calls apart
 * from the shared credentials and factory.
 */
using TalleRex.Core.Providers.MicrosoftOnline.Api.Helpers;
using TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline;
using System;
using System.Collections.Generic;
using TalleRex.Base.Log;
using TalleRex.Core.Providers.MicrosoftOnline.Api;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Teams;
using TalleRex.Providers.Base.SharePointOnlineServices;
using System.DirectoryServices.AccountManagement;
using System.Linq;
using System.Security.Cryptography;
using System.Threading.Tasks;
using System.Globalization;

namespace TalleRex.Core.Providers.MicrosoftOnline
{
    public partial class MicrosoftOnlineServices : ExchangeOnlineService, IMicrosoftOnlineServices, ISharePointOnlineService, IExchangeOnlineServer, ITeamsService
    {
        #region Security
        /// <summary>
        /// Sends a status change for one security alert to Graph. If the settings or their TenantId
        /// are missing it returns without sending anything and without signalling this to the
        /// caller.
        /// </summary>
        public void UpdateSecurityAlertStatus(OrganizationO365Settings settings, SecurityAlertUpdateStatusModel securityAlertUpdateStatusModel)
        {
            if (settings == null || settings.TenantId == null) return;

            try
            {
                // The tenant Guid is formatted with "D", the hyphenated 8-4-4-4-12 form. Guid
                // formatting ignores the culture argument, so it gives the same text as the plain
                // ToString("D") used elsewhere in this class.
                var restApi = new GraphRestApiClientSecurityAlerts(
				settings.TenantId.Value.ToString("D", CultureInfo.InvariantCulture),
                    TalleRexTenantApplicationClientId,
                    TalleRexTenantApplicationClientSecret,
                    HttpClientFactory);

                // Status is sent as the enum member's name. Of the vendor information, only
                // Provider and Vendor are copied into the request. ProviderVersion and SubProvider
                // are not sent, even though ParseSecurityAlert reads them back.
                restApi.UpdateStatus(securityAlertUpdateStatusModel.Id, new GraphSecurityAlertsUpdateStatusRequest
                {
                    Status = securityAlertUpdateStatusModel.Status.ToString(),
                    Comments = securityAlertUpdateStatusModel.Comments,
                    VendorInformation = securityAlertUpdateStatusModel.VendorInformation == null ? null : new GraphSecurityAlertsItemVendorInformation
                    {
                        Provider = securityAlertUpdateStatusModel.VendorInformation.Provider,
                        Vendor = securityAlertUpdateStatusModel.VendorInformation.Vendor
                    }
                });

                return;
            }
            catch (AggregateException ex)
            {
                // The full AggregateException is logged before unwrapping, so the log keeps every
                // inner exception even though only one is rethrown.
                Log.WriteError(nameof(UpdateSecurityAlertStatus), ex);
                // Capture(...).Throw() rethrows the first inner exception, or the aggregate itself
                // if it has none, and keeps that exception's original stack trace. Callers can
                // therefore catch the real Graph or HTTP error type instead of the wrapper.
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException ?? ex).Throw();
                throw;
            }
            catch (Exception ex)
	        {
		        // Any other exception is logged and rethrown unchanged with a bare throw, which
		        // keeps its stack trace.
		        Log.WriteError(nameof(UpdateSecurityAlertStatus), ex);
		        throw;
	        }
        }
        /// <summary>
        /// Copies a Graph security alert into the SecurityAlert model field by field, converting
        /// its dates to local time and its string enums to model enums.
        /// </summary>
        private SecurityAlert ParseSecurityAlert(GraphSecurityAlertsItem alert)
        {
            // CreatedDateTime falls back to DateTime.Now when the helper yields null for the text,
            // so it always has a value. LastModifiedDateTime has no fallback and can stay null.
            // Both are parsed with seven fractional-second digits and a trailing Z. A null or
            // empty UserStates array becomes null rather than an empty array, and a null
            // VendorInformation stays null.
            var result = new SecurityAlert
            {
                Id = alert.Id,
                AzureTenantId = alert.AzureTenantId,
                AzureSubscriptionId = alert.AzureSubscriptionId,
                Tags = alert.Tags,
                ActivityGroupName = alert.ActivityGroupName,
                AssignedTo = alert.AssignedTo,
                Category = alert.Category,
                Comments = alert.Comments,
                CreatedDateTime = GraphRestApiParsingHelper.ParseDateTimeToLocal(alert.CreatedDateTime, "yyyy-MM-ddTHH:mm:ss.fffffffZ") ?? DateTime.Now,
                Description = alert.Description,
                LastModifiedDateTime = GraphRestApiParsingHelper.ParseDateTimeToLocal(alert.LastModifiedDateTime, "yyyy-MM-ddTHH:mm:ss.fffffffZ"),
                Severity = GraphRestApiParsingHelper.ParseEnumToModel<SecurityAlertSeverity>(alert.Severity),
                SourceMaterials = alert.SourceMaterials,
                Status = GraphRestApiParsingHelper.ParseEnumToModel<SecurityAlertStatus>(alert.Status),
                Title = alert.Title,
                UserStates = alert.UserStates == null || alert.UserStates.Length == 0 ? null : alert.UserStates.Select(x => new SecurityAlertUserState
                {
                    AadUserId = x.AadUserId,
                    AccountName = x.AccountName,
                    DomainName = x.DomainName,
                    LogonDateTime = x.LogonDateTime,
                    LogonId = x.LogonId,
                    LogonIp = x.LogonIp,
                    LogonLocation = x.LogonLocation,
                    LogonType = x.LogonType,
                    OnPremisesSecurityIdentifier = x.OnPremisesSecurityIdentifier,
                    RiskScore = x.RiskScore,
                    UserAccountType = x.UserAccountType,
                    UserPrincipalName = x.UserPrincipalName
                }).ToArray(),
                VendorInformation = alert.VendorInformation == null ? null : new SecurityAlertVendorInformation
                {
                    Provider = alert.VendorInformation.Provider,
                    ProviderVersion = alert.VendorInformation.ProviderVersion,
                    SubProvider = alert.VendorInformation.SubProvider,
                    Vendor = alert.VendorInformation.Vendor
                },
                IncidentId = alert.IncidentId,
                AlertWebUrl = alert.AlertWebUrl,
                IncidentWebUrl = alert.IncidentWebUrl,
                ServiceSource = alert.ServiceSource,
                Classification = alert.Classification,
                Determination = alert.Determination
            };

            return result;
        }
        #endregion

        #region MFA
        /// <summary>
        /// Reads the user's per-user MFA state from the authentication-method requirements of the
        /// given Azure object id. It returns null when the settings or TenantId are missing or when
        /// Graph gives back no requirements object.
        /// </summary>
        public async Task<UserMfaStateEnum?> GetUserMfaState(OrganizationO365Settings settings, string azureObjectId)
        {
            if (settings == null || settings.TenantId == null) return null;

            try
            {
                var restApi = new GraphRestApiClientUserAuthenticationMethodStates(settings.TenantId.Value.ToString("D"), TalleRexTenantApplicationClientId, TalleRexTenantApplicationClientSecret, HttpClientFactory);
                // Inside this async method, await rethrows a faulted task's first inner exception
                // directly. The AggregateException branch below therefore only sees aggregates
                // that are thrown as such.
                var authenticationMethodRequirements = await restApi.GetAuthenticationMethodRequirements(azureObjectId);
                if (authenticationMethodRequirements == null) return null;

                // Parsing ignores letter case, so a value that matches a member name except for
                // case still maps to that member. A null or unknown value fails the parse and
                // leads to the exception below.
                if (Enum.TryParse<UserMfaStateEnum>(authenticationMethodRequirements.PerUserMfaState, true, out var mfaStateEnum))
                    return mfaStateEnum;
                else
                    throw new Exception($"Cannot parse PerUserMfaState value:'{authenticationMethodRequirements.PerUserMfaState}'.");
            }
            catch (AggregateException ex)
            {
                Log.WriteError(nameof(GetUserMfaState), ex);
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException ?? ex).Throw();
                throw;
            }
            catch (Exception ex)
            {
                Log.WriteError(nameof(GetUserMfaState), ex);
                throw;
            }
        }
        /// <summary>
        /// Sets the per-user MFA state for one Azure object id. The request object carries only
        /// PerUserMfaState, filled with the enum member's name. When the settings or TenantId are
        /// missing it returns without doing anything.
        /// </summary>
        public async Task UpdateUserMfaState(OrganizationO365Settings settings, string azureObjectId, UserMfaStateEnum mfaState)
        {
            if (settings == null || settings.TenantId == null) return;

            try
            {
                var restApi = new GraphRestApiClientUserAuthenticationMethodStates(settings.TenantId.Value.ToString("D"), TalleRexTenantApplicationClientId, TalleRexTenantApplicationClientSecret, HttpClientFactory);
                var user = new GraphUserAuthenticationMethodRequirements
                {
                    PerUserMfaState = mfaState.ToString()
                };

                // Awaited so that a failed request surfaces here and goes through the logging
                // catches, not to the caller as an unobserved task.
                await restApi.UpdateAuthenticationMethodRequirements(azureObjectId, user);
            }
            catch (AggregateException ex)
            {
                Log.WriteError(nameof(UpdateUserMfaState), ex);
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException ?? ex).Throw();
                throw;
            }
            catch (Exception ex)
            {
                Log.WriteError(nameof(UpdateUserMfaState), ex);
                throw;
            }
        }
        #endregion

        #region Intune Apple VPP Tokens
        /// <summary>
        /// Lists the tenant's Apple VPP tokens. It returns one of three shapes: an empty model when
        /// the settings are missing or there are no items, an error-only model when the Graph
        /// response reports errors, or a model whose Tokens are filled.
        /// </summary>
        public IntuneAppleVppTokensModel GetIntuneAppleVppTokens(OrganizationO365Settings settings)
        {
            var result = new IntuneAppleVppTokensModel();
            if (settings == null || settings.TenantId == null) return result;

            try
            {
                var graphVppTokens = new GraphRestApiClientAppleVppToken(
                    settings.TenantId.Value.ToString("D", CultureInfo.InvariantCulture),
                    TalleRexTenantApplicationClientId,
                    TalleRexTenantApplicationClientSecret,
                    HttpClientFactory).GetAppleVppTokens();
                // When the response has errors, a new model is returned that carries only the
                // request URL, the error content and the status code. Tokens are not set on it.
                if (graphVppTokens != null && graphVppTokens.HasErrors)
                    return new IntuneAppleVppTokensModel
                    {
                        ApiUrl = graphVppTokens.Url,
                        ErrorResponseContent = graphVppTokens.ErrorResponseContent,
                        ErrorStatusCode = graphVppTokens.ErrorStatusCode,
                        HasErrors = graphVppTokens.HasErrors
                    };
                else if (graphVppTokens?.Items == null || !graphVppTokens.Items.Any())
                    return result;

                var vppTokens = new List<IntuneAppleVppToken>();
                foreach (var item in graphVppTokens.Items)
                {
                    var vppToken = new IntuneAppleVppToken
                    {
                        Id = item.Id,
                        OrganizationName = item.OrganizationName,
                        AppleId = item.AppleId,
                        Token = item.Token,
                        State = GraphRestApiParsingHelper.ParseEnumToModel<IntuneAppleVppTokenState>(item.State),
                        CountryOrRegion = item.CountryOrRegion,
                        ExpirationDateTime = GraphRestApiParsingHelper.ParseDateTimeToLocal(item.ExpirationDateTime, "yyyy-MM-ddTHH:mm:ssZ"),
                        LastModifiedDateTime = GraphRestApiParsingHelper.ParseDateTimeToLocal(item.LastModifiedDateTime, "yyyy-MM-ddTHH:mm:ssZ")
                    };

                    vppTokens.Add(vppToken);
                }

                result.Tokens = vppTokens.ToArray();
            }
            catch (Exception ex)
            {
                Log.WriteError(nameof(GetIntuneAppleVppTokens), ex);
                throw;
            }

            return result;
        }
        #endregion

        #region Windows Autopilot
        /// <summary>
        /// Gets only the number of Autopilot profiles, taken from the OData count of the Graph
        /// response. A null response leaves the default Count, and an error response returns an
        /// error-only model.
        /// </summary>
        public WindowsAutopilotProfilesCountModel GetWindowsAutopilotProfilesCount(OrganizationO365Settings settings)
        {
            var result = new WindowsAutopilotProfilesCountModel();
            if (settings == null || settings.TenantId == null) return result;

            try
            {
                var graphProfiles = new GraphRestApiClientWindowsAutopilotProfiles(
                    settings.TenantId.Value.ToString("D", CultureInfo.InvariantCulture),
                    TalleRexTenantApplicationClientId,
                    TalleRexTenantApplicationClientSecret,
                    HttpClientFactory).GetWindowsAutopilotProfilesCount();
                if (graphProfiles == null) return result;
                else if (graphProfiles.HasErrors) return new WindowsAutopilotProfilesCountModel
                {
                    ApiUrl = graphProfiles.Url,
                    ErrorResponseContent = graphProfiles.ErrorResponseContent,
                    ErrorStatusCode = graphProfiles.ErrorStatusCode,
                    HasErrors = graphProfiles.HasErrors
                };

                result.Count = graphProfiles.OdataCount;
            }
            catch (Exception ex)
            {
                Log.WriteError(nameof(GetWindowsAutopilotProfilesCount), ex);
                throw;
            }

            return result;
        }

        /// <summary>
        /// Lists Autopilot profiles, optionally with their assignments. It never returns null:
        /// missing settings or a null or empty Graph result give an empty array.
        /// </summary>
        public IntuneWindowsAutopilotProfile[] GetWindowsAutopilotProfiles(OrganizationO365Settings settings, bool includeAssignments)
        {
            if (settings == null || settings.TenantId == null) return Array.Empty<IntuneWindowsAutopilotProfile>();

            try
            {
                var graphProfiles = new GraphRestApiClientWindowsAutopilotProfiles(
                    settings.TenantId.Value.ToString("D", CultureInfo.InvariantCulture),
                    TalleRexTenantApplicationClientId,
                    TalleRexTenantApplicationClientSecret,
                    HttpClientFactory).GetWindowsAutopilotProfiles(includeAssignments);
                if (graphProfiles == null || graphProfiles.Items == null || graphProfiles.Items.Length == 0) return Array.Empty<IntuneWindowsAutopilotProfile>();

                // Each item goes through ParseWindowsAutopilotProfile. A null item therefore
                // becomes a null element in the array rather than being dropped.
                return graphProfiles.Items.Select(ParseWindowsAutopilotProfile).ToArray();
            }
            catch (AggregateException ex)
            {
                Log.WriteError(nameof(GetWindowsAutopilotProfiles), ex);
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException ?? ex).Throw();
                throw;
            }
            catch (Exception ex)
            {
                Log.WriteError(nameof(GetWindowsAutopilotProfiles), ex);
                throw;
            }
        }
        /// <summary>
        /// Fetches a single Autopilot profile by id. It returns null when the settings are missing
        /// or Graph returns no profile.
        /// </summary>
        public IntuneWindowsAutopilotProfile GetWindowsAutopilotProfileById(OrganizationO365Settings settings, string profileId)
        {
            if (settings == null || settings.TenantId == null) return null;

            try
            {
                var graphProfile = new GraphRestApiClientWindowsAutopilotProfiles(
                    settings.TenantId.Value.ToString("D", CultureInfo.InvariantCulture),
                    TalleRexTenantApplicationClientId,
                    TalleRexTenantApplicationClientSecret,
                    HttpClientFactory).GetWindowsAutopilotProfileById(profileId);
                if (graphProfile == null) return null;

                return ParseWindowsAutopilotProfile(graphProfile);
            }
            catch (AggregateException ex)
            {
                Log.WriteError(nameof(GetWindowsAutopilotProfileById), ex);
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException ?? ex).Throw();
                throw;
            }
            catch (Exception ex)
            {
                Log.WriteError(nameof(GetWindowsAutopilotProfileById), ex);
                throw;
            }
        }
        /// <summary>
        /// Maps a Graph Autopilot profile onto the Intune model and returns null for a null input.
        /// The out-of-box-experience settings are copied only when present. Assignments stay null
        /// when Graph sent none, and otherwise each one is converted through
        /// ParseWindowsAutopilotProfileAssignment.
        /// </summary>
        private IntuneWindowsAutopilotProfile ParseWindowsAutopilotProfile(GraphWindowsAutopilotProfileItem profile)
        {
            if (profile == null) return null;

            var result = new IntuneWindowsAutopilotProfile
            {
                Id = profile.Id,
                DisplayName = profile.DisplayName,
                Description = profile.Description,
                Locale = profile.Locale,
                OutOfBoxExperienceSetting = profile.OutOfBoxExperienceSetting == null ? null : new IntuneWindowsAutopilotProfileOutOfBoxExperienceSetting
                {
                    PrivacySettingsHidden = profile.OutOfBoxExperienceSetting.PrivacySettingsHidden,
                    EulaHidden = profile.OutOfBoxExperienceSetting.EulaHidden,
                    UserType = profile.OutOfBoxExperienceSetting.UserType,
                    DeviceUsageType = profile.OutOfBoxExperienceSetting.DeviceUsageType,
                    KeyboardSelectionPageSkipped = profile.OutOfBoxExperienceSetting.KeyboardSelectionPageSkipped,
                    EscapeLinkHidden = profile.OutOfBoxExperienceSetting.EscapeLinkHidden
                },
                HardwareHashExtractionEnabled = profile.HardwareHashExtractionEnabled,
                DeviceNameTemplate = profile.DeviceNameTemplate,
                DeviceType = profile.DeviceType,
                PreprovisioningAllowed = profile.PreprovisioningAllowed,
                RoleScopeTagIds = profile.RoleScopeTagIds,
                ManagementServiceAppId = profile.ManagementServiceAppId,
                HybridAzureADJoinSkipConnectivityCheck = profile.HybridAzureADJoinSkipConnectivityCheck,
                Assignments = profile.Assignments?.Select(ParseWindowsAutopilotProfileAssignment).ToArray()
            };

            return result;
        }
        /// <summary>
        /// Creates an Autopilot profile in the tenant from the given model and returns the profile
        /// that Graph gives back, parsed the same way as on reads. It returns null when the
        /// settings are missing, or when the create call yields null, because the parser maps null
        /// to null.
        /// </summary>
        public IntuneWindowsAutopilotProfile CreateWindowsAutopilotProfile(OrganizationO365Settings settings, IntuneWindowsAutopilotProfile profile)
        {
            if (settings == null || settings.TenantId == null) return null;

            try
            {
                var restApi = new GraphRestApiClientWindowsAutopilotProfiles(
                    settings.TenantId.Value.ToString("D"),
                    TalleRexTenantApplicationClientId,
                    TalleRexTenantApplicationClientSecret,
                    HttpClientFactory);
                // The OData type is fixed to the Azure AD deployment profile type, so every
                // profile created here is of that kind whatever the model holds. Id and
                // Assignments are not copied, so only the profile's own settings are sent. A null
                // profile argument fails on the first member access and goes through the logging
                // catch.
                var graphProfileItem = new GraphWindowsAutopilotProfileItem
                {
                    OdataType = "#microsoft.graph.azureADWindowsAutopilotDeploymentProfile",
                    DisplayName = profile.DisplayName,
                    Description = profile.Description,
                    Locale = profile.Locale,
                    OutOfBoxExperienceSetting = profile.OutOfBoxExperienceSetting == null ? null : new GraphWindowsAutopilotProfileItemOutOfBoxExperienceSetting
                    {
                        PrivacySettingsHidden = profile.OutOfBoxExperienceSetting.PrivacySettingsHidden,
                        EulaHidden = profile.OutOfBoxExperienceSetting.EulaHidden,
                        UserType = profile.OutOfBoxExperienceSetting.UserType,
                        DeviceUsageType = profile.OutOfBoxExperienceSetting.DeviceUsageType,
                        KeyboardSelectionPageSkipped = profile.OutOfBoxExperienceSetting.KeyboardSelectionPageSkipped,
                        EscapeLinkHidden = profile.OutOfBoxExperienceSetting.EscapeLinkHidden
                    },
                    HardwareHashExtractionEnabled = profile.HardwareHashExtractionEnabled,
                    DeviceNameTemplate = profile.DeviceNameTemplate,
                    DeviceType = profile.DeviceType,
                    PreprovisioningAllowed = profile.PreprovisioningAllowed,
                    RoleScopeTagIds = profile.RoleScopeTagIds,
                    ManagementServiceAppId = profile.ManagementServiceAppId,
                    HybridAzureADJoinSkipConnectivityCheck = profile.HybridAzureADJoinSkipConnectivityCheck
                };

                // The result of the create call is used as is, and the returned profile, not the
                // input model, is what the caller gets.
                var graphProfile = restApi.CreateWindowsAutopilotProfile(graphProfileItem);

                return ParseWindowsAutopilotProfile(graphProfile);
            }
            catch (AggregateException ex)
            {
                Log.WriteError(nameof(CreateWindowsAutopilotProfile), ex);
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException ?? ex).Throw();
                throw;
            }
            catch (Exception ex)
            {
                // As in the other methods, the exception is logged under the method name and
                // rethrown unchanged, so callers see the original failure.
                Log.WriteError(nameof(CreateWindowsAutopilotProfile), ex);
                throw;
            }
        }
        #endregion
    }
}
