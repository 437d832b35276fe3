/*
 * Forwards group-membership, Exchange Online, audit-log, diagnostic-settings and Azure
 * reservation-permission operations to a remote service by POSTing to relative paths under
 * "MicrosoftOnlineServices/". Each operation comes as a pair. The async method awaits
 * SendPostRequestAsync directly, and the sync twin runs the same call through AsyncHelpers.RunSync
 * and waits for it. Every method takes its URI from EnviromentHelper.GetUri and checks IsSuccess
 * on the response. On failure it throws whatever GetException returns, and on success it returns
 * nothing or response.Data. None of the methods touch instance state, so calls can come in any
 * order.
 */
using TalleRex.Base.BaseProxy.Base;
using TalleRex.Base.BaseProxy.Helpers;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

namespace TalleRex.Core.Server.Client;

public partial class MicrosoftOnlineServicesProxy : ServiceProxy
{
    /// <summary>
    /// Sends a group's new display name, mail nickname, description and owner principal names
    /// together in one request, so the endpoint gets every field in a single call rather than one
    /// change at a time.
    /// </summary>
    public void UpdateMicrosoft365Group(OrganizationO365Settings settings, string groupId, string displayName, string mailNickname, string description, string[] ownersUserPrincipalNames)
    {
        // The anonymous object's property names come from the names written here, so renaming one
        // changes the object handed to SendPostRequestAsync. The async twin below builds the same
        // shape, and the two must be edited together.
        var request = new
        {
            settings = settings,
            groupId = groupId,
            displayName = displayName,
            mailNickname     = mailNickname,
            description      = description,
            ownersUserPrincipalNames = ownersUserPrincipalNames
        };

        // RunSync wraps the same async call the async twin awaits, so both variants hit one
        // endpoint with one payload and differ only in whether the caller's thread waits.
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/UpdateMicrosoft365Group"), request));
        // A failed response never returns quietly. The exception GetException builds is thrown as
        // is, with no retry and no wrapping, so callers see the remote failure directly.
        if (!response.IsSuccess)
        {
            throw response.GetException();
        }
    }

    /// <summary>
    /// Non-blocking twin of UpdateMicrosoft365Group. Its path string and request shape must stay
    /// identical to the sync version's, or the two calls would reach different endpoints.
    /// </summary>
    public async Task UpdateMicrosoft365GroupAsync(OrganizationO365Settings settings, string groupId, string displayName, string mailNickname, string description, string[] ownersUserPrincipalNames)
    {
        var request = new
        {
            settings = settings,
            groupId = groupId,
            displayName = displayName,
            mailNickname     = mailNickname,
            description      = description,
            ownersUserPrincipalNames = ownersUserPrincipalNames
        };

        // Awaited directly, with no RunSync, so the caller's thread is free while the POST is in
        // flight.
        var response = await SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/UpdateMicrosoft365Group"), request);
        if (!response.IsSuccess)
        {
            throw response.GetException();
        }
    }

    /// <summary>
    /// Passes the whole members array for a group looked up by name, rather than adding or removing
    /// one account. throwOnNotFoundUser is forwarded untouched; this client does not read it, and
    /// only the endpoint decides what it means.
    /// </summary>
    public void SetO365GroupUsers(OrganizationO365Settings settings, string groupName, ExchangeAccount[] members, bool throwOnNotFoundUser)
    {
        // Arrays and flags go into the anonymous object as they are, with no filtering. A null or
        // empty members array is sent exactly as received.
        var request = new
        {
            settings = settings,
            groupName = groupName,
            members = members,
            throwOnNotFoundUser     = throwOnNotFoundUser
        };

        // Same sync pattern as the other methods: block on the POST, then throw on any
        // unsuccessful response.
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/SetO365GroupUsers"), request));
        if (!response.IsSuccess)
        {
            throw response.GetException();
        }
    }

    /// <summary>
    /// Async form of SetO365GroupUsers, sending the same four properties to the same path.
    /// </summary>
    public async Task SetO365GroupUsersAsync(OrganizationO365Settings settings, string groupName, ExchangeAccount[] members, bool throwOnNotFoundUser)
    {
        var request = new
        {
            settings = settings,
            groupName = groupName,
            members = members,
            throwOnNotFoundUser     = throwOnNotFoundUser
        };

        var response = await SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/SetO365GroupUsers"), request);
        if (!response.IsSuccess)
        {
            throw response.GetException();
        }
    }

    /// <summary>
    /// Adds one ExchangeAccount to a group identified by name. It differs from
    /// AddUserToMicrosoft365Group and AddMemberToGroup, which identify the group by groupId.
    /// </summary>
    public void AddUserToO365GroupMember(OrganizationO365Settings settings, string groupName, ExchangeAccount member)
    {
        var request = new
        {
            settings = settings,
            groupName = groupName,
            member = member
        };

        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/AddUserToO365GroupMember"), request));
        if (!response.IsSuccess)
        {
            throw response.GetException();
        }
    }

    /// <summary>
    /// Async twin of AddUserToO365GroupMember. The property names settings, groupName and member
    /// must match the sync version.
    /// </summary>
    public async Task AddUserToO365GroupMemberAsync(OrganizationO365Settings settings, string groupName, ExchangeAccount member)
    {
        var request = new
        {
            settings = settings,
            groupName = groupName,
            member = member
        };

        var response = await SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/AddUserToO365GroupMember"), request);
        if (!response.IsSuccess)
        {
            throw response.GetException();
        }
    }

    /// <summary>
    /// Identifies the group by groupId and the user by principal name. Its sibling
    /// AddUserToO365GroupMember uses a group name and an ExchangeAccount instead.
    /// </summary>
    public void AddUserToMicrosoft365Group(OrganizationO365Settings settings, string groupId, string userPrincipalName)
    {
        var request = new
        {
            settings = settings,
            groupId = groupId,
            userPrincipalName = userPrincipalName
        };

        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/AddUserToMicrosoft365Group"), request));
        if (!response.IsSuccess)
        {
            throw response.GetException();
        }
    }

    /// <summary>
    /// Awaited version of AddUserToMicrosoft365Group, using the same path and the same three
    /// properties.
    /// </summary>
    public async Task AddUserToMicrosoft365GroupAsync(OrganizationO365Settings settings, string groupId, string userPrincipalName)
    {
        var request = new
        {
            settings = settings,
            groupId = groupId,
            userPrincipalName = userPrincipalName
        };

        var response = await SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/AddUserToMicrosoft365Group"), request);
        if (!response.IsSuccess)
        {
            throw response.GetException();
        }
    }

    /// <summary>
    /// Sends only identifiers, groupId and memberId, with no account object. It pairs with
    /// RemoveMemberFromGroup, which takes the same argument shape.
    /// </summary>
    public void AddMemberToGroup(OrganizationO365Settings settings, string groupId, string memberId)
    {
        var request = new
        {
            settings = settings,
            groupId = groupId,
            memberId = memberId
        };

        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/AddMemberToGroup"), request));
        if (!response.IsSuccess)
        {
            throw response.GetException();
        }
    }

    /// <summary>
    /// Async form of AddMemberToGroup. A failed response throws here after the await completes.
    /// </summary>
    public async Task AddMemberToGroupAsync(OrganizationO365Settings settings, string groupId, string memberId)
    {
        var request = new
        {
            settings = settings,
            groupId = groupId,
            memberId = memberId
        };

        var response = await SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/AddMemberToGroup"), request);
        if (!response.IsSuccess)
        {
            throw response.GetException();
        }
    }

    /// <summary>
    /// Inverse of AddMemberToGroup, with an identical request shape. Only the path segment differs,
    /// so a mistyped path silently targets the wrong operation.
    /// </summary>
    public void RemoveMemberFromGroup(OrganizationO365Settings settings, string groupId, string memberId)
    {
        var request = new
        {
            settings = settings,
            groupId = groupId,
            memberId = memberId
        };

        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/RemoveMemberFromGroup"), request));
        if (!response.IsSuccess)
        {
            throw response.GetException();
        }
    }

    /// <summary>
    /// Awaited counterpart of RemoveMemberFromGroup.
    /// </summary>
    public async Task RemoveMemberFromGroupAsync(OrganizationO365Settings settings, string groupId, string memberId)
    {
        var request = new
        {
            settings = settings,
            groupId = groupId,
            memberId = memberId
        };

        var response = await SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/RemoveMemberFromGroup"), request);
        if (!response.IsSuccess)
        {
            throw response.GetException();
        }
    }

    /// <summary>
    /// Name-and-account removal, mirroring AddUserToO365GroupMember. Use this pair when the caller
    /// holds an ExchangeAccount rather than ids.
    /// </summary>
    public void RemoveMemberFromO365Group(OrganizationO365Settings settings, string groupName, ExchangeAccount member)
    {
        var request = new
        {
            settings = settings,
            groupName = groupName,
            member = member
        };

        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/RemoveMemberFromO365Group"), request));
        if (!response.IsSuccess)
        {
            throw response.GetException();
        }
    }

    /// <summary>
    /// Async twin of RemoveMemberFromO365Group, with the same settings, groupName and member
    /// properties.
    /// </summary>
    public async Task RemoveMemberFromO365GroupAsync(OrganizationO365Settings settings, string groupName, ExchangeAccount member)
    {
        var request = new
        {
            settings = settings,
            groupName = groupName,
            member = member
        };

        var response = await SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/RemoveMemberFromO365Group"), request);
        if (!response.IsSuccess)
        {
            throw response.GetException();
        }
    }

    /// <summary>
    /// Posts the credentials object itself as the body, with no anonymous wrapper. The type
    /// argument ExchangeOnlineEmptyDistributionListModel[] tells SendPostRequestAsync what to
    /// produce in Data.
    /// </summary>
    public ExchangeOnlineEmptyDistributionListModel[] GetEmptyDistributionLists(ExchangeOnlineCredentials credentials)
    {
        // The generic overload is used here because a result is expected. The void methods above
        // use the non-generic call and read only IsSuccess.
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<ExchangeOnlineEmptyDistributionListModel[], object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetEmptyDistributionLists"), credentials));
        if (!response.IsSuccess)
        {
            throw response.GetException();
        }

        // Data is read only after the success check, so a caller never receives data from a failed
        // response. An unsuccessful response throws before reaching this line.
        return response.Data;
    }

    /// <summary>
    /// Async version of GetEmptyDistributionLists, returning the same Data array.
    /// </summary>
    public async Task<ExchangeOnlineEmptyDistributionListModel[]> GetEmptyDistributionListsAsync(ExchangeOnlineCredentials credentials)
    {
        var response = await SendPostRequestAsync<ExchangeOnlineEmptyDistributionListModel[], object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetEmptyDistributionLists"), credentials);
        if (!response.IsSuccess)
        {
            throw response.GetException();
        }

        return response.Data;
    }

    /// <summary>
    /// Returns the remote flag for the organization that the credentials identify. The bool comes
    /// straight from response.Data.
    /// </summary>
    public bool IsOrganizationModernAuthenticationEnabled(ExchangeOnlineCredentials credentials)
    {
        // Requesting bool means a successful response must yield a boolean. On failure the method
        // throws rather than returning false, so false always means the endpoint answered "not
        // enabled".
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/IsOrganizationModernAuthenticationEnabled"), credentials));
        if (!response.IsSuccess)
        {
            throw response.GetException();
        }

        return response.Data;
    }

    /// <summary>
    /// Awaited twin of IsOrganizationModernAuthenticationEnabled.
    /// </summary>
    public async Task<bool> IsOrganizationModernAuthenticationEnabledAsync(ExchangeOnlineCredentials credentials)
    {
        var response = await SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/IsOrganizationModernAuthenticationEnabled"), credentials);
        if (!response.IsSuccess)
        {
            throw response.GetException();
        }

        return response.Data;
    }

    /// <summary>
    /// Write side of the modern-authentication check. The credentials are wrapped with the flag,
    /// unlike the read method, which sends the credentials alone.
    /// </summary>
    public void SetOrganizationModernAuthentication(ExchangeOnlineCredentials credentials, bool modernAuthenticationEnabled)
    {
        // The property is named modernAuthenticationEnabled, so passing true asks for enabling and
        // false for disabling. The value is forwarded without checking its current state.
        var request = new
        {
            credentials = credentials,
            modernAuthenticationEnabled = modernAuthenticationEnabled
        };

        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/SetOrganizationModernAuthentication"), request));
        if (!response.IsSuccess)
        {
            throw response.GetException();
        }
    }

    /// <summary>
    /// Async form of SetOrganizationModernAuthentication.
    /// </summary>
    public async Task SetOrganizationModernAuthenticationAsync(ExchangeOnlineCredentials credentials, bool modernAuthenticationEnabled)
    {
        var request = new
        {
            credentials = credentials,
            modernAuthenticationEnabled = modernAuthenticationEnabled
        };

        var response = await SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/SetOrganizationModernAuthentication"), request);
        if (!response.IsSuccess)
        {
            throw response.GetException();
        }
    }

    /// <summary>
    /// Sends the tenantId Guid directly as the body. The three reservation-permission operations
    /// share this bare-Guid shape, with no settings or credentials object.
    /// </summary>
    public bool IsAzureReservationPurchasePermissionExists(Guid tenantId)
    {
        // As with the other bool queries, a failure throws instead of becoming false.
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/IsAzureReservationPurchasePermissionExists"), tenantId));
        if (!response.IsSuccess)
        {
            throw response.GetException();
        }

        return response.Data;
    }

    /// <summary>
    /// Awaited version of the permission check.
    /// </summary>
    public async Task<bool> IsAzureReservationPurchasePermissionExistsAsync(Guid tenantId)
    {
        var response = await SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/IsAzureReservationPurchasePermissionExists"), tenantId);
        if (!response.IsSuccess)
        {
            throw response.GetException();
        }

        return response.Data;
    }

    /// <summary>
    /// No result is read back: success is shown only by the absence of an exception. Calling it
    /// again when the permission already exists is handled, or rejected, by the endpoint.
    /// </summary>
    public void CreateAzureReservationPurchasePermission(Guid tenantId)
    {
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/CreateAzureReservationPurchasePermission"), tenantId));
        if (!response.IsSuccess)
        {
            throw response.GetException();
        }
    }

    /// <summary>
    /// Async twin of CreateAzureReservationPurchasePermission.
    /// </summary>
    public async Task CreateAzureReservationPurchasePermissionAsync(Guid tenantId)
    {
        var response = await SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/CreateAzureReservationPurchasePermission"), tenantId);
        if (!response.IsSuccess)
        {
            throw response.GetException();
        }
    }

    /// <summary>
    /// Counterpart of CreateAzureReservationPurchasePermission, with the same Guid-only body and a
    /// different path.
    /// </summary>
    public void DeleteAzureReservationPurchasePermission(Guid tenantId)
    {
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/DeleteAzureReservationPurchasePermission"), tenantId));
        if (!response.IsSuccess)
        {
            throw response.GetException();
        }
    }

    /// <summary>
    /// Awaited form of DeleteAzureReservationPurchasePermission.
    /// </summary>
    public async Task DeleteAzureReservationPurchasePermissionAsync(Guid tenantId)
    {
        var response = await SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/DeleteAzureReservationPurchasePermission"), tenantId);
        if (!response.IsSuccess)
        {
            throw response.GetException();
        }
    }

    /// <summary>
    /// Bool query that sends the credentials as the whole body, the same shape
    /// IsOrganizationModernAuthenticationEnabled uses.
    /// </summary>
    public bool IsUnifiedAuditLogEnabled(ExchangeOnlineCredentials credentials)
    {
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/IsUnifiedAuditLogEnabled"), credentials));
        if (!response.IsSuccess)
        {
            throw response.GetException();
        }

        return response.Data;
    }

    /// <summary>
    /// Async twin of IsUnifiedAuditLogEnabled.
    /// </summary>
    public async Task<bool> IsUnifiedAuditLogEnabledAsync(ExchangeOnlineCredentials credentials)
    {
        var response = await SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/IsUnifiedAuditLogEnabled"), credentials);
        if (!response.IsSuccess)
        {
            throw response.GetException();
        }

        return response.Data;
    }

    /// <summary>
    /// Combines credentials and the caller's query in one anonymous object.
    /// </summary>
    public ExchangeOnlineUnifiedAuditLog[] GetUnifiedAuditLogs(ExchangeOnlineCredentials credentials, GetUnifiedAuditLogsRequest request)
    {
        // `new { credentials, request }` takes its property names from the variables, so the body
        // has properties named credentials and request. Renaming either parameter renames the
        // property sent.
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<ExchangeOnlineUnifiedAuditLog[], object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetUnifiedAuditLogs"), new { credentials, request }));
        if (!response.IsSuccess)
        {
            throw response.GetException();
        }

        return response.Data;
    }

    /// <summary>
    /// Async twin of GetUnifiedAuditLogs. Keep the parameter names identical to the sync version so
    /// both send the same property names.
    /// </summary>
    public async Task<ExchangeOnlineUnifiedAuditLog[]> GetUnifiedAuditLogsAsync(ExchangeOnlineCredentials credentials, GetUnifiedAuditLogsRequest request)
    {
        var response = await SendPostRequestAsync<ExchangeOnlineUnifiedAuditLog[], object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetUnifiedAuditLogs"), new { credentials, request });
        if (!response.IsSuccess)
        {
            throw response.GetException();
        }

        return response.Data;
    }

    /// <summary>
    /// Sends o365Settings and workspaceId, again with inferred property names, so the property is
    /// o365Settings, not settings as in the group methods above.
    /// </summary>
    public DiagnosticSettingsModel[] GetDiagnosticSettings(OrganizationO365Settings o365Settings, string workspaceId)
    {
        // The result array comes back as Data. Nothing here filters it by workspaceId; that is
        // left to the endpoint.
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<DiagnosticSettingsModel[], object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetDiagnosticSettings"), new { o365Settings, workspaceId }));
        if (!response.IsSuccess)
        {
            throw response.GetException();
        }

        return response.Data;
    }

    /// <summary>
    /// Awaited version of GetDiagnosticSettings. It throws on failure and otherwise returns Data
    /// unchanged.
    /// </summary>
    public async Task<DiagnosticSettingsModel[]> GetDiagnosticSettingsAsync(OrganizationO365Settings o365Settings, string workspaceId)
    {
        var response = await SendPostRequestAsync<DiagnosticSettingsModel[], object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetDiagnosticSettings"), new { o365Settings, workspaceId });
        if (!response.IsSuccess)
        {
            throw response.GetException();
        }

        return response.Data;
    }
}
