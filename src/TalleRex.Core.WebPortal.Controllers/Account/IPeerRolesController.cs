namespace TalleRex.Core.WebPortal.Controllers.Account
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;

    using TalleRex.Core.WebPortal.Dto.Users;

    /// <summary>
    /// Actions of the WebPortal server's PeerRolesController, called by the client through its proxy.
    /// </summary>
    public interface IPeerRolesController
    {
        Task<PeerRoleRow[]> GetPeerRoles(int userId);

        Task<PeerRoleTinyUi[]> GetPeerRolesForPeerForm(int userId);

        Task<PeerRoleTinyUi[]> GetPeerRolesForActiveUserPeerForm(int userId, int orgItemId = 0);

        Task<PeerRoleRow> GetPeerRoleById(int peerRoleId, int userId);

        Task SetInheritance(int userId, Dictionary<int, bool> objects);

        Task Copy(int peerRoleId, int ownerId);

        Task<List<PeerRoleModuleGroup>> GetModuleGroupsList(int userId);

        Task DeletePeerRole(int peerRoleId);

        Task<PeerRoleModuleUi[]> GetPeerRoleModules(int peerRoleId);

        Task AddPeerRole(PeerRoleUi role);

        Task UpdatePeerRole(PeerRoleUi role);
    }
}
