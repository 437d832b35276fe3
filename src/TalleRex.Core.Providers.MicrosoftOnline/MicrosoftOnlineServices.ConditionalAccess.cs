/*
 * Wraps the tenant's Microsoft Graph and Azure AD extension APIs for Conditional Access policies,
 * service principal consent, MDM application scope and secure scores. Each public method builds a
 * new API client for the call, from either the tenant id with the tenant application credentials
 * or the domain name with the application credentials and refresh token. It then makes one or a
 * few requests and maps the results between provider models and API entities. Most methods log a
 * failure under the method name and rethrow it. An AggregateException is unwrapped so callers see
 * the inner error.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using TalleRex.Base.Common;
using TalleRex.Base.Log;
using TalleRex.Core.Providers.MicrosoftOnline.Api;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AdExtAzureRestApi;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphApi;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Interfaces;
using TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Teams;
using TalleRex.Providers.Base.SharePointOnlineServices;
using MdmApplicationModel = TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.MdmApplicationModel;
using MdmApplicationUserScope = TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.MdmApplicationUserScope;
using SecureScoreModel = TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.SecureScoreModel;
using SecureScoresModel = TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.SecureScoresModel;
using UserAdInfoModel = TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.UserAdInfoModel;

namespace TalleRex.Core.Providers.MicrosoftOnline;

public partial class MicrosoftOnlineServices : ExchangeOnlineService, IMicrosoftOnlineServices,
    ISharePointOnlineService, IExchangeOnlineServer, ITeamsService
{
    /// <summary>
    /// Maps the provider policy onto a Graph policy item, turning enum values into strings with
    /// ToString. Null user, group and risk-level lists become empty arrays. IncludeApplications,
    /// ClientAppTypes and BuiltInControls are enumerated without a null check, so they must be
    /// non-null.
    /// </summary>
    public void AddConditionalAccessPolicy(OrganizationO365Settings settings, AadConditionalAccessPolicy policy)
    {
        // Without a tenant id nothing is sent and the method returns without signalling anything
        // to the caller.
        if (!settings.TenantId.HasValue) return;
        try
        {
            // The "D" format gives the tenant GUID as hyphenated digits without braces.
            GraphRestApiClientConditionalAccessPolicies graphClient = new(settings.TenantId.Value.ToString("D"),
                TalleRexTenantApplicationClientId,
                TalleRexTenantApplicationClientSecret, HttpClientFactory);

            GraphConditionalAccessPolicyItem graphPolicyItem = new()
            {
                DisplayName = policy.DisplayName, 
                State = policy.State.ToString(),
                GrantControls = new GraphConditionalAccessPolicyGrantControls
                {
                    Operator = policy.GrantControlsOperator,
                    BuiltInControls = policy.BuiltInControls.Select(x => x.ToString()).ToArray()
                }
            };
            GraphConditionalAccessPolicyConditions graphPolicyConditions = new()
            {
                Applications = new GraphConditionalAccessPolicyApplications
                {
                    IncludeApplications = policy.IncludeApplications.ToArray()
                },
                Users = new GraphConditionalAccessPolicyUsers
                {
                    IncludeUsers = policy.IncludeUsers?.ToArray() ?? [],
                    IncludeGroups = policy.IncludeGroups?.ToArray() ?? [],
                    ExcludeUsers = policy.ExcludeUsers?.ToArray() ?? [],
                    ExcludeGuestsOrExternalUsers = policy.ExcludeGuestsOrExternalUsers is null ? null :
                        new GraphConditionalAccessPolicyGuestsOrExternalUsers
                        {
                            GuestOrExternalUserTypes = policy.ExcludeGuestsOrExternalUsers.GuestOrExternalUserTypes !=
                                                       null && policy.ExcludeGuestsOrExternalUsers
                                                           .GuestOrExternalUserTypes.Any()
                                ? string.Join(",",
                                    policy.ExcludeGuestsOrExternalUsers.GuestOrExternalUserTypes.Select(x =>
                                        x.ToString()))
                                : null,
                            ExternalTenants = policy.ExcludeGuestsOrExternalUsers.ExternalTenants == null ? null :
                                new GraphConditionalAccessPolicyExternalTenants
                                {
                                    MembershipKind = policy.ExcludeGuestsOrExternalUsers.ExternalTenants.MembershipKind
                                        .ToString()
                                }
                        }
                },
                ClientAppTypes = policy.ClientAppTypes.ToArray(),
                UserRiskLevels = policy.ConditionUserRiskLevels?.Select(x => x.ToString()).ToArray() ?? [],
                SignInRiskLevels = policy.ConditionSignInRiskLevels?.Select(x => x.ToString()).ToArray() ?? []
            };
            // Conditions are attached after both objects are built and must be in place before the
            // add request is sent.
            graphPolicyItem.Conditions = graphPolicyConditions;

            graphClient.AddConditionalAccessPolicy(graphPolicyItem);
        }
        catch (AggregateException ex)
        {
            // The AggregateException itself is logged before unwrapping, so the log keeps every
            // inner error even though only the first is rethrown.
            Log.WriteError(MethodBase.GetCurrentMethod()?.Name, ex);
            // Rethrows the inner exception, or the aggregate when it has none, keeping that
            // exception's original stack trace.
            ExceptionDispatchInfo.Capture(ex.InnerException ?? ex).Throw();
            // Never runs, because the dispatch Throw above does not return.
            throw;
        }
        catch (Exception ex)
        {
            // Any other failure is logged and rethrown unchanged.
            Log.WriteError(MethodBase.GetCurrentMethod()?.Name, ex);
            throw;
        }
    }

    /// <summary>
    /// Uses the same tenant guard and client setup as the add method and passes policyId through
    /// unchanged.
    /// </summary>
    public void DeleteConditionalAccessPolicy(OrganizationO365Settings settings, string policyId)
    {
        if (!settings.TenantId.HasValue) return;
        try
        {
            GraphRestApiClientConditionalAccessPolicies graphClient = new(settings.TenantId.Value.ToString("D"),
                TalleRexTenantApplicationClientId,
                TalleRexTenantApplicationClientSecret, HttpClientFactory);

            graphClient.DeleteConditionalAccessPolicy(policyId);
        }
        catch (AggregateException ex)
        {
            Log.WriteError(MethodBase.GetCurrentMethod()?.Name, ex);
            ExceptionDispatchInfo.Capture(ex.InnerException ?? ex).Throw();
            throw;
        }
        catch (Exception ex)
        {
            Log.WriteError(MethodBase.GetCurrentMethod()?.Name, ex);
            throw;
        }
    }

    /// <summary>
    /// Reads all policies and picks the one whose Id equals policyId exactly, which is a
    /// case-sensitive match. It adds the user to that policy's exclude list and sends only that
    /// list back. If the existing exclusions are [a], adding B sends [a, B].
    /// </summary>
    public void ExcludeUserFromConditionalAccessPolicy(OrganizationO365Settings settings,
        string policyId, string userObjectId)
    {
        if (!settings.TenantId.HasValue) return;
        try
        {
            GraphRestApiClientConditionalAccessPolicies graphClient = new(settings.TenantId.Value.ToString("D"),
                TalleRexTenantApplicationClientId,
                TalleRexTenantApplicationClientSecret, HttpClientFactory);

            GraphConditionalAccessPolicy? policies = graphClient.GetConditionalAccessPolicies();
            GraphConditionalAccessPolicyItem? policy =
                policies?.Items?.FirstOrDefault(p => p.Id == policyId);

            // A missing policy raises a plain Exception, which the general catch below logs and
            // rethrows.
            if (policy == null)
                throw new Exception($"Conditional Access policy '{policyId}' not found");

            List<string> excludedUsers = policy.Conditions?.Users?.ExcludeUsers?.ToList() ?? [];

            // The duplicate check ignores case, so adding "A" when "a" is already excluded returns
            // without any update request. This makes repeated calls harmless.
            if (excludedUsers.Contains(userObjectId, StringComparer.OrdinalIgnoreCase))
                return;

            excludedUsers.Add(userObjectId);

            // Only Conditions.Users.ExcludeUsers is filled in. The full merged list is sent, which
            // is why the existing entries were copied first.
            GraphConditionalAccessPolicyItem? updatePolicy = new()
            {
                Conditions = new GraphConditionalAccessPolicyConditions
                {
                    Users = new GraphConditionalAccessPolicyUsers
                    {
                        ExcludeUsers = excludedUsers.ToArray()
                    }
                }
            };

            graphClient.UpdateConditionalAccessPolicy(policyId, updatePolicy);
        }
        catch (AggregateException ex)
        {
            Log.WriteError(MethodBase.GetCurrentMethod()?.Name, ex);
            ExceptionDispatchInfo.Capture(ex.InnerException ?? ex).Throw();
            throw;
        }
        catch (Exception ex)
        {
            Log.WriteError(MethodBase.GetCurrentMethod()?.Name, ex);
            throw;
        }
    }

    /// <summary>
    /// Consent is judged only by whether the service principal lookup returns an object. Every
    /// exception, including one from building the client, is logged and turned into false, so a
    /// failed lookup looks the same as an app that has not been consented.
    /// </summary>
    public bool IsServicePrincipalConsented(OrganizationO365Settings settings, string appId)
    {
        try
        {
            IGraphApiClient graphClient = GetGraphApiClient(settings);
            O365ServicePrincipal? sp = graphClient.GetServicePrincipal(appId);
            return sp != null;
        }
        catch (Exception ex)
        {
            Log.WriteError(MethodBase.GetCurrentMethod()?.Name, ex);
            return false;
        }
    }

    /// <summary>
    /// Order matters. The WCD service principal is found or created first, the Intune principal
    /// must already exist, and only then is the delegated grant made from WCD to Intune for all
    /// principals with BprtConsentScope.
    /// </summary>
    public void ProvisionWcdBulkEnrollmentConsent(OrganizationO365Settings settings)
    {
        try
        {
            IGraphApiClient graphClient = GetGraphApiClient(settings);

            O365ServicePrincipal wcd = GetOrCreateServicePrincipal(graphClient, WcdAppId);

            O365ServicePrincipal? intune = graphClient.GetServicePrincipal(IntuneAppId);
            // Intune's principal is never created here. When it is missing the call fails before
            // any grant, although the WCD principal may already have been created by then.
            if (intune == null)
                throw new Exception("Microsoft Intune service principal not found in tenant.");

            graphClient.GrantOAuth2PermissionAllPrincipals(wcd.ObjectId, intune.ObjectId,
                BprtConsentScope);

            Log.WriteInfo(MethodBase.GetCurrentMethod()?.Name,
                $"WCD bulk-enrollment consent provisioned (WCD SP {wcd.ObjectId} -> Intune SP {intune.ObjectId}).");
        }
        catch (Exception ex)
        {
            Log.WriteError(MethodBase.GetCurrentMethod()?.Name, ex);
            throw;
        }
    }

    /// <summary>
    /// An existing principal is returned at once. Otherwise the principal is created and then
    /// looked up again, up to 5 attempts spaced by NewGroupMemberDelayMs. A lookup that returns
    /// null is turned into an InvalidOperationException, so a principal that is not yet visible
    /// counts as a failed attempt.
    /// </summary>
    private static O365ServicePrincipal GetOrCreateServicePrincipal(IGraphApiClient graphClient, string appId)
    {
        O365ServicePrincipal? existing = graphClient.GetServicePrincipal(appId);
        if (existing != null)
            return existing;

        graphClient.NewServicePrincipal(appId);

        return Utils.RepeatingRunAttempts(5, NewGroupMemberDelayMs, () =>
            graphClient.GetServicePrincipal(appId) ??
            throw new InvalidOperationException($"Service principal for app '{appId}' has not propagated yet."));
    }

    /// <summary>
    /// Lists the MDM applications, finds the one matching appId, then fetches its extended record
    /// by ObjectId and maps its user scopes and groups. The method returns null when the list is
    /// null or empty, when no app matches, or when the detail fetch returns null.
    /// </summary>
    public MdmApplicationModel GetMdmApplication(OrganizationO365Settings o365Settings, string? appId)
    {
        try
        {
            GetClientParameters(o365Settings, out string domainName);

            AdExtAzureRestApiClientMdmApplications client = new(domainName,
                TalleRexApplicationClientId,
                TalleRexApplicationClientSecret,
                ApiAuthRefreshToken, HttpClientFactory);

            List<MdmApplicationJsonModel>? mdmApps = client.GetMdmApplications();
            if (mdmApps == null || !mdmApps.Any())
                return null;

            // Both ids are trimmed and compared ignoring case. With a null appId both sides can be
            // null, and string.Equals(null, null) is true, so it would match an app whose AppId is
            // null.
            MdmApplicationJsonModel? mdmBasicApp = mdmApps.FirstOrDefault(a =>
                string.Equals(appId?.Trim(), a.AppId?.Trim(), StringComparison.InvariantCultureIgnoreCase));

            if (mdmBasicApp == null)
                return null;

            MdmApplicationJsonModelExtended? mdmApplication = client.GetMdmApplication(mdmBasicApp.ObjectId);
            if (mdmApplication == null)
                return null;

            return new MdmApplicationModel
            {
                MdmUserScope = (MdmApplicationUserScope)mdmApplication.MdmAppliesTo,
                MdmGroups = ParseMdmApplicationGroups(mdmApplication.MdmAppliesToGroups),
                MamUserScope = (MdmApplicationUserScope)mdmApplication.MamAppliesTo,
                MamGroups = ParseMdmApplicationGroups(mdmApplication.MamAppliesToGroups)
            };
        }
        catch (AggregateException ex)
        {
            Log.WriteError(MethodBase.GetCurrentMethod()?.Name, ex);
            ExceptionDispatchInfo.Capture(ex.InnerException ?? ex).Throw();
            throw;
        }
        catch (Exception ex)
        {
            Log.WriteError(MethodBase.GetCurrentMethod()?.Name, ex);
            throw;
        }
    }


    /// <summary>
    /// Null or empty input gives a new empty list rather than null. Each group keeps only its
    /// ObjectId as Id and its DisplayName.
    /// </summary>
    private List<UserAdInfoModel> ParseMdmApplicationGroups(MdmApplicationJsonModelGroups[]? groups)
    {
        return groups == null || !groups.Any()
            ? new List<UserAdInfoModel>()
            : groups.Select(g => new UserAdInfoModel
            {
                Id = g.ObjectId,
                DisplayName = g.DisplayName
            }).ToList();
    }


    /// <summary>
    /// Returns an empty model when there is no tenant id or no items. When Graph reports an error,
    /// it returns a model that carries only the error details. Otherwise each score item becomes a
    /// SecureScoreModel filled by the two populate helpers. The top value is passed through to the
    /// client unchanged, including null.
    /// </summary>
    public SecureScoresModel GetSecureScores(OrganizationO365Settings o365Settings, int? top)
    {
        SecureScoresModel secureScoresModel = new();

        if (!o365Settings.TenantId.HasValue)
            return secureScoresModel;

        try
        {
            GraphSecureScores? secureScores = new GraphRestApiClientSecureScores(o365Settings.TenantId.Value.ToString("D"),
                TalleRexTenantApplicationClientId,
                TalleRexTenantApplicationClientSecret, HttpClientFactory)
                    .GetSecureScores(top);

            // The error check comes before the item check, so an error response never yields
            // partial scores.
            if (secureScores is { HasErrors: true })
            {
                return new SecureScoresModel
                {
                    ApiUrl = secureScores.Url,
                    ErrorResponseContent = secureScores.ErrorResponseContent,
                    ErrorStatusCode = secureScores.ErrorStatusCode,
                    HasErrors = secureScores.HasErrors
                };
            }

            if (secureScores?.Items == null || secureScores.Items.Count() == 0)
                return secureScoresModel;

            foreach (GraphSecureScoresItem secureScoresItem in secureScores.Items)
            {
                SecureScoreModel secureScoreModel = new()
                {
                    Id = secureScoresItem.Id,
                    ActiveUserCount = secureScoresItem.ActiveUserCount,
                    CurrentScore = secureScoresItem.CurrentScore,
                    LicensedUserCount = secureScoresItem.LicensedUserCount,
                    MaxScore = secureScoresItem.MaxScore,
                };

                // Controls
                PopulateSecureScoreModelByIdentityScore(o365Settings, secureScoreModel, secureScoresItem);

                // Average comparative scores
                PopulateSecureScoreModelByComparativeScores(secureScoreModel, secureScoresItem);

                // Scores are appended in the order Graph returned them.
                secureScoresModel.SecureScores.Add(secureScoreModel);
            }
        }

        catch (Exception ex)
        {
            // Unlike the other methods, an AggregateException is not unwrapped here. It is logged
            // and rethrown as is.
            Log.WriteError(MethodBase.GetCurrentMethod()?.Name, ex);
            throw;
        }

        return secureScoresModel;
    }
}
