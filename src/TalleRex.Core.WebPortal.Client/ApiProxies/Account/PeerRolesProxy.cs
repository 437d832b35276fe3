/*
 * Exposes the peer-role operations of IPeerRolesController on the client by turning each call into
 * an HTTP POST through the Post helpers of ProxyBase. Every method builds its route by appending
 * its own name to ControllerPath, sends its arguments as the request body, and awaits the typed
 * result (or no value for Task-returning methods). Each operation comes in two overloads that hit
 * the same route, and the longer one also forwards an optional cancellation token and timeout.
 */
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Dto.Users;
using Microsoft.AspNetCore.Components;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Account;

/// <summary>
/// The class implements the same interface it gives ProxyBase as its type argument, so code written
/// against IPeerRolesController can be handed this proxy; both constructor services go straight to
/// the base class.
/// </summary>
public class PeerRolesProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager) 
    : ProxyBase<IPeerRolesController>(httpClientFactory, navigationManager), IPeerRolesController
{
    /// <summary>
    /// The trailing slash matters because route names are concatenated directly, so GetPeerRoles
    /// becomes Account/PeerRoles/GetPeerRoles; the path has no leading slash or host.
    /// </summary>
    private const string ControllerPath = "Account/PeerRoles/";

    public async Task<PeerRoleRow[]> GetPeerRoles(int userId)
    {
        // A lone argument is posted as the body itself, here the bare integer userId, not wrapped
        // in an object.
        return await Post<PeerRoleRow[]>(ControllerPath + nameof(GetPeerRoles), userId);
    }

    /// <summary>
    /// This uses the same route as the short overload because nameof ignores the parameter list;
    /// the token and timeout are passed to Post unchanged, and either may be null.
    /// </summary>
    public async Task<PeerRoleRow[]> GetPeerRoles(int userId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<PeerRoleRow[]>(ControllerPath + nameof(GetPeerRoles), userId, cancellationToken, timeout);
    }

    public async Task<PeerRoleTinyUi[]> GetPeerRolesForPeerForm(int userId)
    {
        return await Post<PeerRoleTinyUi[]>(ControllerPath + nameof(GetPeerRolesForPeerForm), userId);
    }

    public async Task<PeerRoleTinyUi[]> GetPeerRolesForPeerForm(int userId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<PeerRoleTinyUi[]>(ControllerPath + nameof(GetPeerRolesForPeerForm), userId, cancellationToken, timeout);
    }

    /// <summary>
    /// Callers that omit orgItemId send 0 in the payload; the overload that takes a token has no
    /// default, so orgItemId must be given there.
    /// </summary>
    public async Task<PeerRoleTinyUi[]> GetPeerRolesForActiveUserPeerForm(int userId, int orgItemId = 0)
    {
        // The anonymous object's property names come from the parameter names, so renaming userId
        // or orgItemId here changes the field names the server receives.
        return await Post<PeerRoleTinyUi[]>(ControllerPath + nameof(GetPeerRolesForActiveUserPeerForm), new { userId, orgItemId });
    }

    public async Task<PeerRoleTinyUi[]> GetPeerRolesForActiveUserPeerForm(int userId, int orgItemId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<PeerRoleTinyUi[]>(ControllerPath + nameof(GetPeerRolesForActiveUserPeerForm), new { userId, orgItemId }, cancellationToken, timeout);
    }

    public async Task<PeerRoleRow> GetPeerRoleById(int peerRoleId, int userId)
    {
        // For example, GetPeerRoleById(5, 12) posts { peerRoleId = 5, userId = 12 } to
        // Account/PeerRoles/GetPeerRoleById and returns the reply as one PeerRoleRow.
        return await Post<PeerRoleRow>(ControllerPath + nameof(GetPeerRoleById), new { peerRoleId, userId });
    }

    public async Task<PeerRoleRow> GetPeerRoleById(int peerRoleId, int userId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<PeerRoleRow>(ControllerPath + nameof(GetPeerRoleById), new { peerRoleId, userId }, cancellationToken, timeout);
    }

    public async Task SetInheritance(int userId, Dictionary<int, bool> objects)
    {
        // The dictionary is sent as the objects field alongside userId, with each int key paired
        // with its bool flag; an empty dictionary is still posted.
        await Post(ControllerPath + nameof(SetInheritance), new { userId, objects });
    }

    public async Task SetInheritance(int userId, Dictionary<int, bool> objects, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post(ControllerPath + nameof(SetInheritance), new { userId, objects }, cancellationToken, timeout);
    }

    public async Task Copy(int peerRoleId, int ownerId)
    {
        await Post(ControllerPath + nameof(Copy), new { peerRoleId, ownerId });
    }

    public async Task Copy(int peerRoleId, int ownerId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post(ControllerPath + nameof(Copy), new { peerRoleId, ownerId }, cancellationToken, timeout);
    }

    public async Task<List<PeerRoleModuleGroup>> GetModuleGroupsList(int userId)
    {
        return await Post<List<PeerRoleModuleGroup>>(ControllerPath + nameof(GetModuleGroupsList), userId);
    }

    public async Task<List<PeerRoleModuleGroup>> GetModuleGroupsList(int userId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<List<PeerRoleModuleGroup>>(ControllerPath + nameof(GetModuleGroupsList), userId, cancellationToken, timeout);
    }

    public async Task DeletePeerRole(int peerRoleId)
    {
        // This uses the non-generic Post because no result is read back; completion of the awaited
        // task is all the caller gets.
        await Post(ControllerPath + nameof(DeletePeerRole), peerRoleId);
    }

    public async Task DeletePeerRole(int peerRoleId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post(ControllerPath + nameof(DeletePeerRole), peerRoleId, cancellationToken, timeout);
    }

    public async Task<PeerRoleModuleUi[]> GetPeerRoleModules(int peerRoleId)
    {
        return await Post<PeerRoleModuleUi[]>(ControllerPath + nameof(GetPeerRoleModules), peerRoleId);
    }

    public async Task<PeerRoleModuleUi[]> GetPeerRoleModules(int peerRoleId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<PeerRoleModuleUi[]>(ControllerPath + nameof(GetPeerRoleModules), peerRoleId, cancellationToken, timeout);
    }

    public async Task AddPeerRole(PeerRoleUi role)
    {
        // The PeerRoleUi is posted as the whole body, so its own properties become the request
        // fields; AddPeerRole and UpdatePeerRole send the same type to different routes.
        await Post(ControllerPath + nameof(AddPeerRole), role);
    }

    public async Task AddPeerRole(PeerRoleUi role, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post(ControllerPath + nameof(AddPeerRole), role, cancellationToken, timeout);
    }

    public async Task UpdatePeerRole(PeerRoleUi role)
    {
        await Post(ControllerPath + nameof(UpdatePeerRole), role);
    }

    public async Task UpdatePeerRole(PeerRoleUi role, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post(ControllerPath + nameof(UpdatePeerRole), role, cancellationToken, timeout);
    }
}
