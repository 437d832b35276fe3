using TalleRex.Base.Common;
using TalleRex.Base.Log;
using TalleRex.Core.Providers.MicrosoftOnline.Api;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Authenticators.Entities;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AdExtAzureRestApi;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphApi;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Helpers;
using TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Teams;
using TalleRex.Providers.Base.SharePointOnlineServices;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using System.Management.Automation.Language;
using System.Management.Automation.Runspaces;
using System.Runtime.ExceptionServices;
using System.Threading.Tasks;

namespace TalleRex.Core.Providers.MicrosoftOnline
{
    public partial class MicrosoftOnlineServices : ExchangeOnlineService, IMicrosoftOnlineServices, ISharePointOnlineService, IExchangeOnlineServer, ITeamsService
    {
        public bool UpdatePasswordResetPolicy(OrganizationO365Settings settings, PasswordResetPoliciesUpdateModel updateModel)
        {
            bool result;
            try
            {
                var api = new AdExtAzureRestApiClientPasswordResetPolicies(settings.TenantId.ToString(), TalleRexApplicationClientId, TalleRexApplicationClientSecret, ApiAuthRefreshToken, HttpClientFactory);

                // A "Selected" policy is checked against the directory before it is sent, so a
                // missing group fails here with its id instead of inside the policy update. For
                // other enablement types the group id is not looked up at all.
                if (updateModel.EnablementType == PasswordResetPoliciesEnabledStatus.Selected && GetGraphApiClient(settings).GetGroupByObjectId(updateModel.SelectedGroupId) == null)
                {
                    throw new Exception($"Cannot find related group in azure by id:'{updateModel.SelectedGroupId}'");
                }

                result = api.UpdatePasswordResetPolicy(updateModel);
            }
            catch (AggregateException ex)
            {
                Log.WriteError(nameof(UpdatePasswordResetPolicy), ex);
                // Rethrows the first inner exception with its original stack, so callers see the
                // real failure rather than the AggregateException wrapper. If there is no inner
                // exception, the aggregate itself is rethrown. The plain throw after it is never
                // reached; it only satisfies the compiler.
                ExceptionDispatchInfo.Capture(ex.InnerException ?? ex).Throw();
                throw;
            }
            catch (Exception e)
            {
                Log.WriteError(nameof(UpdatePasswordResetPolicy), e);
                throw;
            }

            return result;
        }

        public UserSettingsModel GetUserSettingsModel(OrganizationO365Settings settings)
        {
            if (!settings.TenantId.HasValue)
            {
                return null;
            }

            var result = new UserSettingsModel();
            try
            {
                var api = new AdExtAzureRestApiClientUserSettings(settings.TenantId.ToString(), TalleRexApplicationClientId, TalleRexApplicationClientSecret, ApiAuthRefreshToken, HttpClientFactory);
                var directoriesProperties = api.GetDirectoriesProperties();
                result.UsersCanRegisterApps = directoriesProperties.UsersCanRegisterApps;
                result.RestrictNonAdminUsers = directoriesProperties.RestrictNonAdminUsers;

                result.EnableLinkedInAppFamily = (UserSettingsEnableLinkedInAppFamilyEnum)directoriesProperties.EnableLinkedInAppFamily;
                // When the professional-network integration is enabled, the group details come
                // from a second read made with a token obtained from the tenant admin's
                // credentials for the given resource. Any failure on that path is logged and
                // swallowed, so the model keeps the flag from the first read and has no selected
                // group.
                if (result.EnableLinkedInAppFamily == UserSettingsEnableLinkedInAppFamilyEnum.True)
                {
                    try
                    {
                        var authorizationToken = GetAuthorizationTokenByAdminCredentialsFromAzurePowershell(settings, "74658136-14ec-4630-ad9b-26e160ff0fc6");
                        if (authorizationToken != null)
                        {
                            var api2 = new AdExtAzureRestApiClientUserSettings(settings.TenantId.ToString(), TalleRexApplicationClientId, TalleRexApplicationClientSecret, ApiAuthRefreshToken, authorizationToken, HttpClientFactory);
                            var directoriesProperties2 = api2.GetDirectoriesProperties();
                            // SetupUserSettingsLinkedInGroup recomputes EnableLinkedInAppFamily
                            // from this second read, which may override the value set from the
                            // first read.
                            SetupUserSettingsLinkedInGroup(settings, directoriesProperties2, ref result);
                        }
                    }
                    catch (Exception e)
                    {
                        Log.WriteError("GetDirectoriesProperties. Get Group.", e);
                    }
                }
                else
                {
                    // In this branch the first read is reused, with no extra token request.
                    SetupUserSettingsLinkedInGroup(settings, directoriesProperties, ref result);
                }

                var b2BPolicy = api.GetB2BPolicy();
                // With no B2B policy, the defaults are an allow list with no entries, no targeted
                // domains and one-time passcodes off.
                if (b2BPolicy != null)
                {
                    result.B2BPolicyIsAllowList = b2BPolicy.IsAllowlist;
                    result.B2BPolicyHasListEntries = b2BPolicy.HasListEntries;
                    // Null domains become an empty list, so callers never get null.
                    result.B2BPolicyTargetedDomains = b2BPolicy.TargetedDomains != null ? b2BPolicy.TargetedDomains.ToList() : new List<string>();
                    result.B2BPolicyOtpEnabled = b2BPolicy.OtpEnabled;
                }
                else
                {
                    result.B2BPolicyIsAllowList = true;
                    result.B2BPolicyHasListEntries = false;
                    result.B2BPolicyTargetedDomains = new List<string>();
                    result.B2BPolicyOtpEnabled = false;
                }

                var b2BDirectoryProperties = api.GetB2BDirectoryProperties();
                result.B2BPropertiesAdminsAndUsersCanInvite = b2BDirectoryProperties.AllowInvitations;
                result.B2BPropertiesMembersCanInvite = b2BDirectoryProperties.UsersCanAddExternalUsers;
                result.B2BPropertiesGuestsCanInvite = b2BDirectoryProperties.LimitedAccessCanAddExternalUsers;
            }
            catch (Exception e)
            {
                Log.WriteError(nameof(GetUserSettingsModel), e);
                throw;
            }

            return result;
        }

        /// <summary>
        /// A non-null LinkedInSelectedGroupObjectId forces the SelectedGroup state, whatever the
        /// numeric flag says. Only in that state is the group looked up. If the lookup throws, the
        /// stored display name is used with an empty principal name. If the lookup returns null,
        /// LinkedInSelectedGroup is left unchanged.
        /// </summary>
        private void SetupUserSettingsLinkedInGroup(OrganizationO365Settings settings, DirectoriesPropertiesJsonModel directoriesProperties, ref UserSettingsModel result)
        {
            try
            {
                result.EnableLinkedInAppFamily = (UserSettingsEnableLinkedInAppFamilyEnum)directoriesProperties.EnableLinkedInAppFamily;
                if (directoriesProperties.LinkedInSelectedGroupObjectId != null)
                {
                    result.EnableLinkedInAppFamily = UserSettingsEnableLinkedInAppFamilyEnum.SelectedGroup;
                }

                if (result.EnableLinkedInAppFamily != UserSettingsEnableLinkedInAppFamilyEnum.SelectedGroup) return;

                var o365Group = GetGraphApiClient(settings).GetGroupByObjectId(directoriesProperties.LinkedInSelectedGroupObjectId);
                if (o365Group != null)
                {
                    result.LinkedInSelectedGroup = new UserAdInfoModel
                    {
                        DisplayName = o365Group.DisplayName,
                        UserPrincipalName = o365Group.Mail
                    };
                }
            }
            catch (Exception e)
            {
                Log.WriteError("GetDirectoriesProperties. Get Group.", e);
                result.LinkedInSelectedGroup = new UserAdInfoModel
                {
                    DisplayName = directoriesProperties.LinkedInSelectedGroupDisplayName,
                    UserPrincipalName = string.Empty
                };
            }
        }

        public bool UpdateDirectoriesProperties(OrganizationO365Settings settings, DirectoriesPropertiesUpdateModel updateModel)
        {
            bool result;
            try
            {
                var api = new AdExtAzureRestApiClientUserSettings(settings.TenantId.ToString(), TalleRexApplicationClientId, TalleRexApplicationClientSecret, ApiAuthRefreshToken, HttpClientFactory);
                result = api.UpdateDirectoriesProperties(updateModel);
            }
            catch (AggregateException ex)
            {
                Log.WriteError(nameof(UpdateDirectoriesProperties), ex);
                ExceptionDispatchInfo.Capture(ex.InnerException ?? ex).Throw();
                throw;
            }
            catch (Exception e)
            {
                Log.WriteError(nameof(UpdateDirectoriesProperties), e);
                throw;
            }

            return result;
        }

        /// <summary>
        /// Returns null when the tenant id is missing, or when the script writes nothing. Script
        /// error records are raised as ApplicationException. The runspace is closed in finally on
        /// every path, including when opening it fails and it is still null.
        /// </summary>
        private AuthorizationToken GetAuthorizationTokenByAdminCredentialsFromAzurePowershell(OrganizationO365Settings settings, string resource)
        {
            if (!settings.TenantId.HasValue)
            {
                return null;
            }

            AuthorizationToken authorizationToken = null;
            Runspace runspace = null;
            try
            {
                runspace = RunspaceHelper.OpenRunspaceEmpty();

                var commands = new List<string>
                {
                    "$AccountName = '" + CodeGeneration.EscapeSingleQuotedStringContent(settings.Username ?? string.Empty) + "'",
                    "$Password = \"\"",
                    "$PayLoad = \"resource=" + resource + "&client_id=1950a258-227b-4e31-a9cf-717495945fc2"
                    + "&grant_type=password&username=\" +$AccountName + \"&scope=openid&password=\" +$Password",
                    $"$Response = Invoke-WebRequest -Uri \"https://login.microsoftonline.com/{settings.TenantId}/oauth2/token\" -Method POST -Body $PayLoad",
                    "$ResponseJSON = $Response|ConvertFrom-Json",
                    "$ResponseJSON"
                };

                // Only the last object the script writes is read, which is $ResponseJSON. Any
                // error record fails the whole call, even if a token was also returned.
                var psObject = RunspaceHelper.ExecuteLocalScript(runspace, commands, out var errorRecords, Array.Empty<string>()).LastOrDefault();
                if (errorRecords.Any())
                {
                    throw new ApplicationException(errorRecords.First().ToString());
                }
                
                if (psObject != null)
                {
                    authorizationToken = new AuthorizationToken
                    {
                        Token = psObject.GetString("access_token"),
                        ExpiresIn = psObject.GetInt("expires_in")
                    };
                }
            }
            catch (Exception e)
            {
                Log.WriteError("Error on GetAuthorizationTokenByAdminCredentialsFromAzurePowershell.", e);
                throw;
            }
            finally
            {
                RunspaceHelper.CloseRunspace(runspace);
            }

            return authorizationToken;
        }

        public AuthorizationPolicy GetAuthorizationPolicy(OrganizationO365Settings settings)
        {
            if (!settings.TenantId.HasValue)
            {
                return null;
            }

            var result = new AuthorizationPolicy();
            try
            {
                var api = new GraphRestApiClientAuthorizationPolicy(settings.TenantId.Value.ToString("D"), TalleRexTenantApplicationClientId, TalleRexTenantApplicationClientSecret, HttpClientFactory);
                var graphAuthorizationPolicy = api.GetAuthorizationPolicy();
                result.GuestUserRoleId = graphAuthorizationPolicy.GuestUserRoleId;
                // A missing DefaultUserRolePermissions passes null to the mapper rather than
                // throwing here.
                result.UserConsent = AuthorizationPolicyUserConsentHelper.MapFromGraph(graphAuthorizationPolicy.DefaultUserRolePermissions?.PermissionGrantPoliciesAssigned);

                var graphAuthenticationFlowsPolicy = api.GetAuthenticationFlowsPolicy();
                // A missing SelfServiceSignUp block is reported as disabled.
                result.EnableGuestSelfServiceSignUp = graphAuthenticationFlowsPolicy.SelfServiceSignUp != null ? graphAuthenticationFlowsPolicy.SelfServiceSignUp.IsEnabled : false;
            }
            catch (Exception e)
            {
                Log.WriteError(nameof(GetAuthorizationPolicy), e);
                throw;
            }

            return result;
        }

        /// <summary>
        /// Unlike the other members, this one also tolerates a null settings object and does
        /// nothing for it.
        /// </summary>
        public void UpdateAuthorizationPolicyUserConsent(OrganizationO365Settings settings, AuthorizationPolicyUserConsent userConsent)
        {
            if (settings == null || !settings.TenantId.HasValue)
            {
                return;
            }

            try
            {
                var api = new GraphRestApiClientAuthorizationPolicy(settings.TenantId.Value.ToString("D"), TalleRexTenantApplicationClientId, TalleRexTenantApplicationClientSecret, HttpClientFactory);

                // This reads and then writes the policy. The current assigned policy ids are
                // merged with the requested consent option, so ids not governed by userConsent can
                // be carried over. A change made by someone else between the read and the write is
                // overwritten.
                var policyGrantPolicyIds = api.GetAuthorizationPolicy().DefaultUserRolePermissions?.PermissionGrantPoliciesAssigned;
                var newGrantPolicyIds = AuthorizationPolicyUserConsentHelper.UpdatePermissionGrantPoliciesAssigned(policyGrantPolicyIds, userConsent);
                api.UpdatePermissionGrantPoliciesAssigned(newGrantPolicyIds);
            }
            catch (AggregateException ex)
            {
                Log.WriteError(nameof(UpdateAuthorizationPolicyUserConsent), ex);
                ExceptionDispatchInfo.Capture(ex.InnerException ?? ex).Throw();
                throw;
            }
            catch (Exception e)
            {
                Log.WriteError(nameof(UpdateAuthorizationPolicyUserConsent), e);
                throw;
            }
        }

        public LoginTenantBrandings GetLoginTenantBrandingsDefault(OrganizationO365Settings settings)
        {
            if (!settings.TenantId.HasValue)
            {
                return null;
            }

            var result = new LoginTenantBrandings();
            try
            {
                var api = new AdExtAzureRestApiClientLoginTenantBrandings(settings.TenantId.ToString(), TalleRexApplicationClientId, TalleRexApplicationClientSecret, ApiAuthRefreshToken, HttpClientFactory);
                var loginTenantBrandingsDefault = api.GetLoginTenantBrandingsDefault();

                // A default branding without a locale is treated as no branding configured.
                // IsSettingsExist is false and every other field is left at its default.
                if (!loginTenantBrandingsDefault.Locale.HasValue)
                {
                    result.IsSettingsExist = false;
                    return result;
                }

                result.IsSettingsExist = true;
                result.SignInPageBackgroundImage = loginTenantBrandingsDefault.IllustrationUrl;
                result.BannerLogo = loginTenantBrandingsDefault.BannerLogoUrl;
                result.UsernameHint = loginTenantBrandingsDefault.SignInUserIdLabel;
                result.SignInPageText = loginTenantBrandingsDefault.SignInPageText;
                result.SignInPageBackgroundColor = loginTenantBrandingsDefault.SignInBackColor;
                result.SquareLogoImage = loginTenantBrandingsDefault.TileLogoUrl;
                result.SquareLogoImageDarkTheme = loginTenantBrandingsDefault.SquareLogoDarkUrl;
                // The service stores "hide keep me signed in", so the flag is inverted for the
                // model.
                result.ShowOptionToRemainSignedIn = !loginTenantBrandingsDefault.HideKeepMeSignedIn;
            }
            catch (Exception e)
            {
                Log.WriteError(nameof(GetLoginTenantBrandingsDefault), e);
                throw;
            }

            return result;
        }

        /// <summary>
        /// Users are queried in chunks of 15 ids. The first chunk that reports errors makes the
        /// method return only the error details, and results from earlier chunks are dropped. A
        /// missing tenant id gives an empty model, not null.
        /// </summary>
        public RiskyUsersModel GetRiskyUsers(OrganizationO365Settings settings, string[] userIds)
        {
            var result = new RiskyUsersModel();

            if (!settings.TenantId.HasValue) { return result; }

            try
            {
                var api = new GraphRestApiClientRiskyUsers(settings.TenantId.Value.ToString("D"), TalleRexTenantApplicationClientId, TalleRexTenantApplicationClientSecret, HttpClientFactory);

                var riskyUserInfos = new List<GraphRiskyUsersItem>();

                foreach (var userIdsArray in SplitToChunks(userIds, 15))
                {
                    var delayBetweenAttemptsInMs = RiskReadMaxRetryDelayMs;
                    GraphRiskyUsersModel riskyUserInfo = null;
                    // Runs at most 2 attempts with RiskReadMaxRetryDelayMs between them. The body
                    // returns false every time.
                    Utils.RepeatingRunAttempts(2, delayBetweenAttemptsInMs, () =>
                    {
                        riskyUserInfo = api.GetRiskyUsersByIds(userIdsArray, false);
                        return false;
                    }, () => delayBetweenAttemptsInMs);
                    if (riskyUserInfo != null && riskyUserInfo.HasErrors)
                    {
                        return new RiskyUsersModel
                        {
                            ApiUrl = riskyUserInfo.Url,
                            ErrorResponseContent = riskyUserInfo.ErrorResponseContent,
                            ErrorStatusCode = riskyUserInfo.ErrorStatusCode,
                            HasErrors = riskyUserInfo.HasErrors
                        };
                    }
                    // This assumes a non-null riskyUserInfo with Items. If it were null here, the
                    // method would fail with a NullReferenceException, which the outer catch logs
                    // and rethrows.
                    riskyUserInfos.AddRange(riskyUserInfo.Items);
                }

                if (riskyUserInfos.Count == 0) { return result; }

                foreach (var riskyUser in riskyUserInfos)
                {
                    var tmp = GetRiskyUser(riskyUser, false);

                    result.RiskyUsers.Add(tmp);
                }
            }
            catch (Exception e)
            {
                Log.WriteError(nameof(GetRiskyUsers), e);
                throw;
            }

            return result;
        }

        /// <summary>
        /// A missing tenant id, or a null or empty id list, returns an empty array without creating
        /// an API client. Ids are sent in chunks of 15. Errors are not caught or logged here.
        /// </summary>
        public UserAccountEnabled[] GetUsersAccountEnabled(OrganizationO365Settings settings, string[] userIds)
        {
            if (!settings.TenantId.HasValue || userIds == null || userIds.Length == 0) return [];

            var api = new GraphRestApiClientRiskyUsers(settings.TenantId.Value.ToString("D"), TalleRexTenantApplicationClientId, TalleRexTenantApplicationClientSecret, HttpClientFactory);

            var userIdsList = SplitToChunks(userIds, 15);

            var result = new List<UserAccountEnabled>();

            foreach (var userIdsArray in userIdsList)
            {
                result.AddRange(api.GetUsersAccountEnabled(userIdsArray.ToArray()));
            }

            return result.ToArray();
        }

        private static RiskyUserModel GetRiskyUser(GraphRiskyUsersItem riskyUser, bool withFullJson)
        {
            if (riskyUser == null) return null;

            var result = new RiskyUserModel
            {
                Id = riskyUser.Id,
                IsDeleted = riskyUser.IsDeleted,
                IsProcessing = riskyUser.IsProcessing,
                RiskLastUpdatedDateTime = GraphRestApiParsingHelper.ParseDateTimeToLocal(riskyUser.RiskLastUpdatedDateTime, "yyyy-MM-ddTHH:mm:ss.fffffffZ") ?? DateTime.MinValue,
                RiskLevel = GraphRestApiParsingHelper.ParseEnumToModel<RiskyUserRiskLevelEnum>(riskyUser.RiskLevel),
                RiskState = GraphRestApiParsingHelper.ParseEnumToModel<RiskyUserRiskStateEnum>(riskyUser.RiskState),
                RiskDetail = GraphRestApiParsingHelper.ParseEnumToModel<RiskyUserRiskDetailEnum>(riskyUser.RiskDetail),
                UserDisplayName = riskyUser.UserDisplayName,
                UserPrincipalName = riskyUser.UserPrincipalName,
                FullJson = withFullJson ? JsonConvert.SerializeObject(riskyUser) : null,
            };

            return result;
        }

        /// <summary>
        /// Graph OData errors are turned into business errors, whether they are thrown directly or
        /// wrapped as an inner exception. Other exceptions propagate unchanged and are not logged
        /// here. A missing tenant id is a silent no-op.
        /// </summary>
        public async Task DismissRiskyUsers(OrganizationO365Settings settings, string[] userIds)
        {
            if (!settings.TenantId.HasValue) { return; }

            try
            {
                var api = new MicrosoftGraphApiClientRiskyUsers(TalleRexTenantApplicationClientId, TalleRexTenantApplicationClientSecret, settings.TenantId.Value.ToString("D"));
                await api.DismissRiskyUsers(userIds);
            }
            catch (Microsoft.Graph.Models.ODataErrors.ODataError oDataError)
            {
                throw BusinessErrorExceptionHelper.GetBusinessErrorException(oDataError);
            }
            catch (Exception ex) when (ex.InnerException is Microsoft.Graph.Models.ODataErrors.ODataError oDataError)
            {
                throw BusinessErrorExceptionHelper.GetBusinessErrorException(oDataError);
            }
        }
    }
}
