/*
 * Wraps a set of remote operations on administrative units, conditional access policies, service
 * principal consent and Microsoft 365 groups, each as a POST to a "MicrosoftOnlineServices/..."
 * endpoint resolved through EnviromentHelper.GetUri and sent with the inherited
 * SendPostRequestAsync. Most operations come in pairs: the async form awaits the request, and the
 * sync form runs the same request through AsyncHelpers.RunSync so the caller blocks until the
 * result object is back. Every method follows one path: build the request body, send it, throw the
 * exception from GetException when IsSuccess is false, and otherwise return Data or nothing. No
 * method keeps state between calls, so they can be called in any order.
 */
using System.Threading.Tasks;
using TalleRex.Base.BaseProxy.Base;
using TalleRex.Base.BaseProxy.Helpers;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;

namespace TalleRex.Core.Server.Client;

public partial class MicrosoftOnlineServicesProxy : ServiceProxy
{
    /// <summary>
    /// Sends the tenant id and the whole unit object together in one anonymous body, and completes
    /// only if the server reports success.
    /// </summary>
    public async Task UpdateAdministrativeUnitAsync(string tenantId, AadAdministrativeUnit administrativeUnit)
    {
        // The anonymous object takes its property names from the parameters (tenantId,
        // administrativeUnit), so renaming a parameter also renames the field the request carries.
        // Using dynamic as the result type means no response payload is read here.
        var apiResult =
            await SendPostRequestAsync<dynamic>(EnviromentHelper.GetUri("MicrosoftOnlineServices/UpdateAdministrativeUnit"), new { tenantId, administrativeUnit });

        // A failed call never returns quietly. The caller gets the exception built from the
        // result, so success is signalled only by the method returning normally.
        if (!apiResult.IsSuccess)
        {
            throw apiResult.GetException();
        }
    }

    /// <summary>
    /// Blocking form of DeleteAdministrativeUnitAsync, for callers that cannot await. It hits the
    /// same endpoint with the same body.
    /// </summary>
    public void DeleteAdministrativeUnit(string tenantId, string administrativeUnitId)
    {
        // RunSync takes a lambda so the request starts inside the helper, and the method cannot
        // reach the IsSuccess check until the request has finished and produced apiResult.
        var apiResult = AsyncHelpers.RunSync(() => SendPostRequestAsync<dynamic>(EnviromentHelper.GetUri("MicrosoftOnlineServices/DeleteAdministrativeUnit"), new { tenantId, administrativeUnitId }));

        if (!apiResult.IsSuccess)
        {
            throw apiResult.GetException();
        }
    }

    /// <summary>
    /// Awaitable form of the delete. It sends only the two ids, not the unit object.
    /// </summary>
    public async Task DeleteAdministrativeUnitAsync(string tenantId, string administrativeUnitId)
    {
        var apiResult =
            await SendPostRequestAsync<dynamic>(EnviromentHelper.GetUri("MicrosoftOnlineServices/DeleteAdministrativeUnit"), new { tenantId, administrativeUnitId });

        if (!apiResult.IsSuccess)
        {
            throw apiResult.GetException();
        }
    }

    /// <summary>
    /// Returns the string array the server puts in Data for the given unit. The call blocks the
    /// caller until the response arrives.
    /// </summary>
    public string[] GetAdministrativeUnitUsers(string tenantId, string administrativeUnitId)
    {
        // This overload names both the result type (string[]) and the body type (object), which is
        // why the anonymous body is cast to object to match the second type argument.
        var apiResult = AsyncHelpers.RunSync(() => SendPostRequestAsync<string[], object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetAdministrativeUnitUsers"), (object)new { tenantId, administrativeUnitId }));

        if (!apiResult.IsSuccess)
        {
            throw apiResult.GetException();
        }

        // Data is read only after the success check, so a failure surfaces as an exception rather
        // than as whatever Data holds on a failed result.
        return apiResult.Data;
    }

    /// <summary>
    /// Awaitable form of GetAdministrativeUnitUsers, with the same endpoint, body shape and error
    /// rule.
    /// </summary>
    public async Task<string[]> GetAdministrativeUnitUsersAsync(string tenantId, string administrativeUnitId)
    {
        var apiResult =
            await SendPostRequestAsync<string[], object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetAdministrativeUnitUsers"), (object)new { tenantId, administrativeUnitId });

        if (!apiResult.IsSuccess)
        {
            throw apiResult.GetException();
        }

        return apiResult.Data;
    }

    /// <summary>
    /// Both the user principal name and the Azure object id are sent together in one body, and the
    /// method itself does not check either of them before sending.
    /// </summary>
    public void AddAdministrativeUnitMember(string tenantId, string administrativeUnitId, string userPrincipalName, string azureObjectId)
    {
        // Same four-field body as the async form. Keeping the two in step matters because both
        // post to the same endpoint.
        var apiResult = AsyncHelpers.RunSync(() => SendPostRequestAsync<dynamic>(EnviromentHelper.GetUri("MicrosoftOnlineServices/AddAdministrativeUnitMember"), new { tenantId, administrativeUnitId, userPrincipalName, azureObjectId }));

        if (!apiResult.IsSuccess)
        {
            throw apiResult.GetException();
        }
    }

    public async Task AddAdministrativeUnitMemberAsync(string tenantId, string administrativeUnitId, string userPrincipalName, string azureObjectId)
    {
        var apiResult =
            await SendPostRequestAsync<dynamic>(EnviromentHelper.GetUri("MicrosoftOnlineServices/AddAdministrativeUnitMember"), new { tenantId, administrativeUnitId, userPrincipalName, azureObjectId });

        if (!apiResult.IsSuccess)
        {
            throw apiResult.GetException();
        }
    }

    /// <summary>
    /// Removal takes the same four identifiers as adding a member, so a caller can pass through the
    /// values it used to add.
    /// </summary>
    public void RemoveMemberFromAdministrativeUnit(string tenantId, string administrativeUnitId, string userPrincipalName, string azureObjectId)
    {
        var apiResult = AsyncHelpers.RunSync(() => SendPostRequestAsync<dynamic>(EnviromentHelper.GetUri("MicrosoftOnlineServices/RemoveMemberFromAdministrativeUnit"), new { tenantId, administrativeUnitId, userPrincipalName, azureObjectId }));

        if (!apiResult.IsSuccess)
        {
            throw apiResult.GetException();
        }
    }

    /// <summary>
    /// Awaitable removal. Like every method here, it throws on failure instead of returning a
    /// status.
    /// </summary>
    public async Task RemoveMemberFromAdministrativeUnitAsync(string tenantId, string administrativeUnitId, string userPrincipalName, string azureObjectId)
    {
        var apiResult =
            await SendPostRequestAsync<dynamic>(EnviromentHelper.GetUri("MicrosoftOnlineServices/RemoveMemberFromAdministrativeUnit"), new { tenantId, administrativeUnitId, userPrincipalName, azureObjectId });

        if (!apiResult.IsSuccess)
        {
            throw apiResult.GetException();
        }
    }

    /// <summary>
    /// Blocking call that returns the policy array from Data for the organisation the settings
    /// describe.
    /// </summary>
    public AadConditionalAccessPolicy[] GetAllConditionalAccessPolicies(OrganizationO365Settings settings)
    {
        // The settings object itself is the whole body, not wrapped in an anonymous object. The
        // server therefore receives the settings' own fields at the top level.
        var apiResult = AsyncHelpers.RunSync(() => SendPostRequestAsync<AadConditionalAccessPolicy[], object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetAllConditionalAccessPolicies"), (object)settings));

        if (!apiResult.IsSuccess)
        {
            throw apiResult.GetException();
        }

        return apiResult.Data;
    }

    /// <summary>
    /// Awaitable form of GetAllConditionalAccessPolicies. The body is the bare settings object cast
    /// to object.
    /// </summary>
    public async Task<AadConditionalAccessPolicy[]> GetAllConditionalAccessPoliciesAsync(OrganizationO365Settings settings)
    {
        var apiResult =
            await SendPostRequestAsync<AadConditionalAccessPolicy[], object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetAllConditionalAccessPolicies"), (object)settings);

        if (!apiResult.IsSuccess)
        {
            throw apiResult.GetException();
        }

        return apiResult.Data;
    }

    /// <summary>
    /// Sends the organisation settings and the full policy together, so the server gets both the
    /// target tenant and the policy content in one request.
    /// </summary>
    public void AddConditionalAccessPolicy(OrganizationO365Settings settings, AadConditionalAccessPolicy policy)
    {
        // Here the body is an anonymous object with fields named settings and policy, unlike the
        // list call, which sends the settings alone.
        var apiResult = AsyncHelpers.RunSync(() => SendPostRequestAsync<dynamic>(EnviromentHelper.GetUri("MicrosoftOnlineServices/AddConditionalAccessPolicy"), new { settings, policy }));

        if (!apiResult.IsSuccess)
        {
            throw apiResult.GetException();
        }
    }

    public async Task AddConditionalAccessPolicyAsync(OrganizationO365Settings settings, AadConditionalAccessPolicy policy)
    {
        var apiResult =
            await SendPostRequestAsync<dynamic>(EnviromentHelper.GetUri("MicrosoftOnlineServices/AddConditionalAccessPolicy"), new { settings, policy });

        if (!apiResult.IsSuccess)
        {
            throw apiResult.GetException();
        }
    }

    /// <summary>
    /// Identifies the policy only by policyId alongside the settings, and gets no data back.
    /// </summary>
    public void DeleteConditionalAccessPolicy(OrganizationO365Settings settings, string policyId)
    {
        var apiResult = AsyncHelpers.RunSync(() => SendPostRequestAsync<dynamic>(EnviromentHelper.GetUri("MicrosoftOnlineServices/DeleteConditionalAccessPolicy"), new { settings, policyId }));

        if (!apiResult.IsSuccess)
        {
            throw apiResult.GetException();
        }
    }

    public async Task DeleteConditionalAccessPolicyAsync(OrganizationO365Settings settings, string policyId)
    {
        var apiResult =
            await SendPostRequestAsync<dynamic>(EnviromentHelper.GetUri("MicrosoftOnlineServices/DeleteConditionalAccessPolicy"), new { settings, policyId });

        if (!apiResult.IsSuccess)
        {
            throw apiResult.GetException();
        }
    }

    /// <summary>
    /// Sends the policy id and the user's object id with the settings. Any effect beyond a success
    /// flag is decided on the server.
    /// </summary>
    public void ExcludeUserFromConditionalAccessPolicy(OrganizationO365Settings settings, string policyId, string userObjectId)
    {
        var apiResult = AsyncHelpers.RunSync(() => SendPostRequestAsync<dynamic>(EnviromentHelper.GetUri("MicrosoftOnlineServices/ExcludeUserFromConditionalAccessPolicy"), new { settings, policyId, userObjectId }));

        if (!apiResult.IsSuccess)
        {
            throw apiResult.GetException();
        }
    }

    /// <summary>
    /// Awaitable form of the exclusion, posting the same three-field body.
    /// </summary>
    public async Task ExcludeUserFromConditionalAccessPolicyAsync(OrganizationO365Settings settings, string policyId, string userObjectId)
    {
        var apiResult =
            await SendPostRequestAsync<dynamic>(EnviromentHelper.GetUri("MicrosoftOnlineServices/ExcludeUserFromConditionalAccessPolicy"), new { settings, policyId, userObjectId });

        if (!apiResult.IsSuccess)
        {
            throw apiResult.GetException();
        }
    }

    /// <summary>
    /// Returns the bool from Data. The result is meaningful only when IsSuccess was true, because
    /// otherwise the method throws before returning.
    /// </summary>
    public bool IsServicePrincipalConsented(OrganizationO365Settings settings, string appId)
    {
        // The cast to object matches the <bool, object> overload. Without explicit type arguments,
        // the dynamic overload would be the one used elsewhere in this class.
        var apiResult = AsyncHelpers.RunSync(() => SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/IsServicePrincipalConsented"), (object)new { settings, appId }));

        if (!apiResult.IsSuccess)
        {
            throw apiResult.GetException();
        }

        return apiResult.Data;
    }

    /// <summary>
    /// Awaitable consent check with the same body of settings and appId.
    /// </summary>
    public async Task<bool> IsServicePrincipalConsentedAsync(OrganizationO365Settings settings, string appId)
    {
        var apiResult =
            await SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/IsServicePrincipalConsented"), (object)new { settings, appId });

        if (!apiResult.IsSuccess)
        {
            throw apiResult.GetException();
        }

        return apiResult.Data;
    }

    /// <summary>
    /// Posts the bare settings object as the body, as the list calls do, and returns nothing on
    /// success.
    /// </summary>
    public void ProvisionWcdBulkEnrollmentConsent(OrganizationO365Settings settings)
    {
        // This uses the single-type-argument overload with the settings passed directly, so no
        // anonymous wrapper or cast is involved.
        var apiResult = AsyncHelpers.RunSync(() => SendPostRequestAsync<dynamic>(EnviromentHelper.GetUri("MicrosoftOnlineServices/ProvisionWcdBulkEnrollmentConsent"), settings));

        if (!apiResult.IsSuccess)
        {
            throw apiResult.GetException();
        }
    }

    /// <summary>
    /// Awaitable form of ProvisionWcdBulkEnrollmentConsent with the same bare-settings body.
    /// </summary>
    public async Task ProvisionWcdBulkEnrollmentConsentAsync(OrganizationO365Settings settings)
    {
        var apiResult =
            await SendPostRequestAsync<dynamic>(EnviromentHelper.GetUri("MicrosoftOnlineServices/ProvisionWcdBulkEnrollmentConsent"), settings);

        if (!apiResult.IsSuccess)
        {
            throw apiResult.GetException();
        }
    }

    /// <summary>
    /// Returns the string the server puts in Data. Whether an existing group is reused is decided
    /// remotely; this method only forwards the four values.
    /// </summary>
    public string CreateO365SecurityGroupIfNotExists(OrganizationO365Settings settings, string displayName, string description, string mailNickName)
    {
        // displayName, description and mailNickName travel as separate fields beside settings, so
        // the server receives them under these exact names.
        var apiResult = AsyncHelpers.RunSync(() => SendPostRequestAsync<string, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/CreateO365SecurityGroupIfNotExists"), (object)new { settings, displayName, description, mailNickName }));

        if (!apiResult.IsSuccess)
        {
            throw apiResult.GetException();
        }

        return apiResult.Data;
    }

    /// <summary>
    /// Awaitable form of CreateO365SecurityGroupIfNotExists, with the same body and return rule.
    /// </summary>
    public async Task<string> CreateO365SecurityGroupIfNotExistsAsync(OrganizationO365Settings settings, string displayName, string description, string mailNickName)
    {
        var apiResult =
            await SendPostRequestAsync<string, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/CreateO365SecurityGroupIfNotExists"), (object)new { settings, displayName, description, mailNickName });

        if (!apiResult.IsSuccess)
        {
            throw apiResult.GetException();
        }

        return apiResult.Data;
    }

    /// <summary>
    /// Adds an array of owner user principal names to the body. The array is passed as given, so
    /// null or empty is left for the server to handle.
    /// </summary>
    public string CreateMicrosoft365Group(OrganizationO365Settings settings, string displayName, string description, string mailNickName, string[] ownersUserPrincipalNames)
    {
        // The body has five fields, one per parameter, named after the parameters.
        var apiResult = AsyncHelpers.RunSync(() => SendPostRequestAsync<string, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/CreateMicrosoft365Group"), (object)new { settings, displayName, description, mailNickName, ownersUserPrincipalNames }));

        if (!apiResult.IsSuccess)
        {
            throw apiResult.GetException();
        }

        return apiResult.Data;
    }

    /// <summary>
    /// Awaitable group creation that returns the string from Data once the success check passes.
    /// </summary>
    public async Task<string> CreateMicrosoft365GroupAsync(OrganizationO365Settings settings, string displayName, string description, string mailNickName, string[] ownersUserPrincipalNames)
    {
        var apiResult =
            await SendPostRequestAsync<string, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/CreateMicrosoft365Group"), (object)new { settings, displayName, description, mailNickName, ownersUserPrincipalNames });

        if (!apiResult.IsSuccess)
        {
            throw apiResult.GetException();
        }

        return apiResult.Data;
    }

    /// <summary>
    /// Blocking call that returns the group array from Data, with the bare settings object as the
    /// body.
    /// </summary>
    public Microsoft365Group[] GetAllMicrosoft365Groups(OrganizationO365Settings settings)
    {
        var apiResult = AsyncHelpers.RunSync(() => SendPostRequestAsync<Microsoft365Group[], object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetAllMicrosoft365Groups"), (object)settings));

        if (!apiResult.IsSuccess)
        {
            throw apiResult.GetException();
        }

        return apiResult.Data;
    }

    /// <summary>
    /// Awaitable form of GetAllMicrosoft365Groups.
    /// </summary>
    public async Task<Microsoft365Group[]> GetAllMicrosoft365GroupsAsync(OrganizationO365Settings settings)
    {
        var apiResult =
            await SendPostRequestAsync<Microsoft365Group[], object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetAllMicrosoft365Groups"), (object)settings);

        if (!apiResult.IsSuccess)
        {
            throw apiResult.GetException();
        }

        return apiResult.Data;
    }

    /// <summary>
    /// Fetches one group by groupId and returns the single Microsoft365Group from Data.
    /// </summary>
    public Microsoft365Group GetMicrosoft365Group(OrganizationO365Settings settings, string groupId)
    {
        var apiResult = AsyncHelpers.RunSync(() => SendPostRequestAsync<Microsoft365Group, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetMicrosoft365Group"), (object)new { settings, groupId }));

        if (!apiResult.IsSuccess)
        {
            throw apiResult.GetException();
        }

        return apiResult.Data;
    }

    /// <summary>
    /// Awaitable single-group fetch with the same settings-plus-groupId body.
    /// </summary>
    public async Task<Microsoft365Group> GetMicrosoft365GroupAsync(OrganizationO365Settings settings, string groupId)
    {
        var apiResult =
            await SendPostRequestAsync<Microsoft365Group, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetMicrosoft365Group"), (object)new { settings, groupId });

        if (!apiResult.IsSuccess)
        {
            throw apiResult.GetException();
        }

        return apiResult.Data;
    }

    /// <summary>
    /// Returns an array rather than one group, because the lookup is by display name and so can
    /// yield several matches.
    /// </summary>
    public Microsoft365Group[] GetMicrosoft365GroupsByDisplayName(OrganizationO365Settings settings, string displayName)
    {
        var apiResult = AsyncHelpers.RunSync(() => SendPostRequestAsync<Microsoft365Group[], object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetMicrosoft365GroupsByDisplayName"), (object)new { settings, displayName }));

        if (!apiResult.IsSuccess)
        {
            throw apiResult.GetException();
        }

        return apiResult.Data;
    }

    /// <summary>
    /// Awaitable form of the display-name search, returning Data as an array.
    /// </summary>
    public async Task<Microsoft365Group[]> GetMicrosoft365GroupsByDisplayNameAsync(OrganizationO365Settings settings, string displayName)
    {
        var apiResult =
            await SendPostRequestAsync<Microsoft365Group[], object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetMicrosoft365GroupsByDisplayName"), (object)new { settings, displayName });

        if (!apiResult.IsSuccess)
        {
            throw apiResult.GetException();
        }

        return apiResult.Data;
    }

    /// <summary>
    /// Blocking delete by groupId that ends with the same throw-on-failure rule as the rest.
    /// </summary>
    public void DeleteMicrosoft365Group(OrganizationO365Settings settings, string groupId)
    {
        var apiResult = AsyncHelpers.RunSync(() => SendPostRequestAsync<dynamic>(EnviromentHelper.GetUri("MicrosoftOnlineServices/DeleteMicrosoft365Group"), new { settings, groupId }));

        if (!apiResult.IsSuccess)
        {
            throw apiResult.GetException();
        }
    }

    /// <summary>
    /// Awaitable delete. It completes normally only when the server reports success.
    /// </summary>
    public async Task DeleteMicrosoft365GroupAsync(OrganizationO365Settings settings, string groupId)
    {
        var apiResult =
            await SendPostRequestAsync<dynamic>(EnviromentHelper.GetUri("MicrosoftOnlineServices/DeleteMicrosoft365Group"), new { settings, groupId });

        if (!apiResult.IsSuccess)
        {
            throw apiResult.GetException();
        }
    }
}
