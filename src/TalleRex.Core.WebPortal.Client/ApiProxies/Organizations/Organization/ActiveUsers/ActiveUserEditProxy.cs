/*
 * Client-side implementation of IActiveUserEditController that turns each controller call into an
 * HTTP POST through the helpers inherited from ProxyBase. Each method builds its route by
 * appending its own name, taken with nameof, to BasePath. It then sends its arguments as an
 * anonymous object, or sends a single model or int directly, and returns the task from Post,
 * Post<T> or PostNullable<T> untouched. Every operation comes as a pair: a short overload, and one
 * that also passes a nullable CancellationToken and a TimeSpan timeout to the same helper. The
 * class holds no state of its own beyond the constructor arguments it hands to ProxyBase.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Dto.Users;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Organizations.Organization.ActiveUsers;

/// <summary>
/// Both constructor arguments go straight to ProxyBase, and the class also implements the
/// controller interface, so it can stand wherever an IActiveUserEditController is expected.
/// </summary>
public class ActiveUserEditProxy(
    IHttpClientFactory httpClientFactory,
    NavigationManager navigationManager) : ProxyBase<IActiveUserEditController>(httpClientFactory, navigationManager), IActiveUserEditController
{
    /// <summary>
    /// Route prefix shared by every call. It ends with a slash, so appending a method name gives a
    /// path such as Organizations/Organization/ActiveUsers/ActiveUserEdit/GetActiveUser, and
    /// changing it moves every endpoint at once.
    /// </summary>
    private const string BasePath = "Organizations/Organization/ActiveUsers/ActiveUserEdit/";

    public Task<string> GetActiveUserDisplayName(int orgItemId, int accountId)
    {
        // The route segment comes from nameof, so renaming this method, or any other here, also
        // changes the URL it posts to. The anonymous object's property names come from the
        // parameter names, so renaming a parameter changes the shape of the body too.
        return Post<string>(BasePath + nameof(GetActiveUserDisplayName), new
        {
            orgItemId,
            accountId,
        });
    }

    /// <summary>
    /// Sends the same route and body as the overload above and only adds the cancellation token and
    /// timeout. How null values for these are treated is decided inside Post, not here.
    /// </summary>
    public Task<string> GetActiveUserDisplayName(int orgItemId, int accountId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return Post<string>(BasePath + nameof(GetActiveUserDisplayName), new
        {
            orgItemId,
            accountId,
        }, cancellationToken, timeout);
    }

    public Task<OrgUserEditModel> GetActiveUser(int orgItemId, int accountId, int packageId)
    {
        // All three identifiers travel together in one body. Each pair of overloads must keep
        // building the same anonymous object so that both variants send an identical payload.
        return Post<OrgUserEditModel>(BasePath + nameof(GetActiveUser), new
        {
            orgItemId,
            accountId,
            packageId,
        });
    }

    public Task<OrgUserEditModel> GetActiveUser(int orgItemId, int accountId, int packageId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return Post<OrgUserEditModel>(BasePath + nameof(GetActiveUser), new
        {
            orgItemId,
            accountId,
            packageId,
        }, cancellationToken, timeout);
    }

    public Task<bool> ExternalEmailAddressEnabled(int orgItemId, int accountId, bool isO365Account, ExchangeAccountType accountType)
    {
        // The ExchangeAccountType enum value goes in the body beside the flag, in whatever form
        // Post's serializer writes enums.
        return Post<bool>(BasePath + nameof(ExternalEmailAddressEnabled), new
        {
            orgItemId,
            accountId,
            isO365Account,
            accountType,
        });
    }

    public Task<bool> ExternalEmailAddressEnabled(int orgItemId, int accountId, bool isO365Account, ExchangeAccountType accountType, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return Post<bool>(BasePath + nameof(ExternalEmailAddressEnabled), new
        {
            orgItemId,
            accountId,
            isO365Account,
            accountType,
        }, cancellationToken, timeout);
    }

    /// <summary>
    /// Returns an OrgUserDetailModel rather than the OrgUserEditModel used by most other calls in
    /// this class.
    /// </summary>
    public Task<OrgUserDetailModel> ApplyLocation(int orgItemId, int locationId)
    {
        return Post<OrgUserDetailModel>(BasePath + nameof(ApplyLocation), new
        {
            orgItemId,
            locationId,
        });
    }

    public Task<OrgUserDetailModel> ApplyLocation(int orgItemId, int locationId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return Post<OrgUserDetailModel>(BasePath + nameof(ApplyLocation), new
        {
            orgItemId,
            locationId,
        }, cancellationToken, timeout);
    }

    public Task<string> RenewPasswordForUser(int accountId, int orgItemId, int packageId)
    {
        // Here accountId comes first in the parameter list, unlike most methods in this class. The
        // body carries named properties, so that order does not need to match the other calls.
        return Post<string>(BasePath + nameof(RenewPasswordForUser), new
        {
            accountId,
            orgItemId,
            packageId,
        });
    }

    public Task<string> RenewPasswordForUser(int accountId, int orgItemId, int packageId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return Post<string>(BasePath + nameof(RenewPasswordForUser), new
        {
            accountId,
            orgItemId,
            packageId,
        }, cancellationToken, timeout);
    }

    public Task<OrgUserPasswordChangeResult> SetUserPassword(OrgUserPasswordChangeModel model)
    {
        // The model is posted as the whole request body rather than being wrapped, so the model's
        // own property names form the payload.
        return Post<OrgUserPasswordChangeResult>(BasePath + nameof(SetUserPassword), model);
    }

    public Task<OrgUserPasswordChangeResult> SetUserPassword(OrgUserPasswordChangeModel model, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return Post<OrgUserPasswordChangeResult>(BasePath + nameof(SetUserPassword), model, cancellationToken, timeout);
    }

    public Task<OrgUserEditModel> CancelPasswordRequestReminder(int accountId, OrgUserEditModel user)
    {
        // The edit model is nested under the property name user, next to accountId. The method
        // returns the OrgUserEditModel that Post<T> produces from the response.
        return Post<OrgUserEditModel>(BasePath + nameof(CancelPasswordRequestReminder), new
        {
            accountId,
            user,
        });
    }

    public Task<OrgUserEditModel> CancelPasswordRequestReminder(int accountId, OrgUserEditModel user, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return Post<OrgUserEditModel>(BasePath + nameof(CancelPasswordRequestReminder), new
        {
            accountId,
            user,
        }, cancellationToken, timeout);
    }

    public Task<OrgUserEditModel> SetUserPrincipalName(int orgItemId, int accountId, OrgUserEditModel userEditModel)
    {
        // The model is nested here under the property name userEditModel, not posted as the whole
        // body as in SaveSettings. Renaming the parameter therefore changes the key the server
        // receives.
        return Post<OrgUserEditModel>(BasePath + nameof(SetUserPrincipalName), new
        {
            orgItemId,
            accountId,
            userEditModel,
        });
    }

    public Task<OrgUserEditModel> SetUserPrincipalName(int orgItemId, int accountId, OrgUserEditModel userEditModel, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return Post<OrgUserEditModel>(BasePath + nameof(SetUserPrincipalName), new
        {
            orgItemId,
            accountId,
            userEditModel,
        }, cancellationToken, timeout);
    }

    public Task<OrgUserEditModel> SaveSettings(OrgUserEditModel model)
    {
        // Posts the model itself as the body and returns the model that Post<T> yields from the
        // response.
        return Post<OrgUserEditModel>(BasePath + nameof(SaveSettings), model);
    }

    public Task<OrgUserEditModel> SaveSettings(OrgUserEditModel model, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return Post<OrgUserEditModel>(BasePath + nameof(SaveSettings), model, cancellationToken, timeout);
    }

    public Task<AuthOtpSetupUi?> GetAuthOtpSetup(int orgItemId, int accountId)
    {
        // PostNullable is used instead of Post because the declared result, AuthOtpSetupUi?, may
        // be null.
        return PostNullable<AuthOtpSetupUi>(BasePath + nameof(GetAuthOtpSetup), new
        {
            orgItemId,
            accountId,
        });
    }

    public Task<AuthOtpSetupUi?> GetAuthOtpSetup(int orgItemId, int accountId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return PostNullable<AuthOtpSetupUi>(BasePath + nameof(GetAuthOtpSetup), new
        {
            orgItemId,
            accountId,
        }, cancellationToken, timeout);
    }

    public Task<bool> SetAuthOtpSetup(int orgItemId, int accountId, string? secret, int? confirmCode)
    {
        // secret and confirmCode are nullable, but they are always properties of the anonymous
        // object. Whether null values are written to the body depends on the serializer that Post
        // uses.
        return Post<bool>(BasePath + nameof(SetAuthOtpSetup), new
        {
            orgItemId,
            accountId,
            secret,
            confirmCode,
        });
    }

    public Task<bool> SetAuthOtpSetup(int orgItemId, int accountId, string? secret, int? confirmCode, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return Post<bool>(BasePath + nameof(SetAuthOtpSetup), new
        {
            orgItemId,
            accountId,
            secret,
            confirmCode,
        }, cancellationToken, timeout);
    }

    public Task ResetAuthOtpSetup(int orgItemId, int accountId)
    {
        // The untyped Post returns a plain Task, so callers learn only whether the request
        // completed or failed, with no result value.
        return Post(BasePath + nameof(ResetAuthOtpSetup), new
        {
            orgItemId,
            accountId,
        });
    }

    public Task ResetAuthOtpSetup(int orgItemId, int accountId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return Post(BasePath + nameof(ResetAuthOtpSetup), new
        {
            orgItemId,
            accountId,
        }, cancellationToken, timeout);
    }

    public Task<bool> HasAuthOtp(int orgItemId, int accountId)
    {
        return Post<bool>(BasePath + nameof(HasAuthOtp), new
        {
            orgItemId,
            accountId,
        });
    }

    public Task<bool> HasAuthOtp(int orgItemId, int accountId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return Post<bool>(BasePath + nameof(HasAuthOtp), new
        {
            orgItemId,
            accountId,
        }, cancellationToken, timeout);
    }

    public Task RevokeUserSessions(int orgItemId, int accountId)
    {
        // Follows the same pattern as ResetAuthOtpSetup: it sends only the two identifiers and
        // reads no result.
        return Post(BasePath + nameof(RevokeUserSessions), new
        {
            orgItemId,
            accountId,
        });
    }

    public Task RevokeUserSessions(int orgItemId, int accountId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return Post(BasePath + nameof(RevokeUserSessions), new
        {
            orgItemId,
            accountId,
        }, cancellationToken, timeout);
    }

    public Task RemoveUserMobileDevices(int orgItemId, int accountId)
    {
        // Posts the two identifiers and returns no value. Any failure surfaces only through the
        // returned Task.
        return Post(BasePath + nameof(RemoveUserMobileDevices), new
        {
            orgItemId,
            accountId,
        });
    }

    public Task RemoveUserMobileDevices(int orgItemId, int accountId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return Post(BasePath + nameof(RemoveUserMobileDevices), new
        {
            orgItemId,
            accountId,
        }, cancellationToken, timeout);
    }

    public Task RemoveUserFromAllGroups(int orgItemId, int accountId)
    {
        // Posts the two identifiers and returns no value, in the same way as the two calls above.
        return Post(BasePath + nameof(RemoveUserFromAllGroups), new
        {
            orgItemId,
            accountId,
        });
    }

    public Task RemoveUserFromAllGroups(int orgItemId, int accountId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return Post(BasePath + nameof(RemoveUserFromAllGroups), new
        {
            orgItemId,
            accountId,
        }, cancellationToken, timeout);
    }

    public Task<bool?> IsAuthenticatorAvailable(int orgItemId, int accountId)
    {
        // The type argument is itself bool?, so PostNullable<bool?> yields Task<bool?>. A null
        // result is kept distinct from false rather than being turned into it.
        return PostNullable<bool?>(BasePath + nameof(IsAuthenticatorAvailable), new
        {
            orgItemId,
            accountId,
        });
    }

    public Task<bool?> IsAuthenticatorAvailable(int orgItemId, int accountId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return PostNullable<bool?>(BasePath + nameof(IsAuthenticatorAvailable), new
        {
            orgItemId,
            accountId,
        }, cancellationToken, timeout);
    }

    public Task<bool> BeginTwoWayAuthentication(int orgItemId, int accountId)
    {
        // Unlike IsAuthenticatorAvailable, this call uses the non-nullable Post<bool>, so its
        // declared result is a plain bool.
        return Post<bool>(BasePath + nameof(BeginTwoWayAuthentication), new
        {
            orgItemId,
            accountId,
        });
    }

    public Task<bool> BeginTwoWayAuthentication(int orgItemId, int accountId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return Post<bool>(BasePath + nameof(BeginTwoWayAuthentication), new
        {
            orgItemId,
            accountId,
        }, cancellationToken, timeout);
    }

    public Task<ActiveUsersVerificationResultUi> LastVerificationSecondsAgo(int orgItemId, int accountId)
    {
        // The result is an ActiveUsersVerificationResultUi object, not a bare number.
        return Post<ActiveUsersVerificationResultUi>(BasePath + nameof(LastVerificationSecondsAgo), new
        {
            orgItemId,
            accountId,
        });
    }

    public Task<ActiveUsersVerificationResultUi> LastVerificationSecondsAgo(int orgItemId, int accountId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return Post<ActiveUsersVerificationResultUi>(BasePath + nameof(LastVerificationSecondsAgo), new
        {
            orgItemId,
            accountId,
        }, cancellationToken, timeout);
    }

    public Task<ActiveUsersVerificationResultUi[]> LastVerificationSecondsAgoBatch(int orgItemId, int[] accountIds)
    {
        // Batch form of the call above: one request covers many account IDs under a single
        // orgItemId and returns an array. accountIds is not checked here, so an empty or null
        // array is handed to Post as it stands.
        return Post<ActiveUsersVerificationResultUi[]>(BasePath + nameof(LastVerificationSecondsAgoBatch), new
        {
            orgItemId,
            accountIds,
        });
    }

    public Task<ActiveUsersVerificationResultUi[]> LastVerificationSecondsAgoBatch(int orgItemId, int[] accountIds, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return Post<ActiveUsersVerificationResultUi[]>(BasePath + nameof(LastVerificationSecondsAgoBatch), new
        {
            orgItemId,
            accountIds,
        }, cancellationToken, timeout);
    }

    public Task<int> ScheduleOrgUserDeferredOnOff(int orgItemId, int accountId, DateTime scheduleDate, bool activate)
    {
        // scheduleDate is sent with no conversion here, so its DateTimeKind is whatever the caller
        // supplied. The int result is returned exactly as Post<int> produces it.
        return Post<int>(BasePath + nameof(ScheduleOrgUserDeferredOnOff), new
        {
            orgItemId,
            accountId,
            scheduleDate,
            activate,
        });
    }

    public Task<int> ScheduleOrgUserDeferredOnOff(int orgItemId, int accountId, DateTime scheduleDate, bool activate, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return Post<int>(BasePath + nameof(ScheduleOrgUserDeferredOnOff), new
        {
            orgItemId,
            accountId,
            scheduleDate,
            activate,
        }, cancellationToken, timeout);
    }

    public Task CancelScheduledOrgUserDeferredOnOff(int accountId)
    {
        // Unlike most methods here, the bare accountId is posted as the body rather than an object
        // with named properties, so the endpoint receives a single integer.
        return Post(BasePath + nameof(CancelScheduledOrgUserDeferredOnOff), accountId);
    }

    public Task CancelScheduledOrgUserDeferredOnOff(int accountId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return Post(BasePath + nameof(CancelScheduledOrgUserDeferredOnOff), accountId, cancellationToken, timeout);
    }

    public Task<OrganizationUserUi[]> GetMigrationDestinationUsers(int orgItemId)
    {
        // Also posts a single int, orgItemId, as the whole body. The result is an array of
        // OrganizationUserUi.
        return Post<OrganizationUserUi[]>(BasePath + nameof(GetMigrationDestinationUsers), orgItemId);
    }

    public Task<OrganizationUserUi[]> GetMigrationDestinationUsers(int orgItemId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return Post<OrganizationUserUi[]>(BasePath + nameof(GetMigrationDestinationUsers), orgItemId, cancellationToken, timeout);
    }
}
