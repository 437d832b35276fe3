/*
 * Client-side implementation of IActiveUsersResetPasswordController: each method calls the
 * inherited Post helper with a fixed route path and a body, and returns what Post yields.
 * GetUserResetPasswordRequestModel returns the same model type that UserResetPasswordRequest
 * sends, so a caller can fetch, edit and submit one object, though nothing here enforces that
 * order.
 */
using System.Net.Http.Json;
using System.Text.Json;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Shared.Exceptions;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
using Microsoft.AspNetCore.Components;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Organizations.Organization.ActiveUsers;

public class ActiveUsersResetPasswordProxy : ProxyBase<IActiveUsersResetPasswordController>, IActiveUsersResetPasswordController
{
    /// <summary>
    /// Keeps no state of its own; both dependencies go straight to ProxyBase.
    /// </summary>
    public ActiveUsersResetPasswordProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager) : base(httpClientFactory, navigationManager)
    {
    }

    /// <summary>
    /// Both ids travel as properties of one anonymous object, so the names orgItemId and accountId,
    /// not argument order, identify them in the body.
    /// </summary>
    public async Task<ActiveUserResetPasswordRequestModel> GetUserResetPasswordRequestModel(int orgItemId, int accountId)
    {
        return await Post<ActiveUserResetPasswordRequestModel>("Organizations/Organization/ActiveUsers/ActiveUsersResetPassword/GetUserResetPasswordRequestModel", new { orgItemId = orgItemId, accountId = accountId });
    }

    public async Task<ActiveUserResetPasswordRequestModel> GetUserResetPasswordRequestModel(int orgItemId, int accountId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<ActiveUserResetPasswordRequestModel>("Organizations/Organization/ActiveUsers/ActiveUsersResetPassword/GetUserResetPasswordRequestModel", new { orgItemId = orgItemId, accountId = accountId }, cancellationToken, timeout);
    }

    /// <summary>
    /// The caller's model is the body itself, not wrapped, and the Post call without a type
    /// argument gives no result.
    /// </summary>
    public async Task UserResetPasswordRequest(ActiveUserResetPasswordRequestModel model)
    {
        await Post("Organizations/Organization/ActiveUsers/ActiveUsersResetPassword/UserResetPasswordRequest", model);
    }

    public async Task UserResetPasswordRequest(ActiveUserResetPasswordRequestModel model, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/Organization/ActiveUsers/ActiveUsersResetPassword/UserResetPasswordRequest", model, cancellationToken, timeout);
    }
}
