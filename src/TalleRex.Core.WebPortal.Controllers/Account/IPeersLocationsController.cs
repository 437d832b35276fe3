namespace TalleRex.Core.WebPortal.Controllers.Account
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    using TalleRex.Core.WebPortal.Dto.Users.PeerLocations;

    /// <summary>
    /// Actions of the WebPortal server's PeersLocationsController, called by the client through its proxy.
    /// </summary>
    public interface IPeersLocationsController
    {
        Task<bool> CheckOrganizationLocationsQuota(int userId);

        Task<LocationViewModel> GetPeerLocationModel(int peerId);

        Task SavePeerLocations(LocationSubmitModel model);
    }
}
