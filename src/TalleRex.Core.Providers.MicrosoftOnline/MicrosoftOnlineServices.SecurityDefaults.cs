/*
 * Reads and updates a Microsoft Online tenant's MFA extended settings, security defaults policy
 * and conditional access policies. Each public method first returns early when the settings carry
 * no tenant id. It then builds a REST client for that one call from the tenant id, client
 * credentials and the shared HttpClientFactory, and maps the returned JSON entity onto a provider
 * model. The two single-object getters report API errors as fields on the returned model.
 * Exceptions are logged under the method name and rethrown. Conditional access mapping hands the
 * guest and external user condition to a private helper.
 */
using Microsoft.Graph.Models;
using TalleRex.Core.Providers.MicrosoftOnline.Api;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AdExtAzureRestApi;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Helpers;
using TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using TalleRex.Providers.Base.SharePointOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Teams;

namespace TalleRex.Core.Providers.MicrosoftOnline
{
    public partial class MicrosoftOnlineServices : ExchangeOnlineService, IMicrosoftOnlineServices, ISharePointOnlineService, IExchangeOnlineServer, ITeamsService
    {
        public MfaExpandedTenantModel GetMfaExpandedTenantModel(OrganizationO365Settings settings)
        {
            // Return model from method
            MfaExpandedTenantModel mfaExpandedTenantModel = new();

            // A missing tenant id gives null rather than a model with IsSettingsExist false, so
            // callers must handle both outcomes.
            if (settings.TenantId is null)
            {
                return null;
            }

            try
            {
                // This client gets the application client id and secret plus ApiAuthRefreshToken,
                // while the Graph calls below use the tenant application credentials.
                MfaExpandedTenantJsonModel mfaExpandedTenantJsonModel = new AdExtAzureRestApiClientMfaExpandedTenantModel(settings.TenantId.ToString(), TalleRexApplicationClientId, TalleRexApplicationClientSecret, ApiAuthRefreshToken, HttpClientFactory)
                    .GetMfaExpandedTenantModel();

                // The null check must come first, because a null response would otherwise throw
                // when HasErrors is read; an error result copies the URL, status code and response
                // content, and marks settings as absent.
                if (mfaExpandedTenantJsonModel is not null && mfaExpandedTenantJsonModel.HasErrors)
                {
                    return new MfaExpandedTenantModel
                    {
                        ApiUrl = mfaExpandedTenantJsonModel.Url,
                        ErrorResponseContent = mfaExpandedTenantJsonModel.ErrorResponseContent,
                        ErrorStatusCode = mfaExpandedTenantJsonModel.ErrorStatusCode,
                        HasErrors = mfaExpandedTenantJsonModel.HasErrors,
                        IsSettingsExist = false,
                    };
                }

                // A null response or one without a TenantId counts as no settings configured, and
                // the model goes back with all other fields at their defaults.
                if (mfaExpandedTenantJsonModel?.TenantId is null)
                {
                    mfaExpandedTenantModel.IsSettingsExist = false;
                    return mfaExpandedTenantModel;
                }

                mfaExpandedTenantModel.IsSettingsExist = true;
                mfaExpandedTenantModel.CallerId = mfaExpandedTenantJsonModel.CallerId;
                mfaExpandedTenantModel.SayExtensionDigits = mfaExpandedTenantJsonModel.SayExtensionDigits;
                // A null PinAttempts maps to 0, so an absent value cannot be told apart from an
                // explicit zero.
                mfaExpandedTenantModel.PinAttempts = mfaExpandedTenantJsonModel.PinAttempts ?? 0;
            }
            catch (Exception ex)
            {
                Base.Log.Log.WriteError(nameof(GetMfaExpandedTenantModel), ex);
                // A bare throw keeps the original stack trace after logging.
                throw;
            }

            return mfaExpandedTenantModel;
        }

        public SecurityDefaultsPolicy GetSecurityDefaultsPolicy(OrganizationO365Settings settings)
        {
            if (settings.TenantId is null)
            {
                return null;
            }

            try
            {
                // The nullable tenant id is cast to Guid only after the null check above, and the
                // "D" format gives the hyphenated 8-4-4-4-12 form used in the request.
                GraphSecurityDefaultsPolicy result = new GraphRestApiClientSecurityDefaultsPolicy(((Guid)settings.TenantId).ToString("D"), TalleRexTenantApplicationClientId, TalleRexTenantApplicationClientSecret, HttpClientFactory)
                .GetSecurityDefaultsPolicy();

                if (result.HasErrors)
                {
                    return new SecurityDefaultsPolicy
                    {
                        ApiUrl = result.Url,
                        ErrorResponseContent = result.ErrorResponseContent,
                        ErrorStatusCode = result.ErrorStatusCode,
                        HasErrors = result.HasErrors
                    };
                }
                // On success only the description, display name and enabled flag are copied; the
                // error fields keep their defaults.
                return new SecurityDefaultsPolicy
                {
                    Description = result.Description,
                    DisplayName = result.DisplayName,
                    IsEnabled = result.IsEnabled
                };
            }
            catch (Exception ex)
            {
                Base.Log.Log.WriteError(nameof(GetSecurityDefaultsPolicy), ex);
                throw;
            }
        }

        public void UpdateSecurityDefaultsPolicy(OrganizationO365Settings settings, SecurityDefaultsPolicy policy)
        {
            if (settings.TenantId is null)
            {
                return;
            }

            try
            {
                GraphRestApiClientSecurityDefaultsPolicy obj = new(((Guid)settings.TenantId).ToString("D"), TalleRexTenantApplicationClientId, TalleRexTenantApplicationClientSecret, HttpClientFactory);
                // Only IsEnabled is sent, so any other values on the incoming policy are ignored
                // by the update.
                GraphSecurityDefaultsPolicy request = new()
                {
                    IsEnabled = policy.IsEnabled,
                };
                obj.UpdateSecurityDefaultsPolicy(request);
            }
            catch (AggregateException ex)
            {
                Base.Log.Log.WriteError(nameof(UpdateSecurityDefaultsPolicy), ex);
                // The AggregateException is unwrapped, and its inner exception, or the aggregate
                // itself when there is none, is rethrown with its original stack, so callers see
                // the underlying failure rather than the wrapper.
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException ?? ex).Throw();
                throw;
            }
            catch (Exception ex)
            {
                Base.Log.Log.WriteError(nameof(UpdateSecurityDefaultsPolicy), ex);
                throw;
            }
        }

        public List<AadConditionalAccessPolicy> GetAllConditionalAccessPolicies(OrganizationO365Settings settings)
        {
            // Three outcomes stay distinct: null when there is no tenant id, an empty list when
            // the tenant has no policies, and otherwise one entry per Graph policy item, in
            // response order.
            List<AadConditionalAccessPolicy> result = new List<AadConditionalAccessPolicy>();

            if (settings.TenantId is null)
            {
                return null;
            }

            try
            {
                GraphConditionalAccessPolicy policiesObj = new GraphRestApiClientConditionalAccessPolicies(((Guid)settings.TenantId).ToString("D"), TalleRexTenantApplicationClientId, TalleRexTenantApplicationClientSecret, HttpClientFactory)
                .GetConditionalAccessPolicies();

                // A null response, a null item array and an empty array all give the empty list.
                if (policiesObj is null || policiesObj.Items is null || policiesObj.Items.Length == 0)
                {
                    return result;
                }

                foreach (GraphConditionalAccessPolicyItem graphConditionalAccessPolicyItem in policiesObj.Items)
                {
                    // An unparseable or missing state gets disabled as the fallback passed to
                    // ParseEnum.
                    AadConditionalAccessPolicy aadConditionalAccessPolicy = new AadConditionalAccessPolicy()
                    {
                        Id = graphConditionalAccessPolicyItem.Id,
                        DisplayName = graphConditionalAccessPolicyItem.DisplayName,
                        State = GraphRestApiParsingHelper.ParseEnum(graphConditionalAccessPolicyItem.State, AadConditionalAccessPolicyState.disabled),
                    };

                    aadConditionalAccessPolicy.GrantControlsOperator = graphConditionalAccessPolicyItem.GrantControls?.Operator;
                    // Each built-in control is parsed with mfa as the fallback, and Distinct then
                    // drops repeats, so two entries that both resolve to mfa leave a single mfa in
                    // the list.
                    aadConditionalAccessPolicy.BuiltInControls = graphConditionalAccessPolicyItem.GrantControls?.BuiltInControls?
                        .Select(x => GraphRestApiParsingHelper.ParseEnum(x, AadConditionalAccessGrantControl.mfa))
                        .Distinct()
                        .ToList();

                    // Each collection below stays null when any link in its null-conditional chain
                    // is null, so consumers cannot assume an empty collection.
                    aadConditionalAccessPolicy.IncludeApplications = graphConditionalAccessPolicyItem.Conditions?.Applications?.IncludeApplications
                        ?.ToList();

                    // IncludeUsers is materialised as an array, while the sibling include and
                    // exclude collections become lists.
                    aadConditionalAccessPolicy.IncludeUsers = graphConditionalAccessPolicyItem.Conditions?.Users?.IncludeUsers
                        ?.ToArray();

                    aadConditionalAccessPolicy.IncludeGroups = graphConditionalAccessPolicyItem.Conditions?.Users?.IncludeGroups
                        ?.ToList();

                    aadConditionalAccessPolicy.ClientAppTypes = graphConditionalAccessPolicyItem.Conditions?.ClientAppTypes
                        ?.ToList();

                    aadConditionalAccessPolicy.ExcludeUsers = graphConditionalAccessPolicyItem.Conditions?.Users?.ExcludeUsers
                        ?.ToList();

                    // The helper returns null when the Graph condition is absent.
                    aadConditionalAccessPolicy.ExcludeGuestsOrExternalUsers = ParseConditionalAccessPolicyExcludeGuestsOrExternalUsers(graphConditionalAccessPolicyItem.Conditions?.Users?.ExcludeGuestsOrExternalUsers);

                    // User and sign-in risk levels are parsed with none as the fallback value.
                    aadConditionalAccessPolicy.ConditionUserRiskLevels = graphConditionalAccessPolicyItem.Conditions?.UserRiskLevels?
                        .Select(x => GraphRestApiParsingHelper.ParseEnum(x, AadConditionalAccessPolicyRiskLevel.none))
                        .ToArray();

                    aadConditionalAccessPolicy.ConditionSignInRiskLevels = graphConditionalAccessPolicyItem.Conditions?.SignInRiskLevels?
                        .Select(x => GraphRestApiParsingHelper.ParseEnum(x, AadConditionalAccessPolicyRiskLevel.none))
                        .ToArray();

                    result.Add(aadConditionalAccessPolicy);
                }
            }
            catch (AggregateException ex)
            {
                Base.Log.Log.WriteError(nameof(GetAllConditionalAccessPolicies), ex);
                // As in the update method, the inner exception is rethrown with its original stack
                // in place of the aggregate wrapper.
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException ?? ex).Throw();
                throw;
            }
            catch (Exception ex)
            {
                Base.Log.Log.WriteError(nameof(GetAllConditionalAccessPolicies), ex);
                throw;
            }

            return result;
        }

        /// <summary>
        /// Converts the Graph guest and external user condition into the provider model, giving
        /// null for null input. The user types arrive as one comma-separated string; for example
        /// "internalGuest,b2bCollaborationGuest" is split into two entries, each parsed with all as
        /// the fallback. Split does not trim, so any spaces after commas reach ParseEnum unchanged.
        /// A blank or whitespace string gives a null list rather than an empty one. Of the external
        /// tenants object only MembershipKind is carried over, with all as its fallback.
        /// </summary>
        private AadConditionalAccessPolicyGuestsOrExternalUsers ParseConditionalAccessPolicyExcludeGuestsOrExternalUsers(GraphConditionalAccessPolicyGuestsOrExternalUsers data)
        {
            if (data is null)
            {
                return null;
            }


            return new AadConditionalAccessPolicyGuestsOrExternalUsers
            {
                GuestOrExternalUserTypes = string.IsNullOrWhiteSpace(data.GuestOrExternalUserTypes) == false ? data.GuestOrExternalUserTypes
                .Split(",")
                .Select(x => GraphRestApiParsingHelper.ParseEnum<AadConditionalAccessGuestOrExternalUserTypes>(x, AadConditionalAccessGuestOrExternalUserTypes.all))
                .ToList() : null,
                ExternalTenants = data.ExternalTenants == null ? null : new AadConditionalAccessPolicyExternalTenants
                {
                    MembershipKind = GraphRestApiParsingHelper.ParseEnum<AadConditionalAccessExternalTenantsMembershipKind>(data.ExternalTenants.MembershipKind, AadConditionalAccessExternalTenantsMembershipKind.all)
                }
            };
        }
    }
}
