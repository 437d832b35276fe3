/*
 * Forwards Azure AD application permission, credential and consent operations to a remote service
 * by posting each call's arguments to a named path and unwrapping the reply. Every operation comes
 * as a blocking method and an awaitable twin that post the same body to the same path; the
 * blocking one passes the identical async request to AsyncHelpers.RunSync and takes its result.
 * Each reply is checked through IsSuccess and, on failure, turned into a thrown exception via
 * GetException; otherwise only its Data reaches the caller. The class declares no fields of its
 * own, and all transport goes through the inherited SendPostRequestAsync.
 */
using System.Threading.Tasks;
using TalleRex.Base.BaseProxy.Base;
using TalleRex.Base.BaseProxy.Base.Models;
using TalleRex.Base.BaseProxy.Helpers;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

namespace TalleRex.Core.Server.Client;

public partial class MicrosoftOnlineServicesProxy : ServiceProxy
{
    /// <summary>
    /// Returns nothing on success, so the only outcome a caller can observe is whether it throws.
    /// </summary>
    public void AddApplicationApiPermissionsOnBehalfOfTenantAdmin(string tenantId, TenantAppCredentials tenantAppCredentials, TenantAppPermissionsScope permissionsScope, string tenantAdminRefreshToken)
    {
        // The anonymous object's property names are taken from the parameter names, so renaming a
        // parameter also renames that field in the posted body, which the service must match. The
        // non-generic SendPostRequestAsync is used because no payload is read back.
        var apiResponse = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/AddApplicationApiPermissionsOnBehalfOfTenantAdmin"), new
        {
            tenantId, tenantAppCredentials, permissionsScope, tenantAdminRefreshToken
        }));

        // A failed response becomes an exception instead of being returned, so callers of this
        // class never handle an ApiResponse themselves.
        if (!apiResponse.IsSuccess) 
            throw apiResponse.GetException();
    }
    /// <summary>
    /// Awaitable twin of the method above; both must keep the same path string and body shape, or
    /// the two variants start sending different requests.
    /// </summary>
    public async Task AddApplicationApiPermissionsOnBehalfOfTenantAdminAsync(string tenantId, TenantAppCredentials tenantAppCredentials, TenantAppPermissionsScope permissionsScope, string tenantAdminRefreshToken)
    {
        // Awaits the post instead of handing it to RunSync, so the calling thread is not held
        // while the request is outstanding.
        ApiResponse apiResponse = await SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/AddApplicationApiPermissionsOnBehalfOfTenantAdmin"), new
        {
            tenantId, tenantAppCredentials, permissionsScope, tenantAdminRefreshToken
        });

        if (!apiResponse.IsSuccess)
            throw apiResponse.GetException();
    }


    /// <summary>
    /// Returns the boolean the service puts in Data and adds no meaning of its own to false; a
    /// failed request throws rather than yielding false.
    /// </summary>
    public bool RemoveApplicationApiPermissions(string tenantId, TenantAppCredentials tenantAppCredentials)
    {
        // The second type argument is dynamic so the anonymous body can be passed without a named
        // request type; the first fixes the type Data is read as, here bool.
        ApiResponse<bool> apiResponse = AsyncHelpers.RunSync(() => SendPostRequestAsync<bool, dynamic>(EnviromentHelper.GetUri("MicrosoftOnlineServices/RemoveApplicationApiPermissions"), new
        {
            tenantId, tenantAppCredentials
        }));

        // Checked before Data is read, so Data from a failed response is never handed to the
        // caller.
        if (!apiResponse.IsSuccess)
            throw apiResponse.GetException();

        return apiResponse.Data;
    }
    /// <summary>
    /// Same contract as RemoveApplicationApiPermissions, with the result delivered through a task.
    /// </summary>
    public async Task<bool> RemoveApplicationApiPermissionsAsync(string tenantId, TenantAppCredentials tenantAppCredentials)
    {
        ApiResponse<bool> apiResponse = await SendPostRequestAsync<bool, dynamic>(EnviromentHelper.GetUri("MicrosoftOnlineServices/RemoveApplicationApiPermissions"), new
        {
            tenantId, tenantAppCredentials
        });

        if (!apiResponse.IsSuccess)
            throw apiResponse.GetException();

        return apiResponse.Data;
    }


    /// <summary>
    /// Differs from RemoveApplicationApiPermissions only by adding tenantAdminRefreshToken to the
    /// body and posting to its own path; the token is forwarded exactly as given and is not read or
    /// renewed here.
    /// </summary>
    public bool RemoveApplicationApiPermissionsOnBehalfOfTenantAdmin(string tenantId, TenantAppCredentials tenantAppCredentials, string tenantAdminRefreshToken)
    {
        ApiResponse<bool> apiResponse = AsyncHelpers.RunSync(() => SendPostRequestAsync<bool, dynamic>(EnviromentHelper.GetUri("MicrosoftOnlineServices/RemoveApplicationApiPermissionsOnBehalfOfTenantAdmin"), new
        {
            tenantId, tenantAppCredentials, tenantAdminRefreshToken
        }));

        if (!apiResponse.IsSuccess)
            throw apiResponse.GetException();

        return apiResponse.Data;
    }
    /// <summary>
    /// Must keep the same three-field body and path as the blocking version above.
    /// </summary>
    public async Task<bool> RemoveApplicationApiPermissionsOnBehalfOfTenantAdminAsync(string tenantId, TenantAppCredentials tenantAppCredentials, string tenantAdminRefreshToken)
    {
        ApiResponse<bool> apiResponse = await SendPostRequestAsync<bool, dynamic>(EnviromentHelper.GetUri("MicrosoftOnlineServices/RemoveApplicationApiPermissionsOnBehalfOfTenantAdmin"), new
        {
            tenantId, tenantAppCredentials, tenantAdminRefreshToken
        });

        if (!apiResponse.IsSuccess)
            throw apiResponse.GetException();

        return apiResponse.Data;
    }


    /// <summary>
    /// Returns the string array from Data as sent; a null or empty array is passed through with no
    /// check in this method.
    /// </summary>
    public string[] GetTenantApplicationGrantedGraphRoles(string tenantId, TenantAppCredentials tenantAppCredentials)
    {
        ApiResponse<string[]> apiResponse = AsyncHelpers.RunSync(() => SendPostRequestAsync<string[], dynamic>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetTenantApplicationGrantedGraphRoles"), new { 
            tenantId, tenantAppCredentials
        }));

        if (!apiResponse.IsSuccess)
            throw apiResponse.GetException();

        return apiResponse.Data;
    }
    /// <summary>
    /// Awaitable form of GetTenantApplicationGrantedGraphRoles with the same path, body and result
    /// handling.
    /// </summary>
    public async Task<string[]> GetTenantApplicationGrantedGraphRolesAsync(string tenantId, TenantAppCredentials tenantAppCredentials)
    {
        ApiResponse<string[]> apiResponse = await SendPostRequestAsync<string[], dynamic>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetTenantApplicationGrantedGraphRoles"), new
        {
            tenantId, tenantAppCredentials
        });

        if (!apiResponse.IsSuccess)
            throw apiResponse.GetException();

        return apiResponse.Data;
    }


    /// <summary>
    /// Returns the credentials object the service sends back; the argument is only serialized into
    /// the body and this method does not write to it, so callers have to keep the returned value to
    /// use the regenerated credentials.
    /// </summary>
    public TenantAppCredentials RegenerateApplicationCredentials(string tenantId, TenantAppCredentials tenantAppCredentials)
    {
        ApiResponse<TenantAppCredentials> apiResponse = AsyncHelpers.RunSync(() => SendPostRequestAsync<TenantAppCredentials, dynamic>(EnviromentHelper.GetUri("MicrosoftOnlineServices/RegenerateApplicationCredentials"), new
        {
            tenantId, tenantAppCredentials
        }));

        if (!apiResponse.IsSuccess)
            throw apiResponse.GetException();

        return apiResponse.Data;
    }
    /// <summary>
    /// Same request and result as RegenerateApplicationCredentials; only the returned object
    /// carries the new credentials.
    /// </summary>
    public async Task<TenantAppCredentials> RegenerateApplicationCredentialsAsync(string tenantId, TenantAppCredentials tenantAppCredentials)
    {
        ApiResponse<TenantAppCredentials> apiResponse = await SendPostRequestAsync<TenantAppCredentials, dynamic>(EnviromentHelper.GetUri("MicrosoftOnlineServices/RegenerateApplicationCredentials"), new
        {
            tenantId, tenantAppCredentials
        });

        if (!apiResponse.IsSuccess)
            throw apiResponse.GetException();

        return apiResponse.Data;
    }


    /// <summary>
    /// Reads the permission scope using the app credentials alone; the OnBehalfOfTenantAdmin
    /// variant further down also sends an admin refresh token.
    /// </summary>
    public TenantAppPermissionsScope GetApiPermissionsScope(string tenantId, TenantAppCredentials tenantAppCredentials)
    {
        ApiResponse<TenantAppPermissionsScope> apiResponse = AsyncHelpers.RunSync(() => SendPostRequestAsync<TenantAppPermissionsScope, dynamic>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetApiPermissionsScope"), new
        {
            tenantId, tenantAppCredentials
        }));

        if (!apiResponse.IsSuccess)
            throw apiResponse.GetException();

        return apiResponse.Data;
    }
    /// <summary>
    /// Awaitable twin of GetApiPermissionsScope; the path string is duplicated and must change in
    /// both places together.
    /// </summary>
    public async Task<TenantAppPermissionsScope> GetApiPermissionsScopeAsync(string tenantId, TenantAppCredentials tenantAppCredentials)
    {
        ApiResponse<TenantAppPermissionsScope> apiResponse = await SendPostRequestAsync<TenantAppPermissionsScope, dynamic>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetApiPermissionsScope"), new
        {
            tenantId, tenantAppCredentials
        });

        if (!apiResponse.IsSuccess)
            throw apiResponse.GetException();

        return apiResponse.Data;
    }


    /// <summary>
    /// Same result type as GetApiPermissionsScope, but posts a three-field body including
    /// tenantAdminRefreshToken to a separate path.
    /// </summary>
    public TenantAppPermissionsScope GetApiPermissionsScopeOnBehalfOfTenantAdmin(string tenantId, TenantAppCredentials tenantAppCredentials, string tenantAdminRefreshToken)
    {
        ApiResponse<TenantAppPermissionsScope> apiResponse = AsyncHelpers.RunSync(() => SendPostRequestAsync<TenantAppPermissionsScope, dynamic>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetApiPermissionsScopeOnBehalfOfTenantAdmin"), new
        {
            tenantId, tenantAppCredentials, tenantAdminRefreshToken
        }));

        if (!apiResponse.IsSuccess)
            throw apiResponse.GetException();

        return apiResponse.Data;
    }
    /// <summary>
    /// Async form that keeps the three-field body of the blocking version.
    /// </summary>
    public async Task<TenantAppPermissionsScope> GetApiPermissionsScopeOnBehalfOfTenantAdminAsync(string tenantId, TenantAppCredentials tenantAppCredentials, string tenantAdminRefreshToken)
    {
        ApiResponse<TenantAppPermissionsScope> apiResponse = await SendPostRequestAsync<TenantAppPermissionsScope, dynamic>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetApiPermissionsScopeOnBehalfOfTenantAdmin"), new
        {
            tenantId, tenantAppCredentials, tenantAdminRefreshToken
        });

        if (!apiResponse.IsSuccess)
            throw apiResponse.GetException();

        return apiResponse.Data;
    }


    /// <summary>
    /// Returns the ApplicationExpiration array from Data without sorting or filtering it.
    /// </summary>
    public ApplicationExpiration[] GetApplicationsExpirations(string tenantId)
    {
        // Unlike the methods above, the body is the bare tenantId string rather than an object
        // with a tenantId field, so the service must accept a plain string for this path.
        ApiResponse<ApplicationExpiration[]> apiResponse = AsyncHelpers.RunSync(() => SendPostRequestAsync<ApplicationExpiration[], dynamic>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetApplicationsExpirations"), tenantId));

        if (!apiResponse.IsSuccess)
            throw apiResponse.GetException();

        return apiResponse.Data;
    }
    /// <summary>
    /// Posts the same bare-string body as the blocking version; wrapping tenantId in an object here
    /// alone would change the request shape for this variant only.
    /// </summary>
    public async Task<ApplicationExpiration[]> GetApplicationsExpirationsAsync(string tenantId)
    {
        ApiResponse<ApplicationExpiration[]> apiResponse = await SendPostRequestAsync<ApplicationExpiration[], dynamic>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetApplicationsExpirations"), tenantId);

        if (!apiResponse.IsSuccess)
            throw apiResponse.GetException();

        return apiResponse.Data;
    }


    /// <summary>
    /// Uses the tenant-only request shape of GetApplicationsExpirations: a bare string body and a
    /// typed array back in Data.
    /// </summary>
    public ConsentedAppReportItem[] GetConsentedAppsReport(string tenantId)
    {
        ApiResponse<ConsentedAppReportItem[]> apiResponse = AsyncHelpers.RunSync(() => SendPostRequestAsync<ConsentedAppReportItem[], dynamic>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetConsentedAppsReport"), tenantId));

        if (!apiResponse.IsSuccess)
            throw apiResponse.GetException();

        return apiResponse.Data;
    }
    /// <summary>
    /// Async form of GetConsentedAppsReport with the same bare-string body and path.
    /// </summary>
    public async Task<ConsentedAppReportItem[]> GetConsentedAppsReportAsync(string tenantId)
    {
        ApiResponse<ConsentedAppReportItem[]> apiResponse = await SendPostRequestAsync<ConsentedAppReportItem[], dynamic>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetConsentedAppsReport"), tenantId);

        if (!apiResponse.IsSuccess)
            throw apiResponse.GetException();

        return apiResponse.Data;
    }

    /// <summary>
    /// Tenant-only request again; the item type in the generic argument must match what the service
    /// returns, since Data is read as AppRegistrationHygieneItem[].
    /// </summary>
    public AppRegistrationHygieneItem[] GetAppRegistrationsHygiene(string tenantId)
    {
        ApiResponse<AppRegistrationHygieneItem[]> apiResponse = AsyncHelpers.RunSync(() => SendPostRequestAsync<AppRegistrationHygieneItem[], dynamic>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetAppRegistrationsHygiene"), tenantId));

        if (!apiResponse.IsSuccess)
            throw apiResponse.GetException();

        return apiResponse.Data;
    }
    /// <summary>
    /// Awaitable twin of GetAppRegistrationsHygiene; failures surface as the exception from
    /// GetException, not as a null result.
    /// </summary>
    public async Task<AppRegistrationHygieneItem[]> GetAppRegistrationsHygieneAsync(string tenantId)
    {
        ApiResponse<AppRegistrationHygieneItem[]> apiResponse = await SendPostRequestAsync<AppRegistrationHygieneItem[], dynamic>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetAppRegistrationsHygiene"), tenantId);

        if (!apiResponse.IsSuccess)
            throw apiResponse.GetException();

        return apiResponse.Data;
    }

    /// <summary>
    /// Posts tenantId alone and returns the audit items as received; any ordering comes from the
    /// service, not from this method.
    /// </summary>
    public AppConsentAuditItem[] GetConsentedAppsAudit(string tenantId)
    {
        ApiResponse<AppConsentAuditItem[]> apiResponse = AsyncHelpers.RunSync(() => SendPostRequestAsync<AppConsentAuditItem[], dynamic>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetConsentedAppsAudit"), tenantId));

        if (!apiResponse.IsSuccess)
            throw apiResponse.GetException();

        return apiResponse.Data;
    }
    /// <summary>
    /// Async form of GetConsentedAppsAudit with identical path, body and error handling.
    /// </summary>
    public async Task<AppConsentAuditItem[]> GetConsentedAppsAuditAsync(string tenantId)
    {
        ApiResponse<AppConsentAuditItem[]> apiResponse = await SendPostRequestAsync<AppConsentAuditItem[], dynamic>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetConsentedAppsAudit"), tenantId);

        if (!apiResponse.IsSuccess)
            throw apiResponse.GetException();

        return apiResponse.Data;
    }

    /// <summary>
    /// Same bare-string request shape; Data is read as ServicePrincipalConsentItem[] and returned
    /// unchanged.
    /// </summary>
    public ServicePrincipalConsentItem[] GetServicePrincipalsConsentState(string tenantId)
    {
        ApiResponse<ServicePrincipalConsentItem[]> apiResponse = AsyncHelpers.RunSync(() => SendPostRequestAsync<ServicePrincipalConsentItem[], dynamic>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetServicePrincipalsConsentState"), tenantId));

        if (!apiResponse.IsSuccess)
            throw apiResponse.GetException();

        return apiResponse.Data;
    }
    /// <summary>
    /// Awaitable twin of GetServicePrincipalsConsentState; both share one path string.
    /// </summary>
    public async Task<ServicePrincipalConsentItem[]> GetServicePrincipalsConsentStateAsync(string tenantId)
    {
        ApiResponse<ServicePrincipalConsentItem[]> apiResponse = await SendPostRequestAsync<ServicePrincipalConsentItem[], dynamic>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetServicePrincipalsConsentState"), tenantId);

        if (!apiResponse.IsSuccess)
            throw apiResponse.GetException();

        return apiResponse.Data;
    }

    /// <summary>
    /// Returns the consent signal items from Data; like every method here, it throws instead of
    /// returning when IsSuccess is false.
    /// </summary>
    public AppConsentSignalItem[] GetAppConsentSignals(string tenantId)
    {
        ApiResponse<AppConsentSignalItem[]> apiResponse = AsyncHelpers.RunSync(() => SendPostRequestAsync<AppConsentSignalItem[], dynamic>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetAppConsentSignals"), tenantId));

        if (!apiResponse.IsSuccess)
            throw apiResponse.GetException();

        return apiResponse.Data;
    }
    /// <summary>
    /// Async form of GetAppConsentSignals, posting tenantId as the whole body to the same path.
    /// </summary>
    public async Task<AppConsentSignalItem[]> GetAppConsentSignalsAsync(string tenantId)
    {
        ApiResponse<AppConsentSignalItem[]> apiResponse = await SendPostRequestAsync<AppConsentSignalItem[], dynamic>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetAppConsentSignals"), tenantId);

        if (!apiResponse.IsSuccess)
            throw apiResponse.GetException();

        return apiResponse.Data;
    }
}
