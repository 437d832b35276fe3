namespace TalleRex.Core.WebPortal.Controllers.Account
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.EntraRolesPim;
    using TalleRex.Core.WebPortal.Dto.Passwords;
    using TalleRex.Core.WebPortal.Dto.Users;

    /// <summary>
    /// Actions of the WebPortal server's PeersController, called by the client through its proxy.
    /// </summary>
    public interface IPeersController
    {
        Task<PeerRow[]> GetPeersAll(int? userId, bool addServerAdmin = false);

        Task<int> AddPeer(UserPeerCreationModel user);

        Task<PamService?> GetPamGroup(string domainName);

        Task<string?> GetPeerPamPimPermissions(int peerId);

        Task<PeerSelfAssessmentStatusUi[]> GetPeerSelfAssessmentStatuses(int userId);

        Task<UserPeerEditModel> GetPeerById(int peerId);

        Task<bool> RunDeletePeerBackgroundTask(int peerId);

        Task<int> EditPeer(int peerId, UserPeerEditModel userPeer);

        Task<int> ChangePassword(int peerId, string newUserPassword);

        Task<PeerResetPasswordRequestModel> GetPeerResetPasswordRequestModel(int peerId);

        Task PeerResetPasswordRequest(PeerResetPasswordRequestModel model);

        Task ReinvitePeer(int peerId);

        Task<bool> IsPeerExistByUserName(string userName);

        Task<PimEligibleEntraGroupUi[]> GetPimEligibleGroups(int peerId);

        Task<DirectoryRoleUi[]> GetPimEligibleRoles(int peerId);

        Task<bool> IsPeerHasPimIdentity(int peerId);
    }
}
