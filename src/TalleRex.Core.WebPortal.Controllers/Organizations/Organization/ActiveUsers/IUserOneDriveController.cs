namespace TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;

    /// <summary>
    /// Actions of the WebPortal server's UserOneDriveController, called by the client through its proxy.
    /// </summary>
    public interface IUserOneDriveController
    {
        Task<SiteUserUi[]> GetOneDriveOwners(int orgItemId, string userPrincipalName);

        Task RemoveOneDriveOwner(int orgItemId, string userPrincipalName, string ownerIdentity);

        Task SetOneDriveNewOwner(int itemId, string userPrincipalName, string newOwnerIdentity);
    }
}
