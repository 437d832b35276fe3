namespace TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;

    /// <summary>
    /// Actions of the WebPortal server's UserOffice365Controller, called by the client through its proxy.
    /// </summary>
    public interface IUserOffice365Controller
    {
        Task<OrgUserOffice365Model> InitUserOffice365Model(int orgItemId, int accountId);
    }
}
