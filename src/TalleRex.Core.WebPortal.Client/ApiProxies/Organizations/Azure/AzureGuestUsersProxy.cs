/*
 * Client-side wrapper that turns each guest-user operation of the controller interface into an
 * HTTP POST to a fixed relative route under Organizations/Azure/AzureGuestUsers, sending the
 * arguments as the request body and returning whatever the base class's Post or PostNullable
 * yields. Every operation has two overloads that hit the same route with the same payload. The
 * longer overload also forwards an optional cancellation token and timeout. No state is kept here:
 * the HTTP client factory and navigation manager go straight to the base class, and this class
 * imposes no call order.
 */
using TalleRex.Core.WebPortal.Controllers.Organizations.Azure;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.EnterpriseStorage;
using TalleRex.Core.WebPortal.Dto.Organizations.Azure.GuestUsers;
using TalleRex.Core.WebPortal.Dto.Shared;

using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Organizations.Azure;

/// <summary>
/// The class implements the same interface that ProxyBase is generic over, so the compiler demands
/// a client method for each controller member. The route strings, though, are plain literals, so
/// renaming a controller action or route needs a matching edit here that no compiler check will
/// catch.
/// </summary>
public class AzureGuestUsersProxy(
    IHttpClientFactory httpClientFactory,
    Microsoft.AspNetCore.Components.NavigationManager navigationManager)
    : ProxyBase<IAzureGuestUsersController>(httpClientFactory, navigationManager),
    IAzureGuestUsersController
{
    /// <summary>
    /// The filter is posted as the body itself rather than wrapped in an object, so its own
    /// properties form the payload.
    /// </summary>
    public async Task<TablePagedDataUi<GuestUserUi>> GetGuestUsersPaged(GuestUsersTablePagedFilter filter)
        => await Post<TablePagedDataUi<GuestUserUi>>("Organizations/Azure/AzureGuestUsers/GetGuestUsersPaged", filter);

    /// <summary>
    /// Same route and body as the overload above. The token and timeout are nullable and are
    /// forwarded as given, so null leaves their handling to the base class's Post.
    /// </summary>
    public async Task<TablePagedDataUi<GuestUserUi>> GetGuestUsersPaged(GuestUsersTablePagedFilter filter, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<TablePagedDataUi<GuestUserUi>>("Organizations/Azure/AzureGuestUsers/GetGuestUsersPaged", filter, cancellationToken, timeout);

    public async Task InviteGuestUser(int orgItemId, InviteGuestUserUi guestUser)
    {
        // Anonymous object members take their names from the variables, so this body has the
        // fields orgItemId and guestUser. Renaming a parameter renames the field the server has to
        // bind.
        await Post("Organizations/Azure/AzureGuestUsers/InviteGuestUser", new { orgItemId, guestUser });
    }

    public async Task InviteGuestUser(int orgItemId, InviteGuestUserUi guestUser, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/Azure/AzureGuestUsers/InviteGuestUser", new { orgItemId, guestUser }, cancellationToken, timeout);
    }

    /// <summary>
    /// This fetch is a POST like every other call here, carrying the organization item id and the
    /// guest's object id in the body.
    /// </summary>
    public async Task<EditGuestUserUi> GetGuestUser(int orgItemId, Guid objectId)
        => await Post<EditGuestUserUi>("Organizations/Azure/AzureGuestUsers/GetGuestUser", new { orgItemId, objectId });

    public async Task<EditGuestUserUi> GetGuestUser(int orgItemId, Guid objectId, System.Nullable<System.Threading.CancellationToken> cancellationToken, System.Nullable<TimeSpan> timeout)
        => await Post<EditGuestUserUi>("Organizations/Azure/AzureGuestUsers/GetGuestUser", new { orgItemId, objectId }, cancellationToken, timeout);

    /// <summary>
    /// expirationTimeInDays is passed through as given, with no range check on this side, so zero
    /// or negative values reach the server unchanged.
    /// </summary>
    public async Task UpdateGuestUserExpirationTime(int orgItemId, Guid objectId, int expirationTimeInDays)
    {
        await Post("Organizations/Azure/AzureGuestUsers/UpdateGuestUserExpirationTime", new { orgItemId, objectId, expirationTimeInDays });
    }

    public async Task UpdateGuestUserExpirationTime(int orgItemId, Guid objectId, int expirationTimeInDays, System.Nullable<CancellationToken> cancellationToken, System.Nullable<TimeSpan> timeout)
    {
        await Post("Organizations/Azure/AzureGuestUsers/UpdateGuestUserExpirationTime", new { orgItemId, objectId, expirationTimeInDays }, cancellationToken, timeout);
    }

    /// <summary>
    /// Both the user principal name and the object id are sent. The proxy does not check that they
    /// refer to the same guest.
    /// </summary>
    public async Task RemoveGuestUser(int orgItemId, string userPrincipalName, Guid objectId)
    {
        await Post("Organizations/Azure/AzureGuestUsers/RemoveGuestUser", new { orgItemId, userPrincipalName, objectId });
    }

    public async Task RemoveGuestUser(int orgItemId, string userPrincipalName, Guid objectId, System.Nullable<CancellationToken> cancellationToken, System.Nullable<TimeSpan> timeout)
    {
        await Post("Organizations/Azure/AzureGuestUsers/RemoveGuestUser", new { orgItemId, userPrincipalName, objectId }, cancellationToken, timeout);
    }

    /// <summary>
    /// Unlike the other calls, the bare int is posted as the body rather than an object, so the
    /// server receives a single number instead of a named orgItemId field.
    /// </summary>
    public async Task<string> GetGuestUsersRedirectPage(int orgItemId)
        => await Post<string>("Organizations/Azure/AzureGuestUsers/GetGuestUsersRedirectPage", orgItemId);

    public async Task<string> GetGuestUsersRedirectPage(int orgItemId, System.Nullable<CancellationToken> cancellationToken, System.Nullable<TimeSpan> timeout)
        => await Post<string>("Organizations/Azure/AzureGuestUsers/GetGuestUsersRedirectPage", orgItemId, cancellationToken, timeout);

    /// <summary>
    /// This payload names its id field itemId and carries objectId as a string, unlike the
    /// orgItemId and Guid used elsewhere. Keep these names and types in step with the server-side
    /// binding.
    /// </summary>
    public async Task SetGuestUserDisplayName(int itemId, string objectId, string displayName)
    {
        await Post("Organizations/Azure/AzureGuestUsers/SetGuestUserDisplayName", new { itemId, objectId, displayName });
    }

    public async Task SetGuestUserDisplayName(int itemId, string objectId, string displayName, System.Nullable<CancellationToken> cancellationToken, System.Nullable<TimeSpan> timeout)
    {
        await Post("Organizations/Azure/AzureGuestUsers/SetGuestUserDisplayName", new { itemId, objectId, displayName }, cancellationToken, timeout);
    }

    /// <summary>
    /// A single route serves both directions, chosen by the disable flag sent in the body alongside
    /// both identifiers.
    /// </summary>
    public async Task SetGuestUserState(int orgItemId, string userPrincipalName, Guid objectId, bool disable)
    {
        await Post("Organizations/Azure/AzureGuestUsers/SetGuestUserState", new { orgItemId, userPrincipalName, objectId, disable });
    }

    public async Task SetGuestUserState(int orgItemId, string userPrincipalName, Guid objectId, bool disable, System.Nullable<CancellationToken> cancellationToken, System.Nullable<TimeSpan> timeout)
    {
        await Post("Organizations/Azure/AzureGuestUsers/SetGuestUserState", new { orgItemId, userPrincipalName, objectId, disable }, cancellationToken, timeout);
    }

    /// <summary>
    /// The bulk calls go through PostNullable rather than Post and return one BulkResult array for
    /// the whole selection. Whole GuestUserUi objects are sent, not just their ids, so the body
    /// grows with the size of the selection.
    /// </summary>
    public async Task<BulkResult[]> DeleteGuestUsers(GuestUserUi[] selectedUsers, int orgItemId)
        => await PostNullable<BulkResult[]>("Organizations/Azure/AzureGuestUsers/DeleteGuestUsers", new { selectedUsers, orgItemId });

    public async Task<BulkResult[]> DeleteGuestUsers(GuestUserUi[] selectedUsers, int orgItemId, System.Nullable<CancellationToken> cancellationToken, System.Nullable<TimeSpan> timeout)
        => await PostNullable<BulkResult[]>("Organizations/Azure/AzureGuestUsers/DeleteGuestUsers", new { selectedUsers, orgItemId }, cancellationToken, timeout);

    /// <summary>
    /// Same body shape as DeleteGuestUsers, sent to its own route.
    /// </summary>
    public async Task<BulkResult[]> DisableGuestUsers(GuestUserUi[] selectedUsers, int orgItemId)
        => await PostNullable<BulkResult[]>("Organizations/Azure/AzureGuestUsers/DisableGuestUsers", new { selectedUsers, orgItemId });

    public async Task<BulkResult[]> DisableGuestUsers(GuestUserUi[] selectedUsers, int orgItemId, System.Nullable<CancellationToken> cancellationToken, System.Nullable<TimeSpan> timeout)
        => await PostNullable<BulkResult[]>("Organizations/Azure/AzureGuestUsers/DisableGuestUsers", new { selectedUsers, orgItemId }, cancellationToken, timeout);

    /// <summary>
    /// Same body shape as DeleteGuestUsers and DisableGuestUsers. Only the route literal differs.
    /// </summary>
    public async Task<BulkResult[]> EnableGuestUsers(GuestUserUi[] selectedUsers, int orgItemId)
        => await PostNullable<BulkResult[]>("Organizations/Azure/AzureGuestUsers/EnableGuestUsers", new { selectedUsers, orgItemId });

    public async Task<BulkResult[]> EnableGuestUsers(GuestUserUi[] selectedUsers, int orgItemId, System.Nullable<CancellationToken> cancellationToken, System.Nullable<TimeSpan> timeout)
        => await PostNullable<BulkResult[]>("Organizations/Azure/AzureGuestUsers/EnableGuestUsers", new { selectedUsers, orgItemId }, cancellationToken, timeout);

    /// <summary>
    /// packageId travels with orgItemId in each report call, so the schedule read here and the one
    /// saved below are addressed by the same pair of ids.
    /// </summary>
    public async Task<ReportScheduleModel> GetGuestUsersReportScheduleTask(int orgItemId, int packageId)
        => await Post<ReportScheduleModel>("Organizations/Azure/AzureGuestUsers/GetGuestUsersReportScheduleTask", new { orgItemId, packageId });

    public async Task<ReportScheduleModel> GetGuestUsersReportScheduleTask(int orgItemId, int packageId, System.Nullable<System.Threading.CancellationToken> cancellationToken, System.Nullable<TimeSpan> timeout)
        => await Post<ReportScheduleModel>("Organizations/Azure/AzureGuestUsers/GetGuestUsersReportScheduleTask", new { orgItemId, packageId }, cancellationToken, timeout);

    /// <summary>
    /// The model goes whole inside the wrapper under the field name model, next to both ids.
    /// </summary>
    public async Task SendGuestUsersReport(int orgItemId, int packageId, ReportScheduleModel model)
    {
        await Post("Organizations/Azure/AzureGuestUsers/SendGuestUsersReport", new { orgItemId, packageId, model });
    }

    public async Task SendGuestUsersReport(int orgItemId, int packageId, ReportScheduleModel model, System.Nullable<CancellationToken> cancellationToken, System.Nullable<TimeSpan> timeout)
    {
        await Post("Organizations/Azure/AzureGuestUsers/SendGuestUsersReport", new { orgItemId, packageId, model }, cancellationToken, timeout);
    }

    /// <summary>
    /// The payload shape is identical to SendGuestUsersReport, so the route literal alone separates
    /// the two server actions.
    /// </summary>
    public async Task SaveScheduleGuestUsersReport(int orgItemId, int packageId, ReportScheduleModel model)
    {
        await Post("Organizations/Azure/AzureGuestUsers/SaveScheduleGuestUsersReport", new { orgItemId, packageId, model });
    }

    public async Task SaveScheduleGuestUsersReport(int orgItemId, int packageId, ReportScheduleModel model, System.Nullable<CancellationToken> cancellationToken, System.Nullable<TimeSpan> timeout)
    {
        await Post("Organizations/Azure/AzureGuestUsers/SaveScheduleGuestUsersReport", new { orgItemId, packageId, model }, cancellationToken, timeout);
    }
}
