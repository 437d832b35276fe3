/*
 * Forwards Teams plan and app operations, MFA and security-defaults queries, organization
 * customization and Azure AD administrative-unit operations to a remote server as HTTP POST
 * requests, and returns the server's typed reply. Most operations come as a blocking method and an
 * awaitable "Async" method that post the same payload to the same relative path resolved through
 * EnviromentHelper.GetUri. The blocking form wraps that identical call in AsyncHelpers.RunSync.
 * Both forms check the returned ApiResponse, throw the exception it supplies when IsSuccess is
 * false, and otherwise return its Data. These methods keep no fields of their own, so they can be
 * called in any order, but a sync/async pair must be edited together whenever its path or payload
 * changes.
 */
using System;
using System.Text.Json;
using System.Threading.Tasks;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Teams;
using TalleRex.Base.BaseProxy.Base.Models;
using TalleRex.Base.BaseProxy.Helpers;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.HostedSolution;
using System.Threading;
using TalleRex.Base.BaseProxy.Base;
using TalleRex.Providers.Base.ResultObjects;

namespace TalleRex.Core.Server.Client;

public partial class MicrosoftOnlineServicesProxy : TalleRex.Base.BaseProxy.Base.ServiceProxy
{
    #region Teams

    /// <summary>
    /// Posts the tenant id, user principal name, Azure object id and plan to the SetTeamsUserPlan
    /// path and returns the server's BoolResult. A failed response is raised as an exception rather
    /// than returned, so callers must handle exceptions as well as inspect the result.
    /// </summary>
    public BoolResult SetTeamsUserPlan(string tenantId, string userPrincipalName, string azureObjectId, TeamsUserPlan plan)
    {
        // RunSync takes the async lambda and returns its ApiResponse synchronously, so the calling
        // thread waits for the whole round trip; the lambda body is the same call that
        // SetTeamsUserPlanAsync makes.
        var request = AsyncHelpers.RunSync<ApiResponse<BoolResult>>
            (
                async () =>
                    {
                        // The anonymous object's property names are what gets serialized as field
                        // names, so renaming tenantId, userPrincipalName, azureObjectId or plan
                        // changes what the server receives; default(CancellationToken) means the
                        // request cannot be cancelled from this side.
                        var result = await SendPostRequestAsync<BoolResult, object>
                            (
                             EnviromentHelper.GetUri("MicrosoftOnlineServices/SetTeamsUserPlan"),
                             new
                         {
                             tenantId = tenantId,
                             userPrincipalName = userPrincipalName,
                             azureObjectId = azureObjectId,
                             plan = plan
                         },
                             true, default(CancellationToken)
                            );
                        return result;
                    }
            );

        // IsSuccess false is the only failure signal checked; GetException supplies the exception
        // to rethrow, and Data is read only after the check passes.
        if (!request.IsSuccess)
        {
            throw request.GetException();
        }
        return request.Data;
    }

    /// <summary>
    /// Awaitable twin of SetTeamsUserPlan with the same path and body, so the server cannot tell
    /// which variant sent the request.
    /// </summary>
    public async Task<BoolResult> SetTeamsUserPlanAsync(string tenantId, string userPrincipalName, string azureObjectId, TeamsUserPlan plan)
    {
        var request = await SendPostRequestAsync<BoolResult, object>
       (
        EnviromentHelper.GetUri("MicrosoftOnlineServices/SetTeamsUserPlan"),
        new
        {
            tenantId = tenantId,
            userPrincipalName = userPrincipalName,
            azureObjectId = azureObjectId,
            plan = plan
        },
        true, default(CancellationToken)
       );
        // Same failure rule as the blocking form: an unsuccessful response throws instead of
        // returning a BoolResult.
        if (!request.IsSuccess)
        {
            throw request.GetException();
        }
        return request.Data;
    }
    /// <summary>
    /// Sends a whole array of user principal names plus the notChangeOrgWidePolicies flag to the
    /// SetTeamsUserPlanForUsers path; no Azure object ids are sent, and a null or empty array is
    /// passed along without any check here.
    /// </summary>
    public BoolResult SetTeamsUserPlanForUsers(string tenantId, string[] userPrincipalNames, TeamsUserPlan plan, bool notChangeOrgWidePolicies)
    {
        var request = AsyncHelpers.RunSync<ApiResponse<BoolResult>>
            (
                async () =>
                    {
                        // The flag travels as a plain boolean field next to the array, so the
                        // server receives exactly the caller's value, for example false when the
                        // caller passes false.
                        var result = await SendPostRequestAsync<BoolResult, object>
                            (
                             EnviromentHelper.GetUri("MicrosoftOnlineServices/SetTeamsUserPlanForUsers"),
                             new
                         {
                             tenantId = tenantId,
                             userPrincipalNames = userPrincipalNames,
                             plan = plan,
                             notChangeOrgWidePolicies = notChangeOrgWidePolicies
                         },
                             true, default(CancellationToken)
                            );
                        return result;
                    }
            );

        if (!request.IsSuccess)
        {
            throw request.GetException();
        }
        return request.Data;
    }

    /// <summary>
    /// Awaitable twin of SetTeamsUserPlanForUsers; the body fields and path must stay identical to
    /// the blocking form.
    /// </summary>
    public async Task<BoolResult> SetTeamsUserPlanForUsersAsync(string tenantId, string[] userPrincipalNames, TeamsUserPlan plan, bool notChangeOrgWidePolicies)
    {
        // The array is placed in the body as given, so its order and any duplicate names reach the
        // server unchanged.
        var request = await SendPostRequestAsync<BoolResult, object>
       (
        EnviromentHelper.GetUri("MicrosoftOnlineServices/SetTeamsUserPlanForUsers"),
        new
        {
            tenantId = tenantId,
            userPrincipalNames = userPrincipalNames,
            plan = plan,
            notChangeOrgWidePolicies = notChangeOrgWidePolicies
        },
        true, default(CancellationToken)
       );
        if (!request.IsSuccess)
        {
            throw request.GetException();
        }
        return request.Data;
    }

    /// <summary>
    /// Builds the same body as SetTeamsUserPlanForUsers without the notChangeOrgWidePolicies flag
    /// and posts it to a different path, SetTeamsUserPlanMultiply, so the two methods reach
    /// different server handlers.
    /// </summary>
    public BoolResult SetTeamsUserPlanMultiply(string tenantId, string[] userPrincipalNames, TeamsUserPlan plan)
    {
        var request = AsyncHelpers.RunSync<ApiResponse<BoolResult>>
            (
                async () =>
                    {
                        var result = await SendPostRequestAsync<BoolResult, object>
                            (
                             EnviromentHelper.GetUri("MicrosoftOnlineServices/SetTeamsUserPlanMultiply"),
                             new
                         {
                             tenantId = tenantId,
                             userPrincipalNames = userPrincipalNames,
                             plan = plan
                         },
                             true, default(CancellationToken)
                            );
                        return result;
                    }
            );

        if (!request.IsSuccess)
        {
            throw request.GetException();
        }

        return request.Data;
    }

    /// <summary>
    /// Awaitable twin of SetTeamsUserPlanMultiply, posting tenant id, name array and plan to the
    /// same path.
    /// </summary>
    public async Task<BoolResult> SetTeamsUserPlanMultiplyAsync(string tenantId, string[] userPrincipalNames, TeamsUserPlan plan)
    {
        var request = await SendPostRequestAsync<BoolResult, object>
       (
        EnviromentHelper.GetUri("MicrosoftOnlineServices/SetTeamsUserPlanMultiply"),
        new
        {
            tenantId = tenantId,
            userPrincipalNames = userPrincipalNames,
            plan = plan
        },
        true, default(CancellationToken)
       );
        // The single BoolResult returned covers the whole array; per-user outcomes are not
        // separated here.
        if (!request.IsSuccess)
        {
            throw request.GetException();
        }

        return request.Data;
    }

    /// <summary>
    /// Queries a Teams app's installation state for a tenant by manifest id; although it only
    /// reads, it uses POST like every other call here, and it returns a TeamsAppInstallationStatus
    /// instead of a BoolResult.
    /// </summary>
    public TeamsAppInstallationStatus GetTeamsAppInstallationStatus(string tenantId, string teamsAppManifestId)
    {
        var request = AsyncHelpers.RunSync<ApiResponse<TeamsAppInstallationStatus>>
            (
                async () =>
                    {
                        // The body carries only tenantId and teamsAppManifestId, and the generic
                        // argument TeamsAppInstallationStatus sets the type the reply is read as.
                        var result = await SendPostRequestAsync<TeamsAppInstallationStatus, object>
                            (
                             EnviromentHelper.GetUri("MicrosoftOnlineServices/GetTeamsAppInstallationStatus"),
                             new
                         {
                             tenantId = tenantId,
                             teamsAppManifestId = teamsAppManifestId
                         },
                             true, default(CancellationToken)
                            );
                        return result;
                    }
            );

        if (!request.IsSuccess)
        {
            throw request.GetException();
        }

        return request.Data;
    }

    /// <summary>
    /// Awaitable twin of GetTeamsAppInstallationStatus with the same path and two-field body.
    /// </summary>
    public async Task<TeamsAppInstallationStatus> GetTeamsAppInstallationStatusAsync(string tenantId, string teamsAppManifestId)
    {
        var request = await SendPostRequestAsync<TeamsAppInstallationStatus, object>
       (
        EnviromentHelper.GetUri("MicrosoftOnlineServices/GetTeamsAppInstallationStatus"),
        new
        {
            tenantId = tenantId,
            teamsAppManifestId = teamsAppManifestId
        },
        true, default(CancellationToken)
       );
        if (!request.IsSuccess)
        {
            throw request.GetException();
        }

        return request.Data;
    }

    /// <summary>
    /// Adds a Teams app for one user, identified only by Azure object id (no user principal name),
    /// and the app by teamsAppManifestId.
    /// </summary>
    public BoolResult AddTeamsAppForUser(string tenantId, string azureObjectId, string teamsAppManifestId)
    {
        var request = AsyncHelpers.RunSync<ApiResponse<BoolResult>>
            (
                async () =>
                    {
                        // Field names must match the server's expected names exactly; this call
                        // uses teamsAppManifestId, while the consent and permission calls below
                        // use teamsAppManifestExternalId.
                        var result = await SendPostRequestAsync<BoolResult, object>
                            (
                             EnviromentHelper.GetUri("MicrosoftOnlineServices/AddTeamsAppForUser"),
                             new
                         {
                             tenantId = tenantId,
                             azureObjectId = azureObjectId,
                             teamsAppManifestId = teamsAppManifestId
                         },
                             true, default(CancellationToken)
                            );
                        return result;
                    }
            );

        if (!request.IsSuccess)
        {
            throw request.GetException();
        }
        return request.Data;
    }

    /// <summary>
    /// Awaitable twin of AddTeamsAppForUser with the same path and body.
    /// </summary>
    public async Task<BoolResult> AddTeamsAppForUserAsync(string tenantId, string azureObjectId, string teamsAppManifestId)
    {
        var request = await SendPostRequestAsync<BoolResult, object>
       (
        EnviromentHelper.GetUri("MicrosoftOnlineServices/AddTeamsAppForUser"),
        new
        {
            tenantId = tenantId,
            azureObjectId = azureObjectId,
            teamsAppManifestId = teamsAppManifestId
        },
        true, default(CancellationToken)
       );
        if (!request.IsSuccess)
        {
            throw request.GetException();
        }
        return request.Data;
    }


    /// <summary>
    /// Adds or updates one user's consent for a Teams app, sending the app's external manifest id
    /// under the field name teamsAppManifestExternalId rather than teamsAppManifestId.
    /// </summary>
    public BoolResult AddOrUpdateTeamsAppConsentForUser(string tenantId, string azureObjectId, string teamsAppManifestExternalId)
    {
        var request = AsyncHelpers.RunSync<ApiResponse<BoolResult>>
            (
                async () =>
                    {
                        // Reusing the body shape from AddTeamsAppForUser with the old field name
                        // would send the id under a field this path does not use, so the name here
                        // must stay as written.
                        var result = await SendPostRequestAsync<BoolResult, object>
                            (
                             EnviromentHelper.GetUri("MicrosoftOnlineServices/AddOrUpdateTeamsAppConsentForUser"),
                             new
                         {
                             tenantId = tenantId,
                             azureObjectId = azureObjectId,
                             teamsAppManifestExternalId = teamsAppManifestExternalId
                         },
                             true, default(CancellationToken)
                            );
                        return result;
                    }
            );

        if (!request.IsSuccess)
        {
            throw request.GetException();
        }
        return request.Data;
    }

    /// <summary>
    /// Awaitable twin of AddOrUpdateTeamsAppConsentForUser with the same path and body.
    /// </summary>
    public async Task<BoolResult> AddOrUpdateTeamsAppConsentForUserAsync(string tenantId, string azureObjectId, string teamsAppManifestExternalId)
    {
        var request = await SendPostRequestAsync<BoolResult, object>
       (
        EnviromentHelper.GetUri("MicrosoftOnlineServices/AddOrUpdateTeamsAppConsentForUser"),
        new
        {
            tenantId = tenantId,
            azureObjectId = azureObjectId,
            teamsAppManifestExternalId = teamsAppManifestExternalId
        },
        true, default(CancellationToken)
       );
        if (!request.IsSuccess)
        {
            throw request.GetException();
        }

        return request.Data;
    }

    /// <summary>
    /// Organization-wide variant: the body has no user identifier, only tenantId and
    /// teamsAppManifestExternalId, so the result applies to the tenant as a whole.
    /// </summary>
    public BoolResult AddOrUpdateTeamsAppApplicationPermisionForOrganization(string tenantId, string teamsAppManifestExternalId)
    {
        var request = AsyncHelpers.RunSync<ApiResponse<BoolResult>>
            (
                async () =>
                    {
                        // The path string contains the same spelling as the method name; the two
                        // must be edited together or the request goes to a path the server may not
                        // serve.
                        var result = await SendPostRequestAsync<BoolResult, object>
                            (
                             EnviromentHelper.GetUri("MicrosoftOnlineServices/AddOrUpdateTeamsAppApplicationPermisionForOrganization"),
                             new
                         {
                             tenantId = tenantId,
                             teamsAppManifestExternalId = teamsAppManifestExternalId
                         },
                             true, default(CancellationToken)
                            );
                        return result;
                    }
            );

        if (!request.IsSuccess)
        {
            throw request.GetException();
        }
        return request.Data;
    }

    /// <summary>
    /// Awaitable twin of AddOrUpdateTeamsAppApplicationPermisionForOrganization with the same path
    /// and two-field body.
    /// </summary>
    public async Task<BoolResult> AddOrUpdateTeamsAppApplicationPermisionForOrganizationAsync(string tenantId, string teamsAppManifestExternalId)
    {
        var request = await SendPostRequestAsync<BoolResult, object>
       (
        EnviromentHelper.GetUri("MicrosoftOnlineServices/AddOrUpdateTeamsAppApplicationPermisionForOrganization"),
        new
        {
            tenantId = tenantId,
            teamsAppManifestExternalId = teamsAppManifestExternalId
        },
        true, default(CancellationToken)
       );
        if (!request.IsSuccess)
        {
            throw request.GetException();
        }

        return request.Data;
    }

    /// <summary>
    /// Sends only a tenant id and a plan to the CreateOrUpdateTeamsPolicies path, with no user
    /// list, so the call concerns the tenant's policies for that plan rather than any user's
    /// assignment.
    /// </summary>
    public BoolResult CreateOrUpdateTeamsPolicies(string tenantId, TeamsUserPlan plan)
    {
        var request = AsyncHelpers.RunSync<ApiResponse<BoolResult>>
            (
                async () =>
                    {
                        var result = await SendPostRequestAsync<BoolResult, object>
                            (
                             EnviromentHelper.GetUri("MicrosoftOnlineServices/CreateOrUpdateTeamsPolicies"),
                             new
                         {
                             tenantId = tenantId,
                             plan = plan
                         },
                             true, default(CancellationToken)
                            );
                        return result;
                    }
            );

        if (!request.IsSuccess)
        {
            throw request.GetException();
        }
        return request.Data;
    }

    /// <summary>
    /// Awaitable twin of CreateOrUpdateTeamsPolicies with the same path and body.
    /// </summary>
    public async Task<BoolResult> CreateOrUpdateTeamsPoliciesAsync(string tenantId, TeamsUserPlan plan)
    {
        var request = await SendPostRequestAsync<BoolResult, object>
       (
        EnviromentHelper.GetUri("MicrosoftOnlineServices/CreateOrUpdateTeamsPolicies"),
        new
        {
            tenantId = tenantId,
            plan = plan
        },
        true, default(CancellationToken)
       );
        if (!request.IsSuccess)
        {
            throw request.GetException();
        }

        return request.Data;
    }
    #endregion


    #region Mfa management
    /// <summary>
    /// Posts the OrganizationO365Settings object itself as the body, not wrapped in an anonymous
    /// object, and returns the server's MfaExpandedTenantModel.
    /// </summary>
    public MfaExpandedTenantModel GetMfaExpandedTenantModel(OrganizationO365Settings settings)
    {
        // This call uses the three-argument SendPostRequestAsync overload with no cancellation
        // token, unlike the Teams calls above.
        var request = AsyncHelpers.RunSync<ApiResponse<MfaExpandedTenantModel>>
            (async () => await SendPostRequestAsync<MfaExpandedTenantModel, object>
        (
            EnviromentHelper.GetUri("MicrosoftOnlineServices/GetMfaExpandedTenantModel"),
            settings,
            true
        ));
        if (!request.IsSuccess)
        {
            throw request.GetException();
        }
        return request.Data;
    }

    /// <summary>
    /// Awaitable twin of GetMfaExpandedTenantModel; the settings object is again the whole body.
    /// </summary>
    public async Task<MfaExpandedTenantModel> GetMfaExpandedTenantModelAsync(OrganizationO365Settings settings)
    {
        var request = await SendPostRequestAsync<MfaExpandedTenantModel, object>
        (
            EnviromentHelper.GetUri("MicrosoftOnlineServices/GetMfaExpandedTenantModel"),
            settings,
            true
        );
        if (!request.IsSuccess)
        {
            throw request.GetException();
        }
        return request.Data;
    }
    #endregion


    /// <summary>
    /// Posts the Exchange Online credentials object as the body and returns nothing. The
    /// non-generic SendPostRequestAsync yields an ApiResponse without Data, so success is the only
    /// thing checked.
    /// </summary>
    public void EnableOrganizationCustomizationIfNotYet(ExchangeOnlineCredentials credentials)
    {
        // RunSync is typed with the non-generic ApiResponse here because the server's reply
        // carries no value to return.
        var request = AsyncHelpers.RunSync<ApiResponse>
            (async () => await SendPostRequestAsync
        (
            EnviromentHelper.GetUri("MicrosoftOnlineServices/EnableOrganizationCustomizationIfNotYet"),
            credentials,
            true
        ));
        // Because nothing is returned, this check is the caller's only sign of failure: without
        // the throw, a failed request would pass silently.
        if (!request.IsSuccess)
        {
            throw request.GetException();
        }
    }

    /// <summary>
    /// Awaitable twin of EnableOrganizationCustomizationIfNotYet; it completes without a value on
    /// success and throws otherwise.
    /// </summary>
    public async Task EnableOrganizationCustomizationIfNotYetAsync(ExchangeOnlineCredentials credentials)
    {
        var request = await SendPostRequestAsync
        (
            EnviromentHelper.GetUri("MicrosoftOnlineServices/EnableOrganizationCustomizationIfNotYet"),
            credentials,
            true
        );
        if (!request.IsSuccess)
        {
            throw request.GetException();
        }
    }

    /// <summary>
    /// Posts the OrganizationO365Settings object as the whole body to the GetSecurityDefaultsPolicy
    /// path and returns the reply read as a SecurityDefaultsPolicy.
    /// </summary>
    public SecurityDefaultsPolicy GetSecurityDefaultsPolicy(OrganizationO365Settings settings)
    {
        var request = AsyncHelpers.RunSync<ApiResponse<SecurityDefaultsPolicy>>
            (async () => await SendPostRequestAsync<SecurityDefaultsPolicy, object>
        (
            EnviromentHelper.GetUri("MicrosoftOnlineServices/GetSecurityDefaultsPolicy"), 
            settings, 
            true
        ));
        if (!request.IsSuccess)
        {
            throw request.GetException();
        }
        return request.Data;
    }

    /// <summary>
    /// Awaitable twin of GetSecurityDefaultsPolicy with the same path and unwrapped settings body.
    /// </summary>
    public async Task<SecurityDefaultsPolicy> GetSecurityDefaultsPolicyAsync(OrganizationO365Settings settings)
    {
        var request = await SendPostRequestAsync<SecurityDefaultsPolicy, object>
        (
            EnviromentHelper.GetUri("MicrosoftOnlineServices/GetSecurityDefaultsPolicy"),
            settings,
            true
        );
        if (!request.IsSuccess)
        {
            throw request.GetException();
        }
        return request.Data;
    }

    /// <summary>
    /// Posts the tenant id string itself as the body rather than an object with a tenantId field,
    /// so the server receives a bare string value; the reply is read as an array of administrative
    /// units.
    /// </summary>
    public AadAdministrativeUnit[] GetAllAdministrativeUnits(string tenantId)
    {
        // The generic arguments declare the reply as AadAdministrativeUnit[] and the body as
        // object, so the plain string is sent through the object-typed body parameter.
        var request = AsyncHelpers.RunSync<ApiResponse<AadAdministrativeUnit[]>>
            (async () => await SendPostRequestAsync<AadAdministrativeUnit[], object>
        (
            EnviromentHelper.GetUri("MicrosoftOnlineServices/GetAllAdministrativeUnits"),
            tenantId,
            true
        ));
        if (!request.IsSuccess)
        {
            throw request.GetException();
        }
        return request.Data;
    }

    /// <summary>
    /// Awaitable twin of GetAllAdministrativeUnits, also sending the bare tenant id string as the
    /// body.
    /// </summary>
    public async Task<AadAdministrativeUnit[]> GetAllAdministrativeUnitsAsync(string tenantId)
    {
        var request = await SendPostRequestAsync<AadAdministrativeUnit[], object>
        (
            EnviromentHelper.GetUri("MicrosoftOnlineServices/GetAllAdministrativeUnits"),
            tenantId,
            true
        );
        if (!request.IsSuccess)
        {
            throw request.GetException();
        }
        return request.Data;
    }

    /// <summary>
    /// Sends the tenant id and the unit to create, wrapped together, and returns the
    /// AadAdministrativeUnit the server sends back, which is read from the reply rather than taken
    /// from the argument passed in.
    /// </summary>
    public AadAdministrativeUnit CreateAdministrativeUnit(string tenantId, AadAdministrativeUnit administrativeUnit)
    {
        var request = AsyncHelpers.RunSync<ApiResponse<AadAdministrativeUnit>>
            (
                async () =>
                    {
                        // Unlike GetAllAdministrativeUnits, this body wraps tenantId in a named
                        // field next to administrativeUnit.
                        var result = await SendPostRequestAsync<AadAdministrativeUnit, object>
                            (
                             EnviromentHelper.GetUri("MicrosoftOnlineServices/CreateAdministrativeUnit"),
                             new
                             {
                                 tenantId = tenantId,
                                 administrativeUnit = administrativeUnit
                             },
                             true, default(CancellationToken)
                            );
                        return result;
                    }
            );

        if (!request.IsSuccess)
        {
            throw request.GetException();
        }
        return request.Data;
    }

    /// <summary>
    /// Awaitable twin of CreateAdministrativeUnit with the same path and two-field body, passing
    /// default(CancellationToken) explicitly.
    /// </summary>
    public async Task<AadAdministrativeUnit> CreateAdministrativeUnitAsync(string tenantId, AadAdministrativeUnit administrativeUnit)
    {
        var request = await SendPostRequestAsync<AadAdministrativeUnit, object>
       (
        EnviromentHelper.GetUri("MicrosoftOnlineServices/CreateAdministrativeUnit"),
        new
        {
            tenantId = tenantId,
            administrativeUnit = administrativeUnit
        },
        true, default(CancellationToken)
       );
        if (!request.IsSuccess)
        {
            throw request.GetException();
        }
        return request.Data;
    }

    /// <summary>
    /// Posts the tenant id and the updated unit to the UpdateAdministrativeUnit path through the
    /// non-generic SendPostRequestAsync; nothing is returned, so a failed update shows up only as
    /// the exception thrown below.
    /// </summary>
    public void UpdateAdministrativeUnit(string tenantId, AadAdministrativeUnit administrativeUnit)
    {
        var request = AsyncHelpers.RunSync<ApiResponse>
            (async () => await SendPostRequestAsync
        (
            EnviromentHelper.GetUri("MicrosoftOnlineServices/UpdateAdministrativeUnit"),
            new
            {
                tenantId = tenantId,
                administrativeUnit = administrativeUnit
            },
            true
        ));
        // Without this throw, an unsuccessful update would return normally and the caller could
        // not tell it had failed.
        if (!request.IsSuccess)
        {
            throw request.GetException();
        }
    }
}
