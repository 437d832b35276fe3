namespace TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;

    /// <summary>
    /// Actions of the WebPortal server's UserOffice365RolesController, called by the client through its proxy.
    /// </summary>
    public interface IUserOffice365RolesController
    {
        Task<O365UserRolesUi> SetUserOffice365ModelUserRoles(int orgItemId, int accountId);

        Task SetUserAadRoles(int orgItemId, int accountId, O365UserRolesUi roles);
    }
}
