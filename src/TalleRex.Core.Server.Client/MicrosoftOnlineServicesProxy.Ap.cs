/*
 * Exposes MicrosoftOnlineServices operations to the server client as HTTP POST calls: tenant login
 * branding, risky users and their dismissal, risk detections, risky sign-ins, account-enabled
 * status, and Teams users and plans. Each operation comes as a blocking method and an async
 * method, and each builds its own copy of the endpoint URI through EnviromentHelper.GetUri and of
 * the request body, so the two copies must be changed together. Both send through the inherited
 * SendPostRequestAsync, throw the exception from GetException when the response is not successful,
 * and otherwise return its Data. No state is kept between calls and no call order is needed.
 */
using System;
using System.Threading.Tasks;
using global::TalleRex.Base.BaseProxy.Base;
using global::TalleRex.Base.BaseProxy.Helpers;
using global::TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;
using global::TalleRex.Providers.Base.HostedSolution;using global::TalleRex.Providers.Base.MicrosoftOnlineServices.Teams;

namespace TalleRex.Core.Server.Client
{
    public partial class MicrosoftOnlineServicesProxy : ServiceProxy{
        /// <summary>
/// Calls MicrosoftOnlineServices.GetLoginTenantBrandingsDefault via HTTP
/// </summary>
public LoginTenantBrandings GetLoginTenantBrandingsDefault(OrganizationO365Settings settings)
{
    // The body here is the settings object itself rather than a wrapper object. RunSync lets this
    // blocking method reuse the async sender and return the response once the request has
    // finished.
    var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<LoginTenantBrandings, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetLoginTenantBrandingsDefault"), settings));

    // Checking IsSuccess before reading Data means a failed call never hands a result to the
    // caller; the caller gets the exception the response builds instead.
    if(!response.IsSuccess) throw response.GetException();

    // Data is returned as received; nothing here checks it for null on success.
    return response.Data;
}

/// <summary>
/// Uses the same endpoint and body as the blocking variant, but awaits the request instead of
/// running it synchronously, so the calling thread is not held while waiting.
/// </summary>
public async Task<LoginTenantBrandings> GetLoginTenantBrandingsDefaultAsync(OrganizationO365Settings settings)
{
    var response = await SendPostRequestAsync<LoginTenantBrandings, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetLoginTenantBrandingsDefault"), settings);

    if(!response.IsSuccess) throw response.GetException();

    return response.Data;
}


/// <summary>
/// Calls MicrosoftOnlineServices.GetRiskyUsers via HTTP
/// </summary>
public RiskyUsersModel GetRiskyUsers(OrganizationO365Settings settings, string[] userIds)
{
    // Settings and the user id array travel together in one anonymous object. The array is passed
    // as given, so a null or empty userIds is not rejected by this method.
    var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<RiskyUsersModel, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetRiskyUsers"), new {settings = settings, userIds = userIds}));

    if(!response.IsSuccess) throw response.GetException();

    return response.Data;
}

/// <summary>
/// Builds its own copy of the settings-and-ids object, so a change to the payload must be made here
/// and in the blocking method.
/// </summary>
public async Task<RiskyUsersModel> GetRiskyUsersAsync(OrganizationO365Settings settings, string[] userIds)
{
    var response = await SendPostRequestAsync<RiskyUsersModel, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetRiskyUsers"), new {settings = settings, userIds = userIds});

    if(!response.IsSuccess) throw response.GetException();

    return response.Data;
}


/// <summary>
/// Calls MicrosoftOnlineServices.GetRiskyUser via HTTP
/// </summary>
public RiskyUserModel GetRiskyUser(string id, string tenantId)
{
    // Unlike the list calls, this lookup takes no settings object: only the record id and the
    // tenant id are sent.
    var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<RiskyUserModel, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetRiskyUser"), new {id = id, tenantId = tenantId}));

    if(!response.IsSuccess) throw response.GetException();

    return response.Data;
}

public async Task<RiskyUserModel> GetRiskyUserAsync(string id, string tenantId)
{
    var response = await SendPostRequestAsync<RiskyUserModel, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetRiskyUser"), new {id = id, tenantId = tenantId});

    if(!response.IsSuccess) throw response.GetException();

    return response.Data;
}


/// <summary>
/// Calls MicrosoftOnlineServices.GetUsersAccountEnabled via HTTP
/// </summary>
public UserAccountEnabled[] GetUsersAccountEnabled(OrganizationO365Settings settings, string[] userIds)
{
    // Returns the UserAccountEnabled array exactly as received; nothing here checks that it has
    // one entry per requested id or that the entries follow the requested order.
    var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<UserAccountEnabled[], object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetUsersAccountEnabled"), new {settings = settings, userIds = userIds}));

    if(!response.IsSuccess) throw response.GetException();

    return response.Data;
}

public async Task<UserAccountEnabled[]> GetUsersAccountEnabledAsync(OrganizationO365Settings settings, string[] userIds)
{
    var response = await SendPostRequestAsync<UserAccountEnabled[], object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetUsersAccountEnabled"), new {settings = settings, userIds = userIds});

    if(!response.IsSuccess) throw response.GetException();

    return response.Data;
}


/// <summary>
/// Calls MicrosoftOnlineServices.DismissRiskyUsers via HTTP
/// </summary>
public void DismissRiskyUsers(OrganizationO365Settings settings, string[] userIds)
{
    // This call uses the single-type-argument SendPostRequestAsync and reads no Data from its
    // response, so the caller's only signal is the exception thrown on failure.
    var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/DismissRiskyUsers"), new {settings = settings, userIds = userIds}));

    // Without this check a failed dismissal would return normally and look as if it had worked.
    if(!response.IsSuccess) throw response.GetException();

}

/// <summary>
/// Returns a plain Task, so awaiting it either completes or surfaces the failure exception.
/// </summary>
public async Task DismissRiskyUsersAsync(OrganizationO365Settings settings, string[] userIds)
{
    var response = await SendPostRequestAsync<object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/DismissRiskyUsers"), new {settings = settings, userIds = userIds});

    if(!response.IsSuccess) throw response.GetException();

}


/// <summary>
/// Calls MicrosoftOnlineServices.GetRiskDetections via HTTP
/// </summary>
public RiskDetectionsModel GetRiskDetections(OrganizationO365Settings settings, int? startWithinLastXDays, string[] userIds, string[] riskDetails, string[] riskEventTypes, string[] riskLevels, string[] riskStates)
{
    // All seven arguments go into one object. startWithinLastXDays is nullable, so a caller can
    // leave the time window unset, and each filter array is forwarded unchanged, null included.
    var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<RiskDetectionsModel, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetRiskDetections"), new {settings = settings, startWithinLastXDays = startWithinLastXDays, userIds = userIds, riskDetails = riskDetails, riskEventTypes = riskEventTypes, riskLevels = riskLevels, riskStates = riskStates}));

    if(!response.IsSuccess) throw response.GetException();

    return response.Data;
}

/// <summary>
/// The filter list must match the blocking overload's list, because each method builds its
/// anonymous object separately; add any new filter to both.
/// </summary>
public async Task<RiskDetectionsModel> GetRiskDetectionsAsync(OrganizationO365Settings settings, int? startWithinLastXDays, string[] userIds, string[] riskDetails, string[] riskEventTypes, string[] riskLevels, string[] riskStates)
{
    var response = await SendPostRequestAsync<RiskDetectionsModel, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetRiskDetections"), new {settings = settings, startWithinLastXDays = startWithinLastXDays, userIds = userIds, riskDetails = riskDetails, riskEventTypes = riskEventTypes, riskLevels = riskLevels, riskStates = riskStates});

    if(!response.IsSuccess) throw response.GetException();

    return response.Data;
}


/// <summary>
/// Calls MicrosoftOnlineServices.GetRiskyDetection via HTTP
/// </summary>
public RiskDetection GetRiskyDetection(string id, string tenantId)
{
    // Looks up a single detection by id and tenant id, with the same body shape as GetRiskyUser.
    var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<RiskDetection, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetRiskyDetection"), new {id = id, tenantId = tenantId}));

    if(!response.IsSuccess) throw response.GetException();

    return response.Data;
}

public async Task<RiskDetection> GetRiskyDetectionAsync(string id, string tenantId)
{
    var response = await SendPostRequestAsync<RiskDetection, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetRiskyDetection"), new {id = id, tenantId = tenantId});

    if(!response.IsSuccess) throw response.GetException();

    return response.Data;
}


/// <summary>
/// Calls MicrosoftOnlineServices.GetRiskySignIns via HTTP
/// </summary>
public RiskySignInsModel GetRiskySignIns(OrganizationO365Settings settings, int? startWithinLastXDays, RiskySignInRiskState[] riskStates, string[] userIds)
{
    // Risk states are typed here as the RiskySignInRiskState enum, while GetRiskDetections takes
    // its risk states as strings; both payloads use the key riskStates.
    var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<RiskySignInsModel, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetRiskySignIns"), new {settings = settings, startWithinLastXDays = startWithinLastXDays, riskStates = riskStates, userIds = userIds}));

    if(!response.IsSuccess) throw response.GetException();

    return response.Data;
}

public async Task<RiskySignInsModel> GetRiskySignInsAsync(OrganizationO365Settings settings, int? startWithinLastXDays, RiskySignInRiskState[] riskStates, string[] userIds)
{
    var response = await SendPostRequestAsync<RiskySignInsModel, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetRiskySignIns"), new {settings = settings, startWithinLastXDays = startWithinLastXDays, riskStates = riskStates, userIds = userIds});

    if(!response.IsSuccess) throw response.GetException();

    return response.Data;
}


/// <summary>
/// Calls MicrosoftOnlineServices.GetRiskySignIn via HTTP
/// </summary>
public RiskySignIn GetRiskySignIn(string id, string tenantId)
{
    // Uses the same id-plus-tenant body shape as the other single-item lookups.
    var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<RiskySignIn, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetRiskySignIn"), new {id = id, tenantId = tenantId}));

    if(!response.IsSuccess) throw response.GetException();

    return response.Data;
}

public async Task<RiskySignIn> GetRiskySignInAsync(string id, string tenantId)
{
    var response = await SendPostRequestAsync<RiskySignIn, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetRiskySignIn"), new {id = id, tenantId = tenantId});

    if(!response.IsSuccess) throw response.GetException();

    return response.Data;
}


/// <summary>
/// Calls MicrosoftOnlineServices.GetTeamsUsers via HTTP
/// </summary>
public TeamsUser[] GetTeamsUsers(string tenantId)
{
    // The body is the bare tenant id string, not an object with a tenantId property.
    var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<TeamsUser[], object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetTeamsUsers"), tenantId));

    if(!response.IsSuccess) throw response.GetException();

    return response.Data;
}

public async Task<TeamsUser[]> GetTeamsUsersAsync(string tenantId)
{
    var response = await SendPostRequestAsync<TeamsUser[], object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetTeamsUsers"), tenantId);

    if(!response.IsSuccess) throw response.GetException();

    return response.Data;
}


/// <summary>
/// Calls MicrosoftOnlineServices.GetTeamsUser via HTTP
/// </summary>
public TeamsUser[] GetTeamsUser(string tenantId, string userPrincipalName, string objectId)
{
    // Although this returns an array, it sends one user's identifiers. Both userPrincipalName and
    // objectId are forwarded, and nothing here requires either one to be set.
    var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<TeamsUser[], object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetTeamsUser"), new {tenantId = tenantId, userPrincipalName = userPrincipalName, objectId = objectId}));

    if(!response.IsSuccess) throw response.GetException();

    return response.Data;
}

public async Task<TeamsUser[]> GetTeamsUserAsync(string tenantId, string userPrincipalName, string objectId)
{
    var response = await SendPostRequestAsync<TeamsUser[], object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetTeamsUser"), new {tenantId = tenantId, userPrincipalName = userPrincipalName, objectId = objectId});

    if(!response.IsSuccess) throw response.GetException();

    return response.Data;
}


/// <summary>
/// Calls MicrosoftOnlineServices.GetTeamsUserGeneralSettings via HTTP
/// </summary>
public TeamsUser GetTeamsUserGeneralSettings(string tenantId, string userPrincipalName, string azureObjectId)
{
    // The object id key here is azureObjectId rather than objectId as in GetTeamsUser, so the two
    // payloads differ in that key. A single TeamsUser comes back rather than an array.
    var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<TeamsUser, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetTeamsUserGeneralSettings"), new {tenantId = tenantId, userPrincipalName = userPrincipalName, azureObjectId = azureObjectId}));

    if(!response.IsSuccess) throw response.GetException();

    return response.Data;
}

public async Task<TeamsUser> GetTeamsUserGeneralSettingsAsync(string tenantId, string userPrincipalName, string azureObjectId)
{
    var response = await SendPostRequestAsync<TeamsUser, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetTeamsUserGeneralSettings"), new {tenantId = tenantId, userPrincipalName = userPrincipalName, azureObjectId = azureObjectId});

    if(!response.IsSuccess) throw response.GetException();

    return response.Data;
}


/// <summary>
/// Calls MicrosoftOnlineServices.GeTeamsUserPlanWithGlobalSettings via HTTP
/// </summary>
public TeamsUserPlan GeTeamsUserPlanWithGlobalSettings(string tenantId)
{
    // As with GetTeamsUsers, the bare tenant id string is the whole body.
    var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<TeamsUserPlan, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GeTeamsUserPlanWithGlobalSettings"), tenantId));

    if(!response.IsSuccess) throw response.GetException();

    return response.Data;
}

/// <summary>
/// Builds the same URI as the blocking variant, so both copies of the path string must change
/// together if the route changes.
/// </summary>
public async Task<TeamsUserPlan> GeTeamsUserPlanWithGlobalSettingsAsync(string tenantId)
{
    var response = await SendPostRequestAsync<TeamsUserPlan, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GeTeamsUserPlanWithGlobalSettings"), tenantId);

    if(!response.IsSuccess) throw response.GetException();

    return response.Data;
}


    }
}
