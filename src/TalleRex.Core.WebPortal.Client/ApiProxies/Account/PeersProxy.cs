/*
 * Client-side implementation of IPeersController that maps every peer operation onto a POST to
 * Account/Peers/ followed by the method name, through ProxyBase. Single arguments such as peerId
 * or userName are posted bare. Multi-argument calls are wrapped in anonymous objects whose field
 * names follow the parameters. Each operation has a short overload and one that forwards a
 * nullable cancellation token and timeout to the same route. Only the GetPamGroup overloads go
 * through PostNullable rather than Post.
 */
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.EntraRolesPim;
using TalleRex.Core.WebPortal.Dto.Passwords;
using TalleRex.Core.WebPortal.Dto.Users;
using Microsoft.AspNetCore.Components;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Account;

public class PeersProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager) : ProxyBase<IPeersController>(httpClientFactory, navigationManager), IPeersController
{
    private const string ControllerPath = "Account/Peers/";

    /// <summary>
    /// userId is nullable, so a null id is posted as a null field; addServerAdmin defaults to false
    /// only in this short overload.
    /// </summary>
    public async Task<PeerRow[]> GetPeersAll(int? userId, bool addServerAdmin = false)
    {
        // For example, GetPeersAll(7) posts { userId = 7, addServerAdmin = false } to
        // Account/Peers/GetPeersAll.
        return await Post<PeerRow[]>(ControllerPath + nameof(GetPeersAll), new { userId, addServerAdmin });
    }

    public async Task<PeerRow[]> GetPeersAll(int? userId, bool addServerAdmin, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<PeerRow[]>(ControllerPath + nameof(GetPeersAll), new { userId, addServerAdmin }, cancellationToken, timeout);
    }

    /// <summary>
    /// AddPeer posts the creation model as the body and returns the int the server replies with.
    /// </summary>
    public async Task<int> AddPeer(UserPeerCreationModel user)
    {
        return await Post<int>(ControllerPath + nameof(AddPeer), user);
    }

    public async Task<int> AddPeer(UserPeerCreationModel user, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<int>(ControllerPath + nameof(AddPeer), user, cancellationToken, timeout);
    }

    public async Task<PamService?> GetPamGroup(string domainName)
    {
        // Unlike the other reads, this goes through PostNullable, matching the nullable
        // PamService? return type; the domain name string is the bare body.
        return await PostNullable<PamService>(ControllerPath + nameof(GetPamGroup), domainName);
    }

    public async Task<PamService?> GetPamGroup(string domainName, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await PostNullable<PamService>(ControllerPath + nameof(GetPamGroup), domainName, cancellationToken, timeout);
    }

    public async Task<string?> GetPeerPamPimPermissions(int peerId)
    {
        // Here the nullable reference type is the type argument of Post itself, so Post is asked
        // to deserialize a string?.
        return await Post<string?>(ControllerPath + nameof(GetPeerPamPimPermissions), peerId);
    }

    public async Task<string?> GetPeerPamPimPermissions(int peerId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<string?>(ControllerPath + nameof(GetPeerPamPimPermissions), peerId, cancellationToken, timeout);
    }

    public async Task<PeerSelfAssessmentStatusUi[]> GetPeerSelfAssessmentStatuses(int userId)
    {
        return await Post<PeerSelfAssessmentStatusUi[]>(ControllerPath + nameof(GetPeerSelfAssessmentStatuses), userId);
    }

    public async Task<PeerSelfAssessmentStatusUi[]> GetPeerSelfAssessmentStatuses(int userId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<PeerSelfAssessmentStatusUi[]>(ControllerPath + nameof(GetPeerSelfAssessmentStatuses), userId, cancellationToken, timeout);
    }

    public async Task<UserPeerEditModel> GetPeerById(int peerId)
    {
        return await Post<UserPeerEditModel>(ControllerPath + nameof(GetPeerById), peerId);
    }

    public async Task<UserPeerEditModel> GetPeerById(int peerId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<UserPeerEditModel>(ControllerPath + nameof(GetPeerById), peerId, cancellationToken, timeout);
    }

    public async Task<bool> RunDeletePeerBackgroundTask(int peerId)
    {
        // The server's bool is returned as is; the proxy itself does nothing beyond the single
        // POST.
        return await Post<bool>(ControllerPath + nameof(RunDeletePeerBackgroundTask), peerId);
    }

    public async Task<bool> RunDeletePeerBackgroundTask(int peerId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<bool>(ControllerPath + nameof(RunDeletePeerBackgroundTask), peerId, cancellationToken, timeout);
    }

    public async Task<int> EditPeer(int peerId, UserPeerEditModel userPeer)
    {
        // peerId is sent beside the edit model as a separate field, so the body is { peerId,
        // userPeer } rather than the model alone, unlike AddPeer.
        return await Post<int>(ControllerPath + nameof(EditPeer), new { peerId, userPeer });
    }

    public async Task<int> EditPeer(int peerId, UserPeerEditModel userPeer, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<int>(ControllerPath + nameof(EditPeer), new { peerId, userPeer }, cancellationToken, timeout);
    }

    public async Task<int> ChangePassword(int peerId, string newUserPassword)
    {
        // The new password travels as the newUserPassword field beside peerId; the int reply is
        // returned unchanged.
        return await Post<int>(ControllerPath + nameof(ChangePassword), new { peerId, newUserPassword });
    }

    public async Task<int> ChangePassword(int peerId, string newUserPassword, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<int>(ControllerPath + nameof(ChangePassword), new { peerId, newUserPassword }, cancellationToken, timeout);
    }

    /// <summary>
    /// GetPeerResetPasswordRequestModel fetches the same model type that PeerResetPasswordRequest
    /// later posts back as its body.
    /// </summary>
    public async Task<PeerResetPasswordRequestModel> GetPeerResetPasswordRequestModel(int peerId)
    {
        return await Post<PeerResetPasswordRequestModel>(ControllerPath + nameof(GetPeerResetPasswordRequestModel), peerId);
    }

    public async Task<PeerResetPasswordRequestModel> GetPeerResetPasswordRequestModel(int peerId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<PeerResetPasswordRequestModel>(ControllerPath + nameof(GetPeerResetPasswordRequestModel), peerId, cancellationToken, timeout);
    }

    public async Task PeerResetPasswordRequest(PeerResetPasswordRequestModel model)
    {
        await Post(ControllerPath + nameof(PeerResetPasswordRequest), model);
    }

    public async Task PeerResetPasswordRequest(PeerResetPasswordRequestModel model, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post(ControllerPath + nameof(PeerResetPasswordRequest), model, cancellationToken, timeout);
    }

    public async Task ReinvitePeer(int peerId)
    {
        // ReinvitePeer posts the bare peerId and awaits no result.
        await Post(ControllerPath + nameof(ReinvitePeer), peerId);
    }

    public async Task ReinvitePeer(int peerId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post(ControllerPath + nameof(ReinvitePeer), peerId, cancellationToken, timeout);
    }

    public async Task<bool> IsPeerExistByUserName(string userName)
    {
        // The user name string is the whole body, and the reply is a bool.
        return await Post<bool>(ControllerPath + nameof(IsPeerExistByUserName), userName);
    }

    public async Task<bool> IsPeerExistByUserName(string userName, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<bool>(ControllerPath + nameof(IsPeerExistByUserName), userName, cancellationToken, timeout);
    }

    public async Task<PimEligibleEntraGroupUi[]> GetPimEligibleGroups(int peerId)
    {
        // GetPimEligibleGroups and GetPimEligibleRoles both post the bare peerId and differ only
        // in route and in the array type they read back.
        return await Post<PimEligibleEntraGroupUi[]>(ControllerPath + nameof(GetPimEligibleGroups), peerId);
    }

    public async Task<PimEligibleEntraGroupUi[]> GetPimEligibleGroups(int peerId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<PimEligibleEntraGroupUi[]>(ControllerPath + nameof(GetPimEligibleGroups), peerId, cancellationToken, timeout);
    }

    public async Task<DirectoryRoleUi[]> GetPimEligibleRoles(int peerId)
    {
        return await Post<DirectoryRoleUi[]>(ControllerPath + nameof(GetPimEligibleRoles), peerId);
    }

    public async Task<DirectoryRoleUi[]> GetPimEligibleRoles(int peerId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<DirectoryRoleUi[]>(ControllerPath + nameof(GetPimEligibleRoles), peerId, cancellationToken, timeout);
    }

    public async Task<bool> IsPeerHasPimIdentity(int peerId)
    {
        // Like the other bool checks, this returns the deserialized reply directly.
        return await Post<bool>(ControllerPath + nameof(IsPeerHasPimIdentity), peerId);
    }

    public async Task<bool> IsPeerHasPimIdentity(int peerId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<bool>(ControllerPath + nameof(IsPeerHasPimIdentity), peerId, cancellationToken, timeout);
    }
}
